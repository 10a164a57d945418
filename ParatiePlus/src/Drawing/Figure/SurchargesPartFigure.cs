using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

using ParatiePlus.Drawing.ContextMenu;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.UI.View;
using ParatiePlus.Util;

using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;

namespace ParatiePlus.Drawing.Figure
{
    /// <summary>
    /// It is a Figure specialized for Surcharges.
    /// </summary>
    public class SurchargesPartFigure : BaseFigure
    {
        // flag TRUE if is left side, otherwise is right 
        private bool left;

        // flag TRUE if is uphill, otherwise is downhill
        private bool uphill;

        // contains the applied surcharge divided for the max surcharge in case of surcharge or linearload or slopecontribution enabled
        public double ofact;

        public SurchargesPartDO DrawingObject;

        public SurchargesPartFigure()
            : base()
        {
        }

        public SurchargesPartFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas, SurchargesPartDO drawingObject, BaseModelObject modelObject, bool left, bool uphill)
            : this()
        {
            ModelObject = modelObject;
            GeometryInfo = geometryInfo;
            Canvas = canvas;
            SensitiveCanvas = sensitiveCanvas;
            DrawingObject = drawingObject;
            this.left = left;
            this.uphill = uphill;

            // ShapeList order is fixed: 0 dashed ground line, 1 arrows, 2 and 3 spare segments, 4
            // detail mark. Recalculate reads by index.
            Shape line = new Line();
            line.StrokeDashArray = new DoubleCollection() { 8, 6 };

            Shape fixedPoly = new Polyline();
            Shape segment = new Line();
            Shape segment2 = new Line();
            Shape details = new Polyline();

            StrokeBrush = new SolidColorBrush(Colors.Black);
            StrokeThicknessOriginal = 1;
            Brush = new SolidColorBrush(Colors.Transparent);

            MouseEventShape = new Polyline();
            // A fully transparent stroke keeps the hit area clickable while it stays invisible.
            MouseEventShape.Stroke = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0));
            MouseEventShape.StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;

            
            ShapeList = new List<Shape>();

            ShapeList.Add(line);
            ShapeList.Add(fixedPoly);
            ShapeList.Add(segment);
            ShapeList.Add(segment2);
            ShapeList.Add(details);
            AddShapeListToCanvas();
            Active = true;

            RepaintWithBrushes();

            EnableMouseEventHandler();

            // The context menu attaches itself to the hit shape, so the instance need not be kept.
            new SurchargeContextMenu(this, MouseEventShape);
        }

        /// <summary>
        /// Single Click
        /// </summary>
        protected override void SingleClick()
        {
            // Redrawing after select and unselect keeps the shape in step with the current
            // selection brushes.
            base.SingleClick();
            if (DrawingObject != null)
            {
                DrawingObject.Recalculate();
            }
        }
        /// <summary>
        /// Unselect
        /// </summary>       
        protected override void Unselect()
        {
            base.Unselect();
            if (DrawingObject != null)
            {
                DrawingObject.Recalculate();
            }
        }

        /// <summary>
        /// Ratio of this load to the section maximum, from the last Recalculate; 0 before the first
        /// one.
        /// </summary>
        public double Ofactor()
        {
            return ofact;
        }
        /// <summary>
        /// Recalculate shape of the figure, in function of the physicalpoints
        /// </summary>
        public override void Recalculate()
        {
            // Both ends must be set; otherwise the figure keeps its last shapes.
            if (DrawingObject.StartX != null && DrawingObject.EndX != null)
            {
                // Connection with X
                PhysicalLength connPoint = new PhysicalLength();
                // Shift value in case of downhill or uphill
                double shiftX = 10.0;
                Wall wall = null;
                PhysicalLength zOrdinates = null;

                // get the z-coordinates 
                if (left)
                {
                    if (uphill)
                    {
                        zOrdinates = (ModelObject as Surcharges).UphillElevationLeft;
                    }
                    else
                    {
                        zOrdinates = (ModelObject as Surcharges).DownhillElevationLeft;
                    }
                }
                else
                {
                    if (uphill)
                    {
                        zOrdinates = (ModelObject as Surcharges).UphillElevationRight;
                    }
                    else
                    {
                        zOrdinates = (ModelObject as Surcharges).DownhillElevationRight;
                    }
                }

                // The wall is taken from the stage that owns these surcharges, which may differ
                // from the current stage used when the arrows are scaled.
                Stage stage = ServiceLocator.SurchargesService.GetStageBySurchargesId(ModelObject.Id);
                if (left)
                {
                    wall = stage.Parent.WallLeft;
                }
                else
                {
                    wall = stage.Parent.WallRight;
                }


                // get the right end of the surcharges path
                if (uphill)
                {
                    // ExitCosine sign chooses which end carries the detail mark; shiftX is negated
                    // at EndX so the mark sits inside the segment.
                    if (wall.ExitCosine.Value.Value > 0)
                    {
                        connPoint = new PhysicalLength(DrawingObject.StartX.Value.Value);
                    }
                    else
                    {
                        connPoint = new PhysicalLength(DrawingObject.EndX.Value.Value);
                        shiftX = -10.0;
                    }
                }
                else
                {
                    if (wall.ExitCosine.Value.Value > 0)
                    {
                        connPoint = new PhysicalLength(DrawingObject.EndX.Value.Value);
                        shiftX = -10.0;
                    }
                    else
                    {
                        connPoint = new PhysicalLength(DrawingObject.StartX.Value.Value);
                    }
                }


                // Nothing is redrawn while the elevation for this side and slope is unset, so the
                // previous shapes stay on screen.
                if (zOrdinates != null)
                {
                    if (zOrdinates.Value != null)
                    {
                        // Redraw the line that represents the top
                        (ShapeList[0] as Line).X1 = GeometryInfo.XPtoXS(DrawingObject.StartX.Value.Value);
                        (ShapeList[0] as Line).X2 = GeometryInfo.XPtoXS(DrawingObject.EndX.Value.Value);
                        (ShapeList[0] as Line).Y1 = (ShapeList[0] as Line).Y2 = GeometryInfo.ZPtoYS(zOrdinates.Value.Value);

                        // Redraw the polygons that represents surcharges
                        List<Point> resultList = GetPointsForForceSurcharge(DrawingObject.StartX.Value.Value, DrawingObject.EndX.Value.Value, out ofact);
                        (ShapeList[1] as Polyline).Points = new PointCollection();
                        // Add all points coming from the list, it's needed because page it doesn't return a pointcollection
                        foreach (Point point in resultList)
                        {
                            (ShapeList[1] as Polyline).Points.Add(point);
                        }

                        // Draw details 
                        (ShapeList[4] as Polyline).Points = new PointCollection();
                        (ShapeList[4] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(connPoint.Value.Value) + shiftX,
                                                                           GeometryInfo.ZPtoYS(zOrdinates.Value.Value) - 3));
                        (ShapeList[4] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(connPoint.Value.Value) + shiftX - 10,
                                                                       GeometryInfo.ZPtoYS(zOrdinates.Value.Value) - 12));
                        (ShapeList[4] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(connPoint.Value.Value) + shiftX + 10,
                                                                       GeometryInfo.ZPtoYS(zOrdinates.Value.Value) - 12));
                        (ShapeList[4] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(connPoint.Value.Value) + shiftX,
                                                                       GeometryInfo.ZPtoYS(zOrdinates.Value.Value) - 3));

                        #region MouseEvent
                        // Redraw the polygons that represents surcharges
                        // Creating new region
                        List<Point> lp = new List<Point>(resultList);
                        // The hit area starts with the dashed line, then goes back to the first
                        // arrow point, so clicking the ground line also selects the load.
                        lp.Insert(0, new Point((ShapeList[0] as Line).X1, (ShapeList[0] as Line).Y1));
                        lp.Insert(1, new Point((ShapeList[0] as Line).X2, (ShapeList[0] as Line).Y2));
                        lp.Insert(2, resultList[0]);
                        (MouseEventShape as Polyline).Points = new PointCollection();
                        // Add all points coming from the list, it's needed because page it doesn't return a pointcollection
                        foreach (System.Windows.Point point in lp)
                        {
                            (MouseEventShape as Polyline).Points.Add(point);
                        }
                        // Reapplied on every redraw so that a changed mouse-over thickness setting
                        // takes effect.
                        MouseEventShape.StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;
                        #endregion
                    }
                }
            }
        }

        protected override void DoubleClick()
        {
            // The dialog edits every surcharge of the owning stage, not only this side.
            SurchargesPropertyView surchargesPropertyView = new SurchargesPropertyView(ServiceLocator.SurchargesService.GetStageBySurchargesId(ModelObject.Id).Surcharges);
            surchargesPropertyView.ShowDialog();
        }
        
        public Point GetMouseXY()
        {
            return Mouse.GetPosition(Canvas);
        }

        public PointXZ ConvertToXZ(Point point)
        {
            return GeometryInfo.PointStoPointXZP(point);
        }

        /// <summary>
        /// Return a list of points that representes surcharges polygons
        /// </summary>
        /// <param name="startX">The initial X point</param>
        /// <param name="endX">The final X point</param>
        /// <param name="ofact">Out value parameter that contains factor result of surcharges value divided max surcharge</param>
        private List<Point> GetPointsForForceSurcharge(double startX, double endX, out double ofact)
        {
            // calculation the z origin of the forces
            DesignSection designsection = ServiceLocator.ApplicationService.CurrentStage.Parent;
            PhysicalPressure surchargeSelected = null;
            PhysicalLength zs = null;
            if (left)
            {
                if (uphill)
                {
                    surchargeSelected = (ModelObject as Surcharges).UphillSurchargeLeft;
                    zs = (ModelObject as Surcharges).UphillElevationLeft;
                }
                else
                {
                    surchargeSelected = (ModelObject as Surcharges).DownhillSurchargeLeft;
                    zs = (ModelObject as Surcharges).DownhillElevationLeft;
                }
            }
            else
            {
                if (uphill)
                {
                    surchargeSelected = (ModelObject as Surcharges).UphillSurchargeRight;
                    zs = (ModelObject as Surcharges).UphillElevationRight;
                }
                else
                {
                    surchargeSelected = (ModelObject as Surcharges).DownhillSurchargeRight;
                    zs = (ModelObject as Surcharges).DownhillElevationRight;
                }
            }
            // Max Surface surcharge/uniform intensity
            PhysicalPressure maxSurfaceSurchargeIntensity = null;
            // The slope contribution enters the maximum only when a top line for Ka or Kp is shown
            // and the mode is Automatic; otherwise the plain surface surcharge maximum is used.
            if (ServiceLocator.ApplicationService.ShowAnalysisTopLineForKa || ServiceLocator.ApplicationService.ShowAnalysisTopLineForKp)
            {
                if (designsection.AnalysisProperty.SlopeContribution == SlopeContributionCalculationMode.SURCHARGE)
                {
                    // get max surface surcharge intensity in case of SlopeContribution enabled
                    maxSurfaceSurchargeIntensity = ModelAnalyzer.GetMaximumSurfaceSurchargeAndSlopeContribution(ServiceLocator.ApplicationService.CurrentStage);                   
                }
                else
                {
                    // get max surface surcharge intensity
                    maxSurfaceSurchargeIntensity = ModelAnalyzer.GetMaximumSurfaceSurchargeIntensity(designsection);
                }
            }
            else
            {
                // get max surface surcharge intensity
                maxSurfaceSurchargeIntensity = ModelAnalyzer.GetMaximumSurfaceSurchargeIntensity(designsection);
            }

            // get max surface linearload intensity
            PhysicalForce maxSurfaceLineLoadIntensity = ModelAnalyzer.GetMaximumSurfaceLineLoadIntensity(designsection);

            // max surcharge between surface surcharge and surcharges intensity
            PhysicalForce maxSurcharge = ModelAnalyzer.GetMaximumSurchargesIntensity(designsection);
            // One common scale across surface surcharges, line loads and surcharges, so arrows
            // stay comparable between every load in the section.
            double temporaryMaxSurchargeValue = Math.Max(maxSurfaceSurchargeIntensity.Value.Value, Math.Max(maxSurfaceLineLoadIntensity.Value.Value, maxSurcharge.Value.Value));
            // With every maximum at zero or below, the factor falls back to 1 instead of dividing
            // by zero, so the arrows keep full height.
            double ifact = (temporaryMaxSurchargeValue > 0) ? (surchargeSelected.Value.Value / temporaryMaxSurchargeValue) : 1;
            ofact = ifact;

            PhysicalLength unit = ServiceLocator.ApplicationService.MeterUnitToCurrentUom;

            // Arrow length is HeightFigure metres converted to the current unit and scaled by
            // ifact, so the largest load draws at full height and a load half as big draws at half
            // height.
            double referencesHeight = DrawingObject.HeightFigure * unit.Value.Value * ifact;
            double triangleBase = 0.06 * unit.Value.Value;
            double triangleHeight = 0.2 * unit.Value.Value;

            double ordinate = zs.Value.Value;

            // Fourteen points in a fixed order: 0 to 6 trace the start arrow and top edge, 7 to 13
            // the end arrow. The index-based nudges below depend on this order.
            List<Point> list = new List<Point>();
            // Creates 2 surcharges:
            list.Add(GeometryInfo.PointXZPtoPointS(new PointXZ(new PhysicalLength(startX), new PhysicalLength(referencesHeight + ordinate)))); // left top path
            list.Add(GeometryInfo.PointXZPtoPointS(new PointXZ(new PhysicalLength(startX), new PhysicalLength(ordinate)))); // left continue left top path
            list.Add(GeometryInfo.PointXZPtoPointS(new PointXZ(new PhysicalLength(startX + triangleBase), new PhysicalLength(triangleHeight + ordinate)))); // left bottom path
            list.Add(GeometryInfo.PointXZPtoPointS(new PointXZ(new PhysicalLength(startX), new PhysicalLength(ordinate)))); // same point of the previous one
            list.Add(GeometryInfo.PointXZPtoPointS(new PointXZ(new PhysicalLength(startX - triangleBase), new PhysicalLength(triangleHeight + ordinate)))); // Going to up from bottom point to clamp the element
            list.Add(GeometryInfo.PointXZPtoPointS(new PointXZ(new PhysicalLength(startX), new PhysicalLength(ordinate)))); // Ending to clamp
            list.Add(GeometryInfo.PointXZPtoPointS(new PointXZ(new PhysicalLength(startX), new PhysicalLength(referencesHeight + ordinate))));// Going to up
            list.Add(GeometryInfo.PointXZPtoPointS(new PointXZ(new PhysicalLength(endX), new PhysicalLength(referencesHeight + ordinate)))); // right top path

            // Repeats the previous point, so the path returns to the top right before the end
            // arrow is drawn.
            list.Add(GeometryInfo.PointXZPtoPointS(new PointXZ(new PhysicalLength(endX), new PhysicalLength(referencesHeight + ordinate))));
            list.Add(GeometryInfo.PointXZPtoPointS(new PointXZ(new PhysicalLength(endX), new PhysicalLength(ordinate)))); // left continue right top path
            list.Add(GeometryInfo.PointXZPtoPointS(new PointXZ(new PhysicalLength(endX + triangleBase), new PhysicalLength(triangleHeight + ordinate)))); // right bottom path
            list.Add(GeometryInfo.PointXZPtoPointS(new PointXZ(new PhysicalLength(endX), new PhysicalLength(ordinate)))); // same point of the previous one
            list.Add(GeometryInfo.PointXZPtoPointS(new PointXZ(new PhysicalLength(endX - triangleBase), new PhysicalLength(triangleHeight + ordinate)))); // Going to up from bottom point to clamp the element
            list.Add(GeometryInfo.PointXZPtoPointS(new PointXZ(new PhysicalLength(endX), new PhysicalLength(ordinate)))); // Ending to clamp

            // Necessary to have the right arrow position for surcharges
            list[0] = new Point(list[0].X + 2, list[0].Y);
            list[1] = new Point(list[1].X + 2, list[1].Y);
            list[2] = new Point(list[2].X + 2, list[2].Y);
            list[3] = new Point(list[3].X + 2, list[3].Y);
            list[4] = new Point(list[4].X + 2, list[4].Y);
            list[5] = new Point(list[5].X + 2, list[5].Y);
            list[6] = new Point(list[6].X + 2, list[6].Y);

            list[7] = new Point(list[7].X - 2, list[7].Y);
            list[8] = new Point(list[8].X - 2, list[8].Y);
            list[9] = new Point(list[9].X - 2, list[9].Y);
            list[10] = new Point(list[10].X - 2, list[10].Y);
            list[11] = new Point(list[11].X - 2, list[11].Y);
            list[12] = new Point(list[12].X - 2, list[12].Y);
            list[13] = new Point(list[13].X - 2, list[13].Y);

            return list;
        }
    }
}
