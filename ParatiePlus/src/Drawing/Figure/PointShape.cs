/*
 * Draws a small point marker, a circle of diameter 6 over a 6 by 6 square, centred on the canvas
 * position held in X and Y. Setting Point, X or Y moves the shape at once through Canvas.SetLeft
 * and Canvas.SetTop.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.Figure
{
    public class PointShape : Shape
    {
        private const double DIMENSION = 6.0;
        private GeometryGroup geometryGroup;
        private EllipseGeometry geometry1;
        private RectangleGeometry geometry2;

        public PointShape()
        {
            this.Width = PointShape.DIMENSION + 1.0;
            this.Height = PointShape.DIMENSION + 1.0;
            this.StrokeThickness = 1.0;

            geometry1 = new EllipseGeometry();
            geometry1.RadiusX = PointShape.DIMENSION / 2.0;
            geometry1.RadiusY = PointShape.DIMENSION / 2.0;

            // Create a transform for the Ellipse.
            TranslateTransform xform1 = new TranslateTransform((PointShape.DIMENSION / 2.0),
                (PointShape.DIMENSION / 2.0));

            // The ellipse is built around the origin, so shifting it by 3 puts its centre at (3,
            // 3), the middle of the 0..6 square below.
            geometry1.Transform = xform1;

            geometry2 = new RectangleGeometry(new Rect(0.0, 0.0, PointShape.DIMENSION, PointShape.DIMENSION));

            this.geometryGroup = new GeometryGroup();

            this.geometryGroup.Children.Add(geometry1);
            this.geometryGroup.Children.Add(geometry2);


            // Shifting the whole group back by 3 centres both circle and square on the shape's own
            // origin. Canvas.Left and Top therefore mark the middle of the marker rather than its
            // corner.
            TranslateTransform xform2 =
                new TranslateTransform(-(PointShape.DIMENSION / 2.0), -(PointShape.DIMENSION / 2.0));
            this.geometryGroup.Transform = xform2;
        }

        public PointShape(Point p)
            : this()
        {
            this.MoveTo(p);
        }

        protected Point _point;

        public Point Point
        {
            get { return this._point; }
            set
            {
                _point = value;
                this.X = _point.X;
                this.Y = _point.Y;
            }
        }

        protected double _x;

        public double X
        {
            get { return this._x; }
            set
            {
                _x = value;
                Canvas.SetLeft(this, this.X);
            }
        }

        public double _y;

        public double Y
        {
            get { return this._y; }
            set
            {
                _y = value;
                Canvas.SetTop(this, this.Y);
            }
        }

        /// <summary>
        /// MoveTo updates X and Y only, so the Point property keeps its last assigned value.
        /// </summary>
        public void MoveTo(Point p)
        {
            this.X = p.X;
            this.Y = p.Y;
        }

        protected override System.Windows.Media.Geometry DefiningGeometry
        {
            get { return this.geometryGroup; }
        }
    }
}
