/*
 * Checks one design section of the model and collects each problem found as a ModelCheckIssue,
 * which carries a category, a severity level, a title and message from ModelCheckerRes, and the
 * model object it concerns. CheckForDesignSectionProperties is the entry point here. It runs the
 * section-level checks in a fixed order and appends the lists returned by the per-object checks,
 * which are CheckForAnalysisProperties, CheckForDesignPropertyProperties, CheckForStageProperties
 * and further Check methods of the same partial class. No state is shared between calls: each
 * method builds and returns a fresh list, and the order of issues follows the order in which the
 * checks run. Problems found are reported as issues with a level rather than as exceptions.
 */
using FormulasLibrary;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;
using static ParatiePlusModel.Model.ModelObject.Project;

namespace ParatiePlusModelChecker
{
    public partial class ModelChecker
    {
        //check for issues in the end elements of the tree of the project
        private static List<ModelCheckIssue> CheckForDesignSectionProperties(DesignSection designSection, Project project)
        {
            // Collects the issues of one design section and of everything it owns. The order of
            // the checks fixes the order of issues in the result: analysis settings, the
            // axisymmetric warning, design factors, seismic options, left wall, right wall, design
            // assumptions, stages, structural elements, surface surcharges, wall line loads and
            // wall surcharges. Each child list is iterated directly, so an empty list adds
            // nothing.
            List<ModelCheckIssue> issues = new List<ModelCheckIssue>();

            // CheckForAnalysisProperties looks at all design sections of the project, not just
            // this one. Its project-wide warnings are therefore produced again on every call of
            // this method.
            issues.AddRange(CheckForAnalysisProperties(designSection.AnalysisProperty, project));

            // An axisymmetric section only gets a warning here and checking goes on. The same
            // Axisymm flag is passed to most of the structural element checks further down.
            if (designSection.Axisymm)
            {
                ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.Unsuitable, IssueLevelEnum.Warning, ModelCheckerRes.DesignSectionProperty_Axisymm, ModelCheckerRes.Warning_Axisymm, designSection);
                issues.Add(issue);
            }

            // Design safety factors are checked once per section, after the analysis settings.
            issues.AddRange(CheckForDesignPropertyProperties(designSection.DesignProperty, project));

