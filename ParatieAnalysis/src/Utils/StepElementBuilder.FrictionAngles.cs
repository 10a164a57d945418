/*
 * Turns soil strength values that the analyzer computes for a stage, wall, layer and side into
 * step elements, and appends them to a shared elements list. Most per-parameter methods follow one
 * sequence. A value forced on the same soil, wall and side ends the method with nothing emitted.
 * Otherwise the last assigned value is read and a new value is computed. When the two differ, a
 * StepChangeElement is appended and the new value is written back into the last-assigned
 * container, so later calls compare against it. Two dispatchers loop over a layer's soil
 * properties, filter them by wall name and route them to clay or non-clay, uphill or downhill
 * variants, while the passive thrust methods retry with a second analyzer call when the first
 * returns NaN.
 */
using System;
using System.Collections.Generic;
using ParatieAnalysis.Input;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;

namespace ParatieAnalysis.Utils
{
    public partial class StepElementBuilder
    {
        /// <summary>
        /// Works only on the downhill record (side flag false in every lookup and in the
        /// write-back), so any uphill value stored for the same soil and wall is neither read nor
        /// changed. The containers are passed by ref, so the method works on the caller's own
        /// containers and the write-back at the end is what later calls see.
        /// </summary>
        private static void RedefineDownhillPassiveThrustCoefficient(Project project, Stage stage, SoilProperties soilProperty, SoilLayer originalSoilLayer, AnalysisSoilLayer analysisSoilLayer, Wall wall, DesignAssumption designAssumption, ref StepDependentDataContainer lastAssignedStepData, ref StepDependentDataContainer lastForcedStepData, List<IBaseStageElement> elements)
        {
            var wallName = ElementNameTranslator.TranslateElement(wall, wall.Name);
            var analysisProperty = stage.Parent.AnalysisProperty;
            // Both records are keyed by soil name, wall id and side. The code treats a null record
            // as nothing stored yet, which the null-conditional checks below depend on.
            var lastAssignedParameters = lastAssignedStepData.GetChangingParametersAssignedInLayerWallAndSide(soilProperty.SoilName, wall.Id, false);
            var lastForcedParameters = lastForcedStepData.GetChangingParametersAssignedInLayerWallAndSide(soilProperty.SoilName, wall.Id, false);

            // Se il parametro è stato forzato su questa parete e layer, non fare altro: vale quello forzato!
            if (lastForcedParameters?.DownhillPassiveThrustCoefficient != null)
            {
                Logger.Debug("DownhillPassiveThrustCoefficient parameter already forced; no redefinition required");
                return;
            }

            // oldValue stays null when no coefficient was assigned before, so the first non-null
            // coefficient always counts as a change and is emitted.
            double? oldValue = null;
            if (lastAssignedParameters?.DownhillPassiveThrustCoefficient != null)
            {
                oldValue = lastAssignedParameters.DownhillPassiveThrustCoefficient;
            }

            // Redefine downhill passive thrust coefficient if necessary
            var downhillPassiveThrustCoefficient =
                SoilAnalyzer.GetDownhillPassiveThrustCoefficient(project, wall, stage, analysisSoilLayer, designAssumption);
            // Only a NaN result triggers the second analyzer call. A null result skips both the
            // fallback and the change element below, so the stored value stays as it was.
            if (downhillPassiveThrustCoefficient != null && double.IsNaN(downhillPassiveThrustCoefficient.Value))
            {
                downhillPassiveThrustCoefficient =
                    SoilAnalyzer.GetDownhillPassiveThrustCoefficientBetaSafe(project, wall, stage, analysisSoilLayer,
                        designAssumption);

                // We add an explanation remark to the element to clarify why Kp have been redefined with the assumption beta = phi
                if (downhillPassiveThrustCoefficient != null)
                {
                    // The remark is added before the change test, so it can appear without a
                    // change element. For example, with 2.5 stored, a NaN first result and a 2.5
                    // fallback, only the remark is emitted.
                    elements.Add(new RemarkElement(
                        "D-Kp redefined with the assumption beta = phi"));
                }
            }

            // Aggiungi step element se cambi
            if (downhillPassiveThrustCoefficient != null &&
                downhillPassiveThrustCoefficient != oldValue)
            {
                // Example: with 3.0 stored and a NaN first result falling back to 2.5, the list
                // gets the remark followed by a D_KP element carrying 2.5.
                elements.Add(new StepChangeElement(soilProperty.SoilName,
                    StepChangeElement.GetParameterString(ChangeVarNames.D_KP),
                    downhillPassiveThrustCoefficient,
                    wallName));

                // A new ChangingParameters is created only when no record existed for this soil,
                // wall and downhill side. Otherwise the existing record is changed in place, which
                // keeps its other fields.
                if (lastAssignedParameters == null)
                {
                    lastAssignedParameters = new ChangingParameters();
                }
                lastAssignedParameters.DownhillPassiveThrustCoefficient = downhillPassiveThrustCoefficient;

                // Without this write-back the next call would still compare against 3.0 and emit
                // 2.5 again on every stage.
                lastAssignedStepData.SetLastAssignedChangingParameters(soilProperty.SoilName, wall.Id,
                    false, lastAssignedParameters);
            }
        }

