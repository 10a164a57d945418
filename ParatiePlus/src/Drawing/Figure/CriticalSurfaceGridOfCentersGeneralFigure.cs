/*
 * Draws a grid of dashed lines across the four-sided region whose corners are points A, B, C and D
 * of a SlopeStabilityAnalysisPropertyTO, plus a closed outline of the same corners for mouse
 * interaction. The constructor creates twice GridDensity Line shapes and puts them on the canvas.
 * Recalculate places each line by blending the corner coordinates with weights from
 * FormulasLibrary.CalculateShapeFunctionH, then converts the results to screen coordinates through
 * GeometryInfo. Hovering shows a tooltip that is created on first use, a single click recalculates
 * this figure and then its drawing object, and a double click opens the property dialog.
 */
using FormulasLibrary;
using log4net;
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using ParatiePlus.TransferObject;

namespace ParatiePlus.Drawing.Figure
{
    public class CriticalSurfaceGridOfCentersGeneralFigure : BaseFigure, IBoundaryCondition
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(CriticalSurfaceGridOfCentersGeneralFigure));

        #region "Constructors"
        public CriticalSurfaceGridOfCentersGeneralFigure()
        {
        }

        /// <summary>
        /// The lines are created here without coordinates, and Recalculate sets their end points.
        /// </summary>
        public CriticalSurfaceGridOfCentersGeneralFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas, Canvas overlayedInfoCanvas,
            SlopeStabilityGridOfCentersGeneralConditionsDO drawingObject,
            SlopeStabilityAnalysisPropertyTO slopeStabilityAnalysisPropertyTO)
            : this()
        {
            this.SlopeStabilityAnalysisPropertyTO = slopeStabilityAnalysisPropertyTO;
            this.GeometryInfo = geometryInfo;
            this.Canvas = canvas;
            this.SensitiveCanvas = sensitiveCanvas;
            this.OverlayedInfoCanvas = overlayedInfoCanvas;
            this.DrawingObject = drawingObject;
            // The outline's stroke colour has alpha 0, so it is not visible, and its thickness
            // comes from the mouse-over view setting.
            this.MouseEventShape = new System.Windows.Shapes.Polyline();
            MouseEventShape.Stroke = new SolidColorBrush(System.Windows.Media.Color.FromArgb(0, 255, 0, 0));
            MouseEventShape.StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;
            this.StrokeBrush = new SolidColorBrush(System.Windows.Media.Colors.DarkGray);
            this.StrokeThicknessOriginal = 2;
            this.Brush = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
            ShapeList = new List<Shape>();
            // The first GridDensity lines form one family of the grid and the next loop adds the
            // second family, and Recalculate splits them at ShapeList.Count / 2. WPF dash lengths
            // are multiples of the stroke thickness, so at thickness 1 the lines get dashes and
            // gaps of 1 unit each.
            for (int i = 0; i < slopeStabilityAnalysisPropertyTO.GridDensity.Value.Value; i++)
            {
                var line1 = new Line();
                line1.StrokeDashArray = new DoubleCollection { 1.0, 1.0, 1.0, 1.0 };
                line1.StrokeThickness = 1;
                ShapeList.Add(line1);
            }
            // Second family, with the same count and style as the first.
            for (int i = 0; i < slopeStabilityAnalysisPropertyTO.GridDensity.Value.Value; i++)
            {
                var line1 = new Line();
                line1.StrokeDashArray = new DoubleCollection { 1.0, 1.0, 1.0, 1.0 };
                line1.StrokeThickness = 1;
                ShapeList.Add(line1);
            }
            AddShapeListToCanvas();
            RepaintWithBrushes();
            EnableMouseEventHandler();
        }

        /// <summary>
        /// Recalculated on single click and on unselect whenever it is not null.
        /// </summary>
        public SlopeStabilityGridOfCentersGeneralConditionsDO DrawingObject { get; set; }
        /// <summary>
        /// Supplies the corner points and GridDensity read by the constructor and Recalculate, and
        /// is handed to the tooltip on every show.
        /// </summary>
        public SlopeStabilityAnalysisPropertyTO SlopeStabilityAnalysisPropertyTO { get; set; }
        public Canvas OverlayedInfoCanvas { get; set; }
        public SlopeStabilityAnalysisGridOfCentersToolTip Tooltip { get; set; }
        #endregion

        #region Event handling
        /// <summary>
        /// Base handling runs first, then the tooltip is shown at the current mouse position.
        /// </summary>
        protected override void MouseEnter(object sender, MouseEventArgs e)
        {
            base.MouseEnter(sender, e);
            this.ShowTooltip();
        }

        protected override void MouseLeave(object sender, MouseEventArgs e)
        {
            base.MouseLeave(sender, e);
            this.HideTooltip();
        }

        /// <summary>
        /// This figure's lines and outline are recomputed from the current corner values before the
        /// drawing object recalculates, so edits to the property object show up on click.
        /// </summary>
        protected override void SingleClick()
        {
            base.SingleClick();

            this.Recalculate();

            if (this.DrawingObject != null)
            {
                this.DrawingObject.Recalculate();
            }
        }

        /// <summary>
        /// Only the drawing object is refreshed here, not this figure's geometry.
        /// </summary>
        protected override void Unselect()
        {
            base.Unselect();

            if (this.DrawingObject != null)
            {
                this.DrawingObject.Recalculate();
            }
        }

        /// <summary>
        /// ShowDialog blocks until the modal property view closes, so Destroy runs only after the
        /// user is done with it.
        /// </summary>
        protected override void DoubleClick()
        {
            var view = new SlopeStabilityAnalysisPropertyView(null);
            view.ShowDialog();
            view.Destroy();
        }
        #endregion

        #region "Recalculation"
        /// <summary>
        /// The number of lines comes from ShapeList, fixed at construction, while the spacing uses
        /// the current GridDensity. Every entry is cast to Line.
        /// </summary>
        public override void Recalculate()
        {
            double minX = Math.Min(
                    Math.Min(SlopeStabilityAnalysisPropertyTO.PointA.X.Value.Value, SlopeStabilityAnalysisPropertyTO.PointB.X.Value.Value),
                    Math.Min(SlopeStabilityAnalysisPropertyTO.PointC.X.Value.Value, SlopeStabilityAnalysisPropertyTO.PointD.X.Value.Value));
            double maxX = Math.Max(
                    Math.Max(SlopeStabilityAnalysisPropertyTO.PointA.X.Value.Value, SlopeStabilityAnalysisPropertyTO.PointB.X.Value.Value),
                    Math.Max(SlopeStabilityAnalysisPropertyTO.PointC.X.Value.Value, SlopeStabilityAnalysisPropertyTO.PointD.X.Value.Value));
            double minZ = Math.Min(
                    Math.Min(SlopeStabilityAnalysisPropertyTO.PointA.Z.Value.Value, SlopeStabilityAnalysisPropertyTO.PointB.Z.Value.Value),
                    Math.Min(SlopeStabilityAnalysisPropertyTO.PointC.Z.Value.Value, SlopeStabilityAnalysisPropertyTO.PointD.Z.Value.Value));
            double maxZ = Math.Max(
                    Math.Max(SlopeStabilityAnalysisPropertyTO.PointA.Z.Value.Value, SlopeStabilityAnalysisPropertyTO.PointB.Z.Value.Value),
                    Math.Max(SlopeStabilityAnalysisPropertyTO.PointC.Z.Value.Value, SlopeStabilityAnalysisPropertyTO.PointD.Z.Value.Value));

            // kh (-1) and hp (1) are the start and end values of the first argument for the first
            // family, so each such line runs from (-1, ii) to (1, ii).
            double kh = -1;
            double hp;
            double ii;
            double ka;
            double h1;
            double h2;
            double h3;
            double h4;
            double n1;
            double n2;
            double n3;
            double n4;
            double x;
            double z;
            double xp;
            double zp;

            // Counts the lines of the first family, starting at 1. The second branch overwrites
            // it.
            double i = 0;
            for (int j = 0; j < ShapeList.Count; j++)
            {
                // j2 is the number of intervals between GridDensity evenly spaced values.
                double j2 = SlopeStabilityAnalysisPropertyTO.GridDensity.Value.Value - 1;

                // Integer division: with 2N shapes, indices 0 to N-1 take this branch.
                if (j < ShapeList.Count/2)
                {
                    i = i + 1;
                    x = 0;
                    z = 0;
                    xp = 0;
                    zp = 0;

                    hp = 1;
                    // ii steps evenly from -1 to 1. With GridDensity 3, j2 is 2, so i = 1, 2, 3
                    // gives ii = -1, 0, 1.
                    ii = -1 + (2 * i - 2) / j2;
                    ka = ii;

                    // h1–h4 are the weights of corners A–D for the start point, and n1–n4 are the
                    // weights for the end point. The last argument selects the corner.
                    h1 = FormulasLibrary.FormulasLibrary.CalculateShapeFunctionH(kh, ii, 1);
                    h2 = FormulasLibrary.FormulasLibrary.CalculateShapeFunctionH(kh, ii, 2);
                    h3 = FormulasLibrary.FormulasLibrary.CalculateShapeFunctionH(kh, ii, 3);
                    h4 = FormulasLibrary.FormulasLibrary.CalculateShapeFunctionH(kh, ii, 4);
                    n1 = FormulasLibrary.FormulasLibrary.CalculateShapeFunctionH(hp, ka, 1);
                    n2 = FormulasLibrary.FormulasLibrary.CalculateShapeFunctionH(hp, ka, 2);
                    n3 = FormulasLibrary.FormulasLibrary.CalculateShapeFunctionH(hp, ka, 3);
                    n4 = FormulasLibrary.FormulasLibrary.CalculateShapeFunctionH(hp, ka, 4);

                    x = SlopeStabilityAnalysisPropertyTO.PointA.X.Value.Value * h1
                      + SlopeStabilityAnalysisPropertyTO.PointB.X.Value.Value * h2
                      + SlopeStabilityAnalysisPropertyTO.PointC.X.Value.Value * h3
                      + SlopeStabilityAnalysisPropertyTO.PointD.X.Value.Value * h4;

                    z = SlopeStabilityAnalysisPropertyTO.PointA.Z.Value.Value * h1
                      + SlopeStabilityAnalysisPropertyTO.PointB.Z.Value.Value * h2
                      + SlopeStabilityAnalysisPropertyTO.PointC.Z.Value.Value * h3
                      + SlopeStabilityAnalysisPropertyTO.PointD.Z.Value.Value * h4;

                    // The end point is blended from the corners like the start point. Both are
                    // converted with XPtoXS and ZPtoYS before being stored in the Line.
                    xp = SlopeStabilityAnalysisPropertyTO.PointA.X.Value.Value * n1
                       + SlopeStabilityAnalysisPropertyTO.PointB.X.Value.Value * n2
                       + SlopeStabilityAnalysisPropertyTO.PointC.X.Value.Value * n3
                       + SlopeStabilityAnalysisPropertyTO.PointD.X.Value.Value * n4;

                    zp = SlopeStabilityAnalysisPropertyTO.PointA.Z.Value.Value * n1
                       + SlopeStabilityAnalysisPropertyTO.PointB.Z.Value.Value * n2
                       + SlopeStabilityAnalysisPropertyTO.PointC.Z.Value.Value * n3
                       + SlopeStabilityAnalysisPropertyTO.PointD.Z.Value.Value * n4;

                    (ShapeList[j] as Line).X1 = this.GeometryInfo.XPtoXS(x);
                    (ShapeList[j] as Line).Y1 = this.GeometryInfo.ZPtoYS(z);
                    (ShapeList[j] as Line).X2 = this.GeometryInfo.XPtoXS(xp);
                    (ShapeList[j] as Line).Y2 = this.GeometryInfo.ZPtoYS(zp);
                }
                else
                {
                    x = 0;
                    z = 0;
                    xp = 0;
                    zp = 0;

                    // i runs 0 to N-1 here, so hp takes the same values ii took above. With
                    // GridDensity 3, j = 3, 4, 5 gives hp = -1, 0, 1.
                    i = j - ShapeList.Count / 2;
                    hp = -1 + (2 * i) / j2;
                    // The second argument is -1 at the start and the literal 1 at the end, so each
                    // line runs from (hp, -1) to (hp, 1), across the first family.
                    ii = -1;
                    ka = hp;

                    h1 = FormulasLibrary.FormulasLibrary.CalculateShapeFunctionH(hp, ii, 1);
                    h2 = FormulasLibrary.FormulasLibrary.CalculateShapeFunctionH(hp, ii, 2);
                    h3 = FormulasLibrary.FormulasLibrary.CalculateShapeFunctionH(hp, ii, 3);
                    h4 = FormulasLibrary.FormulasLibrary.CalculateShapeFunctionH(hp, ii, 4);
                    n1 = FormulasLibrary.FormulasLibrary.CalculateShapeFunctionH(ka, 1, 1);
                    n2 = FormulasLibrary.FormulasLibrary.CalculateShapeFunctionH(ka, 1, 2);
                    n3 = FormulasLibrary.FormulasLibrary.CalculateShapeFunctionH(ka, 1, 3);
                    n4 = FormulasLibrary.FormulasLibrary.CalculateShapeFunctionH(ka, 1, 4);

                    x = SlopeStabilityAnalysisPropertyTO.PointA.X.Value.Value * h1
                      + SlopeStabilityAnalysisPropertyTO.PointB.X.Value.Value * h2
                      + SlopeStabilityAnalysisPropertyTO.PointC.X.Value.Value * h3
                      + SlopeStabilityAnalysisPropertyTO.PointD.X.Value.Value * h4;

                    z = SlopeStabilityAnalysisPropertyTO.PointA.Z.Value.Value * h1
                      + SlopeStabilityAnalysisPropertyTO.PointB.Z.Value.Value * h2
                      + SlopeStabilityAnalysisPropertyTO.PointC.Z.Value.Value * h3
                      + SlopeStabilityAnalysisPropertyTO.PointD.Z.Value.Value * h4;

                    xp = SlopeStabilityAnalysisPropertyTO.PointA.X.Value.Value * n1
                       + SlopeStabilityAnalysisPropertyTO.PointB.X.Value.Value * n2
                       + SlopeStabilityAnalysisPropertyTO.PointC.X.Value.Value * n3
                       + SlopeStabilityAnalysisPropertyTO.PointD.X.Value.Value * n4;

                    zp = SlopeStabilityAnalysisPropertyTO.PointA.Z.Value.Value * n1
                       + SlopeStabilityAnalysisPropertyTO.PointB.Z.Value.Value * n2
                       + SlopeStabilityAnalysisPropertyTO.PointC.Z.Value.Value * n3
                       + SlopeStabilityAnalysisPropertyTO.PointD.Z.Value.Value * n4;

                    (ShapeList[j] as Line).X1 = this.GeometryInfo.XPtoXS(x);
                    (ShapeList[j] as Line).Y1 = this.GeometryInfo.ZPtoYS(z);
                    (ShapeList[j] as Line).X2 = this.GeometryInfo.XPtoXS(xp);
                    (ShapeList[j] as Line).Y2 = this.GeometryInfo.ZPtoYS(zp);
                }
            }

            ((MouseEventShape as Polyline).Points) = new PointCollection();
            ((MouseEventShape as Polyline).Points).Add(new Point(this.GeometryInfo.XPtoXS(SlopeStabilityAnalysisPropertyTO.PointA.X.Value.Value), this.GeometryInfo.ZPtoYS(SlopeStabilityAnalysisPropertyTO.PointA.Z.Value.Value)));
            ((MouseEventShape as Polyline).Points).Add(new Point(this.GeometryInfo.XPtoXS(SlopeStabilityAnalysisPropertyTO.PointB.X.Value.Value), this.GeometryInfo.ZPtoYS(SlopeStabilityAnalysisPropertyTO.PointB.Z.Value.Value)));
            ((MouseEventShape as Polyline).Points).Add(new Point(this.GeometryInfo.XPtoXS(SlopeStabilityAnalysisPropertyTO.PointC.X.Value.Value), this.GeometryInfo.ZPtoYS(SlopeStabilityAnalysisPropertyTO.PointC.Z.Value.Value)));
            ((MouseEventShape as Polyline).Points).Add(new Point(this.GeometryInfo.XPtoXS(SlopeStabilityAnalysisPropertyTO.PointD.X.Value.Value), this.GeometryInfo.ZPtoYS(SlopeStabilityAnalysisPropertyTO.PointD.Z.Value.Value)));
            ((MouseEventShape as Polyline).Points).Add(new Point(this.GeometryInfo.XPtoXS(SlopeStabilityAnalysisPropertyTO.PointA.X.Value.Value), this.GeometryInfo.ZPtoYS(SlopeStabilityAnalysisPropertyTO.PointA.Z.Value.Value)));
        }
        #endregion

        #region Tooltip
        /// <summary>
        /// The tooltip is created on the first call. The property object is reassigned on every
        /// show so current values are displayed, and the tooltip's top-left corner is moved to the
        /// mouse position within Canvas.
        /// </summary>
        private void ShowTooltip()
        {
            if (this.Tooltip == null)
            {
                this.CreateToolTip();
            }
            this.Tooltip.SlopeStabilityAnalysisPropertyTO = this.SlopeStabilityAnalysisPropertyTO;

            this.Tooltip.Visibility = Visibility.Visible;

            Point point = Mouse.GetPosition(this.Canvas);
            Canvas.SetLeft(this.Tooltip, point.X);
            Canvas.SetTop(this.Tooltip, point.Y);
        }

        /// <summary>
        /// Only hides the tooltip: it stays in Canvas for reuse, and this method expects
        /// ShowTooltip to have created it.
        /// </summary>
        private void HideTooltip()
        {
            this.Tooltip.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// OriginalSlopeStabilityAnalysisPropertyTO is set once here, while ShowTooltip updates
        /// SlopeStabilityAnalysisPropertyTO on each show. Adding the tooltip to Canvas is what lets
        /// Canvas.SetLeft and SetTop position it.
        /// </summary>
        private void CreateToolTip()
        {
            this.Tooltip = new SlopeStabilityAnalysisGridOfCentersToolTip();
            this.Tooltip.OriginalSlopeStabilityAnalysisPropertyTO = this.SlopeStabilityAnalysisPropertyTO;
            this.Canvas.Children.Add(this.Tooltip);
        }
        #endregion
    }
}
