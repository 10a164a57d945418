/*
 * Draws one part of a water line on the section canvas as WPF shapes. It draws a horizontal line
 * from the drawing object's start X to its end X at the part's elevation, and a water-level symbol
 * at the midpoint: three shrinking bars below the line and a triangle above it. An invisible
 * polyline around all of this serves as the mouse hit area. The constructor creates six shapes in
 * a fixed order, and Recalculate positions them by index. When the design section's Wgap option is
 * set and the water stands above the ground at the wall on the downhill side, the line turns
 * dashed and a vertical dashed line marks the gap at the wall. Clicks refresh the drawing object,
 * and a double-click opens the stage's water properties.
 */
using log4net;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using ParatiePlus.Drawing.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.ContextMenu;
using ParatiePlusLocalization;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlus.UI.View;
using System.Windows;
using ParatiePlusModelAnalyzer;

namespace ParatiePlus.Drawing.Figure
{
    public class WaterLinePartFigure : BaseFigure
    {
        public WaterLinePartFigure()
        {
        }

        /// <summary>
        /// The model object must be a WaterLinePart, otherwise waterLinePart is null and reading
        /// its Id throws. The stage found for the part only decides whether the figure starts
        /// active.
        /// </summary>
        public WaterLinePartFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas, WaterLinePartDO drawingObject,
            BaseModelObject modelObject)
            : this()
        {
            ModelObject = modelObject;
            GeometryInfo = geometryInfo;
            Canvas = canvas;
            SensitiveCanvas = sensitiveCanvas;
            DrawingObject = drawingObject;
            WaterLinePart waterLinePart = modelObject as WaterLinePart;
            Stage stage = ServiceLocator.WaterLineService.GetStageByWaterLinePartId(waterLinePart.Id);

            // Recalculate depends on this order in ShapeList: 0 is the main line, 1 to 3 are the
            // bars 30, 20 and 10 px wide, 4 is the triangle and 5 is the vertical Wgap line.
            Shape lineShape = new Line();
            Shape startLine = new Line();
            Shape lineLmin = new Line();
            Shape lineLmax = new Line();
            Shape pLinePartShape = new Polyline();
            Shape verticalLine = new Line();

            StrokeBrush = new SolidColorBrush(Colors.DarkBlue);
            StrokeThicknessOriginal = 1d;
            Brush = new SolidColorBrush(Colors.LightBlue);

            MouseEventShape = new Polyline();
            // An alpha of zero keeps the hit-test stroke invisible while it still takes mouse
            // events, and the thickness from the view settings sets how wide the hover area is.
            MouseEventShape.Stroke = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0));
            MouseEventShape.StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;

            ShapeList = new List<Shape>();
            ShapeList.Add(lineShape);
            ShapeList.Add(startLine);
            ShapeList.Add(lineLmin);
            ShapeList.Add(lineLmax);
            ShapeList.Add(pLinePartShape);
            ShapeList.Add(verticalLine);

            AddShapeListToCanvas();
            // The figure is inactive when the stage's water uses filtration analysis, and it stays
            // active when no stage is found for the part.
            Active = stage != null ? !stage.Water.UseFiltrationAnalysis : true;
            RepaintWithBrushes();

            EnableMouseEventHandler();

            WaterLineContextMenu contextMenu = new WaterLineContextMenu(this, MouseEventShape);
        }

        public WaterLinePartDO DrawingObject { get; set; }

        public override void Recalculate()
        {
            // Nothing is moved unless both ends and an elevation value are set; in that case the
            // shapes keep their last geometry.
            if (DrawingObject.StartX != null && DrawingObject.EndX != null)
            {
                // The symbol is centred between the ends, so a start of 2 and an end of 10 put it
                // at 6 in physical X.
                PhysicalLength middle = new PhysicalLength((DrawingObject.StartX.Value.Value + DrawingObject.EndX.Value.Value) / 2);

                if ((ModelObject as WaterLinePart).Elevation != null)
                {
                    if ((ModelObject as WaterLinePart).Elevation.Value.HasValue)
                    {
                        PointXZ waterLevel = null;
                        PointXZ topLineLevel = null;
                        // ConsiderWgapOption fills waterLevel and topLineLevel only when it
                        // returns true, and they are read only in that case. The symbol offsets
                        // after this add to the screen Y, which grows downward in WPF, so the bars
                        // at +3, +6 and +9 sit below the line and the triangle at -3 to -12 sits
                        // above it.
                        bool waterLineAbove = this.ConsiderWgapOption(ref waterLevel, ref topLineLevel);

                        (ShapeList[0] as Line).X1 = GeometryInfo.XPtoXS(DrawingObject.StartX.Value.Value);
                        (ShapeList[0] as Line).X2 = GeometryInfo.XPtoXS(DrawingObject.EndX.Value.Value);
                        (ShapeList[0] as Line).Y1 = (ShapeList[0] as Line).Y2 = GeometryInfo.ZPtoYS(((ModelObject as WaterLinePart).Elevation.Value.Value));
                        (ShapeList[0] as Line).StrokeDashArray = waterLineAbove ? new DoubleCollection { 10, 10 } : null;

                        (ShapeList[1] as Line).X1 = GeometryInfo.XPtoXS(middle.Value.Value) - 15;
                        (ShapeList[1] as Line).X2 = GeometryInfo.XPtoXS(middle.Value.Value) + 15;
                        (ShapeList[1] as Line).Y1 = (ShapeList[1] as Line).Y2 = GeometryInfo.ZPtoYS(((ModelObject as WaterLinePart).Elevation.Value.Value)) + 3;

                        (ShapeList[2] as Line).X1 = GeometryInfo.XPtoXS(middle.Value.Value) - 10;
                        (ShapeList[2] as Line).X2 = GeometryInfo.XPtoXS(middle.Value.Value) + 10;
                        (ShapeList[2] as Line).Y1 = (ShapeList[2] as Line).Y2 = GeometryInfo.ZPtoYS(((ModelObject as WaterLinePart).Elevation.Value.Value)) + 6;

                        (ShapeList[3] as Line).X1 = GeometryInfo.XPtoXS(middle.Value.Value) - 5;
                        (ShapeList[3] as Line).X2 = GeometryInfo.XPtoXS(middle.Value.Value) + 5;
                        (ShapeList[3] as Line).Y1 = (ShapeList[3] as Line).Y2 = GeometryInfo.ZPtoYS(((ModelObject as WaterLinePart).Elevation.Value.Value)) + 9;

                        (ShapeList[4] as Polyline).Points = new PointCollection();
                        (ShapeList[4] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(middle.Value.Value), GeometryInfo.ZPtoYS(((ModelObject as WaterLinePart).Elevation.Value.Value)) - 3));
                        (ShapeList[4] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(middle.Value.Value) - 10, GeometryInfo.ZPtoYS(((ModelObject as WaterLinePart).Elevation.Value.Value)) - 12));
                        (ShapeList[4] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(middle.Value.Value) + 10, GeometryInfo.ZPtoYS(((ModelObject as WaterLinePart).Elevation.Value.Value)) - 12));
                        (ShapeList[4] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(middle.Value.Value), GeometryInfo.ZPtoYS(((ModelObject as WaterLinePart).Elevation.Value.Value)) - 3));

                        (ShapeList[5] as Line).Visibility = System.Windows.Visibility.Hidden;
                        // This replaces the 10,10 dash set above with 10,5 and shows the vertical
                        // line at the wall X, running from the water elevation to the top line
                        // elevation. Otherwise shape 5 stays hidden by the step before.
                        if (waterLineAbove)
                        {
                            (ShapeList[0] as Line).StrokeDashArray = new DoubleCollection { 10, 5 };
                            (ShapeList[5] as Line).Visibility = System.Windows.Visibility.Visible;
                            (ShapeList[5] as Line).Stroke = new SolidColorBrush(Colors.DarkBlue);
                            (ShapeList[5] as Line).StrokeThickness = 3;
                            (ShapeList[5] as Line).StrokeDashArray = new DoubleCollection { 10, 3 };
                            (ShapeList[5] as Line).Y1 = GeometryInfo.ZPtoYS(waterLevel.Z.Value.Value);
                            (ShapeList[5] as Line).Y2 = GeometryInfo.ZPtoYS(topLineLevel.Z.Value.Value);
                            (ShapeList[5] as Line).X1 = (ShapeList[5] as Line).X2 = GeometryInfo.XPtoXS((double)waterLevel.X);
                        }

                        (MouseEventShape as Polyline).Points = new PointCollection();
                        (MouseEventShape as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(DrawingObject.StartX.Value.Value), GeometryInfo.ZPtoYS(((ModelObject as WaterLinePart).Elevation.Value.Value))));
                        (MouseEventShape as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(middle.Value.Value) - 15, GeometryInfo.ZPtoYS(((ModelObject as WaterLinePart).Elevation.Value.Value))));
                        (MouseEventShape as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(middle.Value.Value), GeometryInfo.ZPtoYS(((ModelObject as WaterLinePart).Elevation.Value.Value)) + 9));
                        (MouseEventShape as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(middle.Value.Value) + 15, GeometryInfo.ZPtoYS(((ModelObject as WaterLinePart).Elevation.Value.Value))));
                        (MouseEventShape as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(DrawingObject.EndX.Value.Value), GeometryInfo.ZPtoYS(((ModelObject as WaterLinePart).Elevation.Value.Value))));
                        (MouseEventShape as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(DrawingObject.EndX.Value.Value), GeometryInfo.ZPtoYS(((ModelObject as WaterLinePart).Elevation.Value.Value))));
                        (MouseEventShape as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(middle.Value.Value) + 15, GeometryInfo.ZPtoYS(((ModelObject as WaterLinePart).Elevation.Value.Value))));
                        (MouseEventShape as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(middle.Value.Value), GeometryInfo.ZPtoYS(((ModelObject as WaterLinePart).Elevation.Value.Value))));
                        (MouseEventShape as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(middle.Value.Value) + 10, GeometryInfo.ZPtoYS(((ModelObject as WaterLinePart).Elevation.Value.Value)) - 12));
                        (MouseEventShape as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(middle.Value.Value) - 10, GeometryInfo.ZPtoYS(((ModelObject as WaterLinePart).Elevation.Value.Value)) - 12));
                        (MouseEventShape as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(middle.Value.Value), GeometryInfo.ZPtoYS(((ModelObject as WaterLinePart).Elevation.Value.Value))));
                        (MouseEventShape as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(DrawingObject.StartX.Value.Value), GeometryInfo.ZPtoYS(((ModelObject as WaterLinePart).Elevation.Value.Value))));
                        // The polyline runs along the line, dips into the bars' notch, goes round
                        // the triangle and comes back, so hovering anywhere on the symbol hits it.
                        // The thickness is read again from the settings on each recalculation, so
                        // a changed setting takes effect.
                        MouseEventShape.StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;
                    }
                }
            }
        }

        /// <summary>
        /// Gives the mouse position in the canvas's screen coordinates; ConvertToXZ maps such a
        /// point back to physical X and Z.
        /// </summary>
        public Point GetMouseXY()
        {
            return Mouse.GetPosition(Canvas);
        }

        public PointXZ ConvertToXZ(Point point)
        {
            return GeometryInfo.PointStoPointXZP(point);
        }

        /// <summary>
        /// After the base click handling, the drawing object recomputes itself. This is skipped
        /// when no drawing object was set, as with the parameterless constructor.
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

        /// <summary>
        /// Opens a modal dialog on the water of the stage that owns this part, and blocks until it
        /// is closed.
        /// </summary>
        protected override void DoubleClick()
        {
            Stage stage = ServiceLocator.WaterLineService.GetStageByWaterLinePartId(ModelObject.Id);
            new WaterPropertyView(stage.Water).ShowDialog();
        }

        /// <summary>
        /// Returns true only if Wgap is set on the design section and this part is the current
        /// stage's downhill water line part for an enabled wall with the water above the top line
        /// there. The left wall is checked before the right, so when both match, the left wall's
        /// levels are returned.
        /// </summary>
        private bool ConsiderWgapOption(ref PointXZ waterLevel, ref PointXZ topLineLevel)
        {
            Stage currentStage = ServiceLocator.ApplicationService.CurrentStage;
            WaterLinePart m = ModelObject as WaterLinePart;
            DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionByWaterLinePartId(m.Id);

            List<Wall> walls = new List<Wall>();
            if (designSection.WallLeft != null && designSection.WallLeft.IsEnabled)
                walls.Add(designSection.WallLeft);
            if (designSection.WallRight != null && designSection.WallRight.IsEnabled)
                walls.Add(designSection.WallRight);

            if (designSection.AnalysisProperty.Wgap)
            {
                foreach (Wall wall in walls)
                {
                    WaterLinePart downhillWaterLinePart = ModelAnalyzer.GetWaterLinePartForWallOnDownhillSide(currentStage, wall);
                    if (downhillWaterLinePart.Id == m.Id)
                    {
                        TopLinePart topLinePart = ModelAnalyzer.GetTopLinePartForWallOnDownhillSide(currentStage, wall);
                        if (this.IsWaterLineAbove(downhillWaterLinePart, topLinePart, wall, ref waterLevel, ref topLineLevel))
                            return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The water point uses the wall X and the part elevation. The top line point is taken only
        /// from a top line vertex whose X equals the wall X exactly, and with several matches the
        /// last one wins. With no such vertex (wall at 5, vertices at 4 and 6) there is no
        /// interpolation and the result is false. The lifted comparison of nullable values is also
        /// false when either Z is null. Example: water at 3.0 and top line at 2.5 gives true.
        /// </summary>
        private bool IsWaterLineAbove(WaterLinePart waterLinePart, TopLinePart topLinePart, Wall wall, ref PointXZ waterLevel, ref PointXZ topLineLevel)
        {
            double wallX = wall.X.Value.Value;
            waterLevel = new PointXZ(wallX, (double?)waterLinePart.Elevation);

            topLineLevel = null;
            foreach (PointXZ point in topLinePart.Points)
            {
                if (point.X.Value == wallX)
                {
                    topLineLevel = new PointXZ(wallX, (double?)point.Z);
                }
            }

            if (topLineLevel != null && waterLevel.Z > topLineLevel.Z)
            {
                return true;
            }
            return false;
        }
    }
}
