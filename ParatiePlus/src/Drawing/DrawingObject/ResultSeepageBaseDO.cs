/*
 * Wraps one set of seepage result lines for drawing. The constructor creates four private
 * canvases, nests each in the matching external canvas, and hands the view canvas to a
 * ResultSeepagePolylinesFigure that draws the lines in the given color. Recalculate shows the view
 * layer, hides the edit layer and has the figure redraw. Destroy removes the sensitive layer from
 * the canvas passed in and destroys the figure.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using SeepageAnalysis.Output;

namespace ParatiePlus.Drawing.DrawingObject
{
    /// <summary>
    /// Seepage result drawn as lines of model points (isolines, contours, flow arrows, mesh). Like
    /// ResultFiltrationArrowsDO it owns four child canvases that it adds to the external ones.
    /// </summary>
    public abstract class ResultSeepageBaseDO
    {
        protected GeometryInfo GeometryInfo;
        protected Canvas ViewCanvas;
        protected Canvas SensitiveCanvas;
        protected Canvas EditCanvas;
        protected Canvas OverlayedInfoCanvas;
        protected GraphicOptions _graphicOptions;
        /// <summary>
        /// Assigned only in the constructor, which always creates it, and then used by Recalculate
        /// and Destroy.
        /// </summary>
        private ResultSeepagePolylinesFigure figure;

        public Stage Stage { get; set; }
        public DesignAssumption DesignAssumption { get; set; }

        /// <summary>
        /// The lines to draw, in model coordinates.
        /// </summary>
        public List<List<PointXZ>> Lines { get; set; }

        /// <summary>
        /// The pressure values written as text at their points, in model coordinates.
        /// </summary>
        public List<PressurePoint> Labels { get; set; }

        protected ResultSeepageBaseDO(Stage stage, DesignAssumption designAssumption, GeometryInfo geometryInfo,
                                      Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas,
                                      Canvas externalOverlayedInfoCanvas, GraphicOptions graphicOptions,
                                      List<List<PointXZ>> lines, Color color, List<PressurePoint> labels = null)
        {
            // Lines and labels are stored before the figure is created, so they are already set
            // when the figure receives this object.
            Stage = stage;
            DesignAssumption = designAssumption;
            GeometryInfo = geometryInfo;
            _graphicOptions = graphicOptions;
            Lines = lines;
            // A null labels argument becomes an empty list, so Labels is not null right after
            // construction.
            Labels = labels ?? new List<PressurePoint>();

            // Each object gets its own four canvases, so its whole drawing can be hidden or
            // detached as a unit without touching other children of the external canvases.
            ViewCanvas = new Canvas();
            SensitiveCanvas = new Canvas();
            EditCanvas = new Canvas();
            OverlayedInfoCanvas = new Canvas();
            figure = new ResultSeepagePolylinesFigure(geometryInfo, ViewCanvas, this, color);

            externalViewCanvas.Children.Add(ViewCanvas);
            externalSensitiveCanvas.Children.Add(SensitiveCanvas);
            externalEditCanvas.Children.Add(EditCanvas);
            externalOverlayedInfoCanvas.Children.Add(OverlayedInfoCanvas);
        }

        public void Recalculate()
        {
            ViewCanvas.Visibility = System.Windows.Visibility.Visible;
            EditCanvas.Visibility = System.Windows.Visibility.Collapsed;
            if (this.figure != null)
            {
                this.figure.Recalculate();
            }
        }

        /// <summary>
        /// Only the sensitive layer is removed, and only from the canvas the caller passes in. For
        /// the removal to take effect, that must be the canvas given as externalSensitiveCanvas.
        /// The view, edit and overlay layers are not removed here.
        /// </summary>
        public void Destroy(Canvas sensitiveCanvas)
        {
            if (this.figure != null)
            {
                sensitiveCanvas.Children.Remove(this.SensitiveCanvas);
                this.figure.Destroy();
            }
        }
    }
}
