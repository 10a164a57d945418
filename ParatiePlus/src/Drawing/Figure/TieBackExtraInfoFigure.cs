/*
 * Draws the preload annotation of a tie-back on a WPF canvas. It consists of a line parallel to
 * the tie-back ending in a two-segment arrowhead, a label giving preload per unit of horizontal
 * spacing, a label with the head's elevation and, when foundation movement is enabled, a red
 * dashed line. The constructor creates the shapes and labels and puts them on the canvas.
 * Recalculate then positions everything from the TieBack model object and the application's
 * current stage, using GeometryInfo to convert between model XZ points and canvas points. The
 * preload shown is the tie-back prestress, replaced by any positive per-stage value recorded up to
 * the current stage.
 */
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Controls;

namespace ParatiePlus.Drawing.Figure {
    public class TieBackExtraInfoFigure : BaseFigure {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(TieBackExtraInfoFigure));
        /// <summary>
        /// Owning tie-back drawing object; Unselect asks it to recalculate after deselection when
        /// one is attached.
        /// </summary>
        public TieBackDO DrawingObject;

        /// <summary>
        /// Label with the preload per unit spacing and its force/length units; its measured size is
        /// used to place it beside the arrow.
        /// </summary>
        public Label Text;
        /// <summary>
        /// Label showing the tie-back's Z coordinate, placed at the screen point of (X, Z).
        /// </summary>
        public Label Quota;
        /// <summary>
        /// Red dashed line at the wall elevation for foundation movement; it is added to the canvas
        /// only when the flag is set at construction.
        /// </summary>
        public Shape foundline = new Line();

        public TieBackExtraInfoFigure() : base() { }

        /// <summary>
        /// modelObject is used as a TieBack here and in every recalculation, since each access
        /// casts it with as TieBack and then reads its members.
        /// </summary>
        public TieBackExtraInfoFigure(GeometryInfo geometryInfo, Canvas canvas, TieBackDO drawingObject, 
            BaseModelObject modelObject, bool active)
            : this() {

            ModelObject = modelObject;
            GeometryInfo = geometryInfo;
            Canvas = canvas;
            this.DrawingObject = drawingObject;

            //--Create shapes

            var shape1 = new Line();
            var shape2 = new Line();
            var shape3 = new Line();

            StrokeBrush = new SolidColorBrush(Colors.Black);
            StrokeThicknessOriginal = 1;
            Brush = new SolidColorBrush(Colors.LightGray);
            foundline.Stroke = new SolidColorBrush(Colors.Red);
            foundline.StrokeThickness = 1;
            foundline.StrokeDashArray = [4, 4];

            Text = new Label();
            FontManager.ApplyFontForTieBackNormal(Text);

            Quota = new Label();
            FontManager.ApplyFontForTieBackSmall(Quota);
            //--visual list
            this.ShapeList = [shape1, shape2, shape3];
            AddShapeListToCanvas();
            this.Active = active;
            RepaintWithBrushes();
            Canvas.Children.Add(Text);
            Canvas.Children.Add(Quota);
            if ((modelObject as TieBack).FoundationMovement) {
                Canvas.Children.Add(foundline);  
            }
        }

        /// <summary>
        /// After the base deselection, the owning drawing object is recalculated, if one is set.
        /// </summary>
        protected override void Unselect() {
            base.Unselect();
            if (this.DrawingObject != null)
                this.DrawingObject.Recalculate();
        }

