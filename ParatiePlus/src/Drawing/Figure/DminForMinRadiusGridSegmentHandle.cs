/*
 * Provides a draggable segment handle whose tooltip shows a slope stability analysis property for
 * one stage. The constructor only stores the property TO and the stage. The base class then relies
 * on CreateToolTipBox to build the tooltip and on UpdateToolTipBox to refresh it. Both methods
 * hand the tooltip the same SlopeStabilityAnalysisPropertyTO reference held in the field.
 */
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using System.Net.Mail;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Drawing.Figure
{
    public class DminForMinRadiusGridSegmentHandle : BaseSegmentHandle
    {
        /// <summary>
        /// Shared by reference with the tooltip, which receives this same object both as its
        /// original and as its current property TO.
        /// </summary>
        public SlopeStabilityAnalysisPropertyTO SlopeStabilityAnalysisPropertyTO;
        public Stage Stage;
        public DminForMinRadiusGridSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, bool isFreePoint, PointXZ centerP, SlopeStabilityAnalysisPropertyTO slopeStabilityAnalysisPropertyTO, Stage stage) : base(geometryInfo, canvas, overlayedInfoCanvas, centerP, 10, 8)
        {
            this.SlopeStabilityAnalysisPropertyTO = slopeStabilityAnalysisPropertyTO;
            this.Stage = stage;
        }
        protected override void CreateToolTipBox()
        {
            // ToolTipBox must be assigned before base.CreateToolTipBox runs so the base set-up
            // works on this DminForMinRadiusToolTip, which the casts below expect.
            this.ToolTipBox = new DminForMinRadiusToolTip();
            base.CreateToolTipBox();
            (this.ToolTipBox as DminForMinRadiusToolTip).Title = ParatiePlusLocalization.ToolTipRes.DminForMinRadiusGrid_Quote;
            (this.ToolTipBox as DminForMinRadiusToolTip).OriginalSlopeStabilityAnalysisPropertyTO = this.SlopeStabilityAnalysisPropertyTO;
            (this.ToolTipBox as DminForMinRadiusToolTip).Stage = this.Stage;
            (this.ToolTipBox as DminForMinRadiusToolTip).SlopeStabilityAnalysisPropertyTO = this.SlopeStabilityAnalysisPropertyTO;
        }
        /// <summary>
        /// Relies on CreateToolTipBox having already set ToolTipBox to a DminForMinRadiusToolTip,
        /// and re-sends whatever the field currently references.
        /// </summary>
        protected override void UpdateToolTipBox()
        {
            (this.ToolTipBox as DminForMinRadiusToolTip).SlopeStabilityAnalysisPropertyTO = this.SlopeStabilityAnalysisPropertyTO;
        }
    }
}
