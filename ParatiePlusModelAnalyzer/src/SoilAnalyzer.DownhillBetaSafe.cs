/*
 * Computes the passive thrust coefficient Kp of a soil layer on the downhill side of a wall for a
 * given stage, in a static version and a seismic version, plus small straight-line helpers on XZ
 * points. Both Kp methods share one path. They find the layer's index in the section stratigraphy
 * and return null if it is absent. They start from the soil's fixed Kp when UseKaKp is on, then
 * let stage-dependent modified soils override it. Only when no value was set do they compute Kp
 * with the Lancellotta formula, scaled by the design assumption.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using static FormulasLibrary.FormulasLibrary;

namespace ParatiePlusModelAnalyzer
{

    public static partial class SoilAnalyzer
    {
        /// <summary>
        /// Restituisce Null se lo strato non appartiene alla stratigrafia della sezione
        /// In tutti gli altri casi ritorna il coefficiente di spinta passiva Kp dello strato a valle
        /// </summary>
        private static double? GetDownhillPassiveThrustCoefficientBetaSafe(Project project, Wall wall, Stage stage, AnalysisSoilLayer analysisSoilLayer,
            DesignAssumption designAssumption, bool betaSafe = false)
        {
            // Stays null only if every source below is skipped; isKpSet records whether a fixed or
            // modified value was found, so the formula runs only when none was.
            double? coeff = null;
            DesignSection designSection = stage.Parent;
            bool isKpSet = false;
            AnalysisProperty analysisProperty = designSection.AnalysisProperty;
            // The index locates this layer's row in the per-stage data. It relies on the
            // stratigraphy list and the stage data rows having the same order.
            var layerIndex = designSection.Stratigraphy.SoilLayers.IndexOf(analysisSoilLayer.SoilLayer);
            if (layerIndex == -1 || layerIndex > designSection.Stratigraphy.SoilLayers.Count)
                return null;
            if (analysisProperty.UseKaKp)
            {
                coeff = analysisSoilLayer.SoilLayer.Soil.ResistanceMohrCoulombKp.Value;
                isKpSet = true;
            }

            foreach (Stage stagePhase in designSection.StageList)
            {
                // Stages are walked from the first up to and including the requested one, so the
                // latest stage that defines a modified Kp wins. That value also replaces the
                // UseKaKp value. If the stage is not in the list, all stages are walked.
                SoilLayerStageDependentData sldsd = designSection.StageSoilLayerStageDependentData[stagePhase][layerIndex];
                // Only the side matching the wall placement is read; a modified soil without a Kp
                // value leaves the previous coefficient in place.
                if (wall.WallPlacement == WallPlacementEnum.LEFT && sldsd.ModifiedSoilLeftResistant != null && sldsd.ModifiedSoilLeftResistant.ResistanceMohrCoulombKp != null)
                {
                    if (sldsd.ModifiedSoilLeftResistant.ResistanceMohrCoulombKp.Value.HasValue)
                    {
                        coeff = sldsd.ModifiedSoilLeftResistant.ResistanceMohrCoulombKp.Value;
                        isKpSet = true;
                    }
                }
                if (wall.WallPlacement == WallPlacementEnum.RIGHT && sldsd.ModifiedSoilRightResistant != null && sldsd.ModifiedSoilRightResistant.ResistanceMohrCoulombKp != null)
                {
                    if (sldsd.ModifiedSoilRightResistant.ResistanceMohrCoulombKp.Value.HasValue)
                    {
                        coeff = sldsd.ModifiedSoilRightResistant.ResistanceMohrCoulombKp.Value;
                        isKpSet = true;
                    }
                }

                if (ReferenceEquals(stagePhase, stage))
                    break;
            }

            if (!isKpSet)
            {
                // The static case passes a zero seismic angle, so the beta check and the formula
                // below reduce to their non-seismic form.
                double horizontalAccelerationCoefficientPos = 0;
                double betaAngle = GetDownhillBetaAngleOnWallForStage(wall, stage, analysisSoilLayer, false);
                double frictionAngle = GetDownhillFrictionAngleOnWallForStage(stage, wall, analysisSoilLayer.SoilLayer, designAssumption);
                double deltaAngleh = GetDeltaOnWallForStageForPassiveThrust(wall, stage, frictionAngle, false, analysisSoilLayer.SoilLayer.Soil, designAssumption);
                // With betaSafe, a slope steeper than the friction angle is capped at it, e.g.
                // friction 30° and beta 35° give beta 30°; with beta 25° nothing changes.
                if (betaSafe && frictionAngle < (betaAngle - horizontalAccelerationCoefficientPos))
                {
                    betaAngle = frictionAngle;
                }
                // NEVER always drops the slope; CONSERVATIVE drops only positive slopes, so beta
                // 10° becomes 0 while beta −5° is kept.
                if (analysisProperty.BetaDependencyKp == BetaDependency.NEVER || (analysisProperty.BetaDependencyKp == BetaDependency.CONSERVATIVE && betaAngle > 0))
                    betaAngle = 0;
                if (analysisProperty.DeltaDependencyKp == DeltaDependency.NEVER)//Durante i convegni è stato detto di azzerare per le  due condizioni
                {
                    deltaAngleh = 0;
                }
                // The design assumption is applied to the computed Kp, not to the input angles.
                double kp = DesignAssumptionUtils.ApplyDesignAssumptionToKp(CalculateKpLancellottaInDegrees(frictionAngle, betaAngle, deltaAngleh, horizontalAccelerationCoefficientPos), designAssumption);
                coeff = kp;
            }
            return coeff;
        }

        /// <summary>
        /// Seismic counterpart of the method above; the same override rules apply, and only the
        /// computed branch adds the seismic terms.
        /// </summary>
        private static double? GetDownhillPassiveThrustCoefficientBetaSafeForEarthquake(Project project, Wall wall, Stage stage, AnalysisSoilLayer analysisSoilLayer,
            DesignAssumption designAssumption, bool isDry, bool betaSafe = false, bool? reverse = null, PhysicalPure khCurrent = null)
        {
            double? coeff = null;
            DesignSection designSection = stage.Parent;
            bool isKpSet = false;
            AnalysisProperty analysisProperty = designSection.AnalysisProperty;
            var layerIndex = designSection.Stratigraphy.SoilLayers.IndexOf(analysisSoilLayer.SoilLayer);
            if (layerIndex == -1 || layerIndex > designSection.Stratigraphy.SoilLayers.Count)
                return null;
            if (analysisProperty.UseKaKp)
            {
                coeff = analysisSoilLayer.SoilLayer.Soil.ResistanceMohrCoulombKp.Value;
                isKpSet = true;
            }

            foreach (Stage stagePhase in designSection.StageList)
            {
                SoilLayerStageDependentData sldsd = designSection.StageSoilLayerStageDependentData[stagePhase][layerIndex];
                if (wall.WallPlacement == WallPlacementEnum.LEFT && sldsd.ModifiedSoilLeftResistant != null && sldsd.ModifiedSoilLeftResistant.ResistanceMohrCoulombKp != null)
                {
                    if (sldsd.ModifiedSoilLeftResistant.ResistanceMohrCoulombKp.Value.HasValue)
                    {
                        coeff = sldsd.ModifiedSoilLeftResistant.ResistanceMohrCoulombKp.Value;
                        isKpSet = true;
                    }
                }
                if (wall.WallPlacement == WallPlacementEnum.RIGHT && sldsd.ModifiedSoilRightResistant != null && sldsd.ModifiedSoilRightResistant.ResistanceMohrCoulombKp != null)
                {
                    if (sldsd.ModifiedSoilRightResistant.ResistanceMohrCoulombKp.Value.HasValue)
                    {
                        coeff = sldsd.ModifiedSoilRightResistant.ResistanceMohrCoulombKp.Value;
                        isKpSet = true;
                    }
                }

                if (ReferenceEquals(stagePhase, stage))
                    break;
            }

            if (!isKpSet)
            {
                double betaAngle = GetDownhillBetaAngleOnWallForStage(wall, stage, analysisSoilLayer, false);
                double frictionAngle = GetDownhillFrictionAngleOnWallForStage(stage, wall, analysisSoilLayer.SoilLayer, designAssumption);
                double deltaAngleh = GetDeltaOnWallForStageForPassiveThrust(wall, stage, frictionAngle, false, analysisSoilLayer.SoilLayer.Soil, designAssumption);
                // The vertical-acceleration value comes from the downhill setting unless reverse
                // is true; null and false both keep the downhill one.
                var pd = stage.Parent.SeismicOptions.VerticalAccelerationDownhill.Value.Value;
                if (reverse == true)
                    pd = stage.Parent.SeismicOptions.VerticalAccelerationUphill.Value.Value;
                double kh;
                // A caller-supplied kh takes precedence; otherwise it is derived from the
                // section's seismic options, using the Eurocode method only when that is selected
                // and the NTC method in every other case.
                if (khCurrent == null)
                {
                    if (designSection.SeismicOptions.ResponseFactorRegulationMethod != ResponseFactorRegulationMethodsEnum.Eurocode)
                        kh = CalculateDesignAccelerationForNtc(designSection.SeismicOptions).Value.Value;
                    else
                        kh = CalculateDesignAccelerationForEurocode(designSection.SeismicOptions).Value.Value;
                }
                else
                    kh = (double)khCurrent;
                // Theta is used both in the betaSafe comparison and as the fourth formula
                // argument, in place of the zero used in the static method.
                double theta = GetThetaOnSoilLayer(kh, pd, project, wall, stage, analysisSoilLayer.SoilLayer, designAssumption, false, isDry);
                // Here the cap depends on beta minus theta, e.g. friction 30°, beta 35°, theta 6°
                // gives 30 < 29, false, so beta stays 35°.
                if (betaSafe && frictionAngle < (betaAngle - theta))
                {
                    betaAngle = frictionAngle;
                }
                if (analysisProperty.BetaDependencyKp == BetaDependency.NEVER || (analysisProperty.BetaDependencyKp == BetaDependency.CONSERVATIVE && betaAngle > 0))
                    betaAngle = 0;
                if (analysisProperty.DeltaDependencyKp == DeltaDependency.NEVER)//Durante i convegni è stato detto di azzerare per le  due condizioni
                {
                    deltaAngleh = 0;
                }
                // The scaled Kp is multiplied by (1 + pd·kh), e.g. Kp 3.0, pd 1, kh 0.1 gives 3.3;
                // a negative pd lowers it.
                double kp = DesignAssumptionUtils.ApplyDesignAssumptionToKp(CalculateKpLancellottaInDegrees(frictionAngle, betaAngle, deltaAngleh, theta), designAssumption)
                    * (1 + pd * kh);
                coeff = kp;
            }
            return coeff;
        }
        /// <summary> Coeffcante angolare per una retta </summary>
        public static double CoeffAng(PointXZ first, PointXZ second) => (((double)second.Z.Value - (double)first.Z.Value) / ((double)second.X.Value - (double)first.X.Value));
        /// <summary>
        /// Returns the intercept z at x = 0 of the line with the given slope through the point,
        /// e.g. point (2, 5) and slope 2 give 1.
        /// </summary>
        public static double TermNoto(PointXZ point, double coeff) => ((double)point.Z.Value) - coeff * ((double)point.X.Value);
        /// <summary>
        /// Interpolates or extrapolates z at x on the line through the two points, e.g. (0, 1) and
        /// (2, 5) at x = 1 give 3. As with CoeffAng, points with equal X give an infinite or NaN
        /// slope under double division.
        /// </summary>
        public static double ZOnLine(PointXZ first, PointXZ second, double x)
        {
            double a0 = CoeffAng(first, second);
            return ((double)first.Z.Value) + a0 * (x - ((double)first.X.Value));
        }
    }
}
