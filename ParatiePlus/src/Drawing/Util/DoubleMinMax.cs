/*
 * Holds a pair of doubles, Min and Max, that can be set through the two-argument constructor or
 * directly through their setters.
 */
namespace ParatiePlus.Drawing.Util
{
    public class DoubleMinMax
    {
        public DoubleMinMax() { }

        public DoubleMinMax(double min, double max)
        {
            Min = min;
            Max = max;
        }

        public double Min {get; set; }
        public double Max {get; set; }
    }
}
