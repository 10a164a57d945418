/*
 * Draws a geogrid or soil-nail element on the model canvas as one dashed polyline plus one
 * straight line per nail, and keeps hover and selection flags in an ExtraInfo object. The
 * constructor asks ModelAnalyzer for nail end points in the current stage and creates the Line
 * shapes once, so the nail count at construction fixes how many Line shapes exist. Recalculate
 * rebuilds every screen coordinate from the model object: a single element runs from the top line
 * at X along its angle and length, otherwise the polyline follows the stage top line between X and
 * X2. A separate polyline with an invisible stroke receives the same points as the main polyline.
 */
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using ParatiePlus.Drawing.ContextMenu;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Service;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using ParatiePlusModelChecker;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net.Sockets;
using System.Reflection.Emit;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using System.Windows.Shapes;
using System.Xml.Linq;

namespace ParatiePlus.Drawing.Figure
{
    /// <summary>
    /// geogrid的视图绘制类
    /// </summary>
    public class GeogridFigure : BaseFigure
    { 
        /// <summary>
        /// 图形对象
        /// </summary>
        public GeogridDO DrawingObject;

        /// <summary>
        /// 图元额外信息，包括选中状态等
        /// </summary>
        public GeogridExtraInfoFigure ExtraInfo;

        /// <summary>
        /// Number of nails found by the last nail-position query; the initial 6 is replaced in the
        /// constructor and again in Recalculate, and the mouse handlers use it as a start index
        /// into ShapeList.
        /// </summary>
        private int shapeCount = 6; //图页中形状的数量

        /// <summary>
        /// Start and end model points of each nail, in the same order as the Line shapes stored at
        /// ShapeList[1] onward.
        /// </summary>
        private List<Tuple<PointXZ, PointXZ>> nailPoints = new List<Tuple<PointXZ, PointXZ>>(); //锚杆对应的坐标集

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public GeogridFigure() : base()
        {
        }

        /// <summary>
        /// 图页初始化
        /// </summary>
        /// <param name="geometryInfo">绘图信息</param>
        /// <param name="canvas">画布</param>
        /// <param name="sensitiveCanvas">敏感画布</param>
        /// <param name="drawingObject">图形对象</param>
        /// <param name="active">是否激活</param>
        public GeogridFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas, GeogridDO drawingObject, BaseModelObject modelObject, bool active, GeogridExtraInfoFigure extraInfo)
            : this()
        {
            ModelObject = modelObject;
            GeometryInfo = geometryInfo;
            Canvas = canvas;
            SensitiveCanvas = sensitiveCanvas;
            DrawingObject = drawingObject;
            ExtraInfo = extraInfo;
            // Nail positions are queried for the current stage, so the figure shows whichever
            // stage is current when it is built or recalculated.
            nailPoints = ModelAnalyzer.GetSoilNailsPositionsForGeogrid(modelObject as Geogrid, ServiceLocator.ApplicationService.CurrentStage);
            var line = new Polyline();
            // Green marks a single element of type GEOGRID; every other combination of type and
            // Single is drawn black.
            StrokeBrush = (modelObject as Geogrid).GeogridType == GeogridTypeEnum.GEOGRID && (modelObject as Geogrid).Single ? new SolidColorBrush(Colors.Green) :new SolidColorBrush(Colors.Black);
            StrokeThicknessOriginal = 4.0;
            // Only the main polyline is dashed (4 on, 2 off); the nail lines stay solid.
            line.StrokeDashArray = new DoubleCollection() { 4, 2, 4, 2 }; //设置虚线
            Brush = new SolidColorBrush(Colors.Transparent);
            MouseEventShape = new Polyline();
            // Alpha 0 makes this shape's stroke invisible; its width comes from the
            // MouseOverThickness setting and is refreshed in Recalculate.
            MouseEventShape.Stroke = new SolidColorBrush(System.Windows.Media.Color.FromArgb(0, 255, 0, 0));
            MouseEventShape.StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;
            ShapeList = new List<Shape>();
            ShapeList.Add(line);
            // Example: three nails give ShapeList = [polyline, line, line, line]; later
            // recalculations reuse these four shapes and never add or remove any.
            shapeCount = nailPoints.Count;
            for(int i = 0; i < shapeCount; i++)
            {
                // Soil nails are gray and other types green, the same rule Recalculate reapplies
                // to each nail line.
                ShapeList.Add(new Line() { Stroke = (modelObject as Geogrid).GeogridType == GeogridTypeEnum.SOIL_NAIL ? new SolidColorBrush(Colors.Gray) : new SolidColorBrush(Colors.Green), StrokeThickness = 2 });
            }
            // All shapes go on the canvas here with no coordinates yet; Recalculate is what sets
            // their points.
            AddShapeListToCanvas();
            Active = active;
            RepaintWithBrushes();
            EnableMouseEventHandler();
        }