        /// <summary>
        /// Rebuilds every shape from the model: the three preload lines and the text from
        /// GetScreenPreloadPoints, the elevation label from GetScreeApplicationPoint, and the
        /// dashed line from the wall elevation and angle.
        /// </summary>
        public override void Recalculate() {
            //--line1 & line2
            List<Point> preloads = GetScreenPreloadPoints();

            // The list is either empty (no positive preload per spacing) or holds exactly seven
            // points; when empty the three lines and the text are hidden.
            var preloadVisibility = preloads.Count > 0 ? Visibility.Visible : Visibility.Hidden;
            foreach (var preloadShape in ShapeList)
                preloadShape.Visibility = preloadVisibility;
            Text.Visibility = preloadVisibility;
            if (preloads.Count > 0) {
                (ShapeList[0] as Line).X1 = (preloads[0]).X;
                (ShapeList[0] as Line).Y1 = (preloads[0]).Y;
                (ShapeList[0] as Line).X2 = (preloads[1]).X;
                (ShapeList[0] as Line).Y2 = (preloads[1]).Y;

                (ShapeList[1] as Line).X1 = (preloads[2]).X;
                (ShapeList[1] as Line).Y1 = (preloads[2]).Y;
                (ShapeList[1] as Line).X2 = (preloads[3]).X;
                (ShapeList[1] as Line).Y2 = (preloads[3]).Y;

                (ShapeList[2] as Line).X1 = (preloads[4]).X;
                (ShapeList[2] as Line).Y1 = (preloads[4]).Y;
                (ShapeList[2] as Line).X2 = (preloads[5]).X;
                (ShapeList[2] as Line).Y2 = (preloads[5]).Y;


                // Point 6 is the label's top-left corner, already shifted by the label's measured
                // size.
                Canvas.SetLeft(Text, (preloads[6].X));
                Canvas.SetTop(Text, (preloads[6].Y));
            }
            Point appPoint = GetScreeApplicationPoint();
            Canvas.SetLeft(Quota, appPoint.X);
            Canvas.SetTop(Quota, appPoint.Y);

            // The dashed line runs horizontally at ElevationOnWall, from the tie-back's X back by
            // the tie-back's horizontal run between that elevation and Z. Example: Z = -2,
            // ElevationOnWall = -5 and Angle 45 converted to radians give deltaZ = 3, deltaX = 3 /
            // tan 45° = 3 and an end X of X - 3.
            if ((ModelObject as TieBack).FoundationMovement) {
                double zPoint = (((ModelObject as TieBack).ElevationOnWall).Value.Value);
                double deltaZ = (((ModelObject as TieBack).Z).Value.Value) - zPoint;
                double deltaX = 0;
                // With a horizontal angle (a multiple of 180 degrees) deltaX stays 0 and the
                // dashed line collapses to a point.
                if ((((ModelObject as TieBack).Angle).Value.Value) % 180 != 0) {
                    deltaX = deltaZ / Math.Tan((((ModelObject as TieBack).Angle).ToRadiant()));
                } 
                double xPoint = ((ModelObject as TieBack).X).Value.Value - deltaX;
                PointXZ pointXZMove = new PointXZ(((ModelObject as TieBack).X), new PhysicalLength(zPoint));
                PointXZ pointXZMoveEnd = new PointXZ(new PhysicalLength(xPoint), new PhysicalLength(zPoint));
                Point pointMove =  GeometryInfo.PointXZPtoPointS(pointXZMove);
                Point pointMoveEnd = GeometryInfo.PointXZPtoPointS(pointXZMoveEnd);
                (foundline as Line).X1 = (pointMove.X);
                (foundline as Line).Y1 = (pointMove.Y);
                (foundline as Line).X2 = (pointMoveEnd.X);
                (foundline as Line).Y2 = (pointMoveEnd.Y);
            }
        }


        /// <summary>
        /// Canvas-relative mouse position; ConvertToXZ maps such a point back to model XZ through
        /// GeometryInfo.
        /// </summary>
        public Point GetMouseXY() {
            return Mouse.GetPosition(Canvas);
        }

        public PointXZ ConvertToXZ(Point point) {
            return GeometryInfo.PointStoPointXZP(point);
        }

