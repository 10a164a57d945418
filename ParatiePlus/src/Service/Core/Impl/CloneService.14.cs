using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;
using log4net;

namespace ParatiePlus.Service.Core.Impl;

public partial class CloneService : ICloneService
{
    private static readonly ILog logger = LogManager.GetLogger(typeof(CloneService));

    /// <summary>
    /// Every copy gets a fresh Guid, so the clone never shares an identifier with its source. Each
    /// physical quantity is rebuilt from its Value so edits to the copy do not reach the source; a
    /// null quantity stays null.
    /// </summary>
    public Footing3D CloneFooting3D(Footing3D footing3D)
    {
        return new Footing3D(GuidGenerator.GenerateNewGuid())
        {
            Angle = footing3D.Angle != null ? new PhysicalAngle(footing3D.Angle.Value) : null,
            AvarageLoad = footing3D.AvarageLoad,
            ConsiderAsPointLoad = footing3D.ConsiderAsPointLoad,
            Force_P = footing3D.Force_P != null ? new PhysicalForce(footing3D.Force_P.Value) : null,
            Height_L = footing3D.Height_L != null ? new PhysicalLength(footing3D.Height_L.Value) : null,
            Name = footing3D.Name,
            PlacedAtSurface = footing3D.PlacedAtSurface,
            Thickness_T = footing3D.Thickness_T != null ? new PhysicalLength(footing3D.Thickness_T.Value) : null,
            WidthOnX_Bx = footing3D.WidthOnX_Bx != null ? new PhysicalLength(footing3D.WidthOnX_Bx.Value) : null,
            WidthOnY_By = footing3D.WidthOnY_By != null ? new PhysicalLength(footing3D.WidthOnY_By.Value) : null,
            X = footing3D.X != null ? new PhysicalLength(footing3D.X.Value) : null,
            Y = footing3D.Y != null ? new PhysicalLength(footing3D.Y.Value) : null,
            Z = footing3D.Z != null ? new PhysicalLength(footing3D.Z.Value) : null,
            DX = footing3D.DX != null ? new PhysicalLength(footing3D.DX.Value) : null,
            DY = footing3D.DY != null ? new PhysicalLength(footing3D.DY.Value) : null,
            Dyw = footing3D.Dyw != null ? new PhysicalLength(footing3D.Dyw.Value) : null,
            nMin = footing3D.nMin
        };
    }

    /// <summary>
    /// Copies the name, the permanence flag and the outline points under a new Guid.
    /// </summary>
    private AreaLoad3D CloneAreaLoad3D(AreaLoad3D areaLoad3D)
    {

        AreaLoad3D cloned = new AreaLoad3D(GuidGenerator.GenerateNewGuid());
        cloned.IsPermanent = areaLoad3D.IsPermanent;
        cloned.Name = areaLoad3D.Name;

        // A null point list stays null on the copy instead of becoming an empty list.
        if (areaLoad3D.PointList_XY != null)
        {
            // The list is new, and each pair's key and value are rebuilt from their Value, so no
            // coordinate is shared with the source; a null coordinate stays null.
            cloned.PointList_XY = new List<KeyValuePair<PhysicalLength, PhysicalLength>>();
            foreach (KeyValuePair<PhysicalLength, PhysicalLength> coord in areaLoad3D.PointList_XY)
            {
                cloned.PointList_XY.Add(new KeyValuePair<PhysicalLength, PhysicalLength>(
                    coord.Key != null ? new PhysicalLength(coord.Key.Value) : null,
                    coord.Value != null ? new PhysicalLength(coord.Value.Value) : null));
            }
        }

        return cloned;
    }

