/*
 * Carries the transfer object, the handle index and the handle from the start of a handle drag,
 * where SlopeStabilityVertexGridDO creates one per handle, to the drag handlers that read it back.
 */
using ParatiePlus.Drawing.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class SlopeStabilityVertexGridSourceObject
    {
        public SlopeStabilityVertexGridSourceObject(ParatiePlus.TransferObject.SlopeStabilityAnalysisPropertyTO slopeStabilityTO, int handleIndex, Figure.BasePointHandle handle)
        {
            SlopeStabilityAnalysisPropertyTO = slopeStabilityTO;
            HandleIndex = handleIndex;
            Handle = handle;
        }

        public ParatiePlus.TransferObject.SlopeStabilityAnalysisPropertyTO SlopeStabilityAnalysisPropertyTO { get; set; }
        /// <summary>
        /// With 0, the drag is bounded by the section minimums and the grid centre; with 1, by the
        /// centre and the section maximums.
        /// </summary>
        public int HandleIndex { get; set; }
        public Figure.BasePointHandle Handle { get; set; }
    }
}
