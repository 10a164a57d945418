/*
 * Provides the handle for the max-radius grid elevation line: a segment handle of fixed size that
 * carries the slope-stability analysis property and the stage. Its tooltip gets a localized title
 * together with both of those objects, and each update hands it the property object again.
 */
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Windows.Controls;

namespace ParatiePlus.Drawing.Figure
{
    public class ZQuoteForMaxRadiusGridSegmentHandle : BaseSegmentHandle
    {
        public SlopeStabilityAnalysisPropertyTO SlopeStabilityAnalysisPropertyTO;
        public Stage Stage;

        #region Constructor
        /// <summary>
        /// Width 10 and height 8 are fixed in the base call; only the center point comes from the
        /// caller.
        /// </summary>
        public ZQuoteForMaxRadiusGridSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, bool isFreePoint, PointXZ centerP, SlopeStabilityAnalysisPropertyTO slopeStabilityAnalysisPropertyTO, Stage stage) : base(geometryInfo, canvas, overlayedInfoCanvas, centerP, 10, 8)
        {
            SlopeStabilityAnalysisPropertyTO = slopeStabilityAnalysisPropertyTO;

            Stage = stage;
        }
        #endregion


        #region ToolTipBox
        protected override void CreateToolTipBox()
        {
            // As in the other handles, the tooltip instance is created before the base setup runs
            // on ToolTipBox, so that setup applies to this ZQuoteForMaxRadiusToolTip.
            ToolTipBox = new ZQuoteForMaxRadiusToolTip();
            base.CreateToolTipBox();

            (ToolTipBox as ZQuoteForMaxRadiusToolTip).Title = ToolTipRes.ZQuoteForMaxRadiusGrid_Quote;
            (ToolTipBox as ZQuoteForMaxRadiusToolTip).OriginalSlopeStabilityAnalysisPropertyTO = SlopeStabilityAnalysisPropertyTO;

            (ToolTipBox as ZQuoteForMaxRadiusToolTip).Stage = Stage;
            (ToolTipBox as ZQuoteForMaxRadiusToolTip).SlopeStabilityAnalysisPropertyTO = SlopeStabilityAnalysisPropertyTO;
        }
        protected override void UpdateToolTipBox()
        {
            (ToolTipBox as ZQuoteForMaxRadiusToolTip).SlopeStabilityAnalysisPropertyTO = SlopeStabilityAnalysisPropertyTO;
        }
        #endregion
    }
}
