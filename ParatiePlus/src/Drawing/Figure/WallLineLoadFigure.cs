using ParatiePlus.Drawing.ContextMenu;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.Figure
{
    /// <summary>
    /// Draws one wall line load as a single polyline: an arrow at the load elevation, WidthFigure
    /// long, pointing at the wall from the side its handle and extra info sit on.
    /// </summary>
    public class WallLineLoadFigure : BaseFigure
    {
        public WallLineLoadDO DrawingObject;

        public WallLineLoadFigure() : base() { }

        public WallLineLoadFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas, WallLineLoadDO drawingObject, BaseModelObject modelObject, bool active) : this()
        {
            this.ModelObject = modelObject;
            this.GeometryInfo = geometryInfo;
            this.Canvas = canvas;
            this.SensitiveCanvas = sensitiveCanvas;
            this.DrawingObject = drawingObject;

            // ShapeList[0] is the only drawn shape; Recalculate casts it back to Polyline.
            Shape firstShape = new Polyline();

            this.StrokeBrush = new SolidColorBrush(Colors.Black);
            this.StrokeThicknessOriginal = 1;
            this.Brush = null;
            this.MouseEventShape = new Polyline();
            // Fully transparent stroke: the hit-test shape catches mouse events without being
            // seen.
            MouseEventShape.Stroke = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0));

            this.ShapeList = new List<Shape>();
            this.ShapeList.Add(firstShape);

            this.AddShapeListToCanvas();

            this.Active = active;

            this.RepaintWithBrushes();

            this.EnableMouseEventHandler();
            new WallLineLoadContextMenu(this, this.MouseEventShape);
        }

        protected override void SingleClick()
        {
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
        /// Opens a modal property dialog on the line load looked up by the model object's Id.
        /// </summary>
        protected override void DoubleClick()
        {
            WallLineLoad wallLineLoad = ServiceLocator.WallLineLoadService.GetWallLineLoadById(ModelObject.Id);

            WallLineLoadPropertyView wallLineLoadPropView = new WallLineLoadPropertyView(wallLineLoad);
            wallLineLoadPropView.ShowDialog();
        }

        public override void Recalculate()
        {
            WallLineLoad wallLineLoad = ModelObject as WallLineLoad;
            PhysicalLength meterToUom = ServiceLocator.ApplicationService.MeterUnitToCurrentUom;
            // Same side as the handle and the extra info: Px of 0 or more draws the arrow from the
            // negative X side.
            int sign = wallLineLoad.Px.Value.Value >= 0 ? -1 : 1;

            double width = this.DrawingObject.WidthFigure * meterToUom.Value.Value * sign;
            double wallX = wallLineLoad.Wall.X.Value.Value;
            double z = wallLineLoad.Elevation.Value.Value;
            double arrowWidth = 0.03 * meterToUom.Value.Value * sign;
            double arrowHeight = 0.03 * meterToUom.Value.Value;

            // Tail, head on the wall, then the two arrow ticks.
            List<PointXZ> templist = new List<PointXZ>();
            templist.Add(new PointXZ(wallX + width, z));
            templist.Add(new PointXZ(wallX, z));
            templist.Add(new PointXZ(wallX + arrowWidth, z - arrowHeight));
            templist.Add(new PointXZ(wallX, z));
            templist.Add(new PointXZ(wallX + arrowWidth, z + arrowHeight));
            MouseEventShape.StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;

            (this.ShapeList[0] as Polyline).Points = new PointCollection();
            (this.MouseEventShape as Polyline).Points = new PointCollection();
            foreach (PointXZ p in templist)
            {
                (this.ShapeList[0] as Polyline).Points.Add(this.GeometryInfo.PointXZPtoPointS(p));
            }

            (this.MouseEventShape as Polyline).Points.Add(this.GeometryInfo.PointXZPtoPointS(templist[0]));
            (this.MouseEventShape as Polyline).Points.Add(this.GeometryInfo.PointXZPtoPointS(templist[1]));
        }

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
