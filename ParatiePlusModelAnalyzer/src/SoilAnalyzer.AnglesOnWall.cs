/*
 * Works out, for a wall and a construction stage, the angles used in earth-thrust calculations:
 * which stages have a top line that reaches outside the soil layers, the slope angles uphill and
 * downhill, the wall friction angle, the seismic angle and the soil friction angles. The geometry
 * check builds polygons for each design section and combines them with Clipper2 union and
 * difference operations. The seismic angle methods choose between a dry and a submerged formula by
 * comparing the layer bottom with the water level beside the wall, and they return degrees. The
 * friction-angle methods walk the section's stage list in order, up to the requested stage, so
 * that the latest stage-dependent override wins. If no override is found, the method falls back to
 * the soil's base value adjusted by the design assumption. All data is read from the stage's
 * parent design section, and no state is kept between calls.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using Clipper2Lib;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;
using System;
using ParatiePlusModelAnalyzer;
using ModelObject = ParatiePlusModel.Model.ModelObject;
using FormulasLibrary;

namespace ParatiePlusModelAnalyzer
{
    public static partial class SoilAnalyzer
    {
        /// <summary>
        /// Loops over every design section and merges all of its soil layer polygons into one
        /// region. It then subtracts that region from each stage's full top-line polygon. If any
        /// area is left, part of the top line lies outside the layers, and the stage is flagged.
        /// Flagged stages from every section are collected in the ref list, and the result is true
        /// if at least one stage was flagged.
        /// </summary>
        public static bool IsTopLineAboveStratigraphy(
            ModelObject.Project project,
            ref List<ModelObject.Stage> stages)
        {
            bool isTopLineAbove = false;
            // The caller's list is replaced rather than appended to, so anything it held before
            // the call is lost.
            stages = new List<ModelObject.Stage>();

            // These two path sets are reused as subject and clip inputs for the union and for
            // every difference below, which is why they are cleared before each use.
            PathsD pathsD1 = new PathsD();
            PathsD pathsD2 = new PathsD();

            foreach (ModelObject.DesignSection designSection in project.DesignSectionList)
            {
                PathsD pathsD;
                // Starting at -1 makes the first layer the union subject and every other layer a
                // clip path. For example, with three layers, layer 0 goes into pathsD1 and layers
                // 1 and 2 go into pathsD2. Union with NonZero fill merges all of them into one
                // region.
                int count = -1;
                pathsD1.Clear();
                pathsD2.Clear();
                foreach (ModelObject.SoilLayer soilLayer in designSection.Stratigraphy.SoilLayers)
                {
                    PathD soilLayerPolygon = GetPolygonForSoilLayer(soilLayer, designSection);
                    if (++count == 0)
                    {
                        pathsD1.Add(soilLayerPolygon);
                        continue;
                    }
                    pathsD2.Add(soilLayerPolygon);
                }
                // With an empty stratigraphy both inputs are empty, so the union is empty and no
                // stage of this section can be flagged.
                pathsD = Clipper.Union(pathsD1, pathsD2, FillRule.NonZero, ModelAnalyzerConstants.PrecisionForClipper2);
                if (pathsD != null && pathsD.Count > 0)
                {
                    foreach (ModelObject.Stage stage in designSection.StageList)
                    {
                        // This initial empty set is always overwritten by the Difference result a
                        // few lines below.
                        PathsD r = new PathsD();
                        PathD stagePolygon = GetPolygonForEntireTopLine(stage);
                        pathsD1.Clear();
                        pathsD2.Clear();
                        pathsD1.Add(stagePolygon);
                        // The merged layer region is copied back into the clip set for each stage
                        // because the clip set was cleared just above.
                        pathsD2.AddRange(pathsD);
                        // Difference keeps the parts of the stage polygon that are not covered by
                        // the layer region. Any non-empty result means some of the top line falls
                        // outside the soil.
                        r = Clipper.Difference(pathsD1, pathsD2, FillRule.NonZero, ModelAnalyzerConstants.PrecisionForClipper2);
                        if (r != null && r.Count > 0)
                        {
                            isTopLineAbove = true;
                            stages.Add(stage);
                        }
                    }
                }
            }
            return isTopLineAbove;
        }
        /// <summary>
        /// When the section's slope contribution mode is SURCHARGE, the uphill angle is forced to
        /// 0. Otherwise the calculation is delegated with the uphill flag set to true.
        /// </summary>
        public static double GetUphillBetaAngleOnWallForStage(ModelObject.Wall wall, ModelObject.Stage stage, AnalysisSoilLayer analysisSoilLayer, bool forKa)
        {
            return stage.Parent.AnalysisProperty.SlopeContribution == SlopeContributionCalculationMode.SURCHARGE ? 0 :
                GetBetaForStage(stage, analysisSoilLayer, wall, true, forKa);
        }

        /// <summary>
        /// Always delegates with the uphill flag set to false. Unlike the uphill variant, it does
        /// not check the slope contribution mode.
        /// </summary>
        public static double GetDownhillBetaAngleOnWallForStage(ModelObject.Wall wall, ModelObject.Stage stage, AnalysisSoilLayer analysisSoilLayer, bool forKa)
        {
            return GetBetaForStage(stage, analysisSoilLayer, wall, false, forKa);
        }

        /// <summary>
        /// Forwards to the shared delta routine with the active-thrust flag set to true. A null
        /// design assumption is passed through unchanged.
        /// </summary>
        public static double GetDeltaOnWallForStageForActiveThrust(ModelObject.Wall wall, ModelObject.Stage stage, double frictionAngle, bool isDriveSide, ModelObject.Soil soil, ModelObject.DesignAssumption da = null)
        {
            return GetDeltaOnWallForStage(wall, stage, frictionAngle, true, isDriveSide, soil, da);
        }

        /// <summary>
        /// Same as the active-thrust wrapper, but with the active flag set to false.
        /// </summary>
        public static double GetDeltaOnWallForStageForPassiveThrust(ModelObject.Wall wall, ModelObject.Stage stage, double frictionAngle, bool isDriveSide, ModelObject.Soil soil, ModelObject.DesignAssumption da = null)
        {
            return GetDeltaOnWallForStage(wall, stage, frictionAngle, false, isDriveSide, soil, da);
        }

        /// <summary>
        /// Returns a seismic angle in degrees. It is non-zero only for the last stage in the
        /// section's list, when the section includes seismic loads and the design assumption allows
        /// them. The horizontal acceleration comes from the Eurocode or NTC formula, and the
        /// vertical acceleration is that value times a factor chosen by side. The angle is
        /// atan(kh/(1+kv)), multiplied inside the atan by a unit-weight ratio when the layer is
        /// below water.
        /// </summary>
        public static double GetThetaOnSoilLayerForStage(ModelObject.Project project, ModelObject.Wall wall, ModelObject.Stage stage, ModelObject.SoilLayer soilLayer, ModelObject.DesignAssumption designAssumption, bool isDriveSide, bool? isDry = null)
        {
            // Despite its name, this ends up holding the angle itself, first in radians and then
            // in degrees. It stays 0 for earlier stages, for non-seismic cases and when no
            // vertical acceleration can be formed.
            double sinTheta = 0;
            ModelObject.DesignSection designSection = stage.Parent;
            // Any missing input gives an angle of 0 degrees instead of a calculation.
            if (project == null || wall == null || stage == null || soilLayer == null || designAssumption == null)
            {
                return 0;
            }

            // The analysis is done only for the last stage
            if (designSection.StageList.IndexOf(stage) == designSection.StageList.Count - 1)
            {
                // Add condition for Seismic
                if (designSection.SeismicOptions.IncludeSeismicLoads && DesignAssumptionUtils.CanConsiderSeismicLoads(designAssumption))
                {
                    // Item2 of the pair is used for the drive side and Item1 for the other side.
                    Tuple<PhysicalLength, PhysicalLength> waterElevationsAroundWall = ModelAnalyzer.GetWaterElevationAroundWall(stage, wall);

                    bool dryLayer;
                    // An explicit isDry value skips the comparison with the water level entirely.
                    if (isDry.HasValue)
                    {
                        dryLayer = isDry.Value;
                    }
                    else
                    {
                        List<Tuple<double, double>> elevationsForSoil = GetElevationsForSoilOnWall(stage, soilLayer, stage.Parent.Stratigraphy, wall);
                        // The layer bottom is taken as Item1 of the last elevation pair, and it is
                        // 0 when the layer has no pairs. The layer counts as dry only if its
                        // bottom is strictly above the water. For example, a bottom at 5 with
                        // water at 3 is dry, while equal elevations count as wet.
                        double layerBottomElevation = elevationsForSoil.Count > 0 ? elevationsForSoil[elevationsForSoil.Count - 1].Item1 : 0;
                        double waterElevation = isDriveSide ? waterElevationsAroundWall.Item2.Value.Value : waterElevationsAroundWall.Item1.Value.Value;
                        dryLayer = layerBottomElevation > waterElevation;
                     }

                    // The regulation method chosen in the seismic options decides which formula
                    // gives the horizontal design acceleration.
                    PhysicalPure responseFactorAcceleration = designSection.SeismicOptions.ResponseFactorRegulationMethod ==
                        ResponseFactorRegulationMethodsEnum.Eurocode ?
                        FormulasLibrary.FormulasLibrary.CalculateDesignAccelerationForEurocode(designSection.SeismicOptions) :
                        FormulasLibrary.FormulasLibrary.CalculateDesignAccelerationForNtc(designSection.SeismicOptions);

                    // This default-constructed value is kept when the acceleration or the side's
                    // vertical factor is missing or has no value.
                    PhysicalPure responseFactorVerticalAccelerationValue = new PhysicalPure();
                    if (isDriveSide)
                    {
                        if (responseFactorAcceleration != null)
                        {
                            if (responseFactorAcceleration.Value.HasValue && designSection.SeismicOptions.VerticalAccelerationUphill != null)
                            {
                                if (designSection.SeismicOptions.VerticalAccelerationUphill.Value.HasValue)
                                {
                                    // The vertical coefficient is the horizontal acceleration
                                    // times the uphill factor. For example, 0.2 × 0.5 gives 0.1.
                                    responseFactorVerticalAccelerationValue = new PhysicalPure(responseFactorAcceleration.Value.Value * designSection.SeismicOptions.VerticalAccelerationUphill.Value.Value);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (responseFactorAcceleration != null)
                        {
                            if (responseFactorAcceleration.Value.HasValue && designSection.SeismicOptions.VerticalAccelerationDownhill != null)
                            {
                                if (designSection.SeismicOptions.VerticalAccelerationDownhill.Value.HasValue)
                                {
                                    // Same product as on the drive side, but using the downhill
                                    // factor.
                                    responseFactorVerticalAccelerationValue = new PhysicalPure(responseFactorAcceleration.Value.Value * designSection.SeismicOptions.VerticalAccelerationDownhill.Value.Value);
                                }
                            }
                        }
                    }
                    if (responseFactorVerticalAccelerationValue != null)
                    {
                        if (responseFactorVerticalAccelerationValue.Value.HasValue)
                        {
                            if (dryLayer)
                            {
                                sinTheta = Math.Atan(responseFactorAcceleration.Value.Value / (1 + responseFactorVerticalAccelerationValue.Value.Value));
                            }
                            else
                            {
                                // A water unit weight of 10 in the M_KN_S_K system is converted
                                // into project units so that it matches the soil's unit weights.
                                double waterUnitWeight = UomSystem.Convert(new PhysicalUnitWeight(10), UomSystemEnum.M_KN_S_K, project.ProjectUom).Value; // kN/m3
                                // Submerged unit weight is the saturated weight minus water. For
                                // example, 20 − 10 gives 10. The ratios below divide by this
                                // value.
                                PhysicalUnitWeight deltaUnitWeight = new PhysicalUnitWeight(soilLayer.Soil.UnitWeightGammaSat.Value.Value - waterUnitWeight);
                                // A pervious soil scales by dry weight over submerged weight, and
                                // an impervious soil by saturated weight over submerged weight.
                                // With γdry 18, γsat 20 and a difference of 10, the ratios are 1.8
                                // and 2.0. Using 2.0 with the numbers above gives atan(0.3636) ≈
                                // 20.0°.
                                if (IsSoilPervious(stage))
                                {
                                    sinTheta = Math.Atan(responseFactorAcceleration.Value.Value / (1 + responseFactorVerticalAccelerationValue.Value.Value) * (soilLayer.Soil.UnitWeightGammaDry.Value.Value / deltaUnitWeight.Value.Value));
                                }
                                else
                                {
                                    sinTheta = Math.Atan(responseFactorAcceleration.Value.Value / (1 + responseFactorVerticalAccelerationValue.Value.Value) * (soilLayer.Soil.UnitWeightGammaSat.Value.Value / deltaUnitWeight.Value.Value));
                                }
                            }
                        }
                    }
                    // Converts radians to degrees. A value that stayed 0 remains 0.
                    sinTheta = sinTheta * (180.0 / Math.PI);
                }
            }
            return sinTheta;
        }
        /// <summary>
        /// Computes the same angle from coefficients supplied by the caller instead of the
        /// section's seismic options. It also applies no last-stage or seismic-permission check:
        /// only kh &gt; 0 enables the calculation. Here the tangent is built first, and a single
        /// atan and degree conversion are applied at the end.
        /// </summary>
        public static double GetThetaOnSoilLayer(double kh, double kvUser, ModelObject.Project project, ModelObject.Wall wall, ModelObject.Stage stage, ModelObject.SoilLayer soilLayer, ModelObject.DesignAssumption designAssumption, bool isDriveSide, bool? isDry = null)
        {
            double sinTheta = 0;
            ModelObject.DesignSection designSection = stage.Parent;
            if (project == null || wall == null || stage == null || soilLayer == null || designAssumption == null)
            {
                return 0;
            }
            // Add condition for Seismic
            if (kh > 0)
            {
                Tuple<PhysicalLength, PhysicalLength> waterElevationsAroundWall = ModelAnalyzer.GetWaterElevationAroundWall(stage, wall);
                bool dryLayer;
                if (isDry.HasValue)
                {
                    dryLayer = isDry.Value;
                }
                else
                {
                    List<Tuple<double, double>> elevationsForSoil = GetElevationsForSoilOnWall(stage, soilLayer, stage.Parent.Stratigraphy, wall);
                    double layerBottomElevation = elevationsForSoil.Count > 0 ? elevationsForSoil[elevationsForSoil.Count - 1].Item1 : 0;
                    double waterElevation = isDriveSide ? waterElevationsAroundWall.Item2.Value.Value : waterElevationsAroundWall.Item1.Value.Value;
                    dryLayer = layerBottomElevation > waterElevation;
                }

                // The vertical coefficient is kh times the user factor. For example, with kh 0.2
                // and kvUser 0.5 it is 0.1, so the tangent becomes 0.2/1.1 ≈ 0.1818.
                double beta = kh * kvUser;
                sinTheta = kh / (1 + beta);
                // Below water, the tangent is scaled by the same unit-weight ratios as in the
                // stage-based version before the atan is taken.
                if (!dryLayer)
                {
                    double waterUnitWeight = UomSystem.Convert(new PhysicalUnitWeight(10), UomSystemEnum.M_KN_S_K, project.ProjectUom).Value; // kN/m3
                    PhysicalUnitWeight deltaUnitWeight = new PhysicalUnitWeight(soilLayer.Soil.UnitWeightGammaSat.Value.Value - waterUnitWeight);
                    if (IsSoilPervious(stage))
                    {
                        sinTheta = sinTheta * soilLayer.Soil.UnitWeightGammaDry.Value.Value / deltaUnitWeight.Value.Value;
                    }
                    else
                    {
                        sinTheta = sinTheta * soilLayer.Soil.UnitWeightGammaSat.Value.Value / deltaUnitWeight.Value.Value;
                    }
                }
            }
            // When kh ≤ 0 the tangent stays 0, so the method returns 0 degrees.
            double theta = Math.Atan(sinTheta);
            theta = theta * (180.0 / Math.PI);
            return theta;
        }

        /// <summary>
        /// Starts from the soil's base critical-state clay angle, or 0 if it is missing. It then
        /// scans the stages from the first up to and including the requested one, reading the
        /// drive-side override that matches the wall placement. The last override found wins and is
        /// returned as is. For example, with an override of 28 at stage 1 and none at stages 2–3, a
        /// request for stage 3 gives 28. Only the base value goes through the design assumption.
        /// </summary>
        public static double GetUphillClayFrictionAngleAtCriticalStateOnWallForStage(ModelObject.Stage stage, ModelObject.Wall wall, ModelObject.SoilLayer soilLayer, ModelObject.DesignAssumption designAssumption)
        {
            double frictionAngle = soilLayer.Soil.ResistanceClayFiCV == null || !soilLayer.Soil.ResistanceClayFiCV.Value.HasValue ? 0 : soilLayer.Soil.ResistanceClayFiCV.Value.Value;
            bool foundStageDependentValue = false;
            ModelObject.DesignSection designSection = stage.Parent;
            int index = designSection.Stratigraphy.SoilLayers.IndexOf(soilLayer);
            // If the layer is not in this section's stratigraphy, the base value is returned
            // without applying the design assumption.
            if (index == -1 || index > designSection.Stratigraphy.SoilLayers.Count)
            {
                return frictionAngle;
            }
            foreach (ModelObject.Stage stageIt in designSection.StageList)
            {
                // Every scanned stage needs an entry in this map, holding one item per layer in
                // the same order as SoilLayers. The layer's index is used to pick its item.
                ModelObject.SoilLayerStageDependentData soilLayerStageDependentData = designSection.StageSoilLayerStageDependentData[stageIt][index];
                // A LEFT wall reads the left drive data and a RIGHT wall reads the right drive
                // data. Any other placement never overrides the base value.
                if (wall.WallPlacement == WallPlacementEnum.LEFT && soilLayerStageDependentData.ModifiedSoilLeftDrive != null && soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceClayFiCV != null)
                {
                    if (soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceClayFiCV.Value.HasValue)
                    {
                        frictionAngle = soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceClayFiCV.Value.Value;
                        foundStageDependentValue = true;
                    }
                }
                if (wall.WallPlacement == WallPlacementEnum.RIGHT && soilLayerStageDependentData.ModifiedSoilRightDrive != null && soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceClayFiCV != null)
                {
                    if (soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceClayFiCV.Value.HasValue)
                    {
                        frictionAngle = soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceClayFiCV.Value.Value;
                        foundStageDependentValue = true;
                    }
                }
                // Stopping after the requested stage keeps later stages from affecting the result.
                // If the stage is not in the list, every stage is scanned.
                if (stageIt == stage)
                {
                    break;
                }
            }
            // The design assumption is applied only when no stage override was found, so an
            // override value is never adjusted.
            if (!foundStageDependentValue)
            {
                frictionAngle = DesignAssumptionUtils.ApplyDesignAssumptionToFrictionAngle(frictionAngle, designAssumption, 1);
            }
            return frictionAngle;
        }

        /// <summary>
        /// Same stage scan as the critical-state version, but it reads the clay peak angle from the
        /// base soil and from the drive-side overrides.
        /// </summary>
        public static double GetUphillClayPeakAngleOnWallForStage(ModelObject.Stage stage, ModelObject.Wall wall, ModelObject.SoilLayer soilLayer, ModelObject.DesignAssumption designAssumption)
        {
            double frictionAngle = soilLayer.Soil.ResistanceClayFiP == null || !soilLayer.Soil.ResistanceClayFiP.Value.HasValue ? 0 : soilLayer.Soil.ResistanceClayFiP.Value.Value;
            bool foundStageDependentValue = false;
            ModelObject.DesignSection designSection = stage.Parent;
            int index = designSection.Stratigraphy.SoilLayers.IndexOf(soilLayer);
            if (index == -1 || index > designSection.Stratigraphy.SoilLayers.Count)
            {
                return frictionAngle;
            }
            foreach (ModelObject.Stage stageIt in designSection.StageList)
            {
                ModelObject.SoilLayerStageDependentData soilLayerStageDependentData = designSection.StageSoilLayerStageDependentData[stageIt][index];
                if (wall.WallPlacement == WallPlacementEnum.LEFT && soilLayerStageDependentData.ModifiedSoilLeftDrive != null && soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceClayFiP != null)
                {
                    if (soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceClayFiP.Value.HasValue)
                    {
                        frictionAngle = soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceClayFiP.Value.Value;
                        foundStageDependentValue = true;
                    }
                }
                if (wall.WallPlacement == WallPlacementEnum.RIGHT && soilLayerStageDependentData.ModifiedSoilRightDrive != null && soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceClayFiP != null)
                {
                    if (soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceClayFiP.Value.HasValue)
                    {
                        frictionAngle = soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceClayFiP.Value.Value;
                        foundStageDependentValue = true;
                    }
                }
                if (stageIt == stage)
                {
                    break;
                }
            }
            if (!foundStageDependentValue)
            {
                frictionAngle = DesignAssumptionUtils.ApplyDesignAssumptionToFrictionAngle(frictionAngle, designAssumption, 1);
            }
            return frictionAngle;
        }

        /// <summary>
        /// Mirrors the uphill critical-state method, but reads the resistant-side override for the
        /// wall placement instead of the drive side.
        /// </summary>
        public static double GetDownhillClayFrictionAngleAtCriticalStateOnWallForStage(ModelObject.Stage stage, ModelObject.Wall wall, ModelObject.SoilLayer soilLayer, ModelObject.DesignAssumption designAssumption)
        {
            double frictionAngle = soilLayer.Soil.ResistanceClayFiCV != null && soilLayer.Soil.ResistanceClayFiCV.Value.HasValue ? soilLayer.Soil.ResistanceClayFiCV.Value.Value : 0;
            bool foundStageDependentValue = false;
            ModelObject.DesignSection designSection = stage.Parent;
            int index = designSection.Stratigraphy.SoilLayers.IndexOf(soilLayer);
            if (index == -1 || index > designSection.Stratigraphy.SoilLayers.Count)
            {
                return frictionAngle;
            }
            foreach (ModelObject.Stage stageIt in designSection.StageList)
            {
                ModelObject.SoilLayerStageDependentData soilLayerStageDependentData = designSection.StageSoilLayerStageDependentData[stageIt][index];
                if (wall.WallPlacement == WallPlacementEnum.LEFT && soilLayerStageDependentData.ModifiedSoilLeftResistant != null && soilLayerStageDependentData.ModifiedSoilLeftResistant.ResistanceClayFiCV != null)
                {
                    if (soilLayerStageDependentData.ModifiedSoilLeftResistant.ResistanceClayFiCV.Value.HasValue)
                    {
                        frictionAngle = soilLayerStageDependentData.ModifiedSoilLeftResistant.ResistanceClayFiCV.Value.Value;
                        foundStageDependentValue = true;
                    }
                }
                if (wall.WallPlacement == WallPlacementEnum.RIGHT && soilLayerStageDependentData.ModifiedSoilRightResistant != null && soilLayerStageDependentData.ModifiedSoilRightResistant.ResistanceClayFiCV != null)
                {
                    if (soilLayerStageDependentData.ModifiedSoilRightResistant.ResistanceClayFiCV.Value.HasValue)
                    {
                        frictionAngle = soilLayerStageDependentData.ModifiedSoilRightResistant.ResistanceClayFiCV.Value.Value;
                        foundStageDependentValue = true;
                    }
                }
                if (stageIt == stage)
                {
                    break;
                }
            }
            if (!foundStageDependentValue)
            {
                frictionAngle = DesignAssumptionUtils.ApplyDesignAssumptionToFrictionAngle(frictionAngle, designAssumption, 1);
            }

            return frictionAngle;
        }

        /// <summary>
        /// Peak clay angle taken from the resistant-side overrides, using the same
        /// latest-override-wins scan up to the requested stage.
        /// </summary>
        public static double GetDownhillClayPeakAngleOnWallForStage(ModelObject.Stage stage, ModelObject.Wall wall, ModelObject.SoilLayer soilLayer, ModelObject.DesignAssumption designAssumption)
        {
            double frictionAngle = soilLayer.Soil.ResistanceClayFiP != null && soilLayer.Soil.ResistanceClayFiP.Value.HasValue ? soilLayer.Soil.ResistanceClayFiP.Value.Value : 0;
            bool foundStageDependentValue = false;
            ModelObject.DesignSection designSection = stage.Parent;
            int index = designSection.Stratigraphy.SoilLayers.IndexOf(soilLayer);
            if (index == -1 || index > designSection.Stratigraphy.SoilLayers.Count)
            {
                return frictionAngle;
            }
            foreach (ModelObject.Stage stageIt in designSection.StageList)
            {
                ModelObject.SoilLayerStageDependentData soilLayerStageDependentData = designSection.StageSoilLayerStageDependentData[stageIt][index];
                if (wall.WallPlacement == WallPlacementEnum.LEFT && soilLayerStageDependentData.ModifiedSoilLeftResistant != null && soilLayerStageDependentData.ModifiedSoilLeftResistant.ResistanceClayFiP != null)
                {
                    if (soilLayerStageDependentData.ModifiedSoilLeftResistant.ResistanceClayFiP.Value.HasValue)
                    {
                        frictionAngle = soilLayerStageDependentData.ModifiedSoilLeftResistant.ResistanceClayFiP.Value.Value;
                        foundStageDependentValue = true;
                    }
                }
                if (wall.WallPlacement == WallPlacementEnum.RIGHT && soilLayerStageDependentData.ModifiedSoilRightResistant != null && soilLayerStageDependentData.ModifiedSoilRightResistant.ResistanceClayFiP != null)
                {
                    if (soilLayerStageDependentData.ModifiedSoilRightResistant.ResistanceClayFiP.Value.HasValue)
                    {
                        frictionAngle = soilLayerStageDependentData.ModifiedSoilRightResistant.ResistanceClayFiP.Value.Value;
                        foundStageDependentValue = true;
                    }
                }
                if (stageIt == stage)
                {
                    break;
                }
            }
            if (!foundStageDependentValue)
            {
                frictionAngle = DesignAssumptionUtils.ApplyDesignAssumptionToFrictionAngle(frictionAngle, designAssumption, 1);
            }
            return frictionAngle;
        }
        /// <summary>
        /// Mohr-Coulomb friction angle taken from the drive-side overrides. As in the other
        /// methods, the last override found up to the requested stage wins, and only the base value
        /// is adjusted by the design assumption.
        /// </summary>
        public static double GetUphillFrictionAngleOnWallForStage(ModelObject.Stage stage, ModelObject.Wall wall, ModelObject.SoilLayer soilLayer, ModelObject.DesignAssumption designAssumption)
        {
            double frictionAngle = soilLayer.Soil.ResistanceMohrCoulombFi == null || !soilLayer.Soil.ResistanceMohrCoulombFi.Value.HasValue ? 0 : soilLayer.Soil.ResistanceMohrCoulombFi.Value.Value;
            bool foundStageDependentValue = false;
            ModelObject.DesignSection designSection = stage.Parent;
            int index = designSection.Stratigraphy.SoilLayers.IndexOf(soilLayer);
            if (index == -1 || index > designSection.Stratigraphy.SoilLayers.Count)
            {
                return frictionAngle;
            }
            foreach (ModelObject.Stage stageIt in designSection.StageList)
            {
                ModelObject.SoilLayerStageDependentData soilLayerStageDependentData = designSection.StageSoilLayerStageDependentData[stageIt][index];
                if (wall.WallPlacement == WallPlacementEnum.LEFT && soilLayerStageDependentData.ModifiedSoilLeftDrive != null && soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceMohrCoulombFi != null)
                {
                    if (soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceMohrCoulombFi.Value.HasValue)
                    {
                        frictionAngle = soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceMohrCoulombFi.Value.Value;
                        foundStageDependentValue = true;
                    }
                }
                if (wall.WallPlacement == WallPlacementEnum.RIGHT && soilLayerStageDependentData.ModifiedSoilRightDrive != null && soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceMohrCoulombFi != null)
                {
                    if (soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceMohrCoulombFi.Value.HasValue)
                    {
                        frictionAngle = soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceMohrCoulombFi.Value.Value;
                        foundStageDependentValue = true;
                    }
                }
                if (stageIt == stage)
                {
                    break;
                }
            }
            if (!foundStageDependentValue)
            {
                frictionAngle = DesignAssumptionUtils.ApplyDesignAssumptionToFrictionAngle(frictionAngle, designAssumption, 1);
            }
            return frictionAngle;
        }
    }
}
