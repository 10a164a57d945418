/*
 * Works out the earth-thrust coefficients and effective cohesion that the soil analysis uses for
 * one soil layer, one wall and one construction stage. Each method first looks for values fixed by
 * the user: the soil's own Ka when the section is set to use Ka/Kp directly, and then the modified
 * soils recorded for each stage up to the requested one. A later stage overrides an earlier one.
 * Only when no such value exists is the coefficient derived with the Mononobe-Okabe formula from
 * friction, slope, wall friction, wall tilt and, for earthquake cases, the seismic angle theta.
 * The result is then scaled by the design assumption. The passive variants only forward to
 * overloads that take a trailing bool flag.
 */
using System;
using FormulasLibrary;
using log4net;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Windows.Forms;

namespace ParatiePlusModelAnalyzer;

public static partial class SoilAnalyzer {
    /// <summary>
    /// Returns the active coefficient on the uphill (drive) side under earthquake loading. A value
    /// that was set by the user is returned unchanged, with no design assumption and no seismic
    /// factor applied. Otherwise the coefficient is computed. reverse == true swaps in the downhill
    /// vertical acceleration. khCurrent, when given, replaces the horizontal coefficient taken from
    /// the section's seismic options.
    /// </summary>
    public static double? GetUphillActiveThrustCoefficientForEarthquake(Project project, Wall wall, Stage stage, AnalysisSoilLayer analysisSoilLayer, DesignAssumption designAssumption, bool isDry, bool? reverse = null, PhysicalPure khCurrent = null) {
        double? result = null;

        DesignSection designSection = stage.Parent;
        bool ka_found = false;
        AnalysisProperty analysisProperty = designSection.AnalysisProperty;
        // The position of the layer in the stratigraphy is also its index into each stage's list
        // of stage-dependent data, so the two lists must stay in the same order.
        int soilLayerIndex = designSection.Stratigraphy.SoilLayers.IndexOf(analysisSoilLayer.SoilLayer);

        // A layer that does not belong to this section's stratigraphy gives IndexOf -1, so no
        // coefficient is produced and the caller gets null.
        if (soilLayerIndex == -1 || soilLayerIndex > designSection.Stratigraphy.SoilLayers.Count) {
            return null;
        }

        // With direct Ka/Kp input, the base soil's Ka becomes the result and the formula is
        // skipped entirely. If that Ka carries no value, the method returns null even though a
        // value counts as found.
        if (analysisProperty.UseKaKp) { //Use Ka and Kp
            result = analysisSoilLayer.SoilLayer.Soil.ResistanceMohrCoulombKa.Value;
            ka_found = true;
        }

        // Stages are walked in list order and each modified-soil Ka overwrites the previous one,
        // so the last modification at or before the requested stage wins. Example: stage 1 sets Ka
        // 0.35 and stage 3 sets 0.30; a query for stage 2 gives 0.35, and a query for stage 4
        // gives 0.30.
        foreach (Stage currentStage in designSection.StageList) {
            SoilLayerStageDependentData soilLayerStageDependentData = designSection.StageSoilLayerStageDependentData[currentStage][soilLayerIndex];

            // A LEFT wall reads the left drive-side soil and a RIGHT wall reads the right
            // drive-side soil. A wall with any other placement never picks up a modified value
            // here.
            if (wall.WallPlacement == WallPlacementEnum.LEFT && soilLayerStageDependentData.ModifiedSoilLeftDrive != null && soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceMohrCoulombKa != null) {
                var value = soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceMohrCoulombKa.Value;

                if (value != null) {
                    result = soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceMohrCoulombKa.Value;
                    ka_found = true;
                }
            }

            if (wall.WallPlacement == WallPlacementEnum.RIGHT && soilLayerStageDependentData.ModifiedSoilRightDrive != null && soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceMohrCoulombKa != null) {
                var value = soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceMohrCoulombKa.Value;

                if (value != null) {
                    result = soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceMohrCoulombKa.Value;
                    ka_found = true;
                }
            }

            // Stopping after the requested stage keeps later modifications out of the result. If
            // the stage is not in the list, every stage is scanned.
            if (currentStage == stage) { break; }
        }

        // Reached only when neither direct input nor a stage modification supplied Ka. The angles
        // below are gathered for the uphill side (true flags) before any dependency settings trim
        // them.
        if (!ka_found) {
            double tilt = GetWallTiltInDegrees(wall, true);
            double beta = SoilAnalyzer.GetUphillBetaAngleOnWallForStage(wall, stage, analysisSoilLayer, true);
            double phi = SoilAnalyzer.GetUphillFrictionAngleOnWallForStage(stage, wall, analysisSoilLayer.SoilLayer, designAssumption);
            double delta = SoilAnalyzer.GetDeltaOnWallForStageForActiveThrust(wall, stage, phi, true, analysisSoilLayer.SoilLayer.Soil, designAssumption);

            // alfa is the vertical acceleration value for the uphill side. A reverse of null or
            // false keeps the uphill value; only true switches to the downhill value.
            double alfa = designSection.SeismicOptions.VerticalAccelerationUphill.Value!.Value;
            if (reverse == true) {
                alfa = designSection.SeismicOptions.VerticalAccelerationDownhill.Value!.Value;
            }

            // kh comes from khCurrent when it is supplied. Otherwise it is the design acceleration
            // from the Eurocode formula when the section uses the Eurocode method, and from the
            // NTC formula for any other method.
            double kh = khCurrent != null ? (double)khCurrent : (designSection.SeismicOptions.ResponseFactorRegulationMethod != ResponseFactorRegulationMethodsEnum.Eurocode ? FormulasLibrary.FormulasLibrary.CalculateDesignAccelerationForNtc(designSection.SeismicOptions).Value!.Value : FormulasLibrary.FormulasLibrary.CalculateDesignAccelerationForEurocode(designSection.SeismicOptions).Value!.Value);

            // theta is the seismic inclination angle that Mononobe-Okabe adds to the static
            // angles. It depends on kh, alfa and whether the soil is treated as dry.
            double theta = SoilAnalyzer.GetThetaOnSoilLayer(kh, alfa, project, wall, stage, analysisSoilLayer.SoilLayer, designAssumption, true, isDry: isDry);

            // With NEVER the slope is always ignored. With CONSERVATIVE only a negative beta is
            // dropped: beta -10 becomes 0 while beta 10 stays.
            if (analysisProperty.BetaDependencyKa == BetaDependency.NEVER || (analysisProperty.BetaDependencyKa == BetaDependency.CONSERVATIVE && beta < 0)) {
                beta = 0;
            }

            // Setting delta to zero removes the effect of wall friction from Ka.
            if (analysisProperty.DeltaDependencyKa == DeltaDependency.NEVER) {
                delta = 0;
            }

            // The design-assumption-scaled Ka is multiplied by (1 + alfa*kh). Example: scaled Ka
            // 0.30, alfa 0.5 and kh 0.1 give 0.30 * 1.05 = 0.315.
            double actualResultYesKa = DesignAssumptionUtils.ApplyDesignAssumptionToKa(FormulasLibrary.FormulasLibrary.CalculateKaMononobeOkabeInDegrees(phi, beta, delta, tilt, theta), designAssumption) * (1 + alfa * kh);
            result = actualResultYesKa;
        }

        return result;
    }

