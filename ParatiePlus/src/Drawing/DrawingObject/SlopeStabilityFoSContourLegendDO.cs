/*
 * Shows the colour legend for the FS contours of one stage and design assumption. It sets up the
 * same five private child canvases as the other drawing objects and attaches them to the caller's
 * canvases. All the drawing comes from a single legend figure, which is built in the constructor
 * and calculated once straight away. Recalculate and Destroy simply pass on to that figure, and
 * Destroy also detaches the child canvases.
 */
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using System.Windows.Controls;
using ParatiePlus.Drawing.Util;
using QuaveVia;
using System.Collections.Generic;
using ParatiePlusModel.Model;
using log4net;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class SlopeStabilityFoSContourLegendDO : System.Windows.Controls.Canvas
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(SlopeStabilityFoSContourLegendDO));
        private GeometryInfo GeometryInfo;
        private Canvas Canvas;
        private Stage Stage;
        private DesignAssumption DesignAssumption;

        /// <summary>
        /// The single figure that does all the drawing; created in the constructor and never
        /// replaced.
        /// </summary>
        private FoSContourLegendFigure FoSContourLegend;

        private Canvas ViewCanvas;
        private Canvas SensitiveCanvas;
        private Canvas EditCanvas;
        private Canvas OverlayedInfoCanvas;
        private Canvas ExtraInfoCanvas;

        private Canvas ExternalViewCanvas;
        private Canvas ExternalSensitiveCanvas;
        private Canvas ExternalEditCanvas;
        private Canvas ExternalOverlayedInfoCanvas;
        private Canvas ExternalExtraInfoCanvas;

        public SlopeStabilityFoSContourLegendDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas,
                                    Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, Canvas externalExtraInfoCanvas,
                                    Stage stage, DesignAssumption designAssumption = null)
        {
            this.GeometryInfo = geometryInfo;
            this.Canvas = externalViewCanvas;
            this.Stage = stage;
            this.DesignAssumption = designAssumption;

            this.ViewCanvas = new Canvas();
            this.SensitiveCanvas = new Canvas();
            this.EditCanvas = new Canvas();
            this.OverlayedInfoCanvas = new Canvas();
            this.ExtraInfoCanvas = new Canvas();

            this.ExternalViewCanvas = externalViewCanvas;
            this.ExternalSensitiveCanvas = externalSensitiveCanvas;
            this.ExternalEditCanvas = externalEditCanvas;
            this.ExternalOverlayedInfoCanvas = externalOverlayedInfoCanvas;
            this.ExternalExtraInfoCanvas = externalExtraInfoCanvas;

            // Unlike the other figures, the legend receives the caller's edit canvas itself rather
            // than the private EditCanvas, so what it adds there lies outside the layers Destroy
            // detaches.
            this.FoSContourLegend = new FoSContourLegendFigure(this.GeometryInfo, externalEditCanvas, this.SensitiveCanvas, this, this.Stage, this.DesignAssumption);

            // The legend is calculated before the private layers are attached, so it already holds
            // content when they first appear.
            this.Recalculate();

            this.ExternalViewCanvas.Children.Add(this.ViewCanvas);
            this.ExternalSensitiveCanvas.Children.Add(this.SensitiveCanvas);
            this.ExternalEditCanvas.Children.Add(this.EditCanvas);
            this.ExternalOverlayedInfoCanvas.Children.Add(this.OverlayedInfoCanvas);
            this.ExternalExtraInfoCanvas.Children.Add(this.ExtraInfoCanvas);

        }

        public void Recalculate()
        {
            this.FoSContourLegend.Recalculate();
        }

        public void Destroy()
        {
            // The legend is destroyed before the layers are removed; the null design assumption
            // fallback is left to the figure itself.
            this.FoSContourLegend.Destroy();

            this.ExternalViewCanvas.Children.Remove(this.ViewCanvas);
            this.ExternalSensitiveCanvas.Children.Remove(this.SensitiveCanvas);
            this.ExternalEditCanvas.Children.Remove(this.EditCanvas);
            this.ExternalOverlayedInfoCanvas.Children.Remove(this.OverlayedInfoCanvas);
            this.ExternalExtraInfoCanvas.Children.Remove(this.ExtraInfoCanvas);
        }
    }
}
