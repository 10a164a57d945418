using log4net;
using ParatieAnalysis.Output;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using System;
using ParatieAnalysis.Result;
using ParatieAnalysis.Input;

namespace ParatiePlus.Drawing.DrawingObject
{
    /// <summary>
    /// Shows the summary of plate loads for one slab. It has a view figure but no edit figure, so
    /// the edit side stays empty.
    /// </summary>
    public class ResultSlabSummaryDO  // create le figure del sommario dei carichi dei plate
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ResultSlabSummaryDO));

        /// <summary>Information about the view container.</summary>
        private Drawing.Util.GeometryInfo GeometryInfo;

        /// <summary>Reference to the view canvas parent object.</summary>
        private Canvas ExternalParentCanvas;

        /// <summary>List of result computed the view container.</summary>
        public List<Tuple<double, string>> ResultList;

        /// <summary>Reference to the wall.</summary>
        public Wall Wall;

        /// <summary>Reference to the slab.</summary>
        public Slab Slab;

        /// <summary>Name of the result.</summary>
        public string Name;

        /// <summary>Unit of measure of the result.</summary>
        public string Uom;

        /// <summary>Show ToolTip of the object.</summary>
        public bool ShowToolTip;

        /// <summary>
        /// EditResultBaseFigure is never assigned in this class and stays null, so the null checks
        /// on it guard Recalculate and Destroy.
        /// </summary>
        protected ResultSlabSummaryFigure ViewResultBaseFigure;
        protected ResultSlabSummaryFigure EditResultBaseFigure;
        private Canvas ViewCanvas;
        private Canvas SensitiveCanvas;
        private Canvas EditCanvas;
        private Canvas OverlayedInfoCanvas;
        public ParatieResultViewInfo ViewInfo;

        /// <summary>
        /// Create new instance of the ResultSlabSummaryDO class: implements the plate summary load object.
        /// </summary>
        /// <param name="geometryInfo">Geometry information about the drawing object.</param>
        /// <param name="externalViewCanvas">The canvas for displaying the drawing object.</param>
        /// <param name="externalSensitiveCanvas">The canvas for handling sensitive events.</param>
        /// <param name="externalEditCanvas">The canvas for editing the drawing object.</param>
        /// <param name="externalOverlayedInfoCanvas">The canvas for displaying overlaid information.</param>
        /// <param name="result">List of plate results of the summary.</param>
        /// <param name="wall">The wall object associated with the drawing object.</param>
        /// <param name="slab">The slab object associated with the drawing object.</param>
        public ResultSlabSummaryDO(Drawing.Util.GeometryInfo geometryInfo,
                                        Canvas externalViewCanvas,
                                        Canvas externalSensitiveCanvas,
                                        Canvas externalEditCanvas,
                                        Canvas externalOverlayedInfoCanvas,
                                        List<Tuple<double, string>> result,
                                        Wall wall,
                                        Slab slab)
        {
            GeometryInfo = geometryInfo;
            ExternalParentCanvas = externalViewCanvas.Parent as Canvas;
            ResultList = result;
            ViewCanvas = new Canvas();
            SensitiveCanvas = new Canvas();
            EditCanvas = new Canvas();
            OverlayedInfoCanvas = new Canvas();
            Wall = wall;
            Slab = slab;

            // The figure is given the external edit and sensitive canvases rather than the private
            // child canvases created above.
            ViewResultBaseFigure = new ResultSlabSummaryFigure(geometryInfo, externalEditCanvas, externalSensitiveCanvas, this);
            externalViewCanvas.Children.Add(ViewCanvas);
            externalSensitiveCanvas.Children.Add(SensitiveCanvas);
            externalEditCanvas.Children.Add(EditCanvas);
            externalOverlayedInfoCanvas.Children.Add(OverlayedInfoCanvas);

            // This is a default ViewInfo, not one from saved settings, so GetXPOnView uses its
            // default ValueToXFactor.
            ViewInfo = new ParatieResultViewInfo();
            ShowToolTip = true;

            InitAfterConstructor();
        }

        public void InitAfterConstructor()
        {
            CreateEditHandler(GeometryInfo, EditCanvas, OverlayedInfoCanvas);
        }

        private void CreateEditHandler(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas)
        {
        }

        /// <summary>
        /// Recalculates the position of the drawing object, taking into account the changed geometry information.
        /// </summary>
        public void Recalculate()
        {
            // Selection switches which canvases are visible: the view and sensitive canvases when
            // not selected, the edit canvas when selected. ViewResultBaseFigure is read here
            // before its null check below.
            if (!ViewResultBaseFigure.Selected)
            {
                ViewCanvas.Visibility = System.Windows.Visibility.Visible;
                SensitiveCanvas.Visibility = System.Windows.Visibility.Visible;
                EditCanvas.Visibility = System.Windows.Visibility.Collapsed;
                if (ViewResultBaseFigure != null)
                {
                    ViewResultBaseFigure.Recalculate();
                }
            }
            else
            {
                ViewCanvas.Visibility = System.Windows.Visibility.Collapsed;
                SensitiveCanvas.Visibility = System.Windows.Visibility.Collapsed;
                EditCanvas.Visibility = System.Windows.Visibility.Visible;
                if (EditResultBaseFigure != null)
                {
                    EditResultBaseFigure.Recalculate();
                }
            }
        }

        /// <summary>
        /// Destroys the figures of the drawing object.
        /// </summary>
        public void Destroy(Canvas sensitiveCanvas)
        {
            // The private sensitive canvas is detached only when a view figure exists. The caller
            // must pass the same canvas it was added to.
            if (ViewResultBaseFigure != null)
            {
                sensitiveCanvas.Children.Remove(SensitiveCanvas);
                ViewResultBaseFigure.Destroy();
            }
            if (EditResultBaseFigure != null)
            {
                EditResultBaseFigure.Destroy();
            }
        }
        public double GetXPOnView(ZValuePair result)
        {
            return GetXPOnView(result.Value);
        }

        public double GetXPOnView(double value)
        {
            // Horizontal position is the wall X plus the value times the scale. For example, with
            // X = 5, a factor of 0.1 and a value of 20, the result is 7.
            return Wall.X.Value.Value + ViewInfo.ValueToXFactor * value;
        }
    }
}
