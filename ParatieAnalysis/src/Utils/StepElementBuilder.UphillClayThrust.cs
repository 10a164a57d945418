/*
 * Turns per-stage soil data into step change elements for one wall, keyed by soil name, wall id
 * and side, with the drive side mapped to the "Uphill"/U_ parameters and the other side to
 * "Downhill"/D_. The Modify methods copy user-forced clay values (undrained strength, apparent
 * cohesion, Eu, Ku) into the forced-data container and always emit elements for them. The Redefine
 * methods compute thrust coefficients through SoilAnalyzer and emit an element only when the value
 * differs from the last one assigned. They skip any coefficient that the forced-data container
 * already holds. Both containers are shared across calls, so what one step records decides whether
 * a later step emits.
 */
using System;
using System.Collections.Generic;
using log4net;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;

namespace ParatieAnalysis.Utils;

using ParatieAnalysis.Input;

public partial class StepElementBuilder
{
    /// <summary>
    /// Shared by all the methods of this partial class. It is used here only to log at debug level
    /// when a coefficient is skipped because it was forced.
    /// </summary>
    private static readonly ILog Logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType);

    /// <summary>
    /// Runs only when the modified soil carries an undrained shear strength value. It records the
    /// value and its optional gradient as forced for this soil, wall and side, then appends a
    /// change element for the value and, when present, a second one for the gradient.
    /// </summary>
    private static void ModifyResistanceClaySu(SoilLayer originalSoilLayer, Soil modifiedSoil, Wall wall, bool isDriveSide, SoilProperties soilProperty, StepDependentDataContainer lastAssignedStepData, StepDependentDataContainer lastForcedStepData, List<StepChangeElement> elements)
    {
        if (modifiedSoil.ResistanceClaySu != null && modifiedSoil.ResistanceClaySu.Value != null)
        {
            // The translated wall name is what each emitted element refers to, so it must match
            // the names used elsewhere for the same wall.
            string wallName = ElementNameTranslator.TranslateElement(wall, wall.Name);
            // The side flag picks the parameter names: U_SU/U_DSU on the drive side and D_SU/D_DSU
            // on the other. The same flag later picks the Uphill or Downhill fields, so the name
            // and the stored field always refer to the same side.
            string changeVarName = isDriveSide ? StepChangeElement.GetParameterString(ChangeVarNames.U_SU) : StepChangeElement.GetParameterString(ChangeVarNames.D_SU);
            string changeVarGradientName = isDriveSide ? StepChangeElement.GetParameterString(ChangeVarNames.U_DSU) : StepChangeElement.GetParameterString(ChangeVarNames.D_DSU);
            double auVal = modifiedSoil.ResistanceClaySu.Value.Value;
            // The gradient stays null unless the modified soil supplies one. It is stored as null
            // in that case, so a gradient forced in an earlier step is replaced by null (for
            // example 2.0 becomes null).
            double? auGradVal = null;
            if (modifiedSoil.ResistanceClaySuGradient.Value != null)
            {
                auGradVal = modifiedSoil.ResistanceClaySuGradient.Value.Value;
            }

            // This is a get-or-create step. A missing entry is created and registered in the
            // forced container before its fields are set.
            ChangingParameters lastForcedData = lastForcedStepData.GetChangingParametersForcedInLayerWallAndSide(soilProperty.SoilName, wall.Id, isDriveSide);
            if (lastForcedData == null)
            {
                lastForcedData = new ChangingParameters();
                lastForcedStepData.SetLastForcedChangingParameters(soilProperty.SoilName, wall.Id, isDriveSide, lastForcedData);
            }

            if (isDriveSide)
            {
                lastForcedData.UphillClayUndrainedShearStrength = auVal;
                lastForcedData.UphillClayUndrainedShearStrengthGradient = auGradVal;
            }
            else
            {
                lastForcedData.DownhillClayUndrainedShearStrength = auVal;
                lastForcedData.DownhillClayUndrainedShearStrengthGradient = auGradVal;
            }

            // No comparison with the previous value is made here. A forced value produces an
            // element every time, even when it equals the last one.
            elements.Add(new StepChangeElement(soilProperty.SoilName, changeVarName, auVal, wallName));
            if (auGradVal != null)
            {
                // The gradient element is added after the value element, and only when a gradient
                // exists.
                elements.Add(new StepChangeElement(soilProperty.SoilName, changeVarGradientName, auGradVal, wallName));
            }
        }
    }

    /// <summary>
    /// Follows the same pattern as the undrained strength method, applied to the clay apparent
    /// cohesion and its optional gradient. It emits U_APPC/U_DAPPC or D_APPC/D_DAPPC and stores the
    /// values in the matching Uphill or Downhill cohesion fields of the forced data.
    /// </summary>
    private static void ModifyResistanceClayApparentCohesion(SoilLayer originalSoilLayer, Soil modifiedSoil, Wall wall, bool isDriveSide, SoilProperties soilProperty, StepDependentDataContainer lastAssignedStepData, StepDependentDataContainer lastForcedStepData, List<StepChangeElement> elements)
    {
        if (modifiedSoil.ResistanceClayAppCohe != null && modifiedSoil.ResistanceClayAppCohe.Value != null)
        {
            // The wall name is translated here in the same way as in the other Modify methods.
            string wallName = ElementNameTranslator.TranslateElement(wall, wall.Name);
            string changeVarName = isDriveSide ? StepChangeElement.GetParameterString(ChangeVarNames.U_APPC) : StepChangeElement.GetParameterString(ChangeVarNames.D_APPC);
            string changeVarGradientName = isDriveSide ? StepChangeElement.GetParameterString(ChangeVarNames.U_DAPPC) : StepChangeElement.GetParameterString(ChangeVarNames.D_DAPPC);
            double auVal = modifiedSoil.ResistanceClayAppCohe.Value.Value;
            // A null gradient is stored as null, which replaces any earlier forced cohesion
            // gradient for this soil, wall and side.
            double? auGradVal = null;
            if (modifiedSoil.ResistanceClayAppCoheGradient.Value != null)
            {
                auGradVal = modifiedSoil.ResistanceClayAppCoheGradient.Value.Value;
            }

            // This is the same get-or-create step on the forced container, keyed by soil name,
            // wall id and side.
            ChangingParameters lastForcedData = lastForcedStepData.GetChangingParametersForcedInLayerWallAndSide(soilProperty.SoilName, wall.Id, isDriveSide);
            if (lastForcedData == null)
            {
                lastForcedData = new ChangingParameters();
                lastForcedStepData.SetLastForcedChangingParameters(soilProperty.SoilName, wall.Id, isDriveSide, lastForcedData);
            }

            if (isDriveSide)
            {
                lastForcedData.UphillClayApparentCohesion = auVal;
                lastForcedData.UphillClayApparentCohesionGradient = auGradVal;
            }
            else
            {
                lastForcedData.DownhillClayApparentCohesion = auVal;
                lastForcedData.DownhillClayApparentCohesionGradient = auGradVal;
            }

            // The cohesion element is always emitted. The gradient element follows it only if a
            // gradient was supplied.
            elements.Add(new StepChangeElement(soilProperty.SoilName, changeVarName, auVal, wallName));

            if (auGradVal != null)
            {
                elements.Add(new StepChangeElement(soilProperty.SoilName, changeVarGradientName, auGradVal, wallName));
            }
        }
    }

    /// <summary>
    /// Forces the undrained Young modulus for one side when the modified soil supplies it. It has
    /// no gradient, so at most one element, U_EU or D_EU, is emitted.
    /// </summary>
    private static void ModifyElasticConstantEu(SoilLayer originalSoilLayer, Soil modifiedSoil, Wall wall, bool isDriveSide, SoilProperties soilProperty, StepDependentDataContainer lastAssignedStepData, StepDependentDataContainer lastForcedStepData, List<StepChangeElement> elements)
    {
        if (modifiedSoil.ElasticConstantEu != null && modifiedSoil.ElasticConstantEu.Value != null)
        {
            string wallName = ElementNameTranslator.TranslateElement(wall, wall.Name);
            string changeVarName = isDriveSide ? StepChangeElement.GetParameterString(ChangeVarNames.U_EU) : StepChangeElement.GetParameterString(ChangeVarNames.D_EU);
            double auVal = modifiedSoil.ElasticConstantEu.Value.Value;

            // A new forced entry is created and registered when none exists yet, so the modulus
            // always has a place to be recorded.
            ChangingParameters lastForcedData = lastForcedStepData.GetChangingParametersForcedInLayerWallAndSide(soilProperty.SoilName, wall.Id, isDriveSide);
            if (lastForcedData == null)
            {
                lastForcedData = new ChangingParameters();
                lastForcedStepData.SetLastForcedChangingParameters(soilProperty.SoilName, wall.Id, isDriveSide, lastForcedData);
            }
            if (isDriveSide)
            {
                lastForcedData.UphillClayUndrainedYoungModulus = auVal;
            }
            else
            {
                lastForcedData.DownhillClayUndrainedYoungModulus = auVal;
            }
            // The element is emitted whether or not the value changed from an earlier step.
            elements.Add(new StepChangeElement(soilProperty.SoilName, changeVarName, auVal, wallName));
        }
    }

    /// <summary>
    /// Forces the undrained Winkler subgrade modulus (U_KWU or D_KWU) for one side when a value is
    /// present. It records the value in the forced data and emits a single element, with no
    /// gradient and no change check.
    /// </summary>
    private static void ModifyElasticWinklerKu(SoilLayer originalSoilLayer, Soil modifiedSoil, Wall wall, bool isDriveSide, SoilProperties soilProperty, 
                                               StepDependentDataContainer lastAssignedStepData, StepDependentDataContainer lastForcedStepData, List<StepChangeElement> elements)
    {
        if (modifiedSoil.ElasticWinklerKu != null && modifiedSoil.ElasticWinklerKu.Value != null)
        {
            string wallName = ElementNameTranslator.TranslateElement(wall, wall.Name);
            string changeVarName = isDriveSide ? StepChangeElement.GetParameterString(ChangeVarNames.U_KWU) : StepChangeElement.GetParameterString(ChangeVarNames.D_KWU);
            double auVal = modifiedSoil.ElasticWinklerKu.Value.Value;

            // The lookup and creation here mirror the other Modify methods, so all four write into
            // the same per-layer, per-wall and per-side forced entry.
            ChangingParameters lastForcedData = lastForcedStepData.GetChangingParametersForcedInLayerWallAndSide(soilProperty.SoilName, wall.Id, isDriveSide);
            if (lastForcedData == null)
            {
                lastForcedData = new ChangingParameters();
                lastForcedStepData.SetLastForcedChangingParameters(soilProperty.SoilName, wall.Id, isDriveSide, lastForcedData);
            }
            if (isDriveSide)
            {
                lastForcedData.UphillClayUndrainedSubgradeModulus = auVal;
            }
            else
            {
                lastForcedData.DownhillClayUndrainedSubgradeModulus = auVal;
            }
            // One element is added per call, and only inside the presence check.
            elements.Add(new StepChangeElement(soilProperty.SoilName, changeVarName, auVal, wallName));
        }
    }

    /// <summary>
    /// Dispatches the static thrust-coefficient recomputation for every soil property of a layer
    /// that applies to this wall. Clay layers get four coefficients for the chosen side (active and
    /// passive, at critical state and at peak angle). Every other behaviour gets two (active and
    /// passive). The two containers are passed by ref so that the callees share one view of
    /// assigned and forced data.
    /// </summary>
    private static void RedefineThrustCoefficientForWallAndLayer(Project project, Stage stage, List<SoilProperties> soilPropertiesListForSoilLayer, SoilLayer originalSoilLayer, AnalysisSoilLayer analysisSoilLayer,
                                                                 Wall wall, DesignAssumption designAssumption, bool isDriveSide, ref StepDependentDataContainer lastAssignedStepData, ref StepDependentDataContainer lastForcedStepData, List<IBaseStageElement> stageElements)
    {
        // Stays null when there is no wall or the wall has no name. In that case only soil
        // properties without a wall name pass the filter below, because Equals(null) is false.
        string auWallName = null;
        if (wall != null && wall.Name != null)
        {
            auWallName = ElementNameTranslator.TranslateElement(wall, wall.Name);
        }

        foreach (SoilProperties soilProperty in soilPropertiesListForSoilLayer)
        {
            // A soil property with no wall name applies to every wall. One that has a name applies
            // only to the wall whose translated name matches it exactly.
            if (string.IsNullOrEmpty(soilProperty.WallName) || soilProperty.WallName.Equals(auWallName))
            {
                // The behaviour is read from the original layer's soil, not from the soil
                // property, so every matching property of a clay layer takes the clay branch.
                if (originalSoilLayer.Soil.Behaviour == SoilBehaviourEnum.CLAY)
                {
                    if (isDriveSide)
                    {
                        // Each call reads and may update the assigned data for its own coefficient
                        // only, so the relative order of these four calls does not change the
                        // result.
                        RedefineUphillClayActiveThrustCoefficientAtCriticalState(project, stage, soilProperty, originalSoilLayer, analysisSoilLayer, wall, designAssumption,
                                                                                 ref lastAssignedStepData, ref lastForcedStepData, stageElements);
                        RedefineUphillClayPassiveThrustCoefficientAtCriticalState(project, stage, soilProperty, originalSoilLayer, analysisSoilLayer, wall, designAssumption,
                                                                                  ref lastAssignedStepData, ref lastForcedStepData, stageElements);
                        RedefineUphillClayActiveThrustCoefficientAtPeakAngle(project, stage, soilProperty, originalSoilLayer, analysisSoilLayer, wall, designAssumption, 
                                                                             ref lastAssignedStepData, ref lastForcedStepData, stageElements);
                        RedefineUphillClayPassiveThrustCoefficientAtPeakAngle(project, stage, soilProperty, originalSoilLayer, analysisSoilLayer, wall, designAssumption,
                                                                              ref lastAssignedStepData, ref lastForcedStepData, stageElements);
                    }
                    else
                    {
                        // The non-drive side uses the Downhill variants, which mirror the Uphill
                        // ones with the side flag reversed.
                        RedefineDownhillClayActiveThrustCoefficientAtCriticalState(project, stage, soilProperty, originalSoilLayer, analysisSoilLayer, wall, designAssumption,
                                                                                   ref lastAssignedStepData, ref lastForcedStepData, stageElements);
                        RedefineDownhillClayPassiveThrustCoefficientAtCriticalState(project, stage, soilProperty, originalSoilLayer, analysisSoilLayer, wall, designAssumption,
                                                                                    ref lastAssignedStepData, ref lastForcedStepData, stageElements);
                        RedefineDownhillClayActiveThrustCoefficientAtPeakAngle(project, stage, soilProperty, originalSoilLayer, analysisSoilLayer, wall, designAssumption,
                                                                               ref lastAssignedStepData, ref lastForcedStepData, stageElements);
                        RedefineDownhillClayPassiveThrustCoefficientAtPeakAngle(project, stage, soilProperty, originalSoilLayer, analysisSoilLayer, wall, designAssumption,
                                                                                ref lastAssignedStepData, ref lastForcedStepData, stageElements);
                    }
                }
                else
                {
                    if (isDriveSide)
                    {
                        // A non-clay layer gets only the generic active and passive coefficients,
                        // with no critical-state or peak split.
                        RedefineUphillActiveThrustCoefficient(project, stage, soilProperty, originalSoilLayer, analysisSoilLayer, wall, designAssumption, 
                                                              ref lastAssignedStepData, ref lastForcedStepData, stageElements);
                        RedefineUphillPassiveThrustCoefficient(project, stage, soilProperty, originalSoilLayer, analysisSoilLayer, wall, designAssumption, 
                                                               ref lastAssignedStepData, ref lastForcedStepData, stageElements);
                    }
                    else
                    {
                        RedefineDownhillActiveThrustCoefficient(project, stage, soilProperty, originalSoilLayer, analysisSoilLayer, wall, designAssumption, 
                                                                ref lastAssignedStepData, ref lastForcedStepData, stageElements);
                        RedefineDownhillPassiveThrustCoefficient(project, stage, soilProperty, originalSoilLayer, analysisSoilLayer, wall, designAssumption, 
                                                                 ref lastAssignedStepData, ref lastForcedStepData, stageElements);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Recomputes only the seismic passive coefficient on the resisting side, for every soil
    /// property of the layer. Unlike the other dispatchers, it applies no wall-name filter and does
    /// not pass the assigned or forced containers.
    /// </summary>
    private static void RedefineSeismicPassiveThrustCoefficientForWallAndLayerOnResistSide(Project project, Stage stage, List<SoilProperties> soilPropertiesListForSoilLayer, SoilLayer originalSoilLayer, AnalysisSoilLayer analysisSoilLayer,
                                                                                           Wall wall, DesignAssumption designAssumption, List<IBaseStageElement> stageElements)
    {
        // Every soil property is processed, including those tied to another wall by name.
        foreach (SoilProperties soilProperty in soilPropertiesListForSoilLayer)
        {
            RedefineDownhillEarthQuakePassiveThrustCoefficient(project, stage, soilProperty, originalSoilLayer, analysisSoilLayer, wall, designAssumption, stageElements);
        }
    }

    /// <summary>
    /// Dispatches the seismic active and passive coefficient recomputation for the soil properties
    /// that apply to this wall, choosing the Uphill or Downhill variants by side. The wall name is
    /// translated without a null check, so a wall is required here.
    /// </summary>
    private static void RedefineSeismicThrustCoefficientForWallAndLayer(Project project, Stage stage, List<SoilProperties> soilPropertiesListForSoilLayer, SoilLayer originalSoilLayer, AnalysisSoilLayer analysisSoilLayer,
                                                                        Wall wall, DesignAssumption designAssumption, bool isDriveSide, List<IBaseStageElement> stageElements)
    {
        string auWallName = ElementNameTranslator.TranslateElement(wall, wall.Name);
        foreach (SoilProperties soilProperty in soilPropertiesListForSoilLayer)
        {
            // This uses the same applicability rule as the static dispatcher: an empty wall name
            // matches any wall, otherwise the name must match exactly.
            if (string.IsNullOrEmpty(soilProperty.WallName) || soilProperty.WallName.Equals(auWallName))
            {
                if (isDriveSide)
                {
                    // The seismic methods receive no step containers, so this dispatcher keeps no
                    // change tracking of its own.
                    RedefineUphillEarthQuakeActiveThrustCoefficient(project, stage, soilProperty, originalSoilLayer, analysisSoilLayer, wall, designAssumption, stageElements);
                    RedefineUphillEarthQuakePassiveThrustCoefficient(project, stage, soilProperty, originalSoilLayer, analysisSoilLayer, wall, designAssumption, stageElements);
                }
                else
                {
                    RedefineDownhillEarthQuakeActiveThrustCoefficient(project, stage, soilProperty, originalSoilLayer, analysisSoilLayer, wall, designAssumption, stageElements);
                    RedefineDownhillEarthQuakePassiveThrustCoefficient(project, stage, soilProperty, originalSoilLayer, analysisSoilLayer, wall, designAssumption, stageElements);
                }
            }
        }
    }
    //Clay parameters thrust coefficient ----------------------------------------------------------------------------
    private static void RedefineUphillClayActiveThrustCoefficientAtCriticalState(Project project, Stage stage, SoilProperties soilProperty, SoilLayer originalSoilLayer, AnalysisSoilLayer analysisSoilLayer, Wall wall, DesignAssumption designAssumption,
                                                                                 ref StepDependentDataContainer lastAssignedStepData, ref StepDependentDataContainer lastForcedStepData, List<IBaseStageElement> elements)
    {
        // Recomputes the uphill clay active coefficient at critical state and emits U_KACV only
        // when it differs from the value last assigned for this soil and wall on the drive side
        // (the side flag is fixed to true). A forced value stops the recomputation completely. For
        // example, if the last assigned value is 0.33, a computed 0.33 emits nothing, while a
        // computed 0.35 emits an element and stores 0.35.
        string wallName = ElementNameTranslator.TranslateElement(wall, wall.Name);
        AnalysisProperty analysisProperty = stage.Parent.AnalysisProperty;
        ChangingParameters lastData = lastAssignedStepData.GetChangingParametersAssignedInLayerWallAndSide(soilProperty.SoilName, wall.Id, true);
        ChangingParameters lastForcedData = lastForcedStepData.GetChangingParametersAssignedInLayerWallAndSide(soilProperty.SoilName, wall.Id, true);
        // A forced coefficient takes precedence, so nothing is computed or recorded and the forced
        // value stays in effect.
        if (lastForcedData != null && lastForcedData.UphillClayActiveThrustCoefficientAtCriticalState != null)
        {
            Logger.Debug("UphillClayActiveThrustCoefficientAtCriticalState parameter already forced; no redefinition required");
            return;
        }

        // The last value stays null when no coefficient has been assigned yet. Any non-null result
        // then counts as a change, so the first computation always emits.
        double? lastVal = null;
        if (lastData != null && lastData.UphillClayActiveThrustCoefficientAtCriticalState != null)
        {
            lastVal = lastData.UphillClayActiveThrustCoefficientAtCriticalState;
        }

        // A null result means no coefficient is available. The method then ends without emitting
        // anything, and the stored value is left as it was.
        double? auVal = SoilAnalyzer.GetUphillClayActiveThrustCoefficientAtCriticalStateOnWallForStage(project, wall, stage, analysisSoilLayer, designAssumption);
        if (auVal != null)
        {
            // Lifted nullable comparison: the values count as different when exactly one of them
            // is null or when both are present and unequal.
            if (auVal.HasValue && (auVal != lastVal))
            {
                elements.Add(new StepChangeElement(soilProperty.SoilName, StepChangeElement.GetParameterString(ChangeVarNames.U_KACV), auVal, wallName));
                // A new entry is created on the first assignment. It is stored back through the
                // setter so that later steps compare against this value.
                if (lastData == null)
                {
                    lastData = new ChangingParameters();
                }
                lastData.UphillClayActiveThrustCoefficientAtCriticalState = auVal;
                lastAssignedStepData.SetLastAssignedChangingParameters(soilProperty.SoilName, wall.Id, true, lastData);
            }
        }
    }

    /// <summary>
    /// Does the same as the active critical-state method for the passive coefficient (U_KPCV). It
    /// adds one fallback: a NaN from the normal computation is replaced by the beta-safe
    /// computation, and a remark records the assumption that was used.
    /// </summary>
    private static void RedefineUphillClayPassiveThrustCoefficientAtCriticalState(Project project, Stage stage, SoilProperties soilProperty, SoilLayer originalSoilLayer, AnalysisSoilLayer analysisSoilLayer, Wall wall, DesignAssumption designAssumption, 
                                                                                  ref  StepDependentDataContainer lastAssignedStepData, ref  StepDependentDataContainer lastForcedStepData, List<IBaseStageElement> elements)
    {
        string wallName = ElementNameTranslator.TranslateElement(wall, wall.Name);
        AnalysisProperty analysisProperty = stage.Parent.AnalysisProperty;
        ChangingParameters lastData = lastAssignedStepData.GetChangingParametersAssignedInLayerWallAndSide(soilProperty.SoilName, wall.Id, true);
        // The forced check mirrors the active method. A forced passive coefficient ends the method
        // before any computation.
        ChangingParameters lastForcedData = lastForcedStepData.GetChangingParametersAssignedInLayerWallAndSide(soilProperty.SoilName, wall.Id, true);
        if (lastForcedData != null && lastForcedData.UphillClayPassiveThrustCoefficientAtCriticalState != null)
        {
            Logger.Debug("UphillClayPassiveThrustCoefficientAtCriticalState parameter already forced; no redefinition required");
            return;
        }

        double? lastVal = null;
        if (lastData != null && lastData.UphillClayPassiveThrustCoefficientAtCriticalState != null)
        {
            lastVal = lastData.UphillClayPassiveThrustCoefficientAtCriticalState;
        }

        double? auVal = SoilAnalyzer.GetUphillClayPassiveThrustCoefficientAtCriticalState(project, wall, stage, analysisSoilLayer, designAssumption);
        // NaN is tested only on a non-null result, so a null from the first computation skips both
        // the fallback and the emission.
        if (auVal != null && double.IsNaN(auVal.Value))
        {
            // The beta-safe result replaces the NaN before the change check below, so the change
            // is compared against this replacement value.
            auVal = SoilAnalyzer.GetUphillClayPassiveThrustCoefficientAtCriticalStateBetaSafe(project, wall, stage, analysisSoilLayer, designAssumption);

            if (auVal != null)
            {
                // The remark is added whenever the fallback returns a value. It goes into the list
                // ahead of the change element, so it reads before the coefficient it explains.
                elements.Add(new RemarkElement("U-Kpcv redefined with the assumption beta = phi"));
            }
        }

        if (auVal != null)
        {
            // The change test runs on the final value, whether it came from the first or from the
            // fallback computation.
            if (auVal.HasValue && (auVal != lastVal))
            {
                elements.Add(new StepChangeElement(soilProperty.SoilName, StepChangeElement.GetParameterString(ChangeVarNames.U_KPCV), auVal, wallName));
                if (lastData == null)
                {
                    lastData = new ChangingParameters();
                }

                // The stored value is the one that was emitted. Later steps then compare against
                // the fallback result if one was used.
                lastData.UphillClayPassiveThrustCoefficientAtCriticalState = auVal;
                lastAssignedStepData.SetLastAssignedChangingParameters(soilProperty.SoilName, wall.Id, true, lastData);
            }
        }
    }

    /// <summary>
    /// Recomputes the uphill clay active coefficient at peak angle (U_KAPEAK) for the drive side.
    /// It skips when forced, emits only on change from the last assigned value, and records what it
    /// emits.
    /// </summary>
    private static void RedefineUphillClayActiveThrustCoefficientAtPeakAngle(Project project, Stage stage, SoilProperties soilProperty, SoilLayer originalSoilLayer, AnalysisSoilLayer analysisSoilLayer, Wall wall, DesignAssumption designAssumption,
                                                                             ref  StepDependentDataContainer lastAssignedStepData, ref  StepDependentDataContainer lastForcedStepData, List<IBaseStageElement> elements)
    {
        string wallName = ElementNameTranslator.TranslateElement(wall, wall.Name);
        AnalysisProperty analysisProperty = stage.Parent.AnalysisProperty;
        ChangingParameters lastData = lastAssignedStepData.GetChangingParametersAssignedInLayerWallAndSide(soilProperty.SoilName, wall.Id, true);
        ChangingParameters lastForcedData = lastForcedStepData.GetChangingParametersAssignedInLayerWallAndSide(soilProperty.SoilName, wall.Id, true);
        // Only this coefficient's own forced field is checked. Other forced fields in the same
        // entry do not block it.
        if (lastForcedData != null && lastForcedData.UphillClayActiveThrustCoefficientAtPeakAngle != null)
        {
            Logger.Debug("UphillClayActiveThrustCoefficientAtPeakAngle parameter already forced; no redefinition required");
            return;
        }

        double? lastVal = null;
        if (lastData != null && lastData.UphillClayActiveThrustCoefficientAtPeakAngle != null)
        {
            lastVal = lastData.UphillClayActiveThrustCoefficientAtPeakAngle;
        }

        // Unlike the passive methods, this one has no NaN fallback, so the computed value is
        // compared and stored as returned.
        double? auVal = SoilAnalyzer.GetUphillClayActiveThrustCoefficientAtPeakAngle(project, wall, stage, analysisSoilLayer, designAssumption);
        if (auVal != null)
        {
            if (auVal.HasValue && (auVal != lastVal))
            {
                // The element is appended before the stored value is updated. Both happen only
                // when the value changed.
                elements.Add(new StepChangeElement(soilProperty.SoilName, StepChangeElement.GetParameterString(ChangeVarNames.U_KAPEAK), auVal, wallName));
                if (lastData == null)
                {
                    lastData = new ChangingParameters();
                }
                lastData.UphillClayActiveThrustCoefficientAtPeakAngle = auVal;
                lastAssignedStepData.SetLastAssignedChangingParameters(soilProperty.SoilName, wall.Id, true, lastData);
            }
        }
    }

    /// <summary>
    /// Recomputes the uphill clay passive coefficient at peak angle (U_KPPEAK) for the drive side.
    /// Like the critical-state passive method, it falls back to the beta-safe computation when the
    /// first result is NaN, adding a remark. It skips when forced and emits only on change.
    /// </summary>
    private static void RedefineUphillClayPassiveThrustCoefficientAtPeakAngle(Project project, Stage stage, SoilProperties soilProperty, SoilLayer originalSoilLayer, AnalysisSoilLayer analysisSoilLayer, Wall wall, DesignAssumption designAssumption, 
                                                                              ref StepDependentDataContainer lastAssignedStepData, ref StepDependentDataContainer lastForcedStepData, List<IBaseStageElement> elements)
    {
        string wallName = ElementNameTranslator.TranslateElement(wall, wall.Name);
        AnalysisProperty analysisProperty = stage.Parent.AnalysisProperty;
        ChangingParameters lastData = lastAssignedStepData.GetChangingParametersAssignedInLayerWallAndSide(soilProperty.SoilName, wall.Id, true);
        ChangingParameters lastForcedData = lastForcedStepData.GetChangingParametersAssignedInLayerWallAndSide(soilProperty.SoilName, wall.Id, true);
        if (lastForcedData != null && lastForcedData.UphillClayPassiveThrustCoefficientAtPeakAngle != null)
        {
            Logger.Debug("UphillClayPassiveThrustCoefficientAtPeakAngle parameter already forced; no redefinition required");
            return;
        }

        double? lastVal = null;
        if (lastData != null && lastData.UphillClayPassiveThrustCoefficientAtPeakAngle != null)
        {
            lastVal = lastData.UphillClayPassiveThrustCoefficientAtPeakAngle;
        }

        double? auVal = SoilAnalyzer.GetUphillClayPassiveThrustCoefficientAtPeakAngle(project, wall, stage, analysisSoilLayer, designAssumption);
        // The fallback is tried only for a NaN result, not for a null one.
        if (auVal != null && double.IsNaN(auVal.Value))
        {
            auVal = SoilAnalyzer.GetUphillClayPassiveThrustCoefficientAtPeakAngleBetaSafe(project, wall, stage, analysisSoilLayer, designAssumption);
            if (auVal != null)
            {
                // This remark names the peak passive coefficient, which keeps it apart from the
                // critical-state remark when both fallbacks run in the same step.
                elements.Add(new RemarkElement("U-Kppeak redefined with the assumption beta = phi"));
            }
        }

        if (auVal != null)
        {
            // A repeated identical value emits nothing. A new value emits U_KPPEAK and becomes the
            // last assigned value for this soil and wall.
            if (auVal.HasValue && (auVal != lastVal))
            {
                elements.Add(new StepChangeElement(soilProperty.SoilName, StepChangeElement.GetParameterString(ChangeVarNames.U_KPPEAK), auVal, wallName));
                if (lastData == null)
                {
                    lastData = new ChangingParameters();
                }

                // The entry is written back through the setter so that it is recorded even when it
                // was created here.
                lastData.UphillClayPassiveThrustCoefficientAtPeakAngle = auVal;
                lastAssignedStepData.SetLastAssignedChangingParameters(soilProperty.SoilName, wall.Id, true, lastData);
            }
        }
    }
}
