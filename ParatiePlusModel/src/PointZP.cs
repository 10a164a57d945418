/*
 * Holds a depth Z with a pressure P, for example one point of a pressure profile. The constructors
 * copy values into new objects. Equals compares both values, and the ordering uses Z alone.
 * GetHashCode uses the identity-based hash from object.
 */
using ParatiePlusModel.Model.PhysicalQuantities;
using System;

namespace ParatiePlusModel.Model
{
    public class PointZP : IComparable
    {
        public PointZP()
        {
        }

        public PointZP(PhysicalLength z, PhysicalPressure p)
          : this()
        {
            // A null argument stays null. A non-null one is copied into a new object, so this
            // point does not share state with its source.
            Z = z != null ? new PhysicalLength(z.Value) : null;
            P = p != null ? new PhysicalPressure(p.Value) : null;
        }

        /// <summary>
        /// This constructor always wraps its arguments, so Z and P are non-null even when the
        /// doubles are null.
        /// </summary>
        public PointZP(double? z, double? p) : this(new PhysicalLength(z), new PhysicalPressure(p))
        {
        }

        public PointZP(PointZP pointZP)
          : this(pointZP.Z, pointZP.P)
        {
        }

        #region Proprieta

        public PhysicalLength Z { get; set; }

        public PhysicalPressure P { get; set; }

        #endregion Proprieta

        public override bool Equals(object obj)
        {
            PointZP sourceObj = obj as PointZP;

            if (sourceObj == null)
            {
                return false;
            }

            if (sourceObj.Z != null && sourceObj.P != null && Z != null && P != null)
            {
                // Nullable == counts two unset values as equal, so points whose Z and P are all
                // unset compare equal.
                if (sourceObj.Z.Value == Z.Value && sourceObj.P.Value == P.Value)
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

        public override string ToString()
        {
            // Returns "-" if either value is missing. Otherwise it returns text such as "3 ;
            // 45.5".
            if (Z == null || !Z.Value.HasValue || P == null || !P.Value.HasValue)
            {
                return "-";
            }

            return Z.Value.Value.ToString() + " ; " + P.Value.Value.ToString();
        }

        /// <summary>
        /// The order runs by decreasing Z. For example, this.Z = 5 and b.Z = 2 give -1, so sorting
        /// a list puts 5 before 2. P is ignored. An argument that is null or not a PointZP throws
        /// ArgumentException. Both Z values must be set, or the .Value.Value reads throw.
        /// </summary>
        public int CompareTo(object obj)
        {
            var b = obj as PointZP;
            if (b == null)
            {
                throw new ArgumentException("Object is not Point");
            }

            if (this.Z.Value.Value < b.Z.Value.Value)
            {
                return 1;
            }
            else if (this.Z.Value.Value == b.Z.Value.Value)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }
    }
}
