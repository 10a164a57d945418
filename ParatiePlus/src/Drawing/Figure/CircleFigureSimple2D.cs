/*
 * Draws a small circle with a white fill and a black outline on a WPF canvas, centred on a
 * physical point. Each constructor creates the Ellipse and adds it to the canvas. Recalculate must
 * then be called to place and size it through GeometryInfo's physical-to-screen mapping, and
 * called again whenever the centre or the mapping changes.
 */
using ParatiePlusModel.Model;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using ParatiePlus.Drawing.Util;

namespace ParatiePlus.Drawing.Figure
{
    public class CircleFigureSimple2D
    {
        //**************************************
        // Fields, properties, and attributes...
        //**************************************

        private const double DEFAULT_RADIUS_S = 4.0;

        public GeometryInfo GeometryInfo;
        public Canvas Canvas;
        public PointXZ CenterP;
        public Ellipse Shape;
        /// <summary>
        /// RadiusS is in screen units and is never converted through GeometryInfo, so the circle
        /// keeps its on-screen size at any scale; a null radius argument gives 4.
        /// </summary>
        public double RadiusS;

        //**************************************
        // Constructors...
        //**************************************

        public CircleFigureSimple2D() { }

        /// <summary>
        /// Passes a null radius so the default of 4 applies, and leaves Opacity at the Ellipse's
        /// default.
        /// </summary>
        public CircleFigureSimple2D(GeometryInfo geometryInfo, Canvas canvas, PointXZ physicalCenter) : this(geometryInfo, canvas, physicalCenter, null)
        { }

        public CircleFigureSimple2D(GeometryInfo geometryInfo, Canvas canvas, PointXZ centerP, double? radiusS) : this()
        {
            GeometryInfo = geometryInfo;
            Canvas = canvas;
            CenterP = centerP;
            RadiusS = radiusS != null ? radiusS.Value : DEFAULT_RADIUS_S;
            Shape = new Ellipse();
            Shape.Fill = new SolidColorBrush(Colors.White);
            Shape.Stroke = new SolidColorBrush(Colors.Black);
            canvas.Children.Add(Shape);
        }

        public CircleFigureSimple2D(GeometryInfo geometryInfo, Canvas canvas, PointXZ centerP, double? radiusS, bool isOpac) : this()
        {
            GeometryInfo = geometryInfo;
            Canvas = canvas;
            CenterP = centerP;
            RadiusS = radiusS != null ? radiusS.Value : DEFAULT_RADIUS_S;
            Shape = new Ellipse();
            Shape.Fill = new SolidColorBrush(Colors.White);
            Shape.Stroke = new SolidColorBrush(Colors.Black);
            // With isOpac true the circle is drawn at 0.6 opacity; with false it is fully
            // transparent but still stays on the canvas.
            Shape.Opacity = isOpac ? 0.6 : 0.0;
            canvas.Children.Add(Shape);
        }

        //******************************************
        // Methods...
        //******************************************

        public virtual void Recalculate()
        {
            // The radius is subtracted because Canvas left and top place the bounding box's
            // corner, not its centre. For example, a centre at screen x 100 with radius 4 gives
            // left 96 and width 8. This throws if X or Z carries no value.
            Canvas.SetLeft(Shape, GeometryInfo.XPtoXS(CenterP.X.Value.Value) - RadiusS);
            Canvas.SetTop(Shape, GeometryInfo.ZPtoYS(CenterP.Z.Value.Value) - RadiusS);

            Shape.Width = 2 * RadiusS;
            Shape.Height = 2 * RadiusS;
        }

        public virtual void Destroy()
        {
        }
    }
}
