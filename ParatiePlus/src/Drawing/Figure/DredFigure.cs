/*
 * Draws a dash-dot horizontal line at a Dred level across its wall, with a transparent copy of the
 * line on top that receives mouse events. Recalculate maps Zred to a screen y and spans the line a
 * fixed fraction of the section width on either side of the chosen wall's x. Clicking or
 * unselecting the figure makes the owning DredDO recalculate. A double click opens the Dred
 * property dialog.
 */
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using log4net;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Net.Mail;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.Figure
{
    public class DredFigure : BaseFigure
    {
        static readonly ILog logger = LogManager.GetLogger(typeof(DredFigure));
        public DredDO DrawingObject;
        public Dred Dred;
        public Stage Stage;
        public DredFigure() { }
        public DredFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas, DredDO drawingObject, Dred dred, Stage stage, bool active) : this()
        {
            this.ModelObject = null;
            this.GeometryInfo = geometryInfo;
            this.Canvas = canvas;
            this.SensitiveCanvas = sensitiveCanvas;
            this.DrawingObject = drawingObject;
            this.Dred = dred;
            this.Stage = stage;

            Shape line = new Line();
            // The dash pattern 4, 2, 1, 2 gives a dash, a gap, a dot and a gap, measured in
            // multiples of the stroke thickness.
            line.StrokeDashArray = new DoubleCollection() { 4, 2, 1, 2 };
            this.StrokeBrush = new SolidColorBrush(Colors.OrangeRed);
            this.StrokeThicknessOriginal = 2;
            this.MouseEventShape = new Line();
            // With alpha 0 the hit line stays invisible but still catches mouse input across its
            // stroke width.
            this.MouseEventShape.Stroke = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0));
            this.MouseEventShape.StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;
            this.ShapeList = new List<Shape>();
            this.ShapeList.Add(line);

            // ShapeList must already hold the line, because this call places the list's shapes on
            // the canvas.
            this.AddShapeListToCanvas();

            this.Active = active;
            this.RepaintWithBrushes();

            this.EnableMouseEventHandler();
        }
        protected override void SingleClick()
        {
            base.SingleClick();
            if (this.DrawingObject != null)
            {
                this.DrawingObject.Recalculate();
            }
        }
        protected override void Unselect()
        {
            base.Unselect();
            if (this.DrawingObject != null)
            {
                this.DrawingObject.Recalculate();
            }
        }
        protected override void DoubleClick()
        {
            // Opens a modal dialog, so the call blocks until the dialog is closed.
            var seepagePropertyView = new DredPropertyView();
            seepagePropertyView.ShowDialog();
        }
        public override void Recalculate()
        {
            DesignSection designSection = this.Stage.Parent;

            // Zred must hold a value here, because Value.Value throws InvalidOperationException on
            // an empty nullable.
            double zRed = this.Dred.Zred.Value.Value;
            (this.ShapeList[0] as Line).Y1 = (this.ShapeList[0] as Line).Y2 = this.GeometryInfo.ZPtoYS(zRed);
            // This is the half-length of the line; with XMin -20 and XMax 10, extra is 2, so the
            // line runs from wall.X - 2 to wall.X + 2 in model units.
            double extra = (Math.Abs((designSection.XMin).Value.Value) + Math.Abs((designSection.XMax).Value.Value)) / 15;
            // The enabled wall whose side matches Dred.Wall.WallPlacement replaces the default
            // Wall; otherwise the default instance's X is used.
            Wall wall = new Wall();
            if (designSection.WallLeft != null && designSection.WallLeft.IsEnabled && this.Dred.Wall.WallPlacement == WallPlacementEnum.LEFT)
                wall = designSection.WallLeft;
            if (designSection.WallRight != null && designSection.WallRight.IsEnabled && this.Dred.Wall.WallPlacement == WallPlacementEnum.RIGHT)
                wall = designSection.WallRight;
            double xq1 = wall.X.Value.Value - extra;
            double xq2 = wall.X.Value.Value + extra;
            (this.ShapeList[0] as Line).X1 = this.GeometryInfo.XPtoXS(xq1);
            (this.ShapeList[0] as Line).X2 = this.GeometryInfo.XPtoXS(xq2);

            // The thickness is reread from the view settings on every recalculation, so a changed
            // mouse-over thickness takes effect at the next redraw. The hit line then copies the
            // drawn line's endpoints so the two stay aligned.
            this.MouseEventShape.StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;
             
            (this.MouseEventShape as Line).Y1 = (this.MouseEventShape as Line).Y2 = (this.ShapeList[0] as Line).Y1;
            (this.MouseEventShape as Line).X1 = (this.ShapeList[0] as Line).X1;
            (this.MouseEventShape as Line).X2 = (this.ShapeList[0] as Line).X2;
        }
        public Point GetMouseXY()
        {
            Point xys = Mouse.GetPosition(this.Canvas);
            return xys;
        }
        public PointXZ ConvertToXZ(Point point)
        {
            // Maps a canvas point to model coordinates through GeometryInfo.PointStoPointXZP.
            return this.GeometryInfo.PointStoPointXZP(point);
        }
    }
}
