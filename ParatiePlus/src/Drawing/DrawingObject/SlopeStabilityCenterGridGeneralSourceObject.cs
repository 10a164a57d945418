/*
 * Bundles a slope stability transfer object, a point index and a BaseSegmentHandle, which the
 * constructor stores unchanged, so one object carries all three, as
 * SlopeStabilityIntervalSegmentSourceObject does for interval handle drags.
 */
using ParatiePlus.Drawing.Figure;
using ParatiePlus.TransferObject;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class SlopeStabilityCenterGridGeneralSourceObject
    {
        public SlopeStabilityCenterGridGeneralSourceObject(SlopeStabilityAnalysisPropertyTO slopeStabilityTO, int pointIndex, BaseSegmentHandle handle)
        {
            SlopeStabilityAnalysisPropertyTO= slopeStabilityTO;
            PointIndex= pointIndex;
            Handle = handle;
        }

        public SlopeStabilityAnalysisPropertyTO SlopeStabilityAnalysisPropertyTO { get; set; }
        public int PointIndex { get; set; }
        public BaseSegmentHandle Handle { get; set; }
    }
}
