/*
 * Draws one seepage boundary-condition point as a small circle, with an invisible thick stub line
 * over it as the hover and click target, and shows a pressure tooltip on an overlay canvas while
 * hovered. The constructor builds both shapes, adds them to the canvases and hooks the mouse
 * handlers. Recalculate centres the circle on the point's screen position and places the stub
 * there. Selection changes ask the owning BoundaryConditionsDO to recalculate, and the tooltip is
 * built on first hover, only when the point has a total or excess pressure.
 */
using log4net;
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Shapes;

using Point = System.Windows.Point;
using ParatiePlus.Drawing.Util;


namespace ParatiePlus.Drawing.Figure
{
    public class BoundaryConditionPointFigure : BaseFigure, IBoundaryCondition
    {
        private static readonly ILog logger = log4net.LogManager.GetLogger(typeof(BoundaryConditionPointFigure));

        // I Figure conoscono il DrawingObject di appartenenza e non viceversa.
        public BoundaryConditionsDO DrawingObject;

        // I Figure sono la rappresentazione visiva della loro dimensione reale
        public SeepagePoint Point;

        // tooltip
        public Canvas OverlayedInfoCanvas;
        public BoundaryConditionToolTip Tooltip;

        #region Constructor

        public BoundaryConditionPointFigure()
        {
        }

        public BoundaryConditionPointFigure(
            GeometryInfo geometryInfo,
            Canvas canvas,
            Canvas sensitiveCanvas,
            Canvas overlayedInfoCanvas,
            BoundaryConditionsDO drawingObject,
            SeepagePoint point)
            : this()
        {
            // I Figure non hanno un modello dietro di se.
            ModelObject = null;

            GeometryInfo = geometryInfo;
            Canvas = canvas;
            SensitiveCanvas = sensitiveCanvas;
            OverlayedInfoCanvas = overlayedInfoCanvas;

            DrawingObject = drawingObject;

            // Riferimento al punto di seepage
            Point = point;


            #region Shape

            Shape shape = new Ellipse();
            // An 8 by 8 circle; Recalculate subtracts half of these sizes to centre it.
            shape.Width = shape.Height = 8;
            StrokeBrush = new SolidColorBrush(Colors.Blue);
            StrokeThicknessOriginal = 2;
            Brush = new SolidColorBrush(Colors.LightBlue);

            #endregion // Shape

            #region Mouse Over handler shape

            MouseEventShape = new Line();
            MouseEventShape.Stroke = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0));
            // The hit line is only about 2 units long, so its thickness, the circle width plus
            // MouseOverThickness, sets the reactive area; alpha 0 hides it while its non-null
            // brush keeps it hit-testable.
            MouseEventShape.StrokeThickness = shape.Width + ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;

            #endregion // Mouse Over handler shape

            // The circle is ShapeList[0], which Recalculate casts to Ellipse.
            ShapeList = new List<Shape>() { shape };
            AddShapeListToCanvas();
            RepaintWithBrushes();
            EnableMouseEventHandler();
        }

        #endregion // Constructor



        #region Override Base Figure

        protected override void MouseEnter(object sender, MouseEventArgs e)
        {
            base.MouseEnter(sender, e);
            ShowTooltip();
        }

        protected override void MouseLeave(object sender, MouseEventArgs e)
        {
            base.MouseLeave(sender, e);
            HideTooltip();
        }



        protected override void SingleClick()
        {
            // After the base click handling, the owning drawing object is recalculated to show the
            // new selection; Unselect does the same on deselection.
            base.SingleClick();
            if (DrawingObject != null)
            {
                DrawingObject.Recalculate();
            }
        }
        protected override void Unselect()
        {
            base.Unselect();
            if (DrawingObject != null)
            {
                DrawingObject.Recalculate();
            }
        }
        protected override void DoubleClick()
        {
        }

        public override void Recalculate()
        {
            Point p = GeometryInfo.PointXZPtoPointS(Point);

            // Example: a point mapped to screen (100, 50) puts the 8-unit circle's top-left at
            // (96, 46), and the hit line runs from (99, 49) to (101, 51).
            Canvas.SetLeft((ShapeList[0] as Ellipse), p.X - (ShapeList[0] as Ellipse).Width / 2);
            Canvas.SetTop((ShapeList[0] as Ellipse), p.Y - (ShapeList[0] as Ellipse).Height / 2);

            (MouseEventShape as Line).X1 = p.X - 1;
            (MouseEventShape as Line).X2 = p.X + 1;
            (MouseEventShape as Line).Y1 = p.Y - 1;
            (MouseEventShape as Line).Y2 = p.Y + 1;
        }

        #endregion // Override Base Figure

        private void ShowTooltip()
        {
            if (Tooltip == null)
            {
                // Creation is retried on each hover while the point has neither pressure.
                CreateToolTip();
            }

            if (Tooltip == null)
            {
                return;
            }
            Tooltip.Visibility = Visibility.Visible;
            // Placed at the mouse position relative to Canvas when the mouse enters; later
            // movement does not move it.
            var mousePos = System.Windows.Input.Mouse.GetPosition(Canvas);
            Canvas.SetLeft(Tooltip, mousePos.X);
            Canvas.SetTop(Tooltip, mousePos.Y);
        }

        private void HideTooltip()
        {
            if (Tooltip != null)
            {
                Tooltip.Visibility = Visibility.Hidden;
            }
        }

        private void CreateToolTip()
        {
            // Each pressure that is set contributes its Value; one that is null stays null, and
            // the tooltip is built only if at least one is present.
            double? externalP = null;
            double? excessP = null;
            if (Point.ExcessPressure != null)
            {
                excessP = Point.ExcessPressure.Value;
            }
            if (Point.TotalPressure != null)
            {
                externalP = Point.TotalPressure.Value;
            }

            if ((excessP != null) || (externalP != null))
            {
                Tooltip = new BoundaryConditionToolTip(externalP, excessP);

                OverlayedInfoCanvas.Children.Add(Tooltip);
                Tooltip.Visibility = Visibility.Hidden;
            }
        }
    }
}
