/*
 * Shows a label next to a spring on the canvas, giving the spring's Z value followed by the length
 * unit of the current unit system. Recalculate maps the spring's model X and Z to a screen point,
 * refreshes the label text and moves the label to that point. SpringFigure holds this object as
 * its ExtraInfo and sets its Over and Selected flags.
 */
using log4net;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ParatiePlus.TransferObject;

namespace ParatiePlus.Drawing.Figure
{
    public class SpringExtraInfoFigure : BaseFigure
    {
        private static readonly ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        public SpringDO DrawingObject;

        /// <summary>
        /// Text label added to Canvas in the constructor; its content is rewritten on each
        /// Recalculate.
        /// </summary>
        public Label Quota;

        #region Constructors
        public SpringExtraInfoFigure() : base()
        {
        }

        public SpringExtraInfoFigure(GeometryInfo geometryInfo, Canvas canvas, SpringDO drawingObject, BaseModelObject modelObject, bool active) : this()
        {
            ModelObject = modelObject;
            GeometryInfo = geometryInfo;
            Canvas = canvas;
            DrawingObject = drawingObject;

            Quota = new Label();
            // Styles the label with the font used for springs before it is painted and added to
            // the canvas.
            FontManager.ApplyFontForSpring(Quota);
            Active = active;
            RepaintWithBrushes();

            Canvas.Children.Add(Quota);
        }
        #endregion

        protected override void Unselect()
        {
            base.Unselect();

            if (DrawingObject != null)
            {
                DrawingObject.Recalculate();
            }
        }

        /// <summary>
        /// Each call both updates the label's text (inside GetScreeApplicationPoint) and positions
        /// its top-left corner at the spring point.
        /// </summary>
        public override void Recalculate()
        {
            var p = GetScreeApplicationPoint();

            Canvas.SetLeft(Quota, p.X);
            Canvas.SetTop(Quota, p.Y);
        }

        public Point GetMouseXY()
        {
            return Mouse.GetPosition(Canvas);
        }

        /// <summary>
        /// Maps a screen point back to model XZ through the same GeometryInfo that is used for
        /// drawing.
        /// </summary>
        public PointXZ ConvertToXZ(Point point)
        {
            return GeometryInfo.PointStoPointXZP(point);
        }

        private Point GetScreeApplicationPoint()
        {
            // ModelObject is cast to Spring, so this figure expects a Spring model object.
            PointXZ spring = new PointXZ(((Spring)ModelObject).X, ((Spring)ModelObject).Z);
            Point pS = GeometryInfo.PointXZPtoPointS(spring);

            var uomLabel = UomSystem.GetUomLabel(ParatiePlusModel.Model.PhysicalQuantities.PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem);
            // The text is Z formatted by NumericUtils with the length unit label appended straight
            // after it, with no space.
            Quota.Content = $"{NumericUtils.PrintFormat(((Spring)ModelObject).Z)}{uomLabel}";

            return pS;
        }

        private void LayoutUpdate(object sender, EventArgs e)
        {
            Recalculate();
        }
    }
}
