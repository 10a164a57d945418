/*
 * Turns the soil and seismic settings of a design section into analysis stage elements for one
 * stage. It creates uniform loads from the wall's own seismic inertia, and remarks where such
 * loads exist. It also redefines friction angle, thrust coefficients, effective cohesion and
 * undrained shear strength for each enabled wall. Per-stage soil changes become step change
 * elements. The builders append to a shared stageElements list, so elements come out in call
 * order, and each wall is handled twice: drive side (true), then resistant side (false). A
 * separate helper computes a thickness-weighted average unit weight of soil, with or without
 * water.
 */
using QuaveVia;
using FormulasLibrary;
using log4net;
using ParatiePlusLocalization;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using ParatieAnalysis.Input;
using System;
using System.Collections.Generic;
using System.Formats.Tar;
using System.Linq;
using System.Windows.Markup;
using SolreNix;
using WallElement = ParatiePlusModel.Model.ModelObject.WallElement;

namespace ParatieAnalysis.Utils
{
    public partial class StepElementBuilder
    {
        /// <summary>
        /// Builds uniform distributed loads that stand for the horizontal inertia of the wall's own
        /// mass. Each wall or combined-wall element of this wall, clipped to the loaded elevation
        /// range, gets one load equal to kh times its equivalent area per unit, its unit weight and
        /// the wall's ExitCosine. Returns null when the range collapses to zero height. Otherwise
        /// it returns a list, which is empty when no load is produced.
        /// </summary>
        private static List<IBaseStageElement> CreatePressureFromWallInertiaForWall(Project project, Stage stage, Wall wall)
        {
            DesignSection designSection = stage.Parent;
            // The kh formula depends on the regulation method. Eurocode uses the Eurocode
            // acceleration and every other method uses the NTC one.
            PhysicalPure khValue = designSection.SeismicOptions.ResponseFactorRegulationMethod == ResponseFactorRegulationMethodsEnum.Eurocode ?
                FormulasLibrary.FormulasLibrary.CalculateDesignAccelerationForEurocode(designSection.SeismicOptions) :
                FormulasLibrary.FormulasLibrary.CalculateDesignAccelerationForNtc(designSection.SeismicOptions);

            // Translated wall identifier that every load created below is attached to.
            string wallIdStr = ElementNameTranslator.TranslateElement(wall, wall.Name);

            double zMin = 0;
            double zMax = 0;
            // The first item of the extension is taken as the top (zMax) and the second as the
            // bottom (zMin) of the wall.
            var wallExtension = ModelAnalyzer.GetWallExtension(wall, designSection);
            zMax = wallExtension.Item1.Value.Value;
            zMin = wallExtension.Item2.Value.Value;

            // When the thrust is not taken down to the wall bottom, the range is merged with the
            // excavation elevations around the wall. Max on the top and Min on the bottom can only
            // widen it, never shrink it.
            if (!designSection.SeismicOptions.IsThrustCalculatedToBottomWall)
            {
                var calculatedElevations = ModelAnalyzer.GetExcavationElevationAroundWall(wall, stage);
                zMax = Math.Max(zMax, calculatedElevations.Item1.Value.Value);
                zMin = Math.Min(zMin, calculatedElevations.Item2.Value.Value);

                // A zero-height range yields null rather than an empty list, so callers must test
                // for null before using the result.
                if (zMax == zMin)
                {
                    return null;
                }
            }
            // Filled with one load per contributing element, in StructuralElementList order.
            List<IBaseStageElement> output = new List<IBaseStageElement>();

            foreach (var structEl in designSection.StructuralElementList)
            {
                // These stay at zero for elements that do not belong to this wall or lie outside
                // the range. The zero pressure or zero length then makes the test further down
                // skip them.
                double gammaW = 0;
                double staticMoment = 0;
                double startZ = 0;
                double endZ = 0;

                if (structEl is WallElement)
                {
                    var wallEl = structEl as WallElement;
                    // Strict inequalities: an element that only touches zMin or zMax at a single
                    // point does not count. Only elements whose Wall is this wall are taken.
                    if (wallEl.Z.Value.Value > zMin && wallEl.ZMin.Value.Value < zMax && wallEl.Wall == wall)
                    {
                        startZ = Math.Min(zMax, wallEl.Z.Value.Value);   //  telo dell'elemento completamente contenuto nel muro
                        endZ = Math.Max(zMin, wallEl.ZMin.Value.Value);        //  punto di zeta minimo contenuto nel muro
                        // Section equivalent area per unit length. Multiplied by the unit weight
                        // below, it gives the weight per unit height that kh scales.
                        staticMoment = FormulasLibrary.FormulasLibrary.CalculateSectionEquivalentAreaPerUnit(((WallElement)structEl).Section);

                        // For sheet piles the unit weight comes from the steel material
                        // and is left at 0 when no density is set, which suppresses the load. The
                        // other section types dereference the densities without null checks.
                        if (wallEl.Section.SectionType == WallSectionTypeEnum.SHEETPILES)
                        {
                            if (wallEl.Section.SteelMaterial.Density != null)
                            {
                                if (wallEl.Section.SteelMaterial.Density.Value != null)
                                {
                                    gammaW = wallEl.Section.SteelMaterial.Density.Value.Value;
                                }
                            }
                        }
                        else
                        {
                            // A section with no steel section type takes the concrete density, and
                            // any other section takes the steel density.
                            gammaW = (wallEl.Section.SteelSectionType == SteelSectionTypeEnum.None ? wallEl.Section.ConcreteMaterial.Density.Value.Value : wallEl.Section.SteelMaterial.Density.Value.Value);
                        }

                    }
                }
                else if (structEl is CombinedWallElement)
                {
                    var combinedWallEl = structEl as CombinedWallElement;
                    if (combinedWallEl.Z.Value.Value > zMin && combinedWallEl.ZMin.Value.Value < zMax && combinedWallEl.Wall == wall)
                    {
                        startZ = Math.Min(zMax, combinedWallEl.Z.Value.Value);   //  telo dell'elemento completamente contenuto nel muro
                        endZ = Math.Max(zMin, combinedWallEl.ZMin.Value.Value);        //  punto di zeta minimo contenuto nel muro
                        double elStaticMoment = FormulasLibrary.FormulasLibrary.CalculateSectionEquivalentAreaPerUnit(((CombinedWallElement)structEl).Section);
                        // Combined wall elements count the single-section area twice, so the load
                        // doubles for the same density and kh.
                        staticMoment = 2 * elStaticMoment;

                        // Same density rule as for plain wall elements. A sheet pile with no steel
                        // density keeps gammaW at 0, and no load is produced for it.
                        if (((CombinedWallElement)structEl).Section.SectionType == WallSectionTypeEnum.SHEETPILES)
                        {
                            if (((CombinedWallElement)structEl).Section.SteelMaterial.Density != null)
                            {
                                if (((CombinedWallElement)structEl).Section.SteelMaterial.Density.Value != null)
                                {
                                    gammaW = ((CombinedWallElement)structEl).Section.SteelMaterial.Density.Value.Value;
                                }
                            }
                        }
                        else
                        {
                            gammaW = ((CombinedWallElement)structEl).Section.SteelSectionType == SteelSectionTypeEnum.None ? ((CombinedWallElement)structEl).Section.ConcreteMaterial.Density.Value.Value : ((CombinedWallElement)structEl).Section.SteelMaterial.Density.Value.Value;
                        }

                    }
                }
                // khCurrent, when not null, takes priority over the kh computed above. Example: kh
                // 0.2, area 0.5, gammaW 25 and ExitCosine -1 give 0.2 × 0.5 × 25 × -1 = -2.5. The
                // sign follows the wall's exit direction.
                double pressureValue = (khCurrent == null ? khValue.Value.Value : khCurrent.Value.Value) * staticMoment * gammaW * wall.ExitCosine.Value.Value;
                
                // Skips elements with no weight, no kh or no clipped height. This includes every
                // element that failed the ownership or overlap test.
                if (Math.Abs(pressureValue) > 0 && Math.Abs(endZ - startZ) > 0)
                {
                    // A null result from IsReverse is treated as false by GetValueOrDefault.
                    bool? revert = IsReverse(LeftWall, wall);
                    // Start and end values are equal, so the load is uniform from startZ down to
                    // endZ.
                    DistributedLoadElement el_press = new DistributedLoadElement(true, wallIdStr, startZ, pressureValue, endZ, pressureValue, 1, false, revert.GetValueOrDefault()); // OnTopOfLatest = true
                    output.Add(el_press);
                }
            }

            // The remark is put first only when at least one load exists, so an empty result stays
            // empty.
            if (output.Count > 0)
            {
                output.Insert(0, new RemarkElement("Include wall contribution"));
            }
            return output;
        }
        /// <summary>
        /// Returns the average unit weight of the soil on one side of the wall between
        /// bottomElevation and topElevation. Each layer segment overlapping the interval adds its
        /// clipped thickness times a unit weight, and the sum is divided by the interval height.
        /// Saturated weight is used only below the water level, only when considerWater is true,
        /// and only for soil that is not water pervious. The interval must have non-zero height,
        /// because the result is divided by it.
        /// </summary>
        private static double CalculateGammaAverage(double bottomElevation, double topElevation, Wall wall, Stage currentStage, bool considerWater = true)
        {
            double gamma = 0;
            // A positive ExitCosine selects side 1 and any other value selects side 2. This side
            // decides which layer segments SoilAnalyzer returns for the wall.
            int side = wall.ExitCosine.Value.Value > 0 ? 1 : 2;
            DesignSection designSection = currentStage.Parent;


            var waterElevations = ModelAnalyzer.GetWaterElevationAroundWall(currentStage, wall);
            // With no water around the wall, both water elevations are set to the section ZMin.
            // The water level then sits at the section bottom and soil above it counts as dry.
            if (waterElevations == null)
            {
                waterElevations = new Tuple<PhysicalLength, PhysicalLength>(new PhysicalLength(currentStage.Parent.ZMin.Value.Value),
                    new PhysicalLength(currentStage.Parent.ZMin.Value.Value));
            }
            // The second water elevation is the level that splits dry from submerged soil below.
            double zWatMax = waterElevations.Item2.Value.Value;
            bool isWaterPerviousSoil = designSection.SeismicOptions.IsWaterPerviousSoil;

            foreach (var soilLayer in designSection.Stratigraphy.SoilLayers)
            {
                // Each layer may appear as several (start, end) segments on this side of the wall.
                // A null result means the layer adds nothing.
                System.Collections.Generic.List<Tuple<double, double>> elevations = SoilAnalyzer.GetElevationsForSoilOnWall(currentStage, soilLayer, designSection.Stratigraphy, wall, side);
                if (elevations != null)
                {
                    foreach (var elev in elevations)
                    {
                        double layerStart = elev.Item1;
                        double layerEnd = elev.Item2;

                        // Overlap test inclusive at both ends. The segment is then clipped to the
                        // requested interval.
                        if (layerEnd >= bottomElevation && layerStart <= topElevation)
                        {
                            double startingPoint = Math.Max(layerStart, bottomElevation);
                            double endingPoint = Math.Min(layerEnd, topElevation);
                            // The layer is split at the water level only when that level lies
                            // between the clipped start and the layer end. Otherwise the whole
                            // clipped thickness falls to the dry branch.
                            if (zWatMax >= startingPoint && zWatMax <= layerEnd && considerWater)
                            {
                                // Part above water, from the water level (capped at the clipped
                                // end) up to the clipped end, always uses the dry unit weight.
                                gamma += (endingPoint - Math.Min(zWatMax, endingPoint)) * soilLayer.Soil.UnitWeightGammaDry.Value.Value;
                                if (!isWaterPerviousSoil)
                                {
                                    // Part below water uses the saturated unit weight.
                                    gamma += (Math.Min(zWatMax, endingPoint) - startingPoint) * soilLayer.Soil.UnitWeightGammaSat.Value.Value;
                                }
                                else
                                {
                                    // Water-pervious soil uses the dry unit weight below water as
                                    // well.
                                    gamma += (Math.Min(zWatMax, endingPoint) - startingPoint) * soilLayer.Soil.UnitWeightGammaDry.Value.Value;
                                }
                            }
                            else
                            {
                                gamma += (endingPoint - startingPoint) * soilLayer.Soil.UnitWeightGammaDry.Value.Value;
                            }
                        }
                    }
                }
            }
            // Example: interval 0 to 10, one layer 0 to 10, water at 4, dry 18, saturated 20. That
            // gives (10−4)×18 + (4−0)×20 = 188, and 188 / 10 = 18.8. With pervious soil it gives
            // (108 + 72) / 10 = 18.0.
            gamma /= (topElevation - bottomElevation);
            return gamma;
        }
        /// <summary>
        /// For every enabled wall with analysis layers, redefines the friction angle on the drive
        /// and resistant sides of each analysis layer. Then it redefines ka and kp unless the
        /// analysis takes them straight from the soil data. The left wall is handled completely
        /// before the right wall, and friction angle always comes before thrust coefficients for a
        /// layer.
        /// </summary>
        private static void CreateThrustCoefficientAndFrictionAngleForStep(Project project, Stage stage, DesignAssumption designAssumption,
            StepDependentDataContainer lastAssignedStepData, StepDependentDataContainer lastForcedStepData,
            List<SoilProperties> validSoilPropertiesList, List<IBaseStageElement> stageElements)
        {

            DesignSection designSection = stage.Parent;
            bool leftWall = designSection.WallLeft != null && designSection.WallLeft.IsEnabled;
            bool rightWall = designSection.WallRight != null && designSection.WallRight.IsEnabled;
            bool reDefineKaKp = true;
            // With UseKaKp the coefficients come from the soil data, so only friction angles are
            // redefined for this stage.
            if (designSection.AnalysisProperty.UseKaKp)
            {
                Logger.Debug("Thrust coefficients are defined in the SOIL data; no step ridefinition required");
                reDefineKaKp = false;
            }

            int currentStage = designSection.StageList.IndexOf(stage);

            // A missing wall, a disabled wall, missing analysis stratigraphy or a null layer list
            // each skip that wall without error.
            if (leftWall && designSection.AnalysisStratigraphy != null && designSection.AnalysisStratigraphy.LeftWallAnalysisLayers != null)
            {
                foreach (var analysisSoilLayer in designSection.AnalysisStratigraphy.LeftWallAnalysisLayers)
                {
                    // Narrows the valid soil properties to those tied to this analysis layer's
                    // soil layer. The same subset feeds all four calls for the layer.
                    var soilPropertiesList = GetSoilPropertiesListFromSoilLayer(analysisSoilLayer.SoilLayer, validSoilPropertiesList);
                    //
                    // define the friction angle
                    //
                    RedefineFrictionAngleForWallAndLayer(
                         stage, soilPropertiesList, analysisSoilLayer.SoilLayer,
                         designSection.WallLeft, designAssumption, true,
                         ref lastAssignedStepData, ref lastForcedStepData, stageElements
                     );
                    // Same call with false for the resistant side, made after the drive side.
                    RedefineFrictionAngleForWallAndLayer(
                         stage, soilPropertiesList, analysisSoilLayer.SoilLayer,
                         designSection.WallLeft, designAssumption, false,
                         ref lastAssignedStepData, ref lastForcedStepData, stageElements
                     );
                    //
                    // define the thrust coefficients ka and kp
                    //
                    if (reDefineKaKp)
                    {
                        // lastAssignedStepData and lastForcedStepData are passed by ref. Any
                        // reassignment made by a callee updates this method's parameters and is
                        // seen by the next call here, but not by this method's own caller.
                        RedefineThrustCoefficientForWallAndLayer(
                        project, stage, soilPropertiesList, analysisSoilLayer.SoilLayer, analysisSoilLayer,
                        designSection.WallLeft, designAssumption, true,
                        ref lastAssignedStepData, ref lastForcedStepData, stageElements
                    );
                        RedefineThrustCoefficientForWallAndLayer(
                        project, stage, soilPropertiesList, analysisSoilLayer.SoilLayer, analysisSoilLayer,
                        designSection.WallLeft, designAssumption, false,
                        ref lastAssignedStepData, ref lastForcedStepData, stageElements
                    );
                    }

                }
            }

            // Same sequence for the right wall, under the same null and enabled checks.
            if (rightWall && designSection.AnalysisStratigraphy != null && designSection.AnalysisStratigraphy.RightWallAnalysisLayers != null)
            {
                foreach (var analysisSoilLayer in designSection.AnalysisStratigraphy.RightWallAnalysisLayers)
                {
                    var soilPropertiesList = GetSoilPropertiesListFromSoilLayer(analysisSoilLayer.SoilLayer, validSoilPropertiesList);
                    //
                    // define the friction angle
                    //
                    RedefineFrictionAngleForWallAndLayer(
                        stage, soilPropertiesList, analysisSoilLayer.SoilLayer,
                        designSection.WallRight, designAssumption, true,
                        ref lastAssignedStepData, ref lastForcedStepData, stageElements
                    );
                    RedefineFrictionAngleForWallAndLayer(
                        stage, soilPropertiesList, analysisSoilLayer.SoilLayer,
                        designSection.WallRight, designAssumption, false,
                        ref lastAssignedStepData, ref lastForcedStepData, stageElements
                    );
                    //
                    // define the thrust coefficients ka and kp
                    //
                    if (reDefineKaKp)
                        {
                        RedefineThrustCoefficientForWallAndLayer(
                        project, stage, soilPropertiesList, analysisSoilLayer.SoilLayer, analysisSoilLayer,
                        designSection.WallRight, designAssumption, true,
                        ref lastAssignedStepData, ref lastForcedStepData, stageElements
                    );
                        RedefineThrustCoefficientForWallAndLayer(
                        project, stage, soilPropertiesList, analysisSoilLayer.SoilLayer, analysisSoilLayer,
                        designSection.WallRight, designAssumption, false,
                        ref lastAssignedStepData, ref lastForcedStepData, stageElements
                    );
                    }
                    
                }
            }

        }
       
