using ParatiePlusLocalization;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Runtime.Serialization;

namespace ParatiePlusModel.Model.ModelObject
{
    /// <summary>
    /// Optional Fs and area ranges for slope-stability surfaces. Each range applies only when its
    /// MyBool flag is true.
    /// </summary>
    [DataContract]
    public class CriticalSurfaceFilters
    {
        /// <summary>
        /// for the surfaces that are considered in design, filter also according to Fs
        /// </summary>
        [DataMember]
        public MyBool rangeFsRequired { get; set; }

        /// <summary>
        /// for the surfaces that are considered in design, filter also according to Area
        /// </summary>
        [DataMember]
        public MyBool rangeAreaRequired { get; set; }

        /// <summary>
        /// for the surfaces that are considered in design, filter also according to Fs
        /// </summary>
        [DataMember]
        public PhysicalPure minFsRequired { get; set; }

        /// <summary>
        /// for the surfaces that are considered in design, filter also according to Fs
        /// </summary>
        [DataMember]
        public PhysicalPure maxFsRequired { get; set; }

        /// <summary>
        /// for the surfaces that are considered in design, filter also according to Area
        /// </summary>
        [DataMember]
        public PhysicalArea minAreaRequired { get; set; }

        /// <summary>
        /// for the surfaces that are considered in design, filter also according to Area
        /// </summary>
        [DataMember]
        public PhysicalArea maxAreaRequired { get; set; }

        /// <summary>
        /// Both flags start off and every bound has a null Value, so nothing is filtered by
        /// default.
        /// </summary>
        public CriticalSurfaceFilters()
        {
            rangeFsRequired = new MyBool(false);
            rangeAreaRequired = new MyBool(false);
            minFsRequired = new PhysicalPure();
            maxFsRequired = new PhysicalPure();
            minAreaRequired = new PhysicalArea();
            maxAreaRequired = new PhysicalArea();
        }

        /// <summary>
        /// Copies through the nullable conversions, so the copy shares no instances with obj. The
        /// bounds' stored unit system is not copied. obj must not be null.
        /// </summary>
        public CriticalSurfaceFilters(CriticalSurfaceFilters obj)
        {
            this.rangeFsRequired = new MyBool((bool?)obj.rangeFsRequired);
            this.rangeAreaRequired = new MyBool((bool?)obj.rangeAreaRequired);
            this.minFsRequired = new PhysicalPure((double?)obj.minFsRequired);
            this.maxFsRequired = new PhysicalPure((double?)obj.maxFsRequired);
            this.minAreaRequired = new PhysicalArea((double?)obj.minAreaRequired);
            this.maxAreaRequired = new PhysicalArea((double?)obj.maxAreaRequired);
        }

        public string GetFiltersString()
        {
            string result = string.Empty;
            // && binds tighter than ||, so the warning appears when either flag is non-null and
            // true. Otherwise the result is the empty string.
            if (this.rangeFsRequired != null && ((bool?)this.rangeFsRequired).Value || this.rangeAreaRequired != null && ((bool?)this.rangeAreaRequired).Value)
            {
                result = SlopeStabilityResultsRes.Warning_Filters;
            }
            return result;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (this == null)
            {
                return false;
            }

            if (obj is CriticalSurfaceFilters)
            {
                CriticalSurfaceFilters casted = (CriticalSurfaceFilters)obj;

                // Flags are compared by value. Bounds use PhysicalBase ==, which checks value
                // and stored unit system exactly but not Type.
                if (SameFlag(this.rangeFsRequired, casted.rangeFsRequired)
                    && SameFlag(this.rangeAreaRequired, casted.rangeAreaRequired)
                    && this.minFsRequired == casted.minFsRequired
                    && this.maxFsRequired == casted.maxFsRequired
                    && this.minAreaRequired == casted.minAreaRequired
                    && this.maxAreaRequired == casted.maxAreaRequired)
                {
                    return true;
                }
            }
            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        private static bool SameFlag(MyBool a, MyBool b)
        {
            if (object.ReferenceEquals(a, null) || object.ReferenceEquals(b, null))
            {
                return object.ReferenceEquals(a, b);
            }
            return (bool?)a == (bool?)b;
        }
    }
}
