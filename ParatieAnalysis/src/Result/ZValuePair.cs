/*
 * A point along the wall: a depth Z and a numeric Value, plus optional text for sections,
 * miscellaneous info and a report. The string constructors parse through
 * Conversion.StringToDouble. Equality and hashing use only Z and Value. CompareByZ always sorts
 * ascending with nulls first, while CompareTo takes its direction from the static reverse flag
 * that every instance shares.
 */
using System;
using ParatieAnalysis.Utils;

namespace ParatieAnalysis.Result
{
    public sealed class ZValuePair : IComparable<ZValuePair>
    {
        public ZValuePair(double z, double value)
        {
            Z = z;
            Value = value;
        }

        public ZValuePair(string z, string value)
        {
            Z = Conversion.StringToDouble(z);
            Value = Conversion.StringToDouble(value);
        }

        public ZValuePair(double z, double value, string s)
        {
            Z = z;
            Value = value;
            Report = s;
        }

        public ZValuePair(string z, string value, string s)
        {
            Z = Conversion.StringToDouble(z);
            Value = Conversion.StringToDouble(value);
            Report = s;
        }

        public double Z { get; set; }
        public double Value { get; set; }

        public string RCsection { get; set; }
        public string Steelsection { get; set; }
        public string MiscellInfo { get; set; }
        public string Report { get; set; }
        /// <summary>
        /// One process-wide setting for all pairs: null or false sorts ascending by Z, true sorts
        /// descending. Changing it during a sort gives an inconsistent order.
        /// </summary>
        public static bool? reverse { get; set; }

        public override bool Equals(object other)
        {
            ZValuePair p = other as ZValuePair;
            if (p == null)
            {
                return false;
            }
            if (ReferenceEquals(this, p))
            {
                return true;
            }
            // Double.Equals treats NaN as equal to NaN, unlike ==, so two NaN pairs compare equal
            // here.
            if (Z.Equals(p.Z))
            {
                return Value.Equals(p.Value);
            }
            return false;
        }

        public override int GetHashCode()
        {
            int a = Z.GetHashCode();
            int b = Value.GetHashCode();
            // XOR is symmetric, so (1,2) and (2,1) share a hash code but are not equal.
            return a ^ b;
        }

        public override string ToString()
        {
            return Z.ToString() + " ; " + Value.ToString();
        }

        /// <summary>
        /// Fits the Comparison&lt;ZValuePair&gt; delegate for List.Sort and ignores reverse. For
        /// example, [null,(3,x),(1,y)] sorts to null, (1,y), (3,x).
        /// </summary>
        public static int CompareByZ(ZValuePair z1, ZValuePair z2)
        {
            if ((z1 == null) && (z2 == null))
            {
                return 0;
            }
            else if (z1 == null)
            {
                return -1;
            }
            else if (z2 == null)
            {
                return 1;
            }
            else
            {
                if (z1.Z < z2.Z)
                {
                    return -1;
                }
                else if (z1.Z > z2.Z)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// A null other counts as smaller, so nulls sort first in ascending order. Example with
        /// reverse true: Z 1 against Z 3 returns 1, so larger depths come first. A NaN Z fails both
        /// tests and compares equal to any pair.
        /// </summary>
        public int CompareTo(ZValuePair other)
        {
            if (other == null)
            {
                return 1;
            }

            if (reverse == null || reverse == false)
            {
                if (Z < other.Z)
                {
                    return -1;
                }
                else if (Z > other.Z)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            else //reverse == true
            {
                if (Z < other.Z)
                {
                    return 1;
                }
                else if (Z > other.Z)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
        }
    }
}
