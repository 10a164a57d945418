/*
 * Converts between the Surcharges model object and its transfer-object subclass, and copies
 * transfer objects. CreateTO, CreateMO and Clone each copy the Id, the IncludeSurcharges flag and
 * the eight uphill/downhill, left/right elevation and surcharge values. Each of those values is
 * rebuilt as a new PhysicalLength or PhysicalPressure from the source's Value, so the result
 * shares no quantity object with its source. EqualsByContent compares two transfer objects field
 * by field and returns true only when the Id, the flag and every quantity match.
 */
using log4net;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// Represents a Transfer Object (TO) for "SurchargesTO" entity.
    /// </summary>
    public class SurchargesTO : ParatiePlusModel.Model.ModelObject.Surcharges, ITransferObject
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(SurchargesTO));

        
        #region Creation & cloning

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">Unique object id</param>
        public SurchargesTO(int id)
        {
            // Only Id is assigned here; the other properties keep whatever the base parameterless
            // constructor leaves, which is why the factory methods below set every one in their
            // initializers.
            Id = id;
        }

        /// <summary>
        /// Creates an instance of the transfer object from a model object.
        /// </summary>
        /// <param name="modelObject">original model object</param>
        /// <returns>new transfer object</returns>
        public static SurchargesTO CreateTO(Surcharges modelObject)
        {
            // Each of the eight quantities on the model object must be non-null, because its Value
            // is read with no null check; a null one throws NullReferenceException rather than
            // falling back to a default.
            return new SurchargesTO(modelObject.Id)
            {
                IncludeSurcharges = modelObject.IncludeSurcharges,
                DownhillElevationLeft = new PhysicalLength(modelObject.DownhillElevationLeft.Value),
                DownhillElevationRight = new PhysicalLength(modelObject.DownhillElevationRight.Value),
                DownhillSurchargeLeft = new PhysicalPressure(modelObject.DownhillSurchargeLeft.Value),
                DownhillSurchargeRight = new PhysicalPressure(modelObject.DownhillSurchargeRight.Value),
                UphillElevationLeft = new PhysicalLength(modelObject.UphillElevationLeft.Value),
                UphillElevationRight = new PhysicalLength(modelObject.UphillElevationRight.Value),
                UphillSurchargeLeft = new PhysicalPressure(modelObject.UphillSurchargeLeft.Value),
                UphillSurchargeRight = new PhysicalPressure(modelObject.UphillSurchargeRight.Value),
            };
        }

        /// <summary>
        /// Reverse of CreateTO: produces a plain Surcharges with the same Id and values, again
        /// wrapping each Value in a new quantity instance, so the returned model object and this
        /// transfer object hold different quantity objects.
        /// </summary>
        public static Surcharges CreateMO(SurchargesTO transferObject)
        {
            return new Surcharges(transferObject.Id)
            {
                IncludeSurcharges = transferObject.IncludeSurcharges,
                DownhillElevationLeft = new PhysicalLength(transferObject.DownhillElevationLeft.Value),
                DownhillElevationRight = new PhysicalLength(transferObject.DownhillElevationRight.Value),
                DownhillSurchargeLeft = new PhysicalPressure(transferObject.DownhillSurchargeLeft.Value),
                DownhillSurchargeRight = new PhysicalPressure(transferObject.DownhillSurchargeRight.Value),
                UphillElevationLeft = new PhysicalLength(transferObject.UphillElevationLeft.Value),
                UphillElevationRight = new PhysicalLength(transferObject.UphillElevationRight.Value),
                UphillSurchargeLeft = new PhysicalPressure(transferObject.UphillSurchargeLeft.Value),
                UphillSurchargeRight = new PhysicalPressure(transferObject.UphillSurchargeRight.Value),
            };
        }
        /// <summary>
        /// Clones transfer object
        /// </summary>
        /// <param name="original">original transfer object</param>
        /// <returns>cloned transfer object</returns>
        public static SurchargesTO Clone(SurchargesTO original)
        {
            // Keeps the original Id, so the copy still passes the Id check in EqualsByContent;
            // like CreateTO, it needs all eight quantities of the original to be non-null.
            return new SurchargesTO(original.Id)
            {
                IncludeSurcharges = original.IncludeSurcharges,
                DownhillElevationLeft = new PhysicalLength(original.DownhillElevationLeft.Value),
                DownhillElevationRight = new PhysicalLength(original.DownhillElevationRight.Value),
                DownhillSurchargeLeft = new PhysicalPressure(original.DownhillSurchargeLeft.Value),
                DownhillSurchargeRight = new PhysicalPressure(original.DownhillSurchargeRight.Value),
                UphillElevationLeft = new PhysicalLength(original.UphillElevationLeft.Value),
                UphillElevationRight = new PhysicalLength(original.UphillElevationRight.Value),
                UphillSurchargeLeft = new PhysicalPressure(original.UphillSurchargeLeft.Value),
                UphillSurchargeRight = new PhysicalPressure(original.UphillSurchargeRight.Value),
            };
        }
        #endregion

        /// <summary>
        /// Compares if values of both transfer objects are equal
        /// </summary>
        /// <param name="otherObject">object to compare to</param>
        /// <returns>true if transfer objects are the same, false otherwise</returns>
        public bool EqualsByContent(SurchargesTO otherObject)
        {
            // A null argument is never equal; this object's own quantities are dereferenced below,
            // so they must be non-null, while otherObject's quantities are handed to the
            // quantity's EqualsByContent as they are.
            if (otherObject == null)
            {
                return false;
            }
            // Id is checked first, so two objects with identical values but Ids 3 and 4 return
            // false here without any quantity being compared.
            if (Id != otherObject.Id)
            {
                return false;
            }
            if (IncludeSurcharges != otherObject.IncludeSurcharges)
            {
                return false;
            }
            // Quantities are compared with their own EqualsByContent in a fixed order, downhill
            // before uphill and left before right; the first mismatch returns false and the
            // remaining checks are skipped.
            if (!DownhillElevationLeft.EqualsByContent(otherObject.DownhillElevationLeft))
            {
                return false;
            }
            if (!DownhillElevationRight.EqualsByContent(otherObject.DownhillElevationRight))
            {
                return false;
            }
            if (!DownhillSurchargeLeft.EqualsByContent(otherObject.DownhillSurchargeLeft))
            {
                return false;
            }
            if (!DownhillSurchargeRight.EqualsByContent(otherObject.DownhillSurchargeRight))
            {
                return false;
            }
            if (!UphillElevationLeft.EqualsByContent(otherObject.UphillElevationLeft))
            {
                return false;
            }
            if (!UphillElevationRight.EqualsByContent(otherObject.UphillElevationRight))
            {
                return false;
            }
            if (!UphillSurchargeLeft.EqualsByContent(otherObject.UphillSurchargeLeft))
            {
                return false;
            }
            if (!UphillSurchargeRight.EqualsByContent(otherObject.UphillSurchargeRight))
            {
                return false;
            }
            // Reached only when the Id, IncludeSurcharges and all eight quantities matched.
            return true;
        }
    }
}
