/*
 * A draggable segment handle for one side and slope of a surcharge, carrying the edited
 * SurchargesTO together with a snapshot taken when the handle is built. The tooltip is created
 * with the side and slope flags and the snapshot, then refreshed with the current transfer object
 * on each update.
 */
using System.Windows.Controls;

using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;

using ParatiePlusModel.Model;

namespace ParatiePlus.Drawing.Figure
{
    public class SurchargesPartSegmentHandle : BaseSegmentHandle
    {
        private bool left;
        private bool uphill;
        public SurchargesTO SurchargesTO;
        public SurchargesTO OriginalSurchargesTO;

        public SurchargesPartSegmentHandle (GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, PointXZ centerP, double? widthS, double? heightS, SurchargesTO surchargesPartTO, bool left, bool uphill)
            : base(geometryInfo, canvas, overlayedInfoCanvas, centerP, widthS, heightS)
        {
            this.left = left;
            this.uphill = uphill;
            SurchargesTO = surchargesPartTO;
            // OriginalSurchargesTO is fixed here from SurchargesTO.Clone and is not reassigned
            // afterwards, while SurchargesTO can be replaced.
            OriginalSurchargesTO = SurchargesTO.Clone(surchargesPartTO);
        }

        /// <summary>
        /// This constructor leaves left and uphill at false, so its tooltip is built for the right,
        /// downhill case.
        /// </summary>
        public SurchargesPartSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, PhysicalRect rect, double? deltaXScreen, double? deltaYScreen, double? fixedWidthScreen, double? fixedHeightScreen, SurchargesTO surchargesPartTO)
            : base(geometryInfo, canvas, overlayedInfoCanvas, rect, deltaXScreen, deltaYScreen, fixedWidthScreen, fixedHeightScreen)
        {
            SurchargesTO = surchargesPartTO;
            OriginalSurchargesTO = SurchargesTO.Clone(surchargesPartTO);
        }

        protected override void CreateToolTipBox()
        {
            // The tooltip is built from the flags, so it matches this handle's side and slope.
            ToolTipBox = new SurchargesPartToolTip(left, uphill);
            base.CreateToolTipBox();
            (ToolTipBox as SurchargesPartToolTip).Title = "Surcharges";           
            (ToolTipBox as SurchargesPartToolTip).OriginalWaterLinePartTO = OriginalSurchargesTO;
        }

        protected override void UpdateToolTipBox()
        {
            // When no transfer object is set, the tooltip keeps whatever data it already showed.
            if (SurchargesTO != null)
            {           
                (ToolTipBox as SurchargesPartToolTip).SurchargesTO = SurchargesTO;
            }
        }
    }
}
