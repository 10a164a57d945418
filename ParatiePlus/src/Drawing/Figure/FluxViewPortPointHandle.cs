/*
 * A point handle for editing a viewport, displaying a FluxViewPortToolTip. It holds the live
 * ViewPortTO and, in OriginalViewPortTO, the result of ViewPortTO.Clone taken at construction.
 * CreateToolTipBox gives the tool tip the original values, and UpdateToolTipBox passes it the
 * current object whenever one is set.
 */
using log4net;
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using System.Windows;

namespace ParatiePlus.Drawing.Figure
{
    public class FluxViewPortPointHandle : BasePointHandle
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(FluxViewPortPointHandle));
        public ViewPortTO ViewPortTO;
        public ViewPortTO OriginalViewPortTO;
        public FluxViewPortPointHandle(GeometryInfo geometryInfo, System.Windows.Controls.Canvas canvas, System.Windows.Controls.Canvas overlayedInfoCanvas, bool isFreePoint,
                                    PointXZ centerP, ViewPortTO viewPortTO) : base(geometryInfo, canvas, overlayedInfoCanvas, isFreePoint, centerP)
        {
            ViewPortTO = viewPortTO;
            // The snapshot is taken once, in the constructor, so it reflects the viewport as it
            // was when the handle was created.
            OriginalViewPortTO = ViewPortTO.Clone(viewPortTO);
        }

        protected override void CreateToolTipBox()
        {
            // ToolTipBox is assigned before the base call, so the base implementation works on
            // this tool tip type.
            ToolTipBox = new FluxViewPortToolTip();
            base.CreateToolTipBox();
            (ToolTipBox as FluxViewPortToolTip).Title = "ViewPort";
            (ToolTipBox as FluxViewPortToolTip).OriginalViewPortTO = OriginalViewPortTO;
        }

        protected override void UpdateToolTipBox()
        {
            // When ViewPortTO is null, the tool tip keeps whatever values it last received.
            if (ViewPortTO != null)
                (ToolTipBox as FluxViewPortToolTip).ViewPortTO = ViewPortTO;
        }
    }
}