    /// <summary>
    /// Returns the static active coefficient on the downhill (resistant) side. It follows the same
    /// lookup order as the uphill earthquake version, but reads the resistant-side modified soils
    /// and adds no seismic term.
    /// </summary>
    public static double? GetDownhillActiveThrustCoefficient(Project project, Wall wall, Stage stage, AnalysisSoilLayer analysisSoilLayer, DesignAssumption designAssumption) {
        double? result = null;

        DesignSection designSection = stage.Parent;
        bool ka_found = false;
        AnalysisProperty analysisProperty = designSection.AnalysisProperty;
        int soilLayerIndex = designSection.Stratigraphy.SoilLayers.IndexOf(analysisSoilLayer.SoilLayer);

        if (soilLayerIndex == -1 || soilLayerIndex > designSection.Stratigraphy.SoilLayers.Count) {
            return null;
        }

        // As on the uphill side, a directly given Ka is returned unscaled, and any stage
        // modification found below overrides it.
        if (analysisProperty.UseKaKp) { //Use Ka and Kp
            result = analysisSoilLayer.SoilLayer.Soil.ResistanceMohrCoulombKa.Value;
            ka_found = true;
        }

        foreach (Stage currentStage in designSection.StageList) {
            SoilLayerStageDependentData soilLayerStageDependentData = designSection.StageSoilLayerStageDependentData[currentStage][soilLayerIndex];

            // Downhill lookups read the resistant-side modified soil that matches the wall's
            // placement, not the drive side.
            if (wall.WallPlacement == WallPlacementEnum.LEFT && soilLayerStageDependentData.ModifiedSoilLeftResistant != null && soilLayerStageDependentData.ModifiedSoilLeftResistant.ResistanceMohrCoulombKa != null) {
                var value = soilLayerStageDependentData.ModifiedSoilLeftResistant.ResistanceMohrCoulombKa.Value;

                if (value != null) {
                    result = soilLayerStageDependentData.ModifiedSoilLeftResistant.ResistanceMohrCoulombKa.Value;
                    ka_found = true;
                }
            }

            if (wall.WallPlacement == WallPlacementEnum.RIGHT && soilLayerStageDependentData.ModifiedSoilRightResistant != null && soilLayerStageDependentData.ModifiedSoilRightResistant.ResistanceMohrCoulombKa != null) {
                var value = soilLayerStageDependentData.ModifiedSoilRightResistant.ResistanceMohrCoulombKa.Value;

                if (value != null) {
                    result = soilLayerStageDependentData.ModifiedSoilRightResistant.ResistanceMohrCoulombKa.Value;
                    ka_found = true;
                }
            }

            if (currentStage == stage) { break; }
        }

        if (!ka_found) {
            double tilt = GetWallTiltInDegrees(wall, false);
            // A theta of zero turns the Mononobe-Okabe formula into its static case, so no kh or
            // alfa is needed.
            double theta = 0;
            double beta = SoilAnalyzer.GetDownhillBetaAngleOnWallForStage(wall, stage, analysisSoilLayer, true);
            double phi = SoilAnalyzer.GetDownhillFrictionAngleOnWallForStage(stage, wall, analysisSoilLayer.SoilLayer, designAssumption);
            double delta = SoilAnalyzer.GetDeltaOnWallForStageForActiveThrust(wall, stage, phi, false, analysisSoilLayer.SoilLayer.Soil, designAssumption);

            if (analysisProperty.BetaDependencyKa == BetaDependency.NEVER || (analysisProperty.BetaDependencyKa == BetaDependency.CONSERVATIVE && beta < 0)) {
                beta = 0;
            }

            if (analysisProperty.DeltaDependencyKa == DeltaDependency.NEVER) {
                delta = 0;
            }

            // Only the design assumption scales the computed Ka here; there is no (1 + alfa*kh)
            // factor.
            double actualResult = DesignAssumptionUtils.ApplyDesignAssumptionToKa(FormulasLibrary.FormulasLibrary.CalculateKaMononobeOkabeInDegrees(phi, beta, delta, tilt, theta), designAssumption);
            result = actualResult;
        }

        return result;
    }

