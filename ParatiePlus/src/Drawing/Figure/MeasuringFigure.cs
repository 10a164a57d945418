/*
 * Draws a dimension annotation for a Measure on the canvas: a double-arrow line set off from two
 * physical points by the measure's height, two extension lines back to those points, and a label
 * with the measured length and unit. The constructor builds the shapes, the invisible hit-test
 * polyline and the label, and adds them to the canvas without positions. Recalculate computes
 * every coordinate from Measure and GeometryInfo, and the click and unselect handlers also ask the
 * drawing object to recalculate. Horizontal, vertical and inclined measures differ in offset
 * direction, measured value and rotation angle.
 */
using log4net;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.Figure
{
    public class MeasuringFigure : BaseFigure
    {
        /// <summary>
        /// Optional: when it is null, SingleClick and Unselect skip the recalculation call.
        /// </summary>
        public MeasuringDO DrawingObject;
        /// <summary>
        /// Supplies the two points, the height and the type. The same object is also stored as
        /// ModelObject.
        /// </summary>
        public Measure Measure;
        public Stage Stage;
        /// <summary>
        /// The label goes straight onto Canvas, not into ShapeList, so Recalculate positions and
        /// rotates it on its own.
        /// </summary>
        public Label Text;

        private static readonly ILog logger = LogManager.GetLogger(typeof(MeasuringFigure));

        public MeasuringFigure()
        {
        }

        public MeasuringFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas, MeasuringDO drawingObject, Measure measure, Stage stage, bool active) : this()
        {
            ModelObject = measure;
            GeometryInfo = geometryInfo;
            Canvas = canvas;
            SensitiveCanvas = sensitiveCanvas;
            DrawingObject = drawingObject;
            Measure = measure;
            Stage = stage;


                // Index 0 must stay the Polyline, and indexes 1 and 2 the Lines, because
                // Recalculate casts the ShapeList entries by index.
                var line1 = new Polyline { Stroke = StrokeBrush };
                Shape line2 = new Line();
                Shape line3 = new Line();

            StrokeBrush = new SolidColorBrush(Colors.MediumPurple);
            StrokeThicknessOriginal = 1.0;

                           
            MouseEventShape = new Polyline();
            // The alpha-0 stroke makes the hit-test shape invisible. With the mouse-over thickness
            // it still gives the pointer a wider target than the visible line.
            MouseEventShape.Stroke = new SolidColorBrush(Color.FromArgb(0,255,0,0));

            MouseEventShape.StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;

            Text = new Label();
            FontManager.ApplyFontForTieBackNormal(Text);

            ShapeList = new System.Collections.Generic.List<Shape>();
            ShapeList.Add(line1);
            ShapeList.Add(line2);
            ShapeList.Add(line3);
            
            AddShapeListToCanvas();

            Canvas.Children.Add(Text);

            Active = active;
            RepaintWithBrushes();
            EnableMouseEventHandler();
        }

        protected override void SingleClick()
        {
            // Base selection handling runs first, then the drawing object recalculates.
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

        /// <summary>
        /// Rebuilds all geometry from scratch, so it must run again whenever the measure's points,
        /// height or type change, or the physical-to-screen mapping changes.
        /// </summary>
        public override void Recalculate()
        {
            _ = Stage.Parent;
            PointXZ point1 = Measure.FirstPoint;
            PointXZ point2 = Measure.SecondPoint;
            Point point1S = GeometryInfo.PointXZPtoPointS(Measure.FirstPoint);
            Point point2S = GeometryInfo.PointXZPtoPointS(Measure.SecondPoint);
            PhysicalLength h = Measure.Height;
            PointXZ offset = null;
            PointXZ point1N = null;
            double measureLabel = 0;
            double angle = 0;
            PointXZ medianPoint = null; //punto medio
            PointXZ textPoint = null; //punto medio per label
            double crossLength;

            #region CALCOLO PUNTO FINALE
            // These are screen-space differences. Math.Sign returns 0 for zero, so deltas (4,-3)
            // or (0,3) give signDifferent true and (4,3) gives false. For inclined measures the
            // flag picks the side of the offset and the sign of the angle.
            var screenDeltaX = (point1S.X - point2S.X);
            var screenDeltaY = (point1S.Y - point2S.Y);
            var signDifferent = Math.Sign(screenDeltaX) != Math.Sign(screenDeltaY);

            if (Measure.MeasureType == MeasuringEnum.Horizontal)
            {
                // Horizontal: both ends are raised by Height in Z. For example, point1 (0,0),
                // point2 (5,0) and Height 2 give offset (0,2), point1N (5,2) and label 5.
                offset = new PointXZ(point1);
                offset.Z.Value = offset.Z.Value + Measure.Height.Value;
                point1N = new PointXZ(point2);
                point1N.Z.Value = offset.Z.Value;
                measureLabel = point2.X - point1.X;
            }
            else if (Measure.MeasureType == MeasuringEnum.Vertical)
            {
                // Vertical: both ends move left by Height in X. The angle of -90 turns the
                // polyline, which is drawn along screen X, so it runs upward. For example, (0,0),
                // (0,4) and Height 1 give offset (-1,0) and point1N (-1,4).
                offset = new PointXZ(point1);
                offset.X.Value = offset.X.Value - Measure.Height.Value;
                point1N = new PointXZ(point2);
                point1N.X.Value = offset.X.Value;
                measureLabel = point2.Z - point1.Z;
                angle = -90;
            }
            else // INCLINED
            {
                offset = new PointXZ(
                    point1.X - GeometryUtil.GetSinTheta(point1, point2) * Measure.Height,
                    point1.Z + GeometryUtil.GetCosTheta(point1, point2) * Measure.Height);
                point1N = new PointXZ(
                    point2.X - GeometryUtil.GetSinTheta(point1, point2) * Measure.Height,
                    point2.Z + GeometryUtil.GetCosTheta(point1, point2) * Measure.Height);

                angle = GeometryUtil.calcAlfa(point1, point2);
                // The ends shift by Height times the cosine and sine of the calcAlfa angle, which
                // Math.Cos and Math.Sin take as radians. signDifferent sets the direction of the
                // shift.
                offset = new PointXZ(
                    (point1.X - (signDifferent ? 1 : -1) * (Measure.Height * (signDifferent ? Math.Cos(angle) : Math.Cos(angle)))),
                    (point1.Z + (signDifferent ? 1 : -1) * (Measure.Height * (signDifferent ? Math.Sin(angle) : -Math.Sin(angle)))));
                point1N = new PointXZ(
                    (point2.X - (signDifferent ? 1 : -1) * (Measure.Height * (signDifferent ? Math.Cos(angle) : Math.Cos(angle)))),
                    (point2.Z + (signDifferent ? 1 : -1) * (Measure.Height * (signDifferent ? Math.Sin(angle) : -Math.Sin(angle)))));
                
                // The label here is the straight distance and is never negative. The angle becomes
                // the complement of calcAlfa in degrees for RotateTransform. For example, calcAlfa
                // of π/4 gives 45, which becomes -45 when signDifferent is true.
                measureLabel = GeometryUtil.dist2Punti(point1, point2);
                angle = ((Math.PI / 2 - GeometryUtil.calcAlfa(point1, point2)) * 180 / Math.PI);
                if (signDifferent)
                {
                    angle *= -1;
                }
            }
            #endregion

            #region SHAPE DEI MARKER PRIMA LINEA
            // textPoint is the midpoint of the dimension line, found as offset plus half the
            // vector to point1N. For example, offset (0,2) and point1N (5,2) give (2.5,2).
            PointXZ delta = point1N - offset;
            medianPoint = new PointXZ(delta.X / 2, delta.Z / 2);
            textPoint = offset + medianPoint;
            crossLength = 3.0;

                // This is the screen length of the dimension line along its own axis. Horizontal
                // and vertical lengths are signed (screen Y grows downward, hence point1S.Y -
                // point2S.Y), so a reversed pair draws toward negative x. The inclined length is a
                // vector length and is never negative.
                double lowerEnd = Measure.MeasureType == MeasuringEnum.Horizontal ? point2S.X - point1S.X : Measure.MeasureType == MeasuringEnum.Vertical ? point1S.Y - point2S.Y : Point.Subtract(point2S, point1S).Length;
                
                var polyline101 = new Polyline();

                // Path goes out and back through the origin for each arrow stroke, so one open
                // polyline draws both arrow heads and the line. With crossLength 3 each stroke is
                // 3 pixels along each axis.
                polyline101.Points.Add(new Point(0, 0));
                polyline101.Points.Add(new Point(crossLength, -crossLength));

                polyline101.Points.Add(new Point(0, 0));
                polyline101.Points.Add(new Point(crossLength, crossLength));

                polyline101.Points.Add(new Point(0, 0));
                polyline101.Points.Add(new Point(lowerEnd, 0));

                polyline101.Points.Add(new Point(lowerEnd - crossLength, -crossLength));
                polyline101.Points.Add(new Point(lowerEnd, 0));

                polyline101.Points.Add(new Point(lowerEnd - crossLength, crossLength));
                polyline101.Points.Add(new Point(lowerEnd, 0));

                // The path ends back at the origin. The RenderTransform then rotates about that
                // origin before translating it to the offset point's screen position, and that
                // order keeps the first arrow tip on offset.
                polyline101.Points.Add(new Point(0, 0));
                
                ((ShapeList[0] as Polyline).Points) = polyline101.Points;
                (ShapeList[0] as Polyline).RenderTransform = new TransformGroup { Children = { new RotateTransform(angle), new TranslateTransform(GeometryInfo.PointXZPtoPointS(offset).X, GeometryInfo.PointXZPtoPointS(offset).Y) } };
            
                (ShapeList[1] as Line).X1 = GeometryInfo.XPtoXS(point1.X.Value.Value);
                (ShapeList[1] as Line).Y1 = GeometryInfo.ZPtoYS(point1.Z.Value.Value);
                (ShapeList[1] as Line).X2 = GeometryInfo.XPtoXS(offset.X.Value.Value);
                (ShapeList[1] as Line).Y2 = GeometryInfo.ZPtoYS(offset.Z.Value.Value);
            
                (ShapeList[2] as Line).X1 = GeometryInfo.XPtoXS(point2.X.Value.Value);
                (ShapeList[2] as Line).Y1 = GeometryInfo.ZPtoYS(point2.Z.Value.Value);
                (ShapeList[2] as Line).X2 = GeometryInfo.XPtoXS(point1N.X.Value.Value);
                (ShapeList[2] as Line).Y2 = GeometryInfo.ZPtoYS(point1N.Z.Value.Value);

            #endregion

            #region MOUSEOVER SHAPE
            // MouseEventShape reuses the same Points collection and an equal rotate-then-translate
            // transform, so its hit area follows the visible dimension line.
            MouseEventShape.StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;
            (MouseEventShape as Polyline).Points = (ShapeList[0] as Polyline).Points;
            (MouseEventShape as Polyline).RenderTransform = new TransformGroup { Children = { new RotateTransform(angle), new TranslateTransform(GeometryInfo.PointXZPtoPointS(offset).X, GeometryInfo.PointXZPtoPointS(offset).Y) } };
            #endregion

            #region TESTO MISURA
            // For horizontal and vertical measures the printed value is a signed difference, so it
            // is negative when the second point lies left of or below the first.
            var unitOfMeasure = UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem);
            var toPrint = NumericUtils.PrintFormat(measureLabel);
            Text.Content = $"{toPrint} {unitOfMeasure}";
            Text.MinWidth = 30;
            Text.MaxWidth = 400;
            Text.MinHeight = 30;
            // Centering the label needs ActualWidth and ActualHeight. If layout has not sized the
            // label yet (width 0), it is measured with unlimited space and arranged at its desired
            // size directly.
            Text.UpdateLayout();
            if (Text.ActualWidth == 0)
            {
                Text.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                var textSize = new Rect(Text.DesiredSize);
                Text.Arrange(textSize);
            }
            var offSetText = GeometryInfo.PointXZPtoPointS(textPoint);
            if (Measure.MeasureType == MeasuringEnum.Horizontal)
            {
                // Horizontal: the label is centered on textPoint and lifted by its own height so
                // it sits above the line.
                offSetText.X -= Text.ActualWidth * (0.5);
                offSetText.Y -= Text.ActualHeight;
            }
            else if (Measure.MeasureType == MeasuringEnum.Vertical)
            {
                // Vertical: the label will be rotated -90, so its width runs along screen Y. It
                // moves down half its width and left by its height to center beside the line.
                offSetText.Y += Text.ActualWidth * (0.5);
                offSetText.X -= Text.ActualHeight;
            }
            else
            {
                // When the first point lies right of, or level with, the second on screen, the
                // text angle turns by 180 degrees.
                if(screenDeltaX >= 0)
                {
                    angle = 180 + angle;
                }
                // The label rotates about its top-left corner. This shift moves it back half its
                // width along the text direction and one height across it. At angle 0 the result
                // is (-width/2, -height), the same as the horizontal case.
                double fi = angle * Math.PI / 180;
                offSetText.X += -(Text.ActualWidth * (0.5)) * Math.Cos(fi) + Text.ActualHeight * Math.Sin(fi);
                offSetText.Y += -(Text.ActualWidth * (0.5)) * Math.Sin(fi) - Text.ActualHeight * Math.Cos(fi);
            }
            // The rotation uses the label's top-left corner as its origin, and Canvas.SetLeft and
            // SetTop place that corner at offSetText.
            Text.RenderTransform = new RotateTransform(angle);
            Canvas.SetLeft(Text, offSetText.X);
            Canvas.SetTop(Text, offSetText.Y);
            #endregion
        }

        /// <summary>
        /// Returns the pointer position in Canvas coordinates. ConvertToXZ maps such a screen point
        /// back to physical X/Z through GeometryInfo.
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
