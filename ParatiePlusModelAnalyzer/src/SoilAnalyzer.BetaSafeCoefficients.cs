/*
 * Computes passive thrust coefficients (Kp) for one soil layer against a wall at a given stage.
 * Variants cover the uphill and downhill sides, clay at critical state and at peak angle, a
 * Mohr-Coulomb case and a seismic case. Every method finds the layer in the stratigraphy, starts
 * from the soil's stored coefficient when the analysis property asks for it, and then lets
 * modified soils recorded up to the analysed stage override that value. Uphill methods read the
 * Drive modified soils and downhill methods read the Resistant ones. Only when nothing stored
 * applies is Kp derived from the beta, friction and delta angles, with betaSafe capping beta
 * before the dependency rules run.
 */
using FormulasLibrary;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Linq;

namespace ParatiePlusModelAnalyzer
{
    public static partial class SoilAnalyzer
    {
        #region PASSIVE CASE

        //calc gen
        private static double? GetUphillClayPassiveThrustCoefficientAtCriticalStateBetaSafe(Wall wall, Stage stage, AnalysisSoilLayer analysisSoilLayer,
            DesignAssumption designAssumption, bool betaSafe = false)
        {
            #region TRACE
            // Stays null when the layer is missing, or when the stored value chosen carries no
            // number.
            double? result = null;
            #endregion

            // The design section owning the stage supplies the stratigraphy, the stage list, the
            // per-stage layer data and the analysis options.
            DesignSection designSection = stage.Parent;

            // Set once any stored coefficient is taken; it then blocks the angle-based calculation
            // below.
            bool wasModified = false;
            AnalysisProperty analysisProperty = designSection.AnalysisProperty;

            //get index from stratigraphy
            int soilLayerIndex = designSection.Stratigraphy.SoilLayers.IndexOf(analysisSoilLayer.SoilLayer);
            // IndexOf returns -1 when the layer's SoilLayer is not in this section's stratigraphy,
            // and the per-stage data can't be addressed without an index.
            if (soilLayerIndex == -1 || soilLayerIndex > designSection.Stratigraphy.SoilLayers.Count)
                return null; //not found (strange)
                
            // With UseKaKp the soil's own critical-state clay Kp is the starting value, but a
            // modified soil found in the stage loop still replaces it.
            if (analysisProperty.UseKaKp)
            {
                result = analysisSoilLayer.SoilLayer.Soil.ResistanceClayThrustKpcv.Value;
                // Marked even if the stored quantity has no value, so the method then returns null
                // rather than calculating.
                wasModified = true;
            }

            //for modified soils only of stages before current stage
            foreach (Stage designSectionStage in designSection.StageList)
            {
                // Per-stage layer data is indexed by stage and then by the layer's stratigraphy
                // position, so both lists must keep the same layer order.
                SoilLayerStageDependentData soilLayerStageDependentData = designSection.StageSoilLayerStageDependentData[designSectionStage][soilLayerIndex];

                // A left wall reads the left Drive soil, which is the side every uphill method
                // uses. Stages are visited in list order, so a later stage's override replaces an
                // earlier one.
                if (wall.WallPlacement == WallPlacementEnum.LEFT &&
                    soilLayerStageDependentData.ModifiedSoilLeftDrive != null && soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceClayThrustKpcv != null)
                {
                    double? tempResult = soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceClayThrustKpcv.Value;
                    // A modified soil may hold the quantity without a number; such entries leave
                    // the earlier result in place.
                    if (tempResult != null)
                    {
                        result = soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceClayThrustKpcv.Value;
                        wasModified = true;
                    }
                }
                // The right wall mirrors the left branch using the right Drive soil; only one of
                // the two branches can match a given placement.
                if (wall.WallPlacement == WallPlacementEnum.RIGHT &&
                    soilLayerStageDependentData.ModifiedSoilRightDrive != null && soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceClayThrustKpcv != null)
                {
                    double? tempResult = soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceClayThrustKpcv.Value;
                    if (tempResult != null)
                    {
                        result = soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceClayThrustKpcv.Value;
                        wasModified = true;
                    }
                }

                //use stage
                if (designSectionStage == stage)
                    break; //stop at stage analysed
            }

            //not overridden
            if (!wasModified)
            {
                //angles
                double deltaPassiveThrust = 0;
                // Calculation path: beta comes from the uphill side of the wall for this stage.
                double betaPassiveThrust = GetUphillBetaAngleOnWallForStage(wall, stage, analysisSoilLayer, false);
                // The friction angle used for the formula is the clay angle at critical state,
                // under the given design assumption.
                double activeThrust = GetUphillClayFrictionAngleAtCriticalStateOnWallForStage(stage, wall, analysisSoilLayer.SoilLayer, designAssumption);
                // Passing true selects the uphill side for the wall friction angle.
                double deltaAngle = GetDeltaOnWallForStageForPassiveThrust(wall, stage, activeThrust, true, analysisSoilLayer.SoilLayer.Soil, designAssumption);

                //beta safe
                if (betaSafe)
                {
                    // deltaPassiveThrust is always 0 here, so this caps beta at the friction
                    // angle. For example, with a friction angle of 25 and beta of 30, the check 25
                    // < 30 holds and beta becomes 25.
                    if (activeThrust < betaPassiveThrust - deltaPassiveThrust)
                        betaPassiveThrust = activeThrust;
                }

                //beta
                if (analysisProperty.BetaDependencyKp == BetaDependency.NEVER || analysisProperty.BetaDependencyKp == BetaDependency.CONSERVATIVE && betaPassiveThrust > 0)
                    betaPassiveThrust = 0;

                //delta
                if (analysisProperty.DeltaDependencyKp == DeltaDependency.NEVER)
                    deltaAngle = 0;

                #region PREVIOUS
                //Lambda formula calculation
                double calculatedKp = FormulasLibrary.FormulasLibrary.CalculateKpLancellottaInDegrees(activeThrust, betaPassiveThrust, deltaAngle, deltaPassiveThrust);  //in degrees

                //result
                result = DesignAssumptionUtils.ApplyDesignAssumptionToKp(calculatedKp, designAssumption); //not applicable on Kp
#endregion
            }
            // Returns either the stored coefficient or the calculated Kp, or null in the cases
            // noted above.
            return result;
        }

