/*
 * A mutable pair of double values, x and y; the parameterless constructor sets both to zero.
 */
namespace ParatiePlus.TransferObject.Result
{
    public class XYpairs
    {
        public double x { get; set; }
        public double y { get; set; }

        public XYpairs()
        {
            x = 0;
            y = 0;
        }

        /// <summary>
        /// The first argument becomes x and the second becomes y.
        /// </summary>
        public XYpairs(double a, double b)
        {
            x = a;
            y = b;
        }
    }
}