        /// <summary>
        /// Clay layers get nothing here. For other layers this method appends the D_KPED and D_KPEW
        /// elements on every call. It does not compare them with earlier values and does not read
        /// or update the last-assigned or forced containers, which is why it takes no container
        /// parameters.
        /// </summary>
        private static void RedefineDownhillEarthQuakePassiveThrustCoefficient(Project project, Stage stage, SoilProperties soilProperty, SoilLayer originalSoilLayer, AnalysisSoilLayer analysisSoilLayer, Wall wall, DesignAssumption designAssumption, List<IBaseStageElement> elements)
        {
            // The soil behaviour is read from the soil wrapped by analysisSoilLayer, not from
            // originalSoilLayer.
            if (analysisSoilLayer.SoilLayer.Soil.Behaviour != SoilBehaviourEnum.CLAY)
            {
                var wallName = ElementNameTranslator.TranslateElement(wall, wall.Name);
                var analysisProperty = stage.Parent.AnalysisProperty;

                // The reverse flag and khCurrent are passed unchanged to all four analyzer calls,
                // so each result and its fallback are computed under the same settings.
                var reverse = IsReverse(LeftWall, wall);
                // The call with true pairs with D_KPED and the remark about the dry value. The
                // later call with false pairs with D_KPEW and the saturated remark.
                var downhillEarthquakePassiveThrustCoefficient =
                    SoilAnalyzer.GetDownhillPassiveThrustCoefficientForEarthquake(project, wall, stage,
                        analysisSoilLayer, designAssumption, true, reverse, khCurrent);
                if (downhillEarthquakePassiveThrustCoefficient.HasValue &&
                    double.IsNaN(downhillEarthquakePassiveThrustCoefficient.Value))
                {
                    downhillEarthquakePassiveThrustCoefficient =
                        SoilAnalyzer.GetDownhillPassiveThrustCoefficientBetaSafeForEarthquake(project, wall, stage,
                            analysisSoilLayer, designAssumption, true, reverse, khCurrent);
                    // This remark is added whatever the fallback returns, including null, because
                    // no null check guards it here.
                    elements.Add(new RemarkElement(
                        "Kp dry redefined with the assumption beta = phi"));
                }
                // Appended even when the value is null, since only the NaN case is checked above.
                elements.Add(new StepChangeElement(soilProperty.SoilName,
                    StepChangeElement.GetParameterString(ChangeVarNames.D_KPED),
                    downhillEarthquakePassiveThrustCoefficient,
                    wallName));

                var downhillEarthquakePassiveThrustCoefficientSaturated =
                    SoilAnalyzer.GetDownhillPassiveThrustCoefficientForEarthquake(project, wall, stage,
                        analysisSoilLayer, designAssumption, false, reverse, khCurrent);
                if (downhillEarthquakePassiveThrustCoefficientSaturated.HasValue &&
                    double.IsNaN(downhillEarthquakePassiveThrustCoefficientSaturated.Value))
                {
                    downhillEarthquakePassiveThrustCoefficientSaturated =
                        SoilAnalyzer.GetDownhillPassiveThrustCoefficientBetaSafeForEarthquake(project, wall, stage,
                            analysisSoilLayer, designAssumption, false, reverse, khCurrent);
                    // The saturated value is handled only after the dry element is appended, so
                    // the list order is dry remark, dry element, saturated remark, saturated
                    // element.
                    elements.Add(new RemarkElement(
                        "Kp sat redefined with the assumption beta = phi"));
                }
                elements.Add(new StepChangeElement(soilProperty.SoilName,
                    StepChangeElement.GetParameterString(ChangeVarNames.D_KPEW),
                    downhillEarthquakePassiveThrustCoefficientSaturated,
                    wallName));
            }
        }