        /// <summary>
        /// Same flow as the critical-state clay variant, but it reads the peak coefficient Kpp and
        /// derives Kp from the uphill clay peak angle.
        /// </summary>
        private static double? GetUphillClayPassiveThrustCoefficientAtPeakAngleBetaSafe(Wall wall, Stage stage, AnalysisSoilLayer analysisSoilLayer,
            DesignAssumption designAssumption, bool betaSafe = false)
        {
            #region TRACE
            // Stays null when the layer is missing, or when the chosen stored coefficient holds no
            // number.
            double? result = null;
            #endregion

            // The design section is reached through the stage; stage.Parent must be set.
            DesignSection designSection = stage.Parent;

            // Once set, this skips the Lancellotta calculation in favour of the stored value.
            bool wasModified = false;
            // Supplies UseKaKp and the beta and delta dependency rules for Kp.
            AnalysisProperty analysisProperty = designSection.AnalysisProperty;

            //get index from stratigraphy
            int soilLayerIndex = designSection.Stratigraphy.SoilLayers.IndexOf(analysisSoilLayer.SoilLayer);
            // -1 means the layer is not part of this section's stratigraphy, so there is no Kp to
            // return.
            if (soilLayerIndex == -1 || soilLayerIndex > designSection.Stratigraphy.SoilLayers.Count)
                return null; //not found (strange)
            
            // The soil's stored peak clay Kp becomes the result, although stage overrides below
            // can still replace it.
            if (analysisProperty.UseKaKp)
            {
                result = analysisSoilLayer.SoilLayer.Soil.ResistanceClayThrustKpp.Value;
                // The flag is set even when the stored value is empty, which makes the method
                // return null.
                wasModified = true;
            }

            //for modified soils only of stages before current stage
            foreach (Stage designSectionStage in designSection.StageList)
            {
                // Looks up this layer's data for the stage, using the position found in the
                // stratigraphy.
                SoilLayerStageDependentData soilLayerStageDependentData = designSection.StageSoilLayerStageDependentData[designSectionStage][soilLayerIndex];

                // For a left wall, a modified left Drive soil with a Kpp quantity is considered.
                // The last matching stage up to the analysed one wins.
                if (wall.WallPlacement == WallPlacementEnum.LEFT &&
                    soilLayerStageDependentData.ModifiedSoilLeftDrive != null && soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceClayThrustKpp != null)
                {
                    double? tempResult = soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceClayThrustKpp.Value;
                    // Only a real number overrides; an empty quantity leaves the previous result
                    // unchanged.
                    if (tempResult != null)
                    {
                        result = soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceClayThrustKpp.Value;
                        wasModified = true;
                    }
                }
                // Right-wall counterpart, which reads the right Drive soil.
                if (wall.WallPlacement == WallPlacementEnum.RIGHT &&
                    soilLayerStageDependentData.ModifiedSoilRightDrive != null && soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceClayThrustKpp != null)
                {
                    double? tempResult = soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceClayThrustKpp.Value;
                    if (tempResult != null)
                    {
                        result = soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceClayThrustKpp.Value;
                        wasModified = true;
                    }
                }

                //use stage
                if (designSectionStage == stage)
                    break; //stop at stage analysed
            }

            //not overridden
            if (!wasModified)
            {
                //angles
                double deltaPassiveThrust = 0;
                // Beta is taken on the uphill side for this stage.
                double betaPassiveThrust = GetUphillBetaAngleOnWallForStage(wall, stage, analysisSoilLayer, false);
                // The peak clay angle replaces the critical-state angle used in the sibling
                // method.
                double activeThrust = GetUphillClayPeakAngleOnWallForStage(stage, wall, analysisSoilLayer.SoilLayer, designAssumption);
                // true tells the delta lookup that this is the uphill side.
                double deltaAngle = GetDeltaOnWallForStageForPassiveThrust(wall, stage, activeThrust, true, analysisSoilLayer.SoilLayer.Soil, designAssumption);

                //beta safe
                if (betaSafe)
                {
                    // With deltaPassiveThrust at 0, beta larger than the friction angle is reduced
                    // to that angle.
                    if (activeThrust < betaPassiveThrust - deltaPassiveThrust)
                        betaPassiveThrust = activeThrust;
                }

                //beta
                if (analysisProperty.BetaDependencyKp == BetaDependency.NEVER || analysisProperty.BetaDependencyKp == BetaDependency.CONSERVATIVE && betaPassiveThrust > 0)
                    betaPassiveThrust = 0;

                //delta
                if (analysisProperty.DeltaDependencyKp == DeltaDependency.NEVER)
                    deltaAngle = 0;

                #region PREVIOUS
                //Lambda formula calculation
                double calculatedKp = FormulasLibrary.FormulasLibrary.CalculateKpLancellottaInDegrees(activeThrust, betaPassiveThrust, deltaAngle, deltaPassiveThrust);  //in degrees

                //result
                result = DesignAssumptionUtils.ApplyDesignAssumptionToKp(calculatedKp, designAssumption); //not applicable on Kp
#endregion
            }
            // Returns the stored or calculated peak Kp, or null.
            return result;
        }

