/*
 * Labels one side of a surcharge part on a WPF canvas with two texts: the ground elevation at an
 * anchor position and the surcharge pressure above the part's centre. The constructor stores the
 * model object, geometry converter and drawing object, creates three line shapes and the two
 * labels, and puts them on the canvas. Recalculate picks the elevation and pressure that match the
 * left/uphill flags, converts model points to screen points through GeometryInfo, and places each
 * label once its size is known. GetPositionForQuota chooses the elevation label's anchor from the
 * wall's exit cosine and whether the opposite wall is enabled.
 */
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using log4net;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Line = System.Windows.Shapes.Line;
using Environment = ParatiePlusModel.Model.Environment;

namespace ParatiePlus.Drawing.Figure
{
    public class SurchargesPartExtraInfoFigure: BaseFigure
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(SurchargesPartExtraInfoFigure));

        /// <summary>
        /// Together with uphill, selects which one of four elevation and surcharge properties of
        /// the Surcharges model this figure reads.
        /// </summary>
        private bool left = false;
        private bool uphill = false;
        /// <summary>
        /// Scales the pressure label's height above ground; the default of 1 leaves HeightFigure
        /// unscaled.
        /// </summary>
        private double reducingFactor = 1;
        /// <summary>
        /// Supplies StartX, EndX and HeightFigure; Recalculate moves nothing unless both StartX and
        /// EndX are set.
        /// </summary>
        public SurchargesPartDO DrawingObject;

        public Label Text;//not a shape

        public Label TextSurcharge;//not a shape

        public SurchargesPartExtraInfoFigure() { }

        /// <summary>
        /// The model object must be a Surcharges, because GetElevation and GetSurcharge cast it
        /// with "as" and then read members, which throws on a null result.
        /// </summary>
        public SurchargesPartExtraInfoFigure(GeometryInfo geometryInfo,
                   Canvas canvas,
                   SurchargesPartDO drawingObject,
                   BaseModelObject modelObject, bool left, bool uphill)
                       : this()
        {
            ModelObject = modelObject;
            GeometryInfo = geometryInfo;
            Canvas = canvas;
            this.DrawingObject = drawingObject;
            this.left = left;
            this.uphill = uphill;

            System.Windows.Shapes.Shape shapeR = new Line();
            System.Windows.Shapes.Shape shape3 = new Line();
            System.Windows.Shapes.Shape shape2 = new Line();


            StrokeBrush = new SolidColorBrush(Colors.Black);
            StrokeThicknessOriginal = 1;
            Brush = new SolidColorBrush(Colors.LightGray);
            Text = new Label();
            FontManager.ApplyFontForSurcharges(Text);

            TextSurcharge = new Label();
            FontManager.ApplyFontForSurcharges(TextSurcharge);


            ShapeList = new System.Collections.Generic.List<System.Windows.Shapes.Shape>();
            ShapeList.Add(shapeR);
            ShapeList.Add(shape3);
            ShapeList.Add(shape2);

            AddShapeListToCanvas();
            Active = true;

            RepaintWithBrushes();
            // The labels are added after the shapes, so with equal z-index WPF draws them above
            // the lines.
            Canvas.Children.Add(Text);
            Canvas.Children.Add(TextSurcharge);
        }

        protected override void Unselect()
        {
            base.Unselect();
            if (DrawingObject != null)
            {
                DrawingObject.Recalculate(); //fake operation to refresh changes to approximation
            }
        }

        /// <summary>
        /// Only stores the factor; the label moves at the next Recalculate call.
        /// </summary>
        public void SetReducingFactor(double fac)
        {
            reducingFactor = fac;
        }

        public override void Recalculate()
        {
            var quotaStart = new PhysicalLength();
            PhysicalLength meterUom = ServiceLocator.ApplicationService.MeterUnitToCurrentUom;
            // heightFigure is in current length units and is scaled by reducingFactor. For
            // example, a HeightFigure of 2 with a meter-to-uom value of 3.28 and a factor of 0.5
            // gives 3.28.
            double heightFigure = DrawingObject.HeightFigure * meterUom.Value.Value * reducingFactor;
            if (DrawingObject.StartX != null && DrawingObject.EndX != null)
            {
                // Midpoint of the part, e.g. StartX 2 and EndX 6 give 4; used as the pressure
                // label's horizontal centre.
                quotaStart = new PhysicalLength((DrawingObject.StartX.Value.Value + DrawingObject.EndX.Value.Value) / 2);
                PhysicalLength quota = GetElevation();
                var fakeFlag = true;
                // The initial true is always overwritten by GetPositionForQuota, which sets the
                // flag before any branch.
                var pos = GetPositionForQuota(ref fakeFlag);

                PhysicalPressure surcharge = GetSurcharge();

                var leftBottom = GeometryInfo.PointXZPtoPointS(new PointXZ(pos, quota));

                var pressureMuL = UomSystem.GetUomLabel(PhysicalTypeEnum.PRESSURE, Environment.CurrentUomSystem);
                var quotasMuL = UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem);

                Text.Content = quota.Value.Value.ToString() + " " + quotasMuL;
                Text.MinWidth = 30;
                Text.MaxWidth = 400;
                Text.MinHeight = 30;
                Text.UpdateLayout();
                // If UpdateLayout left the width at zero, measuring with unlimited space and
                // arranging at the desired size gives the label real dimensions, so the offsets
                // below use its true width and height.
                if (Text.ActualWidth == 0)
                {
                    Text.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                    Text.Arrange(new Rect(Text.DesiredSize));
                }
                double h = Text.ActualHeight;
                double w = Text.ActualWidth;
                // On the left edge the label starts at the anchor and extends right; otherwise it
                // is shifted by its width so it ends there, e.g. anchor X 500 and width 60 give
                // left 440. Subtracting the height puts its bottom at ground level.
                System.Windows.Controls.Canvas.SetLeft(Text, leftBottom.X - (fakeFlag ? 0 : w));
                System.Windows.Controls.Canvas.SetTop(Text, leftBottom.Y - h);

                var tQuota = quota.Value.Value;
                // The pressure label sits heightFigure above the ground elevation, at the
                // horizontal centre of the surcharge part, so it appears above the drawn load.
                var leftTop = GeometryInfo.PointXZPtoPointS(new PointXZ(quotaStart, new PhysicalLength(heightFigure + tQuota)));

                TextSurcharge.Content = NumericUtils.PrintFormat(surcharge)+ " " + pressureMuL;
                TextSurcharge.MinWidth = 30;
                TextSurcharge.MaxWidth = 400;
                TextSurcharge.MinHeight = 30;
                TextSurcharge.UpdateLayout();
                if (TextSurcharge.ActualWidth == 0)
                {
                    TextSurcharge.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                    TextSurcharge.Arrange(new Rect(TextSurcharge.DesiredSize));
                }
                h = TextSurcharge.ActualHeight;
                w = TextSurcharge.ActualWidth;
                // Centres the label on the part, e.g. leftTop.X 300 and width 80 give left 260,
                // with its bottom edge at the top of the load height.
                System.Windows.Controls.Canvas.SetLeft(TextSurcharge, leftTop.X - w / 2);
                System.Windows.Controls.Canvas.SetTop(TextSurcharge, leftTop.Y - h);

            }
        }

        public Point GetMouseXY()
        {
            return System.Windows.Input.Mouse.GetPosition(Canvas);
        }

        /// <summary>
        /// Maps a canvas point to model XZ coordinates through GeometryInfo.
        /// </summary>
        public PointXZ ConvertToXZ(Point point)
        {
            return GeometryInfo.PointStoPointXZP(point);
        }

        /// <summary>
        /// Has an event-handler signature and redraws by rerunning the whole Recalculate.
        /// </summary>
        private void LayoutUpdate(object sender, EventArgs e)
        {
            Recalculate();
        }



        /// <summary>
        /// The four-way choice here must stay in step with GetSurcharge so the elevation and
        /// pressure shown belong to the same side and slope.
        /// </summary>
        private PhysicalLength GetElevation()
        {
            PhysicalLength elevation = null;
            if (left)
            {
                if (uphill)
                    elevation = (ModelObject as Surcharges).UphillElevationLeft;
                else
                    elevation = (ModelObject as Surcharges).DownhillElevationLeft;
            }
            else
            {
                if (uphill)
                    elevation = (ModelObject as Surcharges).UphillElevationRight;
                else
                    elevation = (ModelObject as Surcharges).DownhillElevationRight;
            }
            return elevation;
        }

        /// <summary>
        /// Returns the anchor X for the elevation label and sets isOnLeftEdge to false when the
        /// label must end at the anchor rather than start there. For the left wall, uphill with a
        /// positive exit cosine anchors at section.XMin; otherwise the anchor is the midpoint
        /// between the walls if the right wall is enabled, else section.XMax. Downhill swaps the
        /// two cases.
        /// </summary>
        private PhysicalLength GetPositionForQuota(ref bool isOnLeftEdge)
        {
            isOnLeftEdge = true;
            var position = new PhysicalLength();
            // The wall on this figure's side is read without a null check, so the current stage's
            // section must have that wall.
            var stage = ServiceLocator.ApplicationService.CurrentStage;
            DesignSection section = stage.Parent;
            Wall wall = null;
            if (left)
            {
                wall = stage.Parent.WallLeft;
                if (uphill)
                {
                    if (wall.ExitCosine.Value.Value > 0)
                    {
                        position = section.XMin;
                    }
                    else
                    {
                        if (stage.Parent.WallRight != null && stage.Parent.WallRight.IsEnabled)
                        {
                            // Midpoint between the walls, e.g. left wall at 0 and right wall at 10
                            // give 5.
                            position = new PhysicalLength(wall.X.Value.Value + (stage.Parent.WallRight.X.Value.Value - wall.X.Value.Value) / 2);
                        }
                        else
                            position = section.XMax;

                        isOnLeftEdge = false;
                    }
                }
                else
                {
                    if (wall.ExitCosine.Value.Value > 0)
                    {
                        if (stage.Parent.WallRight != null && stage.Parent.WallRight.IsEnabled)
                        {
                            position = new PhysicalLength(wall.X.Value.Value + (stage.Parent.WallRight.X.Value.Value - wall.X.Value.Value) / 2);
                        }
                        else
                            position = section.XMax;

                        isOnLeftEdge = false;
                    }
                    else
                    {
                        position = section.XMin;
                    }
                }
            }
            else
            {
                // The right-wall branches mirror the left ones, but only the section.XMax anchors
                // clear isOnLeftEdge; the wall-based anchors keep it true.
                wall = stage.Parent.WallRight;
                if (uphill)
                {
                    if (wall.ExitCosine.Value.Value > 0)
                    {
                        if (stage.Parent.WallLeft != null && stage.Parent.WallLeft.IsEnabled)
                        {
                            // Adds half the wall spacing to the right wall's X, e.g. right wall at
                            // 10 and left wall at 0 give 15.
                            position =
                                new PhysicalLength(wall.X.Value.Value + (wall.X.Value.Value - stage.Parent.WallLeft.X.Value.Value) / 2);
                        }
                        else
                            position = wall.X;
                    }
                    else
                    {
                        position = section.XMax;
                        isOnLeftEdge = false;
                    }
                }
                else
                {
                    if (wall.ExitCosine.Value.Value > 0)
                    {
                        position = section.XMax;
                        isOnLeftEdge = false;
                    }
                    else
                    {
                        if (stage.Parent.WallLeft != null && stage.Parent.WallLeft.IsEnabled)
                        {
                            position =
                                new PhysicalLength(wall.X.Value.Value + (wall.X.Value.Value - stage.Parent.WallLeft.X.Value.Value) / 2);
                        }
                        else
                            position = wall.X;
                    }
                }
            }
            return position;
        }

        /// <summary>
        /// Uses the same left/uphill mapping as GetElevation; the result is formatted with
        /// NumericUtils.PrintFormat in the pressure label.
        /// </summary>
        private PhysicalPressure GetSurcharge()
        {
            PhysicalPressure surcharge = null;
            if (left)
            {
                if (uphill)
                    surcharge = (ModelObject as Surcharges).UphillSurchargeLeft;
                else
                    surcharge = (ModelObject as Surcharges).DownhillSurchargeLeft;
            }
            else
            {
                if (uphill)
                    surcharge = (ModelObject as Surcharges).UphillSurchargeRight;
                else
                    surcharge = (ModelObject as Surcharges).DownhillSurchargeRight;
            }
            return surcharge;
        }

    }
}