        /// <summary>
        /// Redefines the friction angle for the given wall for a given layer.
        /// </summary>
        private static void RedefineFrictionAngleForWallAndLayer(Stage stage, List<SoilProperties> soilPropertiesListForSoilLayer, SoilLayer originalSoilLayer, Wall wall, DesignAssumption designAssumption, bool isDriveSide, ref StepDependentDataContainer lastAssignedStepData, ref StepDependentDataContainer lastForcedStepData, List<IBaseStageElement> elements)
        {
            // The translated name serves as the filter key below. Each called method translates
            // the name again for its element label, so a label always matches the name the filter
            // accepted.
            var wallName = ElementNameTranslator.TranslateElement(wall, wall.Name);
            var analysisProperty = stage.Parent.AnalysisProperty;

            // Properties are handled in list order, so their elements appear in that order. An
            // empty list emits nothing.
            foreach (var soilProperty in soilPropertiesListForSoilLayer)
            {
                // Redefines FrictionAngle only for specified design or skips the check to be generic
                if (!string.IsNullOrEmpty(soilProperty.WallName) && !soilProperty.WallName.Equals(wallName))
                {
                    // A property with a null or empty WallName applies to every wall. A property
                    // with a name applies only when it equals the translated name under the
                    // ordinal, case-sensitive comparison of string.Equals, so a property for "A"
                    // is skipped for wall "a".
                    continue;
                }

                // Watch out for forced values
                var lastForcedParameter = lastForcedStepData.GetChangingParametersForcedInLayerWallAndSide(soilProperty.SoilName, wall.Id, isDriveSide);
                var lastAssignedParameters = lastAssignedStepData.GetChangingParametersAssignedInLayerWallAndSide(soilProperty.SoilName, wall.Id, isDriveSide);

                // The soil type decides which angles are emitted. Clay emits the critical state
                // angle and the peak angle for the chosen side, and other soils emit one friction
                // angle. isDriveSide true selects the uphill variants and false the downhill ones.
                if (originalSoilLayer.Soil.Behaviour == SoilBehaviourEnum.CLAY)
                {
                    // Clay - Undrained
                    if (isDriveSide)
                    {
                        // Uphill
                        RedefineClayFrictionAngleUphillAtCriticalStateForWallAndLayer(stage, soilProperty, originalSoilLayer, wall, designAssumption, ref lastAssignedStepData, ref lastForcedStepData, elements);
                        // The critical state angle is handled before the peak angle, so when both
                        // change their elements appear in that order in the list.
                        RedefineClayFrictionAngleUphillAtPeakAngleForWallAndLayer(stage, soilProperty, originalSoilLayer, wall, designAssumption, ref lastAssignedStepData, ref lastForcedStepData, elements);
                    }
                    else
                    {
                        // Downhill
                        RedefineClayFrictionAngleDownhillAtCriticalStateForWallAndLayer(stage, soilProperty, originalSoilLayer, wall, designAssumption, ref lastAssignedStepData, ref lastForcedStepData, elements);
                        RedefineClayFrictionAngleDownhillAtPeakAngleForWallAndLayer(stage, soilProperty, originalSoilLayer, wall, designAssumption, ref lastAssignedStepData, ref lastForcedStepData, elements);
                    }
                }
                else
                {
                    if (isDriveSide)
                    {
                        // Uphill
                        RedefineFrictionAngleUphillForWallAndLayer(stage, soilProperty, originalSoilLayer, wall, designAssumption, ref lastAssignedStepData, ref lastForcedStepData, elements);
                    }
                    else
                    {
                        // Downhill
                        RedefineFrictionAngleDownhillForWallAndLayer(stage, soilProperty, originalSoilLayer, wall, designAssumption, ref lastAssignedStepData, ref lastForcedStepData, elements);
                    }
                }
            }
        }

