/*
 * Base for the typed physical quantities: a nullable number, an optional record of its unit
 * system, and a Type that each subclass supplies. EqualsByContent compares value, Type and
 * optionally unit system, while == and != compare value and unit system but not Type. Arithmetic
 * returns plain doubles from the raw numbers with no unit conversion, ordering treats values
 * within Tolerance as equal, and the implicit conversions turn a missing quantity or value into 0
 * or null.
 */
using System;

namespace ParatiePlusModel.Model.PhysicalQuantities
{
    public abstract class PhysicalBase
    {
        /// <summary>
        /// An absolute gap of 1e-06 whatever the magnitude or unit; the ordering operators use it,
        /// while == and EqualsByContent compare values exactly.
        /// </summary>
        public const double Tolerance = 1e-06;
        public abstract PhysicalTypeEnum Type { get; }

        public double? Value { get; set; }

        /// <summary>
        /// Null means no unit system is recorded; otherwise it holds a UomSystemEnum value as an
        /// int, which UomLabelOfCurrentUomSystem casts back.
        /// </summary>
        public int? UomSystemOfStoredValue { get; set; }

        public PhysicalBase() { }
        public PhysicalBase(double value)
        {
            Value = value;
        }

        public PhysicalBase(double? value)
        {
            Value = value;
        }

        public string GetUomLabel(UomSystemEnum uomSystem)
        {
            return UomSystem.GetUomLabel(Type, uomSystem);
        }

