/*
 * Gives a point handle on the canvas to a measure transfer object. It keeps the live object and a
 * clone taken when the handle is built. The tooltip is a bare, empty UIElement and its update does
 * nothing, so hovering this handle shows no measure data.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using log4net;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ServiceLocator = ParatiePlus.Util.ServiceLocator;
using ParatiePlusModel.Model;

namespace ParatiePlus.Drawing.Figure
{
    public class MeasurePointHandle: BasePointHandle
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(PipingInspectorPointHandle));


        public ParatiePlus.TransferObject.MeasureTO  MeasureTO { get; set; }
        public ParatiePlus.TransferObject.MeasureTO OriginalMeasureTO { get; set; }

        public MeasurePointHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas,  bool isFreePoint, PointXZ centerP, ParatiePlus.TransferObject.MeasureTO measureTO) : base(geometryInfo, canvas, overlayedInfoCanvas, isFreePoint, centerP)
        {
            MeasureTO = measureTO;
            // The static Clone makes a separate starting snapshot, so edits made through MeasureTO
            // can be compared against it.
            OriginalMeasureTO = ParatiePlus.TransferObject.MeasureTO.Clone(measureTO);
        }

        protected override void CreateToolTipBox()
        {
            // A plain UIElement with no content satisfies the base's tooltip slot without
            // displaying anything.
            ToolTipBox = new UIElement();
            
        }

        protected override void UpdateToolTipBox()
        {
            
        }
        
    }
}