            // Seismic checks run only when seismic loads are included. With them off, neither the
            // clay scan nor CheckForSeismicProperties runs.
            if (designSection.SeismicOptions.IncludeSeismicLoads)
            {
                // Set when at least one used layer on either side has clay behaviour. A clay layer
                // with Used false does not count, and a null layer list on one side is skipped
                // rather than reported.
                bool clayBehaviourExists = false;
                if (designSection.AnalysisStratigraphy.LeftWallAnalysisLayers != null)
                {
                    foreach (AnalysisSoilLayer layer in designSection.AnalysisStratigraphy.LeftWallAnalysisLayers)
                    {
                        if (layer.SoilLayer.Soil.Behaviour == SoilBehaviourEnum.CLAY && layer.Used)
                        {
                            clayBehaviourExists = true;
                            break;
                        }
                    }
                }
                // The right side is scanned even when the left side already found clay. The flag
                // only goes from false to true, so the outcome is the same.
                if (designSection.AnalysisStratigraphy.RightWallAnalysisLayers != null)
                {
                    foreach (AnalysisSoilLayer layer in designSection.AnalysisStratigraphy.RightWallAnalysisLayers)
                    {
                        if (layer.SoilLayer.Soil.Behaviour == SoilBehaviourEnum.CLAY && layer.Used)
                        {
                            clayBehaviourExists = true;
                            break;
                        }
                    }
                }
                if (clayBehaviourExists && designSection.SeismicOptions.IncludeSeismicLoads)
                {
                    // With clay present, the automatic seismic method gives a critical error and
                    // any other method gives only a warning. For example, one used clay layer on
                    // the right with SeismicMethod AUTOMATIC adds the critical
                    // SeismicOptionForClay issue.
                    if (designSection.SeismicOptions.SeismicMethod == SeismicMethodEnum.AUTOMATIC)
                    {
                        ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.Unsuitable, IssueLevelEnum.CriticalError, ModelCheckerRes.SeismicOption, ModelCheckerRes.SeismicOptionForClay, designSection);
                        issues.Add(issue);
                    }
                    else
                    {
                        ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.Unsuitable, IssueLevelEnum.Warning, ModelCheckerRes.SeismicOption, ModelCheckerRes.SeismicOptionForClay_User, designSection);
                        issues.Add(issue);
                    }
                }
                // Runs whether or not clay was found, and after the clay issue, so its issues
                // follow that one in the result.
                issues.AddRange(CheckForSeismicProperties(designSection.SeismicOptions, project));
            }

            // For a project that only covers slope stability, the left wall and its element check
            // are skipped. The right wall below has the same guard.
            if (designSection.WallLeft != null && designSection.WallLeft.IsEnabled && !project.ProjectInfo.JustSlopeStabilityProject)
            {
                // The wall's own properties are checked first, so their issues come before the
                // missing-element error.
                issues.AddRange(CheckForWallProperties(designSection.WallLeft, project));
                // An enabled left wall needs at least one structural element assigned to it. Both
                // flags stay false only when no WallElement or CombinedWallElement in the section
                // has LEFT placement.
                bool hasWallElement = false;
                bool hasCombinedWallElement = false;
                foreach (BaseStructuralElement element in designSection.StructuralElementList)
                {
                    // A WallElement placed on another side is skipped with continue, so the search
                    // goes on. The first match of either type ends the loop.
                    if (element is WallElement)
                    {
                        if (element.Wall.WallPlacement != WallPlacementEnum.LEFT)
                        {
                            continue;
                        }
                        hasWallElement = true;
                        break;
                    }
                    else if (element is CombinedWallElement)
                    {
                        if (element.Wall.WallPlacement == WallPlacementEnum.LEFT)
                        {
                            hasCombinedWallElement = true;
                            break;
                        }
                    }
                }
                // For example, a section whose only wall element is placed RIGHT, with the left
                // wall enabled, gets the NoWallElement critical error for the left wall.
                if (!hasWallElement && !hasCombinedWallElement) 
                {
                    ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.WallElementLeftWall, ModelCheckerRes.NoWallElement, designSection);
                    issues.Add(issue);
                }
            }
            // Mirror of the left-wall block, using RIGHT placement. With both walls enabled, both
            // blocks run, and the section can get two missing-element errors.
            if (designSection.WallRight != null && designSection.WallRight.IsEnabled && !project.ProjectInfo.JustSlopeStabilityProject)
            {
                issues.AddRange(CheckForWallProperties(designSection.WallRight, project));
                bool hasWallElement = false;
                bool hasCombinedWallElement = false;
                foreach (BaseStructuralElement element in designSection.StructuralElementList)
                {
                    if (element is WallElement)
                    {
                        if (element.Wall.WallPlacement != WallPlacementEnum.RIGHT)
                        {
                            continue;
                        }
                        hasWallElement = true;
                        break;
                    }
                    // A plain if here acts the same as the else if in the left block. The
                    // WallElement branch above always either continues or breaks, so this test is
                    // only reached for other types.
                    if (element is CombinedWallElement)
                    {
                        if (element.Wall.WallPlacement == WallPlacementEnum.RIGHT)
                        {
                            hasCombinedWallElement = true;
                            break;
                        }
                    }
                }
                if (!hasWallElement && !hasCombinedWallElement)
                {
                    ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.WallElementRightWall, ModelCheckerRes.NoWallElement, designSection);
                    issues.Add(issue);
                }
            }

            // Each design assumption and each stage is checked on its own, and their issues are
            // appended in list order.
            foreach (DesignAssumption designAssumption in designSection.DesignAssumptionList)
            {
                issues.AddRange(CheckForDesignAssumptionProperties(designAssumption, project));
            }
            foreach (Stage stage in designSection.StageList)
            {
                issues.AddRange(CheckForStageProperties(stage, project));
            }
            // Dispatch is by runtime type, and the first type test that matches wins. An element
            // that matches none of the listed types adds no issues. Every check except the annular
            // ring one also receives the section's Axisymm flag.
            foreach (BaseStructuralElement el in designSection.StructuralElementList)
            {
                if (el is WallElement)
                {
                    issues.AddRange(CheckForWallElementProperties(el as WallElement, project, designSection.Axisymm));
                }
                else if (el is TieBack)
                {
                    issues.AddRange(CheckForTieBackProperties(el as TieBack, project, designSection.Axisymm));
                }
                else if (el is Strut)
                {
                    issues.AddRange(CheckForStrutProperties(el as Strut, project, designSection.Axisymm));
                }
                else if (el is Raker)
                {
                    issues.AddRange(CheckForRakerProperties(el as Raker, project, designSection.Axisymm));
                }
                else if (el is Slab)
                {
                    issues.AddRange(CheckForSlabProperties(el as Slab, project, designSection.Axisymm));
                }
                else if (el is FixedSupport)
                {
                    issues.AddRange(CheckForFixedSupportProperties(el as FixedSupport, project, designSection.Axisymm));
                }
                else if (el is Spring)
                {
                    issues.AddRange(CheckForSpringProperties(el as Spring, project, designSection.Axisymm));
                }
                else if (el is AnnularRing)
                {
                    issues.AddRange(CheckForAnnularRingProperties(el as AnnularRing, project));
                }
            }
            // Each surface surcharge is tested against this section, because the resistance-side
            // test takes both the surcharge and the section.
            foreach (SurfaceSurcharge surcharge in designSection.SurfaceSurchargeList)
            {
                // A surcharge on the resistance side gets a warning but still goes through its
                // property check below, so it can produce both kinds of issue.
                if (FormulasLibrary.FormulasLibrary.CheckIfSurfaceSurchargeIsOnResistanceSide(surcharge, designSection))
                {
                    ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.Unsuitable, IssueLevelEnum.Warning, ModelCheckerRes.SurfaceSurcharge_ResistanceSide, ModelCheckerRes.SurfaceSurcharge_Ignored, surcharge);
                    issues.Add(issue);
                }

                issues.AddRange(CheckForSurfaceSurchargeProperties(surcharge, project));
            }
            foreach (WallLineLoad wallLineLoad in designSection.WallLineLoadList)
            {
                issues.AddRange(CheckForWallLineLoadProperties(wallLineLoad, project));
            }

            foreach (WallSurcharge wallSurcharge in designSection.WallSurchargeList)
            {
                issues.AddRange(CheckForWallSurchargeProperties(wallSurcharge, project));
            }
            return issues;
        }

        /// <summary>
        /// Requires the four surcharge values of each enabled wall side when the stage includes
        /// surcharges. The three blocks below cannot overlap, since they cover left wall only,
        /// right wall only, and both walls. With neither wall enabled, or with Surcharges null or
        /// IncludeSurcharges false, the result is empty. Each missing value is its own critical
        /// error, so a stage with both walls enabled and nothing filled in yields eight issues.
        /// Unlike the wall checks, this method does not look at JustSlopeStabilityProject.
        /// </summary>
        private static List<ModelCheckIssue> CheckForStageProperties(Stage stage, Project project)
        {
            List<ModelCheckIssue> issues = new List<ModelCheckIssue>();

            // Left wall only: just the left-side uphill and downhill elevations and surcharges are
            // required, and the right-side values may stay empty.
            if (stage.Parent.WallLeft != null && stage.Parent.WallLeft.IsEnabled && (stage.Parent.WallRight == null || !stage.Parent.WallRight.IsEnabled))
            {
                if (stage.Surcharges != null && stage.Surcharges.IncludeSurcharges)
                {
                    // A null property object and one holding no value are treated alike. For
                    // example, an UphillElevationLeft object without a value yields one critical
                    // error naming that field.
                    if (stage.Surcharges.UphillElevationLeft == null || !stage.Surcharges.UphillElevationLeft.Value.HasValue)
                    {
                        ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Surcharge_UphillElevationLeft, ModelCheckerRes.UndefinedValue, stage.Surcharges);
                        issues.Add(issue);
                    }
                    if (stage.Surcharges.UphillSurchargeLeft == null || !stage.Surcharges.UphillSurchargeLeft.Value.HasValue)
                    {
                        ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Surcharge_UphillSurchargeLeft, ModelCheckerRes.UndefinedValue, stage.Surcharges);
                        issues.Add(issue);
                    }
                    if (stage.Surcharges.DownhillElevationLeft == null || !stage.Surcharges.DownhillElevationLeft.Value.HasValue)
                    {
                        ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Surcharge_DownhillElevationLeft, ModelCheckerRes.UndefinedValue, stage.Surcharges);
                        issues.Add(issue);
                    }
                    if (stage.Surcharges.DownhillSurchargeLeft == null || !stage.Surcharges.DownhillSurchargeLeft.Value.HasValue)
                    {
                        ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Surcharge_DownhillSurchargeLeft, ModelCheckerRes.UndefinedValue, stage.Surcharges);
                        issues.Add(issue);
                    }
                }
            }

            // Right wall only: the right-side counterpart of the block above, requiring the four
            // right-side values.
            if (stage.Parent.WallRight != null && stage.Parent.WallRight.IsEnabled && (stage.Parent.WallLeft == null || !stage.Parent.WallLeft.IsEnabled))
            {
                if (stage.Surcharges != null && stage.Surcharges.IncludeSurcharges)
                {
                    if (stage.Surcharges.UphillElevationRight == null || !stage.Surcharges.UphillElevationRight.Value.HasValue)
                    {
                        ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Surcharge_UphillElevationRight, ModelCheckerRes.UndefinedValue, stage.Surcharges);
                        issues.Add(issue);
                    }
                    if (stage.Surcharges.UphillSurchargeRight == null || !stage.Surcharges.UphillSurchargeRight.Value.HasValue)
                    {
                        ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Surcharge_UphillSurchargeRight, ModelCheckerRes.UndefinedValue, stage.Surcharges);
                        issues.Add(issue);
                    }
                    if (stage.Surcharges.DownhillElevationRight == null || !stage.Surcharges.DownhillElevationRight.Value.HasValue)
                    {
                        ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Surcharge_DownhillElevationRight, ModelCheckerRes.UndefinedValue, stage.Surcharges);
                        issues.Add(issue);
                    }
                    if (stage.Surcharges.DownhillSurchargeRight == null || !stage.Surcharges.DownhillSurchargeRight.Value.HasValue)
                    {
                        ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Surcharge_DownhillSurchargeRight, ModelCheckerRes.UndefinedValue, stage.Surcharges);
                        issues.Add(issue);
                    }
                }
            }

            // Both walls enabled: the left and right sets are required together, in the same order
            // as the single-side blocks, so issues list the left fields before the right ones.
            if (stage.Parent.WallLeft != null && stage.Parent.WallLeft.IsEnabled && stage.Parent.WallRight != null && stage.Parent.WallRight.IsEnabled)
            {
                if (stage.Surcharges != null && stage.Surcharges.IncludeSurcharges)
                {
                    if (stage.Surcharges.UphillElevationLeft == null || !stage.Surcharges.UphillElevationLeft.Value.HasValue)
                    {
                        ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Surcharge_UphillElevationLeft, ModelCheckerRes.UndefinedValue, stage.Surcharges);
                        issues.Add(issue);
                    }
                    if (stage.Surcharges.UphillSurchargeLeft == null || !stage.Surcharges.UphillSurchargeLeft.Value.HasValue)
                    {
                        ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Surcharge_UphillSurchargeLeft, ModelCheckerRes.UndefinedValue, stage.Surcharges);
                        issues.Add(issue);
                    }
                    if (stage.Surcharges.DownhillElevationLeft == null || !stage.Surcharges.DownhillElevationLeft.Value.HasValue)
                    {
                        ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Surcharge_DownhillElevationLeft, ModelCheckerRes.UndefinedValue, stage.Surcharges);
                        issues.Add(issue);
                    }
                    if (stage.Surcharges.DownhillSurchargeLeft == null || !stage.Surcharges.DownhillSurchargeLeft.Value.HasValue)
                    {
                        ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Surcharge_DownhillSurchargeLeft, ModelCheckerRes.UndefinedValue, stage.Surcharges);
                        issues.Add(issue);
                    }

                    if (stage.Surcharges.UphillElevationRight == null || !stage.Surcharges.UphillElevationRight.Value.HasValue)
                    {
                        ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Surcharge_UphillElevationRight, ModelCheckerRes.UndefinedValue, stage.Surcharges);
                        issues.Add(issue);
                    }
                    if (stage.Surcharges.UphillSurchargeRight == null || !stage.Surcharges.UphillSurchargeRight.Value.HasValue)
                    {
                        ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Surcharge_UphillSurchargeRight, ModelCheckerRes.UndefinedValue, stage.Surcharges);
                        issues.Add(issue);
                    }
                    if (stage.Surcharges.DownhillElevationRight == null || !stage.Surcharges.DownhillElevationRight.Value.HasValue)
                    {
                        ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Surcharge_DownhillElevationRight, ModelCheckerRes.UndefinedValue, stage.Surcharges);
                        issues.Add(issue);
                    }
                    if (stage.Surcharges.DownhillSurchargeRight == null || !stage.Surcharges.DownhillSurchargeRight.Value.HasValue)
                    {
                        ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Surcharge_DownhillSurchargeRight, ModelCheckerRes.UndefinedValue, stage.Surcharges);
                        issues.Add(issue);
                    }
                }
            }
            return issues;
        }

        /// <summary>
        /// Checks the mesh size, the iteration count and the arching fractions of one analysis
        /// property. It then scans every design section of the project, not only the section that
        /// owns analysisProperty, for the equivalent-slope and arching-with-clay conditions.
        /// </summary>
        private static List<ModelCheckIssue> CheckForAnalysisProperties(AnalysisProperty analysisProperty, Project project)
        {
            List<ModelCheckIssue> issues = new List<ModelCheckIssue>();
            // The 0.3 threshold is given in the M_KN_S_K system and converted to the project's
            // units, so the comparison below is made in matching units.
            PhysicalLength minDeltaMesh = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.3), UomSystemEnum.M_KN_S_K, project.ProjectUom));
            // A DeltaMesh with no value raises nothing here. For example, in a project using
            // M_KN_S_K units, 0.5 gets the warning and exactly 0.3 does not, because the test is
            // strictly greater than.
            if (analysisProperty.DeltaMesh.Value.HasValue)
            {
                if (analysisProperty.DeltaMesh.Value.Value > minDeltaMesh.Value.Value)
                {
                    ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.Unsuitable, IssueLevelEnum.Warning, ModelCheckerRes.DeltaMesh, ModelCheckerRes.DeltaMesh_warning, analysisProperty);
                    issues.Add(issue);
                }
            }
            // Fewer than ten iterations is only a warning: 9 warns and 10 does not.
            if (analysisProperty.MaxIterationNumber < 10)
            {
                ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.Unsuitable, IssueLevelEnum.Warning, ModelCheckerRes.MaxIterationNumber, ModelCheckerRes.MaxIterations_warning, analysisProperty);
                issues.Add(issue);
            }
            // The arching fractions are checked only when arching is on. A missing fraction is an
            // error, and a value outside the closed range 0 to 1 is a warning. Both ends are
            // allowed, so 0 and 1 pass while -0.1 or 1.2 warn.
            if (analysisProperty.Arching)
            {
                if (analysisProperty.ArchingMaxPassivePressure == null || !analysisProperty.ArchingMaxPassivePressure.Value.HasValue)
                {
                    ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.Error, ModelCheckerRes.ArchingMaxPassivePressureFraction, ModelCheckerRes.ValueToCheck, analysisProperty);
                    issues.Add(issue);
                }
                else if (analysisProperty.ArchingMaxPassivePressure.Value.Value < 0 || analysisProperty.ArchingMaxPassivePressure.Value.Value > 1)
                {
                    ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.Unsuitable, IssueLevelEnum.Warning, ModelCheckerRes.ArchingMaxPassivePressureFraction, ModelCheckerRes.ValueToCheck, analysisProperty);
                    issues.Add(issue);
                }
                if (analysisProperty.ArchingMinActivePressure == null || !analysisProperty.ArchingMinActivePressure.Value.HasValue)
                {
                    ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.Error, ModelCheckerRes.ArchingMinActivePressureFraction, ModelCheckerRes.ValueToCheck, analysisProperty);
                    issues.Add(issue);
                }
                else if (analysisProperty.ArchingMinActivePressure.Value.Value < 0 || analysisProperty.ArchingMinActivePressure.Value.Value > 1)
                {
                    ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.Warning, ModelCheckerRes.ArchingMinActivePressureFraction, ModelCheckerRes.ValueToCheck, analysisProperty);
                    issues.Add(issue);
                }
            }
            // Each section is tested with its own SlopeContribution and stratigraphy. The arching
            // test below, however, uses the Arching flag of the analysisProperty passed in, so
            // when that flag is on, clay in any section of the project triggers the warning.
            foreach (DesignSection designSection in project.DesignSectionList)
            {
                if (designSection.AnalysisProperty.SlopeContribution == SlopeContributionCalculationMode.EQUIVALENT_SLOPE && !designSection.Stratigraphy.HorizontalLayers)
                {
                    // Equivalent slope combined with non-horizontal layers gets a warning. Its
                    // source object is the SlopeContribution value itself rather than a section.
                    ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.NoErrorsFound, IssueLevelEnum.Warning, ModelCheckerRes.BetaEquivalent, ModelCheckerRes.BetaNaN,
                        designSection.AnalysisProperty.SlopeContribution);
                    // List.Contains compares through ModelCheckIssue's Equals. Repeated sections
                    // are kept from adding the same issue only as far as that equality treats two
                    // such issues as equal.
                    if (!issues.Contains(issue))
                    {
                        issues.Add(issue);
                    }
                }
                if (analysisProperty.Arching)
                {
                    // The same used-clay scan as in CheckForDesignSectionProperties, run for each
                    // section of the project. Null layer lists are skipped and unused layers are
                    // ignored.
                    bool clayBehaviourExists = false;
                    if (designSection.AnalysisStratigraphy.LeftWallAnalysisLayers != null)
                    {
                        foreach (AnalysisSoilLayer layer in designSection.AnalysisStratigraphy.LeftWallAnalysisLayers)
                        {
                            if (layer.SoilLayer.Soil.Behaviour == SoilBehaviourEnum.CLAY && layer.Used)
                            {
                                clayBehaviourExists = true;
                                break;
                            }
                        }
                    }
                    if (designSection.AnalysisStratigraphy.RightWallAnalysisLayers != null)
                    {
                        foreach (AnalysisSoilLayer layer in designSection.AnalysisStratigraphy.RightWallAnalysisLayers)
                        {
                            if (layer.SoilLayer.Soil.Behaviour == SoilBehaviourEnum.CLAY && layer.Used)
                            {
                                clayBehaviourExists = true;
                                break;
                            }
                        }
                    }
                    if (clayBehaviourExists)
                    {
                        // The issue names the section where clay was found, so with arching on,
                        // several clay sections can each add their own warning.
                        ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.Unsuitable, IssueLevelEnum.Warning, ModelCheckerRes.Arching, ModelCheckerRes.ArchingNotAllowedForClay, designSection);
                        if (!issues.Contains(issue))
                        {
                            issues.Add(issue);
                        }
                    }
                }
            }
            return issues;
        }
    
        /// <summary>
        /// Applies only when a tieback safety code is chosen; with TiebackSafetyCode NONE the list
        /// is empty. Each of the three factors is compared with exactly zero, so a small nonzero
        /// value such as 0.001 passes. Each zero gives its own critical error, whose source is the
        /// factor value rather than the design property object.
        /// </summary>
        private static List<ModelCheckIssue> CheckForDesignPropertyProperties(DesignProperty designProperty, Project project)
        {
            List<ModelCheckIssue> issues = new List<ModelCheckIssue>();
            if (designProperty.TiebackSafetyCode != TiebackSafetyCode.NONE)
            {
                if (designProperty.Xsi_a3 == 0)
                {
                    ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.Unsuitable, IssueLevelEnum.CriticalError,
                        ModelCheckerRes.DesignProperty_xsia3,
                        ModelCheckerRes.ValueToCheck,
                        designProperty.Xsi_a3);
                    issues.Add(issue);
                }
                if (designProperty.gammaS == 0)
                {
                    ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.Unsuitable, IssueLevelEnum.CriticalError,
                        ModelCheckerRes.DesignProperty_gammaS,
                        ModelCheckerRes.ValueToCheck,
                        designProperty.gammaS);
                    issues.Add(issue);
                }
                if (designProperty.TiebackSafetyFactor == 0)
                {
                    ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.Unsuitable, IssueLevelEnum.CriticalError,
                        ModelCheckerRes.DesignProperty_GEO,
                        ModelCheckerRes.ValueToCheck,
                        designProperty.TiebackSafetyFactor);
                    issues.Add(issue);
                }
            }
            return issues;
        }

    }

}
