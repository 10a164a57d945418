/*
 * Draws one interval of the slope stability analysis, left or right, as a hatched rectangle
 * spanning the interval's X range and the stage parent's full Z range, with a transparent
 * rectangle of the same bounds over it for mouse events. Recalculate reads start and end X from
 * the analysis property object on every call, so edits to that object appear on the next
 * recalculation. Hovering shows a tooltip at the mouse and leaving hides it, selection changes
 * make the drawing object recalculate, and a double click opens the analysis property dialog. Left
 * intervals are hatched blue and right ones green, with opposite diagonals.
 */
using log4net;
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatiePlus.UI.View;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlus.TransferObject;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.Figure
{
    //figura che rappresenta un intervallo della verifica di stabilità del pendio
    public class SlopeIntervalFigure : BaseFigure, IBoundaryCondition
    {
        #region Property
        public SlopeStabilityIntervalsConditionsDO DrawingObject { get; set; }
        public Stage Stage { get; set; }
        public Canvas OverlayedInfoCanvas { get; set; }
        public BoundaryConditionToolTip Tooltip { get; set; }

        /// <summary>
        /// Chooses which X pair Recalculate reads and the colour and diagonal of the hatch; it must
        /// be set before CreateBrushForFigure runs.
        /// </summary>
        public bool IsLeft {  get; set; }

        public SlopeStabilityAnalysisPropertyTO SlopeStabilityAnalysisPropertyTO { get; set; }

        /// <summary>
        /// Z bounds are read from stage.Parent once at construction and are not reread by
        /// Recalculate.
        /// </summary>
        public PhysicalLength Zmin { get; set; }
        public PhysicalLength Zmax { get; set; }
        #endregion

        #region Constructor
        public SlopeIntervalFigure() : base() { }

        public SlopeIntervalFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas, Canvas overlayedInfoCanvas, SlopeStabilityIntervalsConditionsDO drawingObject, SlopeStabilityAnalysisPropertyTO slopeStabilityAnalysisPropertyTO, Stage stage, bool isLeft) : this()
        {
            // No model object; the figure draws analysis settings, and DoubleClick does not look
            // anything up by id.
            ModelObject = null;
            GeometryInfo = geometryInfo;
            Canvas = canvas;
            SensitiveCanvas = sensitiveCanvas;
            OverlayedInfoCanvas = overlayedInfoCanvas;

            DrawingObject = drawingObject;

            SlopeStabilityAnalysisPropertyTO = slopeStabilityAnalysisPropertyTO;

            Stage = stage;

            Zmin = stage.Parent.ZMin;
            Zmax = stage.Parent.ZMax;

            IsLeft = isLeft;

            Shape boundaryConditionShape = new Rectangle();

            StrokeBrush = new SolidColorBrush(Colors.Blue);
            StrokeThicknessOriginal = 1;
            // IsLeft is already set above, as the brush built here depends on it.
            Brush = CreateBrushForFigure();

            //Mouse over figure
            MouseEventShape = new Rectangle();

            // Alpha 0 keeps the hit rectangle's outline invisible while it still takes part in hit
            // testing.
            MouseEventShape.Stroke = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0));
            MouseEventShape.StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;

            ShapeList = new List<Shape>();

            ShapeList.Add(boundaryConditionShape);

            AddShapeListToCanvas();

            // Shapes have no position or size until the first Recalculate.
            RepaintWithBrushes();

            EnableMouseEventHandler();
        }
        #endregion

        #region Method

        protected override void MouseEnter(object sender, MouseEventArgs e)
        {
            base.MouseEnter(sender, e);

            // Recalculate runs on both enter and leave, re-placing both rectangles from the
            // current interval values.
            ShowTooltip();

            Recalculate();
        }
        protected override void MouseLeave(object sender, MouseEventArgs e)
        {
            base.MouseLeave(sender, e);

            HideTooltip();

            Recalculate();
        }
        protected override void SingleClick()
        {
            base.SingleClick();

            if(DrawingObject != null)
                DrawingObject.Recalculate();
        }
        protected override void Unselect()
        {
            base.Unselect();

            if(DrawingObject != null)
                DrawingObject.Recalculate();
        }
        protected override void DoubleClick()
        {
            // The dialog is opened with null and destroyed once ShowDialog returns after it
            // closes.
            SlopeStabilityAnalysisPropertyView view = new SlopeStabilityAnalysisPropertyView(null);

            view.ShowDialog();

            view.Destroy();
        }
        public override void Recalculate()
        {
            if (IsLeft)
            {
                // Width is end minus start in screen X, and height uses Math.Abs so it comes out
                // positive whichever way ZPtoYS orients Z. Example: if XPtoXS maps start to 100
                // and end to 160, the rectangle sits at left 100 and is 60 wide.
                Canvas.SetLeft(ShapeList[0], GeometryInfo.XPtoXS(SlopeStabilityAnalysisPropertyTO.XStartIntervalLeft.Value.Value));

                Canvas.SetTop(ShapeList[0], GeometryInfo.ZPtoYS(Zmax.Value.Value));

                (ShapeList[0] as Rectangle).Width = GeometryInfo.XPtoXS(SlopeStabilityAnalysisPropertyTO.XEndIntervalLeft.Value.Value) - GeometryInfo.XPtoXS(SlopeStabilityAnalysisPropertyTO.XStartIntervalLeft.Value.Value);
                (ShapeList[0] as Rectangle).Height = Math.Abs(GeometryInfo.ZPtoYS(Zmax.Value.Value) - GeometryInfo.ZPtoYS(Zmin.Value.Value));

                // The hit rectangle gets exactly the same placement and size as the visible one.
                Canvas.SetLeft(MouseEventShape, GeometryInfo.XPtoXS(SlopeStabilityAnalysisPropertyTO.XStartIntervalLeft.Value.Value));
                Canvas.SetTop(MouseEventShape, GeometryInfo.ZPtoYS(Zmax.Value.Value));

                (MouseEventShape as Rectangle).Width = GeometryInfo.XPtoXS(SlopeStabilityAnalysisPropertyTO.XEndIntervalLeft.Value.Value) - GeometryInfo.XPtoXS(SlopeStabilityAnalysisPropertyTO.XStartIntervalLeft.Value.Value);
                (MouseEventShape as Rectangle).Height = Math.Abs(GeometryInfo.ZPtoYS(Zmax.Value.Value) - GeometryInfo.ZPtoYS(Zmin.Value.Value));
            }
            else
            {

                // Same layout as the left case, using the right interval's start and end X.
                Canvas.SetLeft(ShapeList[0], GeometryInfo.XPtoXS(SlopeStabilityAnalysisPropertyTO.XStartIntervalRight.Value.Value));

                Canvas.SetTop(ShapeList[0], GeometryInfo.ZPtoYS(Zmax.Value.Value));

                (ShapeList[0] as Rectangle).Width = GeometryInfo.XPtoXS(SlopeStabilityAnalysisPropertyTO.XEndIntervalRight.Value.Value) - GeometryInfo.XPtoXS(SlopeStabilityAnalysisPropertyTO.XStartIntervalRight.Value.Value);
                (ShapeList[0] as Rectangle).Height = Math.Abs(GeometryInfo.ZPtoYS(Zmax.Value.Value) - GeometryInfo.ZPtoYS(Zmin.Value.Value));

                Canvas.SetLeft(MouseEventShape, GeometryInfo.XPtoXS(SlopeStabilityAnalysisPropertyTO.XStartIntervalRight.Value.Value));
                Canvas.SetTop(MouseEventShape, GeometryInfo.ZPtoYS(Zmax.Value.Value));

                (MouseEventShape as Rectangle).Width = GeometryInfo.XPtoXS(SlopeStabilityAnalysisPropertyTO.XEndIntervalRight.Value.Value) - GeometryInfo.XPtoXS(SlopeStabilityAnalysisPropertyTO.XStartIntervalRight.Value.Value);
                (MouseEventShape as Rectangle).Height = Math.Abs(GeometryInfo.ZPtoYS(Zmax.Value.Value) - GeometryInfo.ZPtoYS(Zmin.Value.Value));
            }
        }
        private void ShowTooltip()
        {
            // The tooltip is created lazily on the first hover.
            if (Tooltip == null)
                CreateToolTip();

            // Moved to the current mouse position on Canvas each time it is shown.
            Tooltip.Visibility = Visibility.Visible;

            Point mouseXY = Mouse.GetPosition(Canvas);

            Canvas.SetLeft(Tooltip, mouseXY.X);
            Canvas.SetTop(Tooltip, mouseXY.Y);
        }
        private void HideTooltip()
        {
            // Expects Tooltip to exist; it is created in ShowTooltip on mouse enter.
            Tooltip.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Screen width of a circle with the given model radius: maps model (0,0) and (radius,0) to
        /// screen and doubles the X gap. Example: screen X of 50 and 80 gives 60.
        /// </summary>
        private double GetHorizontalDiameter(double radius)
        {
            Point centerPointS = GeometryInfo.PointXZPtoPointS(new PointXZ(0, 0));
            Point radiusPointS = GeometryInfo.PointXZPtoPointS(new PointXZ(radius, 0));

            double diameterPointS = (radiusPointS.X - centerPointS.X) * 2;

            return diameterPointS;
        }
        /// <summary>
        /// Vertical counterpart: doubles the centre's screen Y minus the screen Y of (0, radius),
        /// which is positive when higher Z maps to smaller screen Y. Example: 200 and 170 give 60.
        /// </summary>
        private double GetVerticalDiameter(double radius)
        {
            Point centerPointS = GeometryInfo.PointXZPtoPointS(new PointXZ(0, 0));
            Point radiusPointS = GeometryInfo.PointXZPtoPointS(new PointXZ(0, radius));

            double diameterPointS = (centerPointS.Y - radiusPointS.Y) * 2;

            return diameterPointS;
        }
        private void CreateToolTip()
        {
            Tooltip = new BoundaryConditionToolTip(null, null);
        }
        public System.Windows.Media.DrawingBrush CreateBrushForFigure() 
        {
            // Each tile holds one diagonal in a 50 by 50 space: top-left to bottom-right for left
            // intervals, bottom-left to top-right for right ones.
            Geometry geometry = IsLeft ? new LineGeometry(new Point(0, 0), new Point(50, 50)) : new LineGeometry(new Point(0, 50), new Point(50, 0));
            DrawingGroup drawingGroup = new DrawingGroup();
            Color color = IsLeft ? Colors.Blue : Colors.Green;

            GeometryDrawing drawing = new GeometryDrawing(null, new Pen(new SolidColorBrush(color), 2.0), geometry);
            drawingGroup.Children.Add(drawing);

            DrawingBrush brush = new DrawingBrush();

            // An absolute 10 by 10 viewport, tiled, with Fill scaling the 50 by 50 drawing into
            // each tile, keeps the hatch spacing at 10 screen units whatever the rectangle's size.
            brush.Viewport = new Rect(0, 0, 10, 10);
            brush.ViewportUnits = BrushMappingMode.Absolute;
            brush.TileMode = TileMode.Tile;
            brush.Stretch = System.Windows.Media.Stretch.Fill;
            brush.Drawing = drawingGroup;

            return brush;
        }
        #endregion

        #region Log
        private static readonly ILog Logger = LogManager.GetLogger(typeof(SlopeIntervalFigure));

        #endregion
    }
}