        //calc gen
        private static double? GetDownhillClayPassiveThrustCoefficientAtCriticalStateBetaSafe(Wall wall, Stage stage, AnalysisSoilLayer analysisSoilLayer,
           DesignAssumption designAssumption, bool betaSafe = false)
        {
            #region TRACE
            // Stays null for a missing layer or an empty stored coefficient.
            double? result = null;
            #endregion

            // The owning design section holds the stratigraphy, stages and options used below.
            DesignSection designSection = stage.Parent;

            // Once this is true, the calculated path is skipped.
            bool wasModified = false;
            // The same analysis options govern both the uphill and downhill Kp.
            AnalysisProperty analysisProperty = designSection.AnalysisProperty;

            //get index from stratigraphy
            int soilLayerIndex = designSection.Stratigraphy.SoilLayers.IndexOf(analysisSoilLayer.SoilLayer);
            // A layer missing from the stratigraphy yields null; the index is required for the
            // per-stage lookup.
            if (soilLayerIndex == -1 || soilLayerIndex > designSection.Stratigraphy.SoilLayers.Count)
                return null; //not found (strange)

            // With UseKaKp, the soil's critical-state clay Kp is the starting value.
            if (analysisProperty.UseKaKp)
            {
                result = analysisSoilLayer.SoilLayer.Soil.ResistanceClayThrustKpcv.Value;
                // Being set even for an empty value means an empty stored Kp makes the method
                // return null.
                wasModified = true;
            }

            //for modified soils only of stages before current stage
            foreach (Stage designSectionStage in designSection.StageList)
            {
                // Per-stage data for this layer, at the same index it has in the stratigraphy.
                SoilLayerStageDependentData soilLayerStageDependentData = designSection.StageSoilLayerStageDependentData[designSectionStage][soilLayerIndex];

                // The downhill side reads the Resistant modified soils; a left wall uses the left
                // one. A later stage overrides an earlier one.
                if (wall.WallPlacement == WallPlacementEnum.LEFT &&
                    soilLayerStageDependentData.ModifiedSoilLeftResistant != null && soilLayerStageDependentData.ModifiedSoilLeftResistant.ResistanceClayThrustKpcv != null)
                {
                    double? tempResult = soilLayerStageDependentData.ModifiedSoilLeftResistant.ResistanceClayThrustKpcv.Value;
                    // Skips quantities without a number so they don't erase an earlier override.
                    if (tempResult != null)
                    {
                        result = soilLayerStageDependentData.ModifiedSoilLeftResistant.ResistanceClayThrustKpcv.Value;
                        wasModified = true;
                    }
                }
                // Right-wall counterpart, which reads the right Resistant soil.
                if (wall.WallPlacement == WallPlacementEnum.RIGHT &&
                    soilLayerStageDependentData.ModifiedSoilRightResistant != null && soilLayerStageDependentData.ModifiedSoilRightResistant.ResistanceClayThrustKpcv != null)
                {
                    double? tempResult = soilLayerStageDependentData.ModifiedSoilRightResistant.ResistanceClayThrustKpcv.Value;
                    if (tempResult != null)
                    {
                        result = soilLayerStageDependentData.ModifiedSoilRightResistant.ResistanceClayThrustKpcv.Value;
                        wasModified = true;
                    }
                }

                //use stage
                if (designSectionStage == stage)
                    break; //stop at stage analysed
            }

            //not overridden
            if (!wasModified)
            {
                //angles
                double deltaPassiveThrust = 0;
                // Beta is taken from the downhill side for this stage.
                double betaPassiveThrust = GetDownhillBetaAngleOnWallForStage(wall, stage, analysisSoilLayer, false);
                // The downhill clay friction angle at critical state drives the formula.
                double activeThrust = GetDownhillClayFrictionAngleAtCriticalStateOnWallForStage(stage, wall, analysisSoilLayer.SoilLayer, designAssumption);
                // false selects the downhill side for the wall friction angle.
                double deltaAngle = GetDeltaOnWallForStageForPassiveThrust(wall, stage, activeThrust, false, analysisSoilLayer.SoilLayer.Soil, designAssumption);

                //beta safe
                if (betaSafe)
                {
                    // Caps beta at the friction angle, because deltaPassiveThrust is 0. For
                    // example, 28 < 35 sets beta to 28.
                    if (activeThrust < betaPassiveThrust - deltaPassiveThrust)
                        betaPassiveThrust = activeThrust;
                }

                //beta
                if (analysisProperty.BetaDependencyKp == BetaDependency.NEVER || analysisProperty.BetaDependencyKp == BetaDependency.CONSERVATIVE && betaPassiveThrust > 0)
                    betaPassiveThrust = 0;

                //delta
                if (analysisProperty.DeltaDependencyKp == DeltaDependency.NEVER)
                    deltaAngle = 0;

                #region PREVIOUS
                //Lambda formula calculation
                double calculatedKp = FormulasLibrary.FormulasLibrary.CalculateKpLancellottaInDegrees(activeThrust, betaPassiveThrust, deltaAngle, deltaPassiveThrust);  //in degrees

                //result
                result = DesignAssumptionUtils.ApplyDesignAssumptionToKp(calculatedKp, designAssumption); //not applicable on Kp
#endregion
            }
            // Returns the stored downhill Kp, the calculated one, or null.
            return result;
        }

