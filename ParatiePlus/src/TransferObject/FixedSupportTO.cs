/*
 * Converts fixed supports between the model class and its transfer-object subclass in both
 * directions, and also copies and compares transfer objects. CreateTO, CreateMO and Clone each
 * build a new instance with the same Id and rebuild Angle, PreStress, Z and HorizontalSpacing from
 * their Value, so no quantity instance is shared with the source. The Wall link is handled
 * differently by direction: CreateTO and Clone produce wall transfer objects, while CreateMO
 * fetches the model's own wall through the shared ServiceLocator. CreateTOList just maps a list
 * through CreateTO.
 */
using System.Collections.Generic;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlus.Util;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// Inherits all its fields from FixedSupport, which is why the methods below read them through
    /// base and can pass a transfer object where the model type is expected.
    /// </summary>
    public class FixedSupportTO : FixedSupport
    {
        public FixedSupportTO() { }
        public FixedSupportTO(int id) : base(id) { }

        /// <summary>
        /// Get the TransferObject representing given ModelObject
        /// </summary>
        /// <param name="modelObject"></param>
        /// <returns></returns>
        public static FixedSupportTO CreateTO(FixedSupport modelObject)
        {
            // A null Angle, PreStress, Z or HorizontalSpacing is replaced by a zero quantity, so
            // these are never null after conversion; for example a model support with no PreStress
            // yields a PhysicalForce of 0.
            return new FixedSupportTO(modelObject.Id)
            {
                Angle = modelObject.Angle != null ? new PhysicalAngle(modelObject.Angle.Value) : new PhysicalAngle(0),
                Name = modelObject.Name,
                PreStress = modelObject.PreStress != null ? new PhysicalForce(modelObject.PreStress.Value) : new PhysicalForce(0),
                Z = modelObject.Z != null ? new PhysicalLength(modelObject.Z.Value) : new PhysicalLength(0),
                HorizontalSpacing = modelObject.HorizontalSpacing != null ? new PhysicalLength(modelObject.HorizontalSpacing.Value) : new PhysicalLength(0),
                IsConnectedToSlaveNode = modelObject.IsConnectedToSlaveNode,
                Wall = WallTO.CreateTO(modelObject.Wall),
            };
        }

        /// <summary>
        /// Creates a ModelObject with the values of a given TransferObject.
        /// </summary>
        /// <param name="transferObject"></param>
        /// <returns></returns>
        public static FixedSupport CreateMO(FixedSupportTO transferObject)
        {
            // The wall is not rebuilt from the transfer object but looked up in the main model by
            // the transfer wall's Id, so transferObject.Wall must not be null and the result
            // depends on the current model holding a wall with that Id.
            return new FixedSupport(transferObject.Id)
            {
                Angle = transferObject.Angle != null ? new PhysicalAngle(transferObject.Angle.Value) : new PhysicalAngle(0),
                Name = transferObject.Name,
                PreStress = transferObject.PreStress != null ? new PhysicalForce(transferObject.PreStress.Value) : new PhysicalForce(0),
                Z = transferObject.Z != null ? new PhysicalLength(transferObject.Z.Value) : new PhysicalLength(0),
                HorizontalSpacing = transferObject.HorizontalSpacing != null ? new PhysicalLength(transferObject.HorizontalSpacing.Value) : new PhysicalLength(0),
                IsConnectedToSlaveNode = transferObject.IsConnectedToSlaveNode,
                Wall = ServiceLocator.MainModelService.GetWallById(transferObject.Wall.Id),
            };
        }

        /// <summary>
        /// Get List of TransferObjects representing given List of ModelObjects
        /// </summary>
        /// <param name="modelObjects"></param>
        /// <returns></returns>
        public static List<FixedSupportTO> CreateTOList(List<FixedSupport> modelObjects)
        {
            // One transfer object per model object, in the input order; an empty input list yields
            // an empty list.
            List<FixedSupportTO> transferObjects = new List<FixedSupportTO>();

            foreach (FixedSupport modelObject in modelObjects)
            {
                FixedSupportTO transferObject = CreateTO(modelObject);
                transferObjects.Add(transferObject);
            }

            return transferObjects;
        }

        /// <summary>
        /// Create a deep copy of a FixedSupportTO
        /// </summary>
        /// <param name="fixedSupportTO"></param>
        public static FixedSupportTO Clone(FixedSupportTO fixedSupportTO)
        {
            // Same field-by-field copy as CreateTO, except that the wall goes through WallTO.Clone
            // instead of WallTO.CreateTO.
            return new FixedSupportTO(fixedSupportTO.Id)
            {
                Angle = fixedSupportTO.Angle != null ? new PhysicalAngle(fixedSupportTO.Angle.Value) : new PhysicalAngle(0),
                Name = fixedSupportTO.Name,
                PreStress = fixedSupportTO.PreStress != null ? new PhysicalForce(fixedSupportTO.PreStress.Value) : new PhysicalForce(0),
                Z = fixedSupportTO.Z != null ? new PhysicalLength(fixedSupportTO.Z.Value) : new PhysicalLength(0),
                HorizontalSpacing = fixedSupportTO.HorizontalSpacing != null ? new PhysicalLength(fixedSupportTO.HorizontalSpacing.Value) : new PhysicalLength(0),
                IsConnectedToSlaveNode = fixedSupportTO.IsConnectedToSlaveNode,
                Wall = WallTO.Clone(fixedSupportTO.Wall),
            };
        }

        /// <summary>
        /// Check if the given objects parameters are equal 
        /// </summary>
        /// <param name="otherObject"></param>
        /// <returns></returns>
        public bool EqualsByContent(FixedSupportTO otherObject)
        {
            // Checks run from Id and Name through each quantity to the slave-node flag and return
            // false at the first difference; the Wall is not part of the comparison.
            if (otherObject == null)
                return false;

            if (base.Id != otherObject.Id)
                return false;

            if (base.Name != otherObject.Name)
                return false;

            // The quantities are compared through their own EqualsByContent, called on this
            // object's values, so these fields must be non-null here or the call throws.
            if (!base.Angle.EqualsByContent(otherObject.Angle, false))
                return false;

            if (!base.HorizontalSpacing.EqualsByContent(otherObject.HorizontalSpacing, false))
                return false;

            if (!base.PreStress.EqualsByContent(otherObject.PreStress, false))
                return false;

            if (!base.X.EqualsByContent(otherObject.X, false))
                return false;

            if (!base.Z.EqualsByContent(otherObject.Z, false))
                return false;

            if (base.IsConnectedToSlaveNode != otherObject.IsConnectedToSlaveNode)
                return false;

            // Reached only when all eight checks match.
            return true;
        }
    }
}
