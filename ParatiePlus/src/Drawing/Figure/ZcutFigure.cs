/*
 * Draws a Zcut as a dashed red horizontal line across the stage's design section at the Zcut's
 * quota, with an invisible, wider line on top for mouse hits. The constructor builds both shapes,
 * sets Active, then paints and wires up mouse handling. Recalculate maps the quota and the
 * section's X limits to screen coordinates. Single-click and unselect refresh through the drawing
 * object, and double-click opens the Zcut property dialog as a modal window.
 */
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using static ParatiePlus.Util.ServiceLocator;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Windows.Controls;
using ParatiePlus.Drawing.Util;

namespace ParatiePlus.Drawing.Figure
{
    public class ZcutFigure : BaseFigure
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(ZcutFigure));

        public ZcutDO DrawingObject;
        public Zcut Zcut;
        public Stage Stage;

        public ZcutFigure()
        {
        }
        /// <summary>
        /// Active is set from the caller after the shapes are on the canvas and before the first
        /// paint and the mouse wiring. ModelObject stays null; the figure reads the Zcut model
        /// directly.
        /// </summary>
        public ZcutFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas, ZcutDO drawingObject, Zcut zcut, Stage stage, bool active) : this()
        {
            ModelObject = null;
            GeometryInfo = geometryInfo;
            Canvas = canvas;
            SensitiveCanvas = sensitiveCanvas;
            DrawingObject = drawingObject;
            Zcut = zcut;
            this.Stage = stage;

            Shape s = new System.Windows.Shapes.Line();
            // Same dash-dot pattern as the other elevation lines, scaled by the stroke thickness
            // of 2.
            s.StrokeDashArray = new System.Windows.Media.DoubleCollection() { 4, 2, 1, 2 };
            StrokeBrush = new SolidColorBrush(Colors.Red);
            StrokeThicknessOriginal = 2;

            MouseEventShape = new System.Windows.Shapes.Line();
            // The transparent stroke is invisible but still a hit-test target, as wide as
            // MouseOverThickness.
            MouseEventShape.Stroke = new SolidColorBrush(System.Windows.Media.Color.FromArgb(0, 255, 0, 0));
            MouseEventShape.StrokeThickness = ApplicationService.Setting.ViewSetting.MouseOverThickness;

            ShapeList = new List<Shape>() { s };
            AddShapeListToCanvas();

            Active = active;

            RepaintWithBrushes();
            EnableMouseEventHandler();
        }

        #region MEHM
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
            // ShowDialog blocks until the dialog closes; no result is read and nothing is
            // recalculated here afterwards.
            ZcutPropertyView zzpp = new ZcutPropertyView();
            zzpp.ShowDialog();
        }
        #endregion

        /// <summary>
        /// Zcut.Quota and the section's XMin and XMax are read through .Value.Value, so each must
        /// hold a value. For example, XMin 0 and XMax 20 map to the screen x of the two ends, and a
        /// quota of -5 maps to one screen y shared by both endpoints, which gives a horizontal
        /// line.
        /// </summary>
        public override void Recalculate()
        {
            DesignSection tmpSection = Stage.Parent;
            (ShapeList[0] as System.Windows.Shapes.Line).Y1 = (ShapeList[0] as System.Windows.Shapes.Line).Y2 = GeometryInfo.ZPtoYS(Zcut.Quota.Value.Value);
            (ShapeList[0] as System.Windows.Shapes.Line).X1 = GeometryInfo.XPtoXS(tmpSection.XMin.Value.Value);
            (ShapeList[0] as System.Windows.Shapes.Line).X2 = GeometryInfo.XPtoXS(tmpSection.XMax.Value.Value);
            // Re-reads the thickness so that setting changes are followed, and copies the visible
            // line's endpoints so the hit area always matches what is drawn.
            MouseEventShape.StrokeThickness = ApplicationService.Setting.ViewSetting.MouseOverThickness;
            (MouseEventShape as System.Windows.Shapes.Line).Y1 = (MouseEventShape as System.Windows.Shapes.Line).Y2 = (ShapeList[0] as System.Windows.Shapes.Line).Y1;
            (MouseEventShape as System.Windows.Shapes.Line).X1 = (ShapeList[0] as System.Windows.Shapes.Line).X1;
            (MouseEventShape as System.Windows.Shapes.Line).X2 = (ShapeList[0] as System.Windows.Shapes.Line).X2;
        }

        // Qualche metodo di supporto...
        public Point GetMouseXY()
        {
            // Returns the mouse position relative to Canvas, in device-independent units.
            return Mouse.GetPosition(Canvas);
        }
        public PointXZ ConvertToXZ(Point point)
        {
            // Converts a screen point to a physical X-Z point.
            return GeometryInfo.PointStoPointXZP(point);
        }
    }
}
