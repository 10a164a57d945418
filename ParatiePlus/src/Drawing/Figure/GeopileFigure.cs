/*
 * Draws a geopile as a closed rectangle plus a second shape, and supplies static helpers that turn
 * a Geopile into model-space position and size. The rectangle's left edge is the pile X minus half
 * the wall section width, its top is TopElevation and its height is top minus bottom elevation.
 * Recalculate rebuilds both polylines and resizes a rectangular hit shape from the current model
 * values; for a secant concrete section the second shape is a dashed inner rectangle, otherwise a
 * dash-dot vertical line at the pile X. Clicks refresh the drawing object, and a double click
 * opens the pile's property dialog.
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
using System.Net.Sockets;
using System.Reflection.Emit;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using System.Windows.Shapes;
using System.Xml.Linq;

namespace ParatiePlus.Drawing.Figure
{
    /// <summary>
    /// Unlike the geogrid figure, this figure keeps no extra hover or selection info object, only
    /// its drawing object.
    /// </summary>
    public class GeopileFigure : BaseFigure
    {
        /// <summary>
        /// 图形对象
        /// </summary>
        public GeopileDO DrawingObject;

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public GeopileFigure() : base()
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
        public GeopileFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas, GeopileDO drawingObject, BaseModelObject modelObject, bool active)
            : this()
        {
            ModelObject = modelObject;
            GeometryInfo = geometryInfo;
            Canvas = canvas;
            SensitiveCanvas = sensitiveCanvas;
            Active = active;
            StrokeBrush = new SolidColorBrush(Colors.Black);
            StrokeThicknessOriginal = 1;
            Brush = new SolidColorBrush(Colors.SlateGray);
            // The hit shape is a Rectangle placed with Canvas.SetLeft and SetTop in Recalculate,
            // with a fully transparent stroke.
            MouseEventShape = new Rectangle();
            MouseEventShape.Stroke = new SolidColorBrush(System.Windows.Media.Color.FromArgb(0, 255, 0, 0));
            MouseEventShape.StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;
            // t becomes the outline rectangle and c the secant inner shape or axis line; both
            // start with no points until Recalculate fills them.
            var t = new Polyline();
            var c = new Polyline();
            DrawingObject = drawingObject;
            ShapeList = new List<Shape>();
            ShapeList.Add(t);
            ShapeList.Add(c);
            AddShapeListToCanvas();
            RepaintWithBrushes();
            EnableMouseEventHandler();
            var menu = new GeopileContextMenu(this, MouseEventShape);
        }

        /// <summary>
        /// 从pile层面计算出X坐标
        /// </summary>
        /// <returns></returns>
        public static PhysicalLength CalculatePhysicalX(Geopile geopile)
        {
            // Without a pile or section the X falls back to 0. Example: X = 5 and section width 2
            // give a left edge of 5 - 2/2 = 4.
            if(geopile != null && geopile.Section != null)
            {
                double x, totalWidth;
                x = geopile.X.Value.Value;
                totalWidth = ModelAnalyzer.CalculateWallSectionWidth(geopile.Section).Value.Value;
                return new PhysicalLength(x - totalWidth / 2);
            }

            return new PhysicalLength(0);
        }

        /// <summary>
        /// 从pile层面计算出Z坐标
        /// </summary>
        /// <returns></returns>
        public static PhysicalLength CalculatePhysicalZ(Geopile geopile)
        {
            return geopile.TopElevation;
        }

        public static double CalculatePhysicalZValue(Geopile geopile)
        {
            // Reads the nested Value twice, so TopElevation and its inner value must both be set.
            return geopile.TopElevation.Value.Value;
        }

        /// <summary>
        /// 从pile层面面计算出宽度
        /// </summary>
        /// <returns></returns>
        public static PhysicalLength CalculatePhysicalWidth(Geopile geopile)
        {
            // The whole wall section width, the same value CalculatePhysicalX halves to find the
            // left edge.
            return ModelAnalyzer.CalculateWallSectionWidth(geopile.Section);
        }

        /// <summary>
        /// 从pile层面计算出高度
        /// </summary>
        /// <returns></returns>
        public static PhysicalLength CalculatePhysicalHeight(Geopile geopile)
        {
            return new PhysicalLength(CalculatePhysicalHeightValue(geopile));
        }

        public static double CalculatePhysicalHeightValue(Geopile geopile)
        {
            // Example: top 10 and bottom 2 give a height of 8; a bottom above the top gives a
            // negative height.
            return geopile.TopElevation.Value.Value - geopile.BottomElevation.Value.Value;
        }

        protected override void SingleClick()
        {
            base.SingleClick();

            // The base class handles the click first; the drawing object, which may be null, is
            // refreshed afterwards.
            DrawingObject?.Recalculate();
        }
        protected override void Unselect()
        {
            base.Unselect();

            DrawingObject?.Recalculate();
        }

        /// <summary>
        /// 用于属性改变的时候调用
        /// </summary>
        public override void Recalculate()
        {
            var geopile = ModelObject as Geopile;
            GeneralSection section = (ModelObject as Geopile).Section;
            // Nothing is redrawn when ModelObject is not a Geopile.
            if (geopile == null)
                return;
            PhysicalLength z, h, x, w, opening, bottom;
            z = geopile.TopElevation;
            // Example: top elevation 10, bottom 2 gives h = 8, used for the lower corners z - h.
            h = new PhysicalLength(((ModelObject as Geopile).TopElevation.Value.Value - (ModelObject as Geopile).BottomElevation.Value.Value));
            x = CalculatePhysicalX(geopile);
            w = CalculatePhysicalWidth(geopile);
            opening = null;
            if (opening == null || opening.Value == null)
            {
                opening = new PhysicalLength(0.0);
            }
            // opening is fixed at zero above, so drawingW equals w whatever the section type.
            PhysicalLength drawingW = geopile.Section.SectionType == WallSectionTypeEnum.SOLID_OR_PILES ? new PhysicalLength(w) : new PhysicalLength(w + opening);
            w = new PhysicalLength(w);

            //注意y跟z的计量是相反的
            PointXZ p1 = new PointXZ(x, z);
            // Corners run top-left, top-right, bottom-right, bottom-left on screen, and p1 is
            // added again to close the outline.
            PointXZ p2 = new PointXZ(x + drawingW, z);
            PointXZ p3 = new PointXZ(x + drawingW, z - h);
            PointXZ p4 = new PointXZ(x, z - h);
            (ShapeList[0] as Polyline).Points = new PointCollection();
            (ShapeList[1] as Polyline).Points = new PointCollection();
            // The hit rectangle is anchored at the top-left corner; its width converts drawingW as
            // an X coordinate and subtracts the origin's screen X to get a screen length, and its
            // height does the same with h against POZS, using Abs because screen Y runs opposite
            // to Z.
            Canvas.SetLeft(MouseEventShape, GeometryInfo.XPtoXS(x));
            Canvas.SetTop(MouseEventShape, GeometryInfo.ZPtoYS(z));
            (MouseEventShape as Rectangle).Width = GeometryInfo.XPtoXS(drawingW) - GeometryInfo.POXS;
            (MouseEventShape as Rectangle).Height = Math.Abs(GeometryInfo.POZS - GeometryInfo.ZPtoYS(h));
            (ShapeList[0] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(p1));
            (ShapeList[0] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(p2));
            (ShapeList[0] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(p3));
            (ShapeList[0] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(p4));
            (ShapeList[0] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(p1));

            //如果是jetgrouting的那种形状,给geopile绘图多一个形状
            if (section.ConcreteSectionType == ConcreteSectionTypeEnum.Secant)
            {
                // beta is 1, so the first choice of each pair below applies: the inner rectangle
                // spans from x + webW to x + drawingW over the full height, drawn dashed 6 on, 6
                // off.
                double beta = 1;
                PhysicalLength webW = section.ConcreteWebLength;
                PhysicalLength flangeT = section.ConcreteFrontThickness;
                PhysicalLength drawW1 = beta > 0 ? new PhysicalLength(webW) : new PhysicalLength(0);
                PhysicalLength drawW2 = beta > 0 ? new PhysicalLength(drawingW) : new PhysicalLength(flangeT);
                // Example: x = 4, webW 0.5 and drawingW 2 give an inner rectangle from X 4.5 to 6.
                PointXZ p21 = new PointXZ(x + drawW1, z);
                PointXZ p22 = new PointXZ(x + drawW2, z);
                PointXZ p23 = new PointXZ(x + drawW2, z - h);
                PointXZ p24 = new PointXZ(x + drawW1, z - h);
                (ShapeList[1] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(p21));
                (ShapeList[1] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(p22));
                (ShapeList[1] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(p23));
                (ShapeList[1] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(p24));
                (ShapeList[1] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(p21));
                (ShapeList[1] as Polyline).StrokeDashArray = new DoubleCollection() { 6, 6 };
            }
            else
            {
                // Other section types get a dash-dot line at the pile X; with the outline starting
                // half a width to its left, this line sits in the middle of the outline.
                double x0 = geopile.X.Value.Value; //geopile的X坐标
                PointXZ p01, p02;
                p01 = new PointXZ(x0, z);
                p02 = new PointXZ(x0, z - h);
                (ShapeList[1] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(p01));
                (ShapeList[1] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(p02));
                (ShapeList[1] as Polyline).StrokeDashArray = new DoubleCollection() { 6, 6, 2, 2 };
            }
        }


        protected override void DoubleClick()
        {
            // The pile is fetched again by Id through GeopileService, and ShowDialog blocks until
            // the property window closes.
            GeopilePropertyView newViewPort = new GeopilePropertyView(ServiceLocator.GeopileService.GetGeopileById(ModelObject.Id));
            newViewPort.ShowDialog();
        }
    }


}
