/*
 * Segment handle for a wall surcharge that mirrors the point handle. Each constructor keeps the
 * live WallSurchargeTO plus a clone made at that moment, and both feed a WallSurchargeToolTip.
 */
using log4net;
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.Drawing.Figure
{
    public class WallSurchargeSegmentHandle : BaseSegmentHandle
    {
        public WallSurchargeTO WallSurchargeTO;
        public WallSurchargeTO OriginalWallSurchargeTO;

        /// <summary>
        /// Places the handle at a model point; the optional screen width and height go straight to
        /// the base.
        /// </summary>
        public WallSurchargeSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas,
            PointXZ centerP, double? widthS, double? heightS, WallSurchargeTO wallSurchargeTO)
            : base(geometryInfo, canvas, overlayedInfoCanvas, centerP, widthS, heightS)
        {
            WallSurchargeTO = wallSurchargeTO;
            OriginalWallSurchargeTO = TransferObject.WallSurchargeTO.Clone(wallSurchargeTO);
        }

        /// <summary>
        /// Places the handle from a physical rectangle, with optional screen offsets and fixed
        /// screen sizes passed through to the base; the transfer-object setup is the same as in the
        /// other constructor.
        /// </summary>
        public WallSurchargeSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas,
            PhysicalRect rect, double? deltaXScreen, double? deltaYScreen, double? fixedWidthScreen, double? fixedHeightScreen,
            WallSurchargeTO wallSurchargeTO)
            : base(geometryInfo, canvas, overlayedInfoCanvas, rect, deltaXScreen, deltaYScreen, fixedWidthScreen, fixedHeightScreen)
        {
            WallSurchargeTO = wallSurchargeTO;
            OriginalWallSurchargeTO = TransferObject.WallSurchargeTO.Clone(wallSurchargeTO);
        }

        protected override void CreateToolTipBox()
        {
            // Created before the base call because the casts below need a WallSurchargeToolTip;
            // the title takes its name from the clone.
            ToolTipBox = new WallSurchargeToolTip();
            base.CreateToolTipBox();

            (ToolTipBox as WallSurchargeToolTip).Title = "WallSurcharge <" + OriginalWallSurchargeTO.Name + ">";
            (ToolTipBox as WallSurchargeToolTip).OriginalWallSurchargeTO = OriginalWallSurchargeTO;
        }

        protected override void UpdateToolTipBox()
        {
            // Skipped when no live transfer object is set, which leaves the tooltip's last data in
            // place.
            if (WallSurchargeTO != null)
            {
                (ToolTipBox as WallSurchargeToolTip).WallSurchargeTO = WallSurchargeTO;
            }
        }
    }
}
