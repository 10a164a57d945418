/*
 * Converts tie-back data between the model type TieBack and its transfer-object subclass
 * TieBackTO, and copies and compares transfer objects. CreateTO and Clone build a new TieBackTO
 * field by field, rebuilding each physical quantity from its Value so the result holds new
 * quantity objects, and putting fixed defaults in place of nulls. CreateMO goes the other way but
 * resolves Wall and Waler through the service locator instead of converting them. CreateTOList and
 * CreateMOList map whole lists through these methods, and EqualsByContent compares two transfer
 * objects one field at a time.
 */
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using static ParatiePlusModel.Model.ModelObject.TieBack;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// Inherits all of TieBack's members, so a TieBackTO can be used wherever a TieBack is
    /// expected; the static methods still build a separate TieBack instance for the model side.
    /// </summary>
    public class TieBackTO : TieBack
    {
        public TieBackTO() : base() { }

        /// <summary>
        /// Passes the id to the base constructor, which is how every copy method below keeps the
        /// source's Id.
        /// </summary>
        public TieBackTO(int id) : base(id) { }


        /// <summary>
        /// Builds a transfer object from a model tie-back. Quantities are new objects built from
        /// the source Value, while Section, GeopileOwner, Waler and CustomVerificationParameters
        /// are shared references to the model's own objects.
        /// </summary>
        public static TieBackTO CreateTO(TieBack modelObject)
        {
            TieBackTO transferObject = new TieBackTO(modelObject.Id);
            // Same pattern for each quantity below: a null source becomes a zero-valued quantity,
            // so the transfer object never carries a null for these fields and EqualsByContent can
            // call methods on them.
            transferObject.Angle = modelObject.Angle != null ? new PhysicalAngle(modelObject.Angle.Value) : new PhysicalAngle(0);
            transferObject.BondDiameter = modelObject.BondDiameter != null ? new PhysicalLength(modelObject.BondDiameter.Value) : new PhysicalLength(0);
            transferObject.BondLength = modelObject.BondLength != null ? new PhysicalLength(modelObject.BondLength.Value) : new PhysicalLength(0);
            transferObject.EffectiveBondLength = modelObject.EffectiveBondLength != null ? new PhysicalPure(modelObject.EffectiveBondLength.Value) : new PhysicalPure(0);
            transferObject.FreeLength = modelObject.FreeLength != null ? new PhysicalLength(modelObject.FreeLength.Value) : new PhysicalLength(0);
            transferObject.HorizontalSpacing = modelObject.HorizontalSpacing != null ? new PhysicalLength(modelObject.HorizontalSpacing.Value) : new PhysicalLength(0);            
            transferObject.Name = modelObject.Name;
            transferObject.PreStress = modelObject.PreStress != null ? new PhysicalForce(modelObject.PreStress.Value) : new PhysicalForce(0);
            transferObject.Z = modelObject.Z != null ? new PhysicalLength(modelObject.Z.Value) : new PhysicalLength(0);
            transferObject.PermanentAnchor = modelObject.PermanentAnchor;
            transferObject.ConsiderPlasticBehavior = modelObject.ConsiderPlasticBehavior;
            transferObject.UltimateLoad = modelObject.UltimateLoad != null ? new PhysicalForce(modelObject.UltimateLoad.Value) : new PhysicalForce(0);
            transferObject.Section = modelObject.Section;
            transferObject.IsConnectedToSlaveNode = modelObject.IsConnectedToSlaveNode;
            transferObject.LfixPercentage = modelObject.LfixPercentage != null ? new PhysicalPercentage(modelObject.LfixPercentage.Value) : new PhysicalPercentage(0);
            transferObject.DrillingDiameter = modelObject.DrillingDiameter != null ? new PhysicalLength(modelObject.DrillingDiameter.Value) : new PhysicalLength(0);
            transferObject.GroutingMethod = modelObject.GroutingMethod;
            transferObject.GeopileOwner = modelObject.GeopileOwner;
            transferObject.MacAddress = modelObject.MacAddress;
            transferObject.VirtualBoltId = modelObject.VirtualBoltId;
            // Copies the MAC address list into a new List so later edits to the transfer object's
            // list do not change the model's list; a null list becomes an empty one.
            transferObject.CurrentMacAddressList = modelObject.CurrentMacAddressList != null ? new List<string>(modelObject.CurrentMacAddressList) : new List<string>();
            if (modelObject.Wall != null)
            {
                // The wall is converted to its own transfer object instead of being shared with
                // the model.
                transferObject.Wall = WallTO.CreateTO(modelObject.Wall);

            }
            else
            {
                transferObject.Wall = null;
                // X is copied only when there is no wall; with a wall, X keeps whatever value the
                // constructor gave it.
                transferObject.X = modelObject.X != null ? new PhysicalLength(modelObject.X.Value) : new PhysicalLength(0);

            }
            transferObject.HasWaler = modelObject.HasWaler;
            // Waler is assigned by reference here, while CreateMO looks it up by Id, so the two
            // directions are not symmetric.
            transferObject.Waler = modelObject.Waler;
            transferObject.CustomVerificationParameters = modelObject.CustomVerificationParameters;
            // AlfaCoefficient and Qskin default to 1 and 150 rather than 0. For example, a model
            // tie-back with a null Qskin yields a TO with Qskin 150, and CreateMO then writes 150
            // back to the model.
            transferObject.AlfaCoefficient = modelObject.AlfaCoefficient != null ? new PhysicalPure(modelObject.AlfaCoefficient.Value) : new PhysicalPure(1);
            transferObject.Qskin = modelObject.Qskin != null ? new PhysicalPressure(modelObject.Qskin.Value) : new PhysicalPressure(150);
            transferObject.WallMovementFraction = modelObject.WallMovementFraction != null ? new PhysicalPercentage(modelObject.WallMovementFraction.Value) : new PhysicalPercentage(0);
            transferObject.FoundationMovement = modelObject.FoundationMovement;
            transferObject.ElevationOnWall = modelObject.ElevationOnWall != null ? new PhysicalLength(modelObject.ElevationOnWall.Value) : new PhysicalLength(0);
            transferObject.Flac_TypicalGroutMovement = modelObject.Flac_TypicalGroutMovement != null ? new PhysicalLength(modelObject.Flac_TypicalGroutMovement.Value) : new PhysicalLength(0);
            return transferObject;
        }

        /// <summary>
        /// Builds a model tie-back from a transfer object. Wall and Waler are fetched by Id from
        /// the services, so the result refers to the instances those services return and not to the
        /// objects held by the transfer object.
        /// </summary>
        public static TieBack CreateMO(TieBackTO transferObject)
        {
            TieBack modelObject = new TieBack(transferObject.Id);
            modelObject.Angle = transferObject.Angle != null ? new PhysicalAngle(transferObject.Angle.Value) : new PhysicalAngle(0);
            modelObject.BondDiameter = transferObject.BondDiameter != null ? new PhysicalLength(transferObject.BondDiameter.Value) : new PhysicalLength(0);
            modelObject.BondLength = transferObject.BondLength != null ? new PhysicalLength(transferObject.BondLength.Value) : new PhysicalLength(0);
            modelObject.EffectiveBondLength = transferObject.EffectiveBondLength != null ? new PhysicalPure(transferObject.EffectiveBondLength.Value) : new PhysicalPure(0);
            modelObject.FreeLength = transferObject.FreeLength != null ? new PhysicalLength(transferObject.FreeLength.Value) : new PhysicalLength(0);
            modelObject.HorizontalSpacing = transferObject.HorizontalSpacing != null ? new PhysicalLength(transferObject.HorizontalSpacing.Value) : new PhysicalLength(0);          
            modelObject.Name = transferObject.Name;
            modelObject.PreStress = transferObject.PreStress != null ? new PhysicalForce(transferObject.PreStress.Value) : new PhysicalForce(0);
            modelObject.Z = transferObject.Z != null ? new PhysicalLength(transferObject.Z.Value) : new PhysicalLength(0);
            modelObject.PermanentAnchor = transferObject.PermanentAnchor;
            modelObject.ConsiderPlasticBehavior = transferObject.ConsiderPlasticBehavior;
            modelObject.UltimateLoad = transferObject.UltimateLoad != null ? new PhysicalForce(transferObject.UltimateLoad.Value) : new PhysicalForce(0);
            modelObject.Section = transferObject.Section;
            modelObject.IsConnectedToSlaveNode = transferObject.IsConnectedToSlaveNode;
            modelObject.LfixPercentage = transferObject.LfixPercentage != null ? new PhysicalPercentage(transferObject.LfixPercentage.Value) : new PhysicalPercentage(0);
            modelObject.DrillingDiameter = transferObject.DrillingDiameter != null ? new PhysicalLength(transferObject.DrillingDiameter.Value) : new PhysicalLength(0);
            modelObject.GroutingMethod = transferObject.GroutingMethod;
            modelObject.GeopileOwner = transferObject.GeopileOwner;
            if (transferObject.Wall != null)
            {
                // Only the wall's Id is used here; other wall data edited on the transfer object
                // is not carried into the model by this method.
                modelObject.Wall = ParatiePlus.Util.ServiceLocator.MainModelService.GetWallById(transferObject.Wall.Id);
            }
            else
            {
                modelObject.Wall = null;
                // As in CreateTO, X is written only for a tie-back without a wall.
                modelObject.X = transferObject.X != null ? new PhysicalLength(transferObject.X.Value) : new PhysicalLength(0);
            }
            modelObject.HasWaler = transferObject.HasWaler;

            // When the transfer object has no waler, Waler is not assigned at all and keeps the
            // value set by the TieBack constructor, even if HasWaler is true.
            if(transferObject.Waler != null)
            {
                // The result depends on GetWalerById; whatever it returns for this Id, including
                // null, is stored as is.
                Waler waler = ParatiePlus.Util.ServiceLocator.WalerService.GetWalerById(transferObject.Waler.Id);
                modelObject.Waler = waler;
            }
            modelObject.CustomVerificationParameters = transferObject.CustomVerificationParameters;
            modelObject.AlfaCoefficient = transferObject.AlfaCoefficient != null ? new PhysicalPure(transferObject.AlfaCoefficient.Value) : new PhysicalPure(1);
            modelObject.Qskin = transferObject.Qskin != null ? new PhysicalPressure(transferObject.Qskin.Value) : new PhysicalPressure(150);
            modelObject.WallMovementFraction = transferObject.WallMovementFraction != null ? new PhysicalPercentage(transferObject.WallMovementFraction.Value) : new PhysicalPercentage(0);
            modelObject.FoundationMovement = transferObject.FoundationMovement;
            modelObject.ElevationOnWall = transferObject.ElevationOnWall != null ? new PhysicalLength(transferObject.ElevationOnWall.Value) : new PhysicalLength(0);
            modelObject.Flac_TypicalGroutMovement = transferObject.Flac_TypicalGroutMovement != null ? new PhysicalLength(transferObject.Flac_TypicalGroutMovement.Value) : new PhysicalLength(0);
            // MacAddress and the list are written last here, unlike in CreateTO; the order of
            // these plain assignments does not affect the result.
            modelObject.MacAddress = transferObject.MacAddress;
            modelObject.VirtualBoltId = transferObject.VirtualBoltId;
            // A fresh list again, so the model and the transfer object never share the same list
            // instance.
            modelObject.CurrentMacAddressList = transferObject.CurrentMacAddressList != null ? new List<string>(transferObject.CurrentMacAddressList) : new List<string>();

            return modelObject;
        }

        public ObservableCollection<TieBackTO> TieBackTOs { get; set; }

        /// <summary>
        /// Converts each model tie-back with CreateTO, keeping the input order. There is no null
        /// guard, so a null list makes the foreach throw a NullReferenceException, whereas
        /// CreateMOList returns null.
        /// </summary>
        public static List<TieBackTO> CreateTOList(List<TieBack> modelObjects)
        {
            List<TieBackTO> transferObjectList = new List<TieBackTO>();
            foreach (TieBack mo in modelObjects)
            {
                TieBackTO to = CreateTO(mo);
                transferObjectList.Add(to);
            }
            return transferObjectList;

        }

        /// <summary>
        /// Copies one transfer object into another with the same Id. It follows CreateTO, except
        /// that the wall is copied with WallTO.Clone, while Section, GeopileOwner, Waler and
        /// CustomVerificationParameters stay shared with the source.
        /// </summary>
        public static TieBackTO Clone(TieBackTO tieBackTO)
        {
            TieBackTO cloneTie = new TieBackTO(tieBackTO.Id);
            cloneTie.Angle = tieBackTO.Angle != null ? new PhysicalAngle(tieBackTO.Angle.Value) : new PhysicalAngle(0);
            cloneTie.BondDiameter = tieBackTO.BondDiameter != null ? new PhysicalLength(tieBackTO.BondDiameter.Value) : new PhysicalLength(0);
            cloneTie.BondLength = tieBackTO.BondLength != null ? new PhysicalLength(tieBackTO.BondLength.Value) : new PhysicalLength(0);
            cloneTie.EffectiveBondLength = tieBackTO.EffectiveBondLength != null ? new PhysicalPure(tieBackTO.EffectiveBondLength.Value) : new PhysicalPure(0);
            cloneTie.FreeLength = tieBackTO.FreeLength != null ? new PhysicalLength(tieBackTO.FreeLength.Value) : new PhysicalLength(0);
            cloneTie.HorizontalSpacing = tieBackTO.HorizontalSpacing != null ? new PhysicalLength(tieBackTO.HorizontalSpacing.Value) : new PhysicalLength(0);            
            cloneTie.Name = tieBackTO.Name;
            cloneTie.PreStress = tieBackTO.PreStress != null ? new PhysicalForce(tieBackTO.PreStress.Value) : new PhysicalForce(0);
            cloneTie.Z = tieBackTO.Z != null ? new PhysicalLength(tieBackTO.Z.Value) : new PhysicalLength(0);
            cloneTie.PermanentAnchor = tieBackTO.PermanentAnchor;
            cloneTie.ConsiderPlasticBehavior = tieBackTO.ConsiderPlasticBehavior;
            cloneTie.UltimateLoad = tieBackTO.UltimateLoad != null ? new PhysicalForce(tieBackTO.UltimateLoad.Value) : new PhysicalForce(0);
            cloneTie.Section = tieBackTO.Section;
            cloneTie.IsConnectedToSlaveNode = tieBackTO.IsConnectedToSlaveNode;
            cloneTie.LfixPercentage = tieBackTO.LfixPercentage != null ? new PhysicalPercentage(tieBackTO.LfixPercentage.Value) : new PhysicalPercentage(0);
            cloneTie.DrillingDiameter = tieBackTO.DrillingDiameter != null ? new PhysicalLength(tieBackTO.DrillingDiameter.Value) : new PhysicalLength(0);
            cloneTie.GroutingMethod = tieBackTO.GroutingMethod;
            cloneTie.GeopileOwner = tieBackTO.GeopileOwner;
            if (tieBackTO.Wall != null)
            {
                // The clone gets its own wall transfer object, so changing the clone's wall does
                // not affect the source's wall.
                cloneTie.Wall = WallTO.Clone(tieBackTO.Wall);

            }
            else
            {
                cloneTie.Wall = null;
                cloneTie.X = tieBackTO.X != null ? new PhysicalLength(tieBackTO.X.Value) : new PhysicalLength(0);

            }
            cloneTie.HasWaler = tieBackTO.HasWaler;
            // Waler is shared, so changes made to the waler through the clone also show on the
            // source.
            cloneTie.Waler = tieBackTO.Waler;
            cloneTie.CustomVerificationParameters = tieBackTO.CustomVerificationParameters;
            cloneTie.AlfaCoefficient = tieBackTO.AlfaCoefficient != null ? new PhysicalPure(tieBackTO.AlfaCoefficient.Value) : new PhysicalPure(1);
            cloneTie.Qskin = tieBackTO.Qskin != null ? new PhysicalPressure(tieBackTO.Qskin.Value) : new PhysicalPressure(150);
            cloneTie.WallMovementFraction = tieBackTO.WallMovementFraction != null ? new PhysicalPercentage(tieBackTO.WallMovementFraction.Value) : new PhysicalPercentage(0);
            cloneTie.FoundationMovement = tieBackTO.FoundationMovement;
            cloneTie.ElevationOnWall = tieBackTO.ElevationOnWall != null ? new PhysicalLength(tieBackTO.ElevationOnWall.Value) : new PhysicalLength(0);
            cloneTie.Flac_TypicalGroutMovement = tieBackTO.Flac_TypicalGroutMovement != null ? new PhysicalLength(tieBackTO.Flac_TypicalGroutMovement.Value) : new PhysicalLength(0);
            cloneTie.MacAddress = tieBackTO.MacAddress;
            cloneTie.VirtualBoltId = tieBackTO.VirtualBoltId;
            // Same list handling as in the other copy methods: a new list, or an empty one when
            // the source list is null.
            cloneTie.CurrentMacAddressList = tieBackTO.CurrentMacAddressList != null ? new List<string>(tieBackTO.CurrentMacAddressList) : new List<string>();

            return cloneTie;
        }
        /// <summary>
        /// Maps transfer objects to model tie-backs with CreateMO, keeping their order. Each
        /// element triggers service lookups for its wall and waler.
        /// </summary>
        public static List<TieBack> CreateMOList(List<TieBackTO> transferObjectList)
        {
            // A null input list returns null instead of an empty list, and callers must handle
            // that.
            if (transferObjectList == null)
            {
                return null;
            }
            List<TieBack> modelObjects = new List<TieBack>();
            foreach (TieBackTO to in transferObjectList)
            {
                modelObjects.Add(CreateMO(to));
            }
            return modelObjects;
        }

        /// <summary>
        /// Compares this tie-back with another field by field and returns false at the first
        /// mismatch. Quantities use their own EqualsByContent, related objects are compared by Id
        /// or by reference, and a null argument returns false.
        /// </summary>
        public bool EqualsByContent(TieBackTO otherObject)
        {
            if (otherObject is null)
            {
                return false;
            }
            if (this.Id != otherObject.Id)
            {
                return false;
            }
            if (this.Name != otherObject.Name)
            {
                return false;
            }
            // These calls are made on this object's quantities, so they rely on the non-null
            // values that the copy methods always set.
            if (!this.Angle.EqualsByContent(otherObject.Angle))
            {
                return false;
            }
            if (!this.BondDiameter.EqualsByContent(otherObject.BondDiameter))
            {
                return false;
            }
            if (!this.BondLength.EqualsByContent(otherObject.BondLength))
            {
                return false;
            }
            if (this.ConsiderPlasticBehavior != otherObject.ConsiderPlasticBehavior)
            {
                return false;
            }
            if (!this.EffectiveBondLength.EqualsByContent(otherObject.EffectiveBondLength))
            {
                return false;
            }
            if (!this.FreeLength.EqualsByContent(otherObject.FreeLength))
            {
                return false;
            }
            if (!this.HorizontalSpacing.EqualsByContent(otherObject.HorizontalSpacing))
            {
                return false;
            }
            if (this.IsConnectedToSlaveNode != otherObject.IsConnectedToSlaveNode)
            {
                return false;
            }
            if (!this.LfixPercentage.EqualsByContent(otherObject.LfixPercentage))
            {
                return false;
            }
            if (this.PermanentAnchor != otherObject.PermanentAnchor)
            {
                return false;
            }
            if (!this.PreStress.EqualsByContent(otherObject.PreStress))
            {
                return false;
            }
            // The two checks above and the Id check below together mean that two null sections are
            // equal, one null and one set are not, and two set sections match only when their Ids
            // match.
            if (this.Section != null && otherObject.Section is null)
            {
                return false;
            }
            if (this.Section is null && otherObject.Section != null)
            {
                return false;
            }
            if (this.Section != null && otherObject.Section != null && this.Section.Id != otherObject.Section.Id)
            {
                return false;
            }
            if (!this.UltimateLoad.EqualsByContent(otherObject.UltimateLoad))
            {
                return false;
            }
            // Walls use the same scheme as sections: both null is equal, otherwise both must be
            // set and have the same Id, so two different WallTO objects with equal Ids count as
            // equal.
            if (this.Wall is not null && otherObject.Wall is null)
            {
                return false;
            }
            if (this.Wall is null && otherObject.Wall is not null)
            {
                return false;
            }
            if (this.Wall is not null && otherObject.Wall != null && this.Wall.Id != otherObject.Wall.Id)
            {
                return false;
            }
            if (this.GeopileOwner != null && otherObject.GeopileOwner is null)
            {
                return false;
            }
            if (this.GeopileOwner is null && otherObject.GeopileOwner != null)
            {
                return false;
            }
            // Once the null checks have passed, both owners are set here. They count as equal when
            // they are the same reference or have the same Id; for example, two distinct owner
            // objects that both have Id 7 pass.
            if (this.GeopileOwner != null && otherObject.GeopileOwner != this.GeopileOwner && this.GeopileOwner.Id != otherObject.GeopileOwner.Id)
            {
                return false;
            }
            if ((this.VirtualBoltId != otherObject.VirtualBoltId))
            {
                return false;
            }
            // X is always compared, even for tie-backs with a wall, where the copy methods leave X
            // at the constructor's value.
            if (!X.EqualsByContent(otherObject.X))
            {
                return false;
            }
            if (!Z.EqualsByContent(otherObject.Z))
            {
                return false;
            }
            if (!this.DrillingDiameter.EqualsByContent(otherObject.DrillingDiameter))
            {
                return false;
            }
            if (this.GroutingMethod != otherObject.GroutingMethod)
            {
                return false;
            }
            // These two checks together reject any case where the HasWaler flags differ.
            if (this.HasWaler == true && otherObject.HasWaler == false)
            {
                return false;
            }
            if (this.HasWaler == false && otherObject.HasWaler == true)
            {
                return false;
            }
            if (this.Waler != null && otherObject.Waler == null)
            {
                return false;
            }
            if (this.Waler is null && otherObject.Waler != null)
            {
                return false;
            }
            // Walers are compared with the != operator and not by Id, unlike Section, Wall and
            // GeopileOwner.
            if (this.Waler != null && otherObject.Waler != null && this.Waler != otherObject.Waler)
            {
                return false;
            }
            // CustomVerificationParameters, AlfaCoefficient, Qskin and ElevationOnWall are
            // compared with != instead of EqualsByContent, so the outcome depends on how their
            // types define that operator.
            if (this.CustomVerificationParameters != otherObject.CustomVerificationParameters)
            {
                return false;
            }
            if (this.AlfaCoefficient != otherObject.AlfaCoefficient)
            {
                return false;
            }
            if (this.Qskin != otherObject.Qskin)
            {
                return false;
            }
            if (this.MacAddress != otherObject.MacAddress)
            {
                return false;
            }
            // SequenceEqual is order-sensitive and counts duplicates: ["a","b"] and ["b","a"] are
            // unequal, and so are ["a"] and ["a","a"].
            if (!this.CurrentMacAddressList.SequenceEqual(otherObject.CurrentMacAddressList))
            {
                return false;
            }
            if (!this.WallMovementFraction.EqualsByContent(otherObject.WallMovementFraction))
            {
                return false;
            }
            if (this.FoundationMovement != otherObject.FoundationMovement)
            {
                return false;
            }
            if (this.ElevationOnWall != otherObject.ElevationOnWall)
            {
                return false;
            }
            if (!this.Flac_TypicalGroutMovement.EqualsByContent(otherObject.Flac_TypicalGroutMovement))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns all values of the grouting-method enum, for example as the choices for
        /// GroutingMethod.
        /// </summary>
        public List<TieBack.TiebackGroutingMethodEnum> GroutingMethodList
        {
            get
            {
                // A new list is built on every get, in the order Enum.GetValues returns the
                // values, so changes a caller makes to the returned list do not carry over to
                // later calls.
                var groutingMethods = Enum.GetValues(typeof(TieBack.TiebackGroutingMethodEnum))
                                      .Cast<TieBack.TiebackGroutingMethodEnum>()
                                      .ToList();
                return groutingMethods;
            }
        }
    }

}
