/*
 * Draws one seepage boundary-condition line as a dashed WPF line, with a wider invisible line over
 * it for hovering and clicking, and shows a pressure tooltip on an overlay canvas while hovered.
 * The constructor builds both lines, adds them to the canvases and hooks the mouse handlers.
 * Recalculate maps the line's end points to screen coordinates and copies them to both lines.
 * Selection changes ask the owning BoundaryConditionsDO to recalculate, and the tooltip is built
 * on first hover, only when the line has a total or excess pressure.
 */
using log4net;
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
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
    public class BoundaryConditionLineFigure : BaseFigure, IBoundaryCondition
    {
        private static readonly ILog logger = log4net.LogManager.GetLogger(typeof(BoundaryConditionLineFigure));

        // I Figure conoscono il DrawingObject di appartenenza e non viceversa.
        public BoundaryConditionsDO DrawingObject;

        // I Figure sono la rappresentazione visiva della loro dimensione reale
        public SeepageLine Line;

        // tooltip
        public Canvas OverlayedInfoCanvas;
        public BoundaryConditionToolTip Tooltip;

        #region Constructor

        public BoundaryConditionLineFigure()
        {
        }

        public BoundaryConditionLineFigure(
            GeometryInfo geometryInfo,
            Canvas canvas,
            Canvas sensitiveCanvas,
            Canvas overlayedInfoCanvas,
            BoundaryConditionsDO drawingObject,
            SeepageLine line)
            : this()
        {
            // I Figure non hanno un modello dietro di se.
            ModelObject = null;

            GeometryInfo = geometryInfo;
            Canvas = canvas;
            SensitiveCanvas = sensitiveCanvas;
            OverlayedInfoCanvas = overlayedInfoCanvas;

            DrawingObject = drawingObject;

            // Riferimento alla linea di seepage
            Line = line;


            #region Shape

            Shape shape = new Line();
            // Stroke colour encodes the excess pressure: brown when it is null, blue when it is
            // set.
            StrokeBrush = (line.ExcessPressure == null) ? new SolidColorBrush(Colors.Brown) : new SolidColorBrush(Colors.Blue);

            (shape as Line).StrokeDashArray = new DoubleCollection() { 4, 2, 2, 2 };
            StrokeThicknessOriginal = 3;
            Brush = new SolidColorBrush(Colors.Blue);

            #endregion // Shape

            #region Mouse Over handler shape

            MouseEventShape = new Line();
            // Alpha 0 makes the hit line invisible; since the brush is not null, WPF still
            // hit-tests its stroke, so MouseOverThickness sets how far from the drawn line the
            // mouse reacts.
            MouseEventShape.Stroke = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0));
            MouseEventShape.StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;

            #endregion // Mouse Over handler shape

            // The drawn line goes in as ShapeList[0], which Recalculate relies on.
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
            // After the base click handling, the owning drawing object is recalculated so its
            // figures reflect the new selection; Unselect does the same on deselection.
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
        /// <summary>
        /// Empty override, so a double click does nothing on this figure.
        /// </summary>
        protected override void DoubleClick()
        {
        }

        public override void Recalculate()
        {
            // Both end points go through GeometryInfo, so the figure follows the current scale and
            // offset; the hit line copies the drawn line's coordinates so the two stay aligned.
            Point startP = GeometryInfo.PointXZPtoPointS(Line.P1);
            Point endP = GeometryInfo.PointXZPtoPointS(Line.P2);

            (ShapeList[0] as Line).X1 = startP.X;
            (ShapeList[0] as Line).X2 = endP.X;
            (ShapeList[0] as Line).Y1 = startP.Y;
            (ShapeList[0] as Line).Y2 = endP.Y;

            (MouseEventShape as Line).Y1 = (ShapeList[0] as Line).Y1;
            (MouseEventShape as Line).Y2 = (ShapeList[0] as Line).Y2;
            (MouseEventShape as Line).X1 = (ShapeList[0] as Line).X1;
            (MouseEventShape as Line).X2 = (ShapeList[0] as Line).X2;
        }

        #endregion // Override Base Figure

        private void ShowTooltip()
        {
            if (Tooltip == null)
            {
                // Creation is retried on every hover while the line has no pressure values, and
                // the second null check then skips showing.
                CreateToolTip();
            }

            if (Tooltip == null)
            {
                return;
            }
            Tooltip.Visibility = Visibility.Visible;
            // The tooltip is placed at the mouse position measured relative to Canvas at the
            // moment the mouse enters; it does not follow later movement.
            var mousePos = System.Windows.Input.Mouse.GetPosition(Canvas);
            Canvas.SetLeft(Tooltip, mousePos.X);
            Canvas.SetTop(Tooltip, mousePos.Y);
        }

        private void HideTooltip()
        {
            if (Tooltip == null)
            {
                return;
            }
            Tooltip.Visibility = Visibility.Hidden;
        }

        private void CreateToolTip()
        {
            if ((Line.ExcessPressure != null) || (Line.TotalPressure != null))
            {
                Tooltip = new BoundaryConditionToolTip(Line.TotalPressure, Line.ExcessPressure);

                OverlayedInfoCanvas.Children.Add(Tooltip);
                Tooltip.Visibility = Visibility.Hidden;
            }
        }
    }
}
