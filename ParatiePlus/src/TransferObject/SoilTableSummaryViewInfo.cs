/*
 * Carries a Moved flag and an X, Y position, which start as false and zero.
 */
namespace ParatiePlus.TransferObject
{
    public class SoilTableSummaryViewInfo
    {
        public SoilTableSummaryViewInfo() { }
        public bool Moved { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
    }
}