    /// <summary>
    /// Returns the active coefficient on the downhill side under earthquake loading. It mirrors the
    /// uphill earthquake method but uses resistant-side soils, downhill angles and false side
    /// flags. By default it also takes the downhill vertical acceleration.
    /// </summary>
    public static double? GetDownhillActiveThrustCoefficientForEarthquake(Project project, Wall wall, Stage stage, AnalysisSoilLayer analysisSoilLayer, DesignAssumption designAssumption, bool isDry, bool? reverse = null, PhysicalPure khCurrent = null) {
        double? result = null;

        DesignSection designSection = stage.Parent;
        bool ka_found = false;
        AnalysisProperty analysisProperty = designSection.AnalysisProperty;
        int soilLayerIndex = designSection.Stratigraphy.SoilLayers.IndexOf(analysisSoilLayer.SoilLayer);

        if (soilLayerIndex == -1 || soilLayerIndex > designSection.Stratigraphy.SoilLayers.Count) {
            return null;
        }

        if (analysisProperty.UseKaKp) { //Use Ka and Kp
            result = analysisSoilLayer.SoilLayer.Soil.ResistanceMohrCoulombKa.Value;
            ka_found = true;
        }

        foreach (Stage currentStage in designSection.StageList) {
            SoilLayerStageDependentData soilLayerStageDependentData = designSection.StageSoilLayerStageDependentData[currentStage][soilLayerIndex];

            if (wall.WallPlacement == WallPlacementEnum.LEFT && soilLayerStageDependentData.ModifiedSoilLeftResistant != null && soilLayerStageDependentData.ModifiedSoilLeftResistant.ResistanceMohrCoulombKa != null) {
                var value = soilLayerStageDependentData.ModifiedSoilLeftResistant.ResistanceMohrCoulombKa.Value;

                if (value != null) {
                    result = soilLayerStageDependentData.ModifiedSoilLeftResistant.ResistanceMohrCoulombKa.Value;
                    ka_found = true;
                }
            }

            if (wall.WallPlacement == WallPlacementEnum.RIGHT && soilLayerStageDependentData.ModifiedSoilRightResistant != null && soilLayerStageDependentData.ModifiedSoilRightResistant.ResistanceMohrCoulombKa != null) {
                var value = soilLayerStageDependentData.ModifiedSoilRightResistant.ResistanceMohrCoulombKa.Value;

                if (value != null) {
                    result = soilLayerStageDependentData.ModifiedSoilRightResistant.ResistanceMohrCoulombKa.Value;
                    ka_found = true;
                }
            }

            if (currentStage == stage) { break; }
        }

        if (!ka_found) {
            double tilt = GetWallTiltInDegrees(wall, false);
            double beta = SoilAnalyzer.GetDownhillBetaAngleOnWallForStage(wall, stage, analysisSoilLayer, true);
            double phi = SoilAnalyzer.GetDownhillFrictionAngleOnWallForStage(stage, wall, analysisSoilLayer.SoilLayer, designAssumption);
            double delta = SoilAnalyzer.GetDeltaOnWallForStageForActiveThrust(wall, stage, phi, false, analysisSoilLayer.SoilLayer.Soil, designAssumption);

            // Here reverse == true switches to the uphill vertical acceleration, the opposite of
            // the uphill method's swap.
            double alfa = designSection.SeismicOptions.VerticalAccelerationDownhill.Value!.Value;
            if (reverse == true) {
                alfa = designSection.SeismicOptions.VerticalAccelerationUphill.Value!.Value;
            }

            double kh = khCurrent != null ? (double)khCurrent : (designSection.SeismicOptions.ResponseFactorRegulationMethod != ResponseFactorRegulationMethodsEnum.Eurocode ? FormulasLibrary.FormulasLibrary.CalculateDesignAccelerationForNtc(designSection.SeismicOptions).Value!.Value : FormulasLibrary.FormulasLibrary.CalculateDesignAccelerationForEurocode(designSection.SeismicOptions).Value!.Value);

            // The false flag asks for theta on the downhill side; isDry is passed through
            // unchanged.
            double theta = SoilAnalyzer.GetThetaOnSoilLayer(kh, alfa, project, wall, stage, analysisSoilLayer.SoilLayer, designAssumption, false, isDry: isDry);

            if (analysisProperty.BetaDependencyKa == BetaDependency.NEVER || (analysisProperty.BetaDependencyKa == BetaDependency.CONSERVATIVE && beta < 0)) {
                beta = 0;
            }

            if (analysisProperty.DeltaDependencyKa == DeltaDependency.NEVER) {
                delta = 0;
            }

            // Same scaling as uphill. Example: scaled Ka 0.25, alfa 0.4 and kh 0.2 give 0.25 *
            // 1.08 = 0.27.
            double actualResultYesKa = DesignAssumptionUtils.ApplyDesignAssumptionToKa(FormulasLibrary.FormulasLibrary.CalculateKaMononobeOkabeInDegrees(phi, beta, delta, tilt, theta), designAssumption) * (1 + alfa * kh);
            result = actualResultYesKa;
        }

        return result;
    }

