/*
 * Converts prescribed conditions between the model type and a transfer type derived from it, and
 * clones and compares the transfer form. CreateTO and Clone rebuild each physical quantity as a
 * new object. CreateMO copies the same fields back but takes the wall from the main model service
 * by id. CreateTOList maps a list through CreateTO, and EqualsByContent compares the fields one by
 * one.
 */
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlus.Util;
using System.Collections.Generic;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// Transfer Object per condizioni prescritte
    /// </summary>
    public class PrescribedConditionTO : PrescribedCondition
    {
        // Constructor
        public PrescribedConditionTO() { }

        /// <summary>
        /// Every factory below uses this overload, so each copy keeps the source's id.
        /// </summary>
        public PrescribedConditionTO(int id) : base(id) { }

        /// <summary>
        /// Metodo statico per la creazione di un nuovo oggetto PrescribedConditionTO da un PrescribedCondition in input
        /// </summary>
        /// <param name="modelObject">Condizione prescritta</param>
        /// <returns>Cloned PrescribedCondition</returns>
        public static PrescribedConditionTO CreateTO(PrescribedCondition modelObject)
        {
            // A null Elevation becomes a zero length, but a null LinearValue or RotationValue
            // stays null. For example, a source with neither an elevation nor a linear value
            // yields a TO with Elevation 0 and LinearValue null. A null modelObject throws
            // NullReferenceException at modelObject.Id.
            return new PrescribedConditionTO(modelObject.Id)
            {
                Direction = modelObject.Direction,
                Elevation = modelObject.Elevation != null ? new PhysicalLength(modelObject.Elevation.Value) : new PhysicalLength(0),
                IsConditionAbsolute = modelObject.IsConditionAbsolute,
                LinearValue = modelObject.LinearValue != null ? new PhysicalLength(modelObject.LinearValue.Value) : null,
                RotationValue = modelObject.RotationValue != null ? new PhysicalAngle(modelObject.RotationValue.Value) : null,
                Name = modelObject.Name,
                Wall = WallTO.CreateTO(modelObject.Wall)
            };
        }

        /// <summary>
        /// Metodo statico per la creazione di un nuovo oggetto Model Object a partire da un PrescribedConditionTO in input
        /// </summary>
        /// <param name="transferObject">PrescribedConditionTO</param>
        /// <returns>PrescribedCondition</returns>
        public static PrescribedCondition CreateMO(PrescribedConditionTO transferObject)
        {
            // The wall is looked up by transferObject.Wall.Id rather than built from the TO's
            // copy, so the model points at the wall the service holds; a null Wall throws when Id
            // is read. Since a null elevation turns into zero in both directions, a
            // model-to-TO-to-model round trip replaces a missing elevation with 0.
            return new PrescribedCondition(transferObject.Id)
            {
                Direction = transferObject.Direction,
                Elevation = transferObject.Elevation != null ? new PhysicalLength(transferObject.Elevation.Value) : new PhysicalLength(0),
                IsConditionAbsolute = transferObject.IsConditionAbsolute,
                LinearValue = transferObject.LinearValue != null ? new PhysicalLength(transferObject.LinearValue.Value) : null,
                RotationValue = transferObject.RotationValue != null ? new PhysicalAngle(transferObject.RotationValue.Value) : null,
                Name = transferObject.Name,
                Wall = ServiceLocator.MainModelService.GetWallById(transferObject.Wall.Id)
            };
        }

        /// <summary>
        /// Metodo statico per la creazione di nuovi oggetti di tipo PrescribedConditionTO da un elenco di oggetti PrescribedCondition
        /// </summary>
        /// <param name="modelObjects">Elenco di oggetti Model Object PrescribedCondition</param>
        /// <returns>Elenco di oggetti PrescribedConditionTO create</returns>
        public static List<PrescribedConditionTO> CreateTOList(List<PrescribedCondition> modelObjects)
        {
            List<PrescribedConditionTO> prescribedConditionList = new List<PrescribedConditionTO>();

            // Each element goes through CreateTO in list order, so count and order are kept; an
            // empty list gives an empty list, and a null list throws NullReferenceException in the
            // foreach.
            foreach (PrescribedCondition mo in modelObjects)
            {
                PrescribedConditionTO reo = PrescribedConditionTO.CreateTO(mo);
                prescribedConditionList.Add(reo);
            }

            return prescribedConditionList;
        }

        /// <summary>
        /// Handles the fields as CreateTO does, but copies the wall with WallTO.Clone.
        /// </summary>
        public static PrescribedConditionTO Clone(PrescribedConditionTO prescribedConditionTO)
        {
            return new PrescribedConditionTO(prescribedConditionTO.Id)
            {
                Direction = prescribedConditionTO.Direction,
                Elevation = prescribedConditionTO.Elevation != null ? new PhysicalLength(prescribedConditionTO.Elevation.Value) : new PhysicalLength(0),
                IsConditionAbsolute = prescribedConditionTO.IsConditionAbsolute,
                LinearValue = prescribedConditionTO.LinearValue != null ? new PhysicalLength(prescribedConditionTO.LinearValue.Value) : null,
                RotationValue = prescribedConditionTO.RotationValue != null ? new PhysicalAngle(prescribedConditionTO.RotationValue.Value) : null,
                Name = prescribedConditionTO.Name,
                Wall = WallTO.Clone(prescribedConditionTO.Wall)
            };
        }
        /// <summary>
        /// Returns false at the first field that differs.
        /// </summary>
        public bool EqualsByContent(PrescribedConditionTO otherObject)
        {
            if (otherObject == null)
                return false;

            if (Id != otherObject.Id)
                return false;

            if (Name != otherObject.Name)
                return false;

            if (Direction != otherObject.Direction)
                return false;

            if (!Elevation.EqualsByContent(otherObject.Elevation))
                return false;

            if (IsConditionAbsolute != otherObject.IsConditionAbsolute)
                return false;

            if (!LinearValue.EqualsByContent(otherObject.LinearValue))
                return false;

            if (!RotationValue.EqualsByContent(otherObject.RotationValue))
                return false;

            // The wall is compared only by Id, so conditions pointing at different wall objects
            // with the same id count as equal; both Wall references must be non-null or reading Id
            // throws.
            if (Wall.Id != otherObject.Wall.Id)
                return false;

            return true;
        }
    }
}