    /// <summary>
    /// A null segment length becomes a length of 1, so a cloned cage always has one even when the
    /// source had none.
    /// </summary>
    private ReinforcementCage CloneReinforcementCage(ReinforcementCage cage)
    {
        ReinforcementCage cloned = new ReinforcementCage(GuidGenerator.GenerateNewGuid());
        cloned.SegmentLength = cage.SegmentLength != null ? new PhysicalLength(cage.SegmentLength.Value) : new PhysicalLength(1);
        // The source list is walked without a null check, so a cage whose
        // LongitudinalReinforcements is null makes this throw.
        cloned.LongitudinalReinforcements = new List<LongitudinalReinforcement>();

        foreach (LongitudinalReinforcement longReinf in cage.LongitudinalReinforcements)
        {
            cloned.LongitudinalReinforcements.Add(CloneLongitudinalReinforcement(longReinf));
        }

        return cloned;
    }

    /// <summary>
    /// Null start and length become 0. The four collections are not created here: they are filled
    /// on whatever the constructor gives, and a null source collection makes its loop throw.
    /// </summary>
    private LongitudinalReinforcement CloneLongitudinalReinforcement(LongitudinalReinforcement longitudinalReinforcement)
    {
        LongitudinalReinforcement cloned = new LongitudinalReinforcement(GuidGenerator.GenerateNewGuid());
        cloned.StartingQuote = longitudinalReinforcement.StartingQuote != null ? new PhysicalLength(longitudinalReinforcement.StartingQuote.Value) : new PhysicalLength(0);
        cloned.Length = longitudinalReinforcement.Length != null ? new PhysicalLength(longitudinalReinforcement.Length.Value) : new PhysicalLength(0);

        // Left, right and generic bars are kept in separate lists, each keeping the order of its
        // source.
        foreach (Rebar leftRebar in longitudinalReinforcement.LeftRebars)
        {
            cloned.LeftRebars.Add(CloneRebar(leftRebar));
        }

        foreach (Rebar rightRebar in longitudinalReinforcement.RightRebars)
        {
            cloned.RightRebars.Add(CloneRebar(rightRebar));
        }

        foreach (Rebar genericRebar in longitudinalReinforcement.GenericRebars)
        {
            cloned.GenericRebars.Add(CloneRebar(genericRebar));
        }

        foreach (ShearReinforcement shearReinforcement in longitudinalReinforcement.ShearReinforcementsList)
        {
            cloned.ShearReinforcementsList.Add(CloneShearReinforcement(shearReinforcement));
        }

        return cloned;
    }

    /// <summary>
    /// The Id is set in the initializer rather than passed to a constructor, but it is still a new
    /// Guid. Diameter is copied as it stands; a null distance from the border becomes 0.
    /// </summary>
    private Rebar CloneRebar(Rebar rebar)
    {
        return new Rebar()
        {
            Id = GuidGenerator.GenerateNewGuid(),
            BarNumber = rebar.BarNumber,
            Diameter = rebar.Diameter,
            DistanceFromBorder = rebar.DistanceFromBorder != null ? new PhysicalLength(rebar.DistanceFromBorder.Value) : new PhysicalLength(0),
        };
    }

    /// <summary>
    /// Cover is built straight from the source value with no null check, while a null length, start
    /// or step becomes 0.
    /// </summary>
    private ShearReinforcement CloneShearReinforcement(ShearReinforcement shearReinforcement)
    {
        return new ShearReinforcement(GuidGenerator.GenerateNewGuid())
        {
            Cover = new PhysicalLength(shearReinforcement.Cover),
            Diameter = shearReinforcement.Diameter,
            Length = shearReinforcement.Length != null ? new PhysicalLength(shearReinforcement.Length.Value) : new PhysicalLength(0),
            Material = shearReinforcement.Material,
            StartingQuote = shearReinforcement.StartingQuote != null ? new PhysicalLength(shearReinforcement.StartingQuote.Value) : new PhysicalLength(0),
            Step = shearReinforcement.Step != null ? new PhysicalLength(shearReinforcement.Step.Value) : new PhysicalLength(0),
            StirrupsNumber = shearReinforcement.StirrupsNumber
        };
    }

