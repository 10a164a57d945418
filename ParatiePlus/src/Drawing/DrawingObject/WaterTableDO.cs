/*
 * Abstract base for drawing objects that show a water table on layered WPF canvases. The
 * constructor makes a transfer-object copy of the water model, creates four private child canvases
 * and attaches each one to the matching external layer. Subclasses supply Recalculate and Destroy.
 */
using log4net;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model.ModelObject;
using System.Windows.Controls;

namespace ParatiePlus.Drawing.DrawingObject
{
    public abstract class WaterTableDO
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(WaterTableDO));

        public WaterTableDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, Water water)
        {
            GeometryInfo = geometryInfo;
            // Null if the view layer's parent is not a Canvas.
            ExternalParentCanvas = externalViewCanvas.Parent as Canvas;
            Water = water;
            ViewCanvas = new Canvas();
            SensitiveCanvas = new Canvas();
            EditCanvas = new Canvas();
            OverlayedInfoCanvas = new Canvas();

            WaterTO = WaterTO.CreateTO(Water);

            externalViewCanvas.Children.Add(ViewCanvas);
            externalSensitiveCanvas.Children.Add(SensitiveCanvas);
            externalEditCanvas.Children.Add(EditCanvas);
            externalOverlayedInfoCanvas.Children.Add(OverlayedInfoCanvas);
        }

        protected GeometryInfo GeometryInfo { get; set; }
        protected Canvas ExternalParentCanvas { get; set; }
        protected Water Water { get; set; }
        protected WaterTO WaterTO { get; set; }

        protected Canvas ViewCanvas { get; set; }
        protected Canvas SensitiveCanvas { get; set; }
        protected Canvas EditCanvas { get; set; }
        protected Canvas OverlayedInfoCanvas { get; set; }

        public abstract void Recalculate();
        /// <summary>
        /// Subclasses receive the sensitive and edit layers here so they can detach their own child
        /// canvases.
        /// </summary>
        public abstract void Destroy(Canvas sensitiveCanvas, Canvas editCanvas);
    }
}