        /// <summary>
        /// Redefines the clay critical state angle of internal friction
        /// </summary>
        private static void RedefineClayFrictionAngleUphillAtCriticalStateForWallAndLayer(Stage stage, SoilProperties soilProperty, SoilLayer originalSoilLayer, Wall wall, DesignAssumption designAssumption, ref StepDependentDataContainer lastAssignedStepData, ref StepDependentDataContainer lastForcedStepData, List<IBaseStageElement> elements)
        {
            var wallName = ElementNameTranslator.TranslateElement(wall, wall.Name);

            // Watch out for forced values
            var lastForcedParameter = lastForcedStepData.GetChangingParametersForcedInLayerWallAndSide(soilProperty.SoilName, wall.Id, true);
            // Only this one field of the forced record stops the method. A forced peak angle on
            // the same soil, wall and side does not prevent redefining the critical state angle.
            if (lastForcedParameter?.UphillClayFrictionAngleAtCriticalState != null)
            {
                // No need to redefine the value since it was forced by the user
                Logger.Debug("UphillClayFrictionAngleAtCriticalState parameter already forced; no redefinition required");
                return;
            }

            // Read only after the forced check, so a forced value returns before the assigned
            // record is looked at.
            var lastAssignedParameters = lastAssignedStepData.GetChangingParametersAssignedInLayerWallAndSide(soilProperty.SoilName, wall.Id, true);
            double? oldValue = null;
            if (lastAssignedParameters?.UphillClayFrictionAngleAtCriticalState != null)
            {
                oldValue = lastAssignedParameters.UphillClayFrictionAngleAtCriticalState;
            }

            // Add step
            var clayFrictionAngleUphill = ParatiePlusModelAnalyzer.SoilAnalyzer.GetUphillClayFrictionAngleAtCriticalStateOnWallForStage(stage, wall, originalSoilLayer, designAssumption);

            // This compares two nullable doubles. Null equals null, so a null result with no
            // history emits nothing, while a null result against a stored 20 counts as a change
            // and emits an element carrying null.
            if (clayFrictionAngleUphill != oldValue)
            {
                elements.Add(new StepChangeElement(soilProperty.SoilName,
                    StepChangeElement.GetParameterString(ChangeVarNames.U_PHICV),
                    clayFrictionAngleUphill,
                    wallName));

                // Create parameters if they don't exist
                if (lastAssignedParameters == null)
                {
                    lastAssignedParameters = new ChangingParameters();
                }
                // Only the critical state field is overwritten. Any peak or friction angle already
                // held in the same record is kept.
                lastAssignedParameters.UphillClayFrictionAngleAtCriticalState = clayFrictionAngleUphill;

                // Stored under the uphill side (true), the same side used for both lookups above,
                // so the next uphill call compares against this value.
                lastAssignedStepData.SetLastAssignedChangingParameters(soilProperty.SoilName, wall.Id,
                    true, lastAssignedParameters);
            }
        }

        /// <summary>
        /// Redefines the clay critical state angle of internal friction on the downhill side
        /// </summary>
        private static void RedefineClayFrictionAngleDownhillAtCriticalStateForWallAndLayer(Stage stage, SoilProperties soilProperty, SoilLayer originalSoilLayer, Wall wall, DesignAssumption designAssumption, ref StepDependentDataContainer lastAssignedStepData, ref StepDependentDataContainer lastForcedStepData, List<IBaseStageElement> elements)
        {
            var wallName = ElementNameTranslator.TranslateElement(wall, wall.Name);

            // Watch out for forced values
            var lastForcedParameter = lastForcedStepData.GetChangingParametersForcedInLayerWallAndSide(soilProperty.SoilName, wall.Id, false);
            // This mirrors the uphill method, with the side flag false in the forced lookup, the
            // assigned lookup and the write-back. Keeping the flag the same across all three keeps
            // the uphill and downhill histories apart.
            if (lastForcedParameter?.DownhillClayFrictionAngleAtCriticalState != null)
            {
                // No need to redefine the value since it was forced by the user
                Logger.Debug("DownhillClayFrictionAngleAtCriticalState parameter already forced; no redefinition required");
                return;
            }

            var lastAssignedParameters = lastAssignedStepData.GetChangingParametersAssignedInLayerWallAndSide(soilProperty.SoilName, wall.Id, false);
            double? oldValue = null;
            if (lastAssignedParameters?.DownhillClayFrictionAngleAtCriticalState != null)
            {
                oldValue = lastAssignedParameters.DownhillClayFrictionAngleAtCriticalState;
            }

            // Add step
            var clayFrictionAngleDownhill = ParatiePlusModelAnalyzer.SoilAnalyzer.GetDownhillClayFrictionAngleAtCriticalStateOnWallForStage(stage, wall, originalSoilLayer, designAssumption);

            // Example: with 18 stored, a result of 18 emits nothing, while a result of 16 emits
            // one D_PHICV element with 16 and records 16 for the next stage.
            if (clayFrictionAngleDownhill != oldValue)
            {
                elements.Add(new StepChangeElement(soilProperty.SoilName,
                    StepChangeElement.GetParameterString(ChangeVarNames.D_PHICV),
                    clayFrictionAngleDownhill,
                    wallName));

                // Create parameters if they don't exist
                if (lastAssignedParameters == null)
                {
                    lastAssignedParameters = new ChangingParameters();
                }
                lastAssignedParameters.DownhillClayFrictionAngleAtCriticalState = clayFrictionAngleDownhill;

                lastAssignedStepData.SetLastAssignedChangingParameters(soilProperty.SoilName, wall.Id,
                    false, lastAssignedParameters);
            }
        }

