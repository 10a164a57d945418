/*
 * Carries a slope stability transfer object, a point index and an interval handle as one drag
 * source; the intervals drawing object creates four of them, indexed 0 to 3, and switches on
 * PointIndex to choose which interval bound a drag edits.
 */
using ParatiePlus.Drawing.Figure;
using ParatiePlus.TransferObject;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class SlopeStabilityIntervalSegmentSourceObject
    {
        public SlopeStabilityIntervalSegmentSourceObject(SlopeStabilityAnalysisPropertyTO slopeStabilityAnalysisPropertyTO, int index,SlopeStabilityIntervalHandle handle)
        {
            SlopeStabilityAnalysisPropertyTO = slopeStabilityAnalysisPropertyTO;
            Handle = handle;
            PointIndex = index;
        }

        public SlopeStabilityAnalysisPropertyTO SlopeStabilityAnalysisPropertyTO { get; set; }
        public SlopeStabilityIntervalHandle Handle { get; set; }
        public int PointIndex { get; set; }
    }
}
