/*
 * Base drawing object for summary result diagrams whose left and right results are lists of
 * (number, text) pairs, drawn through a ResultThrustSummaryFigure. The constructor creates four
 * private child canvases and puts one inside each external canvas, then builds the view figure and
 * a default ViewInfo; subclasses call InitAfterConstructor afterwards. Recalculate shows either
 * the view and sensitive canvases or the edit canvas, depending on whether the view figure is
 * selected. Horizontal positions come from GetXPOnView. The start callbacks of the move and scale
 * handles remember the dragged source object so the matching finish callback can reset its brush.
 */
using log4net;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatieAnalysis.Result;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class ResultSummaryBaseDO
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ResultSummaryBaseDO));

        private GeometryInfo GeometryInfo;

        private Canvas ExternalParentCanvas;

        /// <summary>
        /// Stored as given: neither copied nor checked for null.
        /// </summary>
        public List<Tuple<double, string>> LeftResultList;
        public List<Tuple<double, string>> RightResultList;

        public Wall Wall;
        public string Name;
        public string Uom;
        public bool ShowToolTip;

        /// <summary>
        /// Only the view figure is created in this class, so EditResultBaseFigure stays null unless
        /// a subclass assigns it; every use of it below is null-checked.
        /// </summary>
        protected ResultThrustSummaryFigure ViewResultBaseFigure;
        protected ResultThrustSummaryFigure EditResultBaseFigure;

        /// <summary>
        /// Private child canvases, one per external layer, so this diagram's content can be shown
        /// or hidden as a group without touching anything else on the external canvases.
        /// </summary>
        private Canvas ViewCanvas;
        private Canvas SensitiveCanvas;
        private Canvas EditCanvas;
        private Canvas OverlayedInfoCanvas;


        public ParatieResultViewInfo ViewInfo;

        private ResultMoveSourceObject ResultMoveSourceObject;
        private ResultScaleSourceObject ResultScaleSourceObject;

        /// <summary>
        /// EditStartMouseXP is shared by the move and scale drags and is overwritten by whichever
        /// drag starts. The other two hold DeltaX and ValueToXFactor as they were when the drag
        /// began.
        /// </summary>
        private double EditStartMouseXP;
        private double EditStartValueMoveXP;
        private double EditStartValueScaleXP;

        public ResultSummaryBaseDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, List<Tuple<double, string>> leftResultList, List<Tuple<double, string>> rightResultList, Wall wall, string name)
        {
            this.GeometryInfo = geometryInfo;
            // Null when the view canvas's parent is not a Canvas.
            this.ExternalParentCanvas = externalViewCanvas.Parent as Canvas;
            this.LeftResultList = leftResultList;
            this.RightResultList = rightResultList;
            this.Wall = wall;
            this.Name = name;

            ViewCanvas = new Canvas();
            SensitiveCanvas = new Canvas();
            EditCanvas = new Canvas();
            OverlayedInfoCanvas = new Canvas();

            // The figure receives the external edit and sensitive canvases, not the private child
            // canvases created above, plus a reference to this object.
            ViewResultBaseFigure = new ResultThrustSummaryFigure(geometryInfo, externalEditCanvas, externalSensitiveCanvas, this);

            externalViewCanvas.Children.Add(ViewCanvas);
            externalSensitiveCanvas.Children.Add(SensitiveCanvas);
            externalEditCanvas.Children.Add(EditCanvas);
            externalOverlayedInfoCanvas.Children.Add(OverlayedInfoCanvas);

            // Each instance starts with its own default ViewInfo. The field is public and may be
            // replaced, and GetXPOnView reads its ValueToXFactor.
            ViewInfo = new ParatieResultViewInfo();
        }

        /// <summary>
        /// ResultThrustSummaryDO calls this as the last step of its constructor.
        /// </summary>
        public void InitAfterConstructor()
        {
            CreateEditHandler(GeometryInfo, EditCanvas, OverlayedInfoCanvas);
        }

        private void CreateEditHandler(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas)
        {
        }

        /// <summary>
        /// A selected view figure means edit mode: the view and sensitive canvases are hidden and
        /// the edit canvas is shown. Only the figure of the visible mode is recalculated.
        /// </summary>
        public void Recalculate()
        {
            if (!ViewResultBaseFigure.Selected)
            {
                ViewCanvas.Visibility = Visibility.Visible;
                SensitiveCanvas.Visibility = Visibility.Visible;
                EditCanvas.Visibility = Visibility.Hidden;

                if (ViewResultBaseFigure != null)
                {
                    ViewResultBaseFigure.Recalculate();
                }
            }
            else
            {
                ViewCanvas.Visibility = Visibility.Hidden;
                SensitiveCanvas.Visibility = Visibility.Hidden;
                EditCanvas.Visibility = Visibility.Visible;

                if (EditResultBaseFigure != null)
                {
                    EditResultBaseFigure.Recalculate();
                }
            }
        }

        /// <summary>
        /// The sensitive child canvas is detached from the given canvas only when a view figure
        /// exists; then each figure that is present is destroyed.
        /// </summary>
        public void Destroy(Canvas sensitiveCanvas)
        {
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

        /// <summary>
        /// Maps a value to a horizontal position measured from the wall. For wall X = 5,
        /// ValueToXFactor = 0.1 and value 20, the result is 5 + 0.1 × 20 = 7; the sign of factor ×
        /// value picks the side of the wall.
        /// </summary>
        public double GetXPOnView(double value)
        {
            return Wall.X.Value.Value + ViewInfo.ValueToXFactor * value;
        }

        #region Edit Handle

        /// <summary>
        /// Expects a ResultMoveSourceObject: for any other type the as cast gives null and the
        /// Handle call throws. Records the pointer x, converted by GeometryInfo.XStoXP, and the
        /// current DeltaX, then switches the handle to its drag brush.
        /// </summary>
        public bool MoveHandle_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            this.ResultMoveSourceObject = dragSourceObject as ResultMoveSourceObject;
            this.EditStartMouseXP = GeometryInfo.XStoXP(e.GetPosition(EditCanvas).X);
            this.EditStartValueMoveXP = ViewInfo.DeltaX;

            this.ResultMoveSourceObject.Handle.SetDragBrush();

            return true;
        }

        /// <summary>
        /// Accepts every drag-over and drop without changing anything; the same holds for the scale
        /// handle below.
        /// </summary>
        public bool MoveHandle_DragOver(object sender, DragEventArgs e)
        {
            return true;
        }

        public bool MoveHandle_Drop(object sender, DragEventArgs e)
        {
            return true;
        }

        /// <summary>
        /// Needs a prior MoveHandle_StartDragInit, which sets the source object whose brush is
        /// reset here.
        /// </summary>
        public bool MoveHandle_DragAndDropFinished()
        {
            this.ResultMoveSourceObject.Handle.SetNormalBrush();

            return true;
        }

        /// <summary>
        /// Works like the move start, but expects a ResultScaleSourceObject and stores the current
        /// ValueToXFactor.
        /// </summary>
        public bool ScaleHandle_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            this.ResultScaleSourceObject = dragSourceObject as ResultScaleSourceObject;

            this.EditStartMouseXP = GeometryInfo.XStoXP(e.GetPosition(EditCanvas).X);
            this.EditStartValueScaleXP = ViewInfo.ValueToXFactor;

            this.ResultScaleSourceObject.Handle.SetDragBrush();
            return true;
        }

        public bool ScaleHandle_DragOver(object sender, DragEventArgs e)
        {
            return true;
        }

        public bool ScaleHandle_Drop(object sender, DragEventArgs e)
        {
            return true;
        }

        public bool ScaleHandle_DragAndDropFinished()
        {
            this.ResultScaleSourceObject.Handle.SetNormalBrush();
            return true;
        }

        #endregion
    }
}
