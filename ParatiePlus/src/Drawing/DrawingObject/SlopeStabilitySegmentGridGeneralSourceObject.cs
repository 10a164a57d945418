/*
 * Bundles a slope stability transfer object, a point index and a BaseSegmentHandle, which the
 * constructor stores unchanged, so a single object can carry all three values to code that
 * receives it as a plain object.
 */
using ParatiePlus.Drawing.Figure;
using ParatiePlus.TransferObject;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class SlopeStabilitySegmentGridGeneralSourceObject
    {
        public SlopeStabilitySegmentGridGeneralSourceObject(SlopeStabilityAnalysisPropertyTO slopeStabilityTO, int pointIndex, BaseSegmentHandle handle)
        {
            SlopeStabilityAnalysisPropertyTO = slopeStabilityTO;
            PointIndex = pointIndex;
            Handle = handle;
        }

        public SlopeStabilityAnalysisPropertyTO SlopeStabilityAnalysisPropertyTO { get; set; }
        public int PointIndex { get; set; }
        public BaseSegmentHandle Handle { get; set; }
    }
}
