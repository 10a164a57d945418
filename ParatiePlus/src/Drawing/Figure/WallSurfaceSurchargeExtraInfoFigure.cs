/*
 * Shows the value labels of a wall surface surcharge: one Label at the top elevation and one at
 * the lower elevation. Each reads "value * multiplier unit", with " (slave)" appended for
 * slave-connected surcharges. Recalculate anchors each label at WidthFigure from the wall on the
 * load side, shifted by the offset given at construction, and prints the multiplier for the Stage
 * the figure was built with. Three Line shapes are created and added to the canvas along with the
 * labels. Deselection makes the owning WallSurchargeDO recalculate.
 */
using log4net;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.Figure
{
    public class WallSurfaceSurchargeExtraInfoFigure : BaseFigure
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(WallSurfaceSurchargeExtraInfoFigure));
        /// <summary>
        /// Horizontal offset in model units added to the wall X, taken from the constructor's
        /// xshift.
        /// </summary>
        private double xoff = 0;
        public WallSurchargeDO DrawingObject;
        public Label TextTop;
        public Label TextBottom;
        /// <summary>
        /// Stage whose multiplier the labels print; it can differ from the application's current
        /// stage.
        /// </summary>
        public Stage Stage;
        public WallSurfaceSurchargeExtraInfoFigure() : base() { }

        public WallSurfaceSurchargeExtraInfoFigure(GeometryInfo geometryInfo, Canvas canvas, WallSurchargeDO drawingObject, BaseModelObject modelObject, Stage stage, double xshift) : this()
        {
            this.ModelObject = modelObject;
            this.GeometryInfo = geometryInfo;
            this.Canvas = canvas;
            this.DrawingObject = drawingObject;
            this.Stage = stage;
            this.xoff = xshift;

            Shape firstShape = new Line();
            Shape secondShape = new Line();
            Shape thirdShape = new Line();

            this.StrokeBrush = new SolidColorBrush(Colors.Black);
            this.StrokeThicknessOriginal = 1;
            this.Brush = new SolidColorBrush(Colors.LightGray);
            this.TextTop = new Label(); ParatiePlus.Util.FontManager.ApplyFontForWallSurfaceSurcharge(this.TextTop);
            this.TextBottom = new Label(); ParatiePlus.Util.FontManager.ApplyFontForWallSurfaceSurcharge(this.TextBottom);

            this.ShapeList = new List<Shape>();
            this.ShapeList.Add(firstShape);
            this.ShapeList.Add(secondShape);
            this.ShapeList.Add(thirdShape);
            this.AddShapeListToCanvas();

            // Always active, whereas the main surcharge figure takes the flag from its caller.
            this.Active = true;

            this.RepaintWithBrushes();
            // The labels are added after the shapes, so at equal ZIndex they render above them.
            this.Canvas.Children.Add(TextTop);
            this.Canvas.Children.Add(TextBottom);
        }


        protected override void Unselect()
        {
            base.Unselect();
            if (DrawingObject != null)
            {
                DrawingObject.Recalculate();
            }
        }

        //recalculating the properties of the line from the model object
        public override void Recalculate()
        {
            WallSurcharge ws = this.ModelObject as WallSurcharge;
            Dictionary<WallSurcharge, Dictionary<Stage, WallSurchargeStageDependentData>> multipV = ParatiePlus.Util.ServiceLocator.ApplicationService.CurrentStage.Parent.StageWallSurchargeDependentDataDictionary;
            double multiplierTop = 1;
            // Missing stage data leaves the multiplier at 1 for the sign and width setup. The
            // label text below also shows 1 when the stage data is missing.
            try { multiplierTop = multipV[ws][ServiceLocator.ApplicationService.CurrentStage].Multiplier.Value.Value; }
            catch { }

            PhysicalLength meterToUom = ServiceLocator.ApplicationService.MeterUnitToCurrentUom;
            int sign = -1;
            // Same side rule as the load outline: -1 by default, and +1 when the top value is
            // negative or when it is zero and the lower value is negative.
            if ((ws.SurchargeAtTopElevation.Value.Value < 0) || ((ws.SurchargeAtTopElevation.Value.Value == 0) && (ws.SurchargeAtLowerElevation.Value.Value < 0))) { sign = 1; }

            // Uses the full WidthFigure, not scaled by the surcharge intensity, so the labels sit
            // at a fixed distance from the wall.
            double width = DrawingObject.WidthFigure * meterToUom.Value.Value * sign;
            double leftX = (ws.Wall.X.Value.Value) + xoff;
            PhysicalLength topY = ws.TopElevation;
            PhysicalLength bottomY = ws.LowerElevation;
            PhysicalPressure topVal = ws.SurchargeAtTopElevation;
            PhysicalPressure bottomVal = (this.ModelObject as WallSurcharge).SurchargeAtLowerElevation;

            // Screen points at the outer edge for the top and lower elevations; the labels are
            // anchored to these.
            Point pointHeadXUp = this.GeometryInfo.PointXZPtoPointS(new PointXZ(new PhysicalLength(leftX + width), topY));
            Point pointHeadXDown = this.GeometryInfo.PointXZPtoPointS(new PointXZ(new PhysicalLength(leftX + width), bottomY));

            //Show Extra-info
            string multiplierString = "1";
            Dictionary<Stage, WallSurchargeStageDependentData> stageDataDictionary;
            WallSurchargeStageDependentData stageData;
            // Both dictionary levels use TryGetValue, so a surcharge or stage with no data prints
            // "1" instead of failing.
            if (Stage.Parent.StageWallSurchargeDependentDataDictionary.TryGetValue(ws, out stageDataDictionary) && stageDataDictionary.TryGetValue(Stage, out stageData))
            {
                multiplierString = ParatiePlus.Util.NumericUtils.PrintFormat(stageData.Multiplier);
            }
            string label = ParatiePlusModel.Model.UomSystem.GetUomLabel(PhysicalTypeEnum.PRESSURE, ParatiePlusModel.Model.Environment.CurrentUomSystem);
            string condition = ws.IsConnectedToSlaveNode ? " (slave)" : "";
            this.TextTop.Content = ParatiePlus.Util.NumericUtils.PrintFormat(topVal) + " * " + multiplierString + " " + label + condition;
            this.TextTop.MinWidth = 30;
            this.TextTop.MaxWidth = 400;
            this.TextTop.MinHeight = 30;
            TextTop.UpdateLayout();
            
            // When the label has not been laid out yet (ActualWidth 0), an unconstrained Measure
            // and an Arrange at its desired size give it a real ActualWidth and ActualHeight for
            // the placement below.
            if (TextTop.ActualWidth == 0)
            {
                TextTop.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
                Rect sizer = new Rect(TextTop.DesiredSize);
                TextTop.Arrange(sizer);
            }

            double heightTextTop = TextTop.ActualHeight;
            double widthTextTop = TextTop.ActualWidth;
            // For sign -1 the label moves left by its own width so its right edge meets the
            // anchor: anchor X 200 and width 80 give left 120. For sign 1 its left edge sits at
            // the anchor. Top is set so the label is centred vertically on the anchor.
            Canvas.SetLeft(this.TextTop, (pointHeadXUp.X + (widthTextTop * (sign > 0 ? 0 : sign))));
            Canvas.SetTop(this.TextTop, (pointHeadXUp.Y - heightTextTop * 0.5));

            this.TextBottom.Content = ParatiePlus.Util.NumericUtils.PrintFormat(bottomVal) + " * " + multiplierString + " " + label + condition;
            this.TextBottom.MinWidth = 30;
            this.TextBottom.MaxWidth = 400;
            this.TextBottom.MinHeight = 30;
            TextBottom.UpdateLayout();
            // Same fallback sizing as for the top label.
            if (TextBottom.ActualWidth == 0)
            {
                TextBottom.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
                Rect sizer = new Rect(TextBottom.DesiredSize);
                TextBottom.Arrange(sizer);
            }


            double heightTextBottom = TextBottom.ActualHeight;
            double widthTextBottom = TextBottom.ActualWidth;
            Canvas.SetLeft(TextBottom, (pointHeadXDown.X + (widthTextBottom * (sign > 0 ? 0 : sign))));
            Canvas.SetTop(TextBottom, (pointHeadXDown.Y - heightTextBottom * 0.5));
        }

        public Point GetMouseXY()
        {
            return Mouse.GetPosition(Canvas);
        }

        public PointXZ ConvertToXZ(Point point)
        {
            return GeometryInfo.PointStoPointXZP(point);
        }
        /// <summary>
        /// Has the EventHandler signature and simply reruns Recalculate.
        /// </summary>
        private void LayoutUpdate(object sender, EventArgs e)
        {
            Recalculate();
        }

    }
}
