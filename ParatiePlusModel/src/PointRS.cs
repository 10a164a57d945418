/*
 * Holds a pair of lengths, R and S. The constructors copy the values they receive into new
 * PhysicalLength objects, so a point never shares its lengths with its source. Equality compares
 * values only when all four lengths exist. GetHashCode uses the identity-based hash from object.
 */
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model
{
    public class PointRS
    {
        public PointRS()
        {
        }

        public PointRS(PhysicalLength r, PhysicalLength s)
          : this()
        {
            // A null argument stays null. A non-null one is copied, so later changes to r or s do
            // not reach this point.
            R = r != null ? new PhysicalLength(r.Value) : null;
            S = s != null ? new PhysicalLength(s.Value) : null;
        }

        /// <summary>
        /// This constructor always wraps its arguments, so R and S are never null here, even when r
        /// or s is null. In that case they just hold no value.
        /// </summary>
        public PointRS(double? r, double? s) : this(new PhysicalLength(r), new PhysicalLength(s))
        {
        }

        /// <summary>
        /// pointRS must not be null, because its R and S are read before any check.
        /// </summary>
        public PointRS(PointRS pointRS) : this(pointRS.R, pointRS.S)
        {
        }
        #region Proprieta

        public PhysicalLength R { get; set; }

        public PhysicalLength S { get; set; }

        #endregion Proprieta

        public override bool Equals(object obj)
        {
            PointRS sourceObj = obj as PointRS;

            if (sourceObj == null)
            {
                return false;
            }

            if (sourceObj.R != null && sourceObj.S != null && R != null && S != null)
            {
                // Nullable == counts two unset values as equal. So points whose R and S are all
                // unset compare equal.
                if (sourceObj.R.Value == R.Value && sourceObj.S.Value == S.Value)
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
            // Returns "-" if either coordinate is missing. Otherwise it returns text such as "1.5
            // ; 2".
            if (R == null || !R.Value.HasValue || S == null || !S.Value.HasValue)
            {
                return "-";
            }

            return R.Value.Value.ToString() + " ; " + S.Value.Value.ToString();
        }
    }
}
