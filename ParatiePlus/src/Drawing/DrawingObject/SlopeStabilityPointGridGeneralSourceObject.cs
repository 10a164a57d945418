/*
 * Bundles a slope stability transfer object, a point index and a BasePointHandle, which the
 * constructor stores unchanged; it has the same shape as the segment-based source objects but
 * holds a point handle instead.
 */
using ParatiePlus.Drawing.Figure;
using ParatiePlus.TransferObject;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class SlopeStabilityPointGridGeneralSourceObject
    {
        public SlopeStabilityPointGridGeneralSourceObject(SlopeStabilityAnalysisPropertyTO slopeStabilityTO, int pointIndex, BasePointHandle handle)
        {
            SlopeStabilityAnalysisPropertyTO= slopeStabilityTO;
            PointIndex= pointIndex;
            Handle = handle;
        }

        public SlopeStabilityAnalysisPropertyTO SlopeStabilityAnalysisPropertyTO { get; set; }
        public int PointIndex { get; set; }
        public BasePointHandle Handle { get; set; }
    }
}
