/*
 * Draws a surface surcharge's annotations on a WPF canvas: value labels at the start and end of
 * its load diagram, and a warning label when the surcharge is attached to no wall while the
 * project has walls. The constructor creates three lines and three labels, adds them to the canvas
 * and paints them. Recalculate reads the current stage and its design section, scales the stage's
 * load against the largest load intensity in the section, turns model coordinates into screen
 * points through GeometryInfo and centres each label above its point. Unselect reruns the linked
 * drawing object's recalculation.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Properties;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using DrawingObject = ParatiePlus.Drawing.DrawingObject;

namespace ParatiePlus.Drawing.Figure
{
    public class SurfaceSurchargeExtraInfoFigure : BaseFigure
    {
        /// <summary>
        /// Supplies HeightFigure, which Recalculate uses as the diagram height, in meters, of a
        /// load equal to the section's largest intensity.
        /// </summary>
        public DrawingObject.SurfaceSurchargeDO DrawingObject;
        public Label TextLeft;
        public Label TextRight;
        /// <summary>
        /// Holds the SterileWarning resource text and is centred over the diagram's midpoint.
        /// </summary>
        public Label TextSterile;

        /// <summary>
        /// Gets the Logger for this class.
        /// </summary>
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(SurfaceSurchargeExtraInfoFigure));

        public SurfaceSurchargeExtraInfoFigure()
        {

        }
        /// <summary>
        /// ShapeList is filled before AddShapeListToCanvas puts its shapes on the canvas; the
        /// labels are added after the repaint and get their text and position only when Recalculate
        /// runs.
        /// </summary>
        public SurfaceSurchargeExtraInfoFigure(GeometryInfo geometryInfo, Canvas canvas, DrawingObject.SurfaceSurchargeDO drawingObject,
            BaseModelObject modelObject) : this()
        {
            ModelObject = modelObject;

            GeometryInfo = geometryInfo;
            Canvas = canvas;
            DrawingObject = drawingObject;

            Shape shape1 = new Line(),
                  shape2 = new Line(),
                  shape3 = new Line();

            StrokeBrush = new SolidColorBrush(Colors.Black);
            StrokeThicknessOriginal = 1; // 1.0
            Brush = new SolidColorBrush(Colors.LightGray);

            TextLeft = new Label();

            FontManager.ApplyFontForSurfaceSurcharge(TextLeft);

            TextRight = new Label();

            FontManager.ApplyFontForSurfaceSurcharge(TextRight);

            TextSterile = new Label();

            FontManager.ApplyFontForSurfaceSurcharge(TextSterile);

            ShapeList = new List<Shape>();
            ShapeList.Add(shape1);
            ShapeList.Add(shape2);
            ShapeList.Add(shape3);

            AddShapeListToCanvas();
            Active = true;

            RepaintWithBrushes();

            Canvas.Children.Add(TextLeft);
            Canvas.Children.Add(TextRight);
            Canvas.Children.Add(TextSterile);
        }

        /// <summary>
        /// After the base class clears the selection, the linked drawing object, if one is set,
        /// recomputes itself.
        /// </summary>
        protected override void Unselect()
        {
            base.Unselect();
            if (DrawingObject != null)
                DrawingObject.Recalculate();
        }

        public override void Recalculate()
        {
            // The parent design section of the current stage holds the stage-dependent surcharge
            // data, the analysis settings and the maxima used for scaling.
            DesignSection designSection = ServiceLocator.ApplicationService.CurrentStage.Parent;

            var dict = designSection.StageSurfaceSurchargeDependentDataDictionary;

            PhysicalPressure enhMaxValue = null;

            // When either analysis top line is shown and slope contribution is counted as
            // surcharge, the maximum for the current stage includes the slope contribution; in
            // every other case it is the section's plain maximum surface surcharge intensity.
            if (ServiceLocator.ApplicationService.ShowAnalysisTopLineForKa ||
                ServiceLocator.ApplicationService.ShowAnalysisTopLineForKp)
            {
                if (designSection.AnalysisProperty.SlopeContribution ==
                    SlopeContributionCalculationMode.SURCHARGE)
                {
                    enhMaxValue =
                        ModelAnalyzer.GetMaximumSurfaceSurchargeAndSlopeContribution(
                            ServiceLocator.ApplicationService.CurrentStage);
                }
                else
                {
                    enhMaxValue = ModelAnalyzer.GetMaximumSurfaceSurchargeIntensity(designSection);
                }
            }
            else
            {
                enhMaxValue = ModelAnalyzer.GetMaximumSurfaceSurchargeIntensity(designSection);
            }

            var sur = ModelObject as SurfaceSurcharge;

            // The dictionary is keyed first by surcharge and then by stage; a surcharge with no
            // entry is not placed and is only logged.
            if (dict.ContainsKey(sur))
            {
                double enh = dict[sur][ServiceLocator.ApplicationService.CurrentStage].Multiplier.Value.Value;

                var maxSurfaceLineLoadIntensity =
                    ModelAnalyzer.GetMaximumSurfaceLineLoadIntensity(designSection);

                var maxSurfaceChargeIntensity =
                    ModelAnalyzer.GetMaximumSurchargesIntensity(designSection);

                // Taking the largest of the three maxima puts surcharges, line loads and other
                // surcharges on one common scale.
                double mMaxValue = Math.Max(enhMaxValue.Value.Value,
                    Math.Max(maxSurfaceLineLoadIntensity.Value.Value, maxSurfaceChargeIntensity.Value.Value));

                // Ratio of this scaled pressure to the common maximum, e.g. multiplier 1.5, start
                // pressure 20 and maximum 30 give 1.0; a maximum of zero or less gives 1, avoiding
                // division by zero.
                double enhStart = mMaxValue > 0 ? (enh * sur.StartPressure.Value.Value) / mMaxValue : 1;
                double enhEnd = mMaxValue > 0 ? (enh * sur.EndPressure.Value.Value) / mMaxValue : 1;

                var meterToCurrentUom = ServiceLocator.ApplicationService.MeterUnitToCurrentUom;

                // Diagram height in current units, e.g. HeightFigure 2, conversion 1 and ratio 0.5
                // give 1, which is added to the surcharge's Quota below.
                double stress1 = DrawingObject.HeightFigure * meterToCurrentUom.Value.Value * enhStart;
                double stress2 = DrawingObject.HeightFigure * meterToCurrentUom.Value.Value * enhEnd;


                PhysicalLength x1 = (ModelObject as SurfaceSurcharge).StartX;
                PhysicalLength x2 = (ModelObject as SurfaceSurcharge).EndX;
                PhysicalLength hp = (ModelObject as SurfaceSurcharge).Quota;
                PhysicalPressure p1 = new PhysicalPressure((double?)(ModelObject as SurfaceSurcharge).StartPressure);
                PhysicalPressure p2 = new PhysicalPressure((double?)(ModelObject as SurfaceSurcharge).EndPressure);

                // A concentrated load gets only the left label and is labelled in force-per-unit
                // units instead of pressure.
                bool isPressureDiagram = !(ModelObject as SurfaceSurcharge).Concentrated;

                double hpMetri = hp.Value.Value;

                // Each end point is at the surcharge's x and at Quota plus its diagram height;
                // point3 sits at the mean of both x values and both heights, where the warning
                // label goes.
                Point point1 = GeometryInfo.PointXZPtoPointS(new PointXZ(x1, new PhysicalLength(stress1 + hpMetri)));
                Point point2 = GeometryInfo.PointXZPtoPointS(new PointXZ(x2, new PhysicalLength(stress2 + hpMetri)));
                Point point3 =
                    GeometryInfo.PointXZPtoPointS(new PointXZ((x1 + x2) * 0.5, hpMetri + (stress1 + stress2) * 0.5));

                string pressureUnit = "";
                if (!(ModelObject as SurfaceSurcharge).Concentrated)
                {
                    pressureUnit = UomSystem.GetUomLabel(PhysicalTypeEnum.PRESSURE, ParatiePlusModel.Model.Environment.CurrentUomSystem);
                }
                else
                {
                    pressureUnit = UomSystem.GetUomLabel(PhysicalTypeEnum.FORCE_PER_UNIT, ParatiePlusModel.Model.Environment.CurrentUomSystem);
                }

                // The label shows the start pressure multiplied by the stage multiplier, so it
                // matches the height drawn for this stage.
                TextLeft.Content = NumericUtils.PrintFormat(p1 * enh) + " " + pressureUnit;
                TextLeft.MinWidth = 30;
                TextLeft.MaxWidth = 400;
                TextLeft.MinHeight = 30;

                // www.wpftutorial.net/UserControl_Size_Detection.html
                // updating height and width if only control is added and it doesn't have width and height
                TextLeft.UpdateLayout();

                double heightTextLeft, widthTextLeft;
                // redrawing
                if (TextLeft.ActualWidth == 0)
                {
                    // Measuring with unlimited space gives the label's natural size, and arranging
                    // it at that size sets ActualWidth and ActualHeight, so the centring below
                    // uses real dimensions on the first pass.
                    TextLeft.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                    Rect rectLeft = new Rect(TextLeft.DesiredSize);
                    TextLeft.Arrange(rectLeft);
                }

                heightTextLeft = TextLeft.ActualHeight;
                widthTextLeft = TextLeft.ActualWidth;

                // Centres the label horizontally on point1 and puts its bottom edge at point1, so
                // the text sits just above the diagram's start.
                Canvas.SetLeft(TextLeft, point1.X - widthTextLeft * 0.5);
                Canvas.SetTop(TextLeft, point1.Y - heightTextLeft);

                if (isPressureDiagram)
                {
                    // Same sizing and placement as the left label, anchored at the diagram's end
                    // point with the scaled end pressure.
                    TextRight.Content = NumericUtils.PrintFormat(p2 * enh) + " " + pressureUnit;
                    TextRight.MinWidth = 30;
                    TextRight.MaxWidth = 400;
                    TextRight.MinHeight = 30;

                    TextRight.UpdateLayout();

                    double heightTextRight, widthTextRight;
                    // redrawing
                    if (TextRight.ActualWidth == 0)
                    {
                        TextRight.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                        Rect rectRight = new Rect(TextRight.DesiredSize);
                        TextRight.Arrange(rectRight);
                    }

                    heightTextRight = TextRight.ActualHeight;
                    widthTextRight = TextRight.ActualWidth;

                    Canvas.SetLeft(TextRight, point2.X - widthTextRight * 0.5);
                    Canvas.SetTop(TextRight, point2.Y - heightTextRight);
                }
                else
                {
                    // A concentrated load has a single value, so the right label is taken off the
                    // canvas.
                    Canvas.Children.Remove(TextRight);
                }

                var attachedWall = ModelAnalyzer.FindAttachedWall(sur, designSection);
                // Counts wall elements and combined wall elements in the whole project; the
                // warning applies only when at least one exists and none is attached to this
                // surcharge.
                int numberOfWallElements = 0 + ServiceLocator.WallElementService.GetAllWallElementsInProject().Count +
                                           ServiceLocator.CombinedWallElementService.GetAllCombinedWallElementsInProject()
                                               .Count;
                if (attachedWall.Count <= 0 && numberOfWallElements > 0)
                {
                    TextSterile.Content = SurfaceSurchargeExtraInfoFigureRes.SterileWarning;
                    TextSterile.MinWidth = 30;
                    TextSterile.MaxWidth = 400;
                    TextSterile.MinHeight = 30;
                    // When the version check passes the label is laid out but kept hidden; in WPF
                    // Hidden still reserves its layout space, unlike Collapsed.
                    if (ServiceLocator.ApplicationService.EnableForVersion(22, 1))
                        TextSterile.Visibility =
                            Visibility.Hidden; //introdotta come nascosta e ingrigita per non confondere l'utenza

                    TextSterile.Background = new SolidColorBrush(Colors.DarkSlateGray);
                    TextSterile.Foreground = new SolidColorBrush(Colors.Gold);
                    TextSterile.BorderThickness = new Thickness(1);
                    TextSterile.BorderBrush = new SolidColorBrush(Colors.Gold);
                    TextSterile.UpdateLayout();

                    double heightTextSterile, widthTextSterile;
                    // redrawing
                    if (TextSterile.ActualWidth == 0)
                    {
                        TextSterile.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                        Rect rectLeft = new Rect(TextSterile.DesiredSize);
                        TextSterile.Arrange(rectLeft);
                    }

                    heightTextSterile = TextSterile.ActualHeight;
                    widthTextSterile = TextSterile.ActualWidth;

                    Canvas.SetLeft(TextSterile, point3.X - widthTextSterile * 0.5);
                    // The 1.05 factor lifts the label's bottom edge slightly above point3.
                    Canvas.SetTop(TextSterile, point3.Y - heightTextSterile * 1.05);
                }
                else
                {
                    return;
                }
            }
            else
            {
                logger.Info("surfaceSurchargesStageDepend does not caontains SurfaceSurcharge.Id =" + sur.Id);
            }
        }

        /// <summary>
        /// Returns the pointer position in this figure's canvas coordinates.
        /// </summary>
        public Point GetMouseXY()
        {
            return Mouse.GetPosition(Canvas);
        }

        /// <summary>
        /// Converts a screen point back to model XZ coordinates through GeometryInfo, the
        /// counterpart of the PointXZPtoPointS calls in Recalculate.
        /// </summary>
        public PointXZ ConvertToXZ(Point point)
        {
            return GeometryInfo.PointStoPointXZP(point);
        }

        /// <summary>
        /// Has an event-handler signature and reruns Recalculate, so labels are repositioned once
        /// their layout changes.
        /// </summary>
        private void LayoutUpdate(object sender, System.EventArgs e)
        {
            Recalculate();
        }
    }
}