        /// <summary>
        /// Redefines the clay peak angle on the uphill side
        /// </summary>
        private static void RedefineClayFrictionAngleUphillAtPeakAngleForWallAndLayer(Stage stage, SoilProperties soilProperty, SoilLayer originalSoilLayer, Wall wall, DesignAssumption designAssumption, ref StepDependentDataContainer lastAssignedStepData, ref StepDependentDataContainer lastForcedStepData, List<IBaseStageElement> elements)
        {
            var wallName = ElementNameTranslator.TranslateElement(wall, wall.Name);

            // Watch out for forced values
            var lastForcedParameter = lastForcedStepData.GetChangingParametersForcedInLayerWallAndSide(soilProperty.SoilName, wall.Id, true);
            // The peak angle has its own forced and assigned fields, separate from the critical
            // state ones, so the two clay angles are forced and tracked independently.
            if (lastForcedParameter?.UphillClayPeakAngle != null)
            {
                // No need to redefine the value since it was forced by the user
                Logger.Debug("UphillClayPeakAngle parameter already forced; no redefinition required");
                return;
            }

            var lastAssignedParameters = lastAssignedStepData.GetChangingParametersAssignedInLayerWallAndSide(soilProperty.SoilName, wall.Id, true);
            double? oldValue = null;
            if (lastAssignedParameters?.UphillClayPeakAngle != null)
            {
                oldValue = lastAssignedParameters.UphillClayPeakAngle;
            }

            // Add step
            var clayPeakAngleUphill = ParatiePlusModelAnalyzer.SoilAnalyzer.GetUphillClayPeakAngleOnWallForStage(stage, wall, originalSoilLayer, designAssumption);

            // With no earlier record, oldValue is null, so any non-null peak angle emits a
            // U_PHIPEA element on the first call for this soil, wall and side.
            if (clayPeakAngleUphill != oldValue)
            {
                elements.Add(new StepChangeElement(soilProperty.SoilName,
                    StepChangeElement.GetParameterString(ChangeVarNames.U_PHIPEA),
                    clayPeakAngleUphill,
                    wallName));

                // Create parameters if they don't exist
                if (lastAssignedParameters == null)
                {
                    // This lets a peak angle be recorded even when the critical state call before
                    // it found no change and created no record.
                    lastAssignedParameters = new ChangingParameters();
                }
                lastAssignedParameters.UphillClayPeakAngle = clayPeakAngleUphill;

                lastAssignedStepData.SetLastAssignedChangingParameters(soilProperty.SoilName, wall.Id,
                    true, lastAssignedParameters);
            }
        }

