/*
 * Draws the search area of a slope-stability analysis as three concentric ellipses around one
 * centre point: a dashed minimum-radius circle, a dashed maximum-radius circle, and a
 * half-transparent orange ring that fills the band between them. The constructor sizes the shapes
 * from the analysis property stored in ModelObject and attaches them to the canvas. Recalculate
 * later re-reads the centre X/Z and MinR/MaxR, then resizes and re-centres the three ellipses and
 * the invisible hit-test ellipse. Mouse enter and leave show or hide a tooltip and recalculate,
 * while clicks and unselect refresh the drawing object. Each radius is converted to a screen
 * diameter separately per axis, so the circles appear as ellipses when the X and Z scales differ.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatiePlus.UI.View;
using ParatiePlusModel.Model;
using log4net;
using Shape = System.Windows.Shapes.Shape;
using Line = System.Windows.Shapes.Line;
using Ellipse = System.Windows.Shapes.Ellipse;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Drawing.Figure
{
    public class CriticalSurfaceCircleFigure : BaseFigure, IBoundaryCondition
    {

        private static readonly ILog Logger = LogManager.GetLogger(typeof(CriticalSurfaceCircleFigure));

        #region Constructors

        public CriticalSurfaceCircleFigure() { }

        /// <summary>
        /// Only sizes the shapes here; they get their position when Recalculate is called.
        /// </summary>
        public CriticalSurfaceCircleFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas,
        Canvas overlayedInfoCanvas, SlopeStabilityCircleConditionsDO drawingObject, SlopeStabilityAnalysisProperty property) : this()
        {
            this.ModelObject = property;
            this.GeometryInfo = geometryInfo;
            this.Canvas = canvas;
            this.SensitiveCanvas = sensitiveCanvas;
            this.OverlayedInfoCanvas = overlayedInfoCanvas;
            this.DrawingObject = drawingObject;

            // The order in which shapes enter ShapeList is relied on by Recalculate: index 0 is
            // the minimum circle, 1 the maximum circle, 2 the ring.
            Shape minCircle = new Ellipse();
            minCircle.Width = GetHorizontalDiameter(property.MinR.Value.Value);
            minCircle.Height = GetVerticalDiameter(property.MinR.Value.Value);
            Shape maxCircle = new Ellipse();
            maxCircle.Width = GetHorizontalDiameter(property.MaxR.Value.Value);
            maxCircle.Height = GetVerticalDiameter(property.MaxR.Value.Value);
            Shape gridBorder = new Ellipse();
            // The ring is first sized at the midpoint radius, so a stroke as wide as the radius
            // difference covers the band between the two circles.
            gridBorder.Width = GetHorizontalDiameter(GetMediumRadius());
            gridBorder.Height = GetVerticalDiameter(GetMediumRadius());

            this.StrokeBrush = new SolidColorBrush(Colors.Blue);
            this.StrokeThicknessOriginal = 2;
            this.Brush = new SolidColorBrush(Colors.Transparent);

            this.MouseEventShape = new Ellipse();
            // Alpha 0 makes the hit-test stroke invisible, but a non-null transparent brush still
            // receives mouse hits in WPF.
            this.MouseEventShape.Stroke = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0));
            this.MouseEventShape.StrokeThickness = minCircle.Width + ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;

            this.ShapeList = new List<Shape>();
            this.ShapeList.Add(minCircle);
            this.ShapeList.Add(maxCircle);
            this.ShapeList.Add(gridBorder);
            minCircle.StrokeDashArray = new DoubleCollection { 4.0, 2.0, 1.0, 2.0 };
            maxCircle.StrokeDashArray = new DoubleCollection { 4.0, 2.0, 1.0, 2.0 };
            gridBorder.Stroke = new SolidColorBrush(Color.FromArgb(128, 255, 153, 0));
            // This starting thickness is replaced on every Recalculate by one derived from the
            // screen widths of the two circles.
            gridBorder.StrokeThickness = geometryInfo.XPtoXS(property.MaxR.Value.Value - property.MinR.Value.Value);

            // Shapes are added, painted with StrokeBrush/Brush and hooked to mouse events only
            // after every property above is set.
            this.AddShapeListToCanvas();
            this.RepaintWithBrushes();
            this.EnableMouseEventHandler();
        }
        #endregion

        #region Properties
        public SlopeStabilityCircleConditionsDO DrawingObject { get; set; }

        public Canvas OverlayedInfoCanvas { get; set; }

        public BoundaryConditionToolTip Tooltip { get; set; }

        #endregion

        #region Mouse handlers

        /// <summary>
        /// Recalculate runs after the base hover handling so the shapes follow any change in the
        /// model's centre or radii.
        /// </summary>
        protected override void MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            base.MouseEnter(sender, e);
            ShowTooltip();
            Recalculate();
        }

        protected override void MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            base.MouseLeave(sender, e);
            HideTooltip();
            Recalculate();
        }

        /// <summary>
        /// After the base selection handling, the associated drawing object is redrawn when one is
        /// attached.
        /// </summary>
        protected override void SingleClick()
        {
            base.SingleClick();
            if (this.DrawingObject != null)
                this.DrawingObject.Recalculate();
        }

        protected override void Unselect()
        {
            base.Unselect();
            if (this.DrawingObject != null)
                this.DrawingObject.Recalculate();
        }

        /// <summary>
        /// ShowDialog blocks until the property dialog closes, and only then is the view destroyed.
        /// </summary>
        protected override void DoubleClick()
        {
            SlopeStabilityAnalysisPropertyView view = new SlopeStabilityAnalysisPropertyView(null);
            view.ShowDialog();
            view.Destroy();
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Either branch of the conditional yields a SlopeStabilityAnalysisProperty, so the same
        /// code serves the model object and its transfer-object form.
        /// </summary>
        public override void Recalculate()
        {
            SlopeStabilityAnalysisProperty slopePropertySelected = (ModelObject is ITransferObject) ?
                ModelObject as SlopeStabilityAnalysisPropertyTO : ModelObject as SlopeStabilityAnalysisProperty;
            PointXZ startpoint = new PointXZ(slopePropertySelected.X, slopePropertySelected.Z);
            Point centerCirclePoint = GeometryInfo.PointXZPtoPointS(startpoint);

            (this.ShapeList[0] as Ellipse).Width = GetHorizontalDiameter(slopePropertySelected.MinR.Value.Value);
            (this.ShapeList[0] as Ellipse).Height = GetVerticalDiameter(slopePropertySelected.MinR.Value.Value);
            // Subtracting half the width centres the ellipse on the point; e.g. centre X 400 and
            // width 100 give Left 350.
            Canvas.SetLeft((this.ShapeList[0] as Ellipse), centerCirclePoint.X - (this.ShapeList[0] as Ellipse).Width / 2);
            Canvas.SetTop((this.ShapeList[0] as Ellipse), centerCirclePoint.Y - (this.ShapeList[0] as Ellipse).Height / 2);
            (this.ShapeList[1] as Ellipse).Width = GetHorizontalDiameter(slopePropertySelected.MaxR.Value.Value);
            (this.ShapeList[1] as Ellipse).Height = GetVerticalDiameter(slopePropertySelected.MaxR.Value.Value);
            Canvas.SetLeft((this.ShapeList[1] as Ellipse), centerCirclePoint.X - (this.ShapeList[1] as Ellipse).Width / 2);
            Canvas.SetTop((this.ShapeList[1] as Ellipse), centerCirclePoint.Y - (this.ShapeList[1] as Ellipse).Height / 2);
            (this.ShapeList[2] as Ellipse).Width = (this.ShapeList[1] as Ellipse).Width;
            (this.ShapeList[2] as Ellipse).Height = (this.ShapeList[1] as Ellipse).Height;
            Canvas.SetLeft((this.ShapeList[2] as Ellipse), centerCirclePoint.X - (this.ShapeList[2] as Ellipse).Width / 2);
            Canvas.SetTop((this.ShapeList[2] as Ellipse), centerCirclePoint.Y - (this.ShapeList[2] as Ellipse).Height / 2);
            // The ring now takes the size of the maximum circle and its thickness comes from the
            // next line rather than from the midpoint radius.
            this.ShapeList[2].Stroke = new SolidColorBrush(Color.FromArgb(128, 255, 153, 0));
            // WPF draws an Ellipse's stroke inside its Width and Height, so with max width 300 and
            // min width 100 a thickness of 100 fills from screen radius 150 inward to 50, exactly
            // the band between the circles.
            this.ShapeList[2].StrokeThickness = ((this.ShapeList[1] as Ellipse).Width - (this.ShapeList[0] as Ellipse).Width) / 2;
            (this.MouseEventShape as Ellipse).Width = (this.ShapeList[1] as Ellipse).Width;
            (this.MouseEventShape as Ellipse).Height = (this.ShapeList[1] as Ellipse).Height;
            // The hit-test ellipse matches the maximum circle, so hovering anywhere on the outer
            // circle counts.
            Canvas.SetLeft((this.MouseEventShape as Ellipse), centerCirclePoint.X - (this.MouseEventShape as Ellipse).Width / 2);
            Canvas.SetTop((this.MouseEventShape as Ellipse), centerCirclePoint.Y - (this.MouseEventShape as Ellipse).Height / 2);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Creates the tooltip on first use, then places it at the mouse position measured relative
        /// to Canvas.
        /// </summary>
        private void ShowTooltip()
        {
            if (this.Tooltip == null)
                this.CreateToolTip();

            this.Tooltip.Visibility = Visibility.Visible;
            Point p = Mouse.GetPosition(this.Canvas);
            Canvas.SetLeft(this.Tooltip, p.X);
            Canvas.SetTop(this.Tooltip, p.Y);
        }

        /// <summary>
        /// Expects a tooltip already created by an earlier ShowTooltip.
        /// </summary>
        private void HideTooltip()
        {
            this.Tooltip.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Maps the origin and the point (radius, 0) to the screen and doubles the X difference;
        /// e.g. if X=0 maps to 50 and X=3 maps to 110, the diameter is (110-50)*2 = 120.
        /// </summary>
        private double GetHorizontalDiameter(double radius)
        {
            Point zeroP = GeometryInfo.PointXZPtoPointS(new PointXZ(0, 0));
            return (GeometryInfo.PointXZPtoPointS(new PointXZ(radius, 0)).X - zeroP.X)*2;
        }

        /// <summary>
        /// zeroP.Y - radP.Y gives a positive length when a higher Z maps to a smaller screen Y; the
        /// result is doubled to make the diameter.
        /// </summary>
        private double GetVerticalDiameter(double radius)
        {
            Point zeroP = GeometryInfo.PointXZPtoPointS(new PointXZ(0, 0));
            Point radP = GeometryInfo.PointXZPtoPointS(new PointXZ(0, radius));
            return (zeroP.Y - radP.Y) * 2;
        }

        private void CreateToolTip()
        {
            // The tooltip is created with null arguments and is not added to any canvas here.
            this.Tooltip = new BoundaryConditionToolTip(null, null);
        }
        /// <summary>
        /// Midpoint of the two radii; e.g. MinR 5 and MaxR 15 give 5 + (15-5)/2 = 10. The direct
        /// cast throws when ModelObject is not a SlopeStabilityAnalysisProperty.
        /// </summary>
        private double GetMediumRadius()
        {
            SlopeStabilityAnalysisProperty slopeStabilityAnalysisProperty = (SlopeStabilityAnalysisProperty)ModelObject;
            return slopeStabilityAnalysisProperty.MinR.Value.Value +
                    (slopeStabilityAnalysisProperty.MaxR.Value.Value - slopeStabilityAnalysisProperty.MinR.Value.Value) / 2;
        }
        #endregion
    }
}
