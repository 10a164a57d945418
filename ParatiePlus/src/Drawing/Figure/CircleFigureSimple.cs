/*
 * Small circle marker: a white Ellipse with a black stroke, added to a canvas and centred on a
 * physical XZ point. Its radius is in screen units, not model units. The ellipse is added at
 * construction but only placed and sized when Recalculate runs, which converts the centre to
 * screen coordinates through GeometryInfo.
 */
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.Figure
{
    public class CircleFigureSimple
    {
        public GeometryInfo GeometryInfo;
        public Canvas Canvas;

        public PointXZ CenterP;
        public Ellipse Shape;

        /// <summary>
        /// Radius in screen units. When null is passed, it defaults to 4, giving an 8x8 circle.
        /// </summary>
        public double RadiusS;

        private const double DEFAULT_RADIUS_S = 4.0;

        public CircleFigureSimple()
        {
        }

        public CircleFigureSimple(GeometryInfo geometryInfo, Canvas canvas,
                            PointXZ physicalCenter)
            : this(geometryInfo, canvas, physicalCenter, null)
        {
        }

        public CircleFigureSimple(GeometryInfo geometryInfo, Canvas canvas,
                            PointXZ centerP, double? radiusS)
            : this()
        {
            this.GeometryInfo = geometryInfo;
            this.Canvas = canvas;
            this.CenterP = centerP;
            this.RadiusS = radiusS != null ? radiusS.Value : DEFAULT_RADIUS_S;

            this.Shape = new Ellipse();
            this.Shape.Fill = new SolidColorBrush(Colors.White);
            this.Shape.Stroke = new SolidColorBrush(Colors.Black);

            // Added right away but not placed until Recalculate sets its position and size.
            canvas.Children.Add(this.Shape);
        }

        public CircleFigureSimple(GeometryInfo geometryInfo, Canvas canvas,
                            PointXZ centerP, double? radiusS, bool isOpac)
            : this()
        {
            this.GeometryInfo = geometryInfo;
            this.Canvas = canvas;
            this.CenterP = centerP;
            this.RadiusS = radiusS != null ? radiusS.Value : DEFAULT_RADIUS_S;

            this.Shape = new Ellipse();
            this.Shape.Fill = new SolidColorBrush(Colors.White);
            this.Shape.Stroke = new SolidColorBrush(Colors.Black);
            // When isOpac is false, opacity is 0: the ellipse stays on the canvas but cannot be
            // seen.
            this.Shape.Opacity = isOpac ? 0.6 : 0.0;
            canvas.Children.Add(this.Shape);
        }

        public virtual void Recalculate()
        {
            // Canvas Left/Top set the ellipse's top-left corner, so the radius is subtracted.
            // Example: centre at screen (100, 50) with radius 4 gives left 96, top 46 and a size
            // of 8x8.
            Canvas.SetLeft(this.Shape, GeometryInfo.XPtoXS(this.CenterP.X.Value.Value) - this.RadiusS);
            Canvas.SetTop(this.Shape, GeometryInfo.ZPtoYS(this.CenterP.Z.Value.Value) - this.RadiusS);

            Shape.Width = 2 * this.RadiusS;
            Shape.Height = 2 * this.RadiusS;
        }

        public virtual void Destroy()
        {

        }
    }
}
