/*
 * Places a text label next to a wall line load on a WPF canvas. The label lists the load's nonzero
 * horizontal force, vertical force and moment, each shown times the multiplier the current stage
 * assigns to the load. The constructor stores the geometry, canvas, drawing object, model object
 * and stage, adds three line shapes and four labels to the canvas, and paints the shapes.
 * Recalculate reads the load from ModelObject, which must be a WallLineLoad, rebuilds the text of
 * Text and moves it beside the wall at the load's elevation. GetMouseXY and ConvertToXZ map
 * between canvas pixels and model coordinates through the same GeometryInfo.
 */
using log4net;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.Figure
{
    public class WallLineLoadExtraInfoFigure : BaseFigure
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(WallLineLoadExtraInfoFigure));

        /// <summary>
        /// Drawing object of the same load. Its WidthFigure sets how far from the wall the label is
        /// anchored, and it is recalculated when this figure is unselected.
        /// </summary>
        public WallLineLoadDO DrawingObject;

        public Label Text;

        public Label TextRight;

        public Label TextMoment;

        public Label TextRightMoment;

        /// <summary>
        /// Stage whose multiplier for this load is printed; Recalculate looks it up in the stage
        /// dependent data of Stage.Parent.
        /// </summary>
        public Stage Stage;

        public WallLineLoadExtraInfoFigure()
        {
        }

        /// <summary>
        /// The shapes must be in ShapeList before AddShapeListToCanvas runs. The labels are added
        /// to the canvas after the shapes, so at equal z-index WPF draws them on top of the lines.
        /// </summary>
        public WallLineLoadExtraInfoFigure(GeometryInfo geometryInfo, Canvas canvas, WallLineLoadDO drawingObject, BaseModelObject modelObject, Stage stage) : this()
        {
            this.ModelObject = modelObject;
            this.GeometryInfo = geometryInfo;
            this.Canvas = canvas;
            this.DrawingObject = drawingObject;
            this.Stage = stage;
            Shape a = new Line();
            Shape a2 = new Line();
            Shape a3 = new Line();
            this.StrokeBrush = new SolidColorBrush(Colors.Black);
            this.StrokeThicknessOriginal = 1.0;
            this.Brush = new SolidColorBrush(Colors.LightGray);
            this.StrokeBrush = new SolidColorBrush(Colors.Black);
            this.StrokeThicknessOriginal = 1.0;
            this.Brush = new SolidColorBrush(Colors.LightGray);
            this.Text = new Label();
            FontManager.ApplyFontForWallLineLoad(this.Text);
            this.TextRight = new Label();
            FontManager.ApplyFontForWallLineLoad(this.TextRight);
            this.TextMoment = new Label();
            FontManager.ApplyFontForWallLineLoad(this.TextMoment);
            this.TextRightMoment = new Label();
            FontManager.ApplyFontForWallLineLoad(this.TextRightMoment);
            this.TextMoment.Margin = new Thickness(2.0);
            this.ShapeList = new List<Shape>();
            this.ShapeList.Add(a);
            this.ShapeList.Add(a2);
            this.ShapeList.Add(a3);
            this.AddShapeListToCanvas();
            this.Active = true;
            this.RepaintWithBrushes();
            this.Canvas.Children.Add(this.Text);
            this.Canvas.Children.Add(this.TextRight);
            this.Canvas.Children.Add(this.TextMoment);
            this.Canvas.Children.Add(this.TextRightMoment);
        }

        protected override void Unselect()
        {
            base.Unselect();
            // After the base unselect, only the drawing object is redrawn. A figure built with the
            // empty constructor has no drawing object and skips this step.
            if (this.DrawingObject != null)
            {
                this.DrawingObject.Recalculate();
            }
        }

        public override void Recalculate()
        {
            // Factor from meters to the current length unit. Its Value must be set, since
            // value.Value below throws otherwise.
            PhysicalLength x = ServiceLocator.ApplicationService.MeterUnitToCurrentUom;
            double? value = ((PhysicalBase)(this.ModelObject as WallLineLoad).Px)?.Value;
            // Side factor from the sign of Px: a load of zero or more gives -1, a negative load
            // gives +1, so the label sits on the side the arrow points from. A missing or empty
            // Px counts as zero.
            int num = ((value.GetValueOrDefault() >= 0.0) ? (-1) : 1);
            string str = "\n";
            double widthFigure = this.DrawingObject.WidthFigure;
            value = x.Value;
            // Signed horizontal offset of the label anchor in model units. For example,
            // WidthFigure 2, factor 1 and Px 10 give num -1 and x1 -2, so with the wall at X 5 the
            // anchor sits at X 3, at the load's elevation.
            double x1 = widthFigure * value.Value * num;
            value = (ModelObject as WallLineLoad).Wall.X.Value;
            double wallX = value.Value;
            PhysicalLength physicalLength = (this.ModelObject as WallLineLoad).Elevation;
            PhysicalLoad px = (this.ModelObject as WallLineLoad).Px;
            PhysicalLoad pz = (this.ModelObject as WallLineLoad).Pz;
            PhysicalMomentPerUnit m = (this.ModelObject as WallLineLoad).M;
            // Anchor in canvas pixels, converted from model X and Z through GeometryInfo.
            Point point = base.GeometryInfo.PointXZPtoPointS(new PointXZ(new PhysicalLength(wallX + x1), physicalLength));
            this.GeometryInfo.PointXZPtoPointS(new PointXZ(new PhysicalLength(wallX + x1 / 2.0), new PhysicalLength(physicalLength.Value.Value + Math.Abs(x1 / 2.0))));
            string uomLabel = UomSystem.GetUomLabel(PhysicalTypeEnum.PURE, ParatiePlusModel.Model.Environment.CurrentUomSystem);
            string forcePerUnitUomLabel = UomSystem.GetUomLabel(PhysicalTypeEnum.FORCE_PER_UNIT, ParatiePlusModel.Model.Environment.CurrentUomSystem);
            string slaveMarker = ((this.ModelObject as WallLineLoad).IsConnectedToSlaveNode ? " (slave)" : "");
            WallLineLoad wallLineLoad = this.ModelObject as WallLineLoad;
            // The dictionary lookups throw KeyNotFoundException when this load or this stage has
            // no entry.
            string multiplierText = NumericUtils.PrintFormat(Stage.Parent.StageWallLineLoadDependentDataDictionary[wallLineLoad][Stage].Multiplier);
            // Content is reset to an empty string so the ToString calls below never see null and
            // the text is rebuilt from scratch on every call.
            this.Text.Content = "";
            // A component is listed only when it is set and nonzero. With all three missing or
            // zero, the label stays empty but is still sized and placed.
            if (px != null)
            {
                value = px.Value;
                if (value.HasValue)
                {
                    value = px.Value;
                    if (Math.Abs(value.Value) > 0.0)
                    {
                        Label text = this.Text;
                        text.Content = ((text.Content != null) ? text.Content.ToString() : null) + "Fx=" + NumericUtils.PrintFormat(px) + " * " + multiplierText + " " + uomLabel + slaveMarker;
                    }
                }
            }
            if (pz != null)
            {
                value = pz.Value;
                if (value.HasValue)
                {
                    value = pz.Value;
                    if (Math.Abs(value.Value) > 0.0)
                    {
                        // A newline is added only when an earlier line exists, so the text never
                        // starts with a blank line.
                        if (this.Text.Content.ToString() != "")
                        {
                            Label newlineLabel = this.Text;
                            newlineLabel.Content = ((newlineLabel.Content != null) ? newlineLabel.Content.ToString() : null) + str;
                        }
                        Label fzLabel = this.Text;
                        fzLabel.Content = ((fzLabel.Content != null) ? fzLabel.Content.ToString() : null) + "Fz=" + NumericUtils.PrintFormat(pz) + " * " + multiplierText + " " + uomLabel;
                    }
                }
            }
            if (m != null)
            {
                value = m.Value;
                if (value.HasValue)
                {
                    value = m.Value;
                    if (Math.Abs(value.Value) > 0.0)
                    {
                        if (this.Text.Content.ToString() != "")
                        {
                            Label newlineLabel = this.Text;
                            newlineLabel.Content = ((newlineLabel.Content != null) ? newlineLabel.Content.ToString() : null) + str;
                        }
                        Label momentLabel = this.Text;
                        momentLabel.Content = ((momentLabel.Content != null) ? momentLabel.Content.ToString() : null) + "M =" + NumericUtils.PrintFormat(m) + " * " + multiplierText + " " + forcePerUnitUomLabel + slaveMarker;
                    }
                }
            }
            this.Text.MinWidth = 30.0;
            this.Text.MaxWidth = 400.0;
            this.Text.MinHeight = 30.0;
            // UpdateLayout gives real sizes once the label is laid out. If ActualWidth is still
            // zero, Measure with unbounded space and Arrange at the desired size force a size, so
            // the offsets below are not zero.
            this.Text.UpdateLayout();
            if (this.Text.ActualWidth == 0.0)
            {
                this.Text.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                Rect finalRect = new Rect(this.Text.DesiredSize);
                this.Text.Arrange(finalRect);
            }
            double actualHeight = this.Text.ActualHeight;
            double actualWidth = this.Text.ActualWidth;
            // With num -1 the left edge moves back by the whole label width, so the label ends at
            // the anchor, on its left. With num 1 the label starts at the anchor. Top is raised by
            // half the height to center the text vertically on the load's elevation.
            Canvas.SetLeft(this.Text, point.X + actualWidth * ((num > 0) ? 0 : num));
            Canvas.SetTop(this.Text, point.Y - actualHeight * 0.5);
        }

        /// <summary>
        /// Mouse position in pixels relative to the figure's canvas, not the window.
        /// </summary>
        public Point GetMouseXY()
        {
            return Mouse.GetPosition(this.Canvas);
        }

        /// <summary>
        /// Inverse of PointXZPtoPointS, giving the model X and Z under a canvas point.
        /// </summary>
        public PointXZ ConvertToXZ(Point point)
        {
            return this.GeometryInfo.PointStoPointXZP(point);
        }

        /// <summary>
        /// Has the EventHandler signature, so it can be attached to layout events; each call simply
        /// re-runs Recalculate.
        /// </summary>
        private void LayoutUpdate(object sender, EventArgs e)
        {
            this.Recalculate();
        }
    }
}
