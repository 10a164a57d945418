/*
 * Groups the pressure points along one contour; Points starts empty and Line holds an integer,
 * defaulting to zero.
 */
using ParatiePlusModel.Model;
using System.Collections.Generic;

namespace SeepageAnalysis.Output
{
    public class ContourPressure
    {
        public ContourPressure()
        {
            Points = new List<PressurePoint>();
        }
        public List<PressurePoint> Points { get; set; }
        public int Line { get; set; }
    }
}
