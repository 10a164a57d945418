/*
 * Turns a step's modified soil settings into change commands for one wall side, and keeps a
 * per-step record of which values were forced. GetSoilPropertiesListFromSoilLayer picks out the
 * soil property sets that belong to a layer by name prefix. Each Modify method reads one property
 * of the modified soil and acts only when it holds a value. It fetches or creates the
 * ChangingParameters record in lastForcedStepData, keyed by soil property name, wall id and side,
 * writes the value to the Uphill field on the drive side or the Downhill field otherwise, then
 * appends a StepChangeElement to the shared elements list.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using log4net;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatieAnalysis.Input;
using System.Windows;
using ParatieAnalysis.Output;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatieAnalysis.Utils;

namespace ParatieAnalysis.Utils
{
    public partial class StepElementBuilder
    {
        /// <summary>
        /// Returns, in input order, the entries of validSoilPropertiesList whose SoilName belongs
        /// to this layer; an empty input gives an empty list. A name belongs when it starts with
        /// the prefix and either ends there or goes on with a character that is not a digit.
        /// </summary>
        private static List<SoilProperties> GetSoilPropertiesListFromSoilLayer(SoilLayer soilLayer, List<SoilProperties> validSoilPropertiesList)
        {
            List<SoilProperties> validSoilPropertiesListForLayer = new List<SoilProperties>();
            // The prefix is the translated soil name, an underscore and the layer Id; with a
            // translated name Sand and Id 3 it is Sand_3. Because soilLayer.Soil.Name is read
            // here, a layer whose Soil is null throws before any filtering happens.
            string layerPrefix = ParatieAnalysis.Utils.ElementNameTranslator.TranslateElement(soilLayer.Soil, soilLayer.Soil.Name) + "_" + soilLayer.Id.ToString();
            foreach (SoilProperties soilProperties in validSoilPropertiesList)
            {
                // The digit test keeps layer ids apart. With prefix Sand_3, both Sand_3 and
                // Sand_3_b match, but Sand_31 is rejected because the character after the prefix
                // is 1, so layer 3 never takes the sets of layer 31. The length comparison runs
                // first, so an exact match never indexes past the end of the name. StartsWith
                // without a comparison argument uses the current culture.
                if (soilProperties.SoilName.StartsWith(layerPrefix) && (soilProperties.SoilName.Length == layerPrefix.Length || !char.IsDigit(soilProperties.SoilName[layerPrefix.Length])))
                {
                    validSoilPropertiesListForLayer.Add(soilProperties);
                }
            }
            // The result is a new list, so adding to or removing from it leaves
            // validSoilPropertiesList as it was.
            return validSoilPropertiesListForLayer;
        }

        /// <summary>
        /// Emits a cohesion command for one soil property set on one wall side, plus an adhesion
        /// command when wall adhesion is also set. Adhesion is only read inside the cohesion
        /// branch, so a step that sets adhesion alone produces nothing here.
        /// </summary>
        private static void ModifyResistanceMohrCoulombC(SoilLayer originalSoilLayer, Soil modifiedSoil, Wall wall, bool isDriveSide, SoilProperties soilProperty, StepDependentDataContainer lastAssignedStepData, StepDependentDataContainer lastForcedStepData, List<StepChangeElement> elements)
        {
            // Two levels are checked: the quantity object may be absent, and when present its
            // nullable Value may be empty. Either case leaves the record and the elements list
            // untouched.
            if (modifiedSoil.ResistanceMohrCoulombC != null)
            {
                if (modifiedSoil.ResistanceMohrCoulombC.Value.HasValue)
                {
                    // The wall name is only translated once a change is certain, and it tags every
                    // element this method adds.
                    string wallName = ParatieAnalysis.Utils.ElementNameTranslator.TranslateElement(wall, wall.Name);
                    // The drive side takes the U_ parameter names and the other side the D_ names.
                    // The same flag later picks the Uphill or Downhill fields, so the command and
                    // the record always name the same side.
                    string cohesionParameter = isDriveSide ? StepChangeElement.GetParameterString(ChangeVarNames.U_COHE) : StepChangeElement.GetParameterString(ChangeVarNames.D_COHE);
                    string adhesionParameter = isDriveSide ? StepChangeElement.GetParameterString(ChangeVarNames.U_ADHESION) : StepChangeElement.GetParameterString(ChangeVarNames.D_ADHESION);
                    double cohesion = modifiedSoil.ResistanceMohrCoulombC.Value.Value;
                    // Adhesion stays null unless both the wall adhesion object and its inner value
                    // exist.
                    double? adhesion = null;
                    if (modifiedSoil.ResistanceWallAdhesion != null && modifiedSoil.ResistanceWallAdhesion.Value.HasValue)
                    {
                        adhesion = modifiedSoil.ResistanceWallAdhesion.Value.Value;
                    }
                    // The lookup key is soil property name, wall id and side, so within this
                    // container one combination maps to one record. When none exists, a new empty
                    // record is registered first and its fields are filled afterwards; no second
                    // store call follows.
                    ChangingParameters changingParameters = lastForcedStepData.GetChangingParametersForcedInLayerWallAndSide(soilProperty.SoilName, wall.Id, isDriveSide);
                    if (changingParameters == null)
                    {
                        changingParameters = new ChangingParameters();
                        lastForcedStepData.SetLastForcedChangingParameters(soilProperty.SoilName, wall.Id, isDriveSide, changingParameters);
                    }
                    if (isDriveSide)
                    {
                        // Adhesion is written even when it is null. A cohesion-only step therefore
                        // sets the record's adhesion for this side to null while emitting no
                        // adhesion command.
                        changingParameters.UphillApparentCohesion = cohesion;
                        changingParameters.UphillAdhesion = adhesion;
                    }
                    else
                    {
                        changingParameters.DownhillApparentCohesion = cohesion;
                        changingParameters.DownhillAdhesion = adhesion;
                    }
                    // Cohesion always goes in before adhesion. For cohesion 10 and adhesion 5 on
                    // the drive side, two elements are added: first U_COHE with 10, then
                    // U_ADHESION with 5, both carrying the translated wall name.
                    elements.Add(new StepChangeElement(soilProperty.SoilName, cohesionParameter, cohesion, wallName));
                    if (adhesion.HasValue)
                    {
                        elements.Add(new StepChangeElement(soilProperty.SoilName, adhesionParameter, adhesion, wallName));
                    }
                }
            }
        }

        /// <summary>
        /// Follows the cohesion method's pattern for ResistanceMohrCoulombFi. It emits a single
        /// U_FRICT or D_FRICT command and stores the value as UphillFrictionAngle or
        /// DownhillFrictionAngle.
        /// </summary>
        private static void ModifyResistanceMohrCoulombFi(SoilLayer originalSoilLayer, Soil modifiedSoil, Wall wall, bool isDriveSide, SoilProperties soilProperty, StepDependentDataContainer lastAssignedStepData, StepDependentDataContainer lastForcedStepData, List<StepChangeElement> elements)
        {
            if (modifiedSoil.ResistanceMohrCoulombFi != null)
            {
                if (modifiedSoil.ResistanceMohrCoulombFi.Value.HasValue)
                {
                    string wallName = ParatieAnalysis.Utils.ElementNameTranslator.TranslateElement(wall, wall.Name);
                    string parameterName = isDriveSide ? StepChangeElement.GetParameterString(ChangeVarNames.U_FRICT) : StepChangeElement.GetParameterString(ChangeVarNames.D_FRICT);
                    // Reading Value.Value would throw InvalidOperationException without the
                    // HasValue check above.
                    double value = modifiedSoil.ResistanceMohrCoulombFi.Value.Value;
                    // Fetch-or-create keeps the fields already on the record. If cohesion was
                    // forced earlier for this set, wall and side in this container, the friction
                    // angle is added beside it and the record is not replaced.
                    ChangingParameters changingParameters = lastForcedStepData.GetChangingParametersForcedInLayerWallAndSide(soilProperty.SoilName, wall.Id, isDriveSide);
                    if (changingParameters == null)
                    {
                        changingParameters = new ChangingParameters();
                        lastForcedStepData.SetLastForcedChangingParameters(soilProperty.SoilName, wall.Id, isDriveSide, changingParameters);
                    }
                    if (isDriveSide)
                    {
                        changingParameters.UphillFrictionAngle = value;
                    }
                    else
                    {
                        changingParameters.DownhillFrictionAngle = value;
                    }
                    // Each call adds exactly one element. Repeating a call for the same set, wall
                    // and side appends a second element, while the record keeps only the latest
                    // value.
                    elements.Add(new StepChangeElement(soilProperty.SoilName, parameterName, value, wallName));
                }
            }
        }

        /// <summary>
        /// Handles ResistanceMohrCoulombKa through U_KA or D_KA and stores it in the
        /// ActiveThrustCoefficient fields. The value passes through unchanged; no range check is
        /// made here.
        /// </summary>
        private static void ModifyResistanceMohrCoulombKa(SoilLayer originalSoilLayer, Soil modifiedSoil, Wall wall, bool isDriveSide, SoilProperties soilProperty, StepDependentDataContainer lastAssignedStepData, StepDependentDataContainer lastForcedStepData, List<StepChangeElement> elements)
        {
            if (modifiedSoil.ResistanceMohrCoulombKa != null)
            {
                if (modifiedSoil.ResistanceMohrCoulombKa.Value.HasValue)
                {
                    string wallName = ParatieAnalysis.Utils.ElementNameTranslator.TranslateElement(wall, wall.Name);
                    string parameterName = isDriveSide ? StepChangeElement.GetParameterString(ChangeVarNames.U_KA) : StepChangeElement.GetParameterString(ChangeVarNames.D_KA);
                    double value = modifiedSoil.ResistanceMohrCoulombKa.Value.Value;
                    // The same lookup key as the other methods, so Ka shares its record with any
                    // cohesion, friction or passive value forced for this set, wall and side.
                    ChangingParameters changingParameters = lastForcedStepData.GetChangingParametersForcedInLayerWallAndSide(soilProperty.SoilName, wall.Id, isDriveSide);
                    if (changingParameters == null)
                    {
                        changingParameters = new ChangingParameters();
                        lastForcedStepData.SetLastForcedChangingParameters(soilProperty.SoilName, wall.Id, isDriveSide, changingParameters);
                    }
                    if (isDriveSide)
                    {
                        changingParameters.UphillActiveThrustCoefficient = value;
                    }
                    else
                    {
                        changingParameters.DownhillActiveThrustCoefficient = value;
                    }
                    elements.Add(new StepChangeElement(soilProperty.SoilName, parameterName, value, wallName));
                }
            }
        }

        /// <summary>
        /// The passive counterpart of the Ka method. It uses U_KP or D_KP and the
        /// PassiveThrustCoefficient fields, with the same null, empty-value and side handling.
        /// </summary>
        private static void ModifyResistanceMohrCoulombKp(SoilLayer originalSoilLayer, Soil modifiedSoil, Wall wall, bool isDriveSide, SoilProperties soilProperty, StepDependentDataContainer lastAssignedStepData, StepDependentDataContainer lastForcedStepData, List<StepChangeElement> elements)
        {
            if (modifiedSoil.ResistanceMohrCoulombKp != null)
            {
                if (modifiedSoil.ResistanceMohrCoulombKp.Value.HasValue)
                {
                    string wallName = ParatieAnalysis.Utils.ElementNameTranslator.TranslateElement(wall, wall.Name);
                    string parameterName = isDriveSide ? StepChangeElement.GetParameterString(ChangeVarNames.U_KP) : StepChangeElement.GetParameterString(ChangeVarNames.D_KP);
                    double value = modifiedSoil.ResistanceMohrCoulombKp.Value.Value;
                    ChangingParameters changingParameters = lastForcedStepData.GetChangingParametersForcedInLayerWallAndSide(soilProperty.SoilName, wall.Id, isDriveSide);
                    if (changingParameters == null)
                    {
                        changingParameters = new ChangingParameters();
                        lastForcedStepData.SetLastForcedChangingParameters(soilProperty.SoilName, wall.Id, isDriveSide, changingParameters);
                    }
                    if (isDriveSide)
                    {
                        // Only the field for the chosen side is written, so a drive-side call
                        // leaves any DownhillPassiveThrustCoefficient already in the record as it
                        // was.
                        changingParameters.UphillPassiveThrustCoefficient = value;
                    }
                    else
                    {
                        changingParameters.DownhillPassiveThrustCoefficient = value;
                    }
                    elements.Add(new StepChangeElement(soilProperty.SoilName, parameterName, value, wallName));
                }
            }
        }

        /// <summary>
        /// Handles PermeabilityKz through U_PERM or D_PERM and stores it as UphillPermeability or
        /// DownhillPermeability.
        /// </summary>
        private static void ModifyPermeabilityKz(SoilLayer originalSoilLayer, Soil modifiedSoil, Wall wall, bool isDriveSide, SoilProperties soilProperty, StepDependentDataContainer lastAssignedStepData, StepDependentDataContainer lastForcedStepData, List<StepChangeElement> elements)
        {
            if (modifiedSoil.PermeabilityKz != null)
            {
                if (modifiedSoil.PermeabilityKz.Value.HasValue)
                {
                    string wallName = ParatieAnalysis.Utils.ElementNameTranslator.TranslateElement(wall, wall.Name);
                    string parameterName = isDriveSide ? StepChangeElement.GetParameterString(ChangeVarNames.U_PERM) : StepChangeElement.GetParameterString(ChangeVarNames.D_PERM);
                    // The double is sent as stored in the soil model; no unit conversion takes
                    // place here.
                    double value = modifiedSoil.PermeabilityKz.Value.Value;
                    ChangingParameters changingParameters = lastForcedStepData.GetChangingParametersForcedInLayerWallAndSide(soilProperty.SoilName, wall.Id, isDriveSide);
                    if (changingParameters == null)
                    {
                        changingParameters = new ChangingParameters();
                        lastForcedStepData.SetLastForcedChangingParameters(soilProperty.SoilName, wall.Id, isDriveSide, changingParameters);
                    }
                    if (isDriveSide)
                    {
                        changingParameters.UphillPermeability = value;
                    }
                    else
                    {
                        changingParameters.DownhillPermeability = value;
                    }
                    elements.Add(new StepChangeElement(soilProperty.SoilName, parameterName, value, wallName));
                }
            }
        }

        /// <summary>
        /// Handles ElasticStiffnessMultiplier through U_STIFAC or D_STIFAC. The multiplier itself
        /// is sent and stored; nothing here applies it to a stiffness, so a value of 2 yields a
        /// command carrying 2.
        /// </summary>
        private static void ModifyElasticStiffnessMultiplier(SoilLayer originalSoilLayer, Soil modifiedSoil, Wall wall, bool isDriveSide, SoilProperties soilProperty, StepDependentDataContainer lastAssignedStepData, StepDependentDataContainer lastForcedStepData, List<StepChangeElement> elements)
        {
            if (modifiedSoil.ElasticStiffnessMultiplier != null)
            {
                if (modifiedSoil.ElasticStiffnessMultiplier.Value.HasValue)
                {
                    string wallName = ParatieAnalysis.Utils.ElementNameTranslator.TranslateElement(wall, wall.Name);
                    string parameterName = isDriveSide ? StepChangeElement.GetParameterString(ChangeVarNames.U_STIFAC) : StepChangeElement.GetParameterString(ChangeVarNames.D_STIFAC);
                    double value = modifiedSoil.ElasticStiffnessMultiplier.Value.Value;
                    ChangingParameters changingParameters = lastForcedStepData.GetChangingParametersForcedInLayerWallAndSide(soilProperty.SoilName, wall.Id, isDriveSide);
                    if (changingParameters == null)
                    {
                        changingParameters = new ChangingParameters();
                        lastForcedStepData.SetLastForcedChangingParameters(soilProperty.SoilName, wall.Id, isDriveSide, changingParameters);
                    }
                    if (isDriveSide)
                    {
                        // As in every numeric method, the record field is set before the element
                        // is appended, so both show the same value when this method returns.
                        changingParameters.UphillStiffnessMultiplier = value;
                    }
                    else
                    {
                        changingParameters.DownhillStiffnessMultiplier = value;
                    }
                    elements.Add(new StepChangeElement(soilProperty.SoilName, parameterName, value, wallName));
                }
            }
        }

        /// <summary>
        /// Sets clay behaviour for one soil property set and side. Unlike the numeric methods, the
        /// value stored and sent is a one-letter string, not a double.
        /// </summary>
        private static void ModifyClayBehaviour(SoilLayer originalSoilLayer, Soil modifiedSoil, Wall wall, bool isDriveSide, SoilProperties soilProperty, StepDependentDataContainer lastAssignedStepData, StepDependentDataContainer lastForcedStepData, List<StepChangeElement> elements)
        {
            // UNDEFINED means the step leaves clay behaviour alone, so there is no record update and no
            // command. Unlike the numeric parameters, this check is on an enum value rather than a
            // nullable.
            if (modifiedSoil.ClayBehaviour != SoilClayBehaviourEnum.UNDEFINED)
            {
                string wallName = ParatieAnalysis.Utils.ElementNameTranslator.TranslateElement(wall, wall.Name);
                // U_BEHAVI or D_BEHAVI is chosen by side, in the same way as in the numeric
                // methods.
                string parameterName = isDriveSide ? StepChangeElement.GetParameterString(ChangeVarNames.U_BEHAVI) : StepChangeElement.GetParameterString(ChangeVarNames.D_BEHAVI);
                // Only drained behaviour maps to "D". Every other value except UNDEFINED maps to "U".
                // These one-letter codes go both into the forced record and into the change
                // command.
                string behaviour = modifiedSoil.ClayBehaviour == SoilClayBehaviourEnum.DRAINED ? "D" : "U";
                // The record handling is the same fetch-or-create as elsewhere, so behaviour sits
                // in the same record as any numeric values forced for this set, wall and side.
                ChangingParameters changingParameters = lastForcedStepData.GetChangingParametersForcedInLayerWallAndSide(soilProperty.SoilName, wall.Id, isDriveSide);
                if (changingParameters == null)
                {
                    changingParameters = new ChangingParameters();
                    lastForcedStepData.SetLastForcedChangingParameters(soilProperty.SoilName, wall.Id, isDriveSide, changingParameters);
                }
                if (isDriveSide)
                {
                    changingParameters.UphillClayBehavior = behaviour;
                }
                else
                {
                    changingParameters.DownhillClayBehavior = behaviour;
                }
                // A drained setting on the non-drive side adds an element with D_BEHAVI and D. Any
                // other defined value on that side carries U instead.
                elements.Add(new StepChangeElement(soilProperty.SoilName, parameterName, behaviour, wallName));
            }
        }

        /// <summary>
        /// Handles ResistanceClayFiCV through U_PHICV or D_PHICV, stored in the
        /// ClayFrictionAngleAtCriticalState fields. This method and the next five cover clay
        /// resistance values and keep the same order: check the value, update the record, then
        /// emit.
        /// </summary>
        private static void ModifyResistanceClayFiCV(SoilLayer originalSoilLayer, Soil modifiedSoil, Wall wall, bool isDriveSide, SoilProperties soilProperty, StepDependentDataContainer lastAssignedStepData, StepDependentDataContainer lastForcedStepData, List<StepChangeElement> elements)
        {
            if (modifiedSoil.ResistanceClayFiCV != null)
            {
                if (modifiedSoil.ResistanceClayFiCV.Value.HasValue)
                {
                    string wallName = ParatieAnalysis.Utils.ElementNameTranslator.TranslateElement(wall, wall.Name);
                    string parameterName = isDriveSide ? StepChangeElement.GetParameterString(ChangeVarNames.U_PHICV) : StepChangeElement.GetParameterString(ChangeVarNames.D_PHICV);
                    // Without the two checks above, this unwrap would throw on a missing object or
                    // an empty value.
                    double value = modifiedSoil.ResistanceClayFiCV.Value.Value;
                    ChangingParameters changingParameters = lastForcedStepData.GetChangingParametersForcedInLayerWallAndSide(soilProperty.SoilName, wall.Id, isDriveSide);
                    if (changingParameters == null)
                    {
                        changingParameters = new ChangingParameters();
                        lastForcedStepData.SetLastForcedChangingParameters(soilProperty.SoilName, wall.Id, isDriveSide, changingParameters);
                    }
                    if (isDriveSide)
                    {
                        changingParameters.UphillClayFrictionAngleAtCriticalState = value;
                    }
                    else
                    {
                        changingParameters.DownhillClayFrictionAngleAtCriticalState = value;
                    }
                    elements.Add(new StepChangeElement(soilProperty.SoilName, parameterName, value, wallName));
                }
            }
        }

        /// <summary>
        /// Handles ResistanceClayThrustKacv through U_KACV or D_KACV, stored in the
        /// ClayActiveThrustCoefficientAtCriticalState fields.
        /// </summary>
        private static void ModifyResistanceClayThrustKacv(SoilLayer originalSoilLayer, Soil modifiedSoil, Wall wall, bool isDriveSide, SoilProperties soilProperty, StepDependentDataContainer lastAssignedStepData, StepDependentDataContainer lastForcedStepData, List<StepChangeElement> elements)
        {
            if (modifiedSoil.ResistanceClayThrustKacv != null)
            {
                if (modifiedSoil.ResistanceClayThrustKacv.Value.HasValue)
                {
                    string wallName = ParatieAnalysis.Utils.ElementNameTranslator.TranslateElement(wall, wall.Name);
                    string parameterName = isDriveSide ? StepChangeElement.GetParameterString(ChangeVarNames.U_KACV) : StepChangeElement.GetParameterString(ChangeVarNames.D_KACV);
                    double value = modifiedSoil.ResistanceClayThrustKacv.Value.Value;
                    ChangingParameters changingParameters = lastForcedStepData.GetChangingParametersForcedInLayerWallAndSide(soilProperty.SoilName, wall.Id, isDriveSide);
                    if (changingParameters == null)
                    {
                        changingParameters = new ChangingParameters();
                        lastForcedStepData.SetLastForcedChangingParameters(soilProperty.SoilName, wall.Id, isDriveSide, changingParameters);
                    }
                    if (isDriveSide)
                    {
                        // Writing the Uphill field here, and never the Downhill one, keeps a
                        // drive-side change from touching the other side's record, which lives
                        // under a different key anyway.
                        changingParameters.UphillClayActiveThrustCoefficientAtCriticalState = value;
                    }
                    else
                    {
                        changingParameters.DownhillClayActiveThrustCoefficientAtCriticalState = value;
                    }
                    elements.Add(new StepChangeElement(soilProperty.SoilName, parameterName, value, wallName));
                }
            }
        }

        /// <summary>
        /// Handles ResistanceClayThrustKpcv through U_KPCV or D_KPCV, stored in the
        /// ClayPassiveThrustCoefficientAtCriticalState fields.
        /// </summary>
        private static void ModifyResistanceClayThrustKpcv(SoilLayer originalSoilLayer, Soil modifiedSoil, Wall wall, bool isDriveSide, SoilProperties soilProperty, StepDependentDataContainer lastAssignedStepData, StepDependentDataContainer lastForcedStepData, List<StepChangeElement> elements)
        {
            if (modifiedSoil.ResistanceClayThrustKpcv != null)
            {
                if (modifiedSoil.ResistanceClayThrustKpcv.Value.HasValue)
                {
                    string wallName = ParatieAnalysis.Utils.ElementNameTranslator.TranslateElement(wall, wall.Name);
                    string parameterName = isDriveSide ? StepChangeElement.GetParameterString(ChangeVarNames.U_KPCV) : StepChangeElement.GetParameterString(ChangeVarNames.D_KPCV);
                    // Reading Value.Value would throw InvalidOperationException without the
                    // HasValue check above.
                    double value = modifiedSoil.ResistanceClayThrustKpcv.Value.Value;
                    ChangingParameters changingParameters = lastForcedStepData.GetChangingParametersForcedInLayerWallAndSide(soilProperty.SoilName, wall.Id, isDriveSide);
                    if (changingParameters == null)
                    {
                        changingParameters = new ChangingParameters();
                        lastForcedStepData.SetLastForcedChangingParameters(soilProperty.SoilName, wall.Id, isDriveSide, changingParameters);
                    }
                    if (isDriveSide)
                    {
                        changingParameters.UphillClayPassiveThrustCoefficientAtCriticalState = value;
                    }
                    else
                    {
                        changingParameters.DownhillClayPassiveThrustCoefficientAtCriticalState = value;
                    }
                    elements.Add(new StepChangeElement(soilProperty.SoilName, parameterName, value, wallName));
                }
            }
        }

        /// <summary>
        /// Handles ResistanceClayFiP through U_PHIPEA or D_PHIPEA, stored in the ClayPeakAngle
        /// fields.
        /// </summary>
        private static void ModifyResistanceClayFiP(SoilLayer originalSoilLayer, Soil modifiedSoil, Wall wall, bool isDriveSide, SoilProperties soilProperty, StepDependentDataContainer lastAssignedStepData, StepDependentDataContainer lastForcedStepData, List<StepChangeElement> elements)
        {
            if (modifiedSoil.ResistanceClayFiP != null)
            {
                if (modifiedSoil.ResistanceClayFiP.Value.HasValue)
                {
                    string wallName = ParatieAnalysis.Utils.ElementNameTranslator.TranslateElement(wall, wall.Name);
                    string parameterName = isDriveSide ? StepChangeElement.GetParameterString(ChangeVarNames.U_PHIPEA) : StepChangeElement.GetParameterString(ChangeVarNames.D_PHIPEA);
                    double value = modifiedSoil.ResistanceClayFiP.Value.Value;
                    ChangingParameters changingParameters = lastForcedStepData.GetChangingParametersForcedInLayerWallAndSide(soilProperty.SoilName, wall.Id, isDriveSide);
                    if (changingParameters == null)
                    {
                        changingParameters = new ChangingParameters();
                        lastForcedStepData.SetLastForcedChangingParameters(soilProperty.SoilName, wall.Id, isDriveSide, changingParameters);
                    }
                    if (isDriveSide)
                    {
                        changingParameters.UphillClayPeakAngle = value;
                    }
                    else
                    {
                        changingParameters.DownhillClayPeakAngle = value;
                    }
                    // One element per call. Calling this twice with the same arguments adds two
                    // identical elements, and the record still holds a single value.
                    elements.Add(new StepChangeElement(soilProperty.SoilName, parameterName, value, wallName));
                }
            }
        }

        /// <summary>
        /// Handles ResistanceClayThrustKap through U_KAPEAK or D_KAPEAK, stored in the
        /// ClayActiveThrustCoefficientAtPeakAngle fields.
        /// </summary>
        private static void ModifyResistanceClayThrustKap(SoilLayer originalSoilLayer, Soil modifiedSoil, Wall wall, bool isDriveSide, SoilProperties soilProperty, StepDependentDataContainer lastAssignedStepData, StepDependentDataContainer lastForcedStepData, List<StepChangeElement> elements)
        {
            if (modifiedSoil.ResistanceClayThrustKap != null)
            {
                if (modifiedSoil.ResistanceClayThrustKap.Value.HasValue)
                {
                    string wallName = ParatieAnalysis.Utils.ElementNameTranslator.TranslateElement(wall, wall.Name);
                    string parameterName = isDriveSide ? StepChangeElement.GetParameterString(ChangeVarNames.U_KAPEAK) : StepChangeElement.GetParameterString(ChangeVarNames.D_KAPEAK);
                    double value = modifiedSoil.ResistanceClayThrustKap.Value.Value;
                    // A record created here starts empty apart from this value. Fields for other
                    // parameters stay at their defaults until their own methods run for the same
                    // key.
                    ChangingParameters changingParameters = lastForcedStepData.GetChangingParametersForcedInLayerWallAndSide(soilProperty.SoilName, wall.Id, isDriveSide);
                    if (changingParameters == null)
                    {
                        changingParameters = new ChangingParameters();
                        lastForcedStepData.SetLastForcedChangingParameters(soilProperty.SoilName, wall.Id, isDriveSide, changingParameters);
                    }
                    if (isDriveSide)
                    {
                        changingParameters.UphillClayActiveThrustCoefficientAtPeakAngle = value;
                    }
                    else
                    {
                        changingParameters.DownhillClayActiveThrustCoefficientAtPeakAngle = value;
                    }
                    elements.Add(new StepChangeElement(soilProperty.SoilName, parameterName, value, wallName));
                }
            }
        }

        /// <summary>
        /// Handles ResistanceClayThrustKpp through U_KPPEAK or D_KPPEAK, stored in the
        /// ClayPassiveThrustCoefficientAtPeakAngle fields.
        /// </summary>
        private static void ModifyResistanceClayThrustKpp(SoilLayer originalSoilLayer, Soil modifiedSoil, Wall wall, bool isDriveSide, SoilProperties soilProperty, StepDependentDataContainer lastAssignedStepData, StepDependentDataContainer lastForcedStepData, List<StepChangeElement> elements)
        {
            if (modifiedSoil.ResistanceClayThrustKpp != null)
            {
                if (modifiedSoil.ResistanceClayThrustKpp.Value.HasValue)
                {
                    string wallName = ParatieAnalysis.Utils.ElementNameTranslator.TranslateElement(wall, wall.Name);
                    string parameterName = isDriveSide ? StepChangeElement.GetParameterString(ChangeVarNames.U_KPPEAK) : StepChangeElement.GetParameterString(ChangeVarNames.D_KPPEAK);
                    double value = modifiedSoil.ResistanceClayThrustKpp.Value.Value;
                    ChangingParameters changingParameters = lastForcedStepData.GetChangingParametersForcedInLayerWallAndSide(soilProperty.SoilName, wall.Id, isDriveSide);
                    if (changingParameters == null)
                    {
                        changingParameters = new ChangingParameters();
                        lastForcedStepData.SetLastForcedChangingParameters(soilProperty.SoilName, wall.Id, isDriveSide, changingParameters);
                    }
                    if (isDriveSide)
                    {
                        changingParameters.UphillClayPassiveThrustCoefficientAtPeakAngle = value;
                    }
                    else
                    {
                        changingParameters.DownhillClayPassiveThrustCoefficientAtPeakAngle = value;
                    }
                    // As in the other methods, the element carries the soil property name, the
                    // side's parameter string, the value and the translated wall name, in that
                    // order.
                    elements.Add(new StepChangeElement(soilProperty.SoilName, parameterName, value, wallName));
                }
            }
        }
    }
}
