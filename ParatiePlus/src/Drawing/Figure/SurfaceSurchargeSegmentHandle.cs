/*
 * Segment handle for a surface surcharge, built either around a center point with optional screen
 * width and height, or from a PhysicalRect with screen offsets and fixed sizes. Both constructors
 * pass the geometry to BaseSegmentHandle and then store the transfer object and the result of
 * SurfaceSurchargeTO.Clone as the original. Tool tip handling matches SurfaceSurchargePointHandle:
 * the original goes to a SurfaceSurchargeToolTip when it is created, and the current object on
 * each update.
 */
using log4net;
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ParatiePlus.Drawing.Figure
{
    public class SurfaceSurchargeSegmentHandle : BaseSegmentHandle
    {
        public SurfaceSurchargeTO SurfaceSurchargeTO;
        public SurfaceSurchargeTO OriginalSurfaceSurchargeTO;
        public SurfaceSurchargeSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, PointXZ centerP, double? widthS, double? heightS, SurfaceSurchargeTO surfaceSurchargeTO)
            : base(geometryInfo, canvas, overlayedInfoCanvas, centerP, widthS, heightS)
        {
            SurfaceSurchargeTO = surfaceSurchargeTO;

            // OriginalSurfaceSurchargeTO is set only in the constructors, so the tool tip's
            // original stays the value taken when the handle was built, while the public
            // SurfaceSurchargeTO field may be replaced.
            OriginalSurfaceSurchargeTO = SurfaceSurchargeTO.Clone(surfaceSurchargeTO);
        }

        /// <summary>
        /// Creates a <code>SurfaceSurchargeSegmentHandle</code> from a rectangle.
        /// </summary>
        /// <param name="geometryInfo"></param>
        /// <param name="canvas"></param>
        /// <param name="overlayedInfoCanvas"></param>
        /// <param name="rect"></param>
        /// <param name="deltaXScreen"></param>
        /// <param name="deltaYScreen"></param>
        /// <param name="fixedWidthScreen"></param>
        /// <param name="fixedHeightScreen"></param>
        /// <param name="surfaceSurchargeTO"></param>
        public SurfaceSurchargeSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, PhysicalRect rect, double? deltaXScreen, double? deltaYScreen, double? fixedWidthScreen, double? fixedHeightScreen, SurfaceSurchargeTO surfaceSurchargeTO)
            : base(geometryInfo, canvas, overlayedInfoCanvas, rect, deltaXScreen, deltaYScreen, fixedWidthScreen, fixedHeightScreen)
        {
            SurfaceSurchargeTO = surfaceSurchargeTO;

            OriginalSurfaceSurchargeTO = SurfaceSurchargeTO.Clone(surfaceSurchargeTO);
        }

        protected override void CreateToolTipBox()
        {
            ToolTipBox = new SurfaceSurchargeToolTip();
            base.CreateToolTipBox();

            ((SurfaceSurchargeToolTip)ToolTipBox).Title = "SurfaceSurcharge";

            ((SurfaceSurchargeToolTip)ToolTipBox).OriginalSurfaceSurchargeTO = OriginalSurfaceSurchargeTO;
        }

        /// <summary>
        /// Skips the update when SurfaceSurchargeTO is null, leaving the tool tip's last value; the
        /// cast assumes CreateToolTipBox has already run.
        /// </summary>
        protected override void UpdateToolTipBox()
        {
            if (SurfaceSurchargeTO != null)
            {
                ((SurfaceSurchargeToolTip)ToolTipBox).SurfaceSurchargeTO = SurfaceSurchargeTO;
            }
        }
    }
}
