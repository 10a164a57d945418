/*
 * Draws a wall surcharge as a WPF polyline beside its wall: a load outline from the top elevation
 * to the lower elevation, with an arrowhead at each end pointing at the wall. Recalculate rebuilds
 * the geometry from the WallSurcharge model object. It scales the width by the surcharge relative
 * to the largest wall surcharge or line load of the current stage, then fills both the visible
 * polyline and an invisible polyline used for mouse hit-testing. Clicks and deselection make the
 * owning WallSurchargeDO recalculate, and a double click opens the property dialog.
 */
using log4net;
using ParatiePlus.Command;
using ParatiePlus.Drawing.Component;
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
    public class WallSurchargeFigure : BaseFigure
    {
        /// <summary>
        /// Owning drawing object that supplies WidthFigure for scaling. It is null after the
        /// parameterless constructor, which is why the click handlers check it.
        /// </summary>
        public WallSurchargeDO DrawingObject;

        public WallSurchargeFigure() : base() { }

        public WallSurchargeFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas, WallSurchargeDO drawingObject, BaseModelObject modelObject, bool active, Stage stage) : this()
        {
            this.ModelObject = modelObject;
            this.GeometryInfo = geometryInfo;
            this.Canvas = canvas;
            this.SensitiveCanvas = sensitiveCanvas;
            this.DrawingObject = drawingObject;

            // The only visible shape: Recalculate reads it back as ShapeList[0] and casts it to
            // Polyline, so it has to stay first and stay a Polyline.
            Shape firstShape = new Polyline();

            this.StrokeBrush = new SolidColorBrush(Colors.Black);
            this.StrokeThicknessOriginal = 1;
            this.Brush = null;
            this.MouseEventShape = new Polyline();
            // Alpha 0 makes the hit-test outline invisible while it still takes mouse events;
            // Recalculate sets its thickness from the mouse-over setting.
            MouseEventShape.Stroke = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0));

            this.ShapeList = new List<Shape>();
            this.ShapeList.Add(firstShape);

            this.AddShapeListToCanvas();

            this.Active = active;

            this.RepaintWithBrushes();
            
            this.EnableMouseEventHandler();
            new WallSurchargeContextMenu(this, this.MouseEventShape);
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

        protected override void DoubleClick()
        {

            // Reloads the surcharge from the service by id instead of using ModelObject directly;
            // ShowDialog blocks until the property view closes.
            WallSurcharge checkAssignment = ServiceLocator.WallSurchargeService.GetWallSurchargeById(ModelObject.Id);

            WallSurchargePropertyView wallSurchargePropView = new WallSurchargePropertyView(checkAssignment);
            wallSurchargePropView.ShowDialog();
        }

        public override void Recalculate()
        {
            WallSurcharge wallSurcharge = ModelObject as WallSurcharge;
            DesignSection currentStage = ServiceLocator.ApplicationService.CurrentStage.Parent;
            PhysicalLength meterToUom = ServiceLocator.ApplicationService.MeterUnitToCurrentUom;
            // Sign chooses the side the outline is drawn on. It is -1 (toward smaller X) by
            // default, and +1 when the top surcharge is negative or when the top is zero and the
            // lower one is negative. For example, top 0 and lower -5 give sign 1.
            int sign = -1;
            if ((wallSurcharge.SurchargeAtTopElevation.Value < 0) || (wallSurcharge.SurchargeAtTopElevation.Value == 0 && wallSurcharge.SurchargeAtLowerElevation.Value < 0))
            {
                sign = 1;
            }

            double multiplierTopValue = 1;
            // A failed lookup of the current stage's data for this surcharge leaves the multiplier
            // at 1, and so does a present entry with a null Multiplier.
            try
            {
                multiplierTopValue = currentStage.StageWallSurchargeDependentDataDictionary[wallSurcharge][ServiceLocator.ApplicationService.CurrentStage].Multiplier?.Value ?? 1;
            }
            catch
            {
            }

            // Recalculate width by keeping track of the maximum wall face surcharge intensity and line load
            PhysicalPressure maxWallSurfaceSurchargeIntensity =
                ModelAnalyzer.GetMaximumWallSurfaceSurchargeIntensity(currentStage);
            PhysicalLoad maxWallLineLoadIntensity = ModelAnalyzer.GetMaximumWallLineLoadIntensity(currentStage);
            // Divides the line load by the metre-to-unit factor before it is compared with the
            // pressure value; this overwrites Value on the object the analyzer returned.
            maxWallLineLoadIntensity.Value = maxWallLineLoadIntensity.Value / meterToUom.Value;

            double maxIntensity =
                Math.Max(Math.Abs(maxWallSurfaceSurchargeIntensity.Value.Value), Math.Abs(maxWallLineLoadIntensity.Value.Value));

            // Each ratio is the absolute value of the multiplied surcharge over the largest
            // intensity, for example top 10, multiplier 1 and max 20 give 0.5. With no loads at
            // all (max 0), both ratios are 1.
            double intensityTopRatio = maxIntensity > 0
                ? Math.Abs((multiplierTopValue * (double)wallSurcharge.SurchargeAtTopElevation.Value.Value) / maxIntensity)
                : 1;
            double intensityBottomRatio = maxIntensity > 0
                ? Math.Abs((multiplierTopValue * (double)wallSurcharge.SurchargeAtLowerElevation.Value.Value) / maxIntensity)
                : 1;

            // Signed widths in current units: WidthFigure 2, meterToUom 1, sign -1 and ratio 0.5
            // give topWidth -1, so the top end lies one unit left of the wall.
            double topWidth = DrawingObject.WidthFigure * (double)meterToUom.Value.Value * sign * intensityTopRatio;
            double bottomWidth = DrawingObject.WidthFigure * (double)meterToUom.Value.Value * sign * intensityBottomRatio;
            double leftX = (double)(this.ModelObject as WallSurcharge).Wall.X.Value.Value;
            // Arrowheads span 0.03 m each way in current units. arrowWidth carries the sign, so
            // the barbs open toward the load side and the tip touches the wall.
            double arrowWidth = 0.03 * (double)meterToUom.Value.Value * sign;
            double arrowHeight = 0.03 * (double)meterToUom.Value.Value;

            // Little correction for slave wall
            double slaveXShift = 0;
            // The shift for a slave-connected surcharge is half of the widest section among wall
            // elements at exactly the same X, with slave-connected ones counted double. It is
            // negated when ExitCosine is negative, then increased by 5%. A widest width of 0.6
            // gives a shift of 0.315.
            if ((this.ModelObject as WallSurcharge).IsConnectedToSlaveNode)
            {
                double maxXWidth = 0;
                double maxWWidth = 0;
                foreach (WallElement wallElement in ServiceLocator.WallElementService.GetAllWallElementsInProject())
                {
                    if (wallElement.Wall.X.Value.Value == (this.ModelObject as WallSurcharge).Wall.X.Value.Value)
                    {
                        double wallWidth = (double)ModelAnalyzer.CalculateWallSectionWidth(wallElement.Section).Value.Value;
                        if (wallElement.IsConnectedToSlaveNode) { wallWidth = wallWidth * 2; }
                        maxWWidth = Math.Max(maxWWidth, wallWidth);
                    }
                }
                maxXWidth = maxWWidth * 0.5;
                if ((this.ModelObject as WallSurcharge).Wall.ExitCosine.Value < 0) { maxXWidth = maxXWidth * -1; }
                slaveXShift = maxXWidth * 1.05;
            }
            leftX = (leftX + slaveXShift);

            // Thirteen model points are traced in order: outer top (0), wall top (1), top
            // arrowhead (2-5), back out (6), outer bottom (7), wall bottom (8), and the bottom
            // arrowhead ending at wall bottom (12). Indices 1, 0, 7 and 12 then outline the
            // hit-test shape.
            List<PointXZ> templist = new List<PointXZ>();
            templist.Add(new PointXZ(leftX + topWidth, wallSurcharge.TopElevation.Value.Value));
            templist.Add(new PointXZ(leftX, wallSurcharge.TopElevation.Value.Value));
            templist.Add(new PointXZ(leftX + arrowWidth, wallSurcharge.TopElevation.Value.Value - arrowHeight));
            templist.Add(new PointXZ(leftX, wallSurcharge.TopElevation.Value.Value));
            templist.Add(new PointXZ(leftX + arrowWidth, wallSurcharge.TopElevation.Value.Value + arrowHeight));
            templist.Add(new PointXZ(leftX, wallSurcharge.TopElevation.Value.Value));
            templist.Add(new PointXZ(leftX + topWidth, wallSurcharge.TopElevation.Value.Value));
            templist.Add(new PointXZ(leftX + bottomWidth, wallSurcharge.LowerElevation.Value.Value));
            templist.Add(new PointXZ(leftX, wallSurcharge.LowerElevation.Value.Value));
            templist.Add(new PointXZ(leftX + arrowWidth, wallSurcharge.LowerElevation.Value.Value - arrowHeight));
            templist.Add(new PointXZ(leftX, wallSurcharge.LowerElevation.Value.Value));
            templist.Add(new PointXZ(leftX + arrowWidth, wallSurcharge.LowerElevation.Value.Value + arrowHeight));
            templist.Add(new PointXZ(leftX, wallSurcharge.LowerElevation.Value.Value));
            MouseEventShape.StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;

            (this.ShapeList[0] as Polyline).Points = new PointCollection();
            (this.MouseEventShape as Polyline).Points = new PointCollection();
            // Both point collections were just replaced, so the points from the previous
            // Recalculate are discarded instead of appended to.
            foreach (PointXZ p in templist)
            {
                (this.ShapeList[0] as Polyline).Points.Add(this.GeometryInfo.PointXZPtoPointS(p));
            }

            //add parallelogram MouseEvent - 4 points beginning from index 1
            (this.MouseEventShape as Polyline).Points.Add(this.GeometryInfo.PointXZPtoPointS(templist[1]));
            (this.MouseEventShape as Polyline).Points.Add(this.GeometryInfo.PointXZPtoPointS(templist[0]));
            (this.MouseEventShape as Polyline).Points.Add(this.GeometryInfo.PointXZPtoPointS(templist[7]));
            (this.MouseEventShape as Polyline).Points.Add(this.GeometryInfo.PointXZPtoPointS(templist[12]));
        }

        public Point GetMouseXY()
        {
            return Mouse.GetPosition(Canvas);
        }

        /// <summary>
        /// Inverse of the drawing transform: turns a canvas point back into model X and Z.
        /// </summary>
        public PointXZ ConvertToXZ(Point point)
        {
            return GeometryInfo.PointStoPointXZP(point);
        }

    }
}
