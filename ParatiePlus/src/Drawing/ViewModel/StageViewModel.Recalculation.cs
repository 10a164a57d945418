/*
 * Builds and refreshes the drawing figures for one stage of a design section. The Draw methods
 * build new figure lists from the section's walls, its seismic options and the graphic options,
 * and each assignment replaces the list that was there before. The Recalculate methods walk
 * figures that already exist and call Recalculate on each one, skipping lists that are null.
 * Recalculate is the full refresh: it leaves early for stages outside the selected section, then
 * runs through ground, support, slope stability, result and seismic figures, and draws grid, snap
 * and extra info last. The UpdateAfter methods pair destroy, draw and recalculate calls for one
 * kind of edit, and every recalculation there runs on the figures its draw step has just made.
 */
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using System;
using System.Collections.Generic;
using ParatiePlusModel.Model.ModelObject;
using log4net;
using ParatiePlus.Drawing.Figure;
using ParatieAnalysis.Result;

namespace ParatiePlus.Drawing.ViewModel
{
    public partial class StageViewModel : MvvmlightCompatViewModel
    {
        /// <summary>
        /// Builds the Ka analysis top line figures for this stage, one for each enabled wall of the
        /// stage's design section. _stage.Parent is read with no null check, so the stage must
        /// belong to a section before this runs. The result sits only in
        /// AnalysisTopLinePartForKaDOList, and later recalculation works on that list.
        /// </summary>
        public void DrawAnalysisTopLineForKa()
        {
            // The list is replaced with a new empty one on every call. With the option off it
            // stays empty instead of keeping the old figures.
            AnalysisTopLinePartForKaDOList = new List<AnalysisTopLinePartDO>();
            // The option is compared with true, so any other value leaves the fresh list empty and
            // the method ends without creating figures.
            if (_graphicOptions.DrawAnalysisTopLine_Ka == true)
            {
                if (_graphicOptions.DrawAnalysisTopLine_Ka == true)
                {
                    // A wall that is null or disabled gets no figure, so the list ends with zero,
                    // one or two entries. For example, with the left wall disabled and the right
                    // wall enabled, it holds one figure, built for the right wall.
                    if (_stage.Parent.WallLeft != null && _stage.Parent.WallLeft.IsEnabled == true)
                    {
                        // One figure is made per enabled wall, left first, then right. The first
                        // flag is true for the Ka line and false for the Kp line built below.
                        AnalysisTopLinePartDO analysisTopLinePartDO = new AnalysisTopLinePartDO(_geometryInfo, AnalysisTopLineCanvas, AnalysisTopLineSensitiveCanvas,
                                                                                             EditCanvas, OverlayedInfoCanvas, ExtraInfoCanvas, _stage.Parent.WallLeft, true, true);
                        AnalysisTopLinePartForKaDOList.Add(analysisTopLinePartDO);
                    }

                    // The right wall is checked on its own, so it gets a figure whether or not the
                    // left wall did. When both qualify, the left wall's figure is at index 0 and
                    // the right wall's at index 1.
                    if (_stage.Parent.WallRight != null && _stage.Parent.WallRight.IsEnabled == true)
                    {
                        // The arguments match the left-wall call except for the wall passed in.
                        // Both figures share the same analysis top line canvases, edit canvas and
                        // info canvases.
                        AnalysisTopLinePartDO analysisTopLinePartDO = new AnalysisTopLinePartDO(_geometryInfo, AnalysisTopLineCanvas, AnalysisTopLineSensitiveCanvas,
                                                                                             EditCanvas, OverlayedInfoCanvas, ExtraInfoCanvas, _stage.Parent.WallRight, true, true);
                        AnalysisTopLinePartForKaDOList.Add(analysisTopLinePartDO);
                    }
                }
                else
                {
                    if (AnalysisTopLinePartForKaDOList != null)
                    {
                        AnalysisTopLinePartForKaDOList.Clear();
                        AnalysisTopLinePartForKaDOList = null;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the Kp analysis top line figures for this stage in the same way as the Ka method,
        /// but controlled by the DrawAnalysisTopLine_Kp option and stored in
        /// AnalysisTopLinePartForKpDOList. The two lists are independent, so either option can be
        /// on while the other is off.
        /// </summary>
        public void DrawAnalysisTopLineForKp()
        {
            // The list is replaced with a new empty one on every call. With the option off it
            // stays empty instead of keeping the old figures.
            AnalysisTopLinePartForKpDOList = new List<AnalysisTopLinePartDO>();
            // Any option value other than true leaves the Kp list empty, even when the Ka list was
            // filled by the other method.
            if (_graphicOptions.DrawAnalysisTopLine_Kp == true)
            {
                if (_graphicOptions.DrawAnalysisTopLine_Kp == true)
                {
                    // As for Ka, a null or disabled left wall is skipped, and the list keeps only
                    // the figures for walls that pass.
                    if (_stage.Parent.WallLeft != null && _stage.Parent.WallLeft.IsEnabled == true)
                    {
                        // Same as the Ka figures, except the first flag is false, which marks the
                        // Kp line.
                        AnalysisTopLinePartDO analysisTopLinePartDO = new AnalysisTopLinePartDO(_geometryInfo, AnalysisTopLineCanvas, AnalysisTopLineSensitiveCanvas,
                                                                                             EditCanvas, OverlayedInfoCanvas, ExtraInfoCanvas, _stage.Parent.WallLeft, false, true);
                        AnalysisTopLinePartForKpDOList.Add(analysisTopLinePartDO);
                    }

                    // The right wall is tested independently, so a section with both walls enabled
                    // yields two Kp figures, left first.
                    if (_stage.Parent.WallRight != null && _stage.Parent.WallRight.IsEnabled == true)
                    {
                        AnalysisTopLinePartDO analysisTopLinePartDO = new AnalysisTopLinePartDO(_geometryInfo, AnalysisTopLineCanvas, AnalysisTopLineSensitiveCanvas,
                                                                                             EditCanvas, OverlayedInfoCanvas, ExtraInfoCanvas, _stage.Parent.WallRight, false, true);
                        AnalysisTopLinePartForKpDOList.Add(analysisTopLinePartDO);
                    }
                }
                else
                {
                    if (AnalysisTopLinePartForKpDOList != null)
                    {
                        AnalysisTopLinePartForKpDOList.Clear();
                        AnalysisTopLinePartForKpDOList = null;
                    }
                }
            }
        }

        /// <summary>
        /// Builds up to two seismic wall element figures for this stage, one per side. Each figure
        /// is given the wall and the stage, and it is drawn on the seismic wall element canvases.
        /// The first line reads _stage.Parent.SeismicOptions without checking _stage or Parent, so
        /// both must be set when this runs.
        /// </summary>
        public void DrawSeismicWallElement()
        {
            // The stage counts as selected when it is the earthquake stage chosen for either side.
            // This lets it show seismic wall elements even when it is not the last stage.
            bool isThereStageIdSelected = _stage.Parent.SeismicOptions != null && (_stage.Parent.SeismicOptions.LeftEarthquakeStageId == _stage.Id || _stage.Parent.SeismicOptions.RightEarthquakeStageId == _stage.Id);

            // The list is replaced with a new empty one on every call, so a stage that fails the
            // checks ends with an empty list rather than null.
            SeismicWallElementFigureList = new List<SeismicWallElementFigure>();
            // There are two ways in: seismic loads apply to this stage, or this stage is a chosen
            // earthquake stage. Either one is enough.
            if ((_stage != null && _stage.Parent != null && _stage.Parent.SeismicOptions != null && _stage.Parent.SeismicOptions.ApplySeismicLoads(_stage)) || isThereStageIdSelected)
            {
                // List.IndexOf returns -1 when the stage is not in its parent's stage list.
                // Example: with three stages, the one at index 2 passes the last-stage test below,
                // while the ones at 0 and 1 pass only if they are a chosen earthquake stage.
                int indexStage = _stage.Parent.StageList.IndexOf(_stage);
                // Outside a chosen earthquake stage, figures are drawn only on the last stage in
                // the list. A stage not found in the list (index -1) gets none.
                if ((indexStage != -1 && indexStage == _stage.Parent.StageList.Count - 1) || isThereStageIdSelected)
                {
                    // A side also needs an enabled wall and at least one wall element for that
                    // wall in this section. Otherwise no figure is added for it.
                    if (_stage.Parent.WallLeft != null && _stage.Parent.WallLeft.IsEnabled == true && ServiceLocator.WallElementService.ArePresentWallElementByWallIdAndDSId(_stage.Parent, _stage.Parent.WallLeft.Id))
                    {
                        // The left-side figure is added before the right-side one, so when both
                        // sides qualify, index 0 of SeismicWallElementFigureList is the left wall.
                        SeismicWallElementFigure seismicWallElementFigure = new SeismicWallElementFigure(_geometryInfo,
                                                                                                    SeismicWallElementCanvas, SeismicWallElementSensitiveCanvas,
                                                                                                    ExtraInfoCanvas, _stage.Parent.WallLeft, _stage);
                        SeismicWallElementFigureList.Add(seismicWallElementFigure);
                    }
                }

                // The right side repeats the stage test and then checks its own wall and its own
                // wall elements. A side with no wall elements gets no figure even when the other
                // side has one.
                if ((indexStage != -1 && indexStage == _stage.Parent.StageList.Count - 1) || isThereStageIdSelected)
                {
                    if (_stage.Parent.WallRight != null && _stage.Parent.WallRight.IsEnabled == true && ServiceLocator.WallElementService.ArePresentWallElementByWallIdAndDSId(_stage.Parent, _stage.Parent.WallRight.Id))
                    {
                        SeismicWallElementFigure seismicWallElementFigure = new SeismicWallElementFigure(_geometryInfo,
                                                                                                    SeismicWallElementCanvas, SeismicWallElementSensitiveCanvas,
                                                                                                    ExtraInfoCanvas, _stage.Parent.WallRight, _stage);
                        SeismicWallElementFigureList.Add(seismicWallElementFigure);
                    }
                }
            }
        }

        /// <summary>
        /// Builds up to two seismic water figures for this stage, one for each enabled wall, drawn
        /// on the seismic water canvases. _stage is used without a null check, although its Parent
        /// and SeismicOptions are checked.
        /// </summary>
        public void DrawSeismicWater()
        {
            // The list is replaced with a new empty one on every call, so a stage that fails the
            // checks ends with an empty list rather than null.
            SeismicWaterFigureList = new List<SeismicWaterFigure>();
            // Seismic loads must apply to this stage, as decided by
            // SeismicOptions.ApplySeismicLoads. Being a selected earthquake stage is not enough
            // here, unlike DrawSeismicWallElement.
            if (_stage.Parent != null && _stage.Parent.SeismicOptions != null && _stage.Parent.SeismicOptions.ApplySeismicLoads(_stage))
            {
                int indexStage = _stage.Parent.StageList.IndexOf(_stage);
                // Unlike the seismic wall elements, seismic water has no earthquake-stage
                // exception. Only the last stage in the list draws it, and only when seismic loads
                // apply to that stage.
                if (indexStage != -1 && indexStage == _stage.Parent.StageList.Count - 1)
                {
                    // Unlike the seismic wall elements, no wall element lookup is made: an enabled
                    // wall on the last stage is enough for a figure.
                    if (_stage.Parent.WallLeft != null && _stage.Parent.WallLeft.IsEnabled == true)
                    {
                        SeismicWaterFigure seismicWaterFigure = new SeismicWaterFigure(_geometryInfo,
                                                                                                    SeismicWaterCanvas, SeismicWaterSensitiveCanvas,
                                                                                                    ExtraInfoCanvas, _stage.Parent.WallLeft, _stage);
                        SeismicWaterFigureList.Add(seismicWaterFigure);
                    }

                    // The right wall gets its own figure after the left one, so the list holds
                    // zero, one or two figures in left-then-right order.
                    if (_stage.Parent.WallRight != null && _stage.Parent.WallRight.IsEnabled == true)
                    {
                        SeismicWaterFigure seismicWaterFigure = new SeismicWaterFigure(_geometryInfo,
                                                                                                    SeismicWaterCanvas, SeismicWaterSensitiveCanvas,
                                                                                                    ExtraInfoCanvas, _stage.Parent.WallRight, _stage);
                        SeismicWaterFigureList.Add(seismicWaterFigure);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a single soil summary table for the stage and assigns it to SoilTableSummaryDO,
        /// which Recalculate later refreshes when it is not null.
        /// </summary>
        public void DrawSoilSummaryTable()
        {

            // When the option is off, no new table is built and any table already assigned stays
            // in place.
            if (_graphicOptions.DrawSoilSummaryTable == true)
            {
                // The table is placed on the result canvases and their sensitive canvas, together
                // with the edit, overlay and extra info canvases. It is built from the Stage
                // property.
                SoilTableSummaryDO soilTableSummaryDO = new SoilTableSummaryDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas,
                                                                EditCanvas, OverlayedInfoCanvas, ExtraInfoCanvas, Stage);
                this.SoilTableSummaryDO = soilTableSummaryDO;
            }
        }

        /// <summary>
        /// Brings every water-related figure in line with the current stage water. Each list may be
        /// null, and a null list is skipped.
        /// </summary>
        public void RecalculateWaterLine()
        {
            // Only null lists are skipped. An empty list just runs no iterations. The lists are
            // visited in a fixed order: water line parts, linings, tables, well points, flux view
            // ports, pressure inspectors, then piping inspectors.
            if (WaterLinePartDOList != null)
            {
                foreach (WaterLinePartDO waterLinePartDO in WaterLinePartDOList)
                {
                    waterLinePartDO.Recalculate();
                }
            }

            if (WaterLiningDOList != null)
            {
                foreach (WaterLiningDO waterLiningDO in WaterLiningDOList)
                {
                    waterLiningDO.Recalculate();
                }
            }

            if (WaterTableDOList != null)
            {
                foreach (WaterTableDO waterTableDO in WaterTableDOList)
                {
                    waterTableDO.Recalculate();
                }
            }

            // Well points, flux view ports and the two inspector lists are refreshed after the
            // water line, lining and table figures.
            if (WellPointDOList != null)
            {
                foreach (WellPointDO wellPointDO in WellPointDOList)
                {
                    wellPointDO.Recalculate();
                }
            }

            if (FluxViewPortDOList != null)
            {
                foreach (FluxViewPortDO fluxViewPortDO in FluxViewPortDOList)
                {
                    fluxViewPortDO.Recalculate();
                }
            }

            // The pressure inspector figures are recalculated before the piping inspector figures.
            // Each list has its own null check, so either can be missing without affecting the
            // other.
            if (PressureInspectorDOList != null)
            {
                foreach (PressureInspectorDO pressureInspectorDO in PressureInspectorDOList)
                {
                    pressureInspectorDO.Recalculate();
                }
            }

            if (PipingInspectorDOList != null)
            {
                foreach (PipingInspectorDO pipingInspectorDO in PipingInspectorDOList)
                {
                    pipingInspectorDO.Recalculate();
                }
            }


            // The custom water line is a single figure, not a list, and may be null.
            if (WaterCustomLineDO != null)
            {
                WaterCustomLineDO.Recalculate();
            }
        }

        /// <summary>
        /// Does nothing when no surcharge figures exist.
        /// </summary>
        public void RecalculateSurcharges()
        {
            // An empty or null surcharge list leaves the method without work. Each surcharge part
            // is recalculated on its own, in list order.
            if (SurchargesPartDOList != null)
            {
                foreach (SurchargesPartDO surchargesPartDO in SurchargesPartDOList)
                {
                    surchargesPartDO.Recalculate();
                }
            }
        }

        /// <summary>
        /// Does nothing when no top line figures exist.
        /// </summary>
        public void RecalculateTopLine()
        {
            // Each top line part is recalculated in list order. UpdateAfterTopLineModification
            // calls this right after drawing the new top line.
            if (TopLinePartDOList != null)
            {
                foreach (TopLinePartDO topLinePartDO in TopLinePartDOList)
                {
                    topLinePartDO.Recalculate();
                }
            }
        }

        /// <summary>
        /// Does nothing when no soil layer figures exist.
        /// </summary>
        public void RecalculateSoilLayer()
        {
            // Soil layer figures are refreshed in list order. Recalculate runs this before the
            // water, surcharge and top line refreshes.
            if (SoilLayerDOList != null)
            {
                foreach (SoilLayerDO soilLayerDO in SoilLayerDOList)
                {
                    soilLayerDO.Recalculate();
                }
            }
        }

        /// <summary>
        /// Refreshes the geometry of every figure on this stage. Figures are recalculated in place,
        /// and none are created here except through InitView when the section figure is missing.
        /// </summary>
        public void Recalculate()
        {
            // The debug message is written before the design section check, so it also appears for
            // stages that return early.
            logger.Debug("--->RECALCULATE<---");

            // A stage outside the selected design section returns at once and keeps its figures as
            // they were. With no section selected, every stage recalculates.
            DesignSection designSectionSelected = ServiceLocator.MainModelService.GetCurrentDesignSection();

            // GetCurrentDesignSection is asked on every call. The stage is only compared with it
            // when a section is actually selected.
            if (designSectionSelected != null)
            {
                if (Stage.Parent != designSectionSelected)
                {
                    return;
                }
            }
            

            // On first use there is no section figure yet, so the view is built instead. InitView
            // is called with false.
            if (DesignSectionFigure != null)
            {
                DesignSectionFigure.Recalculate();
            }
            else
            {
                // Execution continues after InitView, so on first use a single call both builds
                // the view and runs every recalculation below.
                InitView(false);
            }

            // Soil layers go first, then water, surcharges and the top line. The supports and
            // results that follow are recalculated after these ground figures.
            RecalculateSoilLayer();

            RecalculateWaterLine();
            RecalculateSurcharges();
            RecalculateTopLine();


            // Z-cut, measure, leader and dredge figures come right after the ground figures. This
            // is the first of the two passes over measures and leaders in this method.
            if (ZcutDOList != null)
            {
                foreach (ZcutDO zcutDO in ZcutDOList)
                {
                    zcutDO.Recalculate();
                }
            }

            if (MeasureDOList != null)
            {
                foreach (MeasuringDO measuringDO in MeasureDOList)
                {
                    measuringDO.Recalculate();
                }
            }

            if (LeaderDOList != null)
            {
                foreach (LeaderDO leaderDO in LeaderDOList)
                {
                    leaderDO.Recalculate();
                }
            }

            if (DredDOList != null)
            {
                foreach (DredDO dredDO in DredDOList)
                {
                    dredDO.Recalculate();
                }
            }
            // Wall elements are refreshed before combined wall elements. Each list is handled only
            // when it is not null.
            if (WallElementDOList != null)
            {
                foreach (WallElementDO wallElementDO in WallElementDOList)
                {
                    wallElementDO.Recalculate();
                }
            }
            if (CombinedWallElementDOList != null)
            {
                foreach (CombinedWallElementDO combinedWallElementDO in CombinedWallElementDOList)
                {
                    combinedWallElementDO.Recalculate();
                }
            }


            // Slope stability slice figures, the single critical surface figure, the critical
            // surfaces list and the factor of safety contours are refreshed before the wall
            // figures.
            if (SlopeStabilitySliceFigureList != null)
            {
                foreach (SlopeStabilitySliceFigure slopeStabilitySliceFigure in SlopeStabilitySliceFigureList)
                {
                    slopeStabilitySliceFigure.Recalculate();
                }
            }

            // The critical surface figure is a single object, not a list, so it is checked and
            // recalculated directly.
            if (SlopeStabilityCriticalSurfaceFigure != null)
            {
                SlopeStabilityCriticalSurfaceFigure.Recalculate();
            }

            if (SlopeStabilityCriticalSurfacesFigureList != null)
            {
                foreach (SlopeStabilityCriticalSurfacesFigure cs in SlopeStabilityCriticalSurfacesFigureList)
                {
                    cs.Recalculate();
                }
            }

            if (SlopeStabilityFoSContourFigureList != null)
            {
                foreach (SlopeStabilityFoSContourFigure stabilityFoSContourFigure in SlopeStabilityFoSContourFigureList)
                {
                    stabilityFoSContourFigure.Recalculate();
                }
            }
            // Wall figures and axisymmetric figures come after the slope stability figures and
            // before reinforcement and the supports.
            if (WallFigureList != null)
            {
                foreach (WallFigure wallFigure in WallFigureList)
                {
                    wallFigure.Recalculate();
                }
            }

            if (AxisymmFigureList != null)
            {
                foreach (AxisymmFigure axisymmFigure in AxisymmFigureList)
                {
                    axisymmFigure.Recalculate();
                }
            }

            // Longitudinal and shear reinforcement figures are recalculated before the support
            // figures that follow.
            if (LongitudinalReinforcementDOList != null)
            {
                foreach (LongitudinalReinforcementDO longitudinalReinforcementDO in LongitudinalReinforcementDOList)
                {
                    longitudinalReinforcementDO.Recalculate();
                }
            }

            if (ReinforcementShearFigureList != null)
            {
                foreach (ReinforcementShearFigure reinforcementShearFigure in ReinforcementShearFigureList)
                {
                    reinforcementShearFigure.Recalculate();
                }
            }

            // The supports follow in a fixed order: struts, slabs, rakers, springs, fixed
            // supports, slip restraints, annular rings, tie-backs, geogrids and geopiles. Each has
            // its own null check, so any of them may be missing.
            if (StrutDOList != null)
            {
                foreach (StrutDO strutDO in StrutDOList)
                {
                    strutDO.Recalculate();
                }
            }

            if (SlabDOList != null)
            {
                foreach (SlabDO slabDO in SlabDOList)
                {
                    slabDO.Recalculate();
                }
            }

            if (RakerDOList != null)
            {
                foreach (RakerDO rakerDO in RakerDOList)
                {
                    rakerDO.Recalculate();
                }
            }

            if (SpringDOList != null)
            {
                foreach (SpringDO springDO in SpringDOList)
                {
                    springDO.Recalculate();
                }
            }

            if (FixedSupportDOList != null)
            {
                foreach (FixedSupportDO fixedSupportDO in FixedSupportDOList)
                {
                    fixedSupportDO.Recalculate();
                }
            }

            if (SlipRestraintDOList != null)
            {
                foreach (SlipRestraintDO slipRestraintDO in SlipRestraintDOList)
                {
                    slipRestraintDO.Recalculate();
                }
            }

            if (AnnularRingDOList != null)
            {
                foreach (AnnularRingDO annularRingDO in AnnularRingDOList)
                {
                    annularRingDO.Recalculate();
                }
            }

            if (TieBackDOList != null)
            {
                foreach (TieBackDO tieBackDO in TieBackDOList)
                {
                    tieBackDO.Recalculate();
                }
            }

            if (GeogridDOList != null)
            {
                foreach (GeogridDO geogridDO in GeogridDOList)
                {
                    geogridDO.Recalculate();
                }
            }

            if (GeopileDOList != null)
            {
                foreach (GeopileDO geopileDO in GeopileDOList)
                {
                    geopileDO.Recalculate();
                }
            }

            // Surface surcharges, wall surcharges and wall line loads are separate from the
            // SurchargesPartDOList that RecalculateSurcharges handles.
            if (SurfaceSurchargeDOList != null)
            {
                foreach (SurfaceSurchargeDO surfaceSurchargeDO in SurfaceSurchargeDOList)
                {
                    surfaceSurchargeDO.Recalculate();
                }
            }

            if (WallSurchargeDOList != null)
            {
                foreach (WallSurchargeDO wallSurchargeDO in WallSurchargeDOList)
                {
                    wallSurchargeDO.Recalculate();
                }
            }

            if (WallLineLoadDOList != null)
            {
                foreach (WallLineLoadDO wallLineLoadDO in WallLineLoadDOList)
                {
                    wallLineLoadDO.Recalculate();
                }
            }

            // The 3D footing and building lists are refreshed after the loads, then the single
            // FlyingPolygon figure when it exists.
            if (Footing3DDOList != null)
            {
                foreach (Footing3DDO footing3DDO in Footing3DDOList)
                {
                    footing3DDO.Recalculate();
                }
            }

            if (Building3DDOList != null)
            {
                foreach (Building3DDO building3DDO in Building3DDOList)
                {
                    building3DDO.Recalculate();
                }
            }

            if (FlyingPolygon != null)
            {
                FlyingPolygon.Recalculate();
            }

            // Boundary condition figures are followed by the single slope stability conditions
            // figure and the slope stability vertex list.
            if (BoundaryConditionsDOList != null)
            {
                foreach (BoundaryConditionsDO boundaryConditionsDO in BoundaryConditionsDOList)
                {
                    boundaryConditionsDO.Recalculate();
                }
            }

            if (SlopeStabilityConditionsDO != null)
            {
                SlopeStabilityConditionsDO.Recalculate();
            }

            if (SlopeStabilityVertexDOList != null)
            {
                // The vertex list is walked through the ISlopeConditionsDO interface, so every
                // figure in it is refreshed through that one Recalculate call, whatever its
                // concrete type.
                foreach (ISlopeConditionsDO iSlopeConditionsDO in SlopeStabilityVertexDOList)
                {
                    iSlopeConditionsDO.Recalculate();
                }
            }

            // The slope stability result figures are single objects, each null-checked: slices,
            // critical surface slices, critical surfaces, then the factor of safety contour.
            if (ResultSlopeStabilitySlicesDO != null)
            {
                ResultSlopeStabilitySlicesDO.Recalculate();
            }

            if (ResultSlopeStabilityCriticalSurfaceSlicesDO != null)
            {
                ResultSlopeStabilityCriticalSurfaceSlicesDO.Recalculate();
            }

            if (SlopeStabilityCriticalSurfacesDO != null)
            {
                SlopeStabilityCriticalSurfacesDO.Recalculate();
            }

            if (SlopeStabilityFoSContourDO != null)
            {
                SlopeStabilityFoSContourDO.Recalculate();
            }

            // The per-element result figures start here: displacements, then beam moment, shear,
            // axial and hoop force, followed by leg, wall, joint, wire, restraint, ring, truss and
            // slab results.
            if (ResultDisplacementsDOList != null)
            {
                foreach (ResultDisplacementsDO resultDisplacementsDO in ResultDisplacementsDOList)
                {
                    resultDisplacementsDO.Recalculate();
                }
            }

            if (ResultBeamMomentDOList != null)
            {
                foreach (ResultBeamMomentDO resultBeamMomentDO in ResultBeamMomentDOList)
                {
                    resultBeamMomentDO.Recalculate();
                }
            }

            if (ResultBeamShearDOList != null)
            {
                foreach (ResultBeamShearDO resultBeamShearDO in ResultBeamShearDOList)
                {
                    resultBeamShearDO.Recalculate();
                }
            }

            if (ResultBeamAxialDOList != null)
            {
                foreach (ResultBeamAxialDO resultBeamAxialDO in ResultBeamAxialDOList)
                {
                    resultBeamAxialDO.Recalculate();
                }
            }

            if (ResultBeamHoopForceDOList != null)
            {
                foreach (ResultBeamHoopForceDO resultBeamHoopForceDO in ResultBeamHoopForceDOList)
                {
                    resultBeamHoopForceDO.Recalculate();
                }
            }

            if (ResultOneLegMomentDOList != null)
            {
                foreach (ResultOneLegMomentDO resultOneLegMomentDO in ResultOneLegMomentDOList)
                {
                    resultOneLegMomentDO.Recalculate();
                }
            }

            if (ResultOneLegShearDOList != null)
            {
                foreach (ResultOneLegShearDO resultOneLegShearDO in ResultOneLegShearDOList)
                {
                    resultOneLegShearDO.Recalculate();
                }
            }

            if (ResultAxialLeftLegDOList != null)
            {
                foreach (ResultAxialLeftLegDO resultAxialLeftLegDO in ResultAxialLeftLegDOList)
                {
                    resultAxialLeftLegDO.Recalculate();
                }
            }

            if (ResultAxialRightLegDOList != null)
            {
                foreach (ResultAxialRightLegDO resultAxialRightLegDO in ResultAxialRightLegDOList)
                {
                    resultAxialRightLegDO.Recalculate();
                }
            }

            if (ResultCwallMomentDOList != null)
            {
                foreach (ResultCwallMomentDO resultCwallMomentDO in ResultCwallMomentDOList)
                {
                    resultCwallMomentDO.Recalculate();
                }
            }

            if (ResultJointUnitShearForceDOList != null)
            {
                foreach (ResultJointUnitShearForceDO resultJointUnitShearForceDO in ResultJointUnitShearForceDOList)
                {
                    resultJointUnitShearForceDO.Recalculate();
                }
            }

            if (ResultJointPlasticDeformationDOList != null)
            {
                foreach (ResultJointPlasticDeformationDO resultJointPlasticDeformationDO in ResultJointPlasticDeformationDOList)
                {
                    resultJointPlasticDeformationDO.Recalculate();
                }
            }

            if (ResultWireDOList != null)
            {
                foreach (ResultWireDO resultWireDO in ResultWireDOList)
                {
                    resultWireDO.Recalculate();
                }
            }

            if (ResultSlipRestraintDOList != null)
            {
                foreach (ResultSlipRestraintDO resultSlipRestraintDO in ResultSlipRestraintDOList)
                {
                    resultSlipRestraintDO.Recalculate();
                }
            }

            if (ResultCelaDOList != null)
            {
                foreach (ResultCelaDO celaDO in ResultCelaDOList)
                {
                    celaDO.Recalculate();
                }
            }

            if (ResultAnnularRingDOList != null)
            {
                foreach (ResultAnnularRingDO resultAnnularRingDO in ResultAnnularRingDOList)
                {
                    resultAnnularRingDO.Recalculate();
                }
            }

            if (ResultTrusDOList != null)
            {
                foreach (ResultTrusDO resultTrusDO in ResultTrusDOList)
                {
                    resultTrusDO.Recalculate();
                }
            }

            if (ResultSlabShearDOList != null)
            {
                foreach (ResultSlabShearDO resultSlabShearDO in ResultSlabShearDOList)
                {
                    resultSlabShearDO.Recalculate();
                }
            }

            if (ResultSlabMomentDOList != null)
            {
                foreach (ResultSlabMomentDO resultSlabMomentDO in ResultSlabMomentDOList)
                {
                    resultSlabMomentDO.Recalculate();
                }
            }

            if (ResultSlabSummaryDOList != null)
            {
                foreach (ResultSlabSummaryDO resultSlabSummaryDO in ResultSlabSummaryDOList)
                {
                    resultSlabSummaryDO.Recalculate();
                }
            }

            // Soil results are kept per result type. They are visited in the order of
            // ResultTypeSoilList, and types missing from the dictionary are skipped. Entries whose
            // type is not in that list are not recalculated here.
            if (ResultSoilDOList != null)
            {
                foreach (ResultType resultType in ResultTypeSoilList)
                {
                    if (ResultSoilDOList.ContainsKey(resultType) == true)
                    {
                        // The dictionary indexer is read only after ContainsKey confirmed the key,
                        // so it cannot throw KeyNotFoundException here. A type present with an
                        // empty list runs no iterations.
                        foreach (ResultSoilDO resultSoilDO in ResultSoilDOList[resultType])
                        {
                            resultSoilDO.Recalculate();
                        }
                    }
                }
            }

            // Thrust summary and analysis stratigraphy figures are refreshed after the soil
            // results and before the analysis top lines.
            if (ResultThrustSummaryDOList != null)
            {
                foreach (ResultThrustSummaryDO resultThrustSummaryDO in ResultThrustSummaryDOList)
                {
                    resultThrustSummaryDO.Recalculate();
                }
            }

            if (AnalysisStratigraphyDOList != null)
            {
                foreach (AnalysisStratigraphyDO analysisStratigraphyDO in AnalysisStratigraphyDOList)
                {
                    analysisStratigraphyDO.Recalculate();
                }
            }

            // The analysis top line figures are refreshed after the stratigraphy figures and
            // before the result figures whose names begin with Caver.
            RecalculateAnalysisTopLine();

            // The figures whose names begin with Caver come next: TSF moment, shear, crack width,
            // TSF concrete and rebar, then moment and shear capacity.
            if (ResultCaverTSFMomentDOList != null)
            {
                foreach (ResultCaverSafetyDO resultCaverTSFMomentDO in ResultCaverTSFMomentDOList)
                {
                    resultCaverTSFMomentDO.Recalculate();
                }
            }

            if (ResultCaverTSFShearDOList != null)
            {
                foreach (ResultCaverTSFShearDO resultCaverTSFShearDO in ResultCaverTSFShearDOList)
                {
                    resultCaverTSFShearDO.Recalculate();
                }
            }

            if (ResultCaverCrackWidthDOList != null)
            {
                foreach (ResultCaverCrackWidthDO resultCaverCrackWidthDO in ResultCaverCrackWidthDOList)
                {
                    resultCaverCrackWidthDO.Recalculate();
                }
            }

            if (ResultCaverTSFConcreteDOList != null)
            {
                foreach (ResultCaverTSFConcreteDO resultCaverTSFConcreteDO in ResultCaverTSFConcreteDOList)
                {
                    resultCaverTSFConcreteDO.Recalculate();
                }
            }

            if (ResultCaverTSFRebarDOList != null)
            {
                foreach (ResultCaverTSFRebarDO resultCaverTSFRebarDO in ResultCaverTSFRebarDOList)
                {
                    resultCaverTSFRebarDO.Recalculate();
                }
            }

            if (ResultCaverMomentCapacityDOList != null)
            {
                foreach (ResultCaverMomentCapacityDO resultCaverMomentCapacityDO in ResultCaverMomentCapacityDOList)
                {
                    resultCaverMomentCapacityDO.Recalculate();
                }
            }

            if (ResultCaverShearCapacityDOList != null)
            {
                foreach (ResultCaverShearCapacityDO resultCaverShearCapacityDO in ResultCaverShearCapacityDOList)
                {
                    resultCaverShearCapacityDO.Recalculate();
                }
            }

            // The figures whose names begin with SteelWorld follow: sum, shear and moment ratios,
            // moment and shear capacity, then span buckling and lateral buckling sums.
            if (ResultSteelWorldSumDOList != null)
            {
                foreach (ResultSteelWorldSumDO resultSteelWorldSumDO in ResultSteelWorldSumDOList)
                {
                    resultSteelWorldSumDO.Recalculate();
                }
            }

            if (ResultSteelWorldRatioShearDOList != null)
            {
                foreach (ResultSteelWorldRatioShearDO resultSteelWorldRatioShearDO in ResultSteelWorldRatioShearDOList)
                {
                    resultSteelWorldRatioShearDO.Recalculate();
                }
            }

            if (ResultSteelWorldRatioMomentDOList != null)
            {
                foreach (ResultSteelWorldRatioMomentDO resultSteelWorldRatioMomentDO in ResultSteelWorldRatioMomentDOList)
                {
                    resultSteelWorldRatioMomentDO.Recalculate();
                }
            }

            if (ResultSteelWorldMomentCapacityDOList != null)
            {
                foreach (ResultSteelWorldMomentCapacityDO resultSteelWorldMomentCapacityDO in ResultSteelWorldMomentCapacityDOList)
                {
                    resultSteelWorldMomentCapacityDO.Recalculate();
                }
            }

            if (ResultSteelWorldShearCapacityDOList != null)
            {
                foreach (ResultSteelWorldShearCapacityDO resultSteelWorldShearCapacityDO in ResultSteelWorldShearCapacityDOList)
                {
                    resultSteelWorldShearCapacityDO.Recalculate();
                }
            }

            if (ResultSteelWorldSpanBucklingSumDOList != null)
            {
                foreach (ResultSteelWorldSpanBucklingSumDO resultSteelWorldSpanBucklingSumDO in ResultSteelWorldSpanBucklingSumDOList)
                {
                    resultSteelWorldSpanBucklingSumDO.Recalculate();
                }
            }

            if (ResultSteelWorldSpanLateralBucklingSumDOList != null)
            {
                foreach (ResultSteelWorldSpanLateralBucklingSumDO resultSteelWorldSpanLateralBucklingSumDO in ResultSteelWorldSpanLateralBucklingSumDOList)
                {
                    resultSteelWorldSpanLateralBucklingSumDO.Recalculate();
                }
            }

            // Seepage result figures come next: excess and total pressure iso lines, pressure
            // contours, arrows, then the mesh.
            if (ResultSeepageIsoExcessPressuresDOList != null)
            {
                foreach (ResultSeepageIsoExcessPressuresDO isoExcessPressuresDO in ResultSeepageIsoExcessPressuresDOList)
                {
                    isoExcessPressuresDO.Recalculate();
                }
            }

            if (ResultSeepageIsoTotalPressuresDOList != null)
            {
                foreach (ResultSeepageIsoTotalPressuresDO isoTotalPressuresDO in ResultSeepageIsoTotalPressuresDOList)
                {
                    isoTotalPressuresDO.Recalculate();
                }
            }

            if (ResultSeepageContourPressuresDOList != null)
            {
                foreach (ResultSeepageContourPressuresDO contourPressuresDO in ResultSeepageContourPressuresDOList)
                {
                    contourPressuresDO.Recalculate();
                }
            }

            if (ResultSeepageArrowsDOList != null)
            {
                foreach (ResultSeepageArrowsDO seepageArrowsDO in ResultSeepageArrowsDOList)
                {
                    seepageArrowsDO.Recalculate();
                }
            }

            if (ResultSeepageMeshDOList != null)
            {
                foreach (ResultSeepageMeshDO meshDO in ResultSeepageMeshDOList)
                {
                    meshDO.Recalculate();
                }
            }

            // Settlement figures are refreshed after seepage, then the slope stability slice force
            // and stress figures.
            if (SettlementDOList != null)
            {
                foreach (ResultSettlementDO settlementDO in SettlementDOList)
                {
                    settlementDO.Recalculate();
                }
            }

            if (this.SlopeStabilitySliceForcesDO != null)
            {
                this.SlopeStabilitySliceForcesDO.Recalculate();
            }

            if (SlopeStabilitySliceStressesDO != null)
            {
                this.SlopeStabilitySliceStressesDO.Recalculate();
            }

            // This is the table assigned by DrawSoilSummaryTable. It stays null until that method
            // has run with its option on.
            if (SoilTableSummaryDO != null)
            {
                SoilTableSummaryDO.Recalculate();
            }

            // Custom layers, lenses and measures are refreshed through their own methods, after
            // all figure lists above.
            RecalculateCustomLayer();

            RecalculateLens();

            RecalculateMeasure();

            // The seismic wall element and seismic water figures are refreshed after every other
            // figure, working on the lists the two seismic Draw methods build.
            RecalculateSeismicWallElementFigure();
            RecalculateSeismicWaterFigure();

            // Measures and leaders are recalculated again here, after custom layers, lenses,
            // measures and the seismic figures have been refreshed.
            if (MeasureDOList != null)
            {
                foreach (MeasuringDO measuringDO in MeasureDOList)
                {
                    measuringDO.Recalculate();
                }
            }

            if (LeaderDOList != null)
            {
                foreach (LeaderDO leaderDO in LeaderDOList)
                {
                    leaderDO.Recalculate();
                }
            }

            // Grid, snap and extra info are drawn last, after every figure has its recalculated
            // geometry.
            ScheduleWallInteractionRedraw();

            DrawGrid();

            DrawSnap();

            DrawExtraInfo();
        }

        /// <summary>
        /// Water figures are destroyed and drawn again from the stage water, then recalculated.
        /// Seismic water is rebuilt alongside them because it depends on the water and is drawn
        /// only on the last stage.
        /// </summary>
        public void UpdateAfterWaterOperation()
        {
            // Both water lists and the seismic water list are cleared out before anything is
            // drawn, so the draw calls start from no water figures.
            DestroyWaterFigure();

            DestroySeismicWaterFigure();

            // DrawWater gets the water of this stage. DrawSeismicWater then assigns its own new
            // list, built from the walls and the stage position.
            DrawWater(_stage.Water);

            DrawSeismicWater();

            // RecalculateWaterLine skips any water list that is null after drawing and refreshes
            // the custom water line only when it exists.
            RecalculateWaterLine();

            // DrawSeismicWater always leaves a list, so on any stage but the last one this runs
            // over an empty list and changes nothing.
            RecalculateSeismicWaterFigure();
        }
        
        /// <summary>
        /// Follows the same sequence as a water operation: destroy, redraw from the stage water,
        /// then recalculate water and seismic water.
        /// </summary>
        public void UpdateAfterWaterLineModification()
        {
            // The six calls are the same, in the same order, as in UpdateAfterWaterOperation, so a
            // change to one sequence should be matched in the other.
            DestroyWaterFigure();

            DestroySeismicWaterFigure();

            DrawWater(_stage.Water);

            DrawSeismicWater();

            RecalculateWaterLine();

            RecalculateSeismicWaterFigure();
        }

        /// <summary>
        /// Water, surcharges, soil layers, analysis top lines and seismic figures all depend on the
        /// top line, so every one of them is destroyed before anything is drawn. All are drawn
        /// before any is recalculated, which keeps each recalculation on the new set of figures.
        /// </summary>
        public void UpdateAfterTopLineModification()
        {
            // The seven Destroy calls run before any Draw call, so none of the new figures is
            // built while old figures of a dependent kind are still present.
            DestroyTopLineFigure();

            DestroyWaterFigure();

            DestroySurchargesFigure();

            DestroySoilLayerFigure();

            DestroyAnalysisTopLineFigure();

            DestroySeismicWallElementFigure();

            DestroySeismicWaterFigure();

            // The draw step reads the top line, water and surcharges from this.Stage. The analysis
            // top line and seismic methods read _stage.
            DrawTopLine(this.Stage.TopLine);

            DrawWater(this.Stage.Water);

            DrawSurcharges(this.Stage.Surcharges);

            // Soil layers are drawn after the top line, water and surcharges, and before the
            // analysis top lines.
            DrawSoilLayer();

            // Both the Ka and Kp line lists are built again from the current walls and graphic
            // options.
            DrawAnalysisTopLineForKa();
            DrawAnalysisTopLineForKp();

            // Seismic wall elements are drawn before seismic water. Each is rebuilt from the
            // current walls and seismic options.
            DrawSeismicWallElement();

            DrawSeismicWater();

            // Recalculation follows the drawing order: top line, water, surcharges, soil, analysis
            // top line, then seismic figures.
            RecalculateTopLine();

            // Water is refreshed right after the top line, in the same order the figures were
            // drawn.
            RecalculateWaterLine();

            RecalculateSurcharges();

            RecalculateSoilLayer();

            // The analysis top line figures are refreshed after the soil layers and before the two
            // seismic lists.
            RecalculateAnalysisTopLine();

            RecalculateSeismicWallElementFigure();
            RecalculateSeismicWaterFigure();
        }

        /// <summary>
        /// Only the surcharge figures are rebuilt. Other figures keep their current geometry.
        /// </summary>
        public void UpdateAfterSurchargeOperation()
        {
            // Only the surcharge figures are destroyed and drawn again. Water, soil and top line
            // figures are left as they are.
            DestroySurchargesFigure();

            // DrawSurcharges gets the surcharges of this stage. If it leaves SurchargesPartDOList
            // null, RecalculateSurcharges returns at once.
            DrawSurcharges(_stage.Surcharges);

            RecalculateSurcharges();
        }

        /// <summary>
        /// Does nothing when no seismic water figures have been built.
        /// </summary>
        private void RecalculateSeismicWaterFigure()
        {
            // Because DrawSeismicWater always assigns a list, after it has run this loop covers
            // zero, one or two figures, left wall first.
            if (SeismicWaterFigureList != null)
            {
                foreach (SeismicWaterFigure seismicWaterFigure in SeismicWaterFigureList)
                {
                    seismicWaterFigure.Recalculate();
                }
            }
        }
        

    }
}