        /// <summary>
        /// 覆盖了MouseEnter的方法。鼠标移入图元的事件
        /// </summary>
        /// <param name="sender">由于函数覆盖必须是object类型，应为BaseFigure类</param>
        /// <param name="e">参数</param>
        protected override void MouseEnter(object sender, MouseEventArgs e)
        {
            base.MouseEnter(sender, e);
            if (ExtraInfo != null)
            {
                // Over mirrors hover state in ExtraInfo; a null ExtraInfo is allowed and simply
                // skipped.
                ExtraInfo.Over = true;
            }
            // The loop starts at shapeCount, so while the nail count equals the one at
            // construction it reaches only the last shape in ShapeList.
            for (int i = shapeCount; i < ShapeList.Count; i++)
            {
                ShapeList[i].Fill = new SolidColorBrush(Colors.Salmon);
            }
        }

        /// <summary>
        /// 覆盖了MouseLeave的方法。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void MouseLeave(object sender, MouseEventArgs e)
        {
            base.MouseLeave(sender, e);
            if (ExtraInfo != null)
            {
                ExtraInfo.Over = false;
            }
            for (int i = shapeCount; i < ShapeList.Count; i++)
            {
                ShapeList[i].Fill = new SolidColorBrush(Colors.Salmon);
            }
            // Runs after Over is cleared, so anything reading ExtraInfo during the recalculation
            // sees Over as false.
            DrawingObject.Recalculate();
        }

        protected override void SingleClick()
        {
            base.SingleClick();
            // The drawing object may be null here; it is refreshed before Selected is set to true.
            DrawingObject?.Recalculate();
            if (ExtraInfo != null)
            {
                ExtraInfo.Selected = true;
            }
        }
        protected override void Unselect()
        {
            base.Unselect();
            // Mirrors SingleClick: refresh the drawing object, then clear Selected.
            DrawingObject?.Recalculate();
            if (ExtraInfo != null)
            {
                ExtraInfo.Selected = false;
            }
        }

       
        protected override void DoubleClick()
        {
            // The geogrid is looked up again by Id through GeogridService instead of passing
            // ModelObject, and ShowDialog blocks until the property window closes.
            GeogridPropertyView newViewPort = new GeogridPropertyView(ServiceLocator.GeogridService.GetGeogridById(ModelObject.Id));
            newViewPort.ShowDialog();
        }