    /// <summary>
    /// Picks the clone method from the runtime type. The order of the tests matters only if one of
    /// these types derives from another; the first match wins. Any other type, or a null input,
    /// returns null, so callers must handle a null result.
    /// </summary>
    private BaseStructuralElement CloneStructuralElement(BaseStructuralElement structuralElement)
    {
        if (structuralElement is WallElement)
        {
            return CloneWallElement(structuralElement as WallElement);
        }
        if (structuralElement is CombinedWallElement)
        {
            return CloneCombinedWallElement(structuralElement as CombinedWallElement);
        }
        if (structuralElement is TieBack)
        {
            return CloneTieBack(structuralElement as TieBack);
        }
        if (structuralElement is Strut)
        {
            return CloneStrut(structuralElement as Strut);
        }
        if (structuralElement is Slab)
        {
            return CloneSlab(structuralElement as Slab);
        }
        if (structuralElement is Raker)
        {
            return CloneRaker(structuralElement as Raker);
        }
        if (structuralElement is FixedSupport)
        {
            return CloneFixedSupport(structuralElement as FixedSupport);
        }
        if (structuralElement is SlipRestraint)
        {
            return CloneSlipRestraint(structuralElement as SlipRestraint);
        }
        if (structuralElement is Spring)
        {
            return CloneSpring(structuralElement as Spring);
        }
        if (structuralElement is AnnularRing)
        {
            return CloneAnnularRing(structuralElement as AnnularRing);
        }
        if (structuralElement is Waler)
        {
            return CloneWaler(structuralElement as Waler);
        }
        return null;
    }

    /// <summary>
    /// Every design factor and switch is copied as it stands. Unlike the other parts, no new Guid
    /// is given here.
    /// </summary>
    private DesignProperty CloneDesignProperty(DesignProperty designProperty)
    {
        return new DesignProperty()
        {
            ConcreteDesignDominium = designProperty.ConcreteDesignDominium,
            CustomStrFactor = designProperty.CustomStrFactor,
            gammaS = designProperty.gammaS,
            IsCustomGeoFsActive = designProperty.IsCustomGeoFsActive,
            IsCustomStrActive = designProperty.IsCustomStrActive,
            IsDivideUltimateWallCapacityActive = designProperty.IsDivideUltimateWallCapacityActive,
            IsIncludeAxialLoadOnWallActive = designProperty.IsIncludeAxialLoadOnWallActive,
            IsTiebackSafetyActive = designProperty.IsTiebackSafetyActive,
            SteelDesignDominium = designProperty.SteelDesignDominium,
            TiebackSafetyCode = designProperty.TiebackSafetyCode,
            TiebackSafetyFactor = designProperty.TiebackSafetyFactor,
            WallSafetyFactor = designProperty.WallSafetyFactor,
            Xsi_a3 = designProperty.Xsi_a3,
            CrackWidthKt = designProperty.CrackWidthKt,
            CrackWidthK1 = designProperty.CrackWidthK1,
            CrackWidthK3 = designProperty.CrackWidthK3,
            CrackWidthK4 = designProperty.CrackWidthK4,
            SteelwDetailLevel = designProperty.SteelwDetailLevel,
            CaverQuickLogic = designProperty.CaverQuickLogic,
            NoTieBackHierarchy = designProperty.NoTieBackHierarchy,
            Theta = designProperty.Theta,
            gammaC = designProperty.gammaC,
            ca_gammaS = designProperty.ca_gammaS,
            gammaM0 = designProperty.gammaM0,
            gammaM1 = designProperty.gammaM1,
            gammaM2 = designProperty.gammaM2,
            epscc = designProperty.epscc,
            epscu = designProperty.epscu,
            epssu = designProperty.epssu,
            beta = designProperty.beta,
            alfacc = designProperty.alfacc
        };
    }

}
