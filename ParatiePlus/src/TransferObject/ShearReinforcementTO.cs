/*
 * Copies shear reinforcement data between the model class and its transfer subclass, makes
 * transfer-to-transfer copies, and compares two transfer objects field by field. Each of the four
 * lengths (Length, StartingQuote, Step, Cover) is rebuilt as a new PhysicalLength from its Value.
 * Diameter and Material are assigned directly, and equality treats them as equal when their Id
 * matches.
 */
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// Transfer object for ShearReinforcement.
    /// </summary>
    public class ShearReinforcementTO : ShearReinforcement
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShearReinforcementTO"/> class.
        /// </summary>
        /// <param name="id">The id of the shear reinforcement.</param>
        public ShearReinforcementTO(int id)
        {
            // CreateTO and Clone pass the Id through this constructor, while CreateMO sets Id in
            // its object initializer.
            Id = id;
        }

        /// <summary>
        /// Creates the transfer object from a model object.
        /// </summary>
        /// <param name="modelObject">The model object.</param>
        /// <returns>the transfer object.</returns>
        public static ShearReinforcementTO CreateTO(ShearReinforcement modelObject)
        {
            // All four lengths are read through .Value, so the model object must have non-null
            // Length, StartingQuote, Step and Cover, or a NullReferenceException is thrown.
            ShearReinforcementTO shearReinforcementTO = new ShearReinforcementTO(modelObject.Id)
            {
                Diameter = modelObject.Diameter,
                Length = new PhysicalLength(modelObject.Length.Value),
                Material = modelObject.Material,
                StartingQuote = new PhysicalLength(modelObject.StartingQuote.Value),
                Step = new PhysicalLength(modelObject.Step.Value),
                StirrupsNumber = modelObject.StirrupsNumber,
                Cover = new PhysicalLength(modelObject.Cover.Value)
            };

            return shearReinforcementTO;
        }

        /// <summary>
        /// Creates the mode lobject from a transfer object.
        /// </summary>
        /// <param name="transferObject">The transfer object.</param>
        /// <returns>the model object</returns>
        public static ShearReinforcement CreateMO(ShearReinforcementTO transferObject)
        {
            // Mirrors CreateTO: Id, Diameter, Material and StirrupsNumber are assigned directly,
            // and the four lengths become new PhysicalLength instances.
            ShearReinforcement shearReinforcement = new ShearReinforcement()
            {
                Diameter = transferObject.Diameter,
                Id = transferObject.Id,
                Length = new PhysicalLength(transferObject.Length.Value),
                Material = transferObject.Material,
                StartingQuote = new PhysicalLength(transferObject.StartingQuote.Value),
                Step = new PhysicalLength(transferObject.Step.Value),
                StirrupsNumber = transferObject.StirrupsNumber,
                Cover = new PhysicalLength(transferObject.Cover.Value)

            };

            return shearReinforcement;
        }

        /// <summary>
        /// Makes an independent transfer copy with the same Id, so editing a length on the clone
        /// leaves the original unchanged. Diameter and Material remain the same references.
        /// </summary>
        public static ShearReinforcementTO Clone(ShearReinforcementTO original)
        {
            return new ShearReinforcementTO(original.Id)
            {
                Diameter = original.Diameter,
                Length = new PhysicalLength(original.Length.Value),
                Material = original.Material,
                StartingQuote = new PhysicalLength(original.StartingQuote.Value), 
                Step = new PhysicalLength(original.Step.Value),
                StirrupsNumber = original.StirrupsNumber,
                Cover = new PhysicalLength(original.Cover.Value)
            };
        }

        /// <summary>
        /// Returns false at the first field that differs, checking in this order: Id, Cover,
        /// Diameter, Length, Material, StartingQuote, Step, StirrupsNumber. A null argument gives
        /// false.
        /// </summary>
        public bool EqualsByContent(ShearReinforcementTO otherObject)
        {
            if (otherObject == null)
                return false;
            if (Id != otherObject.Id)
                return false;
            // Cover is compared with null in mind: two null covers match, one null cover fails,
            // and two non-null covers go to PhysicalLength.EqualsByContent.
            if (Cover != null && otherObject.Cover == null)
                return false;
            if (Cover == null && otherObject.Cover != null)
                return false;
            if (Cover != null && otherObject.Cover != null && !Cover.EqualsByContent(otherObject.Cover))
                return false;
            if (Diameter != null && otherObject.Diameter == null)
                return false;
            if (Diameter == null && otherObject.Diameter != null)
                return false;
            // Diameters match by Id alone, so two different diameter objects with the same Id
            // count as equal.
            if (Diameter != null && otherObject.Diameter != null && Diameter.Id != otherObject.Diameter.Id)
                return false;
            // Length, StartingQuote and Step get no null check, so this object's values must be
            // non-null for the comparison to run.
            if (!Length.EqualsByContent(otherObject.Length))
                return false;
            if (Material != null && otherObject.Material == null)
                return false;
            if (Material == null && otherObject.Material != null)
                return false;
            // Like Diameter, Material matches only by Id.
            if (Material != null && otherObject.Material != null && Material.Id != otherObject.Material.Id)
                return false;
            if (!StartingQuote.EqualsByContent(otherObject.StartingQuote))
                return false;
            if (!Step.EqualsByContent(otherObject.Step))
                return false;
            // The stirrup counts must be exactly equal.
            if (StirrupsNumber != otherObject.StirrupsNumber)
                return false;

            return true;
        }
    }
}