        /// <summary>
        /// Redefines the clay peak angle on the downhill side
        /// </summary>
        private static void RedefineClayFrictionAngleDownhillAtPeakAngleForWallAndLayer(Stage stage, SoilProperties soilProperty, SoilLayer originalSoilLayer, Wall wall, DesignAssumption designAssumption, ref StepDependentDataContainer lastAssignedStepData, ref StepDependentDataContainer lastForcedStepData, List<IBaseStageElement> elements)
        {
            var wallName = ElementNameTranslator.TranslateElement(wall, wall.Name);

            // Watch out for forced values
            var lastForcedParameter = lastForcedStepData.GetChangingParametersForcedInLayerWallAndSide(soilProperty.SoilName, wall.Id, false);
            // A forced downhill peak angle blocks only this parameter. The downhill critical state
            // angle handled just before it is still redefined.
            if (lastForcedParameter?.DownhillClayPeakAngle != null)
            {
                // No need to redefine the value since it was forced by the user
                Logger.Debug("DownhillClayPeakAngle parameter already forced; no redefinition required");
                return;
            }

            var lastAssignedParameters = lastAssignedStepData.GetChangingParametersAssignedInLayerWallAndSide(soilProperty.SoilName, wall.Id, false);
            double? oldValue = null;
            if (lastAssignedParameters?.DownhillClayPeakAngle != null)
            {
                oldValue = lastAssignedParameters.DownhillClayPeakAngle;
            }

            // Add step
            var clayPeakAngleDownhill = ParatiePlusModelAnalyzer.SoilAnalyzer.GetDownhillClayPeakAngleOnWallForStage(stage, wall, originalSoilLayer, designAssumption);

            // Same nullable comparison as the other angles: a change in either direction between
            // null and a number emits an element, while two equal numbers do not.
            if (clayPeakAngleDownhill != oldValue)
            {
                elements.Add(new StepChangeElement(soilProperty.SoilName,
                    StepChangeElement.GetParameterString(ChangeVarNames.D_PHIPEA),
                    clayPeakAngleDownhill,
                    wallName));

                // Create parameters if they don't exist
                if (lastAssignedParameters == null)
                {
                    lastAssignedParameters = new ChangingParameters();
                }
                lastAssignedParameters.DownhillClayPeakAngle = clayPeakAngleDownhill;

                // Written under the downhill side (false), matching the lookups above.
                lastAssignedStepData.SetLastAssignedChangingParameters(soilProperty.SoilName, wall.Id,
                    false, lastAssignedParameters);
            }
        }

        /// <summary>
        /// Redefines the angle of internal friction on the uphill side
        /// </summary>
        private static void RedefineFrictionAngleUphillForWallAndLayer(Stage stage, SoilProperties soilProperty, SoilLayer originalSoilLayer, Wall wall, DesignAssumption designAssumption, ref StepDependentDataContainer lastAssignedStepData, ref StepDependentDataContainer lastForcedStepData, List<IBaseStageElement> elements)
        {
            var wallName = ElementNameTranslator.TranslateElement(wall, wall.Name);

            // Watch out for forced values
            var lastForcedParameter = lastForcedStepData.GetChangingParametersForcedInLayerWallAndSide(soilProperty.SoilName, wall.Id, true);
            // For non-clay soils this is the only angle emitted on the uphill side, so forcing it
            // leaves nothing for the friction dispatcher to emit there.
            if (lastForcedParameter?.UphillFrictionAngle != null)
            {
                // No need to redefine the value since it was forced by the user
                Logger.Debug("UphillFrictionAngle parameter already forced; no redefinition required");
                return;
            }

            var lastAssignedParameters = lastAssignedStepData.GetChangingParametersAssignedInLayerWallAndSide(soilProperty.SoilName, wall.Id, true);
            double? oldValue = null;
            if (lastAssignedParameters?.UphillFrictionAngle != null)
            {
                oldValue = lastAssignedParameters.UphillFrictionAngle;
            }

            // Add step
            var frictionAngleUphill = ParatiePlusModelAnalyzer.SoilAnalyzer.GetUphillFrictionAngleOnWallForStage(stage, wall, originalSoilLayer, designAssumption);

            // Example: with 30 stored, a stage that computes 32 emits a U_FRICT element with 32,
            // and a later stage that computes 32 again emits nothing.
            if (frictionAngleUphill != oldValue)
            {
                elements.Add(new StepChangeElement(soilProperty.SoilName,
                    StepChangeElement.GetParameterString(ChangeVarNames.U_FRICT),
                    frictionAngleUphill,
                    wallName));

                // Create parameters if they don't exist
                if (lastAssignedParameters == null)
                {
                    lastAssignedParameters = new ChangingParameters();
                }
                // The record is changed before it is stored, so the container holds the value that
                // was just emitted.
                lastAssignedParameters.UphillFrictionAngle = frictionAngleUphill;

                lastAssignedStepData.SetLastAssignedChangingParameters(soilProperty.SoilName, wall.Id,
                    true, lastAssignedParameters);
            }
        }

