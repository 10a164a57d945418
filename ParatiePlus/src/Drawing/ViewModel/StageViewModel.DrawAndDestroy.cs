/*
 * Tears down and rebuilds the stage drawing for the partial StageViewModel. InitView is the main
 * entry point. It checks its guards, calls DestroyFigures to empty every canvas and drawing-object
 * list, optionally builds the design-section figure, then runs Draw to recreate each layer and
 * Recalculate to position it. FitToView and ShowZoom1_1 set the scale and origin fields of
 * _geometryInfo before that recalculation. DestroyResults removes only the analysis, seepage and
 * slope-stability result visuals, and the two Recalculate helpers refresh existing seismic and
 * analysis-top-line figures without rebuilding them.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.Generic;
using ParatiePlus.Drawing.View;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatieAnalysis.Result;
using System.Collections.Concurrent;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using Point = System.Windows.Point;
using Clipper2Lib;
using System.Text.Json;

namespace ParatiePlus.Drawing.ViewModel
{
	public partial class StageViewModel : MvvmlightCompatViewModel
	{
        /// <summary>
        /// Asks every existing seismic wall element figure to recompute itself against the current
        /// geometry. A null list means no figures have been created yet, so nothing happens and no
        /// new figures are built here.
        /// </summary>
        private void RecalculateSeismicWallElementFigure()
        {
            if (SeismicWallElementFigureList != null)
            {
                foreach (SeismicWallElementFigure figure in SeismicWallElementFigureList)
                {
                    figure.Recalculate();
                }
            }
        }

        /// <summary>
        /// Recomputes the analysis top-line parts for both the active (Ka) and passive (Kp) lists.
        /// The two lists are checked separately, so either one may be null while the other is still
        /// refreshed.
        /// </summary>
        private void RecalculateAnalysisTopLine()
        {
            if (AnalysisTopLinePartForKaDOList != null)
            {
                foreach (AnalysisTopLinePartDO part in AnalysisTopLinePartForKaDOList)
                {
                    part.Recalculate();
                }
            }
            if (AnalysisTopLinePartForKpDOList != null)
            {
                foreach (AnalysisTopLinePartDO part in AnalysisTopLinePartForKpDOList)
                {
                    part.Recalculate();
                }
            }
        }

        /// <summary>
        /// Entry point for dropping result graphics. It currently does nothing beyond
        /// DestroyResults, so any extra invalidation step for results would go here.
        /// </summary>
        private void InvalidateResults()
        {
            this.DestroyResults();
        }

        /// <summary>
        /// Removes every result visual. It first empties ResultCanvas in one call, then asks each
        /// result drawing object to detach what it placed on ResultSensitiveCanvas. Each list is
        /// null-checked on its own, so result families that were never drawn are skipped.
        /// </summary>
        private void DestroyResults()
        {
            // RemoveRange from index 0 with the current count empties the canvas. With zero
            // children it removes nothing and does not throw.
            this.ResultCanvas.Children.RemoveRange(0, this.ResultCanvas.Children.Count);

            if (ResultDisplacementsDOList != null)
            {

                foreach (var part in ResultDisplacementsDOList)
                {
                    part.Destroy(this.ResultSensitiveCanvas);
                }
            }
            if (ResultBeamMomentDOList != null)
            {
                foreach (var part in ResultBeamMomentDOList)
                {
                    part.Destroy(this.ResultSensitiveCanvas);
                }
            }
            if (ResultBeamShearDOList != null)
            {
                foreach (var part in ResultBeamShearDOList)
                {
                    part.Destroy(this.ResultSensitiveCanvas);
                }
            }
            if (ResultBeamAxialDOList != null)
            {
                foreach (var part in ResultBeamAxialDOList)
                {
                    part.Destroy(this.ResultSensitiveCanvas);
                }
            }
            if (ResultBeamHoopForceDOList != null)
            {
                foreach (var part in ResultBeamHoopForceDOList)
                {
                    part.Destroy(this.ResultSensitiveCanvas);
                }
            }
            if (ResultOneLegMomentDOList != null)
            {
                foreach (var part in ResultOneLegMomentDOList)
                {
                    part.Destroy(this.ResultSensitiveCanvas);
                }
            }
            if (ResultOneLegShearDOList != null)
            {
                foreach (var part in ResultOneLegShearDOList)
                {
                    part.Destroy(this.ResultSensitiveCanvas);
                }
            }
            if (ResultAxialLeftLegDOList != null)
            {
                foreach (var part in ResultAxialLeftLegDOList)
                {
                    part.Destroy(this.ResultSensitiveCanvas);
                }
            }
            if (ResultAxialRightLegDOList != null)
            {
                foreach (var part in ResultAxialRightLegDOList)
                {
                    part.Destroy(this.ResultSensitiveCanvas);
                }
            }
            if (ResultCwallMomentDOList != null)
            {
                foreach (var part in ResultCwallMomentDOList)
                {
                    part.Destroy(this.ResultSensitiveCanvas);
                }
            }
            if (ResultJointUnitShearForceDOList != null)
            {
                foreach (var part in ResultJointUnitShearForceDOList)
                {
                    part.Destroy(this.ResultSensitiveCanvas);
                }
            }
            if (ResultJointPlasticDeformationDOList != null)
            {
                foreach (var part in ResultJointPlasticDeformationDOList)
                {
                    part.Destroy(this.ResultSensitiveCanvas);
                }
            }
            // Wire, slip-restraint, cela, annular-ring and truss result objects are destroyed with
            // no canvas argument, unlike the other result families around them.
            if (ResultWireDOList != null)
            {
                foreach (var part in ResultWireDOList)
                {
                    part.Destroy();
                }
            }
            if (ResultSlipRestraintDOList != null)
            {
                foreach (var part in ResultSlipRestraintDOList)
                {
                    part.Destroy();
                }
            }
            if (ResultCelaDOList != null)
            {
                foreach (var part in ResultCelaDOList)
                {
                    part.Destroy();
                }
            }

            #region --- ANNULAR RING DESTROY ---

            if (ResultAnnularRingDOList != null)
            {
                foreach (var part in ResultAnnularRingDOList)
                {
                    part.Destroy();
                }
            }

            #endregion --- ANNULAR RING DESTROY ---

            if (ResultTrusDOList != null)
            {
                foreach (var part in ResultTrusDOList)
                {
                    part.Destroy();
                }
            }
            if (ResultSlabSummaryDOList != null)
            {
                foreach (var part in ResultSlabSummaryDOList)
                {
                    part.Destroy(this.ResultSensitiveCanvas);
                }
            }
            // Soil results are a dictionary keyed by ResultType. Only the types listed in
            // ResultTypeSoilList are visited, which is the same list Draw loops over, and a type
            // with no entry in the dictionary is skipped by the ContainsKey check.
            if (ResultSoilDOList != null)
            {
                foreach (var type in ResultTypeSoilList)
                {
                    if (ResultSoilDOList.ContainsKey(type))
                    {
                        foreach (var part in ResultSoilDOList[type])
                        {
                            // Only the soil-gradient result is also given ExtraInfoCanvas, because
                            // it is the only soil type here that is told to clean up that canvas
                            // as well.
                            if (type == ResultType.SOIL_GRADIENT)
                            {
                                part.Destroy(this.ResultSensitiveCanvas, this.ExtraInfoCanvas);
                            }
                            else
                            {
                                part.Destroy(this.ResultSensitiveCanvas);
                            }
                        }
                    }
                }
            }
            if (ResultThrustSummaryDOList != null)
            {
                foreach (var part in ResultThrustSummaryDOList)
                {
                    part.Destroy(this.ResultSensitiveCanvas);
                }
            }
            if (ResultCaverTSFMomentDOList != null)
            {
                foreach (var part in ResultCaverTSFMomentDOList)
                {
                    part.Destroy(this.ResultSensitiveCanvas);
                }
            }
            if (ResultCaverTSFShearDOList != null)
            {
                foreach (var part in ResultCaverTSFShearDOList)
                {
                    part.Destroy(this.ResultSensitiveCanvas);
                }
            }
            if (ResultCaverTSFConcreteDOList != null)
            {
                foreach (var part in ResultCaverTSFConcreteDOList)
                {
                    part.Destroy(this.ResultSensitiveCanvas);
                }
            }
            if (ResultCaverTSFRebarDOList != null)
            {
                foreach (var part in ResultCaverTSFRebarDOList)
                {
                    part.Destroy(this.ResultSensitiveCanvas);
                }
            }
            if (ResultCaverCrackWidthDOList != null)
            {
                foreach (var part in ResultCaverCrackWidthDOList)
                {
                    part.Destroy(this.ResultSensitiveCanvas);
                }
            }
            if (ResultCaverMomentCapacityDOList != null)
            {
                foreach (var part in ResultCaverMomentCapacityDOList)
                {
                    part.Destroy(this.ResultSensitiveCanvas);
                }
            }
            if (ResultCaverShearCapacityDOList != null)
            {
                foreach (var part in ResultCaverShearCapacityDOList)
                {
                    part.Destroy(this.ResultSensitiveCanvas);
                }
            }
            if (ResultSteelWorldSumDOList != null)
            {
                foreach (var part in ResultSteelWorldSumDOList)
                {
                    part.Destroy(this.ResultSensitiveCanvas);
                }
            }
            if (ResultSteelWorldRatioShearDOList != null)
            {
                foreach (var part in ResultSteelWorldRatioShearDOList)
                {
                    part.Destroy(this.ResultSensitiveCanvas);
                }
            }
            if (ResultSteelWorldRatioMomentDOList != null)
            {
                foreach (var part in ResultSteelWorldRatioMomentDOList)
                {
                    part.Destroy(this.ResultSensitiveCanvas);
                }
            }
            if (ResultSteelWorldMomentCapacityDOList != null)
            {
                foreach (var part in ResultSteelWorldMomentCapacityDOList)
                {
                    part.Destroy(this.ResultSensitiveCanvas);
                }
            }
            if (ResultSteelWorldShearCapacityDOList != null)
            {
                foreach (var part in ResultSteelWorldShearCapacityDOList)
                {
                    part.Destroy(this.ResultSensitiveCanvas);
                }
            }
            if (ResultSteelWorldSpanBucklingSumDOList != null)
            {
                foreach (var part in ResultSteelWorldSpanBucklingSumDOList)
                {
                    part.Destroy(this.ResultSensitiveCanvas);
                }
            }
            if (ResultSteelWorldSpanLateralBucklingSumDOList != null)
            {
                foreach (var part in ResultSteelWorldSpanLateralBucklingSumDOList)
                {
                    part.Destroy(this.ResultSensitiveCanvas);
                }
            }
            if (ResultSeepageIsoExcessPressuresDOList != null)
            {
                foreach (var part in ResultSeepageIsoExcessPressuresDOList)
                {
                    part.Destroy(this.ResultSensitiveCanvas);
                }
            }
            if (ResultSeepageIsoTotalPressuresDOList != null)
            {
                foreach (var part in ResultSeepageIsoTotalPressuresDOList)
                {
                    part.Destroy(this.ResultSensitiveCanvas);
                }
            }
            if (ResultSeepageContourPressuresDOList != null)
            {
                foreach (var part in ResultSeepageContourPressuresDOList)
                {
                    part.Destroy(this.ResultSensitiveCanvas);
                }
            }
            if (ResultSeepageArrowsDOList != null)
            {
                foreach (var part in ResultSeepageArrowsDOList)
                {
                    part.Destroy(this.ResultSensitiveCanvas);
                }
            }
            if (ResultSeepageMeshDOList != null)
            {
                foreach (var part in ResultSeepageMeshDOList)
                {
                    part.Destroy(this.ResultSensitiveCanvas);
                }
            }
            if (SettlementDOList != null)
            {
                foreach (var item in SettlementDOList)
                {
                    item.Destroy(this.ResultSensitiveCanvas);
                }
            }

            // The slope-stability slice forces and stresses are single drawing objects rather than
            // lists, so each is destroyed only when it has been assigned.
            if (SlopeStabilitySliceForcesDO != null)
            {
                SlopeStabilitySliceForcesDO.Destroy(this.ResultSensitiveCanvas);
            }
            if (SlopeStabilitySliceStressesDO != null)
            {
                SlopeStabilitySliceStressesDO.Destroy(this.ResultSensitiveCanvas);
            }
        }

        /// <summary>
        /// Fit design section view to viewport
        /// </summary>
        public void FitToView()
        {
            // With no stage assigned, neither the fit nor the recalculation runs.
            if (_stage != null)
            {
                var ds = _stage.Parent;
                // Bails out before any geometry change when the stage no longer belongs to its
                // design section's stage list.
                if (!ds.StageList.Contains(_stage)) return;
                // A zero actual width or height means the view has not been laid out yet. In that
                // case the fit is skipped and Recalculate runs with the previous scale and origin.
                if ((View.ActualHeight != 0) && (View.ActualWidth != 0))
                {
                    // The graphic service computes the origin and scale from the design section's
                    // X and Z extents, the view size and the fixed margins. The DrawZoom1_1 flag
                    // is passed through so the service can produce a 1:1 scale.
                    GeometryInfo info = ServiceLocator.GraphicService.FitToView(
                      ds.XMin.Value.Value,
                      ds.XMax.Value.Value,
                      ds.ZMin.Value.Value,
                      ds.ZMax.Value.Value,
                      View.ActualWidth,
                      View.ActualHeight,
                      FIT_TO_VIEW_MARGIN_X,
                      FIT_TO_VIEW_MARGIN_Y,
                      _graphicOptions.DrawZoom1_1);

                    // Only the two origin fields (PO*) and the two scale fields (PU*) are copied.
                    // Every other field of _geometryInfo keeps its current value.
                    _geometryInfo.POXS = info.POXS;
                    _geometryInfo.POZS = info.POZS;
                    _geometryInfo.PUXS = info.PUXS;
                    _geometryInfo.PUZS = info.PUZS;
                }
                Recalculate();
            }
        }

        /// <summary>
        /// Applies or removes the equal-scale (1:1) zoom. When DrawZoom1_1 is on, both axes get the
        /// same scale magnitude and the view is fully rebuilt through InitView. When it is off,
        /// FitToView restores the independent fitted scales.
        /// </summary>
        public void ShowZoom1_1()
        {
            if (_graphicOptions.DrawZoom1_1)
            {
                var ds = _stage.Parent;
                double pu_x_s = _geometryInfo.PUXS;
                double pu_z_s = _geometryInfo.PUZS;

                double u_s = 0;
                // Chooses the scale with the smaller magnitude so the drawing still fits on both
                // axes. The comparison uses Math.Abs only on the Z value, since the X scale is
                // expected to be positive.
                if (pu_x_s < Math.Abs(pu_z_s))
                {
                    u_s = pu_x_s;
                }
                else
                {
                    u_s = pu_z_s;
                }
                // X always gets the positive magnitude and Z always gets the negative one, which
                // keeps Z pointing the other way on screen. For example, PUXS 2 and PUZS -3 give
                // u_s 2 and a result of 2 and -2. PUXS 4 and PUZS -3 give u_s -3 and a result of 3
                // and -3.
                _geometryInfo.PUXS = u_s > 0 ? u_s : -u_s;
                _geometryInfo.PUZS = u_s < 0 ? u_s : -u_s;
                // The origin fields POXS and POZS are left as they were, so the equal scale is
                // applied around the current origin.
                InitView();
            }
            else
            {
                FitToView();
            }
        }

        /// <summary>
        /// Rebuilds the whole stage drawing: destroy everything, optionally create the
        /// design-section figure, draw, then recalculate. Passing writingReport true lets a stage
        /// that is not the current one be drawn, for example when rendering a report.
        /// </summary>
        public void InitView(bool writingReport = false)
        {

            // No drawing happens while a project is loading. The call is only logged and then
            // ignored.
            if (IsLoadingProject)
            {
                logger.Info("--->InitView<--- IsLoadingProject = " + IsLoadingProject.ToString());
                return;
            }

            // Outside report writing, only the view of the application's current stage is rebuilt.
            // A view whose Stage is still null passes this check and is bound to the current stage
            // below.
            if (writingReport == false && Stage != null && Stage != ServiceLocator.ApplicationService.CurrentStage)
            {
                return;
            }

            logger.Info("--->InitView<--- for stage <" + Stage?.Name + ">");

            // Destroying first ensures the Draw calls below start from empty canvases and cleared
            // drawing-object lists, so nothing is drawn twice.
            DestroyFigures();

            if (_graphicOptions.DrawDesignSection)
            {
                // Binds an unassigned view to the current stage before the design section is read
                // from _stage.Parent.
                if (Stage == null)
                {
                    Stage = ServiceLocator.ApplicationService.CurrentStage;
                }
                CreateDesignSectionFigure(_stage.Parent);
            }

            Draw();

            Recalculate();

            // The error text shown here is collected during Draw and Recalculate. After it is
            // displayed, the field is reset and the three SteelWorld result toggles (ratio moment,
            // ratio shear, capacity) are switched off.
            if (MessageError != string.Empty)
            {
                MessageBox.Show(MessageError, "SteelWorld", MessageBoxButton.OK, MessageBoxImage.Error);
                _messageError = string.Empty;
                ServiceLocator.ApplicationService.ShowResultRatioMoment = false;
                ServiceLocator.ApplicationService.ShowResultRatioShear = false;
                ServiceLocator.ApplicationService.ShowResultSteelworldCapacity = false;
            }

            // A printable version keeps only the drawing itself. Edit handles and overlaid info
            // added by Draw are removed after everything else has been built.
            if (_graphicOptions.IsStageAPrintableVersion)
            {
                this._view.EditCanvas.Children.RemoveRange(0, this._view.EditCanvas.Children.Count);
                this._view.OverlayedInfoCanvas.Children.RemoveRange(0, this._view.OverlayedInfoCanvas.Children.Count);
            }
        }

        /// <summary>
        /// Invalidate the drawing
        /// </summary>
        private void Draw()
        {
            // Creates the drawing objects for every layer of the current stage from the model
            // services. It does not clear anything itself, so it relies on DestroyFigures having
            // run first, as InitView arranges.
            logger.Debug("--->Draw<---");
            // Without a loaded project there is nothing to draw, and every canvas stays as
            // DestroyFigures left it.
            if (ServiceLocator.MainModelService.GetProject() == null)
                return;

            DrawSoilLayer();
            DrawWater(_stage.Water);
            DrawSurcharges(_stage.Surcharges);

            DrawTopLine(_stage.TopLine);

            DrawZcut();

            DrawMeasure();
            DrawLeader();
            DrawDred();

            // Each wall element draw call receives the full set of elements for the stage together
            // with the subset active in that stage.
            DrawWallElement(ServiceLocator.WallElementService.GetAllWallElementsByStage(_stage), ServiceLocator.ActivationService.GetActiveWallElementsByStage(_stage));
            DrawCombinedWallElement(ServiceLocator.CombinedWallElementService.GetAllCombinedWallElementsByStage(_stage), ServiceLocator.ActivationService.GetActiveCombinedWallElementsByStage(_stage));

            DrawWall(ServiceLocator.MainModelService.GetAllWallsByStage(_stage));
            DrawAxisymm(_stage.Parent);
            DrawReinforcements();

            DrawTieBacks(ServiceLocator.TieBackService.GetAllTiebacksByStage(_stage));
            DrawGeogrids(ServiceLocator.GeogridService.GetAllGeogridsByStage(_stage));
            DrawGeopiles(ServiceLocator.GeopileService.GetAllGeopilesByStage(_stage));
            DrawStruts(ServiceLocator.StrutService.GetAllStrutsByStage(_stage));
            DrawSlabs(ServiceLocator.SlabService.GetAllSlabsByStage(_stage));
            DrawRakers(ServiceLocator.RakerService.GetAllRakersByStage(_stage));
            DrawSprings(ServiceLocator.SpringService.GetAllSpringsByStage(_stage));
            DrawAnnularRings(ServiceLocator.AnnularRingService.GetAllAnnularRingsByStage(_stage));
            DrawFixedSupports(ServiceLocator.FixedSupportService.GetAllFixedSupportsByStage(_stage));
            DrawSlipRestraints(ServiceLocator.SlipRestraintService.GetAllSlipRestraintsByStage(_stage));

            // Surface surcharges belong to the design section rather than the stage. An empty list
            // is used when the stage or its parent is null.
            DrawSurfaceSurcharges(_stage?.Parent?.SurfaceSurchargeList ?? new List<SurfaceSurcharge>());
            DrawWallSurcharges(ServiceLocator.WallSurchargeService.GetAllWallSurchargesByStage(_stage));
            DrawWallLineLoads(ServiceLocator.WallLineLoadService.GetAllWallLineLoadsByStage(_stage));

            DrawBoundaryConditions();
            DrawSlopeStabilityConditions();

            //              Draw SlopeStability Results
            if (ServiceLocator.SlopeStabilityService.AreValidResultsPresent(Stage, _currentDesignAssumption ?? ServiceLocator.ApplicationService.CurrentDesignAssumption))
            {
                DrawResultsSlopeStability();
                DrawResultsSlopeStabilityCriticalSurfaceSlices();
                DrawResultsSlopeStabilityCriticalSurfaces();
                DrawResultsSlopeStabilityFoSContour();
                DrawResultSlopeStabilityFoSContourLegend();
                DrawResultSlopeStabilitySliceForces();
            }

            //              Draw WallSel Results
            if (ServiceLocator.AnalysisService.ArePresentResultsInProject())
            {
                DrawResultDisplacements();
                DrawResultBeamMoment();
                DrawResultBeamShear();
                DrawResultBeamHoopForce();
                DrawResultBeamAxial();
                DrawResultSlabShear();
                DrawResultSlabMoment();

                DrawResultOneLegMoment();
                DrawResultOneLegShear();
                DrawResultAxialLeftLeg();
                DrawResultAxialRightLeg();
                DrawResultCwallMoment();

                DrawResultJointUnitShearForce();
                DrawResultJointPlasticDeformation();
                DrawResultWire();

                // One soil result drawing is built for each type in ResultTypeSoilList, which
                // fills the per-type entries that DestroyResults walks.
                foreach (ResultType currentType in ResultTypeSoilList)
                {
                    DrawResultSoil(currentType);
                }
                DrawResultThrustSummary();
                DrawResultTSFMoment();
                DrawResultTSFShear();
                DrawResultCrackWidth();
                DrawResultTSFConcrete();
                DrawResultTSFRebar();
                DrawResultRatioMoment();
                DrawResultRatioShear();
                DrawResultSpanBucklingRatio();
                DrawResultSpanLateralBucklingRatio();

                DrawResultSettlement();
            }

            // Seepage result layers depend on the filtration service's results, checked separately
            // from the wall analysis results above.
            if (ServiceLocator.FiltrationService.ArePresentResultsInProject())
            {
                DrawResultSeepageIsoExcessPressures();
                DrawResultSeepageIsoTotalPressures();
                DrawResultSeepageContourPressures();
                DrawResultSeepageArrows();
                DrawResultSeepageMesh();
            }

            // These analysis stratigraphy, top-line, soil-table, seismic and extra-info layers are
            // drawn whether or not any results exist.
            DrawAnalysisStratigraphy();
            DrawAnalysisTopLineForKa();
            DrawAnalysisTopLineForKp();
            DrawSoilSummaryTable();

            DrawSeismicWallElement();
            DrawSeismicWater();

            DrawExtraInfo();
        }

        /// <summary>
        /// Destroy drawing
        /// </summary>
        public void DestroyWaterFigure()
        {
            this.WaterCanvas.Children.RemoveRange(0, this.WaterCanvas.Children.Count);
            if (WaterLinePartDOList != null)
            {
                foreach (WaterLinePartDO part in WaterLinePartDOList)
                {
                    // Water line parts also clean up their items on ExtraInfoCanvas, which the
                    // linings, well points, flux viewports and inspectors are not given.
                    part.Destroy(this.WaterSensitiveCanvas, this.EditCanvas, this.ExtraInfoCanvas);
                }
                WaterLinePartDOList.Clear();
            }
            if (WaterLiningDOList != null)
            {
                foreach (WaterLiningDO part in WaterLiningDOList)
                {
                    part.Destroy(this.WaterSensitiveCanvas, this.EditCanvas);
                }
                WaterLiningDOList.Clear();
            }
            if (WaterTableDOList != null)
            {
                foreach (WaterTableDO part in WaterTableDOList)
                {
                    // Water tables are dispatched by runtime type because the seepage and
                    // pressures variants take different canvas sets. An entry of any other
                    // WaterTableDO type is not destroyed but is still removed by the Clear call
                    // below.
                    if (part is WaterTableSeepageDO)
                    {
                        ((WaterTableSeepageDO)part).Destroy(this.WaterSensitiveCanvas, this.EditCanvas, this.ExtraInfoCanvas);
                    }
                    else if (part is WaterTablePressuresDO)
                    {
                        ((WaterTablePressuresDO)part).Destroy(this.WaterSensitiveCanvas, this.EditCanvas);
                    }
                }
                WaterTableDOList.Clear();
            }
            if (WellPointDOList != null)
            {
                foreach (WellPointDO part in WellPointDOList)
                {
                    part.Destroy(this.WaterSensitiveCanvas, this.EditCanvas);
                }
                WellPointDOList.Clear();
            }
            if (FluxViewPortDOList != null)
            {
                foreach (FluxViewPortDO part in FluxViewPortDOList)
                {
                    part.Destroy(this.WaterSensitiveCanvas, this.EditCanvas);
                }
                FluxViewPortDOList.Clear();
            }
            if (PressureInspectorDOList != null)
            {
                foreach (PressureInspectorDO part in PressureInspectorDOList)
                {
                    part.Destroy(this.WaterSensitiveCanvas, this.EditCanvas);
                }
                PressureInspectorDOList.Clear();
            }

            if (PipingInspectorDOList != null)
            {
                foreach (PipingInspectorDO part in PipingInspectorDOList)
                {
                    part.Destroy(this.WaterSensitiveCanvas, this.EditCanvas);
                }
                PipingInspectorDOList.Clear();
            }

            // The custom water line is a single optional object; it is destroyed when present, and
            // this method does not set the field to null afterwards.
            if (WaterCustomLineDO != null)
            {
                WaterCustomLineDO.Destroy(this.WaterSensitiveCanvas, this.EditCanvas, this.ExtraInfoCanvas);
            }
        }

        /// <summary>
        /// Clears SurchargesCanvas and destroys each surcharge part across its sensitive, edit and
        /// extra-info canvases, then empties the list.
        /// </summary>
        public void DestroySurchargesFigure()
        {
            this.SurchargesCanvas.Children.RemoveRange(0, this.SurchargesCanvas.Children.Count);
            if (SurchargesPartDOList != null)
            {
                foreach (SurchargesPartDO part in SurchargesPartDOList)
                {
                    part.Destroy(this.SurchargesSensitiveCanvas, this.EditCanvas, this.ExtraInfoCanvas);
                }
                SurchargesPartDOList.Clear();
            }
        }

        /// <summary>
        /// Clears TopLineCanvas and destroys each top-line part across its sensitive, edit and
        /// extra-info canvases, then empties the list.
        /// </summary>
        public void DestroyTopLineFigure()
        {
            this.TopLineCanvas.Children.RemoveRange(0, this.TopLineCanvas.Children.Count);
            if (TopLinePartDOList != null)
            {
                foreach (TopLinePartDO part in TopLinePartDOList)
                {
                    part.Destroy(this.TopLineSensitiveCanvas, this.EditCanvas, this.ExtraInfoCanvas);
                }
                TopLinePartDOList.Clear();
            }
        }

        /// <summary>
        /// Soil layer objects are given only ExtraInfoCanvas to clean up; their main visuals go
        /// when SoilLayerCanvas is emptied just before.
        /// </summary>
        public void DestroySoilLayerFigure()
        {
            this.SoilLayerCanvas.Children.RemoveRange(0, this.SoilLayerCanvas.Children.Count);
            if (SoilLayerDOList != null)
            {
                foreach (SoilLayerDO part in SoilLayerDOList)
                {
                    part.Destroy(this.ExtraInfoCanvas);
                }
                SoilLayerDOList.Clear();
            }
        }

        /// <summary>
        /// The active (Ka) and passive (Kp) top-line lists share one canvas, which is emptied once
        /// before both lists are destroyed and cleared.
        /// </summary>
        public void DestroyAnalysisTopLineFigure()
        {
            this.AnalysisTopLineCanvas.Children.RemoveRange(0, this.AnalysisTopLineCanvas.Children.Count);
            if (AnalysisTopLinePartForKaDOList != null)
            {
                foreach (AnalysisTopLinePartDO part in AnalysisTopLinePartForKaDOList)
                {
                    part.Destroy(this.AnalysisTopLineSensitiveCanvas, this.ExtraInfoCanvas);
                }
                AnalysisTopLinePartForKaDOList.Clear();
            }
            if (AnalysisTopLinePartForKpDOList != null)
            {
                foreach (AnalysisTopLinePartDO part in AnalysisTopLinePartForKpDOList)
                {
                    part.Destroy(this.AnalysisTopLineSensitiveCanvas, this.ExtraInfoCanvas);
                }
                AnalysisTopLinePartForKpDOList.Clear();
            }
        }

        /// <summary>
        /// Empties the edit and overlay canvases wholesale, whatever drawing objects put there.
        /// </summary>
        public void DestroyEditAndOverlayedInfoCanvas()
        {
            this.EditCanvas.Children.RemoveRange(0, this.EditCanvas.Children.Count);
            this.OverlayedInfoCanvas.Children.RemoveRange(0, this.OverlayedInfoCanvas.Children.Count);
        }

        /// <summary>
        /// Empties ExtraInfoCanvas wholesale. DestroyFigures calls this after every figure has had
        /// its own Destroy call, so leftover labels are removed too.
        /// </summary>
        public void DestroyExtraInfoCanvas()
        {
            this.ExtraInfoCanvas.Children.RemoveRange(0, this.ExtraInfoCanvas.Children.Count);
        }

        /// <summary>
        /// Clears every layer of the stage drawing, including results, before a rebuild. The
        /// wholesale clears of the extra-info, draw, edit and overlay canvases come last, after
        /// each drawing object has had a chance to remove its own items from them.
        /// </summary>
        public void DestroyFigures()
        {
            // The design-section canvas is emptied before the figure's own Destroy runs.
            this.DesignSectionCanvas.Children.RemoveRange(0, this.DesignSectionCanvas.Children.Count);

            if (DesignSectionFigure != null)
            {
                DesignSectionFigure.Destroy();
            }

            DestroySoilLayerFigure();
            DestroyWaterFigure();
            DestroySurchargesFigure();
            DestroyTopLineFigure();
            DestroyZCutFigures();
            DestroyMeasureFigures();
            DestroyLeaderFigures();
            DestroyDredFigures();
            DestroyWallFigure();
            DestroyAxisymmFigure();
            DestroyWallElementFigure();
            DestroyCombinedWallElementFigure();
            DestroyReinforcementFigure();

            DestroyTieBackFigure();
            DestroyGeogridFigure();
            DestroyGeopileFigure();
            DestroyStrutFigure();
            DestroySlabFigure();
            DestroyRakerFigure();
            DestroySpringFigure();
            DestroyAnnularRingFigure();
            DestroyFixedSupportFigure();
            DestroySlipRestraintFigure();
            DestroySurfaceSurchargeFigure();
            DestroyWallSurchargeFigure();
            DestroyWallLineLoadFigure();
            DestroyFooting3DFigure();
            DestroyBuilding3DFigure();
            DestroyBoundaryConditions();
            DestroySlopeStabilityConditions();
            DestroySlopeStabilitySlicesFigure();
            DestroySlopeStabilityCriticalSurfaceSlicesFigure();
            DestroySlopeStabilityCriticalSurfacesFigure();
            DestroySlopeStabilityFoSContourFigure();
            DestroySlopeStabilityFoSContourLegendFigure();

            DestroySoilTableSummaryFigure();

            // Result graphics are removed here as part of the full teardown, through the same
            // routine InvalidateResults uses.
            DestroyResults();

            // Analysis stratigraphy is handled inline: its canvas is emptied and each part is
            // detached from the sensitive canvas.
            this.AnalysisStratigraphyCanvas.Children.RemoveRange(0, this.AnalysisStratigraphyCanvas.Children.Count);
            if (AnalysisStratigraphyDOList != null)
            {
                foreach (AnalysisStratigraphyDO part in AnalysisStratigraphyDOList)
                {
                    part.Destroy(this.AnalysisStratigraphySensitiveCanvas);
                }
            }
            DestroyAnalysisTopLineFigure();
            DestroySeismicWallElementFigure();
            DestroySeismicWaterFigure();

            DestroyExtraInfoCanvas();
            DestroyDrawCanvas();
            DestroyEditAndOverlayedInfoCanvas();
        }

        /// <summary>
        /// Destroy drawing SeismicWater
        /// </summary>
        private void DestroySeismicWaterFigure()
        {
            this.SeismicWaterCanvas.Children.RemoveRange(0, this.SeismicWaterCanvas.Children.Count);
            if (SeismicWaterFigureList != null)
            {
                foreach (SeismicWaterFigure part in SeismicWaterFigureList)
                {
                    part.Destroy(this.SeismicWaterSensitiveCanvas);
                }
                SeismicWaterFigureList.Clear();
            }
        }

        /// <summary>
        /// Destroy drawing SeismicWallElement
        /// </summary>
        private void DestroySeismicWallElementFigure()
        {
            this.SeismicWallElementCanvas.Children.RemoveRange(0, this.SeismicWallElementCanvas.Children.Count);
            if (SeismicWallElementFigureList != null)
            {
                foreach (SeismicWallElementFigure part in SeismicWallElementFigureList)
                {
                    part.Destroy(this.SeismicWallElementSensitiveCanvas);
                }
                SeismicWallElementFigureList.Clear();
            }
        }

        /// <summary>
        /// Empties ZcutCanvas, has each Zcut object clean up its sensitive and extra-info canvases,
        /// and clears the list.
        /// </summary>
        private void DestroyZCutFigures()
        {
            this.ZcutCanvas.Children.RemoveRange(0, this.ZcutCanvas.Children.Count);
            if (ZcutDOList != null)
            {
                foreach (ZcutDO part in ZcutDOList)
                {
                    part.Destroy(this.ZcutSensitiveCanvas, this.ExtraInfoCanvas);
                }
                ZcutDOList.Clear();
            }
        }

        /// <summary>
        /// Empties MeasureCanvas, has each measuring object clean up its sensitive and extra-info
        /// canvases, and clears the list so DrawMeasure starts fresh.
        /// </summary>
        private void DestroyMeasureFigures()
        {
            this.MeasureCanvas.Children.RemoveRange(0, this.MeasureCanvas.Children.Count);
            if (MeasureDOList != null)
            {
                foreach (MeasuringDO part in MeasureDOList)
                {
                    part.Destroy(this.MeasureSensitiveCanvas, this.ExtraInfoCanvas);
                }
                MeasureDOList.Clear();
            }
        }


    }
}
