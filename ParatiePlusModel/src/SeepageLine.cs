/*
 * Describes one boundary segment between two SeepagePoints, with an optional pressure given either
 * as excess pressure or as total pressure. The two setters keep at most one of them non-null.
 * Equals requires the same pressure state and the same endpoint coordinates, in the same order.
 * Index starts at -1.
 */
using ParatiePlusModel.Model.PhysicalQuantities;
using System;

namespace ParatiePlusModel.Model
{
    public class SeepageLine
    {
        #region Proprieta

        public SeepagePoint P1 { get; set; }

        public SeepagePoint P2 { get; set; }

        private double? excessPressure;

        public double? ExcessPressure
        {
            get { return excessPressure; }
            // Setting a non-null value clears TotalPressure. For example, TotalPressure = 10
            // followed by ExcessPressure = 3 leaves TotalPressure null. Setting null clears only
            // this value, so both can end up null.
            set
            {
                excessPressure = value;
                if (excessPressure != null)
                {
                    totalPressure = null;
                }
            }
        }

        private double? totalPressure;

        public double? TotalPressure
        {
            get { return totalPressure; }
            // This mirrors ExcessPressure: a non-null total clears the excess pressure.
            set
            {
                totalPressure = value;
                if (totalPressure != null)
                {
                    excessPressure = null;
                }
            }
        }

        /// <summary>
        /// Starts at -1 until a caller assigns an index.
        /// </summary>
        private int index = -1;

        public int Index
        {
            get { return index; }
            set { index = value; }
        }

        #endregion Proprieta

        public override bool Equals(object obj)
        {
            SeepageLine sourceObj = obj as SeepageLine;

            if (sourceObj == null)
            {
                return false;
            }

            // Together, these three checks reject a pair unless both excess pressures are null or
            // both hold the same value.
            if (this.ExcessPressure == null && sourceObj.ExcessPressure != null)
            {
                return false;
            }
            if (this.ExcessPressure != null && sourceObj.ExcessPressure == null)
            {
                return false;
            }
            if (this.ExcessPressure != null && sourceObj.ExcessPressure != null)
            {
                if (this.ExcessPressure != sourceObj.ExcessPressure)
                {
                    return false;
                }
            }

            // The same null-or-equal rule applies to the total pressure.
            if (this.TotalPressure == null && sourceObj.TotalPressure != null)
            {
                return false;
            }
            if (this.TotalPressure != null && sourceObj.TotalPressure == null)
            {
                return false;
            }
            if (this.TotalPressure != null && sourceObj.TotalPressure != null)
            {
                if (this.TotalPressure != sourceObj.TotalPressure)
                {
                    return false;
                }
            }

            // P1 is matched against P1 and P2 against P2, so the same segment with its ends
            // reversed is unequal. Every endpoint coordinate on both lines must be set, or the
            // reads throw. Index and the points' own pressures are not compared.
            if (P1.X.Value.Value == sourceObj.P1.X.Value.Value && P1.Z.Value.Value == sourceObj.P1.Z.Value.Value &&
                P2.X.Value.Value == sourceObj.P2.X.Value.Value && P2.Z.Value.Value == sourceObj.P2.Z.Value.Value)
            {
                return true;
            }

            return false;
        }

        public override int GetHashCode()
        {
            // The sum ignores the order of the endpoints. Both P1 and P2 must be non-null.
            return P1.GetHashCode() + P2.GetHashCode();
        }

        /// <summary>
        /// An endpoint that is missing, or has a coordinate not set, leaves its slot empty. For
        /// example, a line with no P1 gives "( ; &lt;P2 text&gt;) Index:-1". A complete endpoint is
        /// written with SeepagePoint.ToString, which adds that point's own index.
        /// </summary>
        public override string ToString()
        {
            string toStr = "(";

            if (P1 != null && P1.X != null)
            {
                if (P1.X.Value.HasValue && P1.Z != null)
                {
                    if (P1.Z.Value.HasValue)
                    {
                        toStr += P1.ToString();
                    }
                }
            }

            toStr += " ; ";

            if (P2 != null && P2.X != null)
            {
                if (P2.X.Value.HasValue && P2.Z != null)
                {
                    if (P2.Z.Value.HasValue)
                    {
                        toStr += P2.ToString();
                    }
                }
            }

            toStr += ")";

            toStr += " Index:" + this.Index.ToString();

            return toStr;
        }
    }
}
