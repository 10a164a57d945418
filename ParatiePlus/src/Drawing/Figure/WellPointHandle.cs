/*
 * Provides the two handles for a well point, one shaped as a point and one as a segment, which
 * differ only in the base handle they extend. Each keeps the live transfer object it was given and
 * a copy made by WellPointTO.Clone when it is constructed. The tooltip is built with that
 * construction-time copy, which supplies its title and original data, and each update hands it the
 * live object. As a result the tooltip holds both the state at construction and the current state.
 */
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelChecker;
using System.Windows.Controls;
using System.Windows.Media;

namespace ParatiePlus.Drawing.Figure
{
    public class WellPointPointHandle : BasePointHandle
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(WellPointPointHandle));

        /// <summary>
        /// Live transfer object shared with the caller; UpdateToolTipBox passes this same reference
        /// to the tooltip.
        /// </summary>
        public WellPointTO WellPointTO;
        /// <summary>
        /// Set once from Clone in the constructor and never reassigned here; the tooltip title and
        /// its original data come from it.
        /// </summary>
        public WellPointTO OriginalWellPointTO;

        public WellPointPointHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, bool isFreePoint, PointXZ centerP, WellPointTO wellPointTO) : base(geometryInfo, canvas, overlayedInfoCanvas, isFreePoint, centerP)
        {
            WellPointTO = wellPointTO;
            OriginalWellPointTO = TransferObject.WellPointTO.Clone(wellPointTO);
        }

        protected override void CreateToolTipBox()
        {
            // ToolTipBox is assigned before the base call, so whatever the base method does with
            // ToolTipBox applies to this WellPointToolTip.
            ToolTipBox = new Component.WellPointToolTip();
            base.CreateToolTipBox();
            (ToolTipBox as Component.WellPointToolTip).Title = $"WellPoint <{OriginalWellPointTO.Name}>";
            (ToolTipBox as Component.WellPointToolTip).OriginalWellPointTO = OriginalWellPointTO;
        }
        protected override void UpdateToolTipBox()
        {
            // When WellPointTO is null the tooltip keeps whatever object it held before.
            if (WellPointTO != null)
            {
                (ToolTipBox as Component.WellPointToolTip).WellPointTO = WellPointTO;
            }
        }
    }
    public class WellPointSegmentHandle : BaseSegmentHandle
    {
        /// <summary>
        /// Same pairing as the point handle: the live object, then a copy from Clone.
        /// </summary>
        public WellPointTO WellPointTO;
        public WellPointTO OriginalWellPointTO;

        public WellPointSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, PointXZ centerP, double? widthS, double? heightS, WellPointTO wellPointTO) : base(geometryInfo, canvas, overlayedInfoCanvas, centerP, widthS, heightS)
        {
            this.WellPointTO = wellPointTO;
            OriginalWellPointTO = TransferObject.WellPointTO.Clone(wellPointTO);
        }
        /// <summary>
        /// Places the handle from a physical rectangle, screen offsets and fixed screen sizes
        /// instead of a center and a size; the well-point setup is the same.
        /// </summary>
        public WellPointSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, PhysicalRect rect, double? deltaXScreen, double? deltaYScreen, double? fixedWidthScreen, double? fixedHeightScreen, WellPointTO wellPointTO) : base(geometryInfo, canvas, overlayedInfoCanvas, rect, deltaXScreen, deltaYScreen, fixedWidthScreen, fixedHeightScreen)
        {
            this.WellPointTO = wellPointTO;
            OriginalWellPointTO = TransferObject.WellPointTO.Clone(wellPointTO);
        }

        protected override void CreateToolTipBox()
        {
            // Same order as the point handle: the tooltip instance first, then the base setup,
            // then the title and original data.
            ToolTipBox = new Component.WellPointToolTip();
            base.CreateToolTipBox();
            (ToolTipBox as Component.WellPointToolTip).Title = $"WellPoint <{OriginalWellPointTO.Name}>";
            (ToolTipBox as Component.WellPointToolTip).OriginalWellPointTO = OriginalWellPointTO;
        }
        protected override void UpdateToolTipBox()
        {
            if (WellPointTO != null)
            {
                (ToolTipBox as Component.WellPointToolTip).WellPointTO = WellPointTO;
            }
        }
    }
}
