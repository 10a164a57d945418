/*
 * A segment handle for a viewport, with two constructors. One takes a physical centre point and an
 * optional screen width and height. The other takes a physical rectangle plus optional screen
 * offsets and fixed screen sizes. Both hand their geometry to BaseSegmentHandle, keep the live
 * ViewPortTO, and keep the result of ViewPortTO.Clone as OriginalViewPortTO. Unlike the point
 * handle, this handle overrides both tool tip hooks with empty bodies, so it creates and updates
 * no tool tip, and neither hook calls the base.
 */
using log4net;
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using System.Windows;

namespace ParatiePlus.Drawing.Figure
{
    public class FluxViewPortSegmentHandle : BaseSegmentHandle
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(FluxViewPortSegmentHandle));
        public ViewPortTO ViewPortTO;
        public ViewPortTO OriginalViewPortTO;

        public FluxViewPortSegmentHandle(GeometryInfo geometryInfo, System.Windows.Controls.Canvas canvas, System.Windows.Controls.Canvas overlayedInfoCanvas, PointXZ centerP,
                            double? widthS, double? heightS, ViewPortTO viewPortTO)
                            : base(geometryInfo, canvas, overlayedInfoCanvas, centerP, widthS, heightS)
        {
            ViewPortTO = viewPortTO;
            OriginalViewPortTO = ViewPortTO.Clone(viewPortTO);
        }

        public FluxViewPortSegmentHandle(GeometryInfo geometryInfo, System.Windows.Controls.Canvas canvas, System.Windows.Controls.Canvas overlayedInfoCanvas, PhysicalRect rect,
                                        double? deltaXScreen, double? deltaYScreen, double? fixedWidthScreen, double? fixedHeightScreen, ViewPortTO viewPortTO)
                                        : base(geometryInfo, canvas, overlayedInfoCanvas, rect, deltaXScreen, deltaYScreen, fixedWidthScreen, fixedHeightScreen)
        {
            ViewPortTO = viewPortTO;
            OriginalViewPortTO = ViewPortTO.Clone(viewPortTO);
        }

        /// <summary>
        /// The body is empty and the base is not called, so no ToolTipBox is created for this
        /// handle.
        /// </summary>
        protected override void CreateToolTipBox()
        {
        }

        /// <summary>
        /// The body is empty to match CreateToolTipBox, since there is no tool tip to update.
        /// </summary>
        protected override void UpdateToolTipBox()
        {
        }
    }
}
