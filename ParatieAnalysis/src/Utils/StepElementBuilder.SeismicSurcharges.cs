/*
 * Builds the seismic and surcharge step elements for one wall in one stage, reaching the design
 * section through stage.Parent. The outputs are a surcharge element, an earthquake element, a Wood
 * pressure element, and lists of distributed loads for the Westergaard, Wood and Mononobe Okabe
 * distributions. Several builders share the static khCurrent value, which replaces the
 * acceleration computed from the seismic options whenever it is set, and the static LeftWall flag,
 * which IsReverse compares with the wall placement to choose a sign. The Wood and Mononobe Okabe
 * list builders take one path: find the wall extent, clip it to the excavation if asked, average
 * gamma over it, compute deltaQ, and hand deltaQ divided by the height to
 * RedistributeSeismicPressures, then prepend remark elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using ParatieAnalysis.Input;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using QuaveVia;
using ParatiePlusLocalization;
using System.Windows.Documents;

namespace ParatieAnalysis.Utils
{
    public partial class StepElementBuilder
    {
        /// <summary>
        /// Every path returns a StepSurchargeElement, and its four values are non-zero only when
        /// the current stage includes surcharges. When only the previous stage did, the element is
        /// still built, with all four values zero.
        /// </summary>
        private static StepSurchargeElement BuildSurchargesElement(Wall wall, Stage stage, Project project)
        {
            double upElevSur;
            double upSurLeft;
            double downElevSur;
            double downSurLeft;
            bool includeSecondSurcharge = false;
            var designSection = stage.Parent;
            // IndexOf gives -1 for a stage not in the list and 0 for the first stage, so both skip
            // the previous-stage lookup. For the third stage (index 2) the flag is read from the
            // stage at index 1.
            if (designSection.StageList.IndexOf(stage) > 0 &&
                designSection.StageList[designSection.StageList.IndexOf(stage) - 1].Surcharges.IncludeSurcharges)
                includeSecondSurcharge = true;
            if (includeSecondSurcharge || stage.Surcharges.IncludeSurcharges)
            {
                // The previous stage had surcharges and this one does not, so zeros are emitted.
                if (includeSecondSurcharge && !stage.Surcharges.IncludeSurcharges)
                {
                    upElevSur = 0;
                    upSurLeft = 0;
                    downElevSur = 0;
                    downSurLeft = 0;
                }
                else if (stage.Surcharges.IncludeSurcharges)
                {
                    // LEFT walls read the "Left" fields and all other placements read the "Right"
                    // fields. The local names keep "Left" for both cases.
                    if (wall.WallPlacement == WallPlacementEnum.LEFT)
                    {
                        // A field with no value becomes 0, so a partly filled surcharge record
                        // still yields an element.
                        upElevSur = stage.Surcharges.UphillElevationLeft.Value.HasValue
                            ? stage.Surcharges.UphillElevationLeft.Value.Value
                            : 0;
                        upSurLeft = stage.Surcharges.UphillSurchargeLeft.Value.HasValue
                            ? stage.Surcharges.UphillSurchargeLeft.Value.Value
                            : 0;
                        downElevSur = stage.Surcharges.DownhillElevationLeft.Value.HasValue
                            ? stage.Surcharges.DownhillElevationLeft.Value.Value
                            : 0;
                        downSurLeft = stage.Surcharges.DownhillSurchargeLeft.Value.HasValue
                            ? stage.Surcharges.DownhillSurchargeLeft.Value.Value
                            : 0;
                    }
                    else
                    {
                        // Any placement other than LEFT takes this branch, not only RIGHT.
                        upElevSur = stage.Surcharges.UphillElevationRight.Value.HasValue
                            ? stage.Surcharges.UphillElevationRight.Value.Value
                            : 0;
                        upSurLeft = stage.Surcharges.UphillSurchargeRight.Value.HasValue
                            ? stage.Surcharges.UphillSurchargeRight.Value.Value
                            : 0;
                        downElevSur = stage.Surcharges.DownhillElevationRight.Value.HasValue
                            ? stage.Surcharges.DownhillElevationRight.Value.Value
                            : 0;
                        downSurLeft = stage.Surcharges.DownhillSurchargeRight.Value.HasValue
                            ? stage.Surcharges.DownhillSurchargeRight.Value.Value
                            : 0;
                    }
                }
                else
                {
                    upElevSur = 0;
                    upSurLeft = 0;
                    downElevSur = 0;
                    downSurLeft = 0;
                }

                return new StepSurchargeElement(upElevSur, upSurLeft, downElevSur, downSurLeft);
            }

            // Neither this stage nor the previous one includes surcharges.
            upElevSur = 0;
            upSurLeft = 0;
            downElevSur = 0;
            downSurLeft = 0;
            return new StepSurchargeElement(upElevSur, upSurLeft, downElevSur, downSurLeft);
        }
        /// <summary>
        /// Returns true when the left flag is set and the wall is RIGHT, or the flag is clear and
        /// the wall is LEFT. It returns null only when the flag itself is null, and callers turn
        /// that null into the non-reversed case.
        /// </summary>
        static bool? IsReverse(bool? LeftW, Wall wall)
        {
            if (!LeftW.HasValue)
                return null;
            // A placement other than LEFT or RIGHT gives false for either flag value, so it is
            // never reversed.
            return LeftW.Value && wall.WallPlacement == WallPlacementEnum.RIGHT ||
                !LeftW.Value && wall.WallPlacement == WallPlacementEnum.LEFT;
        }
        /// <summary>
        /// Builds the earthquake element for one wall and stage, or returns null under Eurocode
        /// when the response factor is exactly 0. The user flag is passed through unchanged.
        /// </summary>
        private static StepEarthquakeElement BuildStepEarthQuakeElementForWall(Stage stage, Wall wall, bool user = false)
        {
            var designSection = stage.Parent;
            // When khCurrent is set it is used as is. Otherwise the design acceleration comes from
            // the Eurocode formula for the Eurocode method and from the NTC formula for every
            // other method.
            var khCurrent = StepElementBuilder.khCurrent ??
                (designSection.SeismicOptions.ResponseFactorRegulationMethod == ResponseFactorRegulationMethodsEnum.Eurocode ?           //eurocode
                FormulasLibrary.FormulasLibrary.CalculateDesignAccelerationForEurocode(designSection.SeismicOptions) :
                FormulasLibrary.FormulasLibrary.CalculateDesignAccelerationForNtc(designSection.SeismicOptions));

            var verticalAccelerationUphill = designSection.SeismicOptions.VerticalAccelerationUphill;
            var verticalAccelerationBelow = designSection.SeismicOptions.VerticalAccelerationDownhill;
            var slopeAngleUphill = ModelAnalyzer.GetSlopeAngleForWallOnUphillSide(stage, wall);
            var slopeAngleDownhill = ModelAnalyzer.GetSlopeAngleForWallOnDownhillSide(stage, wall);
            // The drive-side and resist-side delta/phi values are read from the Left getters for
            // LEFT walls and from the Right getters for all other placements.
            var ositaDriveGammaResist = wall.WallPlacement == WallPlacementEnum.LEFT
                    ? SoilAnalyzer.GetDeltaPhiLeftDriveOnStage(stage) :
                    SoilAnalyzer.GetDeltaPhiRightDriveOnStage(stage);
            var ositaResistGammaResist = wall.WallPlacement == WallPlacementEnum.LEFT
                    ? SoilAnalyzer.GetDeltaPhiLeftResistOnStage(stage) :
                    SoilAnalyzer.GetDeltaPhiRightResistOnStage(stage);
            var responseFactorValue = designSection.SeismicOptions.ResponseFactor;
            // The test is "!= false", so a null option counts as pervious. Null and true give 1,
            // and only false gives 0.
            var waterPerviousSoilValue = designSection.SeismicOptions.IsWaterPerviousSoil != false ? 1 : 0;
            var pw = designSection.SeismicOptions.ExcessPorePressureParameter;
            // This check runs only after kh is computed. A response factor that is null or has no
            // value never triggers it.
            if (designSection.SeismicOptions.ResponseFactorRegulationMethod == ResponseFactorRegulationMethodsEnum.Eurocode && responseFactorValue != null && responseFactorValue.Value.HasValue && responseFactorValue.Value.Value == 0)
            {
                return null;
            }
            // An unset LeftWall makes IsReverse return null, which GetValueOrDefault below turns
            // into false.
            var LeftWallCaso = IsReverse(StepElementBuilder.LeftWall, wall);
            // Both vertical accelerations are scaled by kh: with kh 0.15 and
            // VerticalAccelerationUphill 0.5, the uphill value is 0.075. Slope angles are
            // converted from radians to degrees, so 0.5236 becomes about 30. Every other nullable
            // here is read with .Value.Value and must therefore hold a value.
            return new StepEarthquakeElement(khCurrent.Value.Value, khCurrent.Value.Value * verticalAccelerationUphill.Value.Value, khCurrent.Value.Value * verticalAccelerationBelow.Value.Value,
                                             slopeAngleUphill.Value.Value * (180 / Math.PI), ositaDriveGammaResist.Value.Value, slopeAngleDownhill.Value.Value * (180 / Math.PI), ositaResistGammaResist.Value.Value,
                                             waterPerviousSoilValue, pw.Value.Value, user, LeftWallCaso.GetValueOrDefault());
        }
        // Wood type method pressure distribution
        public static StepWoodElement BuildStepWoodElementForWall(Stage stage, Wall wall, double woodPercentage)
        {
            var designSection = stage.Parent;
            double wallMinElevation = 0;
            double wallMaxElevation = 0;
            // Item1 of the wall extent is taken as the lower bound and Item2 as the upper bound.
            var wallDims = ModelAnalyzer.GetWallExtension(wall, designSection);
            wallMinElevation = wallDims.Item1.Value.Value;
            wallMaxElevation = wallDims.Item2.Value.Value;
            // Unless thrust runs to the wall bottom, the range is narrowed to its overlap with the
            // excavation bounds. For a wall from -15 to 0 and an excavation from -6 to 0, the
            // range becomes -6 to 0. A zero-height result returns null.
            if (!designSection.SeismicOptions.IsThrustCalculatedToBottomWall)
            {
                var excavationBounds = ModelAnalyzer.GetExcavationElevationAroundWall(wall, stage);
                wallMinElevation = Math.Max(wallMinElevation, excavationBounds.Item1.Value.Value);
                wallMaxElevation = Math.Min(wallMaxElevation, excavationBounds.Item2.Value.Value);
                if (wallMinElevation == wallMaxElevation) { return null; }
            }
            var gammaAverage = CalculateGammaAverage(wallMinElevation, wallMaxElevation, wall, stage, true);
            // The fallback is the maximum horizontal unit acceleration for soil, with no switch on
            // the regulation method, unlike the earthquake builder.
            var khCurrent = StepElementBuilder.khCurrent ??
                designSection.SeismicOptions.CalculateMaxHorizontalUnitAccelerationForSoil();
            // A kh with no value counts as 0, which gives a zero pressure. With kh 0.2,
            // woodPercentage 1, average gamma 19 and height 6, the pressure is 0.2 × 1 × 19 × 6 =
            // 22.8.
            double appliedPressure =
                (khCurrent != null && khCurrent.Value.HasValue ? khCurrent.Value.Value : 0) *
                woodPercentage * gammaAverage * (wallMaxElevation - wallMinElevation);
            var caso = IsReverse(StepElementBuilder.LeftWall, wall);
            // The sign is -1 when reversed and 1 otherwise, including when IsReverse returns null.
            // The same value goes to both ends, so the pressure is uniform, for example -22.8 at
            // both the bottom and the top.
            var isReverse = caso.HasValue ? (caso.Value ? -1 : 1) : 1;
            return new StepWoodElement(isReverse * appliedPressure, isReverse * appliedPressure,
                                        wallMinElevation, wallMaxElevation);
        }
        // Westergaard type method pressure distribution
        private static List<IBaseStageElement> CreateWestergaardOverpressures(Project project, Wall wall, Stage stage, List<SoilProperties> validSoilPropertiesList)
        {
            // Only the design section's left or right wall produces loads, and any other wall
            // yields an empty list. The drive side comes first, then the resist side, each
            // preceded by one remark.
            var distributedLoads = new List<IBaseStageElement>();
            var designSection = stage.Parent;
            // left wall
            if (wall == designSection.WallLeft)
            {
                // If both the wall and WallLeft are null, the equality above holds, so this null
                // test is what stops the build. A disabled wall also yields an empty list.
                if (designSection.WallLeft != null && designSection.WallLeft.IsEnabled)
                {
                    var wallName = ElementNameTranslator.TranslateElement(designSection.WallLeft, designSection.WallLeft.Name);
                    var surchargesDrive = CreateWestergaardOverpressuresForWall(project, stage, designSection.WallLeft, true);
                    var surchargesResist = CreateWestergaardOverpressuresForWall(project, stage, designSection.WallLeft, false);
                    // A side with no intervals adds nothing, not even its remark.
                    if (surchargesDrive.Count > 0)
                    {
                        distributedLoads.Add(new RemarkElement("Adding Westergaard overpressures on wall " + wallName + " on " + "Drive" + " side"));
                        distributedLoads.AddRange(surchargesDrive);
                    }
                    if (surchargesResist.Count > 0)
                    {
                        distributedLoads.Add(new RemarkElement("Adding Westergaard overpressures on wall " + wallName + " on " + "Resist" + " side"));
                        distributedLoads.AddRange(surchargesResist);
                    }
                }
            }
            // right wall
            else if (wall == designSection.WallRight)
            {
                if (designSection.WallRight != null && designSection.WallRight.IsEnabled)
                {
                    var wallName = ElementNameTranslator.TranslateElement(designSection.WallRight, designSection.WallRight.Name);
                    var surchargesDrive = CreateWestergaardOverpressuresForWall(project, stage, designSection.WallRight, true);
                    var surchargesResist = CreateWestergaardOverpressuresForWall(project, stage, designSection.WallRight, false);
                    if (surchargesDrive.Count > 0)
                    {
                        distributedLoads.Add(new RemarkElement("Adding Westergaard overpressures on wall " + wallName + " on " + "Drive" + " side"));
                        distributedLoads.AddRange(surchargesDrive);
                    }
                    if (surchargesResist.Count > 0)
                    {
                        distributedLoads.Add(new RemarkElement("Adding Westergaard overpressures on wall " + wallName + " on " + "Resist" + " side"));
                        distributedLoads.AddRange(surchargesResist);
                    }
                }
            }
            return distributedLoads;
        }
        private static List<IBaseStageElement> CreateWestergaardOverpressuresForWall(Project project, Stage stage, Wall wall, bool isDriveSide)
        {
            // Creates one DistributedLoadElement per interval from SoilAnalyzer, in the order the
            // intervals arrive. Each load varies from the lower-elevation surcharge to the
            // top-elevation surcharge. Every interval field must hold a value.
            var distributedLoads = new List<IBaseStageElement>();
            var wallName = ElementNameTranslator.TranslateElement(wall, wall.Name);
            var intervals = SoilAnalyzer.CreateWestergaardOverpressuresIntervalsForWall(project, stage, wall, isDriveSide);
            foreach (var i in intervals)
            {
                var lowerElevation = i.LowerElevation.Value.Value;
                var lowerSurchargeValue = i.SurchargeAtLowerElevation.Value.Value;
                var topElevation = i.TopElevation.Value.Value;
                var topSurchargeValue = i.SurchargeAtTopElevation.Value.Value;
                var load = new DistributedLoadElement(true, wallName,
                                                      lowerElevation, lowerSurchargeValue, topElevation, topSurchargeValue,
                                                      1, false, false);
                distributedLoads.Add(load);
            }
            return distributedLoads;
        }
        // Wood type method pressure distribution
        public static List<IBaseStageElement> CreateWoodSeismicSurcharges(Project project, Wall wall, Stage stage, List<SoilProperties> validSoilPropertiesList)
        {
            // The two wall checks are separate ifs rather than else-if. A null list from the
            // per-wall builder, which comes from a zero-height range, is skipped.
            var distributedLoads = new List<IBaseStageElement>();
            var designSection = stage.Parent;
            if (wall == designSection.WallLeft)
            {
                if (designSection.WallLeft != null && designSection.WallLeft.IsEnabled)
                {
                    var seismicSurcharges = CreateWoodSeismicSurchargesForWall(project, stage, designSection.WallLeft);
                    if (seismicSurcharges != null) { distributedLoads.AddRange(seismicSurcharges); }
                }
            }
            if (wall == designSection.WallRight)
            {
                if (designSection.WallRight != null && designSection.WallRight.IsEnabled)
                {
                    var seismicSurcharges = CreateWoodSeismicSurchargesForWall(project, stage, designSection.WallRight);
                    if (seismicSurcharges != null) { distributedLoads.AddRange(seismicSurcharges); }
                }
            }
            return distributedLoads;
        }
        // Wood type method pressure distribution
        private static List<IBaseStageElement> CreateWoodSeismicSurchargesForWall(Project project, Stage stage, Wall wall)
        {
            var designSection = stage.Parent;
            var wallName = ElementNameTranslator.TranslateElement(wall, wall.Name);
            double minElevation = 0;
            double maxElevation = 0;
            // The extent and clipping follow the same rule as BuildStepWoodElementForWall. The
            // null return on a zero-height range also keeps the divisions by the height below away
            // from zero.
            var dims = ModelAnalyzer.GetWallExtension(wall, designSection);
            minElevation = dims.Item1.Value.Value;
            maxElevation = dims.Item2.Value.Value;
            if (!designSection.SeismicOptions.IsThrustCalculatedToBottomWall)
            {
                var excavationBounds = ModelAnalyzer.GetExcavationElevationAroundWall(wall, stage);
                minElevation = Math.Max(minElevation, excavationBounds.Item1.Value.Value);
                maxElevation = Math.Min(maxElevation, excavationBounds.Item2.Value.Value);
                if (minElevation == maxElevation) { return null; }
            }
            var gammaAverage = CalculateGammaAverage(minElevation, maxElevation, wall, stage, true);
            // Unlike BuildStepWoodElementForWall, a kh with no value is not defaulted here, so
            // khCurrent must hold a value.
            var khCurrent = StepElementBuilder.khCurrent ??
                designSection.SeismicOptions.CalculateMaxHorizontalUnitAccelerationForSoil();
            // deltaQ is kh × gamma × H², and dividing by H gives kh × gamma × H as the intensity.
            // With kh 0.2, gamma 20 and H 5, deltaQ is 100 and the intensity passed on is 20.
            double deltaQ = khCurrent.Value.Value * gammaAverage *
                (maxElevation - minElevation) * (maxElevation - minElevation);
            var distributedLoads = RedistributeSeismicPressures(deltaQ / (maxElevation - minElevation),
                                                                maxElevation, minElevation,
                                                                wall, designSection.SeismicOptions);
            // RedistributeSeismicPressures always adds exactly one load, so this branch runs
            // whenever the method gets this far. Inserting at indices 0 to 5 places the six
            // remarks ahead of the load, in this order.
            if (distributedLoads.Count > 0)
            {
                distributedLoads.Insert(0, new RemarkElement("Defining seismic surcharge pressures on wall "
                    + wallName));
                distributedLoads.Insert(1, new RemarkElement("         min elevation = "
                    + minElevation.ToString()));
                distributedLoads.Insert(2, new RemarkElement("         max elevation = "
                    + maxElevation.ToString()));
                distributedLoads.Insert(3, new RemarkElement("         average gamma = "
                    + gammaAverage.ToString()));
                // The label reads amax/g, but the value printed is the kh used in deltaQ.
                distributedLoads.Insert(4, new RemarkElement("                amax/g = "
                    + khCurrent.Value.Value.ToString()));
                distributedLoads.Insert(5, new RemarkElement("                deltaQ = "
                    + deltaQ.ToString()));
            }
            return distributedLoads;
        }
        // Mononobe Okabe type method pressure distribution
        public static List<IBaseStageElement> CreateMononobeOkabeSeismicSurcharges(Project project, Wall wall, Stage stage, List<SoilProperties> validSoilPropertiesList)
        {
            // Unlike the Westergaard and Wood entry points, this one does not check that the wall
            // is the design section's left or right wall. Any non-null enabled wall is processed.
            var distributedLoads = new List<IBaseStageElement>();
            if (wall != null && wall.IsEnabled)
            {
                var seismicSurcharges = CreateMononobeOkabeSeismicSurchargesForWall(project, stage, wall);
                if (seismicSurcharges != null) { distributedLoads.AddRange(seismicSurcharges); }
            }
            return distributedLoads;
        }
        // Mononobe Okabe type method pressure distribution
        private static List<IBaseStageElement> CreateMononobeOkabeSeismicSurchargesForWall(Project project, Stage stage, Wall wall)
        {
            var designSection = stage.Parent;
            var wallName = ElementNameTranslator.TranslateElement(wall, wall.Name);
            double minElevation = 0;
            double maxElevation = 0;
            var dims = ModelAnalyzer.GetWallExtension(wall, designSection);
            minElevation = dims.Item1.Value.Value;
            maxElevation = dims.Item2.Value.Value;
            if (!designSection.SeismicOptions.IsThrustCalculatedToBottomWall)
            {
                var excavationBounds = ModelAnalyzer.GetExcavationElevationAroundWall(wall, stage);
                minElevation = Math.Max(minElevation, excavationBounds.Item1.Value.Value);
                maxElevation = Math.Min(maxElevation, excavationBounds.Item2.Value.Value);
                if (minElevation == maxElevation) { return null; }
            }
            var gammaAverage = CalculateGammaAverage(minElevation, maxElevation, wall, stage, true);
            // Here deltaQ is also scaled by the B option, which must hold a value.
            var betaValue = designSection.SeismicOptions.B;
            // kh is chosen the same way as in BuildStepEarthQuakeElementForWall: the override
            // first, then the Eurocode or NTC design acceleration.
            var khCurrent = StepElementBuilder.khCurrent ??
                (designSection.SeismicOptions.ResponseFactorRegulationMethod == ResponseFactorRegulationMethodsEnum.Eurocode ?           //eurocode
                FormulasLibrary.FormulasLibrary.CalculateDesignAccelerationForEurocode(designSection.SeismicOptions) :
                FormulasLibrary.FormulasLibrary.CalculateDesignAccelerationForNtc(designSection.SeismicOptions));
            // With B 1, kh 0.1, gamma 18 and H 10, deltaQ is 1 × 0.1 × 18 × 100 = 180, and the
            // intensity passed on is 18.
            double deltaQ = betaValue.Value.Value * khCurrent.Value.Value * gammaAverage *
                (maxElevation - minElevation) * (maxElevation - minElevation);
            var distributedLoads = RedistributeSeismicPressures(deltaQ / (maxElevation - minElevation),
                                                                maxElevation, minElevation,
                                                                wall, designSection.SeismicOptions);
            if (distributedLoads.Count > 0)
            {
                distributedLoads.Insert(0, new RemarkElement("Defining seismic surcharge pressures on wall "
                    + wallName));
                distributedLoads.Insert(1, new RemarkElement("         min elevation = "
                    + minElevation.ToString()));
                distributedLoads.Insert(2, new RemarkElement("         max elevation = "
                    + maxElevation.ToString()));
                distributedLoads.Insert(3, new RemarkElement("         average gamma = "
                    + gammaAverage.ToString()));
                // The only difference in these remarks from the Wood builder is this kh label.
                distributedLoads.Insert(4, new RemarkElement("                    kh = "
                    + khCurrent.Value.Value.ToString()));
                distributedLoads.Insert(5, new RemarkElement("                deltaQ = "
                    + deltaQ.ToString()));
            }
            return distributedLoads;
        }
        /// <summary>
        /// Turns one intensity into a single trapezoidal load. The top value is totalIntensity ×
        /// Alpha1 × ExitCosine and the bottom value is totalIntensity × Alpha2 × ExitCosine.
        /// Alpha1, Alpha2 and ExitCosine must all hold values.
        /// </summary>
        private static List<IBaseStageElement> RedistributeSeismicPressures(double totalIntensity,
                                                                            double topElevation, double bottomElevation,
                                                                            Wall wall, SeismicOptions seismicOptions)
        {
            var distributedLoads = new List<IBaseStageElement>();
            var wallName = ElementNameTranslator.TranslateElement(wall, wall.Name);
            double alpha1 = seismicOptions.Alpha1.Value.Value;
            double alpha2 = seismicOptions.Alpha2.Value.Value;
            double intensity1 = totalIntensity * alpha1 * wall.ExitCosine.Value.Value;
            double intensity2 = totalIntensity * alpha2 * wall.ExitCosine.Value.Value;
            // The constructor takes the bottom elevation and value before the top ones. With an
            // intensity of 20, Alpha1 0.5, Alpha2 1 and ExitCosine 1, the load runs from 20 at the
            // bottom to 10 at the top.
            var load = new DistributedLoadElement(true, wallName, bottomElevation, intensity2, topElevation, intensity1, 1, false, false);
            distributedLoads.Add(load);
            return distributedLoads;
        }
        private static List<IBaseStageElement> CreatePressureFromWallInertia(Project project, Wall wall, Stage stage)
        {
            // Follows the Westergaard wrapper pattern but uses two separate ifs. A wall that is
            // neither the left nor the right wall, or is disabled, yields an empty list.
            var distributedLoads = new List<IBaseStageElement>();
            var designSection = stage.Parent;
            // left wall
            if (wall == designSection.WallLeft)
            {
                if (designSection.WallLeft != null && designSection.WallLeft.IsEnabled)
                {
                    var wallName = ElementNameTranslator.TranslateElement(designSection.WallLeft, designSection.WallLeft.Name);
                    var inertiaLoads = CreatePressureFromWallInertiaForWall(project, stage, designSection.WallLeft);
                    // The remark and the loads are added only when the per-wall result is non-null
                    // and non-empty.
                    if (inertiaLoads != null && inertiaLoads.Count > 0)
                    {
                        distributedLoads.Add(new RemarkElement("Include pressure contribution from wall: " + wallName));
                        distributedLoads.AddRange(inertiaLoads);
                    }
                }
            }
            // right wall
            if (wall == designSection.WallRight)
            {
                if (designSection.WallRight != null && designSection.WallRight.IsEnabled)
                {
                    var wallName = ElementNameTranslator.TranslateElement(designSection.WallRight, designSection.WallRight.Name);
                    var inertiaLoads = CreatePressureFromWallInertiaForWall(project, stage, designSection.WallRight);
                    if (inertiaLoads != null && inertiaLoads.Count > 0)
                    {
                        distributedLoads.Add(new RemarkElement("Include pressure contribution from wall: " + wallName));
                        distributedLoads.AddRange(inertiaLoads);
                    }
                }
            }
            return distributedLoads;
        }
    }
}
