/*
 * Pairs a point with the pressure at it; the parameterless constructor gives fresh non-null
 * defaults.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace SeepageAnalysis.Output
{
    public class PressurePoint
    {
        public PressurePoint()
        {
            Point = new PointXZ();
            Pressure = new PhysicalPressure();
        }
        /// <summary>
        /// The chained default constructor runs first and its defaults are overwritten at once;
        /// null arguments are stored as given.
        /// </summary>
        public PressurePoint(PointXZ point, PhysicalPressure pressure) : this()
        {
            Point = point;
            Pressure = pressure;
        }
        public PointXZ Point { get; set; }
        public PhysicalPressure Pressure { get; set; }
    }
}
