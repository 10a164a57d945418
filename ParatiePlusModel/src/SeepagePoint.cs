/*
 * Extends PointXZ with an index and with excess and total pressures. The constructors pass
 * coordinates, or an existing point, on to PointXZ. ToString adds the index after the base text,
 * using the label " Idex: ".
 */
using ParatiePlusModel.Model.PhysicalQuantities;
using System;

namespace ParatiePlusModel.Model
{
    /// <summary>
    /// Class representing a point in the seepage analysis.
    /// </summary>
    /// <seealso cref="ParatiePlusModel.Model.PointXZ" />
    public class SeepagePoint : PointXZ
    {
        public SeepagePoint()
        {
        }

        public SeepagePoint(double x, double z) : base(x, z)
        {
        }

        public SeepagePoint(PointXZ point) : base(point)
        {
        }

        /// <summary>
        /// The index defaults to 0, unlike SeepageLine.Index, which starts at -1. The pressures
        /// stay null until set.
        /// </summary>
        public int Index { get; set; }

        public PhysicalPressure ExcessPressure { get; set; }

        public PhysicalPressure TotalPressure { get; set; }

        public override string ToString()
        {
            return base.ToString() + " Idex: " + Index.ToString();
        }
    }
}
