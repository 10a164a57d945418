/*
 * Draws a viewport rectangle on a WPF canvas and labels it with the total flow through that
 * rectangle, taken from the seepage output of the figure's stage. The constructor builds one
 * visible Rectangle, a second Rectangle used only for mouse events, and a white-backed Label, then
 * registers the shapes and mouse handlers. Recalculate reads ModelObject as a ViewPort and places
 * all three elements in screen coordinates. Clicking and unselecting refresh the drawing object,
 * entering and leaving with the mouse refresh this figure, and double-clicking does nothing.
 */
using CommunityToolkit.Mvvm.DependencyInjection;
using log4net;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatiePlus.UI.View;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;
using seep;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Point = System.Windows.Point;

namespace ParatiePlus.Drawing.Figure
{
    public class FluxViewPortFigure : BaseFigure
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(FluxViewPortFigure));
        public FluxViewPortDO DrawingObject;
        public Stage Stage;
        public Label FluxText;
        public FluxViewPortFigure() : base()
        {
        }

        public FluxViewPortFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas, FluxViewPortDO drawingObject, Stage stage, TransferObject.ViewPortTO fluxViewPort) : this()
        {
            ModelObject = fluxViewPort;
            GeometryInfo = geometryInfo;
            Canvas = canvas;
            SensitiveCanvas = sensitiveCanvas;
            DrawingObject = drawingObject;
            Stage = stage;
            // The rectangle gets no size or position here; Recalculate sets them from the viewport
            // bounds.
            Shape shape = new Rectangle();
            StrokeBrush = new SolidColorBrush(Colors.Blue);
            StrokeThicknessOriginal = 2;
            // An alpha of 128 gives a half-transparent fill, so whatever lies under the viewport
            // stays visible.
            Brush = new SolidColorBrush(Color.FromArgb(128, 128, 128, 255));
            // The stroke has alpha 0, so this shape is invisible, but its stroke thickness from
            // the view settings still gives it an area that can catch the mouse.
            MouseEventShape = new Rectangle()
            {
                Stroke = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0)),
                StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness
            };
            // ShapeList has to be filled before AddShapeListToCanvas and RepaintWithBrushes run,
            // because both work on the shapes in it.
            ShapeList = new List<Shape>();
            ShapeList.Add(shape);
            AddShapeListToCanvas();
            RepaintWithBrushes();
            EnableMouseEventHandler();
            // The label goes on Canvas, not SensitiveCanvas, and stays empty until Recalculate
            // finds a seepage output.
            FluxText = new Label();
            FontManager.ApplyFontForFluxViewPort(FluxText);
            FluxText.Background = Brushes.White;
            Canvas.Children.Add(FluxText);
        }

        protected override void SingleClick()
        {
            base.SingleClick();
            DrawingObject?.Recalculate();
        }

        protected override void Unselect()
        {
            base.Unselect();
            DrawingObject?.Recalculate();
        }

        protected override void DoubleClick()
        {
            return;
        }

        protected override void MouseEnter(object sender, MouseEventArgs e)
        {
            base.MouseEnter(sender, e);
            Recalculate();
        }

        protected override void MouseLeave(object sender, MouseEventArgs e)
        {
            base.MouseLeave(sender, e);
            Recalculate();
        }

        public override void Recalculate()
        {
            var viewPort = ModelObject as ParatiePlusModel.Model.ModelObject.ViewPort;
            // Width and height are physical lengths, so a reversed min/max pair gives a negative
            // value.
            var width = viewPort.MaxPoint.X.Value.Value - viewPort.MinPoint.X.Value.Value;
            var height = viewPort.MaxPoint.Z.Value.Value - viewPort.MinPoint.Z.Value.Value;
            // The corner at minimum X and maximum Z becomes the screen top-left of the rectangle,
            // the mouse shape and the label.
            PointXZ pointXZ = new(viewPort.MinPoint.X.Value.Value, viewPort.MaxPoint.Z.Value.Value);
            // XPtoXS applied to the width converts a length, not a point, so subtracting the
            // screen origin POXS leaves only the scaled size; if the mapping is linear, POXS 50
            // and scale 10 turn a width of 4 into 90 - 50 = 40 pixels. Math.Abs keeps the height
            // positive whichever way the Z axis maps onto screen Y.
            Canvas.SetLeft(ShapeList[0], GeometryInfo.XPtoXS(pointXZ.X.Value.Value));
            Canvas.SetTop(ShapeList[0], GeometryInfo.ZPtoYS(pointXZ.Z.Value.Value));
            (ShapeList[0] as Rectangle).Width = GeometryInfo.XPtoXS(width) - GeometryInfo.POXS;
            (ShapeList[0] as Rectangle).Height = Math.Abs(GeometryInfo.POZS - GeometryInfo.ZPtoYS(height));
            // The mouse shape uses the same placement and size as the visible rectangle, so hit
            // testing matches what is drawn.
            Canvas.SetLeft(MouseEventShape, GeometryInfo.XPtoXS(pointXZ.X.Value.Value));
            Canvas.SetTop(MouseEventShape, GeometryInfo.ZPtoYS(pointXZ.Z.Value.Value));
            (MouseEventShape as Rectangle).Width = GeometryInfo.XPtoXS(width) - GeometryInfo.POXS;
            (MouseEventShape as Rectangle).Height = Math.Abs(GeometryInfo.POZS - GeometryInfo.ZPtoYS(height));

            // With no output for the stage, the label keeps its previous text and position.
            Output out1 = ServiceLocator.FiltrationService.GetSeepOutput(Stage);
            if (out1 != null)
            {
                // The flow is integrated over the viewport's current physical bounds, so the
                // number changes whenever the rectangle moves or is resized.
                double flow = out1.getTotalFlow(viewPort.MinPoint.X.Value.Value, viewPort.MaxPoint.X.Value.Value, viewPort.MinPoint.Z.Value.Value, viewPort.MaxPoint.Z.Value.Value);
                String perUM = UomSystem.GetUomLabel(PhysicalTypeEnum.FLOW, ParatiePlusModel.Model.Environment.CurrentUomSystem);
                FluxText.Content = "Q = " + NumericUtils.PrintFormat(flow) + " " + perUM;
                FluxText.MinWidth = 30;
                FluxText.MaxWidth = 400;
                FluxText.MinHeight = 30;
                // If the label has never been laid out, ActualWidth is still 0 after UpdateLayout.
                // An unconstrained Measure and an Arrange at the desired size are then forced so
                // that ActualHeight holds a real value.
                FluxText.UpdateLayout();
                double actualHeight;
                if (FluxText.ActualWidth == 0)
                {
                    FluxText.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                    var desiredRect = new Rect(FluxText.DesiredSize);
                    FluxText.Arrange(desiredRect);
                }
                actualHeight = FluxText.ActualHeight;
                Canvas.SetLeft(FluxText, GeometryInfo.XPtoXS(pointXZ.X.Value.Value));
                // Subtracting the label height places the label's bottom edge on the rectangle's
                // top edge, so the text sits just above the viewport.
                Canvas.SetTop(FluxText, GeometryInfo.ZPtoYS(pointXZ.Z.Value.Value)-actualHeight);
            }
        }

        /// <summary>
        /// The result is in screen units relative to Canvas. ConvertToXZ turns such a point back
        /// into physical X/Z.
        /// </summary>
        public Point GetMouseXY()
        {
            return Mouse.GetPosition(Canvas);
        }

        public PointXZ ConvertToXZ(Point point)
        {
            return GeometryInfo.PointStoPointXZP(point);
        }
    }
}