        /// <summary>
        /// Seismic counterpart of the method above. It redefines the seismic thrust coefficients
        /// for each analysis layer of every enabled wall, drive side then resistant side, left wall
        /// before right. It does not check UseKaKp and carries no step-data containers.
        /// </summary>
        private static void CreateThrustCoefficientForEarthQuake(Project project, Stage stage, DesignAssumption designAssumption, 
            List<SoilProperties> validSoilPropertiesList, List<IBaseStageElement> stageElements)
        {

            DesignSection designSection = stage.Parent;
            bool leftWall = designSection.WallLeft != null && designSection.WallLeft.IsEnabled;
            bool rightWall = designSection.WallRight != null && designSection.WallRight.IsEnabled;

            // Skipped when the left wall is missing, disabled or has no analysis layers.
            if (leftWall && designSection.AnalysisStratigraphy != null && designSection.AnalysisStratigraphy.LeftWallAnalysisLayers != null)
            {
                foreach (var analysisSoilLayer in designSection.AnalysisStratigraphy.LeftWallAnalysisLayers)
                {
                    var soilPropertiesList = GetSoilPropertiesListFromSoilLayer(analysisSoilLayer.SoilLayer, validSoilPropertiesList);
                    // Drive side (true) for the left wall. The call appends its elements to
                    // stageElements.
                    RedefineSeismicThrustCoefficientForWallAndLayer(
                        project, stage, soilPropertiesList, analysisSoilLayer.SoilLayer, analysisSoilLayer,
                        designSection.WallLeft, designAssumption, true,
                        stageElements
                    );
                    RedefineSeismicThrustCoefficientForWallAndLayer(
                        project, stage, soilPropertiesList, analysisSoilLayer.SoilLayer, analysisSoilLayer,
                        designSection.WallLeft, designAssumption, false,
                        stageElements
                    );
                }
            }

            // Right wall handled after the left, with the same guards.
            if (rightWall && designSection.AnalysisStratigraphy != null && designSection.AnalysisStratigraphy.RightWallAnalysisLayers != null)
            {
                foreach (var analysisSoilLayer in designSection.AnalysisStratigraphy.RightWallAnalysisLayers)
                {
                    var soilPropertiesList = GetSoilPropertiesListFromSoilLayer(analysisSoilLayer.SoilLayer, validSoilPropertiesList);
                    RedefineSeismicThrustCoefficientForWallAndLayer(
                        project, stage, soilPropertiesList, analysisSoilLayer.SoilLayer, analysisSoilLayer,
                        designSection.WallRight, designAssumption, true,
                        stageElements
                    );
                    RedefineSeismicThrustCoefficientForWallAndLayer(
                        project, stage, soilPropertiesList, analysisSoilLayer.SoilLayer, analysisSoilLayer,
                        designSection.WallRight, designAssumption, false,
                        stageElements
                    );
                }
            }

        }
        /// <summary>
        /// Redefines effective cohesion for each soil layer of the stratigraphy, not the analysis
        /// layers. The order is left drive, left resistant, right drive, right resistant within
        /// each layer, then the next layer.
        /// </summary>
        private static void CreateEffectiveCohesionForStep(Stage stage, DesignAssumption designAssumption,
            StepDependentDataContainer lastAssignedStepData, StepDependentDataContainer lastForcedStepData,
            List<SoilProperties> validSoilPropertiesList, List<IBaseStageElement> stageElements
            )
        {
            DesignSection designSection = stage.Parent;
            bool leftWall = designSection.WallLeft != null && designSection.WallLeft.IsEnabled;
            bool rightWall = designSection.WallRight != null && designSection.WallRight.IsEnabled;

            int currentStage = designSection.StageList.IndexOf(stage);

            // Iterates the section stratigraphy in stored order, so elements for lower-index
            // layers are appended first.
            foreach (var soilLayer in designSection.Stratigraphy.SoilLayers)
            {
                var soilPropertiesList = GetSoilPropertiesListFromSoilLayer(soilLayer, validSoilPropertiesList);
                //
                // drive side cohesion
                //
                if (leftWall)
                {
                    // The step-data containers are passed by ref, so a reassignment by one call
                    // carries over to the next call in this method.
                    RedefineEffectiveCohesionForWallAndLayer(
                        stage, soilPropertiesList, soilLayer,
                        designSection.WallLeft, designAssumption, true,
                        ref lastAssignedStepData, ref lastForcedStepData, stageElements
                    );
                    //
                    // resistant side cohesion
                    //
                    RedefineEffectiveCohesionForWallAndLayer(
                        stage, soilPropertiesList, soilLayer,
                        designSection.WallLeft, designAssumption, false,
                        ref lastAssignedStepData, ref lastForcedStepData, stageElements
                    );
                }

                //
                // drive side cohesion
                //
                if (rightWall)
                {
                    // Right wall calls run only when the right wall exists and is enabled,
                    // independently of the left wall.
                    RedefineEffectiveCohesionForWallAndLayer(
                        stage, soilPropertiesList, soilLayer,
                        designSection.WallRight, designAssumption, true,
                        ref lastAssignedStepData, ref lastForcedStepData, stageElements
                    );
                    //
                    // resistant side cohesion
                    //
                    RedefineEffectiveCohesionForWallAndLayer(
                        stage, soilPropertiesList, soilLayer,
                        designSection.WallRight, designAssumption, false,
                        ref lastAssignedStepData, ref lastForcedStepData, stageElements
                    );
                }

            }
        }

       
        /// <summary>
        /// Same layout as the effective cohesion builder, applied to undrained shear strength. For
        /// each soil layer of the stratigraphy it calls left drive, left resistant, right drive,
        /// then right resistant, skipping walls that are missing or disabled.
        /// </summary>
        private static void CreateUndrainedShearStrengthForStep(Stage stage, DesignAssumption designAssumption,
            StepDependentDataContainer lastAssignedStepData, StepDependentDataContainer lastForcedStepData,
            List<SoilProperties> validSoilPropertiesList, List<IBaseStageElement> stageElements)
        {
            DesignSection designSection = stage.Parent;
            bool leftWall = designSection.WallLeft != null && designSection.WallLeft.IsEnabled;
            bool rightWall = designSection.WallRight != null && designSection.WallRight.IsEnabled;

            int currentStage = designSection.StageList.IndexOf(stage);

            // Layer order decides the order in which elements are appended to stageElements.
            foreach (var soilLayer in designSection.Stratigraphy.SoilLayers)
            {
                var soilPropertiesList = GetSoilPropertiesListFromSoilLayer(soilLayer, validSoilPropertiesList);
                //
                // drive side shear strength
                //
                if (leftWall)
                {
                    // Drive side (true) of the left wall. The ref containers carry any update on
                    // to the following calls.
                    RedefineUndrainedShearStrengthForWallAndLayer(
                        stage, soilPropertiesList, soilLayer,
                        designSection.WallLeft, designAssumption, true,
                        ref lastAssignedStepData, ref lastForcedStepData, stageElements
                    );
                    //
                    // resistant side shear strength
                    //
                    RedefineUndrainedShearStrengthForWallAndLayer(
                        stage, soilPropertiesList, soilLayer,
                        designSection.WallLeft, designAssumption, false,
                        ref lastAssignedStepData, ref lastForcedStepData, stageElements
                    );
                }

                //
                // drive side shear strength
                //
                if (rightWall)
                {
                    // Right wall handled after the left within the same layer.
                    RedefineUndrainedShearStrengthForWallAndLayer(
                        stage, soilPropertiesList, soilLayer,
                        designSection.WallRight, designAssumption, true,
                        ref lastAssignedStepData, ref lastForcedStepData, stageElements
                    );
                    //
                    // resistant side shear strength
                    //
                    RedefineUndrainedShearStrengthForWallAndLayer(
                        stage, soilPropertiesList, soilLayer,
                        designSection.WallRight, designAssumption, false,
                        ref lastAssignedStepData, ref lastForcedStepData, stageElements
                    );
                }

            }
        }