    /// <summary>
    /// Forwards to the overload with the trailing bool flag, passing false.
    /// </summary>
    public static double? GetUphillPassiveThrustCoefficient(Project project, Wall wall, Stage stage, AnalysisSoilLayer analysisSoilLayer, DesignAssumption designAssumption) {
        return GetUphillPassiveThrustCoefficientBetaSafe(project, wall, stage, analysisSoilLayer, designAssumption, false);
    }

    /// <summary>
    /// Forwards to the earthquake overload with the flag false; isDry, reverse and khCurrent pass
    /// through unchanged.
    /// </summary>
    public static double? GetUphillPassiveThrustCoefficientForEarthquake(Project project, Wall wall, Stage stage, AnalysisSoilLayer analysisSoilLayer, DesignAssumption designAssumption, bool isDry, bool? reverse = null, PhysicalPure khCurrent = null) {
        return GetUphillPassiveThrustCoefficientBetaSafeForEarthquake(project, wall, stage, analysisSoilLayer, designAssumption, isDry, false, reverse, khCurrent);
    }

    /// <summary>
    /// Same target overload as the plain passive method, but with the flag true.
    /// </summary>
    public static double? GetUphillPassiveThrustCoefficientBetaSafe(Project project, Wall wall, Stage stage, AnalysisSoilLayer analysisSoilLayer, DesignAssumption designAssumption) {
        return GetUphillPassiveThrustCoefficientBetaSafe(project, wall, stage, analysisSoilLayer, designAssumption, true);
    }

