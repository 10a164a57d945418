/*
 * Draws the critical surface as one dashed blue polyline through the points of PolylinePointGrids,
 * with a transparent polyline over the same points for mouse interaction. Recalculate rebuilds
 * both point lists from the property object and runs again on every mouse enter and leave.
 * Hovering also shows a tooltip created on first use. A single click or unselect asks the drawing
 * object to recalculate, and a double click opens the property dialog.
 */
using log4net;
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using ParatiePlus.TransferObject;

namespace ParatiePlus.Drawing.Figure
{
    public class CriticalSurfacePolylineFigure : BaseFigure, IBoundaryCondition
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(CriticalSurfacePolylineFigure));

        #region "Constructors"
        public CriticalSurfacePolylineFigure()
        {
        }

        /// <summary>
        /// ShapeList holds exactly one polyline at index 0, which Recalculate casts and fills.
        /// </summary>
        public CriticalSurfacePolylineFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas, Canvas overlayedInfoCanvas,
            SlopeStabilityPolylineConditionsDO drawingObject,
            SlopeStabilityAnalysisPropertyTO slopeStabilityAnalysisPropertyTO)
            : this()
        {
            this.SlopeStabilityAnalysisPropertyTO = slopeStabilityAnalysisPropertyTO;
            this.GeometryInfo = geometryInfo;
            this.Canvas = canvas;
            this.SensitiveCanvas = sensitiveCanvas;
            this.OverlayedInfoCanvas = overlayedInfoCanvas;
            this.DrawingObject = drawingObject;
            Shape shape = new Polyline();
            shape.StrokeDashArray = new DoubleCollection { 1.0, 1.0, 1.0, 1.0 };
            // The stroke colour has alpha 0, so this polyline is not visible, and its thickness
            // comes from the mouse-over view setting.
            this.MouseEventShape = new System.Windows.Shapes.Polyline();
            MouseEventShape.Stroke = new SolidColorBrush(System.Windows.Media.Color.FromArgb(0, 255, 0, 0));
            MouseEventShape.StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;
            this.StrokeBrush = new SolidColorBrush(System.Windows.Media.Colors.Blue);
            this.StrokeThicknessOriginal = 2;
            this.Brush = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
            ShapeList = new List<Shape>();
            ShapeList.Add(shape);
            AddShapeListToCanvas();
            RepaintWithBrushes();
            EnableMouseEventHandler();
        }

        public SlopeStabilityPolylineConditionsDO DrawingObject { get; set; }
        public SlopeStabilityAnalysisPropertyTO SlopeStabilityAnalysisPropertyTO { get; set; }
        public Canvas OverlayedInfoCanvas { get; set; }
        public SlopeStabilityAnalysisGridOfCentersToolTip Tooltip { get; set; }
        #endregion

        #region Event handling
        /// <summary>
        /// Recalculates after showing the tooltip so the drawn points match the property object
        /// while hovering. MouseLeave does the same.
        /// </summary>
        protected override void MouseEnter(object sender, MouseEventArgs e)
        {
            base.MouseEnter(sender, e);
            this.ShowTooltip();
            this.Recalculate();
        }

        protected override void MouseLeave(object sender, MouseEventArgs e)
        {
            base.MouseLeave(sender, e);
            this.HideTooltip();
            this.Recalculate();
        }

        /// <summary>
        /// Only the drawing object recalculates here, because this figure's points are refreshed on
        /// mouse enter and leave.
        /// </summary>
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
            var view = new SlopeStabilityAnalysisPropertyView(null);
            view.ShowDialog();
            view.Destroy();
        }
        #endregion

        #region "Recalculation"
        /// <summary>
        /// Both point collections are replaced, not cleared. Each PointGrid point is converted with
        /// PointXZPtoPointS and added to both, so the visible line and the mouse polyline stay
        /// identical, and an empty list leaves both empty.
        /// </summary>
        public override void Recalculate()
        {
            List<PointGrid> listPointGrid = SlopeStabilityAnalysisPropertyTO.PolylinePointGrids;
            // The thickness is reread on each call, so a changed mouse-over setting takes effect
            // at the next recalculation.
            this.MouseEventShape.StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;

            ((ShapeList[0] as Polyline).Points) = new PointCollection();
            ((MouseEventShape as Polyline).Points) = new PointCollection();

            foreach (PointGrid pg in listPointGrid)
            {
                ((ShapeList[0] as Polyline).Points).Add(this.GeometryInfo.PointXZPtoPointS(pg.Point));
                ((MouseEventShape as Polyline).Points).Add(this.GeometryInfo.PointXZPtoPointS(pg.Point));
            }
        }
        #endregion

        #region Tooltip
        /// <summary>
        /// Creates the tooltip on first use, then shows it with its top-left corner at the mouse
        /// position relative to Canvas.
        /// </summary>
        private void ShowTooltip()
        {
            if (this.Tooltip == null)
            {
                this.CreateToolTip();
            }

            this.Tooltip.Visibility = Visibility.Visible;

            Point point = Mouse.GetPosition(this.Canvas);
            Canvas.SetLeft(this.Tooltip, point.X);
            Canvas.SetTop(this.Tooltip, point.Y);
        }

        private void HideTooltip()
        {
            this.Tooltip.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Only constructs the tooltip: no property object is assigned and it is not added to any
        /// canvas here.
        /// </summary>
        private void CreateToolTip()
        {
            this.Tooltip = new SlopeStabilityAnalysisGridOfCentersToolTip();
        }
        #endregion
    }
}
