/*
 * Carries a moved flag and an X, Y position.
 */
namespace ParatiePlus.TransferObject;

public class SlabResultSummaryViewInfo
{
    public bool Moved { get; set; }
    public double X { get; set; }
    public double Y { get; set; }
}