        /// <summary>
        /// Returns the formatted preload per unit of horizontal spacing for the given stage, or an
        /// empty string when that value is not positive. Starting from PreStress, it walks the
        /// design section's stages in order up to and including the given stage, and each positive
        /// NewPinit recorded for this tie-back replaces the running value, so the latest one wins.
        /// Example: PreStress 300, spacing 2.5 and stage 2 recording 400, asked at stage 3, give
        /// 400 / 2.5 = 160.
        /// </summary>
        private string currentpreloadstring(Stage stage) {

            try {

                // A null spacing or prestress counts as 0; spacing 0 always gives the empty
                // result, while prestress 0 can still be replaced by a stage value.
                var wallDistance = ((ModelObject as TieBack).HorizontalSpacing) != null ? ((ModelObject as TieBack).HorizontalSpacing).Value.Value : 0;
                double preload = ((ModelObject as TieBack).PreStress) != null ? ((ModelObject as TieBack).PreStress).Value.Value : 0;
                DesignSection designSection = stage.Parent;
                foreach (Stage stageobj in designSection.StageList) {

                    if (designSection.StageTieBackDependentDataDictionary.ContainsKey(ModelObject as TieBack)) {
                        if (designSection.StageTieBackDependentDataDictionary[ModelObject as TieBack].ContainsKey(stageobj)) {
                            var synthesysPreload = new PhysicalForce((double?)designSection.StageTieBackDependentDataDictionary[ModelObject as TieBack][stageobj].NewPinit);
                            if (synthesysPreload != null) {
                                // Zero, negative or missing stage values keep the preload carried
                                // from earlier stages.
                                if (synthesysPreload.Value.HasValue && synthesysPreload.Value.Value > 0) {
                                    preload = synthesysPreload.Value.Value;
                                }
                            }
                        }
                    }


                    // Stopping after the given stage ignores later overrides; if the stage is not
                    // in the list, every stage is applied.
                    if (stageobj == stage)
                        break;
                }
                // Despite its name, this holds preload divided by horizontal spacing, the force
                // per unit length shown in the label.
                var spacing = wallDistance > 0 ? preload / wallDistance : 0;
                if (spacing > 0) {
                    return NumericUtils.PrintFormat(spacing);
                }
                return string.Empty;
            } catch (Exception) {

                throw;
            }

        }

