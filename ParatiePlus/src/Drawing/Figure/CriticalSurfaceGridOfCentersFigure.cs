/*
 * Draws the grid of candidate circle centres used in a slope-stability analysis: a dotted
 * rectangle around the four corner points A–D of the transfer object, with evenly spaced dotted
 * vertical and horizontal lines inside it. The constructor creates one rectangle and then two
 * equal batches of lines from GridDensity, in that order. Recalculate later places the rectangle
 * at the bounding box of the points and relies on that order, treating the first half of the lines
 * as vertical and the second half as horizontal. Hovering shows a tooltip that is given the
 * current transfer object, and clicks, unselect and double clicks behave as for the circle figure.
 * An invisible rectangle acts as a wider hover target along the border.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatiePlus.UI.View;
using ParatiePlusModel.Model;
using log4net;
using Shape = System.Windows.Shapes.Shape;
using Rectangle = System.Windows.Shapes.Rectangle;
using Line = System.Windows.Shapes.Line;
using Ellipse = System.Windows.Shapes.Ellipse;
using System.Linq.Expressions;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.TransferObject;

namespace ParatiePlus.Drawing.Figure
{
    public class CriticalSurfaceGridOfCentersFigure : BaseFigure, IBoundaryCondition
    {

        private static readonly ILog Logger = LogManager.GetLogger(typeof(CriticalSurfaceGridOfCentersFigure));

        #region Constructors

        public CriticalSurfaceGridOfCentersFigure() { }

        /// <summary>
        /// The model is kept in SlopeStabilityAnalysisPropertyTO, not in ModelObject, and
        /// Recalculate reads it from there.
        /// </summary>
        public CriticalSurfaceGridOfCentersFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas,
        Canvas overlayedInfoCanvas, SlopeStabilityGridOfCentersConditionsDO drawingObject, SlopeStabilityAnalysisPropertyTO slopeStabilityAnalysisPropertyTO) : this()
        {
            this.SlopeStabilityAnalysisPropertyTO = slopeStabilityAnalysisPropertyTO;
            this.GeometryInfo = geometryInfo;
            this.Canvas = canvas;
            this.SensitiveCanvas = sensitiveCanvas;
            this.OverlayedInfoCanvas = overlayedInfoCanvas;
            this.DrawingObject = drawingObject;

            // The border has to be ShapeList[0], because Recalculate handles index 0 as a
            // Rectangle and all later indices as Lines.
            Shape gridBorder = new Rectangle();

            this.MouseEventShape = new Rectangle();
            this.MouseEventShape.Stroke = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0));
            // A fully transparent stroke as thick as the mouse-over setting widens the hover area
            // around the border without being visible.
            this.MouseEventShape.StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;

            this.StrokeBrush = new SolidColorBrush(Colors.DarkGray);
            this.StrokeThicknessOriginal = 2;
            this.Brush = new SolidColorBrush(Colors.Transparent);

            this.ShapeList = new List<Shape>();
            this.ShapeList.Add(gridBorder);

            // GridDensity counts the grid positions along each axis including both edges, and the
            // border draws the edges, so density - 2 interior lines are made per direction;
            // density 5 gives 3 vertical and 3 horizontal lines (ShapeList count 7), and density 2
            // or less gives none.
            for (int i = 1; i < slopeStabilityAnalysisPropertyTO.GridDensity.Value.Value - 1; i++)
            {
                Shape vLine = new Line();
                vLine.StrokeThickness = 1;
                this.ShapeList.Add(vLine);
            }

            for (int i = 1; i < slopeStabilityAnalysisPropertyTO.GridDensity.Value.Value - 1; i++)
            {
                Shape hLine = new Line();
                hLine.StrokeThickness = 1;
                this.ShapeList.Add(hLine);
            }

            // Both branches assign the same dotted pattern, so the border and the lines look
            // alike.
            foreach (Shape shape in this.ShapeList)
            {
                if (shape == this.ShapeList[0])
                    shape.StrokeDashArray = new DoubleCollection { 1.0, 1.0, 1.0, 1.0 };
                else
                    shape.StrokeDashArray = new DoubleCollection { 1.0, 1.0, 1.0, 1.0 };
            }

            // The shapes receive their positions on the first Recalculate, not here.
            this.AddShapeListToCanvas();
            this.RepaintWithBrushes();
            this.EnableMouseEventHandler();
        }
        #endregion

        #region Properties
        public SlopeStabilityGridOfCentersConditionsDO DrawingObject { get; set; }

        public SlopeStabilityAnalysisPropertyTO SlopeStabilityAnalysisPropertyTO {get; set;}

        public Canvas OverlayedInfoCanvas { get; set; }

        public SlopeStabilityAnalysisGridOfCentersToolTip Tooltip { get; set; }

        #endregion

        #region Mouse handlers

        /// <summary>
        /// Hovering shows the tooltip and then redraws the grid from the current transfer object
        /// values.
        /// </summary>
        protected override void MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            base.MouseEnter(sender, e);
            ShowTooltip();
            Recalculate();
        }

        protected override void MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            base.MouseLeave(sender, e);
            HideTooltip();
            Recalculate();
        }

        protected override void SingleClick()
        {
            base.SingleClick();
            if (this.DrawingObject != null)
                this.DrawingObject.Recalculate();
        }

        protected override void Unselect()
        {
            base.Unselect();
            if (this.DrawingObject != null)
                this.DrawingObject.Recalculate();
        }

        /// <summary>
        /// The property dialog is modal; it is destroyed once ShowDialog returns.
        /// </summary>
        protected override void DoubleClick()
        {
            SlopeStabilityAnalysisPropertyView view = new SlopeStabilityAnalysisPropertyView(null);
            view.ShowDialog();
            view.Destroy();
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Uses the bounding box of points A–D, so the corners may come in any order; the top-left
        /// screen corner uses min X and max Z because a higher Z is placed at a smaller screen Y.
        /// </summary>
        public override void Recalculate()
        {
            double minX1X2 = Math.Min(SlopeStabilityAnalysisPropertyTO.PointA.X.Value.Value, SlopeStabilityAnalysisPropertyTO.PointB.X.Value.Value);
            double minX3X4 = Math.Min(SlopeStabilityAnalysisPropertyTO.PointC.X.Value.Value, SlopeStabilityAnalysisPropertyTO.PointD.X.Value.Value);
            double minX1X2X3X4 = Math.Min(minX1X2, minX3X4);
            double maxX1X2 = Math.Max(SlopeStabilityAnalysisPropertyTO.PointA.X.Value.Value, SlopeStabilityAnalysisPropertyTO.PointB.X.Value.Value);
            double maxX3X4 = Math.Max(SlopeStabilityAnalysisPropertyTO.PointC.X.Value.Value, SlopeStabilityAnalysisPropertyTO.PointD.X.Value.Value);
            double maxX1X2X3X4 = Math.Max(maxX1X2, maxX3X4);

            double minZ1Z2 = Math.Min(SlopeStabilityAnalysisPropertyTO.PointA.Z.Value.Value, SlopeStabilityAnalysisPropertyTO.PointB.Z.Value.Value);
            double minZ3Z4 = Math.Min(SlopeStabilityAnalysisPropertyTO.PointC.Z.Value.Value, SlopeStabilityAnalysisPropertyTO.PointD.Z.Value.Value);
            double minZ1Z2Z3Z4 = Math.Min(minZ1Z2, minZ3Z4);
            double maxZ1Z2 = Math.Max(SlopeStabilityAnalysisPropertyTO.PointA.Z.Value.Value, SlopeStabilityAnalysisPropertyTO.PointB.Z.Value.Value);
            double maxZ3Z4 = Math.Max(SlopeStabilityAnalysisPropertyTO.PointC.Z.Value.Value, SlopeStabilityAnalysisPropertyTO.PointD.Z.Value.Value);
            double maxZ1Z2Z3Z4 = Math.Max(maxZ1Z2, maxZ3Z4);

            Canvas.SetLeft((this.ShapeList[0] as Rectangle), GeometryInfo.XPtoXS(minX1X2X3X4));
            Canvas.SetTop((this.ShapeList[0] as Rectangle), GeometryInfo.ZPtoYS(maxZ1Z2Z3Z4));
            (this.ShapeList[0] as Rectangle).Width = Math.Abs(GeometryInfo.XPtoXS((maxX1X2X3X4)) - GeometryInfo.XPtoXS(minX1X2X3X4));
            (this.ShapeList[0] as Rectangle).Height = Math.Abs(GeometryInfo.ZPtoYS(maxZ1Z2Z3Z4) - GeometryInfo.ZPtoYS(minZ1Z2Z3Z4));

            double lineX = minX1X2X3X4;
            double lineY = minZ1Z2Z3Z4;
            // The span is divided by density - 1 gaps; e.g. X from 0 to 8 with density 5 gives an
            // interval of 2 and vertical lines at 2, 4 and 6. The line count was fixed in the
            // constructor, while the interval uses the current GridDensity.
            double intervalX = Math.Abs(maxX1X2X3X4 - minX1X2X3X4) / (this.SlopeStabilityAnalysisPropertyTO.GridDensity.Value.Value - 1);
            double intervalY = Math.Abs(maxZ1Z2Z3Z4 - minZ1Z2Z3Z4) / (this.SlopeStabilityAnalysisPropertyTO.GridDensity.Value.Value - 1);
            for (int i = 1; i < this.ShapeList.Count; i++)
            {
                // With count 7, (7-1)/2 = 3, so indices 1–3 are vertical lines and 4–6 are
                // horizontal; this split holds only while ShapeList contains equally many lines of
                // each kind.
                if (i <= (this.ShapeList.Count - 1) / 2)
                {
                    lineX = minX1X2X3X4 + i * intervalX;
                    (this.ShapeList[i] as Line).X1 = GeometryInfo.XPtoXS(lineX);
                    (this.ShapeList[i] as Line).X2 = GeometryInfo.XPtoXS(lineX);
                    (this.ShapeList[i] as Line).Y1 = GeometryInfo.ZPtoYS(minZ1Z2Z3Z4);
                    (this.ShapeList[i] as Line).Y2 = GeometryInfo.ZPtoYS(maxZ1Z2Z3Z4);
                }
                else
                {
                    // Renumbers the horizontal lines from 1, so index 4 with count 7 gives deltaI
                    // 1 and the first line above the bottom edge.
                    double deltaI = i - (this.ShapeList.Count - 1) / 2;
                    lineY = minZ1Z2Z3Z4 + deltaI * intervalY;
                    (this.ShapeList[i] as Line).X1 = GeometryInfo.XPtoXS(minX1X2X3X4);
                    (this.ShapeList[i] as Line).X2 = GeometryInfo.XPtoXS(maxX1X2X3X4);
                    (this.ShapeList[i] as Line).Y1 = GeometryInfo.ZPtoYS(lineY);
                    (this.ShapeList[i] as Line).Y2 = GeometryInfo.ZPtoYS(lineY);
                }
            }

            // The hit rectangle is kept the same size and position as the visible border.
            Canvas.SetLeft((this.MouseEventShape as Rectangle), GeometryInfo.XPtoXS(minX1X2X3X4));
            Canvas.SetTop((this.MouseEventShape as Rectangle), GeometryInfo.ZPtoYS(maxZ1Z2Z3Z4));
            (this.MouseEventShape as Rectangle).Width = Math.Abs(GeometryInfo.XPtoXS((maxX1X2X3X4)) - GeometryInfo.XPtoXS(minX1X2X3X4));
            (this.MouseEventShape as Rectangle).Height = Math.Abs(GeometryInfo.ZPtoYS(maxZ1Z2Z3Z4) - GeometryInfo.ZPtoYS(minZ1Z2Z3Z4));
        }

        #endregion

        #region Private methods

        private void ShowTooltip()
        {
            if (this.Tooltip == null)
                this.CreateToolTip();
            // The tooltip gets the current transfer object on every hover, so it shows the latest
            // values.
            this.Tooltip.SlopeStabilityAnalysisPropertyTO = this.SlopeStabilityAnalysisPropertyTO;

            this.Tooltip.Visibility = Visibility.Visible;
            Point p = Mouse.GetPosition(this.Canvas);
            Canvas.SetLeft(this.Tooltip, p.X);
            Canvas.SetTop(this.Tooltip, p.Y);
        }

        private void HideTooltip()
        {
            this.Tooltip.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// The original transfer object is set only once, when the tooltip is first created, and
        /// the tooltip is placed on the overlay canvas rather than on the drawing canvas.
        /// </summary>
        private void CreateToolTip()
        {
            this.Tooltip = new SlopeStabilityAnalysisGridOfCentersToolTip();
            this.Tooltip.OriginalSlopeStabilityAnalysisPropertyTO = this.SlopeStabilityAnalysisPropertyTO;
            this.OverlayedInfoCanvas.Children.Add(this.Tooltip);
        }
        #endregion
    }
}