        /// <summary>
        /// Redefines the angle of internal friction on the downhill side
        /// </summary>
        private static void RedefineFrictionAngleDownhillForWallAndLayer(Stage stage, SoilProperties soilProperty, SoilLayer originalSoilLayer, Wall wall, DesignAssumption designAssumption, ref StepDependentDataContainer lastAssignedStepData, ref StepDependentDataContainer lastForcedStepData, List<IBaseStageElement> elements)
        {
            var wallName = ElementNameTranslator.TranslateElement(wall, wall.Name);

            // Watch out for forced values
            var lastForcedParameter = lastForcedStepData.GetChangingParametersForcedInLayerWallAndSide(soilProperty.SoilName, wall.Id, false);
            // Downhill mirror of the uphill friction angle, with false as the side in every lookup
            // and write-back and D_FRICT as the parameter.
            if (lastForcedParameter?.DownhillFrictionAngle != null)
            {
                // No need to redefine the value since it was forced by the user
                Logger.Debug("DownhillFrictionAngle parameter already forced; no redefinition required");
                return;
            }

            var lastAssignedParameters = lastAssignedStepData.GetChangingParametersAssignedInLayerWallAndSide(soilProperty.SoilName, wall.Id, false);
            double? oldValue = null;
            if (lastAssignedParameters?.DownhillFrictionAngle != null)
            {
                oldValue = lastAssignedParameters.DownhillFrictionAngle;
            }

            // Add step
            var frictionAngleDownhill = ParatiePlusModelAnalyzer.SoilAnalyzer.GetDownhillFrictionAngleOnWallForStage(stage, wall, originalSoilLayer, designAssumption);

            // No element is added when the value is unchanged, so a stage that leaves the friction
            // angle as it was adds nothing to the list.
            if (frictionAngleDownhill != oldValue)
            {
                elements.Add(new StepChangeElement(soilProperty.SoilName,
                    StepChangeElement.GetParameterString(ChangeVarNames.D_FRICT),
                    frictionAngleDownhill,
                    wallName));

                // Create parameters if they don't exist
                if (lastAssignedParameters == null)
                {
                    lastAssignedParameters = new ChangingParameters();
                }
                lastAssignedParameters.DownhillFrictionAngle = frictionAngleDownhill;

                lastAssignedStepData.SetLastAssignedChangingParameters(soilProperty.SoilName, wall.Id,
                    false, lastAssignedParameters);
            }
        }

        /// <summary>
        /// Redefines the effective cohesion for the given wall for a given layer.
        /// </summary>
        private static void RedefineEffectiveCohesionForWallAndLayer(Stage stage, List<SoilProperties> soilPropertiesListForSoilLayer, SoilLayer originalSoilLayer, Wall wall, DesignAssumption designAssumption, bool isDriveSide, ref StepDependentDataContainer lastAssignedStepData, ref StepDependentDataContainer lastForcedStepData, List<IBaseStageElement> elements)
        {
            var wallName = ElementNameTranslator.TranslateElement(wall, wall.Name);
            var analysisProperty = stage.Parent.AnalysisProperty;

            // Uses the same loop and WallName filter as the friction dispatcher, so a property
            // that is skipped there is also skipped here.
            foreach (var soilProperty in soilPropertiesListForSoilLayer)
            {
                // Redefines the cohesion only for specified design or skips the check to be generic
                if (!string.IsNullOrEmpty(soilProperty.WallName) && !soilProperty.WallName.Equals(wallName))
                {
                    continue;
                }

                // Watch out for forced values
                var lastForcedParameter = lastForcedStepData.GetChangingParametersForcedInLayerWallAndSide(soilProperty.SoilName, wall.Id, isDriveSide);
                var lastAssignedParameters = lastAssignedStepData.GetChangingParametersAssignedInLayerWallAndSide(soilProperty.SoilName, wall.Id, isDriveSide);

                // Clay layers are skipped entirely, so this dispatcher emits no cohesion or
                // adhesion for them. Other soils go to the uphill or downhill method according to
                // isDriveSide.
                if (originalSoilLayer.Soil.Behaviour != SoilBehaviourEnum.CLAY)
                {
                    if (isDriveSide)
                    {
                        // Uphill
                        RedefineEffectiveCohesionUphillForWallAndLayer(stage, soilProperty, originalSoilLayer, wall, designAssumption, ref lastAssignedStepData, ref lastForcedStepData, elements);
                    }
                    else
                    {
                        // Downhill
                        RedefineEffectiveCohesionDownhillForWallAndLayer(stage, soilProperty, originalSoilLayer, wall, designAssumption, ref lastAssignedStepData, ref lastForcedStepData, elements);
                    }
                }
            }
        }

