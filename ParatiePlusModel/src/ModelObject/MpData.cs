/*
 * Stores a positive and a negative capacity of one physical type at an elevation, together with a
 * description, as a data-contract record. The constructor copies the numeric values into fresh
 * instances, so later changes to the passed objects do not reach this record. Equals compares
 * field by field, but checks a field only when both sides have it set.
 */
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Runtime.Serialization;

namespace ParatiePlusModel.Model.ModelObject
{
    [DataContract]
    public class MpData<T> where T : PhysicalBase, new()
    {
        [DataMember]
        public PhysicalLength Z { get; set; }

        [DataMember]
        public T MpPositive { get; set; }

        [DataMember]
        public T MpNegative { get; set; }

        [DataMember]
        public string Description { get; set; }

        public MpData(PhysicalLength z, T positive, T negative, string description)
        {
            // Converts z through double? into a new PhysicalLength; positive and negative are
            // dereferenced here, so passing null for either throws.
            Z = new PhysicalLength((double?)z);
            MpPositive = new T();
            MpPositive.Value = positive.Value;
            MpNegative = new T();
            MpNegative.Value = negative.Value;
            Description = description;

        }                              

        /// <summary>
        /// A field that is null on either side is skipped, not treated as a mismatch. For example,
        /// a record with a null Z equals one with Z of 2.0 when the other fields match. Z and both
        /// capacities are compared through their double? values.
        /// </summary>
        public bool Equals(MpData<T> other)
        {
            if (other == null)
                return false;
            double? newZ = null;
            if (Z != null && other.Z != null)
            {
                newZ = Z.Value;
                if (newZ != other.Z.Value)
                    return false;
            }
            double? newMpPositive = null;
            if (MpPositive != null && other.MpPositive != null)
            {
                newMpPositive = MpPositive.Value;
                if (newMpPositive != other.MpPositive.Value)
                    return false;
            }
            double? newMpNegative = null;
            if (MpNegative != null && other.MpNegative != null)
            {
                newMpNegative = MpNegative.Value;
                if (newMpNegative != other.MpNegative.Value)
                    return false;
            }
            if (Description != null && other.Description != null)
            {
                if (Description != other.Description)
                    return false;
            }
            return true;
        }
    }
}
