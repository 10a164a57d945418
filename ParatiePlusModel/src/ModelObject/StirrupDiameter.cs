using System;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model.ModelObject
{
    /// <summary>
    /// A stirrup size. Equals and == follow different rules, so choose between them with care.
    /// </summary>
    public class StirrupDiameter: BaseModelObject
    {
        public StirrupDiameter()
        {
        }

        public StirrupDiameter(Int32 id)
        {
            Id = id;
        }

        public String Name { get; set; }
        public PhysicalLength Diameter { get; set; }

        /// <summary>
        /// Equals matches on Id, Name and Diameter. The Diameter comparison uses whatever ==
        /// PhysicalLength defines.
        /// </summary>
        public override bool Equals(object obj)
        {
            StirrupDiameter rd = obj as StirrupDiameter;
            if (rd == null)
            {
                return false;
            }
            if (rd.Id == Id && rd.Name == Name && rd.Diameter == Diameter)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The == operator ignores Id and Name and compares Diameter using whatever ==
        /// PhysicalLength defines. Two nulls count as equal.
        /// </summary>
        public static Boolean operator ==(StirrupDiameter a, StirrupDiameter b)
        {
            if (a is null && !(b is null))
            {
                return false; //a == null && b == null ---> uguali
                                // a != null && b !=null (no in questo scope, quindi passa)
                                // a!=null && b == null       ---> DIVERSI
            }
            if (!(a is null) && b is null)
            {
                return false;
            }
            if (a is null && b is null)
            {
                return true;
            }

            if (!(a.Diameter == b.Diameter))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// This mirrors == so that != is always its negation.
        /// </summary>
        public static Boolean operator !=(StirrupDiameter a, StirrupDiameter b)
        {
            if (a is null && !(b is null))
            {
                return true; // a == null && b == null ---> uguali
                             // a != null && b !=null (no in questo scope, anche se sono uguali vado avanti cmq)
                             // a != null && b == null  ---> DIVERSI
            }

            if (!(a is null) && b is null)
            {
                return true;
            }
            if (a is null && b is null)
            {
                return false;
            }
            if (a.Diameter == b.Diameter)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The hash uses only Id, which stays consistent with Equals because Equals also requires
        /// the Ids to match.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

    }
}
