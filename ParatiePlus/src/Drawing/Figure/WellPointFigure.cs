/*
 * Draws a well point model object on a WPF canvas and rebuilds that drawing when asked. The
 * constructor creates four shapes and an invisible hit-test polyline, adds them to the canvas, and
 * wires up mouse handling and a context menu. Recalculate then clears every point list and refills
 * only the shapes that fit the IsWellPoint flag of ModelObject. When the flag is set, it draws a
 * circle marker and an upward arrow. Otherwise it draws an outlined box and a filled water
 * rectangle. The helper methods build corner points in model X/Z and map them to screen points
 * through GeometryInfo.
 */
using log4net;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.Figure
{
    /// <summary>
    /// Figura che rappresenta un WellPoint
    /// </summary>
    public class WellPointFigure : BaseFigure
    {
        /// <summary>
        /// Oggetto drawing a cui il WellPointFigure appartiene.
        /// </summary>
        public WellPointDO DrawingObject;

        /// <summary>
        /// Costrutto di default
        /// </summary>
        public WellPointFigure()
        {
        }

        /// <summary>
        /// Costruttore parametrico.
        /// </summary>
        /// <param name="geometryInfo"> Sistema di riferimento </param>
        /// <param name="canvas"> canvas della figura </param>
        /// <param name="sensitiveCanvas"> canvas della figura -> sensiiblità </param>
        /// <param name="drawingObject"> Drawing object di riferimento </param>
        /// <param name="modelObject"> Well point associato </param>
        /// <param name="active"> stato iniziale della figura </param>
        public WellPointFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas, WellPointDO drawingObject, BaseModelObject modelObject, bool active) : this()
        {
            // These references must be set before any shape work, because Recalculate and the
            // helper methods read ModelObject and GeometryInfo, and the mouse handlers read
            // DrawingObject.
            ModelObject = modelObject;
            GeometryInfo = geometryInfo;
            Canvas = canvas;
            SensitiveCanvas = sensitiveCanvas;
            DrawingObject = drawingObject;

            // The list index of each shape is fixed and Recalculate relies on it: index 0 is the
            // box outline, 1 is the water polygon, 2 is the arrow polyline and 3 is the circle
            // marker.
            Shape shape1 = new Polyline();
            Shape shape2 = new Polygon();
            Shape shape3 = new Polyline();
            Shape shape4 = new System.Windows.Shapes.Ellipse() { };

            StrokeBrush = new SolidColorBrush(Colors.Black);
            StrokeThicknessOriginal = 1;

            Brush = new SolidColorBrush(Colors.LightBlue);

            // Alpha 0 makes this stroke fully transparent, so the polyline draws nothing visible
            // but still takes mouse hits across the configured thickness.
            MouseEventShape = new Polyline();
            MouseEventShape.Stroke = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0));
            MouseEventShape.StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;
            ShapeList = new List<Shape>();
            ShapeList.Add(shape1);
            ShapeList.Add(shape2);
            ShapeList.Add(shape3);
            ShapeList.Add(shape4);

            // The shapes go onto the canvas before Active is set and brushes are applied, and
            // mouse handling is enabled only after that, so the handlers start on figures that are
            // already painted.
            AddShapeListToCanvas();
            Active = active;
            RepaintWithBrushes();
            EnableMouseEventHandler();
            // The menu is built with this figure and the hit-test shape.
            ContextMenu.WellPointContextMenu menu = new ContextMenu.WellPointContextMenu(this, MouseEventShape);
        }

        /// <summary>
        /// Overwrite click singolo
        /// </summary>
        protected override void SingleClick()
        {
            // The base selection logic runs first, and then the owning drawing object rebuilds
            // itself. The null check covers figures made with the default constructor, which never
            // sets DrawingObject.
            base.SingleClick();
            if (DrawingObject != null)
            {
                DrawingObject.Recalculate();
            }
        }

        /// <summary>
        /// Overwrite delesect
        /// </summary>
        protected override void Unselect()
        {
            // As in SingleClick, the base deselection runs before the owning drawing object
            // recalculates, and the call is skipped when DrawingObject is null.
            base.Unselect();
            if (DrawingObject != null)
            {
                DrawingObject.Recalculate();
            }
        }

        /// <summary>
        /// Overwrite doppio click
        /// </summary>
        protected override void DoubleClick()
        {
            // The well point is read again from the service by the figure's Id, instead of being
            // taken from ModelObject. ShowDialog blocks until the modal dialog closes.
            WellPointPropertyView dialog = new WellPointPropertyView(ServiceLocator.WellPointService.GetWellPointById(ModelObject.Id));
            dialog.ShowDialog();
        }

        /// <summary>
        /// Forza il ricalcolo delle forme
        /// </summary>
        public override void Recalculate()
        {
            // A transfer object is cast to WellPointTO and anything else is cast to the model
            // WellPoint. Either cast gives null if the type does not match, and the helper methods
            // would then fail when they read wp.
            ParatiePlusModel.Model.ModelObject.WellPoint wp = ModelObject is ParatiePlus.TransferObject.ITransferObject ? ModelObject as WellPointTO : ModelObject as ParatiePlusModel.Model.ModelObject.WellPoint;

            (ShapeList[0] as Polyline).Points = new PointCollection();
            (MouseEventShape as Polyline).Points = new PointCollection();
            (ShapeList[2] as Polyline).Points = new PointCollection();
            (ShapeList[1] as Polygon).Points = new PointCollection();
            (ShapeList[3] as System.Windows.Shapes.Ellipse).Visibility = System.Windows.Visibility.Hidden;
            //When get Well point object from DB, Well point hold parent model object informations(Model object is abstract object)
            if (((ParatiePlusModel.Model.ModelObject.WellPoint)ModelObject).IsWellPoint) //is well Point
            {
                // In this branch, GetScreenBondBoundary returns a single screen point at (X, Z),
                // and GetWaterLevelIndicator returns the arrow path drawn above it.
                List<Point> waterLevel = GetWaterLevelIndicator(wp);
                List<Point> screenBond = GetScreenBondBoundary(wp);
                (ShapeList[3] as System.Windows.Shapes.Ellipse).Visibility = System.Windows.Visibility.Visible;
                foreach (Point p in waterLevel)
                {
                    (ShapeList[2] as Polyline).Points.Add(p);
                }
                // The list holds exactly one point here, so this loop runs once. The 10 by 10
                // circle is centred horizontally on the point and hangs downward from it. The hit
                // path is traced through (x-5,y-5), (x-5,y+5) twice, and (x+5,y-5).
                foreach (Point p in screenBond)
                {
                    (ShapeList[3] as System.Windows.Shapes.Ellipse).Width = 10;
                    (ShapeList[3] as System.Windows.Shapes.Ellipse).Height = 10;
                    Canvas.SetLeft((ShapeList[3] as System.Windows.Shapes.Ellipse), p.X - 5);
                    Canvas.SetTop((ShapeList[3] as System.Windows.Shapes.Ellipse), p.Y);
                    (MouseEventShape as Polyline).Points.Add(new Point(p.X - 5, p.Y - 5));
                    (MouseEventShape as Polyline).Points.Add(new Point(p.X - 5, p.Y + 5));
                    (MouseEventShape as Polyline).Points.Add(new Point(p.X - 5, p.Y + 5));
                    (MouseEventShape as Polyline).Points.Add(new Point(p.X + 5, p.Y - 5));
                }
            }
            else
            {
                // When IsWellPoint is false, the box outline feeds both the visible polyline and
                // the hit-test shape, and the water rectangle fills the polygon. The arrow
                // polyline and the circle stay empty or hidden because of the reset above.
                List<Point> screenBond = GetScreenBondBoundary(wp);
                List<Point> waterLevel = GetWaterBoundary(wp);
                foreach (Point p in screenBond)
                {
                    (ShapeList[0] as Polyline).Points.Add(p);
                    (MouseEventShape as Polyline).Points.Add(p);
                }
                (ShapeList[1] as Polygon).Points = new PointCollection();
                // The polygon closes itself, so the four corners from GetWaterBoundary are enough
                // to make a filled rectangle.
                foreach (Point p in waterLevel)
                {
                    (ShapeList[1] as Polygon).Points.Add(p);
                }
            }
        }

        /// <summary>
        /// The branch depends on ModelObject's IsWellPoint flag, not on the flag of the argument.
        /// For a well point, the result is the single screen point at (X, Z). Otherwise it is an
        /// 11-point outline.
        /// </summary>
        public List<Point> GetScreenBondBoundary(ParatiePlusModel.Model.ModelObject.WellPoint wellPoint)
        {
            // The corners are X ± Width/2 at TopElevation and BottomElevation. For example, X=10,
            // Width=2, Top=0 and Bottom=-5 give x from 9 to 11, so the corners are (9,0), (9,-5),
            // (11,-5) and (11,0).
            PointXZ ul = new PointXZ(wellPoint.X.Value.Value - wellPoint.Width.Value.Value / 2, wellPoint.TopElevation.Value.Value); //upleft
            PointXZ ll = new PointXZ(wellPoint.X.Value.Value - wellPoint.Width.Value.Value / 2, wellPoint.BottomElevation.Value.Value); //low left
            PointXZ lr = new PointXZ(wellPoint.X.Value.Value + wellPoint.Width.Value.Value / 2, wellPoint.BottomElevation.Value.Value); //low right
            PointXZ ur = new PointXZ(wellPoint.X.Value.Value + wellPoint.Width.Value.Value / 2, wellPoint.TopElevation.Value.Value); //upright
            List<Point> points = new List<Point>();
            if (((ParatiePlusModel.Model.ModelObject.WellPoint)ModelObject).IsWellPoint)
            {
                PointXZ point = new PointXZ(wellPoint.X, wellPoint.Z);
                points.Add(new Point(GeometryInfo.XPtoXS(point.X.Value.Value), GeometryInfo.ZPtoYS(point.Z.Value.Value)));
            }
            else
            {
                // With the example above, the path runs (11.5,0), (9,0), (9,-5), (11,-5),
                // (11,-0.5), (11.5,-0.5), (11,-0.5), and then retraces (11,-5), (9,-5), (9,0),
                // (11.5,0). The top edge sticks out 0.5 model units past the right side, and the
                // right side stops 0.5 units below the top.
                points.Add(new Point(GeometryInfo.XPtoXS(ur.X.Value.Value + 0.5), GeometryInfo.ZPtoYS(ur.Z.Value.Value)));//Starting point Figure
                points.Add(new Point(GeometryInfo.XPtoXS(ul.X.Value.Value), GeometryInfo.ZPtoYS(ul.Z.Value.Value)));//1 
                points.Add(new Point(GeometryInfo.XPtoXS(ll.X.Value.Value), GeometryInfo.ZPtoYS(ll.Z.Value.Value)));//2
                points.Add(new Point(GeometryInfo.XPtoXS(lr.X.Value.Value), GeometryInfo.ZPtoYS(lr.Z.Value.Value)));//3
                // This point sits 0.5 model units below the top-right corner, which leaves a gap
                // between the right side and the top edge.
                points.Add(new Point(GeometryInfo.XPtoXS(ur.X.Value.Value), GeometryInfo.ZPtoYS(ur.Z.Value.Value - 0.5))); //4 spazio x
                points.Add(new Point(GeometryInfo.XPtoXS(ur.X.Value.Value + 0.5), GeometryInfo.ZPtoYS(ur.Z.Value.Value - 0.5)));
                points.Add(new Point(GeometryInfo.XPtoXS(ur.X.Value.Value), GeometryInfo.ZPtoYS(ur.Z.Value.Value - 0.5)));//spazio x
                points.Add(new Point(GeometryInfo.XPtoXS(lr.X.Value.Value), GeometryInfo.ZPtoYS(lr.Z.Value.Value)));//3
                points.Add(new Point(GeometryInfo.XPtoXS(ll.X.Value.Value), GeometryInfo.ZPtoYS(ll.Z.Value.Value)));//2
                points.Add(new Point(GeometryInfo.XPtoXS(ul.X.Value.Value), GeometryInfo.ZPtoYS(ul.Z.Value.Value))); //1
                points.Add(new Point(GeometryInfo.XPtoXS(ur.X.Value.Value + 0.5), GeometryInfo.ZPtoYS(ur.Z.Value.Value)));
            }
            return points;
        }

        /// <summary>
        /// Both branches return four corners in the order upper-left, lower-left, lower-right,
        /// upper-right. For a well point, the rectangle runs from TopElevation to BottomElevation.
        /// Otherwise it runs from WaterElevation to BottomElevation. Recalculate calls this method
        /// only when IsWellPoint is false.
        /// </summary>
        public List<Point> GetWaterBoundary(ParatiePlusModel.Model.ModelObject.WellPoint wellPoint)
        {
            List<Point> points = new List<Point>();
            if (((ParatiePlusModel.Model.ModelObject.WellPoint)ModelObject).IsWellPoint)
            {
                PointXZ ul = new PointXZ(wellPoint.X.Value.Value - wellPoint.Width.Value.Value / 2, wellPoint.TopElevation.Value.Value); //upleft
                PointXZ ll = new PointXZ(wellPoint.X.Value.Value - wellPoint.Width.Value.Value / 2, wellPoint.BottomElevation.Value.Value); //low left
                PointXZ lr = new PointXZ(wellPoint.X.Value.Value + wellPoint.Width.Value.Value / 2, wellPoint.BottomElevation.Value.Value); //low right
                PointXZ ur = new PointXZ(wellPoint.X.Value.Value + wellPoint.Width.Value.Value / 2, wellPoint.TopElevation.Value.Value); //upright
                points.Add(new Point(GeometryInfo.XPtoXS(ul.X.Value.Value), GeometryInfo.ZPtoYS(ul.Z.Value.Value)));
                points.Add(new Point(GeometryInfo.XPtoXS(ll.X.Value.Value), GeometryInfo.ZPtoYS(ll.Z.Value.Value)));
                points.Add(new Point(GeometryInfo.XPtoXS(lr.X.Value.Value), GeometryInfo.ZPtoYS(lr.Z.Value.Value)));
                points.Add(new Point(GeometryInfo.XPtoXS(ur.X.Value.Value), GeometryInfo.ZPtoYS(ur.Z.Value.Value)));
            }
            else
            {
                // For example, X=10, Width=2, Water=-2 and Bottom=-5 give the corners (9,-2),
                // (9,-5), (11,-5) and (11,-2), all mapped to screen coordinates.
                PointXZ ul = new PointXZ(wellPoint.X.Value.Value - wellPoint.Width.Value.Value / 2, wellPoint.WaterElevation.Value.Value); //upleft
                PointXZ ll = new PointXZ(wellPoint.X.Value.Value - wellPoint.Width.Value.Value / 2, wellPoint.BottomElevation.Value.Value); //low left
                PointXZ lr = new PointXZ(wellPoint.X.Value.Value + wellPoint.Width.Value.Value / 2, wellPoint.BottomElevation.Value.Value); //low right
                PointXZ ur = new PointXZ(wellPoint.X.Value.Value + wellPoint.Width.Value.Value / 2, wellPoint.WaterElevation.Value.Value); //upright
                points.Add(new Point(GeometryInfo.XPtoXS(ul.X.Value.Value), GeometryInfo.ZPtoYS(ul.Z.Value.Value)));
                points.Add(new Point(GeometryInfo.XPtoXS(ll.X.Value.Value), GeometryInfo.ZPtoYS(ll.Z.Value.Value)));
                points.Add(new Point(GeometryInfo.XPtoXS(lr.X.Value.Value), GeometryInfo.ZPtoYS(lr.Z.Value.Value)));
                points.Add(new Point(GeometryInfo.XPtoXS(ur.X.Value.Value), GeometryInfo.ZPtoYS(ur.Z.Value.Value)));
            }
            return points;
        }

        /// <summary>
        /// Recalculate calls this method only when IsWellPoint is true. The offsets in the first
        /// branch are in screen units and are added after mapping, so the arrow keeps its size at
        /// any zoom.
        /// </summary>
        private List<Point> GetWaterLevelIndicator(ParatiePlusModel.Model.ModelObject.WellPoint wellPoint)
        {
            List<Point> points = new List<Point>();
            if (((ParatiePlusModel.Model.ModelObject.WellPoint)ModelObject).IsWellPoint)
            {
                PointXZ p = new PointXZ(wellPoint.X, wellPoint.Z);
                points.Add(new Point(GeometryInfo.XPtoXS(p.X.Value.Value), GeometryInfo.ZPtoYS(p.Z.Value.Value)));
                // In WPF canvas coordinates a smaller Y is higher on screen. The shaft therefore
                // rises 20 units from the point. The head goes out to ±5 horizontally at 15 units
                // up and returns to the tip after each barb.
                points.Add(new Point(GeometryInfo.XPtoXS(p.X.Value.Value), GeometryInfo.ZPtoYS(p.Z.Value.Value) - 20));
                points.Add(new Point(GeometryInfo.XPtoXS(p.X.Value.Value) - 5, GeometryInfo.ZPtoYS(p.Z.Value.Value) - 15));
                points.Add(new Point(GeometryInfo.XPtoXS(p.X.Value.Value), GeometryInfo.ZPtoYS(p.Z.Value.Value) - 20));
                points.Add(new Point(GeometryInfo.XPtoXS(p.X.Value.Value) + 5, GeometryInfo.ZPtoYS(p.Z.Value.Value) - 15));
                points.Add(new Point(GeometryInfo.XPtoXS(p.X.Value.Value), GeometryInfo.ZPtoYS(p.Z.Value.Value) - 20));
            }
            else
            {
                // This path stays at the right of the box. It goes 0.5 model units out along the
                // top, down to WaterElevation, and out a further 0.5 units. Then it retraces its
                // steps back to the top-right corner.
                PointXZ ul = new PointXZ(wellPoint.X.Value.Value - wellPoint.Width.Value.Value / 2, wellPoint.TopElevation.Value.Value); //upleft
                PointXZ ll = new PointXZ(wellPoint.X.Value.Value - wellPoint.Width.Value.Value / 2, wellPoint.BottomElevation.Value.Value); //low left
                PointXZ lr = new PointXZ(wellPoint.X.Value.Value + wellPoint.Width.Value.Value / 2, wellPoint.BottomElevation.Value.Value); //low right
                PointXZ ur = new PointXZ(wellPoint.X.Value.Value + wellPoint.Width.Value.Value / 2, wellPoint.TopElevation.Value.Value); //upright
                PointXZ waterLevel = new PointXZ(wellPoint.X.Value.Value, wellPoint.WaterElevation.Value.Value);
                points.Add(new Point(GeometryInfo.XPtoXS(ur.X.Value.Value), GeometryInfo.ZPtoYS(ur.Z.Value.Value)));
                points.Add(new Point(GeometryInfo.XPtoXS(ur.X.Value.Value + 0.5), GeometryInfo.ZPtoYS(ur.Z.Value.Value)));
                // The horizontal stub sits at WaterElevation, at 0.5 to 1 model units right of the
                // right edge.
                points.Add(new Point(GeometryInfo.XPtoXS(ur.X.Value.Value + 0.5), GeometryInfo.ZPtoYS(waterLevel.Z.Value.Value)));
                points.Add(new Point(GeometryInfo.XPtoXS(ur.X.Value.Value + 1), GeometryInfo.ZPtoYS(waterLevel.Z.Value.Value)));
                points.Add(new Point(GeometryInfo.XPtoXS(ur.X.Value.Value + 0.5), GeometryInfo.ZPtoYS(waterLevel.Z.Value.Value)));
                points.Add(new Point(GeometryInfo.XPtoXS(ur.X.Value.Value + 0.5), GeometryInfo.ZPtoYS(ur.Z.Value.Value)));
                points.Add(new Point(GeometryInfo.XPtoXS(ur.X.Value.Value), GeometryInfo.ZPtoYS(ur.Z.Value.Value)));
            }

            return points;
        }

        /// <summary>
        /// Builds a closed triangle next to the right edge of the box. The apex is at
        /// WaterElevation, 0.75 model units right of the edge. The base is 12 screen units higher
        /// and runs from -10 to +10 screen units around the apex.
        /// </summary>
        private List<Point> GetWaterLevelTriangle(ParatiePlusModel.Model.ModelObject.WellPoint wellPoint)
        {
            List<Point> points = new List<Point>();
            PointXZ ul = new PointXZ(wellPoint.X.Value.Value - wellPoint.Width.Value.Value / 2, wellPoint.TopElevation.Value.Value); //upleft
            PointXZ ll = new PointXZ(wellPoint.X.Value.Value - wellPoint.Width.Value.Value / 2, wellPoint.BottomElevation.Value.Value); //low left
            PointXZ lr = new PointXZ(wellPoint.X.Value.Value + wellPoint.Width.Value.Value / 2, wellPoint.BottomElevation.Value.Value); //low right
            PointXZ ur = new PointXZ(wellPoint.X.Value.Value + wellPoint.Width.Value.Value / 2, wellPoint.TopElevation.Value.Value); //upright
            PointXZ waterLevel = new PointXZ(wellPoint.X.Value.Value, wellPoint.WaterElevation.Value.Value);
            // Only the horizontal offset of 0.75 is in model units. The ±10 and -12 in p2 and p3
            // are added after the mapping, so they are in screen units.
            Point p1 = new Point(GeometryInfo.XPtoXS(ur.X.Value.Value + 0.75), GeometryInfo.ZPtoYS(waterLevel.Z.Value.Value));
            Point p2 = new Point(GeometryInfo.XPtoXS(ur.X.Value.Value + 0.75) + 10, GeometryInfo.ZPtoYS(waterLevel.Z.Value.Value) - 12);
            Point p3 = new Point(GeometryInfo.XPtoXS(ur.X.Value.Value + 0.75) - 10, GeometryInfo.ZPtoYS(waterLevel.Z.Value.Value) - 12);
            points.Add(p1);
            points.Add(p2);
            points.Add(p3);
            // Adding p1 again closes the outline, which matters if the points are drawn as an open
            // polyline.
            points.Add(p1);
            return points;
        }

        /// <summary>
        /// Logger
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
