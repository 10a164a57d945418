/*
 * Shows a slope-stability analysis property as a segment handle. The two constructors match the
 * base's two ways of placing a handle: by a center point with optional sizes, or by a physical
 * rect with screen offsets and fixed screen sizes. Each keeps the live property object plus a
 * CreateTO result of it. When the tool tip is created, it gets that construction-time object as
 * its original. On every update it gets the live object itself, not a new TO.
 */
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using System.Windows.Controls;

namespace ParatiePlus.Drawing.Figure
{
    public class SlopeStabilitySegmentHandle : BaseSegmentHandle
    {
        /// <summary>
        /// Public and reassignable. UpdateToolTipBox reads SlopePropertyTO on each call, so the
        /// next update shows whatever object is placed here, and null makes updates do nothing.
        /// </summary>
        public SlopeStabilityAnalysisPropertyTO SlopePropertyTO;
        public SlopeStabilityAnalysisPropertyTO OriginalSlopePropertyTO;

        public SlopeStabilitySegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas,
            PointXZ centerP, double? widthS, double? heightS, SlopeStabilityAnalysisPropertyTO propertyTO) : base(geometryInfo, canvas, overlayedInfoCanvas, centerP, widthS, heightS)
        {
            SlopePropertyTO = propertyTO;
            OriginalSlopePropertyTO = SlopeStabilityAnalysisPropertyTO.CreateTO(propertyTO);
        }

        public SlopeStabilitySegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas,
            PhysicalRect rect, double? deltaXScreen, double? deltaYScreen, double? fixedWidthScreen, double? fixedHeightScreen, SlopeStabilityAnalysisPropertyTO propertyTO)
            : base(geometryInfo, canvas, overlayedInfoCanvas, rect, deltaXScreen, deltaYScreen, fixedWidthScreen, fixedHeightScreen)
        {
            SlopePropertyTO = propertyTO;
            OriginalSlopePropertyTO = SlopeStabilityAnalysisPropertyTO.CreateTO(propertyTO);
        }

        protected override void CreateToolTipBox()
        {
            ToolTipBox = new SlopeStabilityAnalysisPropertyToolTip();
            base.CreateToolTipBox();
            (ToolTipBox as SlopeStabilityAnalysisPropertyToolTip).Title = "SlopeStability";
            (ToolTipBox as SlopeStabilityAnalysisPropertyToolTip).OriginalSlopeStabilityAnalysisPropertyTO = OriginalSlopePropertyTO;
        }

        protected override void UpdateToolTipBox()
        {
            if (SlopePropertyTO != null)
            {
                (ToolTipBox as SlopeStabilityAnalysisPropertyToolTip).SlopeStabilityAnalysisPropertyTO = SlopePropertyTO;
            }
        }
    }
}
