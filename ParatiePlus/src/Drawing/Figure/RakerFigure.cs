/*
 * Draws a raker as a filled strip between its base point (X, Z) and the end point from
 * RakerDO.GetEndPoint, with the strip as wide as the raker's section. An optional waler is drawn
 * as a second polyline. Hover and selection are passed on to the linked RakerExtraInfoFigure label
 * as its Over and Selected flags. Click and unselect ask the drawing object to redraw, and a
 * double click opens the raker's property dialog. Recalculate accepts either a Raker or a RakerTO
 * in ModelObject, so the same figure can show a stored raker or one being edited.
 */
using log4net;
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.ContextMenu;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Environment = ParatiePlusModel.Model.Environment;
using Point = System.Windows.Point;

namespace ParatiePlus.Drawing.Figure
{
    public class RakerFigure : BaseFigure
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(RakerFigure));

        /// <summary>
        /// Equal to the number of polylines added to ShapeList before the WalerPoints.addBarShapes
        /// call.
        /// </summary>
        private static readonly int shapeCount = 2;

        public DrawingObject.RakerDO DrawingObject;
        public RakerExtraInfoFigure ExtraInfo;

        public RakerFigure()
        {
        }

        public RakerFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas, DrawingObject.RakerDO drawingObject, BaseModelObject modelObject, bool active, RakerExtraInfoFigure extraInfo)
        {
            ModelObject = modelObject;
            GeometryInfo = geometryInfo;
            Canvas = canvas;
            SensitiveCanvas = sensitiveCanvas;
            DrawingObject = drawingObject;
            ExtraInfo = extraInfo;


            Shape raker = new Polyline();
            Shape waler = new Polyline();

            StrokeBrush = new SolidColorBrush(Colors.Black);
            StrokeThicknessOriginal = 1;
            Brush = new SolidColorBrush(Colors.LightGray);

            ShapeList = new List<Shape>();
            ShapeList.Add(raker);
            ShapeList.Add(waler);

            // The raker and waler polylines are added first, so they take indexes 0 and 1, which
            // Recalculate relies on.
            WalerPoints.addBarShapes(this, shapeCount);
            AddShapeListToCanvas();

            (ShapeList[1] as Polyline).Fill = new SolidColorBrush(Colors.Gray);

            Active = active;
            RepaintWithBrushes();

            EnableMouseEventHandler();
            // The context menu is attached to the hit-test shape and is not kept in a field.
            new RakerContextMenu(this, MouseEventShape);
        }

        protected override void MouseEnter(object sender, MouseEventArgs e)
        {
            base.MouseEnter(sender, e);
            if (ExtraInfo != null)
            {
                ExtraInfo.Over = true;
            }
        }

        protected override void MouseLeave(object sender, MouseEventArgs e)
        {
            base.MouseLeave(sender, e);
            if (ExtraInfo != null)
            {
                ExtraInfo.Over = false;
            }
        }

        protected override void SingleClick()
        {
            base.SingleClick();

            if (DrawingObject != null)
            {
                DrawingObject.Recalculate();
            }

            if (ExtraInfo != null)
            {
                ExtraInfo.Selected = true;
            }
        }

        protected override void Unselect()
        {
            base.Unselect();

            if (DrawingObject != null)
            {
                DrawingObject.Recalculate();
            }

            if (ExtraInfo != null)
            {
                ExtraInfo.Selected = false;
            }
        }

        protected override void DoubleClick()
        {
            // The dialog is opened on the raker fetched again by Id from the service, not on the
            // object this figure draws.
            RakerPropertyView rakerPropertyView = new RakerPropertyView(ServiceLocator.RakerService.GetRakerById(ModelObject.Id));
            rakerPropertyView.ShowDialog();
        }

        public override void Recalculate()
        {
            // A transfer object is read as a RakerTO and anything else as a Raker. Either way it
            // is used through the Raker type below.
            Raker raker = (ModelObject is ITransferObject) ? ModelObject as RakerTO : ModelObject as Raker;

            List<System.Windows.Point> barShape = GetScreenBondBoundary(raker);
            (ShapeList[0] as Polyline).Points = new PointCollection();
            foreach (Point p in barShape)
            {
                (ShapeList[0] as Polyline).Points.Add(p);
            }

            // Without a waler, ShapeList[1] is emptied, so one removed during editing is no
            // longer drawn.
            if (raker.HasWaler && raker.Waler != null)
            {
                (ShapeList[1] as Polyline).Points = WalerPoints.getWalerShape(raker.Waler, new PointXZ(raker.X, raker.Z), this);
                ShapeList[1].Fill = new SolidColorBrush(Colors.Gray);
                WalerPoints.addBarShapes(this, shapeCount);
            }
            else
            {
                (ShapeList[1] as Polyline).Points = new PointCollection();
            }

        }

        /// <summary>
        /// Builds a closed five-point outline: the four corners of a strip of the section's width,
        /// laid along the line from the base point to the end point, with the first corner repeated
        /// to close it.
        /// </summary>
        public List<System.Windows.Point> GetScreenBondBoundary(Raker raker)
        {
            PhysicalLength conversion = ServiceLocator.ApplicationService.MeterUnitToCurrentUom;

            double width = GeometryInfo.PUZS * ModelAnalyzer.CalculateWallSectionWidth(raker.Section).Value.Value;
            Point p1 = new Point(GeometryInfo.XPtoXS(raker.X.Value.Value), GeometryInfo.ZPtoYS(raker.Z.Value.Value));
            Point p2 = GeometryInfo.PointXZPtoPointS(RakerDO.GetEndPoint(raker));

            double deltaY = -p1.Y + p2.Y;
            double deltaX = -p1.X + p2.X;
            // alpha is the axis angle measured from the screen Y direction. A zero deltaX gives π,
            // which puts the half-width offsets (cos, -sin) horizontal for a vertical raker.
            double alpha = (deltaX == 0) ? Math.PI : Math.Atan(deltaX / deltaY);

            List<Point> shape = new List<Point>();
            // Each corner is offset by half the width along (cos α, -sin α), which is at right
            // angles to the axis. For example, p1 (100,100), p2 (140,130) and width 10 give α =
            // atan(40/30), cos 0.6 and sin 0.8, an offset of (3,-4), and a first corner at
            // (103,96).
            shape.Add(new Point((p1.X + (width / 2 * Math.Cos(alpha))), (p1.Y - (width / 2 * Math.Sin(alpha)))));
            shape.Add(new Point((p2.X + (width / 2 * Math.Cos(alpha))), (p2.Y - (width / 2 * Math.Sin(alpha)))));
            shape.Add(new Point((p2.X - (width / 2 * Math.Cos(alpha))), (p2.Y + (width / 2 * Math.Sin(alpha)))));
            shape.Add(new Point((p1.X - (width / 2 * Math.Cos(alpha))), (p1.Y + (width / 2 * Math.Sin(alpha)))));
            shape.Add(new Point((p1.X + (width / 2 * Math.Cos(alpha))), (p1.Y - (width / 2 * Math.Sin(alpha)))));
            return shape;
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