        //calc gen
        private static double? GetDownhillClayPassiveThrustCoefficientAtPeakAngleBetaSafe(Project project, Wall wall, Stage stage, AnalysisSoilLayer analysisSoilLayer,
            DesignAssumption designAssumption, bool betaSafe = false)
        {
            #region TRACE
            // Null until a stored coefficient is found or a Kp is calculated.
            double? result = null;
            #endregion

            // The stage's parent design section provides all section-level data.
            DesignSection designSection = stage.Parent;

            // Blocks the calculation once any stored coefficient has been chosen.
            bool wasModified = false;
            // Its UseKaKp flag and dependency rules shape the result below.
            AnalysisProperty analysisProperty = designSection.AnalysisProperty;

            //get index from stratigraphy
            int soilLayerIndex = designSection.Stratigraphy.SoilLayers.IndexOf(analysisSoilLayer.SoilLayer);
            // An unknown layer returns null before any per-stage data is read.
            if (soilLayerIndex == -1 || soilLayerIndex > designSection.Stratigraphy.SoilLayers.Count)
                return null; //not found (strange)

            // The soil's stored peak clay Kp is the starting value under UseKaKp.
            if (analysisProperty.UseKaKp)
            {
                result = analysisSoilLayer.SoilLayer.Soil.ResistanceClayThrustKpp.Value;
                // The flag is set regardless of whether the stored quantity has a number.
                wasModified = true;
            }

            //for modified soils only of stages before current stage
            foreach (Stage designSectionStage in designSection.StageList)
            {
                // Stage data for this layer, found by its stratigraphy position.
                SoilLayerStageDependentData soilLayerStageDependentData = designSection.StageSoilLayerStageDependentData[designSectionStage][soilLayerIndex];

                // Downhill uses the left Resistant modified soil for a left wall; the last stage
                // with a value, up to the analysed stage, wins.
                if (wall.WallPlacement == WallPlacementEnum.LEFT &&
                    soilLayerStageDependentData.ModifiedSoilLeftResistant != null && soilLayerStageDependentData.ModifiedSoilLeftResistant.ResistanceClayThrustKpp != null)
                {
                    double? tempResult = soilLayerStageDependentData.ModifiedSoilLeftResistant.ResistanceClayThrustKpp.Value;
                    // An empty Kpp quantity leaves the earlier result in place.
                    if (tempResult != null)
                    {
                        result = soilLayerStageDependentData.ModifiedSoilLeftResistant.ResistanceClayThrustKpp.Value;
                        wasModified = true;
                    }
                }
                // Right-wall counterpart, which reads the right Resistant soil.
                if (wall.WallPlacement == WallPlacementEnum.RIGHT &&
                    soilLayerStageDependentData.ModifiedSoilRightResistant != null && soilLayerStageDependentData.ModifiedSoilRightResistant.ResistanceClayThrustKpp != null)
                {
                    double? tempResult = soilLayerStageDependentData.ModifiedSoilRightResistant.ResistanceClayThrustKpp.Value;
                    if (tempResult != null)
                    {
                        result = soilLayerStageDependentData.ModifiedSoilRightResistant.ResistanceClayThrustKpp.Value;
                        wasModified = true;
                    }
                }

                //use stage
                if (designSectionStage == stage)
                    break; //stop at stage analysed
            }

            //not overridden
            if (!wasModified)
            {
                //angles
                double deltaPassiveThrust = 0;
                // Downhill beta for this stage.
                double betaPassiveThrust = GetDownhillBetaAngleOnWallForStage(wall, stage, analysisSoilLayer, false);
                // The downhill clay peak angle is the friction angle used for Kp.
                double activeThrust = GetDownhillClayPeakAngleOnWallForStage(stage, wall, analysisSoilLayer.SoilLayer, designAssumption);
                // false selects the downhill side for delta.
                double deltaAngle = GetDeltaOnWallForStageForPassiveThrust(wall, stage, activeThrust, false, analysisSoilLayer.SoilLayer.Soil, designAssumption);

                //beta safe
                if (betaSafe)
                {
                    // Beta above the friction angle is clamped to it, since deltaPassiveThrust is
                    // 0.
                    if (activeThrust < betaPassiveThrust - deltaPassiveThrust)
                        betaPassiveThrust = activeThrust;
                }

                //beta
                if (analysisProperty.BetaDependencyKp == BetaDependency.NEVER || analysisProperty.BetaDependencyKp == BetaDependency.CONSERVATIVE && betaPassiveThrust > 0)
                    betaPassiveThrust = 0;

                //delta
                if (analysisProperty.DeltaDependencyKp == DeltaDependency.NEVER)
                    deltaAngle = 0;

                #region PREVIOUS
                //Lambda formula calculation
                double calculatedKp = FormulasLibrary.FormulasLibrary.CalculateKpLancellottaInDegrees(activeThrust, betaPassiveThrust, deltaAngle, deltaPassiveThrust);  //in degrees

                //result
                result = DesignAssumptionUtils.ApplyDesignAssumptionToKp(calculatedKp, designAssumption); //not applicable on Kp
#endregion
            }
            // Returns the stored or calculated downhill peak Kp, or null.
            return result;
        }

