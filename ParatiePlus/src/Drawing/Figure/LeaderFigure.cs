/*
 * Draws a leader from a leading point to a tail point, either as an arrowed segment or as a
 * horizontal-vertical or vertical-horizontal dog-leg, with the leader's text placed beside the
 * tail. Recalculate builds the path in coordinates local to the leading point, then rotates and
 * translates it onto the canvas. It gives the invisible mouse-event polyline the same points and
 * transform, so the pointer reacts along the drawn path. The label is a separate Label added
 * straight to the canvas and positioned by hand. Clicks refresh through the drawing object, and a
 * double click opens the leader's property window.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using log4net;
using log4net.Core;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.UI.Component.View;
using ParatiePlus.UI.View;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.Util;

namespace ParatiePlus.Drawing.Figure
{
    public class LeaderFigure : BaseFigure
    {


        public LeaderDO DrawingObject;
        public Leader Leader;
        public Stage Stage;
        /// <summary>
        /// Holds Leader.Text; it is sized and positioned on every Recalculate.
        /// </summary>
        public Label Text;

        //*************************************************************************************************
        // parameterless constructor
        public LeaderFigure()
        {
        }

        //*************************************************************************************************
        public LeaderFigure(GeometryInfo geometryInfo,
            Canvas canvas,
            Canvas sensitiveCanvas,
            LeaderDO drawingObject,
            Leader leader,
            Stage stage,
            bool active) : this()
        {

            //*************
            ModelObject = leader;

            GeometryInfo = geometryInfo;

            Canvas = canvas;
            SensitiveCanvas = sensitiveCanvas;

            DrawingObject = drawingObject;

            Leader = leader;
            Stage = stage;

            //--------------------------
            Shape polyline = new Polyline();
            polyline.Stroke = StrokeBrush;

            StrokeBrush = new SolidColorBrush(Colors.MediumPurple);

            StrokeThicknessOriginal = 1;

            // A transparent polyline (alpha zero) whose thickness comes from the view settings;
            // Recalculate gives it the leader's points and transform.
            MouseEventShape = new Polyline();
            MouseEventShape.Stroke = new SolidColorBrush(Color.FromArgb(0x0, 0xff, 0, 0));
            MouseEventShape.StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;

            Text = new Label();
            
            FontManager.ApplyFontForTieBackNormal(Text);

            //SHAPE LIST----------------
            ShapeList = new List<Shape> { polyline };

            AddShapeListToCanvas();

            // The label goes onto the canvas directly rather than through the shape list.
            this.Canvas.Children.Add(this.Text);


            // Whether the figure starts active is left to the caller.
            Active = active;
            RepaintWithBrushes();

            EnableMouseEventHandler();
        }


        //*********************************************************************************************************
        protected override void SingleClick()
        {
            base.SingleClick();
            if (DrawingObject != null)
            {
                DrawingObject.Recalculate();
            }
        }


        //*********************************************************************************************************
        protected override void Unselect()
        {
            base.Unselect();

            if (DrawingObject != null)
            {
                DrawingObject.Recalculate();
            }
        }


        //*********************************************************************************************************
        protected override void DoubleClick()
        {
            // Skips the base double-click handling and opens the leader's property window modally.
            LeaderPropertyView wpw = new LeaderPropertyView(Leader);
            wpw.ShowDialog();
        }

        //*************************************************************************************************
        public override void Recalculate()
        {
            Stage stage = this.Stage;
            DesignSection designSection = stage.Parent;

            PointXZ leading = this.Leader.LeadingPoint;
            PointXZ tail = this.Leader.TailPoint;

            Point leadingPoint = this.GeometryInfo.PointXZPtoPointS(Leader.LeadingPoint);
            Point tailPoint = this.GeometryInfo.PointXZPtoPointS(Leader.TailPoint);

            double sizeDelta = 3.0;

            // a and b are the screen offsets from the tail to the leading point. For example, a
            // leading point at (100, 50) and a tail at (40, 20) give a = 60, b = 30 and a length
            // of about 67.08.
            double a = leadingPoint.X - tailPoint.X;
            double b = leadingPoint.Y - tailPoint.Y;
            double length = Math.Sqrt(a * a + b * b);
            double angle = 0.0;

            //the angle is calculated backward, from model
            angle = (Math.PI / 2.0 - GeometryUtil.calcAlfa(leading, tail)) * 180 / Math.PI;

            // The rotation in degrees is derived from the model points through calcAlfa and
            // negated when a and b differ in sign. Math.Sign(0) is 0, so a zero offset counts as
            // differing from a non-zero one.
            if (Math.Sign(a) != Math.Sign(b))
            {
                angle *= -1.0;
            }

            Polyline polyline = new();
            // Every path starts at the local origin, which the translate transform later places on
            // the leading point.
            polyline.Points.Add(new Point(0, 0));

            if (Leader.Aspect == LeaderAspectEnum.HORIZONTAL_VERTICAL)
            {

                // Horizontal first: from the origin to (−a, 0), then to the tail at (−a, −b), then
                // back along the same legs. With the example offsets this is (−60, 0) and then
                // (−60, −30), which lands on (40, 20) after translation. The angle is zeroed
                // because the legs are already aligned with the axes.
                polyline.Points.Add(new Point(-a, 0));
                polyline.Points.Add(new Point(-a, -b));
                polyline.Points.Add(new Point(-a, 0));
                polyline.Points.Add(new Point(0, 0));
                angle = 0;

            }
            else if (Leader.Aspect == LeaderAspectEnum.VERTICAL_HORIZONTAL)
            {
                // Vertical first: to (0, −b), across to the tail at (−a, −b), then back along the
                // same legs to the origin, with no rotation.
                polyline.Points.Add(new Point(0, -b));
                polyline.Points.Add(new Point(-a, -b));
                polyline.Points.Add(new Point(0, -b));
                polyline.Points.Add(new Point(0, 0));
                angle = 0;
            }
            else //segment
            {
                // With sizeDelta 3, the points (4.2, −3) and (4.2, 3) close a small triangle whose
                // tip is at the origin. A straight shaft of the full screen length then runs along
                // +X, and the rotation sets its direction.
                polyline.Points.Add(new Point(1.4 * sizeDelta, -sizeDelta));
                polyline.Points.Add(new Point(1.4 * sizeDelta, sizeDelta));

                polyline.Points.Add(new Point(0, 0));
                polyline.Points.Add(new Point(length, 0));
                polyline.Points.Add(new Point(0, 0));

            }
            polyline.Fill = Brushes.Transparent;


            (ShapeList[0] as Polyline).Points = polyline.Points;
            ShapeList[0].Fill = Brushes.Transparent;
            // Rotate first, then translate: the path turns about its local origin, and that origin
            // is then moved onto the leading point.
            ShapeList[0].RenderTransform = new TransformGroup()
            {
                Children =
                            {
                                new RotateTransform(angle),
                                new TranslateTransform(GeometryInfo.PointXZPtoPointS(leading).X, GeometryInfo.PointXZPtoPointS(leading).Y)
                            }
            };

            //DRAW MOUSE EVENT SHAPE
            MouseEventShape.StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;
            (MouseEventShape as Polyline).Points = (ShapeList[0] as Polyline).Points;
            // The mouse-event shape shares the same point collection and an identical transform,
            // so it stays on top of the drawn leader.
            MouseEventShape.RenderTransform = new TransformGroup()
            {
                Children =
                            {
                                new RotateTransform(angle),
                                new TranslateTransform(GeometryInfo.PointXZPtoPointS(leading).X, GeometryInfo.PointXZPtoPointS(leading).Y)
                            }
            };

            //DRAW THE TEXT LABEL
            this.Text.Content = Leader.Text;

            // Width is held between 30 and 400 and height at no less than 30 before a layout pass
            // is forced.
            this.Text.MinWidth = 30;
            this.Text.MaxWidth = 400;
            this.Text.MinHeight = 30;
            this.Text.UpdateLayout();

            // A label not yet laid out can still report zero width. Measuring it with unlimited
            // space and arranging it at its desired size gives it real dimensions for the
            // placement below.
            if (this.Text.ActualWidth == 0)
            {
                this.Text.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                Rect desired = new Rect(this.Text.DesiredSize);
                this.Text.Arrange(desired);

            }

            // The label is anchored at the tail. When the leading point lies to the right of the
            // tail, the label shifts left by its full width so the text ends at the tail. It is
            // always centred vertically on the tail by moving up half its height.
            Point p = GeometryInfo.PointXZPtoPointS(Leader.TailPoint);
            if (leadingPoint.X > tailPoint.X)
            {
                p.X -= this.Text.ActualWidth;
            }
            p.Y -= this.Text.ActualHeight * 0.5;

            Canvas.SetLeft(this.Text, p.X);
            Canvas.SetTop(this.Text, p.Y);

        }


        //*********************************************************************************************************
        public Point GetMouseXY()
        {
            // Returns the pointer position relative to the drawing canvas, in screen units.
            return System.Windows.Input.Mouse.GetPosition(Canvas);
        }



        //*********************************************************************************************************
        public PointXZ ConvertToXZ(Point point)
        {
            // Converts a canvas point to model X-Z coordinates through GeometryInfo.
            return GeometryInfo.PointStoPointXZP(point);
        }

        private static readonly ILog logger = LogManager.GetLogger(typeof(LeaderFigure));



    }//end class
} //end namespace
