/*
 * Draws a set of filtration arrows, each holding Y, Z, QY and QZ lengths, through one
 * ResultFiltrationArrowsFigure. The owner creates four child canvases and hands the view and
 * sensitive ones, together with itself, to the figure. It then attaches each child under the
 * matching external canvas. Recalculate shows the view layer, hides the edit layer and redraws;
 * Destroy detaches the sensitive layer and destroys the figure. Arrow is a plain holder whose four
 * lengths start as new objects.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using log4net;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class ResultFiltrationArrowsDO
    {
        #region Members

        private static readonly ILog logger = LogManager.GetLogger(typeof(ResultFiltrationArrowsDO));

        private GeometryInfo GeometryInfo;
        private Canvas ViewCanvas;
        private Canvas SensitiveCanvas;
        private Canvas EditCanvas;
        private Canvas OverlayedInfoCanvas;
        /// <summary>
        /// Kept only for storage; no shown member of this class reads it after construction.
        /// </summary>
        private GraphicOptions _graphicOptions;
        private ResultFiltrationArrowsFigure figure;
        #endregion Members

        #region Main Properties
        /// <summary>
        /// Stored as passed, with no copy and no null check.
        /// </summary>
        public List<Arrow> Arrows { get; set; }
        #endregion Main Properties

        #region Constructor
        public ResultFiltrationArrowsDO(GeometryInfo geometryInfo,
                                        Canvas externalViewCanvas,
                                        Canvas externalSensitiveCanvas,
                                        Canvas externalEditCanvas,
                                        Canvas externalOverlayedInfoCanvas,
                                        GraphicOptions graphicOptions,
                                        List<Arrow> arrows)
        {
            GeometryInfo = geometryInfo;
            ViewCanvas = externalViewCanvas;
            _graphicOptions = graphicOptions;

            ViewCanvas = new Canvas();
            SensitiveCanvas = new Canvas();
            EditCanvas = new Canvas();
            OverlayedInfoCanvas = new Canvas();
            Arrows = arrows;
            // The figure draws onto the view and sensitive layers and receives this object as its
            // owner; the edit and overlay layers get no content here.
            this.figure = new ResultFiltrationArrowsFigure(geometryInfo, ViewCanvas, SensitiveCanvas, this, graphicOptions);

            // Each child canvas is added to its external counterpart, keeping the four layers
            // separate.
            externalViewCanvas.Children.Add(ViewCanvas);
            externalSensitiveCanvas.Children.Add(SensitiveCanvas);
            externalEditCanvas.Children.Add(EditCanvas);
            externalOverlayedInfoCanvas.Children.Add(OverlayedInfoCanvas);
        }
        #endregion Constructor

        #region Recalculate
        public void Recalculate()
        {
            // Every recalculation forces the view layer visible and collapses the edit layer
            // before redrawing.
            ViewCanvas.Visibility = System.Windows.Visibility.Visible;
            EditCanvas.Visibility = System.Windows.Visibility.Collapsed;
            if (this.figure != null)
            {
                this.figure.Recalculate();
            }
        }
        #endregion Recalculate
        #region Destroy
        /// <summary>
        /// Nothing is detached or destroyed when the figure is null. Otherwise only the sensitive
        /// layer is removed, from the canvas passed in, before the figure is destroyed.
        /// </summary>
        public void Destroy(Canvas sensitiveCanvas)
        {
            if (this.figure != null)
            {
                sensitiveCanvas.Children.Remove(this.SensitiveCanvas);
                this.figure.Destroy();
            }
        }
        #endregion Destroy
    }


    public class Arrow
    {
        #region Constructors

        /// <summary>
        /// All four lengths start as new objects, so a new Arrow has no null properties until a
        /// setter assigns one.
        /// </summary>
        public Arrow()
        {
            Y = new PhysicalLength();
            Z = new PhysicalLength();
            QY = new PhysicalLength();
            QZ = new PhysicalLength();
        }

        #endregion Constructors

        #region Main Properties

        public PhysicalLength Y { get; set; }
        public PhysicalLength Z { get; set; }
        public PhysicalLength QY { get; set; }
        public PhysicalLength QZ { get; set; }
        #endregion Main Properties
    }
}
