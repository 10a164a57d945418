/*
 * Works out per-stage soil parameters for a wall: a downhill friction angle, and active earth
 * thrust coefficients for clay at critical state, clay at peak and Mohr-Coulomb soil, with the
 * passive clay coefficients passed on to overloads that take a beta-safe flag. Every getter
 * resolves its value in layers. It starts from a base value: the soil's own property, or the
 * entered Ka/Kp when the section's analysis property enables them. Stage-dependent modified soils
 * on the wall's side then override that value for stages up to the requested one. Only when
 * nothing was set is a value derived: a Mononobe-Okabe active coefficient from friction, slope
 * (beta), wall friction (delta) and wall tilt, then factored by the design assumption. Uphill
 * getters read the "Drive" modified soils and downhill getters read the "Resistant" ones, and the
 * layer's position in the stage's section stratigraphy addresses the per-stage data.
 */
using FormulasLibrary;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModelAnalyzer
{
    public static partial class SoilAnalyzer
    {
        /// <summary>
        /// Returns the friction angle for the downhill side of the wall at the given stage. It
        /// starts from the soil's Mohr-Coulomb friction angle and lets stage overrides on the
        /// wall's side replace it. Only the unmodified soil angle goes through the design
        /// assumption; an overriding angle is returned exactly as entered.
        /// </summary>
        public static double GetDownhillFrictionAngleOnWallForStage(Stage stage, Wall wall, SoilLayer soilLayer, DesignAssumption designAssumption)
        {
            double result;
            // A missing quantity and a quantity with an empty value both fall back to 0 degrees,
            // so a layer without a friction angle yields 0 rather than throwing.
            if(soilLayer.Soil.ResistanceMohrCoulombFi != null && soilLayer.Soil.ResistanceMohrCoulombFi.Value.HasValue)
            {
                result = soilLayer.Soil.ResistanceMohrCoulombFi.Value.Value;
            }
            else
            {
                result = 0;
            }

            // Records whether a stage override supplied the angle; this alone decides whether the
            // design assumption is applied at the end.
            bool isValueForStageSet = false;
            DesignSection designSection = stage.Parent;
            // The layer's position in this section's stratigraphy is also its position in each
            // stage's data list; -1 means the layer is not part of the stage's design section.
            var layerIndex = designSection.Stratigraphy.SoilLayers.IndexOf(soilLayer);
            if (layerIndex == -1 || layerIndex > designSection.Stratigraphy.SoilLayers.Count)
            {
                // This early return comes before the design assumption step, so the caller gets
                // the raw soil angle (or 0), not a factored one.
                return result;
            }

            // Stages are walked in list order and each override found replaces the previous one,
            // so the result is the latest override at or before the requested stage. Example:
            // overrides of 28 at stage 1 and 25 at stage 3 give 25 when stage 4 is asked for and
            // 28 for stage 2. If the stage is not in the list, the scan runs to the end and the
            // last override of the whole section wins.
            foreach (var currentStage in designSection.StageList)
            {
                // Per-stage data is looked up first by stage and then by the layer's index found
                // above.
                SoilLayerStageDependentData soilLayerStageDependentData = designSection.StageSoilLayerStageDependentData[currentStage][layerIndex];
                // Only the modified soil on the wall's own side is read; a present quantity whose
                // value is empty leaves the earlier result and flag untouched.
                if (wall.WallPlacement == WallPlacementEnum.LEFT &&
                    soilLayerStageDependentData.ModifiedSoilLeftResistant != null &&
                    soilLayerStageDependentData.ModifiedSoilLeftResistant.ResistanceMohrCoulombFi != null)
                {
                    if (soilLayerStageDependentData.ModifiedSoilLeftResistant.ResistanceMohrCoulombFi.Value.HasValue)
                    {
                        result = soilLayerStageDependentData.ModifiedSoilLeftResistant.ResistanceMohrCoulombFi.Value.Value;
                        isValueForStageSet = true;
                    }
                }
                // Mirror of the left-side check, reading the right-side resistant soil for a wall
                // placed on the right.
                if (wall.WallPlacement == WallPlacementEnum.RIGHT &&
                    soilLayerStageDependentData.ModifiedSoilRightResistant != null &&
                    soilLayerStageDependentData.ModifiedSoilRightResistant.ResistanceMohrCoulombFi != null)
                {
                    if (soilLayerStageDependentData.ModifiedSoilRightResistant.ResistanceMohrCoulombFi.Value.HasValue)
                    {
                        result = soilLayerStageDependentData.ModifiedSoilRightResistant.ResistanceMohrCoulombFi.Value.Value;
                        isValueForStageSet = true;
                    }
                }

                // The break comes after the requested stage's own override has been read, so that
                // stage counts and later stages are ignored.
                if (currentStage == stage)
                {
                    break;
                }
            }
            if (!isValueForStageSet)
            {
                // Only the base soil angle is factored here; the last argument is passed as 1.
                result = DesignAssumptionUtils.ApplyDesignAssumptionToFrictionAngle(result, designAssumption, 1);
            }
            return result;
        }

        /// <summary>
        /// Active thrust coefficient for clay at critical state on the uphill side of the wall.
        /// Precedence runs from entered Kacv, to a stage override from the driving modified soil,
        /// to a computed Mononobe-Okabe value. Returns null when the layer is not in the section's
        /// stratigraphy.
        /// </summary>
        public static double? GetUphillClayActiveThrustCoefficientAtCriticalStateOnWallForStage(Project project,
            Wall wall, Stage stage, AnalysisSoilLayer analysisSoilLayer, DesignAssumption designAssumption)
        {
            // Stays null only if the entered-value branch takes an empty value and no override
            // replaces it.
            double? result = null;

            DesignSection designSection = stage.Parent;
            bool isValueForStageSet = false;

            AnalysisProperty analysisProperty = designSection.AnalysisProperty;
            var layerIndex = designSection.Stratigraphy.SoilLayers.IndexOf(analysisSoilLayer.SoilLayer);
            if (layerIndex == -1 || layerIndex > designSection.Stratigraphy.SoilLayers.Count)
            {
                return null;
            }

            // With entered Ka/Kp the soil's Kacv is taken as final, so the formula branch is
            // skipped, though later stage overrides still replace it. If that entered value is
            // empty, the method returns null.
            if (analysisProperty.UseKaKp)
            {
                result = analysisSoilLayer.SoilLayer.Soil.ResistanceClayThrustKacv.Value;
                isValueForStageSet = true;
            }

            // Same latest-override-wins scan as the friction angle getter, but reading the Drive
            // modified soils because this is the uphill side.
            foreach (var currentStage in designSection.StageList)
            {
                SoilLayerStageDependentData soilLayerStageDependentData = designSection.StageSoilLayerStageDependentData[currentStage][layerIndex];
                if (wall.WallPlacement == WallPlacementEnum.LEFT &&
                    soilLayerStageDependentData.ModifiedSoilLeftDrive != null &&
                    soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceClayThrustKacv != null)
                {
                    double? tempValue = soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceClayThrustKacv.Value;
                    // The value is checked before it is assigned, so an override quantity with an
                    // empty value cannot erase an earlier entered or overridden coefficient.
                    if (tempValue != null)
                    {
                        result = soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceClayThrustKacv.Value;
                        isValueForStageSet = true;
                    }
                }
                if (wall.WallPlacement == WallPlacementEnum.RIGHT &&
                    soilLayerStageDependentData.ModifiedSoilRightDrive != null &&
                    soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceClayThrustKacv != null)
                {
                    double? tempValue = soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceClayThrustKacv.Value;
                    if (tempValue != null)
                    {
                        result = soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceClayThrustKacv.Value;
                        isValueForStageSet = true;
                    }
                }

                // Stops after the requested stage so overrides from later stages never leak into
                // earlier ones.
                if(currentStage == stage)
                {
                    break;
                }
            }

            // Reached only when neither entered coefficients nor any override up to this stage
            // exist.
            if (!isValueForStageSet)
            {
                // The boolean is true in every uphill getter and false in every downhill one.
                double wallTilt = GetWallTiltInDegrees(wall, true);
                // Mononobe-Okabe takes a seismic inclination angle; with 0 the formula reduces to
                // the static Coulomb active coefficient.
                double pressureAngle = 0;
                double betaWallAngle = GetUphillBetaAngleOnWallForStage(wall, stage, analysisSoilLayer, true);
                // The friction angle must be computed first because the wall friction angle is
                // derived from it; both helpers also receive the design assumption.
                double clayFrictionAngle = GetUphillClayFrictionAngleAtCriticalStateOnWallForStage(stage, wall, analysisSoilLayer.SoilLayer, designAssumption);
                double deltaWallAngle = GetDeltaOnWallForStageForActiveThrust(wall, stage, clayFrictionAngle, true, analysisSoilLayer.SoilLayer.Soil, designAssumption);
                // Because && binds tighter than ||, this reads NEVER, or CONSERVATIVE with a
                // negative slope. Example: under CONSERVATIVE, beta = -10 becomes 0 and beta = +10
                // is kept; under NEVER both become 0.
                if (analysisProperty.BetaDependencyKa == BetaDependency.NEVER ||
                    analysisProperty.BetaDependencyKa == BetaDependency.CONSERVATIVE &&
                    betaWallAngle < 0)
                {
                    betaWallAngle = 0;
                }
                // Under NEVER wall friction is dropped; every other delta setting keeps the
                // computed angle.
                if (analysisProperty.DeltaDependencyKa == DeltaDependency.NEVER)
                {
                    deltaWallAngle = 0;
                }
                // All angles are in degrees, passed in the order friction, beta, delta, tilt,
                // seismic angle.
                var valueForCritical=FormulasLibrary.FormulasLibrary.CalculateKaMononobeOkabeInDegrees(
                    clayFrictionAngle, betaWallAngle, deltaWallAngle, wallTilt, pressureAngle
                   );

                // Factoring is applied only to this computed coefficient; entered and overriding
                // values above are returned unfactored.
                result = DesignAssumptionUtils.ApplyDesignAssumptionToKa(valueForCritical, designAssumption);
            }

            return result;
        }

        /// <summary>
        /// Delegates to the overload with a trailing flag, passing false; the project is not
        /// forwarded.
        /// </summary>
        public static double? GetUphillClayPassiveThrustCoefficientAtCriticalState(Project project, Wall wall,
            Stage stage, AnalysisSoilLayer analysisSoilLayer, DesignAssumption designAssumption)
        {
            return GetUphillClayPassiveThrustCoefficientAtCriticalStateBetaSafe(wall, stage, analysisSoilLayer, designAssumption, false);
        }

        /// <summary>
        /// Identical to the previous method except that the trailing flag is true.
        /// </summary>
        public static double? GetUphillClayPassiveThrustCoefficientAtCriticalStateBetaSafe(Project project, Wall wall,
           Stage stage, AnalysisSoilLayer analysisSoilLayer, DesignAssumption designAssumption)
        {
            return GetUphillClayPassiveThrustCoefficientAtCriticalStateBetaSafe(wall, stage, analysisSoilLayer, designAssumption, true);
        }

        /// <summary>
        /// Same resolution as the uphill critical-state active coefficient, but the entered and
        /// override values come from Kap and the computed value uses the clay peak angle.
        /// </summary>
        public static double? GetUphillClayActiveThrustCoefficientAtPeakAngle(Project project,
            Wall wall, Stage stage, AnalysisSoilLayer analysisSoilLayer, DesignAssumption designAssumption)
        {
            double? result = null;

            DesignSection designSection = stage.Parent;
            bool isValueForStageSet = false;

            AnalysisProperty analysisProperty = designSection.AnalysisProperty;
            var layerIndex = designSection.Stratigraphy.SoilLayers.IndexOf(analysisSoilLayer.SoilLayer);
            if (layerIndex == -1 || layerIndex > designSection.Stratigraphy.SoilLayers.Count)
            {
                return null;
            }

            // The entered peak coefficient Kap is the base; with entered Ka/Kp enabled, no
            // computation happens.
            if (analysisProperty.UseKaKp)
            {
                result = analysisSoilLayer.SoilLayer.Soil.ResistanceClayThrustKap.Value;
                isValueForStageSet = true;
            }

            // Overrides of Kap are taken from the Drive modified soils on the wall's side, latest
            // one up to the requested stage winning.
            foreach (var currentStage in designSection.StageList)
            {
                SoilLayerStageDependentData soilLayerStageDependentData = designSection.StageSoilLayerStageDependentData[currentStage][layerIndex];
                if (wall.WallPlacement == WallPlacementEnum.LEFT &&
                    soilLayerStageDependentData.ModifiedSoilLeftDrive != null &&
                    soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceClayThrustKap != null)
                {
                    double? tempValue = soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceClayThrustKap.Value;
                    // An empty override value is skipped so it cannot replace an earlier
                    // coefficient.
                    if (tempValue != null)
                    {
                        result = soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceClayThrustKap.Value;
                        isValueForStageSet = true;
                    }
                }
                if (wall.WallPlacement == WallPlacementEnum.RIGHT &&
                    soilLayerStageDependentData.ModifiedSoilRightDrive != null &&
                    soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceClayThrustKap != null)
                {
                    double? tempValue = soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceClayThrustKap.Value;
                    if (tempValue != null)
                    {
                        result = soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceClayThrustKap.Value;
                        isValueForStageSet = true;
                    }
                }

                // Break after the requested stage, so its own override is included.
                if (currentStage == stage)
                {
                    break;
                }
            }

            if (!isValueForStageSet)
            {
                double wallTilt = GetWallTiltInDegrees(wall, true);
                double pressureAngle = 0;
                double betaWallAngle = GetUphillBetaAngleOnWallForStage(wall, stage, analysisSoilLayer, true);
                // The peak angle replaces the critical-state angle here, and delta below is
                // derived from it.
                double clayFrictionAngle = GetUphillClayPeakAngleOnWallForStage(stage, wall,
                    analysisSoilLayer.SoilLayer, designAssumption);
                double deltaWallAngle = GetDeltaOnWallForStageForActiveThrust(wall, stage, clayFrictionAngle, true,
                    analysisSoilLayer.SoilLayer.Soil, designAssumption);
                // Same beta rule as the critical-state getter: zeroed under NEVER, or under
                // CONSERVATIVE when negative.
                if (analysisProperty.BetaDependencyKa == BetaDependency.NEVER ||
                    analysisProperty.BetaDependencyKa == BetaDependency.CONSERVATIVE &&
                    betaWallAngle < 0)
                {
                    betaWallAngle = 0;
                }
                // Wall friction is zeroed only under the NEVER delta setting.
                if (analysisProperty.DeltaDependencyKa == DeltaDependency.NEVER)
                {
                    deltaWallAngle = 0;
                }

                var valueForCritical=FormulasLibrary.FormulasLibrary.CalculateKaMononobeOkabeInDegrees(
                    clayFrictionAngle, betaWallAngle, deltaWallAngle, wallTilt, pressureAngle
                    );
                // Only this computed value is factored by the design assumption.
                result = DesignAssumptionUtils.ApplyDesignAssumptionToKa(valueForCritical, designAssumption);
            }

            return result;
        }

        /// <summary>
        /// Passes false as the trailing flag to the peak-angle overload; the project is not
        /// forwarded.
        /// </summary>
        public static double? GetUphillClayPassiveThrustCoefficientAtPeakAngle(Project project, Wall wall,
            Stage stage, AnalysisSoilLayer analysisSoilLayer, DesignAssumption designAssumption)
        {
            return GetUphillClayPassiveThrustCoefficientAtPeakAngleBetaSafe(wall, stage, analysisSoilLayer, designAssumption, false);
        }

        /// <summary>
        /// Same as the previous method but passes true as the trailing flag.
        /// </summary>
        public static double? GetUphillClayPassiveThrustCoefficientAtPeakAngleBetaSafe(Project project, Wall wall,
            Stage stage, AnalysisSoilLayer analysisSoilLayer, DesignAssumption designAssumption)
        {
            return GetUphillClayPassiveThrustCoefficientAtPeakAngleBetaSafe(wall, stage, analysisSoilLayer, designAssumption, true);
        }

        /// <summary>
        /// Downhill counterpart of the uphill critical-state active coefficient: same precedence of
        /// entered Kacv, stage override and computed value, but overrides come from the Resistant
        /// modified soils.
        /// </summary>
        public static double? GetDownhillClayActiveThrustCoefficientAtCriticalState(Project project, Wall wall,
            Stage stage, AnalysisSoilLayer analysisSoilLayer, DesignAssumption designAssumption)
        {
            double? result = null;

            bool isValueForStageSet = false;
            DesignSection designSection = stage.Parent;

            AnalysisProperty analysisProperty = designSection.AnalysisProperty;
            var layerIndex = designSection.Stratigraphy.SoilLayers.IndexOf(analysisSoilLayer.SoilLayer);
            if (layerIndex == -1 || layerIndex > designSection.Stratigraphy.SoilLayers.Count)
            {
                return null;
            }

            // The entered Kacv becomes the base value and suppresses the formula branch; an empty
            // entered value leads to a null result.
            if (analysisProperty.UseKaKp)
            {
                result = analysisSoilLayer.SoilLayer.Soil.ResistanceClayThrustKacv.Value;
                isValueForStageSet = true;
            }

            // Latest Resistant-side override at or before the requested stage wins; if the stage
            // is absent, every stage is scanned.
            foreach (var currentStage in designSection.StageList)
            {
                SoilLayerStageDependentData soilLayerStageDependentData = designSection.StageSoilLayerStageDependentData[currentStage][layerIndex];
                if (wall.WallPlacement == WallPlacementEnum.LEFT &&
                    soilLayerStageDependentData.ModifiedSoilLeftResistant != null &&
                    soilLayerStageDependentData.ModifiedSoilLeftResistant.ResistanceClayThrustKacv != null)
                {
                    double? tempValue = soilLayerStageDependentData.ModifiedSoilLeftResistant.ResistanceClayThrustKacv.Value;
                    // An empty override value is skipped, keeping whatever value was set before.
                    if (tempValue != null)
                    {
                        result = soilLayerStageDependentData.ModifiedSoilLeftResistant.ResistanceClayThrustKacv.Value;
                        isValueForStageSet = true;
                    }
                }
                if (wall.WallPlacement == WallPlacementEnum.RIGHT &&
                    soilLayerStageDependentData.ModifiedSoilRightResistant != null &&
                    soilLayerStageDependentData.ModifiedSoilRightResistant.ResistanceClayThrustKacv != null)
                {
                    double? tempValue = soilLayerStageDependentData.ModifiedSoilRightResistant.ResistanceClayThrustKacv.Value;
                    if (tempValue != null)
                    {
                        result = soilLayerStageDependentData.ModifiedSoilRightResistant.ResistanceClayThrustKacv.Value;
                        isValueForStageSet = true;
                    }
                }

                // Break after the requested stage so later stages are ignored.
                if (currentStage == stage)
                {
                    break;
                }
            }
            if (!isValueForStageSet)
            {
                // False selects the downhill tilt, matching the false passed to the delta helper
                // below.
                double wallTilt = GetWallTiltInDegrees(wall, false);
                double pressureAngle = 0;
                // The beta getter still receives true as its last argument, as on the uphill side.
                double betaWallAngle = GetDownhillBetaAngleOnWallForStage(wall, stage, analysisSoilLayer, true);
                // The friction angle comes before delta because delta is computed from it.
                double clayFrictionAngle = GetDownhillClayFrictionAngleAtCriticalStateOnWallForStage(stage, wall,
                    analysisSoilLayer.SoilLayer, designAssumption);
                double deltaWallAngle = GetDeltaOnWallForStageForActiveThrust(wall, stage, clayFrictionAngle, false,
                    analysisSoilLayer.SoilLayer.Soil, designAssumption);
                // Same beta rule as the uphill getters.
                if (analysisProperty.BetaDependencyKa == BetaDependency.NEVER ||
                    analysisProperty.BetaDependencyKa == BetaDependency.CONSERVATIVE &&
                    betaWallAngle < 0)
                {
                    betaWallAngle = 0;
                }
                // Wall friction is dropped only under the NEVER delta setting.
                if (analysisProperty.DeltaDependencyKa == DeltaDependency.NEVER)
                {
                    deltaWallAngle = 0;
                }

                var valueForCritical=FormulasLibrary.FormulasLibrary.CalculateKaMononobeOkabeInDegrees(
                    clayFrictionAngle, betaWallAngle, deltaWallAngle, wallTilt, pressureAngle
                );
                // Factoring applies only to the computed coefficient.
                result = DesignAssumptionUtils.ApplyDesignAssumptionToKa(valueForCritical, designAssumption);
            }
            return result;
        }

        /// <summary>
        /// Passes false as the trailing flag to the downhill critical-state passive overload; the
        /// project is not forwarded.
        /// </summary>
        public static double? GetDownhillClayPassiveThrustCoefficientAtCriticalState(Project project, Wall wall,
            Stage stage, AnalysisSoilLayer analysisSoilLayer, DesignAssumption designAssumption)
        {
            return GetDownhillClayPassiveThrustCoefficientAtCriticalStateBetaSafe(wall, stage, analysisSoilLayer, designAssumption, false);
        }

        /// <summary>
        /// Same as the previous method but passes true as the trailing flag.
        /// </summary>
        public static double? GetDownhillClayPassiveThrustCoefficientAtCriticalStateBetaSafe(Project project, Wall wall,
           Stage stage, AnalysisSoilLayer analysisSoilLayer, DesignAssumption designAssumption)
        {
            return GetDownhillClayPassiveThrustCoefficientAtCriticalStateBetaSafe(wall, stage, analysisSoilLayer, designAssumption, true);
        }

        /// <summary>
        /// Downhill active coefficient at peak angle: entered Kap, then Resistant-side overrides,
        /// then a computed value from the downhill clay peak angle.
        /// </summary>
        public static double? GetDownhillClayActiveThrustCoefficientAtPeakAngle(Project project, Wall wall,
            Stage stage, AnalysisSoilLayer analysisSoilLayer, DesignAssumption designAssumption)
        {
            double? result = null;

            bool isValueForStageSet = false;
            DesignSection designSection = stage.Parent;

            AnalysisProperty analysisProperty = designSection.AnalysisProperty;
            var layerIndex = designSection.Stratigraphy.SoilLayers.IndexOf(analysisSoilLayer.SoilLayer);
            if (layerIndex == -1 || layerIndex > designSection.Stratigraphy.SoilLayers.Count)
            {
                return null;
            }

            // Entered Kap is final unless a stage override replaces it; an empty entered value
            // gives null.
            if (analysisProperty.UseKaKp)
            {
                result = analysisSoilLayer.SoilLayer.Soil.ResistanceClayThrustKap.Value;
                isValueForStageSet = true;
            }

            // Scan of Resistant-side Kap overrides, with the latest one at or before the requested
            // stage kept.
            foreach (var currentStage in designSection.StageList)
            {
                SoilLayerStageDependentData soilLayerStageDependentData = designSection.StageSoilLayerStageDependentData[currentStage][layerIndex];
                if (wall.WallPlacement == WallPlacementEnum.LEFT &&
                    soilLayerStageDependentData.ModifiedSoilLeftResistant != null &&
                    soilLayerStageDependentData.ModifiedSoilLeftResistant.ResistanceClayThrustKap != null)
                {
                    double? tempValue = soilLayerStageDependentData.ModifiedSoilLeftResistant.ResistanceClayThrustKap.Value;
                    // An empty override value does not overwrite the current result.
                    if (tempValue != null)
                    {
                        result = soilLayerStageDependentData.ModifiedSoilLeftResistant.ResistanceClayThrustKap.Value;
                        isValueForStageSet = true;
                    }
                }
                if (wall.WallPlacement == WallPlacementEnum.RIGHT &&
                    soilLayerStageDependentData.ModifiedSoilRightResistant != null &&
                    soilLayerStageDependentData.ModifiedSoilRightResistant.ResistanceClayThrustKap != null)
                {
                    double? tempValue = soilLayerStageDependentData.ModifiedSoilRightResistant.ResistanceClayThrustKap.Value;
                    if (tempValue != null)
                    {
                        result = soilLayerStageDependentData.ModifiedSoilRightResistant.ResistanceClayThrustKap.Value;
                        isValueForStageSet = true;
                    }
                }

                // Break after the requested stage.
                if (currentStage == stage)
                {
                    break;
                }
            }

            if (!isValueForStageSet)
            {
                // False selects the downhill side for the tilt.
                double wallTilt = GetWallTiltInDegrees(wall, false);
                double pressureAngle = 0;
                double betaWallAngle = GetDownhillBetaAngleOnWallForStage(wall, stage, analysisSoilLayer, true);
                // The downhill peak angle drives both the formula and the delta computed below.
                double clayFrictionAngle = GetDownhillClayPeakAngleOnWallForStage(stage, wall,
                    analysisSoilLayer.SoilLayer, designAssumption);
                double deltaWallAngle = GetDeltaOnWallForStageForActiveThrust(wall, stage, clayFrictionAngle, false,
                    analysisSoilLayer.SoilLayer.Soil, designAssumption);
                // Beta is zeroed under NEVER, or under CONSERVATIVE when negative.
                if (analysisProperty.BetaDependencyKa == BetaDependency.NEVER ||
                    analysisProperty.BetaDependencyKa == BetaDependency.CONSERVATIVE &&
                    betaWallAngle < 0)
                {
                    betaWallAngle = 0;
                }
                // Delta is zeroed only under NEVER.
                if (analysisProperty.DeltaDependencyKa == DeltaDependency.NEVER)
                {
                    deltaWallAngle = 0;
                }

                var valueForCritical=FormulasLibrary.FormulasLibrary.CalculateKaMononobeOkabeInDegrees(
                    clayFrictionAngle, betaWallAngle, deltaWallAngle, wallTilt, pressureAngle
                    );
                // The design assumption factors only this computed coefficient.
                result = DesignAssumptionUtils.ApplyDesignAssumptionToKa(valueForCritical, designAssumption);
            }
            return result;
        }

        /// <summary>
        /// Unlike the other passive wrappers, this one forwards the project to its overload, with
        /// false as the trailing flag.
        /// </summary>
        public static double? GetDownhillClayPassiveThrustCoefficientAtPeakAngle(Project project, Wall wall,
            Stage stage, AnalysisSoilLayer analysisSoilLayer, DesignAssumption designAssumption)
        {
            return GetDownhillClayPassiveThrustCoefficientAtPeakAngleBetaSafe(project, wall, stage, analysisSoilLayer, designAssumption, false);
        }

        /// <summary>
        /// Same as the previous method but passes true as the trailing flag.
        /// </summary>
        public static double? GetDownhillClayPassiveThrustCoefficientAtPeakAngleBetaSafe(Project project, Wall wall,
            Stage stage, AnalysisSoilLayer analysisSoilLayer, DesignAssumption designAssumption)
        {
            return GetDownhillClayPassiveThrustCoefficientAtPeakAngleBetaSafe(project, wall, stage, analysisSoilLayer, designAssumption, true);
        }

        /// <summary>
        /// Active coefficient for Mohr-Coulomb soil on the uphill side, resolved as the clay
        /// getters are: entered Ka first, then Drive-side stage overrides, then a computed
        /// Mononobe-Okabe value from the uphill friction angle.
        /// </summary>
        public static double? GetUphillActiveThrustCoefficient(Project project, Wall wall, Stage stage,
          AnalysisSoilLayer analysisSoilLayer, DesignAssumption designAssumption)
        {
            double? result = null;

            bool isValueForStageSet = false;
            DesignSection designSection = stage.Parent;

            AnalysisProperty analysisProperty = designSection.AnalysisProperty;
            var layerIndex = designSection.Stratigraphy.SoilLayers.IndexOf(analysisSoilLayer.SoilLayer);
            if (layerIndex == -1 || layerIndex > designSection.Stratigraphy.SoilLayers.Count)
            {
                return null;
            }

            // The entered Mohr-Coulomb Ka is final unless a later stage override replaces it; an
            // empty value gives null.
            if (analysisProperty.UseKaKp)
            {
                result = analysisSoilLayer.SoilLayer.Soil.ResistanceMohrCoulombKa.Value;
                isValueForStageSet = true;
            }

            // Latest Drive-side Ka override up to the requested stage wins; the scan covers all
            // stages if the requested one is not listed.
            foreach (var currentStage in designSection.StageList)
            {
                SoilLayerStageDependentData soilLayerStageDependentData = designSection.StageSoilLayerStageDependentData[currentStage][layerIndex];
                if (wall.WallPlacement == WallPlacementEnum.LEFT &&
                    soilLayerStageDependentData.ModifiedSoilLeftDrive != null &&
                    soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceMohrCoulombKa != null)
                {
                    double? tempValue = soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceMohrCoulombKa.Value;
                    // An empty override value leaves the previous result in place.
                    if (tempValue != null)
                    {
                        result = soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceMohrCoulombKa.Value;
                        isValueForStageSet = true;
                    }
                }
                if (wall.WallPlacement == WallPlacementEnum.RIGHT &&
                    soilLayerStageDependentData.ModifiedSoilRightDrive != null &&
                    soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceMohrCoulombKa != null)
                {
                    double? tempValue = soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceMohrCoulombKa.Value;
                    if (tempValue != null)
                    {
                        result = soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceMohrCoulombKa.Value;
                        isValueForStageSet = true;
                    }
                }

                // Break after the requested stage so later overrides are not used.
                if (currentStage == stage)
                {
                    break;
                }
            }

            if (!isValueForStageSet)
            {
                // True selects the uphill side for the tilt.
                double wallTilt = GetWallTiltInDegrees(wall, true);
                double pressureAngle = 0;
                double betaWallAngle = GetUphillBetaAngleOnWallForStage(wall, stage, analysisSoilLayer, true);
                // The general friction angle is used here rather than a clay-specific one, and the
                // delta below is derived from it.
                double frictionAngle = GetUphillFrictionAngleOnWallForStage(stage, wall, analysisSoilLayer.SoilLayer, designAssumption);
                double deltaWallAngle = GetDeltaOnWallForStageForActiveThrust(wall, stage, frictionAngle, true,
                    analysisSoilLayer.SoilLayer.Soil, designAssumption);
                // Beta is zeroed under NEVER, or under CONSERVATIVE when negative, as in the other
                // active getters.
                if (analysisProperty.BetaDependencyKa == BetaDependency.NEVER ||
                    analysisProperty.BetaDependencyKa == BetaDependency.CONSERVATIVE &&
                    betaWallAngle < 0)
                {
                    betaWallAngle = 0;
                }
                // Delta is zeroed only under NEVER.
                if (analysisProperty.DeltaDependencyKa == DeltaDependency.NEVER)
                {
                    deltaWallAngle = 0;
                }

                // Degrees throughout, with a zero seismic angle giving the static coefficient.
                var valueForCritical=FormulasLibrary.FormulasLibrary.CalculateKaMononobeOkabeInDegrees(
                    frictionAngle, betaWallAngle, deltaWallAngle, wallTilt, pressureAngle
                    );

                // Only the computed coefficient is factored; entered and overriding values come
                // back unchanged.
                result = DesignAssumptionUtils.ApplyDesignAssumptionToKa(valueForCritical, designAssumption);
            }

            return result;
        }
    }
}
