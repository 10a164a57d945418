/*
 * Builds a new tieback for a command whose ExecuteCore adds it to the model and whose
 * UnExecuteCore removes it again. The constructor does all the preparation. It starts from the
 * service's default tieback, then either places it on a geopile or wall top, or copies every
 * property from a source tieback (Pater). When the tieback is built from defaults without a
 * geopile, or copied, GetTiebackFreeAndBondLength shortens the free and bond lengths until the
 * projected length passes the section's X limit test. Copies on a wall get a Z from
 * GetZCoordinate; copies without a wall are shifted 2 m along X. Fixed metre values are converted
 * to the project's unit system before use.
 */
using log4net;
using log4net.Plugin;
using Microsoft.Win32;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModel.Model;
using ParatiePlusModelAnalyzer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace ParatiePlus.Command
{
    public class AddTieBackAction : ParatiePlusAction
    {
        #region Logging

        private static readonly ILog logger = LogManager.GetLogger(typeof(AddTieBackAction));

        #endregion

        #region Fields

        /// <summary>
        /// May be null; the constructor then treats the tieback as free-standing and places copies
        /// on the design section's top line instead of a wall.
        /// </summary>
        private Wall _wall;
        /// <summary>
        /// Created in the constructor, so GetTieback returns it before ExecuteCore has added it to
        /// the model.
        /// </summary>
        private TieBack _tieBack;
        /// <summary>
        /// Set only when a source tieback is passed; ExecuteCore uses it to copy per-stage NewPinit
        /// values.
        /// </summary>
        private readonly TieBack _pater;

        #endregion

        #region Public methods

        public TieBack GetTieback()
        {
            return _tieBack;
        }

        /// <summary>
        /// Only the stage Id is kept; ExecuteCore looks the stage up again by that Id.
        /// </summary>
        public AddTieBackAction(Wall wall, Stage stage, Geopile geopile = null, TieBack Pater = null)
        {
            StageId = stage.Id;
            _wall = wall;
            // The names of every existing tieback are passed to the default factory along with the
            // wall and stage.
            var allTiebacksInProject = ServiceLocator.TieBackService.GetAllTieBacksInProject();
            _tieBack = ServiceLocator.TieBackService.CreateDefaultTieBack(_wall, stage, 
                allTiebacksInProject.Select(x => x.Name).ToArray());

            // A 2 m X shift for copies without a wall, converted from M_KN_S_K to the project's
            // units; rewrapping the converted value in PhysicalLength yields the plain number.
            double constantSpacing = 2;
            var converted = UomSystem.Convert(new PhysicalLength(constantSpacing), UomSystemEnum.M_KN_S_K, 
                ServiceLocator.MainModelService.GetProject().ProjectUom);
            converted = new PhysicalLength(converted).Value;
            constantSpacing = (double)converted;

            _tieBack.GeopileOwner = geopile;

            // A geopile takes precedence: the tieback starts at the pile's top elevation, and the
            // length fitting below is skipped.
            if (geopile != null) //Point tieback
                _tieBack.Z = geopile.TopElevation;
            else
            {
                if (wall != null)
                {
                    // Item2 of the wall extension is the wall's upper elevation (GetZCoordinate
                    // reads it as the maximum), so a default tieback starts at the wall top.
                    var extremes = ServiceLocator.MainModelService.GetWallExtension(_tieBack.Wall);
                    _tieBack.Z = extremes.Item2;
                }

                if (Pater is null) //Create from Zero
                {

                    //Lunghezza Tieback

                    var (freeLength, bondLength) = GetTiebackFreeAndBondLength(_tieBack);

                    // The fitted lengths are used only where the default already had a length; a
                    // null length becomes zero.
                    _tieBack.FreeLength = _tieBack.FreeLength != null ? new PhysicalLength(freeLength) : new PhysicalLength(0);
                    _tieBack.BondLength = _tieBack.BondLength != null ? new PhysicalLength(bondLength) : new PhysicalLength(0);

                }
            }

            if (Pater != null) //Create from Pater
            {
                _pater = Pater;

                // Each nullable physical value of the source is copied into a new instance, with
                // zero when it is null; flags, enums, Section and CustomVerificationParameters are
                // assigned directly.
                _tieBack.AlfaCoefficient = new PhysicalPure(Pater.AlfaCoefficient != null ? Pater.AlfaCoefficient.Value : 0);
                _tieBack.Angle = new PhysicalAngle(Pater.Angle != null ? Pater.Angle.Value : 0);
                _tieBack.BondDiameter = Pater.BondDiameter != null ? new PhysicalLength(Pater.BondDiameter.Value) : new PhysicalLength(0);
                _tieBack.ConsiderPlasticBehavior = Pater.ConsiderPlasticBehavior;
                _tieBack.CustomVerificationParameters = Pater.CustomVerificationParameters;
                _tieBack.DrillingDiameter = new PhysicalLength(Pater.DrillingDiameter != null ? Pater.DrillingDiameter.Value : 0);
                _tieBack.EffectiveBondLength = Pater.EffectiveBondLength != null ? new PhysicalPure(Pater.EffectiveBondLength.Value) : new PhysicalPure(0);

                //Lunghezza Tieback

                var (freeLength, bondLength) = GetTiebackFreeAndBondLength(Pater);

                // The lengths come from fitting the source's geometry, not the new tieback's, so
                // the copy gets the source's lengths shortened for the source's X.
                _tieBack.FreeLength = Pater.FreeLength != null ? new PhysicalLength(freeLength) : new PhysicalLength(0);
                _tieBack.BondLength = Pater.BondLength != null ? new PhysicalLength(bondLength) : new PhysicalLength(0);

                _tieBack.GroutingMethod = Pater.GroutingMethod;
                _tieBack.HasWaler = Pater.HasWaler;
                _tieBack.HorizontalSpacing = Pater.HorizontalSpacing != null ? new PhysicalLength(Pater.HorizontalSpacing.Value) : new PhysicalLength(0);
                _tieBack.IsConnectedToSlaveNode = Pater.IsConnectedToSlaveNode;
                _tieBack.LfixPercentage = Pater.LfixPercentage != null ? new PhysicalPercentage(Pater.LfixPercentage.Value) : new PhysicalPercentage(0);
                _tieBack.PermanentAnchor = Pater.PermanentAnchor;
                _tieBack.PreStress = Pater.PreStress != null ? new PhysicalForce(Pater.PreStress.Value) : new PhysicalForce(0);
                _tieBack.Qskin = new PhysicalPressure(Pater.Qskin != null ? Pater.Qskin.Value : 0);
                _tieBack.Section = Pater.Section;
                _tieBack.UltimateLoad = Pater.UltimateLoad != null ? new PhysicalForce(Pater.UltimateLoad.Value) : new PhysicalForce(0);
                // A source Z is taken when present; otherwise the Z set above for the wall top is
                // kept.
                _tieBack.Z = Pater.Z != null ? new PhysicalLength(Pater.Z.Value) : new PhysicalLength(_tieBack.Z.Value);
                // A copy is never owned by a geopile, even when one was passed in.
                _tieBack.GeopileOwner = null;

                if (_wall == null)
                {
                    // Without a wall, the copy moves along X by the converted spacing and is
                    // capped at the section's XMax. Its Z is then the top line elevation at that
                    // X, so it sits on the ground surface.
                    var x = _tieBack.X.Value.Value + constantSpacing;
                    if(x>stage.Parent.XMax)
                        x = stage.Parent.XMax;

                    _tieBack.X = new PhysicalLength(x);
                    _tieBack.Z = new PhysicalLength(ModelAnalyzer.GetTopLineElevationOnX(x, stage).Z);
                }
                else
                    _tieBack.Z = GetZCoordinate(_tieBack.Wall, _tieBack.Z);

                //Waler

                if (Pater.Waler != null && Pater.HasWaler)
                {
                    // The waler is rebuilt from the source's waler for this wall and stage. A copy
                    // has a waler only when the source has both a waler object and HasWaler set.
                    var structuralElementForAngleAndZ1 = _tieBack as BaseStructuralElement;
                    var wale = ServiceLocator.WalerService.CreateWalerFromExisting(wall, stage, ref structuralElementForAngleAndZ1, Pater.Waler);
                    _tieBack.Waler = wale;
                    _tieBack.HasWaler = true;
                }
                else
                {
                    _tieBack.Waler = null;
                    _tieBack.HasWaler = false;
                }

                //Movimenti Fondazioni

                _tieBack.FoundationMovement = Pater.FoundationMovement;
                // Both values reset to zero first, so they stay zero unless the source uses
                // foundation movement.
                _tieBack.WallMovementFraction = new PhysicalPercentage(0);
                _tieBack.ElevationOnWall = new PhysicalLength(0);

                if (Pater.FoundationMovement)
                {
                    _tieBack.WallMovementFraction =
                        Pater.WallMovementFraction != null ? 
                        new PhysicalPercentage(Pater.WallMovementFraction.Value) : 
                        new PhysicalPercentage(0);
                    
                    if (Pater.ElevationOnWall != null && Pater.ElevationOnWall.Value != null)
                    {
                        // ElevationOnWall moves by the same amount the copy's Z moved. Example:
                        // source Z = -3 and elevation -3, copy Z = -5, so delta = -2 and the new
                        // elevation is -5.
                        var deltaElevation = _tieBack.Z.Value.Value - Pater.Z.Value.Value;
                        _tieBack.ElevationOnWall =
                            new PhysicalLength(Pater.ElevationOnWall.Value.Value + deltaElevation);
                    }
                    else
                        _tieBack.ElevationOnWall = new PhysicalLength(0);
                    
                }

                //Typical Grout Movement For FLAC

                _tieBack.Flac_TypicalGroutMovement = new PhysicalLength(Pater.Flac_TypicalGroutMovement != null ?
                    Pater.Flac_TypicalGroutMovement.Value :
                    UomSystem.Convert(new PhysicalLength(0.005), UomSystemEnum.M_KN_S_K,
                    ServiceLocator.MainModelService.GetProject().ProjectUom));

            }

            this.Name = "AddTieBackAction";
        }

        /// <summary>
        /// Picks the copy's elevation on a wall. Item1 and Item2 of the wall extension are the
        /// minimum and maximum elevations.
        /// </summary>
        public PhysicalLength GetZCoordinate(Wall wall, PhysicalLength paterZ)
        {
            var extremes = ServiceLocator.MainModelService.GetWallExtension(wall);
            double maxElevation = extremes.Item2.Value.Value;
            double minElevation = extremes.Item1.Value.Value;
            
            // An out-of-range source Z is replaced by the wall's midpoint. Example: wall -10..0
            // and source Z = 2 give -5.
            double currentZ = paterZ.Value.Value > maxElevation || paterZ.Value.Value < minElevation
                ? (minElevation + maxElevation) / 2
                : paterZ.Value.Value;

            //Check that on the wall there is no tieback

            if (!ServiceLocator.MainModelService.GetCurrentDesignSection().StructuralElementList.OfType<TieBack>().Where(x => x.Wall != null && x.Wall.Id == wall.Id)
                .Any(x => x.Z.Value.Value.Equals(paterZ.Value.Value)))
                return new PhysicalLength(currentZ);

            // Otherwise the copy is placed below paterZ. The step starts at 2 m converted and
            // shrinks by 1 m whenever the result falls outside the wall. Example: wall -10..0 and
            // paterZ = -9: -11 is out of range, so passes becomes 1 and -10 is returned. When
            // paterZ is itself inside the range, passes reaching 0 yields paterZ, which ends the
            // loop.
            int passes = 2;
            double passPerElement = UomSystem.Convert(new PhysicalLength(passes), UomSystemEnum.M_KN_S_K,
                ServiceLocator.MainModelService.GetProject().ProjectUom).Value;
            passPerElement = new PhysicalLength(passPerElement).Value.Value;

            bool isValid = false;
            while (!isValid)
            {
                currentZ = paterZ.Value.Value - passPerElement;
                if (currentZ <= maxElevation && currentZ >= minElevation)
                    isValid = true;
                else
                {
                    passes--;
                    passPerElement = UomSystem.Convert(new PhysicalLength(passes), UomSystemEnum.M_KN_S_K,
                        ServiceLocator.MainModelService.GetProject().ProjectUom).Value;
                    passPerElement = new PhysicalLength(passPerElement).Value.Value;
                }
            }

            return new PhysicalLength(currentZ);

        }

        /// <summary>
        /// Moves down from the element's Z in raw steps of passPerElement until no element of the
        /// same runtime type, on a wall with equal WallPlacement, has exactly that Z. Example: Z =
        /// -2 occupied, step 1, -3 free: returns -3.
        /// </summary>
        private double GetNextFreeZ(List<BaseStructuralElement> elements, BaseStructuralElement structuralElement, Wall wall, int passPerElement) 
        {
            elements = elements.Where(x => x.GetType() == structuralElement.GetType()).ToList();
            double freePosition = structuralElement.Z.Value.Value;
            bool occupied = true;
            while (occupied)
            {
                occupied = elements.Any(x => x.Wall.WallPlacement.Equals(wall.WallPlacement) && x.Z.Value.Value == freePosition);
                if (occupied)
                    freePosition -= passPerElement;
            }

            return freePosition;
        }

        /// <summary>
        /// Shortens the free and bond lengths until the tieback's horizontal projection passes the
        /// limit test, then returns both lengths. The tieback itself is not modified.
        /// </summary>
        private (double freeLength, double bondLength) GetTiebackFreeAndBondLength(TieBack tieback)
        {
            double freeLength = tieback.FreeLength.Value.Value;
            double bondLength = tieback.BondLength.Value.Value;
            // 0.5 m converted to project units; each loop pass removes half of it (0.25 m) from
            // each length.
            var convertedFiveCms = UomSystem.Convert(new PhysicalLength(0.5), UomSystemEnum.M_KN_S_K,
                ServiceLocator.MainModelService.GetProject().ProjectUom);
            var delta = new PhysicalLength(convertedFiveCms).Value.Value;
            // Angles below 90 test against the section's XMin, others against XMax.
            var flag = tieback.Angle.Value < 90;
            double limit = (double)(flag ? ServiceLocator.MainModelService.GetCurrentDesignSection().XMin : 
                ServiceLocator.MainModelService.GetCurrentDesignSection().XMax);
            bool isValid = true;
            bool hasChanged = false;
            while (isValid)
            {
                var length = freeLength + tieback.EffectiveBondLength.Value.Value + bondLength;
                var angleRad = (tieback.Angle.Value.Value * Math.PI) / 180;
                // The total length includes EffectiveBondLength. Example: X = 0, angle 30 and
                // total 10 give a displacement of -8.66; with an angle below 90 the distance is 0
                // - (-8.66) = 8.66, which is compared with XMin.
                var horizontalDisplacement = (length * Math.Cos(angleRad)) * -1;
                var distance = flag ? tieback.X.Value.Value - horizontalDisplacement : tieback.X.Value.Value + horizontalDisplacement;

                if (flag ? distance < limit : distance > limit)
                {
                    var freeLengthiszero = false;
                    var bondLengthIsZero = false;

                    // A length is reduced only while it would stay above zero. The loop ends when
                    // neither length can shrink or the distance passes the test, so it always
                    // terminates.
                    if (freeLength - delta / 2 > 0)
                    {
                        freeLength -= delta / 2;
                        hasChanged = true;
                    }
                    else
                        freeLengthiszero = true;
                    if (bondLength - delta / 2 > 0)
                    {
                        bondLength -= delta / 2;
                        hasChanged = true;
                    }
                    else
                        bondLengthIsZero = true;

                    if (bondLengthIsZero && freeLengthiszero)
                        isValid = false;

                }
                else
                    isValid = false;
            }

            // The user is warned once if either length was shortened.
            if (hasChanged)
                MessageBox.Show(GlobalRes.Warning_DefaultTiebackNotPossible, GlobalRes.MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Warning);

            return (freeLength, bondLength);
        }


        #endregion

        #region Implementation of IParatiePlusAction
        public override string Name { get; set; }

        /// <summary>
        /// Adding a tieback invalidates analysis and slope stability results and always counts as a
        /// data change; stratigraphy and filtration are unaffected (0).
        /// </summary>
        public override bool IsInvalidatingAnalysis()
        {
            return true;
        }

        public override int IsInvalidatingAnalysisStratigraphy()
        {
            return 0;
        }

        public override int IsInvalidatingFiltration()
        {
            return 0;
        }
        public override bool IsInvalidatingSlopeStabilityResults()
        {
            return true;
        }
        public override bool HasDataChanged()
        {
            return true;
        }
        /// <summary>
        /// The tieback is added, given stage-dependent data and activated from its stage. The
        /// NewPinit copy runs after these calls and indexes the dictionary by the new tieback for
        /// every stage of the section.
        /// </summary>
        protected override void ExecuteCore()
        {
            Stage stage = ServiceLocator.MainModelService.GetStageById(StageId);

            ServiceLocator.TieBackService.AddTieBack(_tieBack);
            ServiceLocator.TieBackService.CreateTieBackStageDependentData(stage, _tieBack);
            ServiceLocator.ActivationService.ActivateFromStage(_tieBack, stage);

            DesignSection design = stage.Parent;

            // The new tieback gets its own PhysicalForce for each stage; a missing or empty source
            // value becomes null.
            if (_pater != null && design.StageTieBackDependentDataDictionary.ContainsKey(_pater))
            {
                foreach (Stage st in design.StageList)
                {
                    design.StageTieBackDependentDataDictionary[_tieBack][st].NewPinit =
                    design.StageTieBackDependentDataDictionary[_pater][st].NewPinit != null &&
                    design.StageTieBackDependentDataDictionary[_pater][st].NewPinit.Value.HasValue
                        ?
                    new PhysicalForce(design.StageTieBackDependentDataDictionary[_pater][st].NewPinit.Value.Value)
                        : null;
                }
            }

        }

        /// <summary>
        /// Reverses ExecuteCore: the stage-dependent data is deleted first, then the tieback
        /// itself.
        /// </summary>
        protected override void UnExecuteCore()
        {
            ServiceLocator.TieBackService.DeleteTieBackStageDependentData(_tieBack);
            ServiceLocator.TieBackService.DeleteTieBack(_tieBack);
        }

        #endregion
    }
}
