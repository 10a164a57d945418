/*
 * Draws a surface surcharge load on the section canvas as WPF polylines and keeps them in step
 * with the model. The constructor wires the figure to its model object, canvases and drawing
 * object. It creates five shapes and a transparent hit-test polyline, and may switch the stroke to
 * red when the surcharge's placement against the walls fails its checks. Recalculate rebuilds
 * every point from the model: load heights scaled against the largest load in the design section,
 * arrowheads at both ends, and dashed connectors to attached walls. Selection changes re-run the
 * drawing object's Recalculate, and a double click opens the property dialog.
 */
using log4net;
using ParatiePlus.Drawing.ContextMenu;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Properties;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.Figure
{
    /// <summary>
    /// Figure for one SurfaceSurcharge model object; both the constructor and Recalculate convert
    /// ModelObject to SurfaceSurcharge.
    /// </summary>
    public class SurfaceSurchargeFigure : BaseFigure
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(SurfaceSurchargeFigure));
        /// <summary>
        /// Drawing object paired with this figure; selection changes call its Recalculate, and its
        /// HeightFigure sets the full drawn load height.
        /// </summary>
        public DrawingObject.SurfaceSurchargeDO DrawingObject;
        public SurfaceSurchargeFigure()
        {
        }
        /// <summary>
        /// Constructor method for the Surface surcharge.
        /// </summary>
        /// <param name="geometryInfo"></param>
        /// <param name="canvas"></param>
        /// <param name="sensitiveCanvas"></param>
        /// <param name="drawingObject"></param>
        /// <param name="modelObject"></param>
        /// <param name="active"></param>
        public SurfaceSurchargeFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas, DrawingObject.SurfaceSurchargeDO drawingObject, BaseModelObject modelObject, bool active)
            : this()
        {
            ModelObject = modelObject;

            GeometryInfo = geometryInfo;

            Canvas = canvas;

            SensitiveCanvas = sensitiveCanvas;

            DrawingObject = drawingObject;

            Shape shape1 = new Polyline();
            Shape shape2 = new Polyline();
            Shape shape3 = new Polyline();
            Shape shape4 = new Polyline();
            Shape shape5 = new Polyline();

            StrokeBrush = new SolidColorBrush(Colors.Black);

            StrokeThicknessOriginal = 1.0;

            Brush = null;

            // Mouse Event
            MouseEventShape = new Polyline();
            // An alpha of 0 makes the hit-test polyline invisible while its stroke can still take
            // mouse events; Recalculate sets its thickness and points.
            MouseEventShape.Stroke = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0));

            // The list order, not the variable names, fixes the indices Recalculate uses: 0 is the
            // load outline, 1 and 2 the dashed connector and triangle for the first attached wall,
            // 3 and 4 those for later walls, so shape4 sits at index 2 and shape3 at index 3.
            ShapeList = new List<Shape>
            {
                shape1,
                shape2,
                shape4,
                shape3,
                shape5
            };

            AddShapeListToCanvas();

            Active = active;

            RepaintWithBrushes();

            EnableMouseEventHandler();

            // The placement checks below run only when this version check passes; otherwise the
            // stroke stays black.
            if (ServiceLocator.ApplicationService.EnableForVersion(22, 1))
            {
                SurfaceSurcharge thisSurfaceSurcharge = (SurfaceSurcharge)ModelObject;
                DesignSection designSection = ServiceLocator.ApplicationService.CurrentStage.Parent;

                List<Wall> attachedWalls = ModelAnalyzer.FindAttachedWall(thisSurfaceSurcharge, designSection);

                // Red when the project holds any wall elements or combined wall elements but
                // FindAttachedWall finds no wall for this surcharge in the current design section.
                if ((0 + ServiceLocator.WallElementService.GetAllWallElementsInProject().Count + ServiceLocator.CombinedWallElementService.GetAllCombinedWallElementsInProject().Count) > 0 && (attachedWalls.Count()<=0))
                {
                    StrokeBrush = new SolidColorBrush(Colors.Red);
                }

                if (thisSurfaceSurcharge.Wall != null)
                {
                    // With PlaceAnyWay set and the assigned wall's ExitCosine equal to 1, a
                    // surcharge starting at a greater X than the wall is flagged red; the next
                    // check mirrors this for ExitCosine -1 with EndX at a smaller X than the wall.
                    if (thisSurfaceSurcharge.PlaceAnyWay && thisSurfaceSurcharge.Wall.ExitCosine == 1 && thisSurfaceSurcharge.StartX > thisSurfaceSurcharge.Wall.X)
                    {
                        StrokeBrush = new SolidColorBrush(Colors.Red);
                    }
                    if (thisSurfaceSurcharge.PlaceAnyWay && thisSurfaceSurcharge.Wall.ExitCosine == -1 && thisSurfaceSurcharge.EndX < thisSurfaceSurcharge.Wall.X)
                    {
                        StrokeBrush = new SolidColorBrush(Colors.Red);
                    }
                }
            }

            // The context menu is built on this figure and the hit-test shape; no reference to it
            // is kept here.
            _ = new SurfaceSurchargeContextMenu(this, MouseEventShape);
        }
        /// <summary>
        /// Override for the SingleClick() function belonging to BaseFigure class.
        /// </summary>
        protected override void SingleClick()
        {
            // Unselect follows the same order, base handling first and then the drawing object's
            // Recalculate, so both selection paths leave the drawing object recalculated.
            base.SingleClick();

            if (DrawingObject != null)
            {
                DrawingObject.Recalculate();
            }
        }
        /// <summary>
        /// Unselects the SurfaceSurcharge current figure.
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
        /// Opens the property dialog of the surface surcharge on double click.
        /// </summary>
        protected override void DoubleClick()
        {
            // The dialog gets the surcharge fetched by Id from the service; ShowDialog is modal
            // and returns only after the dialog closes.
            SurfaceSurchargePropertyView view = new(ServiceLocator.SurfaceSurchargeService.GetSurfaceSurchargeById(ModelObject.Id));
            view.ShowDialog(); 
        }
        /// <summary>
        /// Sets the points on the previously created shape for the sufrace surcharge.
        /// </summary>
        public override void Recalculate()
        {
            SurfaceSurcharge currentSurfaceSurcharge = ModelObject as SurfaceSurcharge;
            DesignSection designSection = ServiceLocator.ApplicationService.CurrentStage.Parent;
            // Walls attached to this surcharge in the current stage's design section; each one can
            // get a dashed connector further down.
            List<Wall> attachedWalls = ModelAnalyzer.FindAttachedWall(currentSurfaceSurcharge, designSection);
            
            //gestisco il premoltiplicatore
            PhysicalPressure surfaceSurchargeIntensity = null;

            // Per-stage data for each surcharge; when this surcharge has no entry, Recalculate
            // only logs and the shapes keep their previous points.
            Dictionary<SurfaceSurcharge, Dictionary<Stage, SurfaceSurchargeStageDependentData>> surfaceSurchargesStageDepend = designSection.StageSurfaceSurchargeDependentDataDictionary;

            if (surfaceSurchargesStageDepend.ContainsKey(currentSurfaceSurcharge))
            {
                // Assumes the inner dictionary has an entry for the current stage; the multiplier
                // scales both the pressure ratio and the drawn height below.
                double multiplier = surfaceSurchargesStageDepend[currentSurfaceSurcharge][ServiceLocator.ApplicationService.CurrentStage].Multiplier.Value.Value;        
                // When the Ka or Kp analysis top line is shown and slope contribution is computed
                // as a surcharge, the reference includes the slope contribution for the current
                // stage; every other case uses the plain maximum surface surcharge intensity.
                if (ServiceLocator.ApplicationService.ShowAnalysisTopLineForKa || ServiceLocator.ApplicationService.ShowAnalysisTopLineForKp)
                {
                    if (designSection.AnalysisProperty.SlopeContribution == SlopeContributionCalculationMode.SURCHARGE)
                    {
                        surfaceSurchargeIntensity = ModelAnalyzer.GetMaximumSurfaceSurchargeAndSlopeContribution(ServiceLocator.ApplicationService.CurrentStage);
                    }
                    else
                    {
                        surfaceSurchargeIntensity = ModelAnalyzer.GetMaximumSurfaceSurchargeIntensity(designSection);
                    }
                }
                else
                {
                    surfaceSurchargeIntensity = ModelAnalyzer.GetMaximumSurfaceSurchargeIntensity(designSection);
                }                
                PhysicalForce inputSurchargeIntensity = ModelAnalyzer.GetMaximumSurfaceLineLoadIntensity(designSection);
                PhysicalForce maximumSurchargeIntensity = ModelAnalyzer.GetMaximumSurchargesIntensity(designSection);
                // Common reference: the larger of the multiplied maximum surface surcharge, the
                // maximum surface line load and the maximum of all surcharges, so this surcharge
                // is drawn relative to the largest load in the section.
                double intensityForGraph = Math.Max(multiplier * surfaceSurchargeIntensity.Value.Value, Math.Max(inputSurchargeIntensity.Value.Value, maximumSurchargeIntensity.Value.Value));//devo prendere il massimo valore

                double startPressureValue;
                // Ratio of this surcharge's start pressure to the reference. Example: multiplier
                // 1, StartPressure 10 and intensityForGraph 20 give 0.5. A reference of zero or
                // less gives 1 instead of dividing, so the full height is drawn.
                if(intensityForGraph > 0)
                {
                    startPressureValue = multiplier * currentSurfaceSurcharge.StartPressure.Value.Value / intensityForGraph;
                }
                else
                {
                    startPressureValue = 1;
                }
                // Same ratio for the end pressure, so a surcharge with different start and end
                // pressures gets different heights at its two ends.
                double endPressureValue;
                if(intensityForGraph > 0)
                {
                    endPressureValue = multiplier * currentSurfaceSurcharge.EndPressure.Value.Value / intensityForGraph;
                }
                else
                {
                    endPressureValue = 1;
                }
                // Factor from meters to the current unit of measure; HeightFigure and the
                // arrowhead sizes below are multiplied by it.
                PhysicalLength meterUnitToCurrentUom = ServiceLocator.ApplicationService.MeterUnitToCurrentUom;
                
                
                // The multiplier is applied here a second time, on top of the ratio above, so the
                // drawn height grows with the square of the multiplier. For example, a multiplier
                // of 2 with a ratio of 0.5 gives 1.0 times HeightFigure.
                double V_start = DrawingObject.HeightFigure * meterUnitToCurrentUom.Value.Value * startPressureValue* multiplier;
                double V_end = DrawingObject.HeightFigure * meterUnitToCurrentUom.Value.Value * endPressureValue* multiplier;

                // h is the half-width and k the height of the V arrowheads at the load ends, both
                // given in meters and converted below.
                double alfa = 0.03;
                double kappa = 0.1;

                double h = alfa * meterUnitToCurrentUom.Value.Value;
                double k = kappa * meterUnitToCurrentUom.Value.Value;
                double startX = currentSurfaceSurcharge.StartX.Value.Value;
                double endX = currentSurfaceSurcharge.EndX.Value.Value;
                double quota = currentSurfaceSurcharge.Quota.Value.Value;				


                // Number of walls in the current stage; the connector conditions below treat zero,
                // one and exactly two walls differently.
                int nOfWall = 0;
                nOfWall = ServiceLocator.MainModelService.GetAllWallsByStage(ServiceLocator.ApplicationService.CurrentStage).Count;

                // Load outline as one polyline: up from the base at startX to V_start, back down,
                // a V arrowhead with its tip at (startX, quota), back up, across to (endX, V_end),
                // down to the base and a second arrowhead at endX. Points 0, 1, 7 and 13 are the
                // start top, start base, end top and end base.
                List<PointXZ> points = new()
                {
                    
                    new PointXZ(new PhysicalLength(startX), new PhysicalLength(V_start + quota )),
                    new PointXZ(new PhysicalLength(startX), new PhysicalLength(quota)),

                    new PointXZ(new PhysicalLength(startX + h), new PhysicalLength(k + quota)),
                    new PointXZ(new PhysicalLength(startX), new PhysicalLength(quota)),
                    new PointXZ(new PhysicalLength(startX - h), new PhysicalLength(k + quota)),
                    new PointXZ(new PhysicalLength(startX), new PhysicalLength(quota)),

                    new PointXZ(new PhysicalLength(startX), new PhysicalLength(V_start + quota )),
                    
                    new PointXZ(new PhysicalLength(endX), new PhysicalLength(V_end + quota)),
                    new PointXZ(new PhysicalLength(endX), new PhysicalLength(V_end + quota )),

                    new PointXZ(new PhysicalLength(endX), new PhysicalLength(quota)),

                    new PointXZ(new PhysicalLength(endX + h), new PhysicalLength(k + quota)),
                    new PointXZ(new PhysicalLength(endX), new PhysicalLength(quota)),
                    new PointXZ(new PhysicalLength(endX - h), new PhysicalLength(k + quota)),
                    new PointXZ(new PhysicalLength(endX), new PhysicalLength(quota))
                };
                //shape 2
                ((Polyline)ShapeList[1]).Points = new PointCollection(); // start 
                ((Polyline)ShapeList[2]).Points = new PointCollection(); // delta_P which shows the start and end of surcharge
                ((Polyline)ShapeList[3]).Points = new PointCollection(); // end
                ((Polyline)ShapeList[4]).Points = new PointCollection();

                ((Polyline)ShapeList[1]).StrokeDashArray = new DoubleCollection() { 4, 4 };
                ((Polyline)ShapeList[3]).StrokeDashArray = new DoubleCollection() { 4, 4 };

                //creo le linee trattegiate che collegano il muro al soprcarico
                int i = 0;

                // The first wall writes into shapes 1 and 2 and every later wall into shapes 3 and
                // 4; those shapes were cleared just above, so later walls append to the same two
                // polylines.
                foreach (Wall wall in attachedWalls)
                {
                    List<PointXZ> pointsStart = new();
                    List<PointXZ> pointsEnd = new();

                    double numb = wall.X.Value.Value;
                    // The surcharge's assigned wall is resolved on first use and stored on the
                    // model object, before the conditions below read Wall.X.
                    if (currentSurfaceSurcharge.Wall == null)
                    {
                       currentSurfaceSurcharge.Wall = ServiceLocator.SurfaceSurchargeService.SelectCorrectWallforSurcharge(ServiceLocator.ApplicationService.CurrentStage, currentSurfaceSurcharge);
                    }

                    // Wall at an X at or below startX: a dashed line at half the start height runs
                    // from the wall to startX, and a closed triangle with its tip on the wall
                    // marks it. A wall strictly between startX and endX gets no points.
                    if (numb <= startX)
                    {
                        // Draws when the stage has at most one wall, when ApplytoBothWalls is set,
                        // or, with exactly two walls, when this wall has ExitCosine -1 and the
                        // surcharge ends beyond its assigned wall's X.
                        if (nOfWall == 0 || nOfWall == 1 || (wall.ExitCosine == -1 && currentSurfaceSurcharge.EndX > currentSurfaceSurcharge.Wall.X && nOfWall == 2) || currentSurfaceSurcharge.ApplytoBothWalls)
                        {
                            // The triangle is 2k deep and 4h tall, here 2k along X and 2h above
                            // and below. Example with a factor of 1, V_start 2, quota 0, k 0.1 and
                            // h 0.03: points (numb, 1), (numb + 0.2, 0.94), (numb + 0.2, 1.06) and
                            // back to (numb, 1).
                            pointsEnd.Add(new PointXZ(new PhysicalLength(numb), new PhysicalLength(V_start * 0.5 + quota)));
                            pointsEnd.Add(new PointXZ(new PhysicalLength(numb + 2 * k), new PhysicalLength(V_start * 0.5 + quota - 2 * h)));
                            pointsEnd.Add(new PointXZ(new PhysicalLength(numb + 2 * k), new PhysicalLength(V_start * 0.5 + quota + 2 * h)));
                            pointsEnd.Add(new PointXZ(new PhysicalLength(numb), new PhysicalLength(V_start * 0.5 + quota)));


                            pointsStart.Add(new PointXZ(new PhysicalLength(numb), new PhysicalLength(V_start * 0.5 + quota)));
                            pointsStart.Add(new PointXZ(new PhysicalLength(startX), new PhysicalLength(V_start * 0.5 + quota)));
                            
                        }
                    }
                    else if (numb >= endX)
                    {
                        // Mirror case for a wall at or beyond endX: connector from endX to the
                        // wall at half the end height and triangle tip on the wall pointing toward
                        // larger X. With two walls, this wall needs ExitCosine 1 and the surcharge
                        // must start before the assigned wall's X.
                        if(nOfWall == 0 || nOfWall == 1 || (wall.ExitCosine == 1 && currentSurfaceSurcharge.StartX < currentSurfaceSurcharge.Wall.X && nOfWall == 2) || currentSurfaceSurcharge.ApplytoBothWalls)
                        {
                            pointsStart.Add(new PointXZ(new PhysicalLength(endX), new PhysicalLength(V_end * 0.5 + quota)));
                            pointsStart.Add(new PointXZ(new PhysicalLength(numb), new PhysicalLength(V_end * 0.5 + quota)));
                            
                            
                            
                            pointsEnd.Add(new PointXZ(new PhysicalLength(numb), new PhysicalLength(V_end * 0.5 + quota)));
                            pointsEnd.Add(new PointXZ(new PhysicalLength(numb - 2 * k), new PhysicalLength(V_end * 0.5 + quota - 2 * h)));
                            pointsEnd.Add(new PointXZ(new PhysicalLength(numb - 2 * k), new PhysicalLength(V_end * 0.5 + quota + 2 * h)));
                            pointsEnd.Add(new PointXZ(new PhysicalLength(numb), new PhysicalLength(V_end * 0.5 + quota)));

                            

                        }
                    }

                    // pointsStart always goes to the dashed polyline and pointsEnd to the solid
                    // triangle, whichever side the wall is on.
                    int startShapeIndex = i == 0 ? 1 : 3;
                    int endShapeIndex = startShapeIndex + 1;

                    foreach (PointXZ point in pointsStart)
                    {
                        ((Polyline)ShapeList[startShapeIndex]).Points.Add(GeometryInfo.PointXZPtoPointS(point));
                    }


                    foreach (PointXZ point in pointsEnd)
                    {
                        ((Polyline)ShapeList[endShapeIndex]).Points.Add(GeometryInfo.PointXZPtoPointS(point));
                    }
                    // i counts walls even when no points were added, so an undrawn first wall
                    // still moves the next wall onto shapes 3 and 4.
                    i++;
                }
                
                // The hit-test thickness follows the view setting on every recalculation.
                MouseEventShape.StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;
                
                ((Polyline)ShapeList[0]).Points = new PointCollection();
                ((Polyline)MouseEventShape).Points = new PointCollection();
                // Screen points come from GeometryInfo.PointXZPtoPointS. After the outline, the
                // hit-test shape gets only points 1, 0, 7 and 13, tracing both sides and the top
                // of the load without the arrowheads.
                foreach (PointXZ point in points)
                {
                    ((Polyline)ShapeList[0]).Points.Add(GeometryInfo.PointXZPtoPointS(point));
                }
                //fixing pointing shape creation
                ((Polyline)MouseEventShape).Points.Add(GeometryInfo.PointXZPtoPointS(points[1])); 
                ((Polyline)MouseEventShape).Points.Add(GeometryInfo.PointXZPtoPointS(points[0]));
                ((Polyline)MouseEventShape).Points.Add(GeometryInfo.PointXZPtoPointS(points[7]));
                ((Polyline)MouseEventShape).Points.Add(GeometryInfo.PointXZPtoPointS(points[13]));
            }
            else
            {
                // Reached when the design section holds no stage data for this surcharge; the
                // shapes keep whatever points they had.
                logger.Info("surfaceSurchargesStageDepend does not caontains SurfaceSurcharge.Id =" + currentSurfaceSurcharge.Id.ToString());
            }
        }
        /// <summary>
        /// Mouse position relative to Canvas in screen coordinates; ConvertToXZ turns such a point
        /// into model XZ coordinates through GeometryInfo.
        /// </summary>
        public Point GetMouseXY()
        {
            return Mouse.GetPosition(Canvas);
        }
        public PointXZ ConvertToXZ(Point point)
        {
            return GeometryInfo.PointStoPointXZP(point);
        }
    }
}
