/*
 * Draws a dash-dot polyline along the stage's top line, offset by the distance
 * DminForMinRadiusGrid through PeldeRo_Utility.CalculateTopLineOffsetPoints, with a transparent
 * polyline over it for mouse interaction. Click and unselect ask the grid-of-centers drawing
 * object to recalculate, and double click does nothing. GetMouseXY and ConvertToXZ give the mouse
 * position in canvas and physical coordinates.
 */
using log4net;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using QuaveVia.PeldeRo_Utility;
using ParatiePlus.Drawing.Component;
using ParatiePlus.UI.View;
using ParatiePlus.TransferObject;

namespace ParatiePlus.Drawing.Figure
{
    public class DminForMinRadiusGridFigure : BaseSlopeStabilityPolylineFigure
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(DminForMinRadiusGridFigure));
        /// <summary>
        /// Recalculated on click and unselect when not null. Property supplies the offset distance
        /// and Stage the top line that Recalculate reads.
        /// </summary>
        public SlopeStabilityGridOfCentersGeneralConditionsDO DrawingObject;
        public SlopeStabilityAnalysisPropertyTO Property;
        public Stage Stage;

        #region "Constructors"
        public DminForMinRadiusGridFigure()
        {
        }

        public DminForMinRadiusGridFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas,
           SlopeStabilityGridOfCentersGeneralConditionsDO drawingObject, SlopeStabilityAnalysisPropertyTO property, Stage stage) : this()
        {
            // The figure is not bound to a model object.
            this.ModelObject = null;
            this.GeometryInfo = geometryInfo;
            this.Canvas = canvas;
            this.SensitiveCanvas = sensitiveCanvas;
            this.DrawingObject = drawingObject;
            this.Stage = stage;
            this.Property = property;
            Shape shape = new Polyline();
            // Dash values are multiples of the stroke thickness, so at thickness 2 the pattern is
            // a dash of 8, gap of 4, dot of 2 and gap of 4 units.
            shape.StrokeDashArray = new DoubleCollection { 4.0, 2.0, 1.0, 2.0 };
            this.StrokeBrush = new SolidColorBrush(System.Windows.Media.Colors.Black);
            this.StrokeThicknessOriginal = 2;
            this.MouseEventShape = new System.Windows.Shapes.Polyline();
            MouseEventShape.Stroke = new SolidColorBrush(System.Windows.Media.Color.FromArgb(0, 255, 0, 0));
            MouseEventShape.StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;
            ShapeList = new List<Shape>();
            ShapeList.Add(shape);
            AddShapeListToCanvas();
            RepaintWithBrushes();
            EnableMouseEventHandler();
        }
        #endregion

        #region Event handling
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
        }
        #endregion

        /// <summary>
        /// Rebuilds from Stage.TopLine on every call, so changes to the top line or offset appear
        /// at the next recalculation.
        /// </summary>
        public override void Recalculate()
        {
            //Calculation of topline
            double d = Property.DminForMinRadiusGrid?.Value ?? 1;

            List<PointXZ> originalTopLinePoints = new List<PointXZ>();
            List<PointXZ> topLinePoints_CalculatedOffset = new List<PointXZ>();
            // An empty list is passed as the first argument, and the returned points are what gets
            // drawn.
            topLinePoints_CalculatedOffset = PeldeRo_Utility.CalculateTopLineOffsetPoints(originalTopLinePoints, Stage.TopLine.TopLineParts, d);

            (ShapeList[0] as Polyline).Points = new PointCollection();
            (MouseEventShape as Polyline).Points = new PointCollection();
            // The thickness is reread so a changed mouse-over setting applies here too.
            this.MouseEventShape.StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;

            foreach (var pxz in topLinePoints_CalculatedOffset)
            {
                (ShapeList[0] as Polyline).Points.Add(this.GeometryInfo.PointXZPtoPointS(pxz));
                (MouseEventShape as Polyline).Points.Add(this.GeometryInfo.PointXZPtoPointS(pxz));
            }
        }

        /// <summary>
        /// Returns the mouse position relative to Canvas, in screen units.
        /// </summary>
        public Point GetMouseXY()
        {
            return Mouse.GetPosition(this.Canvas);
        }

        /// <summary>
        /// Maps a screen point, such as the result of GetMouseXY, to physical XZ through
        /// GeometryInfo.
        /// </summary>
        public PointXZ ConvertToXZ(Point point)
        {
            return this.GeometryInfo.PointStoPointXZP(point);
        }
    }
}