        //calc gen
        private static double? GetUphillPassiveThrustCoefficientBetaSafe(Project project, Wall wall, Stage stage, AnalysisSoilLayer analysisSoilLayer,
            DesignAssumption designAssumption, bool betaSafe = false)
        {
            #region TRACE
            // Null is returned if the layer is missing or the stored value is empty.
            double? result = null;
            #endregion

            // Stage and section must be linked through Parent for the lookups below.
            DesignSection designSection = stage.Parent;

            // When true, the Mohr-Coulomb calculation below is skipped.
            bool wasModified = false;
            // Holds UseKaKp and the Kp beta and delta dependency settings.
            AnalysisProperty analysisProperty = designSection.AnalysisProperty;

            //get index from stratigraphy
            int soilLayerIndex = designSection.Stratigraphy.SoilLayers.IndexOf(analysisSoilLayer.SoilLayer);
            // A layer not in the stratigraphy gives null.
            if (soilLayerIndex == -1 || soilLayerIndex > designSection.Stratigraphy.SoilLayers.Count)
                return null; //not found (strange)

            // Under UseKaKp the soil's stored Mohr-Coulomb Kp is the starting value.
            if (analysisProperty.UseKaKp)
            {
                result = analysisSoilLayer.SoilLayer.Soil.ResistanceMohrCoulombKp.Value;
                // Set even for an empty quantity, so the result is then null.
                wasModified = true;
            }

            //for modified soils only of stages before current stage
            foreach (Stage designSectionStage in designSection.StageList)
            {
                // This layer's data for each visited stage, found at its stratigraphy index.
                SoilLayerStageDependentData soilLayerStageDependentData = designSection.StageSoilLayerStageDependentData[designSectionStage][soilLayerIndex];

                // A left wall reads the left Drive soil's Mohr-Coulomb Kp; later stages up to the
                // analysed one override earlier ones.
                if (wall.WallPlacement == WallPlacementEnum.LEFT &&
                    soilLayerStageDependentData.ModifiedSoilLeftDrive != null && soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceMohrCoulombKp != null)
                {
                    double? tempResult = soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceMohrCoulombKp.Value;
                    // Only a value that has a number replaces the result.
                    if (tempResult != null)
                    {
                        result = soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceMohrCoulombKp.Value;
                        wasModified = true;
                    }
                }
                // Right-wall counterpart, which reads the right Drive soil.
                if (wall.WallPlacement == WallPlacementEnum.RIGHT &&
                    soilLayerStageDependentData.ModifiedSoilRightDrive != null && soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceMohrCoulombKp != null)
                {
                    double? tempResult = soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceMohrCoulombKp.Value;
                    if (tempResult != null)
                    {
                        result = soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceMohrCoulombKp.Value;
                        wasModified = true;
                    }
                }

                //use stage
                if (designSectionStage == stage)
                    break; //stop at stage analysed
            }

            //not overridden
            if (!wasModified)
            {
                //angles
                double deltaPassiveThrust = 0;
                // Uphill beta for this stage.
                double betaPassiveThrust = GetUphillBetaAngleOnWallForStage(wall, stage, analysisSoilLayer, false);
                // The plain uphill friction angle, not a clay-specific one, is used here.
                double activeThrust = GetUphillFrictionAngleOnWallForStage(stage, wall, analysisSoilLayer.SoilLayer, designAssumption);
                // true selects the uphill side for delta.
                double deltaAngle = GetDeltaOnWallForStageForPassiveThrust(wall, stage, activeThrust, true, analysisSoilLayer.SoilLayer.Soil, designAssumption);

                //beta safe
                if (betaSafe)
                {
                    // deltaPassiveThrust is 0, so beta is simply limited to the friction angle.
                    if (activeThrust < betaPassiveThrust - deltaPassiveThrust)
                        betaPassiveThrust = activeThrust;
                }

                //beta
                if (analysisProperty.BetaDependencyKp == BetaDependency.NEVER || analysisProperty.BetaDependencyKp == BetaDependency.CONSERVATIVE && betaPassiveThrust > 0)
                    betaPassiveThrust = 0;

                //delta
                if (analysisProperty.DeltaDependencyKp == DeltaDependency.NEVER)
                    deltaAngle = 0;

                #region PREVIOUS
                //Lambda formula calculation
                double calculatedKp = FormulasLibrary.FormulasLibrary.CalculateKpLancellottaInDegrees(activeThrust, betaPassiveThrust, deltaAngle, deltaPassiveThrust);  //in degrees

                //result
                result = DesignAssumptionUtils.ApplyDesignAssumptionToKp(calculatedKp, designAssumption); //not applicable on Kp
#endregion
            }
            // Returns the stored or calculated uphill Kp, or null.
            return result;
        }