        /// <summary>
        /// Redefines the effective cohesion and the adhesion on the uphill side
        /// </summary>
        private static void RedefineEffectiveCohesionUphillForWallAndLayer(Stage stage, SoilProperties soilProperty, SoilLayer originalSoilLayer, Wall wall, DesignAssumption designAssumption, ref StepDependentDataContainer lastAssignedStepData, ref StepDependentDataContainer lastForcedStepData, List<IBaseStageElement> elements)
        {
            var wallName = ElementNameTranslator.TranslateElement(wall, wall.Name);

            // Watch out for forced values
            var lastForcedParameter = lastForcedStepData.GetChangingParametersForcedInLayerWallAndSide(soilProperty.SoilName, wall.Id, true);
            var lastAssignedParameters = lastAssignedStepData.GetChangingParametersAssignedInLayerWallAndSide(soilProperty.SoilName, wall.Id, true);
            // Only a forced cohesion stops the method. A forced adhesion alone does not, and the
            // adhesion is then still recomputed and may be emitted.
            if (lastForcedParameter?.UphillApparentCohesion != null)
            {
                // No need to redefine the value since it was forced by the user
                Logger.Debug("UphillApparentCohesion parameter already forced; no redefinition required");
                return;
            }

            // The old cohesion and the old adhesion are tracked separately. Each stays null when
            // nothing was stored for it.
            double? oldCohesion = null;
            double? oldAdhesion = null;
            if (lastAssignedParameters?.UphillApparentCohesion != null)
            {
                oldCohesion = lastAssignedParameters.UphillApparentCohesion;
            }
            if (lastAssignedParameters?.UphillAdhesion != null)
            {
                oldAdhesion = lastAssignedParameters.UphillAdhesion;
            }

            // Add steps
            var cohesionAndAdhesion = ParatiePlusModelAnalyzer.SoilAnalyzer.GetUphillOrDowHillEffectiveCohesionAndAdhesionOnWallForStage(stage, wall, originalSoilLayer, designAssumption, false);
            // The shared analyzer method returns both values as a pair: Item1 is used as the
            // cohesion and Item2 as the adhesion. The uphill call passes false as its last
            // argument.
            var effectiveCohesion = cohesionAndAdhesion.Item1;
            var adhesion = cohesionAndAdhesion.Item2;

            // A change in either value emits both elements, so an unchanged value is repeated. For
            // example, with cohesion 5 and adhesion 2 stored, new values 5 and 3 emit U_COHE 5 and
            // U_ADHESION 3.
            if (effectiveCohesion != oldCohesion || adhesion != oldAdhesion)
            {
                elements.Add(new StepChangeElement(soilProperty.SoilName,
                    StepChangeElement.GetParameterString(ChangeVarNames.U_COHE),
                    effectiveCohesion,
                    wallName));
                // The adhesion element always follows the cohesion element, so the two appear as
                // an adjacent pair in the list.
                elements.Add(new StepChangeElement(soilProperty.SoilName,
                    StepChangeElement.GetParameterString(ChangeVarNames.U_ADHESION),
                    adhesion,
                    wallName));

                // Create parameters if they don't exist
                if (lastAssignedParameters == null)
                {
                    lastAssignedParameters = new ChangingParameters();
                }
                // Both fields are written together, so the next comparison sees exactly the pair
                // that was just emitted.
                lastAssignedParameters.UphillApparentCohesion = effectiveCohesion;
                lastAssignedParameters.UphillAdhesion = adhesion;

                // Stored under the uphill side (true). This is the write that later uphill calls
                // read back as oldCohesion and oldAdhesion.
                lastAssignedStepData.SetLastAssignedChangingParameters(soilProperty.SoilName, wall.Id,
                    true, lastAssignedParameters);
            }
        }
    }
}
