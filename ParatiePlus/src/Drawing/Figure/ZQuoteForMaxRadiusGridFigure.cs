/*
 * Draws a dashed black horizontal line across the design section at the elevation used for the
 * max-radius grid of slope-stability centers. An invisible, wider line on top of it catches mouse
 * events. Recalculate takes the elevation from the analysis property when it is set, and otherwise
 * from the section's ZMin. It then converts that elevation and the section's X limits to screen
 * coordinates and copies the result onto the mouse line. Single-click and unselect hand the
 * refresh to the drawing object, and double-click does nothing.
 */
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using static ParatiePlus.Util.ServiceLocator;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Collections.Generic;
using System.Windows.Controls;
using ParatiePlus.Drawing.Util;

namespace ParatiePlus.Drawing.Figure
{
    public class ZQuoteForMaxRadiusGridFigure : BaseFigure
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(ZQuoteForMaxRadiusGridFigure));

        public SlopeStabilityGridOfCentersGeneralConditionsDO DrawingObject;
        public SlopeStabilityAnalysisPropertyTO Property;
        public Stage Stage;

        public ZQuoteForMaxRadiusGridFigure()
        {
        }
        /// <summary>
        /// Builds everything in a fixed order: the visible line, the hit-test line, the shape list
        /// on the canvas, then brushes and mouse handlers. ModelObject is left null; the figure's
        /// data comes from DrawingObject, Property and Stage.
        /// </summary>
        public ZQuoteForMaxRadiusGridFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas, SlopeStabilityGridOfCentersGeneralConditionsDO drawingObject, SlopeStabilityAnalysisPropertyTO property, Stage stage) : this()
        {
            ModelObject = null;
            GeometryInfo = geometryInfo;
            Canvas = canvas;
            SensitiveCanvas = sensitiveCanvas;
            DrawingObject = drawingObject;
            Stage = stage;
            Property = property;

            Shape s = new System.Windows.Shapes.Line();
            // WPF dash lengths are multiples of the stroke thickness. With a thickness of 2 this
            // gives a dash of 8, a gap of 4, a dot of 2 and a gap of 4 device-independent units.
            s.StrokeDashArray = new System.Windows.Media.DoubleCollection() { 4, 2, 1, 2 };
            StrokeBrush = new SolidColorBrush(Colors.Black);
            StrokeThicknessOriginal = 2;

            MouseEventShape = new System.Windows.Shapes.Line();
            // Alpha 0 makes this line invisible. A transparent brush still takes part in
            // hit-testing, so the line gives a hit area as wide as MouseOverThickness around the
            // thin visible line.
            MouseEventShape.Stroke = new SolidColorBrush(System.Windows.Media.Color.FromArgb(0, 255, 0, 0));
            MouseEventShape.StrokeThickness = ApplicationService.Setting.ViewSetting.MouseOverThickness;

            ShapeList = new List<Shape>() { s };
            AddShapeListToCanvas();

            RepaintWithBrushes();
            EnableMouseEventHandler();
        }

        #region MEHM
        /// <summary>
        /// Delegates the refresh to DrawingObject rather than to this figure's own Recalculate;
        /// nothing happens when DrawingObject is null.
        /// </summary>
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
        }
        #endregion

        /// <summary>
        /// How the elevation is chosen: if ZminForMaxRadiusGrid is null, the section's ZMin is
        /// used; if it is present but its Value is null, ZMin is used; if its Value is 3.5, the
        /// line sits at 3.5. The section's ZMin, XMin and XMax are all read through .Value.Value,
        /// so each must hold a value before this runs.
        /// </summary>
        public override void Recalculate()
        {
            #region Using Property Z Quote instead of WaterTable Z Quote
            // The stage's parent design section sets the line's horizontal extent and the fallback
            // elevation.
            DesignSection tmpSection = Stage.Parent;
            double value;
            if (Property.ZminForMaxRadiusGrid != null)
            {
                if (Property.ZminForMaxRadiusGrid.Value != null)
                {
                    value = Property.ZminForMaxRadiusGrid.Value.Value;
                }
                else
                {
                    value = tmpSection.ZMin.Value.Value;
                }
            }
            else
            {
                value = tmpSection.ZMin.Value.Value;
            }
            (ShapeList[0] as System.Windows.Shapes.Line).Y1 = (ShapeList[0] as System.Windows.Shapes.Line).Y2 = GeometryInfo.ZPtoYS(value);
            (ShapeList[0] as System.Windows.Shapes.Line).X1 = GeometryInfo.XPtoXS(tmpSection.XMin.Value.Value);
            (ShapeList[0] as System.Windows.Shapes.Line).X2 = GeometryInfo.XPtoXS(tmpSection.XMax.Value.Value);
            #endregion

            // Thickness is re-read from the settings on every recalculation, so a changed
            // MouseOverThickness takes effect at the next redraw. The endpoints are copied from
            // the visible line, so the hit area stays aligned with what is drawn.
            MouseEventShape.StrokeThickness = ApplicationService.Setting.ViewSetting.MouseOverThickness;
            (MouseEventShape as System.Windows.Shapes.Line).Y1 = (MouseEventShape as System.Windows.Shapes.Line).Y2 = (ShapeList[0] as System.Windows.Shapes.Line).Y1;
            (MouseEventShape as System.Windows.Shapes.Line).X1 = (ShapeList[0] as System.Windows.Shapes.Line).X1;
            (MouseEventShape as System.Windows.Shapes.Line).X2 = (ShapeList[0] as System.Windows.Shapes.Line).X2;
        }

        // Qualche metodo di supporto...
        public Point GetMouseXY()
        {
            // Returns the mouse position relative to Canvas, in its device-independent
            // coordinates.
            return Mouse.GetPosition(Canvas);
        }
        public PointXZ ConvertToXZ(Point point)
        {
            // Converts a screen point back to a physical X-Z point, the reverse of the conversion
            // used for drawing.
            return GeometryInfo.PointStoPointXZP(point);
        }
    }
}
