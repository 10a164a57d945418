/*
 * Ties a segment handle on a drawing canvas to an analysis soil layer transfer object, keeping the
 * live layer and a clone made when it was assigned. The constructors and SetAnalysisSoilLayerTO
 * store both values. When the tooltip is created, it receives the clone and a title built from the
 * soil name. On each update, it receives the live layer.
 */
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ParatiePlus.Drawing.Figure
{
    public class AnalysisStratigraphySegmentHandle : BaseSegmentHandle
    {
        public AnalysisSoilLayerTO AnalysisSoilLayerTO;
        /// <summary>
        /// Copy made by Clone each time a layer is assigned; UpdateToolTipBox never replaces it,
        /// only a new assignment does.
        /// </summary>
        public AnalysisSoilLayerTO OriginalAnalysisSoilLayerTO;
        public AnalysisStratigraphySegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas,
            PointXZ centerP, double? widthS, double? heightS, AnalysisSoilLayerTO analysisSoilLayerTO)
            : base(geometryInfo, canvas, overlayedInfoCanvas, centerP, widthS, heightS)
        {
            // With a null layer both fields stay null, so the tooltip methods skip their
            // layer-specific steps.
            if (analysisSoilLayerTO != null)
            {
                this.AnalysisSoilLayerTO = analysisSoilLayerTO;
                this.OriginalAnalysisSoilLayerTO = AnalysisSoilLayerTO.Clone(analysisSoilLayerTO);
            }
        }
        public AnalysisStratigraphySegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas,
            PhysicalRect rect, double? deltaXScreen, double? deltaYScreen, double? fixedWidthScreen, double? fixedHeightScreen, AnalysisSoilLayerTO analysisSoilLayerTO)
            : base(geometryInfo, canvas, overlayedInfoCanvas, rect, deltaXScreen, deltaYScreen, fixedWidthScreen, fixedHeightScreen)
        {
            if (analysisSoilLayerTO != null)
            {
                this.AnalysisSoilLayerTO = analysisSoilLayerTO;
                this.OriginalAnalysisSoilLayerTO = AnalysisSoilLayerTO.Clone(analysisSoilLayerTO);
            }
        }

        protected override void CreateToolTipBox()
        {
            // ToolTipBox is set before the base call, so any use of ToolTipBox in the base method
            // sees this tooltip type.
            this.ToolTipBox = new AnalysisSoilLayerToolTip();
            base.CreateToolTipBox();

            // The title reads SoilLayerTO.Soil.Name; a soil named Clay gives "Analysis Soil Layer
            // (Clay)".
            if (this.AnalysisSoilLayerTO != null && this.OriginalAnalysisSoilLayerTO != null)
            {
                (this.ToolTipBox as AnalysisSoilLayerToolTip).Title = "Analysis Soil Layer (" + this.AnalysisSoilLayerTO.SoilLayerTO.Soil.Name + ")";
                (this.ToolTipBox as AnalysisSoilLayerToolTip).OriginalAnalysisSoilLayerTO = this.OriginalAnalysisSoilLayerTO;
            }
        }

        protected override void UpdateToolTipBox()
        {
            // Only the live layer is pushed here; the tooltip's snapshot keeps the value set at
            // creation or by SetAnalysisSoilLayerTO.
            if (this.AnalysisSoilLayerTO != null)
            {
                (this.ToolTipBox as AnalysisSoilLayerToolTip).AnalysisSoilLayerTO = this.AnalysisSoilLayerTO;
            }
        }

        /// <summary>
        /// A null argument changes nothing. Otherwise the layer and snapshot are replaced, and an
        /// existing tooltip has its title and snapshot refreshed, since it was given those from the
        /// previous layer.
        /// </summary>
        public void SetAnalysisSoilLayerTO(AnalysisSoilLayerTO analysisSoilLayerTO)
        {
            if (analysisSoilLayerTO != null)
            {
                this.AnalysisSoilLayerTO = analysisSoilLayerTO;
                this.OriginalAnalysisSoilLayerTO = AnalysisSoilLayerTO.Clone(analysisSoilLayerTO);

                if (this.ToolTipBox != null)
                {
                    (this.ToolTipBox as AnalysisSoilLayerToolTip).Title = "Analysis Soil Layer (" + this.AnalysisSoilLayerTO.SoilLayerTO.Soil.Name + ")";
                    (this.ToolTipBox as AnalysisSoilLayerToolTip).OriginalAnalysisSoilLayerTO = this.OriginalAnalysisSoilLayerTO;
                }
            }
        }
    }
}