    /// <summary>
    /// Earthquake counterpart passing the flag true, with the other arguments forwarded as given.
    /// </summary>
    public static double? GetUphillPassiveThrustCoefficientBetaSafeForEarthquake(Project project, Wall wall, Stage stage, AnalysisSoilLayer analysisSoilLayer, DesignAssumption designAssumption, bool isDry, bool? reverse = null, PhysicalPure khCurrent = null) {
        return GetUphillPassiveThrustCoefficientBetaSafeForEarthquake(project, wall, stage, analysisSoilLayer, designAssumption, isDry, true, reverse, khCurrent);
    }

    /// <summary>
    /// Downhill counterpart of the plain passive method: flag false.
    /// </summary>
    public static double? GetDownhillPassiveThrustCoefficient(Project project, Wall wall, Stage stage, AnalysisSoilLayer analysisSoilLayer, DesignAssumption designAssumption) {
        return GetDownhillPassiveThrustCoefficientBetaSafe(project, wall, stage, analysisSoilLayer, designAssumption, false);
    }

    /// <summary>
    /// Downhill earthquake passive coefficient, flag false.
    /// </summary>
    public static double? GetDownhillPassiveThrustCoefficientForEarthquake(Project project, Wall wall, Stage stage, AnalysisSoilLayer analysisSoilLayer, DesignAssumption designAssumption, bool isDry, bool? reverse = null, PhysicalPure khCurrent = null) {
        return GetDownhillPassiveThrustCoefficientBetaSafeForEarthquake(project, wall, stage, analysisSoilLayer, designAssumption, isDry, false, reverse, khCurrent);
    }

    /// <summary>
    /// Downhill passive coefficient with the flag true.
    /// </summary>
    public static double? GetDownhillPassiveThrustCoefficientBetaSafe(Project project, Wall wall, Stage stage, AnalysisSoilLayer analysisSoilLayer, DesignAssumption designAssumption) {
        return GetDownhillPassiveThrustCoefficientBetaSafe(project, wall, stage, analysisSoilLayer, designAssumption, true);
    }


