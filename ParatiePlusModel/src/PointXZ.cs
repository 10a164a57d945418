using System;
using ParatiePlusModel.Model.PhysicalQuantities;
namespace ParatiePlusModel.Model
{

    /// <summary>
    /// Class defining a Point with X and Z coordinate
    /// </summary>
    public class PointXZ
    {     
        /// <summary>
        /// Default Constructor
        /// </summary>
        public PointXZ()
        {          
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="x">X coordinate</param>
        /// <param name="z">Z coordinate</param>
        public PointXZ(PhysicalLength x, PhysicalLength z) : this()
        {
            // Copying each length gives the point its own instances, so later changes to the
            // caller's objects do not move this point.
            X = x != null ? new PhysicalLength(x.Value) : null;
            Z = z != null ? new PhysicalLength(z.Value) : null;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="x">X coordinate</param>
        /// <param name="z">Z coordinate</param>
        public PointXZ(double? x, double? z) : this(new PhysicalLength(x), new PhysicalLength(z))
        {

        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pointXZ">PointXZ</param>
        public PointXZ(PointXZ pointXZ) : this(pointXZ.X, pointXZ.Z)
        {

        }

        /// <summary>
        /// Overloads + operator for two PointXZ objects
        /// </summary>
        /// <param name="p1">PointXZ 1</param>
        /// <param name="p2">PointXZ 2</param>
        /// <returns>PointXZ</returns>
        public static PointXZ operator +(PointXZ p1, PointXZ p2)
        {
            // Any missing coordinate on either side gives a point with null X and Z instead of a
            // partial sum.
            if (p1.X != null && p2.X != null && p1.Z != null && p2.Z != null
                && p1.X.Value != null && p2.X.Value != null && p1.Z.Value != null && p2.Z.Value != null)
            {
                // For example, (1, 2) + (3, 5) gives (4, 7).
                return new PointXZ(p1.X.Value.Value + p2.X.Value.Value, p1.Z.Value.Value + p2.Z.Value.Value);
            }
            else
            {
                return new PointXZ();
            }
        }

        /// <summary>
        /// Overloads - operator for two PointXZ objects
        /// </summary>
        /// <param name="p1">PointXZ 1</param>
        /// <param name="p2">PointXZ 2</param>
        /// <returns>PointXZ</returns>
        public static PointXZ operator -(PointXZ p1, PointXZ p2)
        {
            // As with addition, a missing coordinate on either side gives a point with null X and
            // Z.
            if (p1.X != null && p2.X != null && p1.Z != null && p2.Z != null
                && p1.X.Value != null && p2.X.Value != null && p1.Z.Value != null && p2.Z.Value != null)
            {
                return new PointXZ(p1.X.Value.Value - p2.X.Value.Value, p1.Z.Value.Value - p2.Z.Value.Value);
            }
            else
            {
                return new PointXZ();
            }
        }

        /// <summary>
        /// Overloads / operator for a PointXZ and a double
        /// </summary>
        /// <param name="p1">PointXZ 1</param>
        /// <param name="d">double 2</param>
        /// <returns>PointXZ</returns>
        public static PointXZ operator /(PointXZ p1, double d)
        {
            // Only the dividend's coordinates are checked; d is applied as given, so d = 0 follows
            // double rules and gives infinities or NaN.
            if (p1.X != null && p1.Z != null && p1.X.Value != null && p1.Z.Value != null)
            {
                return new PointXZ(p1.X.Value.Value / d, p1.Z.Value.Value / d);
            }
            else
            {
                return new PointXZ();
            }
        }

        /// <summary>
        /// Overloads * operator for a PointXZ and a double
        /// </summary>
        /// <param name="p1">PointXZ 1</param>
        /// <param name="d">double 2</param>
        /// <returns>PointXZ</returns>
        public static PointXZ operator *(PointXZ p1, double d)
        {
            if (p1.X != null && p1.Z != null && p1.X.Value != null && p1.Z.Value != null)
            {
                // For example, (2, -3) * 1.5 gives (3, -4.5).
                return new PointXZ(p1.X.Value.Value * d, p1.Z.Value.Value * d);
            }
            else
            {
                return new PointXZ();
            }
        }

        /// <summary>
        /// X coordinate
        /// </summary>
        public PhysicalLength X { get; set; }

        /// <summary>
        /// Z coordinate
        /// </summary>
        public PhysicalLength Z { get; set; }

        /// <summary>
        /// Overloads the .Equals method for PointXZ objects
        /// </summary>
        /// <param name="obj">PointXZ</param>
        /// <returns>Whether the two objects are equal or not</returns>
        public override bool Equals(object obj)
        {
            PointXZ PointXZ = obj as PointXZ;

            if (PointXZ == null)
            {
                return false;
            }


            // A point with a null coordinate is never equal to anything, itself included.
            if (PointXZ.X != null && PointXZ.Z != null && X != null && Z != null)
            {
                // The nullable values are compared exactly, with no tolerance, so values that
                // differ only by rounding are unequal.
                if (PointXZ.X.Value == X.Value && PointXZ.Z.Value == Z.Value)
                {
                    return true;
                }
            }


            return false;
        }

        /// <summary>
        /// Overloads the .GetHashCode method for PointXZ objects
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // The hash comes from the base object, not from the coordinates.
            return base.GetHashCode();
        }

        /// <summary>
        /// Computes the distance from the point to the origin using Pythagoras
        /// </summary>
        /// <returns>Distance to the origin</returns>
        public double getR()
        {
            // A point with a missing coordinate reports a distance of 0, the same as the origin.
            if (X != null && Z != null && X.Value != null && Z.Value != null)
            {
                // For example, (3, 4) gives 5.
                return Math.Sqrt(Math.Pow(X.Value.Value, 2) + Math.Pow(Z.Value.Value, 2));
            }
            return 0;
        }

        /// <summary>
        /// Overloads the .ToString method for a PointXZ
        /// </summary>
        /// <returns>The point as a "x ; z" string</returns>
        public override string ToString()
        {
            // Both the length object and its inner value are checked, since a length built from a
            // null double has a null Value.
            if (
                X == null || X.Value== null || Z == null || Z.Value == null
                )
            {
                return "-";
            }

            // double.ToString() uses the current culture, so the decimal separator can vary, for
            // example "1.5 ; 2" or "1,5 ; 2".
            return X.Value.Value.ToString() + " ; " + Z.Value.Value.ToString();
        }
    }
}
