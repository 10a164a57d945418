/*
 * Converts a combined wall element between its model form and its transfer form, copies a transfer
 * object, and compares two transfer objects field by field. CreateTO and Clone build a new
 * transfer object, and CreateMO builds a new model object. The Z and ZMin lengths are rebuilt from
 * their values, so the result never shares those two instances with its source. Nested objects
 * follow their own rules: the reinforcement cage and the wall go through their own transfer-object
 * factories, while the section is shared by reference.
 */
using log4net;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// Derives from the model type, so a transfer object can be stored anywhere a
    /// CombinedWallElement is expected.
    /// </summary>
    public class CombinedWallElementTO : CombinedWallElement
    {
        static readonly ILog logger = LogManager.GetLogger(typeof(CombinedWallElementTO));

        /// <summary>
        /// Only the Id is set here; every other member keeps the base-class default until a factory
        /// fills it.
        /// </summary>
        public CombinedWallElementTO(int id)
        {
            Id = id;
        }

        /// <summary>
        /// The reinforcement cage is converted only when present, so a null cage stays null, while
        /// the wall is always handed to WallTO.CreateTO.
        /// </summary>
        public static CombinedWallElementTO CreateTO(CombinedWallElement modelObject)
        {
            CombinedWallElementTO transferObject = new CombinedWallElementTO(modelObject.Id);
            transferObject.Name = modelObject.Name;
            // A null length stays null; a ZMin of -12.5 becomes a new PhysicalLength of -12.5, so
            // later edits to either object leave the other unchanged.
            transferObject.ZMin = modelObject.ZMin == null ? null : new PhysicalLength(modelObject.ZMin.Value);
            transferObject.Z = modelObject.Z == null ? null : new PhysicalLength(modelObject.Z.Value);
            transferObject.Section = modelObject.Section;
            transferObject.IsConnectedToSlaveNode = modelObject.IsConnectedToSlaveNode;
            if (modelObject.ReinforcementCage != null)
            {
                transferObject.ReinforcementCage = ReinforcementCageTO.CreateTO(modelObject.ReinforcementCage);
            }
            transferObject.Wall = WallTO.CreateTO(modelObject.Wall);
            return transferObject;
        }

        /// <summary>
        /// Builds a fresh model object from a transfer object, copying the same fields that
        /// CreateTO copies.
        /// </summary>
        public static CombinedWallElement CreateMO(CombinedWallElementTO transferObject)
        {
            CombinedWallElement modelObject = new CombinedWallElement(transferObject.Id);
            modelObject.Name = transferObject.Name;
            modelObject.ZMin = transferObject.ZMin == null ? null : new PhysicalLength(transferObject.ZMin.Value);
            modelObject.Z = transferObject.Z == null ? null : new PhysicalLength(transferObject.Z.Value);
            modelObject.Section = transferObject.Section;
            modelObject.IsConnectedToSlaveNode = transferObject.IsConnectedToSlaveNode;
            if (modelObject.ReinforcementCage != null)
            {
                transferObject.ReinforcementCage = ReinforcementCageTO.CreateTO(modelObject.ReinforcementCage);
            }
            // The as cast gives null when the stored cage is not a ReinforcementCageTO instance.
            if (transferObject.ReinforcementCage != null)
            {
                modelObject.ReinforcementCage = ReinforcementCageTO.CreateMO(transferObject.ReinforcementCage as ReinforcementCageTO);
            }
            // The wall is assigned as is, so the model object and the transfer object share one
            // wall instance.
            modelObject.Wall = transferObject.Wall;
            return modelObject;
        }

        /// <summary>
        /// Section is shared with the original, the cage is rebuilt through CreateTO, and the wall
        /// through WallTO.Clone.
        /// </summary>
        public static CombinedWallElementTO Clone(CombinedWallElementTO original)
        {
            CombinedWallElementTO clone = new CombinedWallElementTO(original.Id);
            clone.Name = original.Name;
            clone.ZMin = original.ZMin == null ? null : new PhysicalLength(original.ZMin.Value);
            clone.Z = original.Z == null ? null : new PhysicalLength(original.Z.Value);
            clone.Section = original.Section;
            clone.IsConnectedToSlaveNode = original.IsConnectedToSlaveNode;
            if (original.ReinforcementCage != null)
            {
                clone.ReinforcementCage = ReinforcementCageTO.CreateTO(original.ReinforcementCage);
            }
            clone.Wall = WallTO.Clone(original.Wall);
            return clone;
        }
        /// <summary>
        /// Returns false at the first field that differs, and also when the other object is null.
        /// </summary>
        public bool EqualsByContent(CombinedWallElementTO otherObject)
        {
            if (otherObject == null) { return false; }
            if (Id != otherObject.Id) { return false; }
            if (Name != otherObject.Name) { return false; }
            // Angle, HorizontalSpacing, PreStress, X, Z and ZMin count as equal when both are null
            // or when their contents match.
            if (Angle == null ? otherObject.Angle != null : !Angle.EqualsByContent(otherObject.Angle, false)) { return false; }
            if (HorizontalSpacing == null ? otherObject.HorizontalSpacing != null : !HorizontalSpacing.EqualsByContent(otherObject.HorizontalSpacing, false)) { return false; }
            if (IsConnectedToSlaveNode != otherObject.IsConnectedToSlaveNode) { return false; }
            if (PreStress == null ? otherObject.PreStress != null : !PreStress.EqualsByContent(otherObject.PreStress, false)) { return false; }
            // Cage, Section and Wall match when both are null or both have the same Id; two
            // sections with Id 3 but different properties still compare equal.
            if (ReinforcementCage != null && otherObject.ReinforcementCage == null) { return false; }
            if (ReinforcementCage == null && otherObject.ReinforcementCage != null) { return false; }
            if (ReinforcementCage != null && otherObject.ReinforcementCage != null && ReinforcementCage.Id != otherObject.ReinforcementCage.Id) { return false; }
            if (Section != null && otherObject.Section == null) { return false; }
            if (Section == null && otherObject.Section != null) { return false; }
            if (Section != null && otherObject.Section != null && Section.Id != otherObject.Section.Id) { return false; }
            if (Wall != null && otherObject.Wall == null) { return false; }
            if (Wall == null && otherObject.Wall != null) { return false; }
            if (Wall != null && otherObject.Wall != null && Wall.Id != otherObject.Wall.Id) { return false; }
            if (X == null ? otherObject.X != null : !X.EqualsByContent(otherObject.X, false)) { return false; }
            if (Z == null ? otherObject.Z != null : !Z.EqualsByContent(otherObject.Z, false)) { return false; }
            if (ZMin == null ? otherObject.ZMin != null : !ZMin.EqualsByContent(otherObject.ZMin, false)) { return false; }
            // Reached only after every field check has passed.
            return true;
        }
    }
}
