/*
 * Draws a fixed support as a short horizontal line with a small grey circle at its centre, and an
 * invisible line on top that takes mouse input and carries a context menu. Hover, click and
 * unselect are passed on to an optional FixedSupportExtraInfoFigure through its Over and Selected
 * flags. Click and unselect also make the owning FixedSupportDO recalculate. Recalculate reads X
 * and Z from the model object, which may be a FixedSupportTO or a FixedSupport, and lays out all
 * the shapes from them. A double click opens the property dialog for the support looked up by id.
 */
using ParatiePlus.Drawing.ContextMenu;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using log4net;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using System.Net.Mail;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.Figure
{
    public class FixedSupportFigure : BaseFigure
    {
        static readonly ILog logger = LogManager.GetLogger(typeof(FixedSupportFigure));
        public FixedSupportDO DrawingObject;
        public FixedSupportExtraInfoFigure ExtraInfo;
        public FixedSupportFigure() { }
        public FixedSupportFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas, FixedSupportDO drawingObject, BaseModelObject modelObject, bool active, FixedSupportExtraInfoFigure extraInfo) : this()
        {
            this.ModelObject = modelObject;
            this.GeometryInfo = geometryInfo;
            this.Canvas = canvas;
            this.SensitiveCanvas = sensitiveCanvas;
            this.DrawingObject = drawingObject;
            this.ExtraInfo = extraInfo;

            Shape line = new Line();
            Shape ellipse = new Ellipse();
            // The circle is 8 pixels wide; Recalculate offsets it by half its size to centre it on
            // the support point.
            ellipse.Width = ellipse.Height = 8;
            this.StrokeBrush = new SolidColorBrush(Colors.Black);
            this.StrokeThicknessOriginal = 2;
            this.Brush = new SolidColorBrush(Colors.LightGray);
            this.MouseEventShape = new Line();
            // With alpha 0 the hit line stays invisible; its thickness is set in Recalculate.
            this.MouseEventShape.Stroke = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0));
            this.ShapeList = new List<Shape>();
            this.ShapeList.Add(line);
            // The order matters: Recalculate reads index 0 as the line and index 1 as the ellipse.
            this.ShapeList.Add(ellipse);

            this.AddShapeListToCanvas();

            this.Active = active;
            this.RepaintWithBrushes();

            this.EnableMouseEventHandler();

            // The menu is attached to MouseEventShape and is not kept in a field.
            new FixedSupportContextMenu(this, this.MouseEventShape);
        }
        protected override void MouseEnter(object sender, MouseEventArgs e)
        {
            base.MouseEnter(sender, e);

            // ExtraInfo is optional; without it only the base hover behaviour runs.
            if (this.ExtraInfo != null)
            {
                this.ExtraInfo.Over = true;
            }
        }
        protected override void MouseLeave(object sender, MouseEventArgs e)
        {
            base.MouseLeave(sender, e);
            if (this.ExtraInfo != null)
            {
                this.ExtraInfo.Over = false;
            }
        }
        protected override void SingleClick()
        {
            base.SingleClick();
            if (this.DrawingObject != null)
            {
                this.DrawingObject.Recalculate();
            }
            // Flags the extra-info label as selected together with this figure, and Unselect
            // clears the flag again.
            if (this.ExtraInfo != null)
            {
                this.ExtraInfo.Selected = true;
            }
        }
        protected override void Unselect()
        {
            base.Unselect();
            if (this.DrawingObject != null)
            {
                this.DrawingObject.Recalculate();
            }
            if (this.ExtraInfo != null)
            {
                this.ExtraInfo.Selected = false;
            }
        }
        protected override void DoubleClick()
        {
            
            // Passes the dialog the support that FixedSupportService returns for ModelObject.Id.
            FixedSupportPropertyView fixedSupportPropertyView = new FixedSupportPropertyView(ServiceLocator.FixedSupportService.GetFixedSupportById(ModelObject.Id));
            fixedSupportPropertyView.ShowDialog();
        }

        public override void Recalculate()
        {
            // When ModelObject implements ITransferObject it is read as a FixedSupportTO,
            // otherwise as a FixedSupport; either way X and Z are then read through
            // BaseStructuralElement.
            BaseStructuralElement el = this.ModelObject is ITransferObject ? (this.ModelObject as FixedSupportTO) : (this.ModelObject as FixedSupport);
            double z = el.Z.Value.Value;
            double x = el.X.Value.Value;
            // The line length is 1.5 times MeterUnitToCurrentUom; with a factor of 1 it spans x -
            // 0.75 to x + 0.75, centred on x.
            double sizeExtraLength = 1.5;
            double freeWidthStructure = sizeExtraLength * ServiceLocator.ApplicationService.MeterUnitToCurrentUom.Value.Value;
            (this.ShapeList[0] as Line).Y1 = (this.ShapeList[0] as Line).Y2 = this.GeometryInfo.ZPtoYS(z);
            (this.ShapeList[0] as Line).X1 = this.GeometryInfo.XPtoXS(x - freeWidthStructure / 2);
            (this.ShapeList[0] as Line).X2 = this.GeometryInfo.XPtoXS(x + freeWidthStructure / 2);
            // Subtracting half the width and height centres the 8 by 8 ellipse, so its left edge
            // sits 4 pixels left of the support's screen x.
            Canvas.SetLeft(this.ShapeList[1] as Ellipse, this.GeometryInfo.XPtoXS(x) - (this.ShapeList[1] as Ellipse).Width / 2);
            Canvas.SetTop(this.ShapeList[1] as Ellipse, this.GeometryInfo.ZPtoYS(z) - (this.ShapeList[1] as Ellipse).Height / 2);

            (this.MouseEventShape as Line).Y1 = (this.MouseEventShape as Line).Y2 = (this.ShapeList[0] as Line).Y1;
            (this.MouseEventShape as Line).X1 = (this.ShapeList[0] as Line).X1;
            (this.MouseEventShape as Line).X2 = (this.ShapeList[0] as Line).X2;
            // The hit-line thickness is fixed at 4, whereas DredFigure takes its thickness from
            // the view setting.
            this.MouseEventShape.StrokeThickness = 4;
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
