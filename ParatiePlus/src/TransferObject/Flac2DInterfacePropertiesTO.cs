/*
 * Moves FLAC2D interface settings between the model object and this transfer-object subclass, and
 * clones and compares them. Clone, CreateTO and CreateMO follow the same field-by-field recipe.
 * Each physical quantity is rebuilt as a new instance from the source's value. The path, the soil
 * model and the boolean flag are assigned directly. A null source quantity becomes a
 * default-constructed one, except the two solve ratios, which fall back to 1e-5. EqualsByContent
 * walks the same fields. Any field added to the base class therefore has to be added to all three
 * builders and to the comparison.
 */
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Linq;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// Derives from the model-side class, so a transfer object carries the same properties and can
    /// be passed wherever the base type is expected; the static methods below convert between the
    /// two.
    /// </summary>
    public class Flac2DInterfacePropertiesTO : Flac2DInterfaceProperties
    {
        public Flac2DInterfacePropertiesTO() : base() { }
        public Flac2DInterfacePropertiesTO(int id) : base(id) { }

        /// <summary>
        /// Clone this object.
        /// </summary>
        /// <param name="flac2DTO"></param>
        /// <returns></returns>
        public static Flac2DInterfacePropertiesTO Clone(Flac2DInterfacePropertiesTO flac2DTO)
        {
            // Keeps the Id and builds a new instance for every quantity, so editing a quantity on
            // the clone leaves the source's quantity object untouched. After this, none of the
            // nine quantity fields is null, whatever the source held.
            return new Flac2DInterfacePropertiesTO(flac2DTO.Id)
            {
                ZoneLengthDefault = flac2DTO.ZoneLengthDefault == null ? new PhysicalLength() : new PhysicalLength(flac2DTO.ZoneLengthDefault.Value),
                DataFilePathName = flac2DTO.DataFilePathName,
                Gravity = flac2DTO.Gravity == null ? new PhysicalAcceleration() : new PhysicalAcceleration(flac2DTO.Gravity.Value),
                GranuralSoilModel = flac2DTO.GranuralSoilModel,
                TypicalGroutMovement = flac2DTO.TypicalGroutMovement == null ? new PhysicalLength() : new PhysicalLength(flac2DTO.TypicalGroutMovement.Value),
                DefaultDeltaForConcrete = flac2DTO.DefaultDeltaForConcrete == null ? new PhysicalAngle() : new PhysicalAngle(flac2DTO.DefaultDeltaForConcrete.Value.Value),
                DefaultDeltaForSteel = flac2DTO.DefaultDeltaForSteel == null ? new PhysicalAngle() : new PhysicalAngle(flac2DTO.DefaultDeltaForSteel.Value.Value),
                WaterPressure = flac2DTO.WaterPressure == null ? new PhysicalPressure() : new PhysicalPressure(flac2DTO.WaterPressure.Value.Value),
                BulkModulus = flac2DTO.BulkModulus == null ? new PhysicalPressure() : new PhysicalPressure(flac2DTO.BulkModulus.Value.Value),
                ModelSolveRatio = flac2DTO.ModelSolveRatio == null ? new PhysicalPure(1e-5) : new PhysicalPure(flac2DTO.ModelSolveRatio.Value.Value),
                ModelSolveRatioFlow = flac2DTO.ModelSolveRatioFlow == null ? new PhysicalPure(1e-5) : new PhysicalPure(flac2DTO.ModelSolveRatioFlow.Value.Value),
                UseFlacBefore2024 = flac2DTO.UseFlacBefore2024
            };
        }

        /// <summary>
        /// Create TO from MO.
        /// </summary>
        /// <param name="mo"></param>
        /// <returns></returns>
        public static Flac2DInterfacePropertiesTO CreateTO(ParatiePlusModel.Model.ModelObject.Flac2DInterfaceProperties mo)
        {
            // Same recipe as Clone, applied to a model object. For example, a model whose
            // ModelSolveRatio is null gives a transfer object with ModelSolveRatio 1e-5, while a
            // null Gravity gives a default-constructed acceleration.
            return new Flac2DInterfacePropertiesTO(mo.Id)
            {
                ZoneLengthDefault = mo.ZoneLengthDefault == null ? new PhysicalLength() : new PhysicalLength(mo.ZoneLengthDefault.Value),
                Gravity = mo.Gravity == null ? new PhysicalAcceleration() : new PhysicalAcceleration(mo.Gravity.Value),
                DataFilePathName = mo.DataFilePathName,
                GranuralSoilModel = mo.GranuralSoilModel,
                TypicalGroutMovement = mo.TypicalGroutMovement == null ? new PhysicalLength() : new PhysicalLength(mo.TypicalGroutMovement.Value),
                DefaultDeltaForConcrete = mo.DefaultDeltaForConcrete == null ? new PhysicalAngle() : new PhysicalAngle(mo.DefaultDeltaForConcrete.Value.Value),
                DefaultDeltaForSteel = mo.DefaultDeltaForSteel == null ? new PhysicalAngle() : new PhysicalAngle(mo.DefaultDeltaForSteel.Value.Value),
                WaterPressure = mo.WaterPressure == null ? new PhysicalPressure() : new PhysicalPressure(mo.WaterPressure.Value.Value),
                BulkModulus = mo.BulkModulus == null ? new PhysicalPressure() : new PhysicalPressure(mo.BulkModulus.Value.Value),
                ModelSolveRatio = mo.ModelSolveRatio == null ? new PhysicalPure(1e-5) : new PhysicalPure(mo.ModelSolveRatio.Value.Value),
                ModelSolveRatioFlow = mo.ModelSolveRatioFlow == null ? new PhysicalPure(1e-5) : new PhysicalPure(mo.ModelSolveRatioFlow.Value.Value),
                UseFlacBefore2024 = mo.UseFlacBefore2024
            };
        }

        /// <summary>
        /// Create MO from TO.
        /// </summary>
        /// <param name="to"></param>
        /// <returns></returns>
        public static ParatiePlusModel.Model.ModelObject.Flac2DInterfaceProperties CreateMO(Flac2DInterfacePropertiesTO to)
        {
            // Inverse of CreateTO with identical null fallbacks. A model object built here
            // therefore gets the same defaults a transfer object would, and the result is the base
            // model type, not a transfer object.
            return new ParatiePlusModel.Model.ModelObject.Flac2DInterfaceProperties(to.Id)
            {
                ZoneLengthDefault = to.ZoneLengthDefault == null ? new PhysicalLength() : new PhysicalLength(to.ZoneLengthDefault.Value),
                Gravity = to.Gravity == null ? new PhysicalAcceleration() : new PhysicalAcceleration(to.Gravity.Value),
                DataFilePathName = to.DataFilePathName,
                GranuralSoilModel = to.GranuralSoilModel,
                TypicalGroutMovement = to.TypicalGroutMovement == null ? new PhysicalLength() : new PhysicalLength(to.TypicalGroutMovement.Value),
                DefaultDeltaForConcrete = to.DefaultDeltaForConcrete == null ? new PhysicalAngle() : new PhysicalAngle(to.DefaultDeltaForConcrete.Value.Value),
                DefaultDeltaForSteel = to.DefaultDeltaForSteel == null ? new PhysicalAngle() : new PhysicalAngle(to.DefaultDeltaForSteel.Value.Value),
                WaterPressure = to.WaterPressure == null ? new PhysicalPressure() : new PhysicalPressure(to.WaterPressure.Value.Value),
                BulkModulus = to.BulkModulus == null ? new PhysicalPressure() : new PhysicalPressure(to.BulkModulus.Value.Value),
                ModelSolveRatio = to.ModelSolveRatio == null ? new PhysicalPure(1e-5) : new PhysicalPure(to.ModelSolveRatio.Value.Value),
                ModelSolveRatioFlow = to.ModelSolveRatioFlow == null ? new PhysicalPure(1e-5) : new PhysicalPure(to.ModelSolveRatioFlow.Value.Value),
                UseFlacBefore2024 = to.UseFlacBefore2024
            };
        }

        /// <summary>
        /// Check if properties are equal.
        /// </summary>
        /// <param name="otherObject"></param>
        /// <returns></returns>
        public bool EqualsByContent(Flac2DInterfacePropertiesTO? otherObject)
        {
            // A null argument counts as unequal. Id is never compared, so two objects with
            // different ids but the same settings are equal by content; the first differing field
            // ends the check.
            if (otherObject == null) return false;
            // Each of the nine quantity fields is compared through its own EqualsByContent with
            // the flag false. GranuralSoilModel uses Equals, and the boolean flag uses plain
            // inequality.
            if (!base.ZoneLengthDefault.EqualsByContent(otherObject.ZoneLengthDefault, false)) return false;
            if (base.UseFlacBefore2024 != otherObject.UseFlacBefore2024) return false;
            if (!base.Gravity.EqualsByContent(otherObject.Gravity, false)) return false;
            // A null path is equal only to another null path.
            if (!object.Equals(base.DataFilePathName, otherObject.DataFilePathName)) return false;
            if (!base.GranuralSoilModel.Equals(otherObject.GranuralSoilModel)) return false;
            if (!base.TypicalGroutMovement.EqualsByContent(otherObject.TypicalGroutMovement, false)) return false;
            if (!base.DefaultDeltaForConcrete.EqualsByContent(otherObject.DefaultDeltaForConcrete, false)) return false;
            if (!base.DefaultDeltaForSteel.EqualsByContent(otherObject.DefaultDeltaForSteel, false)) return false;
            if (!base.WaterPressure.EqualsByContent(otherObject.WaterPressure, false)) return false;
            if (!base.BulkModulus.EqualsByContent(otherObject.BulkModulus, false)) return false;
            if (!base.ModelSolveRatio.EqualsByContent(otherObject.ModelSolveRatio, false)) return false;
            if (!base.ModelSolveRatioFlow.EqualsByContent(otherObject.ModelSolveRatioFlow, false)) return false;
            return true;
        }

    }
}
