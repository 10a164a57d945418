/*
 * Draws, for one wall and one side, a short orange line and a label with the slope angle in
 * degrees. The line starts at the ground level next to the wall and rises at the analysis slope
 * angle. The constructor sets up one polyline on the main canvas and a label on the extra-info
 * canvas. Recalculate reads the stage, wall and side from the drawing object, asks ModelAnalyzer
 * for the top-line part and the slope angle, and rebuilds both. Clicking or unselecting the figure
 * runs the drawing object's Recalculate again.
 */
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModelAnalyzer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.Figure
{
    /// <summary>
    /// Draws the analysis top line of a wall on its uphill (Ka) or downhill side: a line that leaves
    /// the ground next to the wall with the slope angle used by the analysis, and the angle as
    /// extra info.
    /// </summary>
    public class AnalysisTopLinePartFigure : BaseFigure
    {
        /// <summary>
        /// Source of Stage, Wall and the Ka side flag. Recalculate reads it without a null check,
        /// so it must be set before Recalculate runs.
        /// </summary>
        private AnalysisTopLinePartDO DrawingObject;

        private Canvas ExtraInfoCanvas;

        public Label Text;

        public AnalysisTopLinePartFigure() : base() { }

        public AnalysisTopLinePartFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas, Canvas extraInfoCanvas, AnalysisTopLinePartDO drawingObject, bool active) : this()
        {
            this.GeometryInfo = geometryInfo;
            this.Canvas = canvas;
            this.SensitiveCanvas = sensitiveCanvas;
            this.ExtraInfoCanvas = extraInfoCanvas;
            this.DrawingObject = drawingObject;

            // Exactly one Polyline. Recalculate casts ShapeList[0] to it and rebuilds its points.
            this.ShapeList = new List<Shape> { new Polyline() };

            this.StrokeBrush = new SolidColorBrush(Colors.DarkOrange);
            this.StrokeThicknessOriginal = 1.0;
            this.Brush = null;

            // The angle label lives on the extra-info canvas, separate from the line on the main
            // canvas.
            this.Text = new Label();
            this.ExtraInfoCanvas.Children.Add(this.Text);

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

        public System.Windows.Point GetMouseXY()
        {
            return Mouse.GetPosition(Canvas);
        }

        public PointXZ ConvertToXZ(System.Windows.Point point)
        {
            return GeometryInfo.PointStoPointXZP(point);
        }

        public override void Recalculate()
        {
            Stage stage = this.DrawingObject.Stage;
            Wall wall = this.DrawingObject.Wall;
            bool uphill = this.DrawingObject.Ka;
            Polyline line = this.ShapeList[0] as Polyline;
            // Points and text are cleared first, so when no top-line part exists the early return
            // leaves an empty line and no label.
            line.Points = new PointCollection();
            this.Text.Content = "";

            TopLinePart topLinePart = ModelAnalyzer.GetTopLinePartForWallOnUphillOrDownhillSide(stage, wall, uphill);
            if (topLinePart == null || topLinePart.Points.Count == 0)
            {
                return;
            }

            // The uphill side is the one opposite to the wall exit direction, as in
            // ModelAnalyzer.GetTopLinePartForWallOnUphillOrDownhillSide.
            int direction = wall.ExitCosine.Value.Value > 0 ? -1 : 1;
            // The downhill side uses the opposite direction. Example: an exit cosine of 0.7 gives
            // -1 (toward smaller X) for uphill and +1 for downhill.
            if (!uphill)
            {
                direction = -direction;
            }

            double wallX = wall.X.Value.Value;
            // Ground level is the Z of the top-line point nearest the wall in X. OrderBy is
            // stable, so on a tie the earlier point wins. Example: a wall at X 5 with points at X
            // 3 and 6 takes the point at 6.
            double groundZ = topLinePart.Points.OrderBy(p => Math.Abs(p.X.Value.Value - wallX)).First().Z.Value.Value;
            double angle = ModelAnalyzer.GetSlopeAngleForWallOnUphillOrDownhillSide(stage, wall, uphill).Value.Value;
            // Two meters expressed in the current length unit, so the drawn line keeps the same
            // model length whatever unit is shown.
            double length = 2.0 * ServiceLocator.ApplicationService.MeterUnitToCurrentUom.Value.Value;

            PointXZ start = new PointXZ(wallX, groundZ);
            // Math.Tan takes radians, so the analysis angle is used as radians here, while the
            // label below uses the degree variant. Example: an angle of 0.2 and a length of 2 give
            // a rise of about 0.405.
            PointXZ end = new PointXZ(wallX + direction * length, groundZ + length * Math.Tan(angle));
            line.Points.Add(GeometryInfo.PointXZPtoPointS(start));
            line.Points.Add(GeometryInfo.PointXZPtoPointS(end));

            this.Text.Content = "β = " + NumericUtils.PrintFormat(ModelAnalyzer.GetSlopeAngleForWallOnUphillOrDownhillSideInDegree(stage, wall, uphill));
            // The label's top-left corner is placed at the far end of the line.
            System.Windows.Point textPoint = GeometryInfo.PointXZPtoPointS(end);
            Canvas.SetLeft(this.Text, textPoint.X);
            Canvas.SetTop(this.Text, textPoint.Y);
        }
    }
}
