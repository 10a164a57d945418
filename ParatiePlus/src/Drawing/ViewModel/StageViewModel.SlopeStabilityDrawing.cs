/*
 * Builds the drawing objects for one stage view: DredDO markers for the left and right walls, wall
 * and axisymmetric figures, structural and combined wall elements, and slope stability results
 * (slices, critical surfaces, factor of safety contour and legend, and slice force diagrams). Each
 * Draw method rebuilds one list or property of this partial view model from model data, passing
 * the shared _geometryInfo and a set of canvases to every object it creates. The result methods
 * first test a _graphicOptions flag and then choose a design assumption: the view model's own if
 * set, else the application's current one. They build only when the slope stability service
 * reports valid results for the stage and that assumption. The slice force method produces two
 * diagrams, inter-slice forces and slice base values, and gives each a callback that recalculates
 * only that diagram.
 */
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ParatiePlus.Drawing.ViewModel
{
    public partial class StageViewModel : MvvmlightCompatViewModel
    {
        //x DRAWING METHODS FOR MANAGERS:
        // => ANALYSIS 
        public void DrawDred()
        {
            // The list is reset before any check, so when a check fails the list ends up empty
            // rather than keeping the markers from the previous call.
            DredDOList = new List<DredDO>();
            // The left marker needs the analysis property, per-stage data that contains this
            // stage, and an active DredLeft with a non-null Zred; the nested ifs below then
            // require each of Zred, D_efactor, D_ufactor, U_efactor and U_ufactor to have both the
            // object and its Value non-null.
            if (_stage.Parent.AnalysisProperty != null && (_stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData != null && (_stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData.ContainsKey(_stage) && _stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[_stage].DredLeft != null && _stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[_stage].DredLeft.Active && _stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[_stage].DredLeft.Zred != null)))
            {
                if (_stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[_stage].DredLeft.Zred.Value != null && _stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[_stage].DredLeft.D_efactor != null)
                {
                    if (_stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[_stage].DredLeft.D_efactor.Value != null && _stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[_stage].DredLeft.D_ufactor != null)
                    {
                        if (_stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[_stage].DredLeft.D_ufactor.Value != null && _stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[_stage].DredLeft.U_efactor != null)
                        {
                            if (_stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[_stage].DredLeft.U_efactor.Value != null && _stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[_stage].DredLeft.U_ufactor != null)
                            {
                                if (_stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[_stage].DredLeft.U_ufactor.Value != null)
                                {
                                    if (_stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[_stage].DredLeft.D_efactor != null &&
                                        _stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[_stage].DredLeft.D_ufactor != null &&
                                        _stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[_stage].DredLeft.U_efactor != null &&
                                        _stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[_stage].DredLeft.U_ufactor != null &&
                                        _stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[_stage].DredLeft.Zred != null)
                                    {
                                        if (_stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[_stage].DredLeft.D_efactor.Value != null && _stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[_stage].DredLeft.D_ufactor.Value != null &&
                                            _stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[_stage].DredLeft.U_efactor.Value != null && _stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[_stage].DredLeft.U_ufactor.Value != null && _stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[_stage].DredLeft.Zred.Value != null)
                                        {
                                            // Even with complete data, a marker is created only
                                            // when the left wall exists and is enabled.
                                            if (_stage.Parent.WallLeft != null && _stage.Parent.WallLeft.IsEnabled)
                                            {
                                                // The marker receives the left entry together with
                                                // the whole per-stage data and the stage; the
                                                // trailing argument is true here and for the right
                                                // marker alike.
                                                DredDO ttDO = new DredDO(_geometryInfo, ZcutCanvas, ZcutSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, ExtraInfoCanvas, _stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[_stage].DredLeft, _stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[_stage], _stage, true);
                                                DredDOList.Add(ttDO);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The right marker has the same requirements as the left,
            // checked against an active right entry and the right wall.
            if (_stage.Parent.AnalysisProperty != null && _stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData != null && _stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData.ContainsKey(_stage) &&
                _stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[_stage].DredRight != null && _stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[_stage].DredRight.Active &&
                _stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[_stage].DredRight.D_efactor != null &&
                _stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[_stage].DredRight.D_ufactor != null &&
                _stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[_stage].DredRight.U_efactor != null &&
                _stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[_stage].DredRight.U_ufactor != null &&
                _stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[_stage].DredRight.Zred != null)
            {
                // The outer condition checked only that the factor objects exist; here their
                // Values must also be non-null before a marker is built.
                if (_stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[_stage].DredRight.D_efactor.Value != null && _stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[_stage].DredRight.D_ufactor.Value != null &&
                _stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[_stage].DredRight.U_efactor.Value != null && _stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[_stage].DredRight.U_ufactor.Value != null && _stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[_stage].DredRight.Zred.Value != null)
                {
                    // The right marker depends on the right wall existing and being enabled,
                    // independent of the left wall's state, so the list can hold zero, one or two
                    // markers.
                    if (_stage.Parent.WallRight != null && _stage.Parent.WallRight.IsEnabled)
                    {
                        DredDO ttDO = new DredDO(_geometryInfo, ZcutCanvas, ZcutSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, ExtraInfoCanvas, _stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[_stage].DredRight, _stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[_stage], _stage, true);
                        DredDOList.Add(ttDO);
                    }
                }
            }
        }

        /// <summary>
        /// A null list returns at once and leaves the previous WallFigureList in place, while an
        /// empty list replaces it with an empty one.
        /// </summary>
        public void DrawWall(List<Wall> wallList)
        {
            if (wallList == null)
            {
                return;
            }
            this.WallFigureList = new List<WallFigure>();
            // changeOne is true only for the first wall's figure and false for every later one;
            // with three walls the figures get true, false, false.
            bool changeOne = true;
            for (int i = 0; i < wallList.Count; i++)
            {
                WallFigure WallFigureDO = new WallFigure(_geometryInfo, WallCanvas, WallSensitiveCanvas, ExtraInfoCanvas, wallList[i], Stage, changeOne);
                // Each figure is recalculated immediately after construction, before it is stored
                // in the list.
                WallFigureDO.Recalculate();
                this.WallFigureList.Add(WallFigureDO);
                changeOne = false;
            }
        }

        /// <summary>
        /// designSection is dereferenced without a check, so a null argument throws; a section that
        /// is not axisymmetric returns early and leaves AxisymmFigureList as it was.
        /// </summary>
        public void DrawAxisymm(DesignSection designSection)
        {
            if (!designSection.Axisymm)
                return;
            // When the section is axisymmetric the list is replaced with one that holds exactly
            // one recalculated figure.
            this.AxisymmFigureList = new List<AxisymmFigure>();
            AxisymmFigure axisymmFigureDO = new AxisymmFigure(_geometryInfo, WallCanvas, WallSensitiveCanvas, designSection);
            axisymmFigureDO.Recalculate();
            this.AxisymmFigureList.Add(axisymmFigureDO);
        }

        /// <summary>
        /// Nothing in this method clears ResultSlopeStabilitySlicesDO, so when the option is off or
        /// results are invalid the property keeps its earlier value.
        /// </summary>
        public void DrawResultsSlopeStability()
        {
            if (_graphicOptions.DrawResultSlopeStability)
            {
                // The view model's own design assumption wins; the application's current
                // assumption is used only when the view model has none.
                DesignAssumption designAssumption = _currentDesignAssumption ?? ServiceLocator.ApplicationService.CurrentDesignAssumption;
                if (ServiceLocator.SlopeStabilityService.AreValidResultsPresent(Stage, designAssumption))
                {
                    // Unlike the other result objects, the slices object is given only the stage
                    // and not the design assumption.
                    SlopeStabilitySlicesDO slopeStabilityResultSlicesDO = new SlopeStabilitySlicesDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, ExtraInfoCanvas, Stage);
                    ResultSlopeStabilitySlicesDO = slopeStabilityResultSlicesDO;
                }
            }
        }

        /// <summary>
        /// Same pattern as the slices method, gated by the critical surface option, and the object
        /// is built with the chosen design assumption.
        /// </summary>
        public void DrawResultsSlopeStabilityCriticalSurfaceSlices()
        {
            if (_graphicOptions.DrawResultSlopeStabilityCriticalSurface)
            {
                DesignAssumption designAssumption = _currentDesignAssumption ?? ServiceLocator.ApplicationService.CurrentDesignAssumption;
                if (ServiceLocator.SlopeStabilityService.AreValidResultsPresent(Stage, designAssumption))
                {
                    SlopeStabilityCriticalSurfaceSlicesDO slopeStabilityCriticalSurfaceSlicesDO = new SlopeStabilityCriticalSurfaceSlicesDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, ExtraInfoCanvas, Stage, designAssumption);
                    ResultSlopeStabilityCriticalSurfaceSlicesDO = slopeStabilityCriticalSurfaceSlicesDO;
                }
            }
        }

        /// <summary>
        /// Gated by its own option; a new object is stored only when valid results exist for the
        /// stage and assumption.
        /// </summary>
        public void DrawResultsSlopeStabilityCriticalSurfaces()
        {
            if (_graphicOptions.DrawSlopeStabilityCriticalSurfaces)
            {
                DesignAssumption designAssumption = _currentDesignAssumption ?? ServiceLocator.ApplicationService.CurrentDesignAssumption;
                if (ServiceLocator.SlopeStabilityService.AreValidResultsPresent(Stage, designAssumption))
                {
                    SlopeStabilityCriticaSurfacesDO slopeStabilityCriticaSurfacesDO = new SlopeStabilityCriticaSurfacesDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, ExtraInfoCanvas, Stage, designAssumption);
                    SlopeStabilityCriticalSurfacesDO = slopeStabilityCriticaSurfacesDO;
                }
            }
        }

        /// <summary>
        /// The contour needs both the option and a stage whose critical surface method is
        /// ITERATIVE_SEARCH_GRID; Stage.SlopeStabilityAnalysisProperty is read without a null
        /// check.
        /// </summary>
        public void DrawResultsSlopeStabilityFoSContour()
        {
            if (_graphicOptions.DrawSlopeStabilityFoSContour && Stage.SlopeStabilityAnalysisProperty.CriticalSurfaceMethod == CriticalSurfaceMethodTypeEnum.ITERATIVE_SEARCH_GRID)
            {
                DesignAssumption designAssumption = _currentDesignAssumption ?? ServiceLocator.ApplicationService.CurrentDesignAssumption;
                if (ServiceLocator.SlopeStabilityService.AreValidResultsPresent(Stage, designAssumption))
                {
                    // The contour object receives the minimum results returned by the service for
                    // this stage and assumption, along with the assumption itself.
                    SlopeStabilityFoSContourDO slopeStabilityFoSContourDO = new SlopeStabilityFoSContourDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, ExtraInfoCanvas, Stage, ServiceLocator.SlopeStabilityService.GetMinResults(Stage, designAssumption), designAssumption);
                    SlopeStabilityFoSContourDO = slopeStabilityFoSContourDO;
                }
            }
        }

        /// <summary>
        /// The legend tests only the contour option and not the critical surface method, so it can
        /// be built even when the contour method above builds nothing.
        /// </summary>
        public void DrawResultSlopeStabilityFoSContourLegend()
        {
            if (_graphicOptions.DrawSlopeStabilityFoSContour)
            {
                DesignAssumption designAssumption = _currentDesignAssumption ?? ServiceLocator.ApplicationService.CurrentDesignAssumption;
                if (ServiceLocator.SlopeStabilityService.AreValidResultsPresent(Stage, designAssumption))
                {
                    SlopeStabilityFoSContourLegendDO slopeStabilityFoSContourLegendDO = new SlopeStabilityFoSContourLegendDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, ExtraInfoCanvas, Stage, designAssumption);
                    SlopeStabilityFoSContourLegendDO = slopeStabilityFoSContourLegendDO;
                }
            }
        }

        /// <summary>
        /// DrawResultSlopeStabilitySliceForces
        /// </summary>
        public void DrawResultSlopeStabilitySliceForces()
        {
            // Any one of the four slice force options is enough to enter; each option then adds
            // its own series below.
            if (_graphicOptions.DrawSlopeStabilitySliceEiForces || _graphicOptions.DrawSlopeStabilitySliceXiForces || _graphicOptions.DrawSlopeStabilitySliceNpForces || _graphicOptions.DrawSlopeStabilitySliceSmForces)
            {
                List<Wall> walls = ServiceLocator.MainModelService.GetAllWallsByStage(Stage);
                // With no walls for the stage nothing is built and both diagram properties keep
                // their previous values.
                if (walls.Count > 0)
                {
                    // The first wall returned by the model service is the reference passed to both
                    // diagrams.
                    Wall firstWall = walls[0];
                    DesignAssumption designAssumption = _currentDesignAssumption ?? ServiceLocator.ApplicationService.CurrentDesignAssumption;
                    if (ServiceLocator.SlopeStabilityService.AreValidResultsPresent(Stage, designAssumption))
                    {
                        // This single result set feeds all four force extractions below.
                        QuaveVia.SlopeStabilityResults slopeStabilityResults = ServiceLocator.SlopeStabilityService.GetCurrentFS(Stage, designAssumption);
                        DesignSection designSection = Stage.Parent;
                        // The diagram baselines sit at fixed fractions of the section height: with
                        // ZMin = -20 and ZMax = 10, zTot is 30, ZTop is -17 (10% up) and ZTop2 is
                        // -5 (50% up).
                        double zTot = designSection.ZMax - designSection.ZMin;
                        double ZTop = designSection.ZMin + 0.1 * zTot;
                        double ZTop2 = ZTop + 0.4 * zTot;

                        // Accumulators start at zero, so maxValueAbs holds the largest value seen
                        // but never less than 0, and minValue holds the smallest but never more
                        // than 0.
                        double maxValueAbs = 0;
                        double sliceBaseMaxValueAbs = 0;
                        double minValue = 0;
                        double sliceBaseMinValue = 0;


                        // uom is still empty while the labels are built, so their text carries no
                        // unit; it is assigned only just before each diagram is created.
                        string uom = string.Empty;

                        // EI and XI series feed the first diagram through valuesArrayList and
                        // labelList; SM and NP feed the second through the slice base lists, and
                        // the order of the ifs sets series order.
                        List<List<CoordinateValuePair>> valuesArrayList = new List<List<CoordinateValuePair>>();
                        List<string> labelList = new List<string>();
                        List<List<CoordinateValuePair>> sliceBaseValuesArrayList = new List<List<CoordinateValuePair>>();
                        List<string> sliceBaseLabelList = new List<string>();
                        if (_graphicOptions.DrawSlopeStabilitySliceEiForces)
                        {
                            //x inter-slice compression
                            List<CoordinateValuePair> values = ServiceLocator.SlopeStabilityService.GetCriticalSurfaceForces(slopeStabilityResults, SlopeStabilityCriticalSurfaceForce.EI).Item1;
                            // The series is added even when null or empty, so each series list
                            // stays index-aligned with its label list.
                            valuesArrayList.Add(values);
                            string s1 = string.Empty;
                            if (values != null && values.Count > 0)
                            {
                                double min = values.Min(o => o.Value);
                                double max = values.Max(o => o.Value);
                                // The label shows the value with the larger magnitude and its
                                // sign: with min -12 and max 8, newMax is -12.
                                double newMax = Math.Abs(min) > Math.Abs(max) ? min : max;
                                s1 = " Max = " + ParatiePlus.Util.NumericUtils.PrintFormat(newMax) + " " + uom;
                                // These running bounds span every inter-slice series, so both
                                // series share one scale in the diagram.
                                maxValueAbs = Math.Max(maxValueAbs, max);
                                minValue = Math.Min(minValue, min);
                            }
                            labelList.Add(ParatiePlusLocalization.MenuRes.menuButton_InterSliceCompression + s1);

                        }

                        if (_graphicOptions.DrawSlopeStabilitySliceXiForces)
                        {
                            //x inter-slice shear force
                            List<CoordinateValuePair> values = ServiceLocator.SlopeStabilityService.GetCriticalSurfaceForces(slopeStabilityResults, SlopeStabilityCriticalSurfaceForce.XI).Item1;
                            // As with EI, the XI series is added before checking it so its label
                            // keeps the same index.
                            valuesArrayList.Add(values);
                            string s1 = string.Empty;
                            if (values != null && values.Count > 0)
                            {
                                double min = values.Min(o => o.Value);
                                double max = values.Max(o => o.Value);
                                double newMax = Math.Abs(min) > Math.Abs(max) ? min : max;
                                s1 = " Max = " + ParatiePlus.Util.NumericUtils.PrintFormat(newMax) + " " + uom;
                                maxValueAbs = Math.Max(maxValueAbs, max);
                                minValue = Math.Min(minValue, min);
                            }
                            labelList.Add(ParatiePlusLocalization.MenuRes.menuButton_InterSliceShear + s1);
                        }


                        if (_graphicOptions.DrawSlopeStabilitySliceSmForces)
                        {
                            //x mobilized shear force
                            List<CoordinateValuePair> values = ServiceLocator.SlopeStabilityService.GetCriticalSurfaceForces(slopeStabilityResults, SlopeStabilityCriticalSurfaceForce.SM).Item1;
                            // Slice base series are kept apart from the inter-slice ones because
                            // they are drawn in a separate diagram with its own bounds.
                            sliceBaseValuesArrayList.Add(values);
                            string s2 = string.Empty;
                            if (values != null && values.Count > 0)
                            {
                                double min = values.Min(o => o.Value);
                                double max = values.Max(o => o.Value);
                                double newMax = Math.Abs(min) > Math.Abs(max) ? min : max;
                                s2 = " Max = " + ParatiePlus.Util.NumericUtils.PrintFormat(newMax) + " " + uom;
                                // The slice base bounds cover SM and NP together; the inter-slice
                                // bounds are not touched here.
                                sliceBaseMaxValueAbs = Math.Max(sliceBaseMaxValueAbs, max);
                                sliceBaseMinValue = Math.Min(sliceBaseMinValue, min);
                            }
                            sliceBaseLabelList.Add(ParatiePlusLocalization.MenuRes.menuButton_SliceBaseMobilizedShear + s2);
                        }

                        if (_graphicOptions.DrawSlopeStabilitySliceNpForces)
                        {
                            //x normal reaction forces
                            List<CoordinateValuePair> values = ServiceLocator.SlopeStabilityService.GetCriticalSurfaceForces(slopeStabilityResults, SlopeStabilityCriticalSurfaceForce.NP).Item1;
                            // NP is added after SM, so when both options are on it is the second
                            // slice base series.
                            sliceBaseValuesArrayList.Add(values);
                            string s2 = string.Empty;
                            if (values != null && values.Count > 0)
                            {
                                double min = values.Min(o => o.Value);
                                double max = values.Max(o => o.Value);
                                double newMax = Math.Abs(min) > Math.Abs(max) ? min : max;
                                s2 = " Max = " + ParatiePlus.Util.NumericUtils.PrintFormat(newMax) + " " + uom;
                                sliceBaseMaxValueAbs = Math.Max(sliceBaseMaxValueAbs, max);
                                sliceBaseMinValue = Math.Min(sliceBaseMinValue, min);
                            }
                            sliceBaseLabelList.Add(ParatiePlusLocalization.MenuRes.menuButton_SliceBaseNormalReaction + s2);
                        }

                        // The local stays null unless the checks below build a diagram, and that
                        // null is what gets assigned to the property.
                        SlopeStabilitySliceForcesDO slopeStabilitySliceForcesDO = null;
                        if (valuesArrayList.Count > 0)
                        {
                            // If every series is empty or all values are zero, both bounds stay 0
                            // and no inter-slice diagram is built.
                            if (maxValueAbs != 0 || minValue != 0)
                            {
                                // Inter-slice values are labelled with the force unit of the
                                // current unit system.
                                uom = UomSystem.GetUomLabel(PhysicalTypeEnum.FORCE, ParatiePlusModel.Model.Environment.CurrentUomSystem);
                                // The inter-slice diagram gets an empty second series list, the
                                // ZTop baseline and false in the slot where the slice base diagram
                                // passes true.
                                slopeStabilitySliceForcesDO = new SlopeStabilitySliceForcesDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, valuesArrayList, new List<List<CoordinateValuePair>>(), ZTop, minValue, maxValueAbs, uom, labelList, false, firstWall, false, _graphicOptions);
                                // The callback points at a method that recalculates only this
                                // diagram, through the property rather than this local.
                                slopeStabilitySliceForcesDO.CallbackRecalculate = UpdateAllSliceForcesDO;
                            }
                        }

                        // The property is assigned even when the local is null, which removes a
                        // previous inter-slice diagram.
                        SlopeStabilitySliceForcesDO = slopeStabilitySliceForcesDO;
                        // The local is reused for the second diagram and reset first, so a skipped
                        // slice base diagram stores null as well.
                        slopeStabilitySliceForcesDO = null;
                        if (sliceBaseValuesArrayList.Count > 0)
                        {
                            if (sliceBaseMaxValueAbs != 0 || sliceBaseMinValue != 0)
                            {
                                // Slice base values are labelled with the pressure unit of the
                                // current unit system.
                                uom = UomSystem.GetUomLabel(PhysicalTypeEnum.PRESSURE, ParatiePlusModel.Model.Environment.CurrentUomSystem);
                                // The slice base diagram is placed at ZTop2, uses its own bounds
                                // and labels, and passes true where the inter-slice diagram passes
                                // false.
                                slopeStabilitySliceForcesDO = new SlopeStabilitySliceForcesDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, sliceBaseValuesArrayList, new List<List<CoordinateValuePair>>(), ZTop2, sliceBaseMinValue, sliceBaseMaxValueAbs, uom, sliceBaseLabelList, false, firstWall, true, _graphicOptions);
                                slopeStabilitySliceForcesDO.CallbackRecalculate = UpdateAllSliceStressesDO;
                            }
                        }
                        // Assigned unconditionally, so a slice base diagram left over from an
                        // earlier call is cleared when none is built now.
                        SlopeStabilitySliceStressesDO = slopeStabilitySliceForcesDO;
                    }
                }
            }
        }

        /// <summary>
        /// The callback reads the property when it runs, so it acts on whichever inter-slice
        /// diagram is current and does nothing when it is null.
        /// </summary>
        private void UpdateAllSliceForcesDO()
        {
            if (SlopeStabilitySliceForcesDO != null)
                SlopeStabilitySliceForcesDO.ForceViewRecalculate();

        }
        /// <summary>
        /// The slice base counterpart of the callback above, also checking the property for null
        /// before forcing a recalculation.
        /// </summary>
        private void UpdateAllSliceStressesDO()
        {
            if (SlopeStabilitySliceStressesDO != null)
                SlopeStabilitySliceStressesDO.ForceViewRecalculate();
        }

        /// <summary>
        /// A null element list returns early and keeps the old list; otherwise the list is reset,
        /// and it stays empty when DrawStructuralElement is off.
        /// </summary>
        public void DrawWallElement(List<WallElement> wallElementList, List<WallElement> activeWallElementList)
        {
            if (wallElementList == null)
                return;
            this.WallElementDOList = new List<WallElementDO>();
            if (_graphicOptions.DrawStructuralElement)
            {
                for (int i = 0; i < wallElementList.Count; i++)
                {
                    // The active flag comes from membership in activeWallElementList, which is
                    // dereferenced without a check once at least one element is drawn.
                    WallElementDO wallElementDO = new WallElementDO(_geometryInfo, WallCanvas, WallSensitiveCanvas,
                    EditCanvas, OverlayedInfoCanvas, wallElementList[i], activeWallElementList.Contains(wallElementList[i]));
                    this.WallElementDOList.Add(wallElementDO);
                }
            }
        }

        /// <summary>
        /// Follows the same rules as the wall element method: a null list returns early, the list
        /// is reset, and the structural element option decides whether it is filled.
        /// </summary>
        public void DrawCombinedWallElement(List<CombinedWallElement> combinedWallElementList, List<CombinedWallElement> activeCombinedWallElementList)
        {
            if (combinedWallElementList == null)
                return;
            this.CombinedWallElementDOList = new List<CombinedWallElementDO>();
            if (_graphicOptions.DrawStructuralElement)
            {
                for (int i = 0; i < combinedWallElementList.Count; i++)
                {
                    // Each element is flagged active by membership in
                    // activeCombinedWallElementList, so a null active list throws once any element
                    // is drawn.
                    CombinedWallElementDO combinedWallElementDO = new CombinedWallElementDO(_geometryInfo, WallCanvas, WallSensitiveCanvas,
                    EditCanvas, OverlayedInfoCanvas, combinedWallElementList[i], activeCombinedWallElementList.Contains(combinedWallElementList[i]));
                    this.CombinedWallElementDOList.Add(combinedWallElementDO);
                }
            }
        }
    }
}