    /// <summary>
    /// Downhill earthquake passive coefficient with the flag true; reverse and khCurrent keep their
    /// meaning from the caller.
    /// </summary>
    public static double? GetDownhillPassiveThrustCoefficientBetaSafeForEarthquake(Project project, Wall wall, Stage stage, AnalysisSoilLayer analysisSoilLayer, DesignAssumption designAssumption, bool isDry, bool? reverse = null, PhysicalPure khCurrent = null) {
        return GetDownhillPassiveThrustCoefficientBetaSafeForEarthquake(project, wall, stage, analysisSoilLayer, designAssumption, isDry, true, reverse, khCurrent);
    }

    /// <summary>
    /// Returns (cohesion, adhesion) for one side of the wall. downside false reads the drive-side
    /// modified soils and true reads the resistant side. Missing base values count as 0.
    /// </summary>
    public static Tuple<double, double> GetUphillOrDowHillEffectiveCohesionAndAdhesionOnWallForStage(Stage stage, Wall wall, SoilLayer soilLayer, DesignAssumption designAssumption, bool downside = false) {
        bool uphill = !downside;

        double resultEffectiveCohesion = soilLayer.Soil.ResistanceMohrCoulombC != null && soilLayer.Soil.ResistanceMohrCoulombC.Value != null ? soilLayer.Soil.ResistanceMohrCoulombC.Value.Value : 0;
        // Adhesion always comes from the base soil. The stage loop below only overrides cohesion.
        double resultEffectiveAdhesion = soilLayer.Soil.ResistanceWallAdhesion != null && soilLayer.Soil.ResistanceWallAdhesion.Value != null ? soilLayer.Soil.ResistanceWallAdhesion.Value.Value : 0;
        bool modifiedSoilFound = false;

        DesignSection designSection = stage.Parent;
        int soilLayerIndex = designSection.Stratigraphy.SoilLayers.IndexOf(soilLayer);

        // For a layer outside the stratigraphy, both base values are returned as they are, without
        // the design assumption.
        if (soilLayerIndex == -1 || soilLayerIndex > designSection.Stratigraphy.SoilLayers.Count) {
            return new Tuple<double, double>(resultEffectiveCohesion, resultEffectiveAdhesion);
        }

        foreach (Stage currentStage in designSection.StageList) {
            SoilLayerStageDependentData soilLayerStageDependentData = designSection.StageSoilLayerStageDependentData[currentStage][soilLayerIndex];

            // As in the thrust methods, the last modified cohesion at or before the requested
            // stage wins, and only LEFT or RIGHT placement selects a soil.
            if (uphill) {
                if (wall.WallPlacement == WallPlacementEnum.LEFT && soilLayerStageDependentData.ModifiedSoilLeftDrive != null && soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceMohrCoulombC != null) {
                    var value = soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceMohrCoulombC.Value;

                    if (value != null) {
                        resultEffectiveCohesion = soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceMohrCoulombC.Value.Value;
                        modifiedSoilFound = true;
                    }
                }

                if (wall.WallPlacement == WallPlacementEnum.RIGHT && soilLayerStageDependentData.ModifiedSoilRightDrive != null && soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceMohrCoulombC != null) {
                    var value = soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceMohrCoulombC.Value;

                    if (value != null) {
                        resultEffectiveCohesion = soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceMohrCoulombC.Value.Value;
                        modifiedSoilFound = true;
                    }
                }
            } else {
                if (wall.WallPlacement == WallPlacementEnum.LEFT && soilLayerStageDependentData.ModifiedSoilLeftResistant != null && soilLayerStageDependentData.ModifiedSoilLeftResistant.ResistanceMohrCoulombC != null) {
                    var value = soilLayerStageDependentData.ModifiedSoilLeftResistant.ResistanceMohrCoulombC.Value;

                    if (value != null) {
                        resultEffectiveCohesion = soilLayerStageDependentData.ModifiedSoilLeftResistant.ResistanceMohrCoulombC.Value.Value;
                        modifiedSoilFound = true;
                    }
                }

                if (wall.WallPlacement == WallPlacementEnum.RIGHT && soilLayerStageDependentData.ModifiedSoilRightResistant != null && soilLayerStageDependentData.ModifiedSoilRightResistant.ResistanceMohrCoulombC != null) {
                    var value = soilLayerStageDependentData.ModifiedSoilRightResistant.ResistanceMohrCoulombC.Value;

                    if (value != null) {
                        resultEffectiveCohesion = soilLayerStageDependentData.ModifiedSoilRightResistant.ResistanceMohrCoulombC.Value.Value;
                        modifiedSoilFound = true;
                    }
                }
            }
            // Breaking after the requested stage keeps modifications from later stages out of the
            // result.
            if (currentStage == stage) { break; }
        }

        // The design assumption scales both values only when no modified cohesion was found. Once
        // any stage supplies one, cohesion and the base adhesion are both returned unscaled.
        // Adhesion goes through the same cohesion scaling routine.
        if (!modifiedSoilFound) {
            resultEffectiveCohesion = DesignAssumptionUtils.ApplyDesignAssumptionToEffectiveCohesion(resultEffectiveCohesion, designAssumption);
            resultEffectiveAdhesion = DesignAssumptionUtils.ApplyDesignAssumptionToEffectiveCohesion(resultEffectiveAdhesion, designAssumption);
        }

        return new Tuple<double, double>(resultEffectiveCohesion, resultEffectiveAdhesion);
    }

