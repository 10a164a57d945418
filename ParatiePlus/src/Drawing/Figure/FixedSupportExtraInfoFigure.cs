/*
 * Shows a fixed support's Z value with its length unit as a label at the support's screen
 * position. Recalculate asks GetScreeApplicationPoint for that position, and that call also
 * refreshes the label text. Recalculate then moves the label's top-left corner to the position.
 * Unselect makes the owning FixedSupportDO recalculate.
 */
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using log4net;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Net.Mail;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ParatiePlus.UI.View;

namespace ParatiePlus.Drawing.Figure
{
    public class FixedSupportExtraInfoFigure : BaseFigure
    {
        static readonly ILog logger = LogManager.GetLogger(typeof(FixedSupportExtraInfoFigure));
        public FixedSupportDO DrawingObject;
        public Label Quota;
        public FixedSupportExtraInfoFigure() { }
        public FixedSupportExtraInfoFigure(GeometryInfo geometryInfo, Canvas canvas, FixedSupportDO drawingObject, BaseModelObject modelObject, bool active) : this()
        {
            // ModelObject must be a FixedSupport, because GetScreeApplicationPoint casts it
            // directly and throws InvalidCastException for any other type.
            this.ModelObject = modelObject;
            this.GeometryInfo = geometryInfo;
            this.Canvas = canvas;
            this.DrawingObject = drawingObject;

            this.Quota = new Label();
            FontManager.ApplyFontForFixedSupport(Quota);
            this.Active = active;
            this.RepaintWithBrushes();

            this.Canvas.Children.Add(this.Quota);
        }
        protected override void Unselect()
        {
            base.Unselect();
            if (this.DrawingObject != null)
            {
                this.DrawingObject.Recalculate();
            }
        }

        public override void Recalculate()
        {
            // Only positions the label; its top-left corner lands on the support point, so the
            // text extends below and to the right of it.
            Point xys = this.GetScreeApplicationPoint();
            Canvas.SetLeft(this.Quota, xys.X);
            Canvas.SetTop(this.Quota, xys.Y);
        }
        public Point GetMouseXY()
        {
            Point xys = Mouse.GetPosition(this.Canvas);
            return xys;
        }
        public PointXZ ConvertToXZ(Point point)
        {
            return this.GeometryInfo.PointStoPointXZP(point);
        }
        private Point GetScreeApplicationPoint()
        {
            // Builds the point from the support's X and Z and maps it to screen coordinates
            // through GeometryInfo.
            PointXZ xzPoint = new PointXZ(((FixedSupport)this.ModelObject).X, ((FixedSupport)this.ModelObject).Z);
            Point point = this.GeometryInfo.PointXZPtoPointS(xzPoint);
            // The unit label comes from the current global unit system and follows the number
            // directly, with no space.
            string uomLabel = UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem);
            // Because Content is set here, every Recalculate also refreshes the text.
            this.Quota.Content = NumericUtils.PrintFormat(((FixedSupport)this.ModelObject).Z) + uomLabel;
            return point;
        }
        private void LayoutUpdate(object sender, EventArgs e)
        {
            this.Recalculate();
        }
    }
}