        /// <summary>
        /// Uses the recorded unit system when there is one and falls back to
        /// Environment.CurrentUomSystem only when it is null.
        /// </summary>
        public string UomLabelOfCurrentUomSystem
        {
            get
            {
                if (UomSystemOfStoredValue == null)
                {
                    return GetUomLabel(Environment.CurrentUomSystem);
                }
                else
                {
                    return GetUomLabel((UomSystemEnum)UomSystemOfStoredValue.Value);
                }
            }
        }
        /// <summary>
        /// Fails on a null argument, on only one value being null, on differing Type, or on values
        /// that are not exactly equal; two null values pass. With skipUomCheck true the recorded
        /// unit system is ignored, so only then does a recorded PhysicalLength(2) match an
        /// unrecorded PhysicalLength(2).
        /// </summary>
        public bool EqualsByContent(PhysicalBase otherObject, bool skipUomCheck = false)
        {
            if (otherObject == null)
            {
                return false;
            }

            if (this.Value == null && otherObject.Value != null)
            {
                return false;
            }
            if (this.Value != null && otherObject.Value == null)
            {
                return false;
            }
            if (this.Type != otherObject.Type)
            {
                return false;
            }
            if (this.Value != null && otherObject.Value != null)
            {
                if (this.Value.Value != otherObject.Value.Value)
                {
                    return false;
                }
            }

            if (!skipUomCheck)
            {
                if (this.UomSystemOfStoredValue != otherObject.UomSystemOfStoredValue)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Type is not compared, so PhysicalLength(3) == PhysicalArea(3) is true when both record
        /// the same unit system or none. The null checks use the is pattern, which does not call
        /// this operator again, and two null references are equal.
        /// </summary>
        public static bool operator ==(PhysicalBase a, PhysicalBase b)
        {
            if (a is null && b is not null)
            {
                return false;
            }
            if (a is not null && b is null)
            {
                return false;
            }
            if (a is null && b is null)
            {
                return true;
            }

            if (a.Value == null && b.Value != null)
            {
                return false;
            }
            if (a.Value != null && b.Value == null)
            {
                return false;
            }
            if (a.Value != null && b.Value != null)
            {
                if (a.Value.Value != b.Value.Value)
                {
                    return false;
                }
            }

            if (a.UomSystemOfStoredValue != b.UomSystemOfStoredValue)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Repeats the checks of == in the same order and returns the opposite result in each case.
        /// </summary>
        public static bool operator !=(PhysicalBase a, PhysicalBase b)
        {
            if (a is null && b is not null)
            {
                return true;
            }
            if (a is not null && b is null)
            {
                return true;
            }
            if (a is null && b is null)
            {
                return false;
            }

            if (a.Value == null && b.Value != null)
            {
                return true;
            }
            if (a.Value != null && b.Value == null)
            {
                return true;
            }
            if (a.Value != null && b.Value != null)
            {
                if (a.Value.Value != b.Value.Value)
                {
                    return true;
                }
            }
            if (a.UomSystemOfStoredValue != b.UomSystemOfStoredValue)
            {
                return true;
            }
            return false;
        }



        /// <summary>
        /// Each arithmetic operator works on the raw stored numbers and returns a bare double with
        /// no unit or Type check, so PhysicalLength(2) * PhysicalLength(3) gives 6. A null operand
        /// or null Value throws rather than counting as 0, because these operators read Value.Value
        /// directly and bypass the implicit conversion.
        /// </summary>
        public static double operator *(PhysicalBase a, PhysicalBase b)
        {
            return a.Value.Value * b.Value.Value;
        }
        public static double operator *(PhysicalBase a, double b)
        {
            return a.Value.Value * b;
        }
        public static double operator *(double b, PhysicalBase a)
        {
            return a.Value.Value * b;
        }
        public static double operator /(PhysicalBase a, PhysicalBase b)
        {
            return a.Value.Value / b.Value.Value;
        }
        public static double operator /(PhysicalBase a, double b)
        {
            return a.Value.Value / b;
        }
        public static double operator /(double b, PhysicalBase a)
        {
            return b / a.Value.Value;
        }

        public static double operator +(PhysicalBase a, PhysicalBase b)
        {
            return a.Value.Value + b.Value.Value;
        }
        public static double operator +(PhysicalBase a, double b)
        {
            return a.Value.Value + b;
        }
        public static double operator +(double b, PhysicalBase a)
        {
            return a.Value.Value + b;
        }
        public static double operator +(PhysicalBase a)
        {
            return a.Value.Value;
        }
        public static double operator -(PhysicalBase a, PhysicalBase b)
        {
            return a.Value.Value - b.Value.Value;
        }
        public static double operator -(PhysicalBase a, double b)
        {
            return a.Value.Value - b;
        }
        public static double operator -(double b, PhysicalBase a)
        {
            return b - a.Value.Value;
        }

        public static double operator -(PhysicalBase a)
        {
            return -a.Value.Value;
        }

        /// <summary>
        /// True only when the gap exceeds Tolerance and a is larger. For 1.0000005 and 1 the gap is
        /// 5e-7, so the result is false.
        /// </summary>
        public static bool operator >(PhysicalBase a, PhysicalBase b)
        {
            if (Math.Abs(a - b) > PhysicalBase.Tolerance)
            {
                if (a.Value.Value > b.Value.Value)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Values within Tolerance count as equal, so PhysicalPure(1.0000005) &gt;=
        /// PhysicalPure(1.0000009) is true although the raw value is smaller.
        /// </summary>
        public static bool operator >=(PhysicalBase a, PhysicalBase b)
        {
            if (Math.Abs(a - b) < PhysicalBase.Tolerance || a.Value.Value > b.Value.Value)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Mirror of &gt;: a must be smaller by more than Tolerance.
        /// </summary>
        public static bool operator <(PhysicalBase a, PhysicalBase b)
        {
            if (Math.Abs(a - b) > PhysicalBase.Tolerance)
            {
                if (a.Value.Value < b.Value.Value)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Mirror of &gt;=: true within Tolerance or when a is strictly smaller.
        /// </summary>
        public static bool operator <=(PhysicalBase a, PhysicalBase b)
        {
            if (Math.Abs(a - b) < PhysicalBase.Tolerance || a.Value.Value < b.Value.Value)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A null quantity or a null Value becomes 0, so an unset quantity reads as zero here.
        /// </summary>
        public static implicit operator double(PhysicalBase a)
        {
            if (a is not null && a.Value is not null)
            {
                return a.Value.Value;
            }

            return 0;
        }


        /// <summary>
        /// Returns null both for a null reference and for an unset Value, so the caller cannot tell
        /// these two cases apart.
        /// </summary>
        public static implicit operator double?(PhysicalBase a)
        {
            if (a is not null && a.Value is not null)
            {
                return a.Value.Value;
            }

            return null;
        }



    }
}
