/*
 * Drives the interactive drawing of measures, leaders, lenses, custom layers, custom water lines
 * and slope-surface polylines on the stage canvas, and turns the collected clicks into model
 * changes. Each tool follows the same life cycle: a StartCreation method builds fresh preview
 * figures and an empty click list, mouse moves and clicks update those previews, and a
 * CommitCreation method converts the clicks into a transfer or model object and registers an
 * undoable action through CommandManager. A ResetCreation method, which every Abort method also
 * calls, then drops the previews, calls DestroyDrawCanvas and puts
 * ServiceLocator.ApplicationService.State back to SELECTION. The measure preview branches on how
 * many points have been clicked so far, and on the application state, to choose horizontal,
 * vertical or free geometry. Because Reset leaves the click lists null, Start has to run again
 * before any move, click or commit that reads them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GuiLabs.Undo;
using OxyPlot;
using OxyPlot.Wpf;
using ParatiePlus.Command;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Service.Core.Impl;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlus.UI.ViewModel;

namespace ParatiePlus.Drawing.ViewModel
{
    public partial class StageViewModel : MvvmlightCompatViewModel
    {
        #region SLICE LENS

        /// <summary>
        /// Updates the measure preview for one cursor position, branching on the number of clicks
        /// so far: none (only the cursor marker follows), one (the baseline is being drawn), or two
        /// or more (the offset of the dimension line is being chosen). Every branch ends in
        /// RecalculateMeasure.
        /// </summary>
        private void MoveFlyingPointForMeasure(PointXZ pointXZ)
        {
            // The one-click branch constrains this copy, while the flying marker and the far end
            // of the second junction are placed with the unconstrained pointXZ.
            PointXZ point = new PointXZ(pointXZ);
            if (ClickedPointsForMeasure.Count == 0)
            {
                // Before the first click, start and end both follow the cursor, so the segment has
                // zero length.
                ActualSegmentForMeasure.StartPointXZ = new PointXZ(point);

                if (FlyingPointForMeasure == null)
                {
                    // The 6 by 6 cursor marker is created on the first move only; later moves just
                    // re-centre it.
                    FlyingPointForMeasure = new RectangleFigureSimple(_geometryInfo, DrawCanvas, point, 6, 6);

                }
                FlyingPointForMeasure.CenterP = new PointXZ(point);
                ActualSegmentForMeasure.EndPointXZ = point;
            }
            else if (ClickedPointsForMeasure.Count == 1)
            {
                // A horizontal measure copies the first click's Z so the baseline stays level, and
                // a vertical measure copies its X so it stays upright.
                if (ServiceLocator.ApplicationService.State == StateEnum.DRAW_HORIZONTAL_MEASURE)
                {
                    point.Z.Value = ClickedPointsForMeasure[0].Z.Value;
                }
                else if (ServiceLocator.ApplicationService.State == StateEnum.DRAW_VERTICAL_MEASURE)
                {
                    point.X.Value = ClickedPointsForMeasure[0].X.Value;
                }

                if (FixedPointForMeasure == null)
                {
                    // The marker on the first click is created once and kept until
                    // ResetCreationMeasure clears it.
                    FixedPointForMeasure = new RectangleFigureSimple(_geometryInfo, DrawCanvas, ClickedPointsForMeasure[0], 6, 6);
                }

                ActualSegmentForMeasure.StartPointXZ = ClickedPointsForMeasure[0];
                ActualSegmentForMeasure.EndPointXZ = point;

                // This junction joins the constrained end to the real cursor, so the gap between
                // them is drawn while the cursor strays off the locked axis.
                JunctionSegmentForMeasure2.StartPointXZ = point;
                JunctionSegmentForMeasure2.EndPointXZ = pointXZ;

                FlyingPointForMeasure.CenterP = pointXZ;
            }
            else
            {
                // From the second click on, the large cursor marker is dropped and two 3 by 3
                // quote markers show where the dimension line will sit.
                FlyingPointForMeasure = null;

                if (ServiceLocator.ApplicationService.State == StateEnum.DRAW_HORIZONTAL_MEASURE)
                {
                    // The dimension line of a horizontal measure cannot go below the first click's
                    // Z. For example, with the first click at Z=4 and the cursor at Z=1, both
                    // quote markers are placed at Z=4. The clamp is written into the caller's
                    // pointXZ.
                    if (pointXZ.Z < ClickedPointsForMeasure[0].Z)
                    {
                        pointXZ.Z = ClickedPointsForMeasure[0].Z;
                    }
                    
                    if (FlyingPointForMeasureQuote1 == null)
                    {
                        FlyingPointForMeasureQuote1 = new RectangleFigureSimple(_geometryInfo, DrawCanvas, new PointXZ(ClickedPointsForMeasure[0].X, pointXZ.Z), 3, 3);
                    }
                    else
                    {
                        FlyingPointForMeasureQuote1.CenterP = new PointXZ(new PointXZ(ClickedPointsForMeasure[0].X, pointXZ.Z));
                    }

                    if (FlyingPointForMeasureQuote2 == null)
                    {
                        FlyingPointForMeasureQuote2 = new RectangleFigureSimple(_geometryInfo, DrawCanvas, new PointXZ(ClickedPointsForMeasure[1].X, pointXZ.Z), 3, 3);
                    }
                    else
                    {
                        FlyingPointForMeasureQuote2.CenterP = new PointXZ(new PointXZ(ClickedPointsForMeasure[1].X, pointXZ.Z));
                    }
                }
                else if (ServiceLocator.ApplicationService.State == StateEnum.DRAW_VERTICAL_MEASURE)
                {
                    // For a vertical measure the dimension line's X is capped at the first click's
                    // X, so a cursor further in +X is pulled back to that X.
                    if (pointXZ.X > ClickedPointsForMeasure[0].X)
                    {
                        pointXZ.X = ClickedPointsForMeasure[0].X;
                    }

                    if (FlyingPointForMeasureQuote1 == null)
                    {
                        FlyingPointForMeasureQuote1 = new RectangleFigureSimple(_geometryInfo, DrawCanvas, new PointXZ(pointXZ.X, ClickedPointsForMeasure[0].Z), 3, 3);
                    }
                    else
                    {
                        FlyingPointForMeasureQuote1.CenterP = new PointXZ(new PointXZ(pointXZ.X, ClickedPointsForMeasure[0].Z));
                    }

                    if (FlyingPointForMeasureQuote2 == null)
                    {
                        FlyingPointForMeasureQuote2 = new RectangleFigureSimple(_geometryInfo, DrawCanvas, new PointXZ(pointXZ.X, ClickedPointsForMeasure[1].Z), 3, 3);
                    }
                    else
                    {
                        FlyingPointForMeasureQuote2.CenterP = new PointXZ(new PointXZ(pointXZ.X, ClickedPointsForMeasure[1].Z));
                    }
                }
                else
                {
                    // Free measure: the angle is Atan2 of the X difference over the Z difference,
                    // with the arguments in that order, and is set to π/2 when both clicks share
                    // the same X. For example, clicks at (0,0) and (10,0) give Atan2(10,0)=π/2, so
                    // cos is 0 and sin is 1.
                    double angleH = ClickedPointsForMeasure[0].X == ClickedPointsForMeasure[1].X ? Math.PI / 2 : Math.Atan2(ClickedPointsForMeasure[1].X.Value.Value - ClickedPointsForMeasure[0].X.Value.Value, ClickedPointsForMeasure[1].Z.Value.Value - ClickedPointsForMeasure[0].Z.Value.Value);
                    // The offset's size comes from GeometryUtil.distPRetta for the two clicks and
                    // the cursor, and its sign is flipped when the second click has the smaller X,
                    // so the side stays the same whichever click order was used.
                    double distance = GeometryUtil.distPRetta(ClickedPointsForMeasure[0], ClickedPointsForMeasure[1], pointXZ);
                    double distanceOfSign = 1;
                    if (ClickedPointsForMeasure[1].X.Value.Value < ClickedPointsForMeasure[0].X.Value.Value)
                    {
                        distanceOfSign = -1.0;
                    }
                    distance *= distanceOfSign;


                    // Both clicks are shifted by the same vector (-d·cos, +d·sin), so the
                    // dimension line stays parallel to the baseline. With the example above and
                    // d=3, the quote points are (0,3) and (10,3).
                    PointXZ quotePoint1 = new PointXZ(ClickedPointsForMeasure[0].X - distance * Math.Cos(angleH), ClickedPointsForMeasure[0].Z + distance * Math.Sin(angleH));
                    PointXZ quotePoint2 = new PointXZ(ClickedPointsForMeasure[1].X - distance * Math.Cos(angleH), ClickedPointsForMeasure[1].Z + distance * Math.Sin(angleH));

                    if (FlyingPointForMeasureQuote1 == null)
                    {
                        FlyingPointForMeasureQuote1 = new RectangleFigureSimple(_geometryInfo, DrawCanvas, quotePoint1, 3, 3);
                    }
                    else
                    {
                        FlyingPointForMeasureQuote1.CenterP = new PointXZ(quotePoint1);
                    }

                    if (FlyingPointForMeasureQuote2 == null)
                    {
                        FlyingPointForMeasureQuote2 = new RectangleFigureSimple(_geometryInfo, DrawCanvas, quotePoint2, 3, 3);
                    }
                    else
                    {
                        FlyingPointForMeasureQuote2.CenterP = new PointXZ(quotePoint2);
                    }
                }

                
                // Each of the three branches above has set both quote markers by now. The
                // junctions join each click to its quote marker, and the drawn measure segment
                // runs between the two quote markers.
                JunctionSegmentForMeasure1.StartPointXZ = ClickedPointsForMeasure[0];
                JunctionSegmentForMeasure1.EndPointXZ = FlyingPointForMeasureQuote1.CenterP;

                JunctionSegmentForMeasure2.StartPointXZ = ClickedPointsForMeasure[1];
                JunctionSegmentForMeasure2.EndPointXZ = FlyingPointForMeasureQuote2.CenterP;

                ActualSegmentForMeasure.StartPointXZ = FlyingPointForMeasureQuote1.CenterP;
                ActualSegmentForMeasure.EndPointXZ = FlyingPointForMeasureQuote2.CenterP;
            }

            RecalculateMeasure();
        }
        /// <summary>
        /// Leader preview: while nothing is clicked, the marker and the segment follow the cursor.
        /// After one click, a fixed marker sits on that click and the segment runs from it to the
        /// cursor with no axis constraint. With two or more clicks, only RecalculateLeader runs.
        /// </summary>
        private void MoveFlyingPointForLeader(PointXZ pointXZ)
        {
            PointXZ point = new PointXZ(pointXZ);
            if (ClickedPointsForLeader.Count == 0)
            {
                ActualSegmentForLeader.StartPointXZ = new PointXZ(point);

                if (FlyingPointForLeader == null)
                {
                    FlyingPointForLeader = new RectangleFigureSimple(_geometryInfo, DrawCanvas, point, 6, 6);

                }
                FlyingPointForLeader.CenterP = new PointXZ(point);
                ActualSegmentForLeader.EndPointXZ = point;
            }
            else if (ClickedPointsForLeader.Count == 1)
            {
                if (FixedPointForLeader == null)
                {
                    FixedPointForLeader = new RectangleFigureSimple(_geometryInfo, DrawCanvas, ClickedPointsForLeader[0], 6, 6);
                }

                ActualSegmentForLeader.StartPointXZ = ClickedPointsForLeader[0];
                ActualSegmentForLeader.EndPointXZ = point;

                // This relies on FlyingPointForLeader having been created by an earlier move made
                // before the first click.
                FlyingPointForLeader.CenterP = pointXZ;
            }

            RecalculateLeader();
        }
        #endregion
        #region NEW CREATION

        /// <summary>
        /// Each StartCreation method replaces the tool's preview segment and lists with new, empty
        /// ones. This discards anything left from an earlier run of that tool.
        /// </summary>
        public void StartCreationCustomLayer()
        {
            ActualSegmentForCustomLayer = new LineFigureSimple(_geometryInfo, DrawCanvas);
            ClickedPointsForCustomLayer = new List<PointXZ>();
            TopLineForCustomLayer = new List<LineFigureSimple>();
        }

        public void StartCreationCustomWater()
        {
            ActualSegmentForCustomWater = new LineFigureSimple(_geometryInfo, DrawCanvas);
            ClickedPointsForCustomWater = new List<PointXZ>();
            TopLineForCustomWater = new List<LineFigureSimple>();
        }

        /// <summary>
        /// The lens also gets a closing segment, and both flags are set so that ClickForLens
        /// accepts points from the start.
        /// </summary>
        public void StartCreationLens()
        { 
            ActualSegmentForLens = new LineFigureSimple(_geometryInfo, DrawCanvas);
            ClosingSegmentForLens = new LineFigureSimple(_geometryInfo, DrawCanvas);
            ClickedPointsForLens = new List<PointXZ>();
            TopLineForLens = new List<LineFigureSimple>();

            IsLensCommittable = true;
            IsPointAccettable = true;
        }

        public void StartCreationCustomSlopeSurface()
        {
            ActualSegmentForCustomSlopeSurface = new LineFigureSimple(_geometryInfo, DrawCanvas);
            ClickedPointsForCustomSlopeSurface = new List<PointXZ>();
            TopLineForCustomSlopeSurface = new List<LineFigureSimple>();
        }
        public void StartCreationPressureInspector()
        {

        }
        /// <summary>
        /// Only the three segments and the click list are made here; the cursor, fixed and quote
        /// markers are created lazily by MoveFlyingPointForMeasure.
        /// </summary>
        public void StartCreateMeasure()
        {
            ActualSegmentForMeasure = new LineFigureSimple(_geometryInfo, DrawCanvas);
            JunctionSegmentForMeasure1 = new LineFigureSimple(_geometryInfo, DrawCanvas);
            JunctionSegmentForMeasure2 = new LineFigureSimple(_geometryInfo, DrawCanvas);
            ClickedPointsForMeasure = new List<PointXZ>();
        }

        public void StartCreateLeader()
        {
            ActualSegmentForLeader = new LineFigureSimple(_geometryInfo, DrawCanvas);
            ClickedPointsForLeader = new List<PointXZ>();
        }

        #endregion

        #region RESET CREATION

        /// <summary>
        /// Nulls every preview field of the tool, calls DestroyDrawCanvas and returns to SELECTION.
        /// Until Start runs again, the null click list makes any code that reads its Count or items
        /// throw NullReferenceException.
        /// </summary>
        public void ResetCreationCustomLayer()
        {
            FlyingPointForCustomLayer = null;
            // FlyingPolygon is shared by the custom layer, custom water and slope-surface tools,
            // so resetting any of them clears it for the others too.
            FlyingPolygon = null;
            ActualSegmentForCustomLayer = null;
            TopLineForCustomLayer = null;
            ClickedPointsForCustomLayer = null;
            DestroyDrawCanvas();

            ServiceLocator.ApplicationService.State = StateEnum.SELECTION;
        }

        public void ResetCreationCustomWater()
        {
            FlyingPointForCustomWater = null;
            FlyingPolygon = null;
            ActualSegmentForCustomWater = null;
            TopLineForCustomWater = null;
            ClickedPointsForCustomWater = null;
            DestroyDrawCanvas();

            ServiceLocator.ApplicationService.State = StateEnum.SELECTION;
        }

        public void ResetCreationForPressureInspector()
        {
            FlyingPointForPressureInspector = null;
            DestroyDrawCanvas();

            ServiceLocator.ApplicationService.State = StateEnum.SELECTION;
        }

        public void ResetCreationLens()
        {
            FlyingPointForLens = null;
            ActualSegmentForLens = null;
            ClosingSegmentForLens = null;
            TopLineForLens = null;
            ClickedPointsForLens = null;
            DestroyDrawCanvas();

            ServiceLocator.ApplicationService.State = StateEnum.SELECTION;
        }

        public void ResetCreationCustomSlopeSurface()
        {
            FlyingPointForCustomSlopeSurface = null;
            FlyingPolygon = null;
            ActualSegmentForCustomSlopeSurface = null;
            TopLineForCustomSlopeSurface = null;
            ClickedPointsForCustomSlopeSurface = null;
            DestroyDrawCanvas();

            ServiceLocator.ApplicationService.State = StateEnum.SELECTION;
        }

        /// <summary>
        /// All four measure markers are cleared, so the next measure's first moves create fresh
        /// ones.
        /// </summary>
        public void ResetCreationMeasure()
        {
            FixedPointForMeasure = null;
            FlyingPointForMeasure = null;
            FlyingPointForMeasureQuote1 = null;
            FlyingPointForMeasureQuote2 = null;
            ActualSegmentForMeasure = null;
            JunctionSegmentForMeasure1 = null;
            JunctionSegmentForMeasure2 = null;
            ClickedPointsForMeasure = null;
            DestroyDrawCanvas();

            ServiceLocator.ApplicationService.State = StateEnum.SELECTION;
        }

        public void ResetCreationLeader()
        {
            FixedPointForLeader = null;
            FlyingPointForLeader = null;
            ActualSegmentForLeader = null;
            ClickedPointsForLeader = null;
            DestroyDrawCanvas();

            ServiceLocator.ApplicationService.State = StateEnum.SELECTION;
        }

        #endregion

        #region ABORT CREATION

        /// <summary>
        /// Aborting is the same as resetting: the previews are discarded and no action is
        /// registered, so nothing enters the undo history.
        /// </summary>
        public void AbortCreationCustomLayer()
        {
            ResetCreationCustomLayer();
        }

        public void AbortCreationCustomWater()
        {
            ResetCreationCustomWater();
        }

        public void AbortCreationPressureInspector()
        {
            ResetCreationForPressureInspector();
        }

        public void AbortCreationLens()
        {
            ResetCreationLens();
        }

        public void AbortCreationCustomSlopeSurface()
        {
            ResetCreationCustomSlopeSurface();
        }

        public void AbortCreationMeasure()
        {
            ResetCreationMeasure();
        }

        public void AbortCreationLeader()
        {
            ResetCreationLeader();
        }

        #endregion
        #region COMMIT

        /// <summary>
        /// Does nothing while the canvas has no children. Otherwise a modal soil dialog fills in
        /// the transfer object, and if no soil was chosen the first soil from
        /// MainModelService.GetSoils() is used.
        /// </summary>
        public void CommitCreationForLens()
        {
            if (DrawCanvas.Children.Count > 0)
            {
                var transferObject = new SoilLayerTO();
                transferObject.SoilLayerType = SoilLayerTypeEnum.LENS;
                var view = new UI.View.SoilChooseView(transferObject);
                view.ShowDialog();
                
                if (transferObject.Soil == null)
                {
                    transferObject.Soil = ServiceLocator.MainModelService.GetSoils()[0];
                }
                
                // The clicked points go into a new collection before ResetCreationLens sets
                // ClickedPointsForLens to null, so the transfer object keeps its own point list.
                transferObject.PointTOs = new ObservableCollection<PointXZ>(ClickedPointsForLens);
                // With horizontal layers, the lens is turned into a model object and merged
                // through CreateComplexStratigraphyByHorizontalAction. Otherwise the transfer
                // object is added as a layer of its own.
                if (_stage.Parent.Stratigraphy.HorizontalLayers)
                {
                    CommandManager.RegisterActionRequest(new CreateComplexStratigraphyByHorizontalAction(_stage.Parent.Stratigraphy, _stage, SoilLayerTO.CreateMO(transferObject)));               
                }
                else
                {
                    CommandManager.RegisterActionRequest(new AddSoilLayerTOAction(_stage.Parent.Stratigraphy, transferObject));
                }

                ResetCreationLens();
            }
        }

        /// <summary>
        /// Same flow as the lens commit, but for a polyline layer, with Ocr set to 1 before the
        /// dialog receives the transfer object.
        /// </summary>
        public void CommitCreationForCustomLayer()
        {
            if (DrawCanvas.Children.Count > 0)
            {
                var transferObject = new SoilLayerTO();
                transferObject.SoilLayerType = SoilLayerTypeEnum.POLYLINE;
                transferObject.Ocr = 1;
                var view = new UI.View.SoilChooseView(transferObject);
                view.ShowDialog();

                if (transferObject.Soil == null)
                {
                    transferObject.Soil = ServiceLocator.MainModelService.GetSoils()[0];
                }

                transferObject.PointTOs = new ObservableCollection<PointXZ>(ClickedPointsForCustomLayer);
                if (_stage.Parent.Stratigraphy.HorizontalLayers)
                {
                    CommandManager.RegisterActionRequest(new CreateComplexStratigraphyByHorizontalAction(_stage.Parent.Stratigraphy, _stage, SoilLayerTO.CreateMO(transferObject)));
                }
                else
                {
                    CommandManager.RegisterActionRequest(new AddSoilLayerTOAction(_stage.Parent.Stratigraphy, transferObject));
                }

                ResetCreationCustomLayer();

            }
        }

        public void CommitCreationForCustomWater()
        {
            if (DrawCanvas.Children.Count > 0)
            {
                // The transfer object is built from the stage's current water with
                // WaterTO.CreateTO. Only the water type and the line points are set here before
                // ModifyWaterTOAction is registered.
                var transferObject = WaterTO.CreateTO(_stage.Water);
                transferObject.WaterType = WaterTypeEnum.CUSTOM;
                transferObject.WaterLinePointsTOs = new ObservableCollection<PointXZ>(ClickedPointsForCustomWater);

                CommandManager.RegisterActionRequest(new ModifyWaterTOAction(transferObject, _stage));

                ResetCreationCustomWater();
            }
        }

        /// <summary>
        /// The pressure inspector registers no action; committing only tears down its preview, as
        /// an abort would.
        /// </summary>
        public void CommitCreationForPressureInspector()
        {
            ResetCreationForPressureInspector();
        }

        /// <summary>
        /// A missing slope stability property is created on the stage directly, outside the undo
        /// action. The action registered below then applies the grids built from the clicked
        /// points.
        /// </summary>
        public void CommitCreationForCustomSlopeSurface()
        {
            if (DrawCanvas.Children.Count > 0)
            {
                if (_stage.SlopeStabilityAnalysisProperty == null)
                {
                    _stage.SlopeStabilityAnalysisProperty = new SlopeStabilityAnalysisProperty(GuidGenerator.GenerateNewGuid(), ServiceLocator.MainModelService.GetProject());
                }

                var transferObject = SlopeStabilityAnalysisPropertyTO.CreateTO(_stage.SlopeStabilityAnalysisProperty);

                // A new grid list replaces any grids that were there, with one grid per clicked
                // point, each of density 2.
                transferObject.PolylinePointGrids = new List<PointGrid>();

                // Each grid cell is one tenth of the X span covered by the clicked points. For
                // example, points from X=0 to X=20 give cells 2 wide and 2 high, whatever order
                // they were clicked in.
                PhysicalLength dist = new PhysicalLength((ClickedPointsForCustomSlopeSurface.Max(p => p.X.Value.Value) - ClickedPointsForCustomSlopeSurface.Min(p => p.X.Value.Value)) / 10);

                foreach (PointXZ p in ClickedPointsForCustomSlopeSurface)
                {
                    transferObject.PolylinePointGrids.Add(new PointGrid
                    {
                        Point = p,
                        Width = dist,
                        Height = dist,
                        Density = new PhysicalPure(2)
                    });
                }

                CommandManager.RegisterActionRequest(new ModifySlopeStabilityAnalysisPropertyTOAction(transferObject));

                ResetCreationCustomSlopeSurface();
            }
        }

        /// <summary>
        /// Needs a non-empty canvas and more than one click. The baseline points are ordered so
        /// FirstPoint has the smaller X for horizontal and free measures and the smaller Z for
        /// vertical ones; a free measure whose clicks share the same X falls back to Z order, and
        /// equal Z keeps the click order.
        /// </summary>
        public void CommitCreationForMeasure()
        {
            if (DrawCanvas.Children.Count > 0 && ClickedPointsForMeasure.Count > 1)
            {
                if (Stage.MeasureList == null)
                {
                    Stage.MeasureList = new List<Measure>();
                }

                var measure = new Measure(GuidGenerator.GenerateNewGuid());

                if (ServiceLocator.ApplicationService.State == StateEnum.DRAW_HORIZONTAL_MEASURE) //<-- è una misura orizzontale
                {
                    if (ClickedPointsForMeasure[0].X < ClickedPointsForMeasure[1].X)
                    {
                        measure.FirstPoint = ClickedPointsForMeasure[0];
                        measure.SecondPoint = ClickedPointsForMeasure[1];
                    }
                    else if (ClickedPointsForMeasure[0].X > ClickedPointsForMeasure[1].X)
                    {
                        measure.FirstPoint = ClickedPointsForMeasure[1];
                        measure.SecondPoint = ClickedPointsForMeasure[0];
                    }
                }

                else if (ServiceLocator.ApplicationService.State == StateEnum.DRAW_VERTICAL_MEASURE) //<-- è una misura verticale
                {
                    if (ClickedPointsForMeasure[0].Z <= ClickedPointsForMeasure[1].Z)
                    {
                        measure.FirstPoint = ClickedPointsForMeasure[0];
                        measure.SecondPoint = ClickedPointsForMeasure[1];
                    }
                    else
                    {
                        measure.FirstPoint = ClickedPointsForMeasure[1];
                        measure.SecondPoint = ClickedPointsForMeasure[0];
                    }
                }

                else if (ClickedPointsForMeasure[0].X < ClickedPointsForMeasure[1].X) //<-- è una misura generica
                {
                    measure.FirstPoint = ClickedPointsForMeasure[0];
                    measure.SecondPoint = ClickedPointsForMeasure[1];
                }
                else if (ClickedPointsForMeasure[0].X > ClickedPointsForMeasure[1].X)
                {
                    measure.FirstPoint = ClickedPointsForMeasure[1];
                    measure.SecondPoint = ClickedPointsForMeasure[0];
                }
                else if (ClickedPointsForMeasure[0].Z <= ClickedPointsForMeasure[1].Z)
                {
                    measure.FirstPoint = ClickedPointsForMeasure[0];
                    measure.SecondPoint = ClickedPointsForMeasure[1];
                }
                else if (ClickedPointsForMeasure[0].Z > ClickedPointsForMeasure[1].Z)
                {
                    measure.FirstPoint = ClickedPointsForMeasure[1];
                    measure.SecondPoint = ClickedPointsForMeasure[0];
                }



                // The third click sets the dimension line's offset. For a vertical baseline it is
                // the X distance; for example, first (2,0), second (2,5) and third (7,3) give
                // Height 5. Any other baseline uses GeometryUtil.distPRetta.
                PointXZ heightPoint = ClickedPointsForMeasure[2];
                double l = 0.0;

                if (GeometryUtil.Vertical(measure.FirstPoint, measure.SecondPoint))
                {
                    l = Math.Abs(heightPoint.X - measure.FirstPoint.X);
                }
                else
                {
                    l = GeometryUtil.distPRetta(measure.FirstPoint, measure.SecondPoint, heightPoint);
                }
                measure.Height = new PhysicalLength(l);

                // The stored measure type mirrors the drawing state, and any state other than
                // horizontal or vertical becomes Free.
                switch (ServiceLocator.ApplicationService.State)
                {
                    case StateEnum.DRAW_HORIZONTAL_MEASURE:
                        measure.MeasureType = MeasuringEnum.Horizontal;
                        break;
                    case StateEnum.DRAW_VERTICAL_MEASURE:
                        measure.MeasureType = MeasuringEnum.Vertical;
                        break;
                    default:
                    {
                        measure.MeasureType = MeasuringEnum.Free;
                        break;
                    }
                }

                // The measure is added through the undo-aware CommandManager, and only then are
                // the previews cleared.
                CommandManager.RegisterActionRequest(new AddMeasureAction(Stage, measure));

                ResetCreationMeasure();
            }
        }

        /// <summary>
        /// The first click becomes the point the leader points at and the second its tail. Any
        /// clicks after the second are ignored.
        /// </summary>
        public void CommitCreationForLeader()
        {
            if (DrawCanvas.Children.Count > 0 && ClickedPointsForLeader.Count > 1)
            {
                if (Stage.LeaderList == null)
                {
                    Stage.LeaderList = new List<Leader>();
                }

                var leader = new Leader(GuidGenerator.GenerateNewGuid());

                leader.LeadingPoint = ClickedPointsForLeader[0];
                leader.TailPoint = ClickedPointsForLeader[1];
                // The localized default text holds literal backslash-n pairs, which are turned
                // into real line breaks. For example, "A\nB" written with a backslash becomes two
                // lines, A and B.
                leader.Text = ParatiePlusLocalization.LeaderPropertyRes.DefaultText.Replace("\\n", "\n");

                CommandManager.RegisterActionRequest(new AddLeaderAction(Stage, leader));

                ResetCreationLeader();
            }
        }

        #endregion

        /// <summary>
        /// Records the flying lens marker's current centre, not the pXZ argument. Nothing happens
        /// while IsPointAccettable is false or before the marker exists.
        /// </summary>
        public void ClickForLens(PointXZ pXZ)
        {
            if(IsPointAccettable && FlyingPointForLens != null)
            {
                ClickedPointsForLens.Add(FlyingPointForLens.CenterP);

                // From the second point on, each click adds an edge between the last two points,
                // so n clicks give n-1 top lines before RecalculateLens updates the rest of the
                // preview.
                if(ClickedPointsForLens.Count > 1)
                {
                    LineFigureSimple topLine = new LineFigureSimple(_geometryInfo, DrawCanvas, ClickedPointsForLens[ClickedPointsForLens.Count - 2],
                                                                    ClickedPointsForLens[ClickedPointsForLens.Count - 1]);
                    TopLineForLens.Add(topLine);
                }

                RecalculateLens();
            }
        }

      
    }
}