        private List<Point> GetScreenPreloadPoints() {

            List<Point> points = new();

            double horizontalspacing;
            double preload;
            if (((ModelObject as TieBack).HorizontalSpacing) != null) {
                horizontalspacing = ((ModelObject as TieBack).HorizontalSpacing).Value.Value;

            }
            if (((ModelObject as TieBack).PreStress) != null) {
                preload = ((ModelObject as TieBack).PreStress).Value.Value;
            }
            // The figure follows the stage currently selected in the application.
            var stage = ServiceLocator.ApplicationService.CurrentStage;

            string preloadstring = currentpreloadstring(stage);

            // An empty string yields an empty list, which Recalculate uses to hide the lines and
            // the text.
            if (preloadstring != string.Empty) {



                var uomLabelLine = UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem);
                var uomStrLabelforce = UomSystem.GetUomLabel(PhysicalTypeEnum.FORCE, ParatiePlusModel.Model.Environment.CurrentUomSystem);


                Text.Content = preloadstring + $" {uomStrLabelforce}/{uomLabelLine}";
                Text.MinWidth = 30;
                Text.MaxWidth = 400;
                Text.MinHeight = 30;

                // The label's actual size is needed below to place it; if layout has not given it
                // a width yet, Measure and Arrange with unbounded space size it from its content.
                Text.UpdateLayout();

                if (Text.ActualWidth == 0) {
                    Text.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
                    Text.Arrange(new Rect(Text.DesiredSize));
                }


                // Screen positions of the tie-back's bond and end points; the offset line is drawn
                // parallel to the segment between them.
                PointXZ pointXZ1 = TieBackDO.GetBondPoint(ModelObject as TieBack);
                PointXZ pointXZ2 = TieBackDO.GetEndPoint(ModelObject as TieBack);

                Point point1 = GeometryInfo.PointXZPtoPointS(pointXZ1);
                Point point2 = GeometryInfo.PointXZPtoPointS(pointXZ2);


                // Half the bond diameter in pixels, scaled by GeometryInfo.PUXS and kept at no
                // less than 1 pixel.
                var diam = ((ModelObject as TieBack).BondDiameter).Value.Value / 2;
                diam = Math.Max(1, diam * GeometryInfo.PUXS);

                //--absolute y
                double absldeltay;
                double absldeltax;
                double angle;


                // Screen Y grows downward, so the Y difference is taken as point1 minus point2 to
                // give an upward-positive slope.
                absldeltay = (point1.Y - point2.Y);
                absldeltax = (-point1.X + point2.X);


                // For Angle values in [0, 90] or [270, 360] the screen angle is the arctangent of
                // the slope; otherwise π is subtracted so the angle points the other way. A
                // segment with no X difference gets π/2 or -π/2 instead of a division by zero.
                if (((ModelObject as TieBack).Angle).Value.Value >= 0 && ((ModelObject as TieBack).Angle).Value.Value <= 90 ||
                    ((ModelObject as TieBack).Angle).Value.Value >= 270 && ((ModelObject as TieBack).Angle).Value.Value <= 360) {
                    angle = absldeltax == 0 ? Math.PI / 2 : Math.Atan(absldeltay / absldeltax);
                } else {
                    angle = absldeltax == 0 ? -Math.PI / 2 : Math.Atan(absldeltay / absldeltax) - Math.PI;
                }

                if (((ModelObject as TieBack).Angle).Value.Value >= 0 && ((ModelObject as TieBack).Angle).Value.Value <= 90 ||
                    ((ModelObject as TieBack).Angle).Value.Value >= 270 && ((ModelObject as TieBack).Angle).Value.Value <= 360) {

                    // Both ends are shifted perpendicular to the segment by the half diameter plus
                    // 7 pixels, so the line sits just outside the drawn bond. Points 2 and 4
                    // repeat point 1 as the start of each barb, and points 3 and 5 are offsets of
                    // (5, -3) and (5, 3) rotated by -angle about it.
                    points.Add(new Point(point1.X - diam * Math.Sin(angle) - 7 * Math.Sin(angle),
                                         point1.Y - diam * Math.Cos(angle) - 7 * Math.Cos(angle)));
                    points.Add(new Point(point2.X - diam * Math.Sin(angle) - 7 * Math.Sin(angle),
                                         point2.Y - diam * Math.Cos(angle) - 7 * Math.Cos(angle)));
                    points.Add(new Point(points[1].X,
                                         points[1].Y));

                    points.Add(GeometryUtil.RotatePoint(new Point(points[2].X + 5,
                                                                  points[2].Y - 3),
                                                                 -angle,
                                                       new Point(points[2].X,
                                                                 points[2].Y)));
                    points.Add(new Point(points[1].X,
                                         points[1].Y));

                    points.Add(GeometryUtil.RotatePoint(new Point(points[4].X + 5,
                                                                  points[4].Y + 3),
                                                                 -angle,
                                                        new Point(points[4].X,
                                                                  points[4].Y)));
                    // The label ends at the line's end: its right edge is at point 1's X and it is
                    // vertically centred on that point.
                    points.Add(new Point(points[1].X - Text.ActualWidth,
                                         points[1].Y - Text.ActualHeight / 2));
                } else {
                    // Mirrored case: the offset goes to the opposite side, the barbs use (-5, ±3)
                    // rotated by π - angle, and the label starts 5 pixels to the right of point 1.
                    points.Add(new Point(point1.X + diam * Math.Sin(angle) + 7 * Math.Sin(angle),
                                       point1.Y + diam * Math.Cos(angle) + 7 * Math.Cos(angle)));
                    points.Add(new Point(point2.X + diam * Math.Sin(angle) + 7 * Math.Sin(angle),
                                         point2.Y + diam * Math.Cos(angle) + 7 * Math.Cos(angle)));

                    points.Add(new Point(points[1].X,
                                         points[1].Y));


                    points.Add(GeometryUtil.RotatePoint(new Point(points[2].X - 5,
                                                                  points[2].Y - 3),
                                                                  -angle + Math.PI,
                                                       new Point(points[2].X,
                                                                 points[2].Y)));
                    points.Add(new Point(points[1].X,
                                         points[1].Y));
                    points.Add(GeometryUtil.RotatePoint(new Point(points[4].X - 5,
                                                                  points[4].Y + 3),
                                                                 -angle + Math.PI,
                                                        new Point(points[4].X,
                                                                  points[4].Y)));
                    points.Add(new Point(points[1].X + 5,
                                         points[1].Y - Text.ActualHeight / 2));
                }


            }

            return points;
        }



        /// <summary>
        /// Returns the screen position of the tie-back head (X, Z) and also sets Quota to Z
        /// followed directly by the length unit label.
        /// </summary>
        private Point GetScreeApplicationPoint() {

            PointXZ pointXZ = new PointXZ((ModelObject as TieBack).X, (ModelObject as TieBack).Z);

            Point point = GeometryInfo.PointXZPtoPointS(pointXZ);

            var uomLabel = UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem);


            Quota.Content = NumericUtils.PrintFormat((ModelObject as TieBack).Z) + $"{uomLabel}";

            return point;
        }

        /// <summary>
        /// Event-handler signature that redraws the figure through Recalculate.
        /// </summary>
        private void LayoutUpdate(object sender, EventArgs e) {
            Recalculate();
        }



    }
}