        //calc gen
        private static double? GetUphillPassiveThrustCoefficientBetaSafeForEarthquake(Project project, Wall wall, Stage stage, AnalysisSoilLayer analysisSoilLayer, 
            DesignAssumption designAssumption, bool isDry, bool betaSafe = false, bool? reverse = null, PhysicalPure khCurrent = null)
        {
            #region TRACE
            // Null until a stored value is picked or the seismic Kp is calculated.
            double? result = null;
            #endregion

            // The design section supplies the stratigraphy, stages, analysis options and seismic
            // options.
            DesignSection designSection = stage.Parent;

            //check exception on kp
            bool wasModified = false;
            // Its UseKaKp flag and dependency settings apply to the seismic Kp as well.
            AnalysisProperty analysisProperty = designSection.AnalysisProperty;

            //get index from stratigraphy
            int soilLayerIndex = designSection.Stratigraphy.SoilLayers.IndexOf(analysisSoilLayer.SoilLayer);
            // Returns null when the layer is not in this section's stratigraphy.
            if (soilLayerIndex == -1 || soilLayerIndex > designSection.Stratigraphy.SoilLayers.Count)
                return null; //not found (strange)
            
            // Stored Mohr-Coulomb Kp under UseKaKp. No seismic factor is applied to stored values.
            if (analysisProperty.UseKaKp)
            {
                result = analysisSoilLayer.SoilLayer.Soil.ResistanceMohrCoulombKp.Value;
                // Even an empty stored value suppresses the calculation, leading to a null result.
                wasModified = true;
            }

            //for modified soils only of stages before current stage
            foreach (Stage designSectionStage in designSection.StageList)
            {
                // Per-stage data for this layer, indexed by stage and stratigraphy position.
                SoilLayerStageDependentData soilLayerStageDependentData = designSection.StageSoilLayerStageDependentData[designSectionStage][soilLayerIndex];

                // A left wall reads the left Drive soil; the last stage with a value, up to the
                // analysed stage, wins.
                if (wall.WallPlacement == WallPlacementEnum.LEFT &&
                    soilLayerStageDependentData.ModifiedSoilLeftDrive != null && soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceMohrCoulombKp != null)
                {
                    double? tempResult = soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceMohrCoulombKp.Value;
                    // Quantities without a number are skipped.
                    if (tempResult != null)
                    {
                        result = soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceMohrCoulombKp.Value;
                        wasModified = true;
                    }
                }
                // Right-wall counterpart, which reads the right Drive soil.
                if (wall.WallPlacement == WallPlacementEnum.RIGHT &&
                    soilLayerStageDependentData.ModifiedSoilRightDrive != null && soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceMohrCoulombKp != null)
                {
                    double? tempResult = soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceMohrCoulombKp.Value;
                    if (tempResult != null)
                    {
                        result = soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceMohrCoulombKp.Value;
                        wasModified = true;
                    }
                }

                //use stage
                if (designSectionStage == stage)
                    break; //stop at stage analysed
            }

            // Seismic calculation path, used only when no stored coefficient was chosen.
            if (!wasModified)
            {
                // Uphill beta for this stage.
                double betaPassiveThrust = GetUphillBetaAngleOnWallForStage(wall, stage, analysisSoilLayer, false);
                // The plain uphill friction angle feeds both the betaSafe check and the formula.
                double activeThrust = GetUphillFrictionAngleOnWallForStage(stage, wall, analysisSoilLayer.SoilLayer, designAssumption);
                // true selects the uphill side for delta.
                double deltaAngle = GetDeltaOnWallForStageForPassiveThrust(wall, stage, activeThrust, true, analysisSoilLayer.SoilLayer.Soil, designAssumption);

                //vertical acceleration
                double vAcceleration = stage.Parent.SeismicOptions.VerticalAccelerationUphill.Value.Value;
                // reverse true takes the downhill vertical acceleration; false or null keeps the
                // uphill one.
                if (reverse == true) //reverse
                    vAcceleration = stage.Parent.SeismicOptions.VerticalAccelerationDownhill.Value.Value;

                //calculate theta
                double kh;
                // A supplied khCurrent overrides the horizontal coefficient derived from the
                // seismic options.
                if (khCurrent != null) //optional Kh
                    kh = (double)khCurrent;
                else //default
                { 
                    // Any method other than Eurocode uses the NTC design acceleration; Eurocode
                    // has its own formula.
                    if (designSection.SeismicOptions.ResponseFactorRegulationMethod != ResponseFactorRegulationMethodsEnum.Eurocode) //not reference to attachment
                        kh = FormulasLibrary.FormulasLibrary.CalculateDesignAccelerationForNtc(designSection.SeismicOptions).Value.Value;
                    else
                        kh = FormulasLibrary.FormulasLibrary.CalculateDesignAccelerationForEurocode(designSection.SeismicOptions).Value.Value;
                }
                // Theta combines kh and the vertical acceleration for this layer. isDry is passed
                // through and changes how it is computed.
                double theta = GetThetaOnSoilLayer(kh, vAcceleration, project, wall, stage, analysisSoilLayer.SoilLayer, designAssumption, true, isDry);

                //beta
                if (betaSafe)
                {
                    // Here theta takes the role deltaPassiveThrust plays elsewhere. For example,
                    // with a friction angle of 30, beta of 40 and theta of 5, the check 30 < 35
                    // holds, so beta becomes 30.
                    if (activeThrust < betaPassiveThrust - theta)
                        betaPassiveThrust = activeThrust;
                }

                //beta
                if (analysisProperty.BetaDependencyKp == BetaDependency.NEVER || analysisProperty.BetaDependencyKp == BetaDependency.CONSERVATIVE && betaPassiveThrust > 0)
                    betaPassiveThrust = 0;

                //delta
                if (analysisProperty.DeltaDependencyKp == DeltaDependency.NEVER)
                    deltaAngle = 0;

                // Theta is passed as the fourth angle, where the static methods pass 0.
                double calculatedKp = FormulasLibrary.FormulasLibrary.CalculateKpLancellottaInDegrees(activeThrust, betaPassiveThrust, deltaAngle, theta);  //in degrees
                // The design-assumption Kp is scaled by (1 + kh × vAcceleration). For example, kh
                // = 0.1 and vAcceleration = 0.5 give a factor of 1.05.
                double resultActive = DesignAssumptionUtils.ApplyDesignAssumptionToKp(calculatedKp, designAssumption) * (1 + kh * vAcceleration); //not applicable on Kp
                result = resultActive;
            }
            // Returns the stored Kp unscaled, the seismically scaled calculated Kp, or null.
            return result;
        }

        #endregion
    }
}
