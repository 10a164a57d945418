/*
 * Puts an empty layer into each of five caller-supplied canvases (view, sensitive, edit, overlay,
 * extra info) and keeps references to the layers, the outer canvases, the geometry info and the
 * stage.
 */
using System.Windows.Controls;
using log4net;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class FoSContourLegendDO: Canvas
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(FoSContourLegendDO));

        private GeometryInfo GeometryInfo { get; set; }
        private Canvas Canvas { get; set; }
        private Stage Stage { get; set; }
        private Canvas ViewCanvas { get; set; }
        private Canvas SensitiveCanvas { get; set; }
        private Canvas EditCanvas { get; set; }
        private Canvas OverlayedInfoCanvas { get; set; }
        private Canvas ExtraInfoCanvas { get; set; }

        private Canvas ExternalViewCanvas { get; set; }
        private Canvas ExternalSensitiveCanvas { get; set; }
        private Canvas ExternalEditCanvas { get; set; }
        private Canvas ExternalOverlayedInfoCanvas { get; set; }
        private Canvas ExternalExtraInfoCanvas { get; set; }

        public bool ShowToolTip;

        public FoSContourLegendDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas,
            Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, Canvas externalExtraInfoCanvas, Stage stage)
        {
            GeometryInfo = geometryInfo;
            // Canvas and ExternalViewCanvas both point to the same caller-supplied view canvas.
            Canvas = externalViewCanvas;
            Stage = stage;

            // Each inner canvas is a separate child of its matching external canvas. Anything
            // drawn later into the inner canvas appears in that layer.
            ViewCanvas = new Canvas();

            SensitiveCanvas = new Canvas();

            EditCanvas = new Canvas();

            OverlayedInfoCanvas = new Canvas();

            ExtraInfoCanvas = new Canvas();

            ExternalViewCanvas = externalViewCanvas;
            ExternalSensitiveCanvas = externalSensitiveCanvas;
            ExternalEditCanvas = externalEditCanvas;
            ExternalOverlayedInfoCanvas = externalOverlayedInfoCanvas;
            ExternalExtraInfoCanvas = externalExtraInfoCanvas;

            externalViewCanvas.Children.Add(ViewCanvas);
            externalSensitiveCanvas.Children.Add(SensitiveCanvas);
            externalEditCanvas.Children.Add(EditCanvas);
            externalOverlayedInfoCanvas.Children.Add(OverlayedInfoCanvas);
            externalExtraInfoCanvas.Children.Add(ExtraInfoCanvas);

            // Tooltips start enabled; callers can switch them off through the public field.
            ShowToolTip = true;
        }
    }
}