    /// <summary>
    /// Single-value form of the uphill branch of the tuple method above. It gives the same cohesion
    /// for the drive side but does not compute adhesion.
    /// </summary>
    public static double GetUphillEffectiveCohesionOnWallForStage(Stage stage, Wall wall, SoilLayer soilLayer, DesignAssumption designAssumption) {
        double result = soilLayer.Soil.ResistanceMohrCoulombC != null && soilLayer.Soil.ResistanceMohrCoulombC.Value != null ? soilLayer.Soil.ResistanceMohrCoulombC.Value.Value : 0;
        bool modifiedSoilFound = false;

        DesignSection designSection = stage.Parent;
        int soilLayerIndex = designSection.Stratigraphy.SoilLayers.IndexOf(soilLayer);

        // An unknown layer returns the base cohesion (0 when it is missing) without the design
        // assumption.
        if (soilLayerIndex == -1 || soilLayerIndex > designSection.Stratigraphy.SoilLayers.Count) {
            return result;
        }

        foreach (Stage currentStage in designSection.StageList) {
            SoilLayerStageDependentData soilLayerStageDependentData = designSection.StageSoilLayerStageDependentData[currentStage][soilLayerIndex];

            if (wall.WallPlacement == WallPlacementEnum.LEFT && soilLayerStageDependentData.ModifiedSoilLeftDrive != null && soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceMohrCoulombC != null) {
                var value = soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceMohrCoulombC.Value;

                if (value != null) {
                    result = soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceMohrCoulombC.Value.Value;
                    modifiedSoilFound = true;
                }
            }

            if (wall.WallPlacement == WallPlacementEnum.RIGHT && soilLayerStageDependentData.ModifiedSoilRightDrive != null && soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceMohrCoulombC != null) {
                var value = soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceMohrCoulombC.Value;

                if (value != null) {
                    result = soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceMohrCoulombC.Value.Value;
                    modifiedSoilFound = true;
                }
            }
            if (currentStage == stage) { break; }
        }

        // Only the base-soil cohesion is scaled. A user-modified cohesion is taken as already
        // final.
        if (!modifiedSoilFound) {
            result = DesignAssumptionUtils.ApplyDesignAssumptionToEffectiveCohesion(result, designAssumption);
        }

        return result;
    }
}
