/*
 * Draws a polygon for a model object from a list of model points, mapping each point through
 * GeometryInfo to canvas coordinates when Recalculate runs. A child canvas placed inside the given
 * one holds optional point labels. It is also the frame against which the last mouse-press
 * position is recorded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using ParatiePlus.Drawing.Util;
using ParatiePlus.UI.Component.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Drawing.Figure
{
    public class PolygonFigure : BaseFigure
    {
        public PolygonFigure()
        {
        }

        public PolygonFigure(GeometryInfo geometryInfo, Canvas canvas, BaseModelObject modelObject, List<PointXZ> physicalPoints) : this()
        {
            ModelObject = modelObject;
            GeometryInfo = geometryInfo;
            Canvas = canvas;

            ShapeList = new List<Shape>();

            Shape shape1 = new Polygon();
            shape1.StrokeThickness = 1.0;
            ShapeList.Add(shape1);

            RepaintWithBrushes();
            AddShapeListToCanvas();
            PhysicalPoints = physicalPoints;

            EnableMouseEventHandler();

            // PointCanvas is cleared and refilled on each Recalculate, and MouseDown measures
            // click positions relative to it.
            PointCanvas = new Canvas();
            canvas.Children.Add(PointCanvas);
        }

        public Canvas PointCanvas { get; set; }
        protected List<PointXZ> _physicalPoints;


        public List<PointXZ> PhysicalPoints
        {
            get { return this._physicalPoints; }
            set
            {
                _physicalPoints = value;
            }
        }

        protected System.Windows.Media.PointCollection _points;

        public System.Windows.Media.PointCollection Points
        {
            get { return this._points; }
            set
            {
                // Assigning Points replaces the polygon's vertices directly. Recalculate does not
                // go through this setter, so the property keeps the last collection assigned here.
                _points = value;
                (ShapeList[0] as Polygon)!.Points = value;
            }
        }


        protected Point lastClickedPoint;

        public Point LastClickedPoint
        {
            get { return this.lastClickedPoint; }
        }

        protected override void MouseDown(object sender, MouseButtonEventArgs e)
        {
            base.MouseDown(sender, e);
            this.lastClickedPoint = e.GetPosition(PointCanvas);
        }


        public override void Recalculate()
        {
            (ShapeList[0] as Polygon)!.Points = new System.Windows.Media.PointCollection();
            // All labels from the previous pass are removed first, so they do not pile up across
            // recalculations.
            PointCanvas.Children.RemoveRange(0,PointCanvas.Children.Count);
            foreach (PointXZ p in PhysicalPoints)
            {
                // Without GeometryInfo every point is skipped, and the polygon stays empty.
                if (GeometryInfo == null) continue;
                Point point = GeometryInfo.PointXZPtoPointS(p);
                (ShapeList[0] as Polygon)!.Points.Add(point);
                // Labels are added only while the application's ShowPoint flag is set, one label
                // per model point.
                if (ServiceLocator.ApplicationService.ShowPoint)
                {
                    EfgDrawableTextBlock d = new EfgDrawableTextBlock(GeometryInfo, p);
                    PointCanvas.Children.Add(d);
                }
            }
        }
    }
}
