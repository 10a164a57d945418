/*
 * Provides a point handle tied to a view port transfer object, with a PipingInspectorToolTip as
 * its tooltip box. It keeps the current object and a clone taken at construction. The tooltip box
 * receives the clone once when it is created, and the current object on each update.
 */
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using log4net;
using ParatiePlusModel.Model;
using System.Windows.Controls;

namespace ParatiePlus.Drawing.Figure
{
    public class PipingInspectorPointHandle : BasePointHandle
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(PipingInspectorPointHandle));


        public PipingInspectorPointHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, bool isFreePoint, PointXZ centerP, ViewPortTO viewPortTO) : base(geometryInfo, canvas, overlayedInfoCanvas, isFreePoint, centerP)
        {
            ViewPortTO = viewPortTO;
            // Cloned once here, so OriginalViewPortTO keeps the construction-time state even if
            // ViewPortTO is later replaced.
            OriginalViewPortTO = ViewPortTO.Clone(viewPortTO);
        }

        public ViewPortTO ViewPortTO { get; set; }
        public ViewPortTO OriginalViewPortTO { get; set; }

      

        protected override void CreateToolTipBox()
        {
            // The box is assigned before the base call, and the casts that follow rely on it being
            // a PipingInspectorToolTip.
            ToolTipBox = new Component.PipingInspectorToolTip();
            base.CreateToolTipBox();

            (ToolTipBox as Component.PipingInspectorToolTip).Title = "ViewPort";
            (ToolTipBox as Component.PipingInspectorToolTip).OriginalViewPortTO = OriginalViewPortTO;
        }
        protected override void UpdateToolTipBox()
        {
            // A null ViewPortTO leaves the tooltip box's previous object in place.
            if (ViewPortTO != null)
            {
                (ToolTipBox as Component.PipingInspectorToolTip).ViewPortTO = ViewPortTO;
            }
        }

    }
}