        /// <summary>
        /// 用于属性改变的时候调用
        /// </summary>
        public override void Recalculate()
        {
            // The same stage feeds the nail query, the single-element start point and the top-line
            // polygon.
            var stage = ServiceLocator.ApplicationService.CurrentStage;
            Geogrid geopile;
            // A model object implementing ITransferObject is read as GeogridTO, anything else as
            // Geogrid; both end up in the same Geogrid variable.
            if(ModelObject is TransferObject.ITransferObject)
            {
                geopile = ModelObject as GeogridTO;
            }
            else
            {
                geopile = ModelObject as Geogrid;
            }
            this.nailPoints = ModelAnalyzer.GetSoilNailsPositionsForGeogrid(geopile, ServiceLocator.ApplicationService.CurrentStage);
            // shapeCount follows the new nail count but the number of Line shapes does not change,
            // so the loops below are bounded by both.
            shapeCount = nailPoints.Count;
            List<PointXZ> polygonPoints;
            if(geopile.Single)
            {
                // A missing angle defaults to 0, giving a horizontal element.
                var angle = geopile.Angle != null && geopile.Angle.Value.HasValue ? geopile.Angle.ToRadiant() : 0;
                // The start point sits on the stage top line at the element's X.
                var startPoint = ModelAnalyzer.GetTopLineElevationOnX(geopile.X.Value.Value, stage);
                polygonPoints = new List<PointXZ>();
                polygonPoints.Add(startPoint);
                // Example: angle 30°, length 10, start (2, 5) gives end (2 + 8.66, 5 - 5) =
                // (10.66, 0); a positive angle points downward because Z is reduced.
                polygonPoints.Add(new PointXZ(startPoint.X + Math.Cos(angle) * geopile.Length, startPoint.Z - Math.Sin(angle) * geopile.Length));
            }
            else
            {
                // A non-single element follows the stage top line from X to X2, so the polyline
                // can have many vertices.
                polygonPoints = ServiceLocator.TopLineService.GetTopLinePolygonInStage(stage, geopile.X, geopile.X2);
            }
            // Re-read on every recalculation so a changed MouseOverThickness setting takes effect.
            MouseEventShape.StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;
            (ShapeList[0] as Polyline).Points = new PointCollection();
            (MouseEventShape as Polyline).Points = new PointCollection();
            // Fresh PointCollections are assigned just above, and the visible polyline and the hit
            // shape receive identical converted points.
            foreach (var point in polygonPoints)
            {
                (ShapeList[0] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(point));
                (MouseEventShape as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(point));
            }
            // Line i+1 holds nail i; the bound i < ShapeList.Count - 1 skips nails beyond the Line
            // shapes made in the constructor. Example: 3 lines and 5 nails draw only nails 0 to 2.
            for(int i = 0; i < shapeCount && i < ShapeList.Count - 1; i++)
            {
                (ShapeList[i + 1] as Line).X1 = GeometryInfo.PointXZPtoPointS(nailPoints[i].Item1).X;
                (ShapeList[i + 1] as Line).Y1 = GeometryInfo.PointXZPtoPointS(nailPoints[i].Item1).Y;
                (ShapeList[i + 1] as Line).X2 = GeometryInfo.PointXZPtoPointS(nailPoints[i].Item2).X;
                (ShapeList[i + 1] as Line).Y2 = GeometryInfo.PointXZPtoPointS(nailPoints[i].Item2).Y;
                (ShapeList[i + 1] as Line).Stroke = (ModelObject as Geogrid).GeogridType == GeogridTypeEnum.SOIL_NAIL ? new SolidColorBrush(Colors.Gray) : new SolidColorBrush(Colors.Green);
                (ShapeList[i + 1] as Line).StrokeThickness = 2;
            }
            // Line shapes beyond the current number of nails are reduced to zero length so nothing is drawn for them.
            for(int i = shapeCount; i < ShapeList.Count - 1; i++)
            {
                (ShapeList[i + 1] as Line).X1 = 0;
                (ShapeList[i + 1] as Line).Y1 = 0;
                (ShapeList[i + 1] as Line).X2 = 0;
                (ShapeList[i + 1] as Line).Y2 = 0;
            }
        }

        /// <summary>
        /// 获得鼠标的位置
        /// </summary>
        /// <returns>鼠标的位置</returns>
        public Point GetMouseXY()
        {
            // Position is relative to Canvas, in screen units.
            return Mouse.GetPosition(Canvas);
        }

         
        /// <summary>
        /// 将鼠标的位置转为模型坐标系统的位置
        /// </summary>
        /// <param name="point">鼠标位置</param>
        /// <returns>坐标点</returns>
        public PointXZ ConvertToXZ(Point point)
        {
            // GeometryInfo maps a canvas point into model X/Z, the opposite direction of
            // PointXZPtoPointS used in Recalculate.
            return GeometryInfo.PointStoPointXZP(point);
        }
    }
}