        /// <summary>
        /// Converts one modified soil definition for one wall side into step change elements.
        /// Entries apply to this wall when their wall name is empty or equals the wall name. For
        /// each such entry it emits dry and buoyant unit weight changes when they are set. It then
        /// appends whatever the Mohr-Coulomb, visco-elastic-plastic and Winkler modifiers add, in a
        /// fixed order.
        /// </summary>
        private static List<StepChangeElement> BuildChangeElementForSoilLayerStageDependentDataForWall(
            Project project, Wall wall, 
            SoilLayer originalSoilLayer, Soil modifiedSoil,
            DesignSection designSection, int step, DesignAssumption designAssumption, List<SoilProperties> validSoilPropertiesList,
            bool isDriveSide,
            StepDependentDataContainer lastAssignedStepData, StepDependentDataContainer lastForcedStepData)
        {
            List<StepChangeElement> outputEls = new List<StepChangeElement>();
            // Translated wall name, compared with each entry's WallName and stamped on every
            // change element.
            string wallName = ElementNameTranslator.TranslateElement(wall, wall.Name);
            string soilNameString = ElementNameTranslator.TranslateElement(originalSoilLayer.Soil, originalSoilLayer.Soil.Name);
            string soilNameStringAndLayerId = soilNameString + "_" + originalSoilLayer.Id.ToString();

            var side = wall.WallPlacement;

            // One pass for each soil property entry linked to the original layer, so a layer with
            // several entries can produce several sets of changes.
            foreach (var soilPropertyList in GetSoilPropertiesListFromSoilLayer(originalSoilLayer, validSoilPropertiesList))
            {
                // An empty or null WallName means the entry applies to any wall.
                if (string.IsNullOrEmpty(soilPropertyList.WallName) || soilPropertyList.WallName.Equals(wallName))
                {
                    //
                    // gamma dry
                    //
                    if (modifiedSoil.UnitWeightGammaDry != null)
                    {
                        // A change is emitted only when the unit weight and its value are both
                        // set. Otherwise that parameter is left as it is.
                        if (modifiedSoil.UnitWeightGammaDry.Value != null)
                        {
                            outputEls.Add(new StepChangeElement(soilPropertyList.SoilName, StepChangeElement.GetParameterString(ChangeVarNames.GAMMAD),
                                modifiedSoil.UnitWeightGammaDry.Value.Value, wallName));
                        }
                    }
                    //
                    // gamma sat
                    //
                    if (modifiedSoil.UnitWeightGammaSat != null)
                    {
                        if (modifiedSoil.UnitWeightGammaSat.Value != null)
                        {
                            // The saturated weight is turned into a buoyant weight by subtracting
                            // the project's water unit weight. For example 20 − 9.81 = 10.19 is
                            // written as the GAMMAB change.
                            var gammaWater = ElementBuilder.CreateGammaWater(project);
                            double gammaSab = modifiedSoil.UnitWeightGammaSat.Value.Value - gammaWater.Value.Value;
                            outputEls.Add(new StepChangeElement(soilPropertyList.SoilName, StepChangeElement.GetParameterString(ChangeVarNames.GAMMAB),
                                gammaSab, wallName));
                        }
                    }
                        
                //
                // 
                // Modify for MOHR-COULOMB 
                //
                ModifyResistanceMohrCoulombC(originalSoilLayer, modifiedSoil, wall, isDriveSide, soilPropertyList, lastAssignedStepData, lastForcedStepData, outputEls);
                // Each modifier receives the same arguments and appends its own changes to
                // outputEls, so the order of these calls is the order of the changes within one
                // entry.
                ModifyResistanceMohrCoulombFi(originalSoilLayer, modifiedSoil, wall, isDriveSide, soilPropertyList, lastAssignedStepData, lastForcedStepData, outputEls);
                ModifyResistanceMohrCoulombKa(originalSoilLayer, modifiedSoil, wall, isDriveSide, soilPropertyList, lastAssignedStepData, lastForcedStepData, outputEls);
                ModifyResistanceMohrCoulombKp(originalSoilLayer, modifiedSoil, wall, isDriveSide, soilPropertyList, lastAssignedStepData, lastForcedStepData, outputEls);
                ModifyPermeabilityKz(originalSoilLayer, modifiedSoil, wall, isDriveSide, soilPropertyList, lastAssignedStepData, lastForcedStepData, outputEls);
                ModifyElasticStiffnessMultiplier(originalSoilLayer, modifiedSoil, wall, isDriveSide, soilPropertyList, lastAssignedStepData, lastForcedStepData, outputEls);
                    
                //
                // 
                // Modify for VISCO-ELASTIC-PLASTIC
                //
                ModifyClayBehaviour(originalSoilLayer, modifiedSoil, wall, isDriveSide, soilPropertyList, lastAssignedStepData, lastForcedStepData, outputEls);
                //
                // clay drained internal friction angle
                //
                ModifyResistanceClayFiCV(originalSoilLayer, modifiedSoil, wall, isDriveSide, soilPropertyList, lastAssignedStepData, lastForcedStepData, outputEls);
                //
                // clay drained thrust coefficients
                //
                ModifyResistanceClayThrustKacv(originalSoilLayer, modifiedSoil, wall, isDriveSide, soilPropertyList, lastAssignedStepData, lastForcedStepData, outputEls);
                // Drained thrust coefficients come right after the drained friction angle for the
                // clay model.
                ModifyResistanceClayThrustKpcv(originalSoilLayer, modifiedSoil, wall, isDriveSide, soilPropertyList, lastAssignedStepData, lastForcedStepData, outputEls);
                //
                // clay undrained internal friction angle
                //
                ModifyResistanceClayFiP(originalSoilLayer, modifiedSoil, wall, isDriveSide, soilPropertyList, lastAssignedStepData, lastForcedStepData, outputEls);
                //
                // clay undrained thrust coefficients
                //
                ModifyResistanceClayThrustKap(originalSoilLayer, modifiedSoil, wall, isDriveSide, soilPropertyList, lastAssignedStepData, lastForcedStepData, outputEls);
                // Undrained thrust coefficients follow the undrained friction angle.
                ModifyResistanceClayThrustKpp(originalSoilLayer, modifiedSoil, wall, isDriveSide, soilPropertyList, lastAssignedStepData, lastForcedStepData, outputEls);
                //
                // clay undrained shear strength
                //
                ModifyResistanceClaySu(originalSoilLayer, modifiedSoil, wall, isDriveSide, soilPropertyList, lastAssignedStepData, lastForcedStepData, outputEls);
                //
                // clay undrained apparent cohesion
                //
                ModifyResistanceClayApparentCohesion(originalSoilLayer, modifiedSoil, wall, isDriveSide, soilPropertyList, lastAssignedStepData, lastForcedStepData, outputEls);
                //
                // 
                // Modify for WINKLER
                //
                ModifyElasticConstantEu(originalSoilLayer, modifiedSoil, wall, isDriveSide, soilPropertyList, lastAssignedStepData, lastForcedStepData, outputEls);
                
                //
                // coefficient of reaction
                //
                ModifyElasticWinklerKu(originalSoilLayer, modifiedSoil, wall, isDriveSide, soilPropertyList, lastAssignedStepData, lastForcedStepData, outputEls);
                    }
                
            }

            // May be empty when no entry matches the wall or the modified soil sets nothing.
            return outputEls;
        }
        /// <summary>
        /// Appends step change elements for the soil changes stored for this stage. Each entry in
        /// the stage's list is matched by position to the stratigraphy layer with the same index.
        /// For each enabled wall, the drive-side and resistant-side modified soils that are set
        /// each add their changes, in the order left drive, left resistant, right drive, right
        /// resistant.
        /// </summary>
        private static void CreateChangeElementsFromStageDependentData(Project project, Stage stage, DesignAssumption designAssumption, 
            List<SoilProperties> validSoilPropertiesList, StepDependentDataContainer lastAssignedStepData, StepDependentDataContainer lastForcedStepData,
            List<IBaseStageElement> stageElements)
        {
            DesignSection designSection = stage.Parent;

            // wallTyme holds the left wall name and wallType the right wall name. Each stays null
            // when its wall is missing or disabled, which later skips that wall.
            string wallTyme = null;
            string wallType = null;

            if (designSection.WallLeft != null && designSection.WallLeft.IsEnabled)
            {
                wallTyme = ElementNameTranslator.TranslateElement(designSection.WallLeft, designSection.WallLeft.Name);
            }
            if (designSection.WallRight != null && designSection.WallRight.IsEnabled)
            {
                wallType = ElementNameTranslator.TranslateElement(designSection.WallRight, designSection.WallRight.Name);
            }


            //
            // CREATE STEPS BASED ON STAGE-DEPENDENT DATA
            //
            
            if (designSection.StageSoilLayerStageDependentData.ContainsKey(stage))
            {
                List<SoilLayerStageDependentData> soilLayerStageDependentDataList = designSection.StageSoilLayerStageDependentData[stage];
                int i = 0;
                foreach (SoilLayerStageDependentData soilLayerStageDependentData in soilLayerStageDependentDataList)
                {
                    // Matching is by position: entry i belongs to layer i. Once i reaches the
                    // layer count it is no longer incremented, so all remaining entries are
                    // ignored.
                    if (i < designSection.Stratigraphy.SoilLayers.Count)
                    {
                        var soilLayer = designSection.Stratigraphy.SoilLayers[i];
                        // One-based step number, for example the third stage in the list gives
                        // step 3.
                        int stepNumberToUse = stage.Parent.StageList.IndexOf(stage) + 1;
                        if (null != wallTyme)
                        {
                            if (null != soilLayerStageDependentData.ModifiedSoilLeftDrive)
                            {
                                // Left drive side (true) for this layer, added only when a
                                // modified soil is set for it.
                                stageElements.AddRange(BuildChangeElementForSoilLayerStageDependentDataForWall(project,
                                    designSection.WallLeft, soilLayer, soilLayerStageDependentData.ModifiedSoilLeftDrive, designSection, stepNumberToUse, designAssumption, validSoilPropertiesList, true,
                                    lastAssignedStepData, lastForcedStepData
                                    ));
                            }
                            if (null != soilLayerStageDependentData.ModifiedSoilLeftResistant)
                            {
                                stageElements.AddRange(BuildChangeElementForSoilLayerStageDependentDataForWall(project,
                                    designSection.WallLeft, soilLayer, soilLayerStageDependentData.ModifiedSoilLeftResistant, designSection, stepNumberToUse, designAssumption, validSoilPropertiesList, false,
                                    lastAssignedStepData, lastForcedStepData
                                    ));
                            }
                        }
                        if (null != wallType)
                        {
                            // Right wall entries use the right drive and resistant soils, with the
                            // same null checks as the left wall.
                            if (null != soilLayerStageDependentData.ModifiedSoilRightDrive)
                            {
                                stageElements.AddRange(BuildChangeElementForSoilLayerStageDependentDataForWall(project,
                                    designSection.WallRight, soilLayer, soilLayerStageDependentData.ModifiedSoilRightDrive, designSection, stepNumberToUse, designAssumption, validSoilPropertiesList, true,
                                    lastAssignedStepData, lastForcedStepData
                                    ));
                            }
                            if (null != soilLayerStageDependentData.ModifiedSoilRightResistant)
                            {
                                stageElements.AddRange(BuildChangeElementForSoilLayerStageDependentDataForWall(project,
                                    designSection.WallRight, soilLayer, soilLayerStageDependentData.ModifiedSoilRightResistant, designSection, stepNumberToUse, designAssumption, validSoilPropertiesList, false,
                                    lastAssignedStepData, lastForcedStepData
                                    ));
                            }
                        }
                        // Moves to the next stratigraphy layer for the next entry in the list.
                        i++;
                    }

                }
            }
        }
    }
}
