/*
 * Holds a point X, Y with a Moved flag; the copy constructor copies all three from another
 * instance, which must be non-null.
 */
namespace ParatiePlus.TransferObject
{
    public class ParatieResultThrustSummaryViewInfo
    {
        public ParatieResultThrustSummaryViewInfo() { }

        public ParatieResultThrustSummaryViewInfo(ParatieResultThrustSummaryViewInfo obj)
        {
            Moved = obj.Moved;
            X = obj.X;
            Y = obj.Y;
        }

        public bool Moved { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
    }
}
