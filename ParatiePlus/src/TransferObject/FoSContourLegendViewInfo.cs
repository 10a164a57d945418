/*
 * Holds a legend position (X, Y) and a Moved flag as plain settable properties.
 */
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.TransferObject
{
    public class FoSContourLegendViewInfo
    {
        public FoSContourLegendViewInfo() { }

        public bool Moved { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
    }
}
