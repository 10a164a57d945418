using System;
using System.Collections.Generic;
using log4net;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using ParatieAnalysis.Input;

namespace ParatieAnalysis.Utils
{
    public partial class StepElementBuilder
    {
        
		
		/// <summary>
		/// Shared mutable static state; every caller of this class sees the same values, so setting
		/// these affects all later builds.
		/// </summary>
		public static PhysicalPure khCurrent = null;
		public static bool? LeftWall = null;
		#region Apparent cohesion for undrained conditions
		
        private static void RedefineEffectiveCohesionDownhillForWallAndLayer(
            Stage stage,
            SoilProperties soilProperty,
            SoilLayer originalSoilLayer,
            Wall wall,
            DesignAssumption designAssumption,
            ref StepDependentDataContainer lastAssignedStepData,
            ref StepDependentDataContainer lastForcedStepData,
            List<IBaseStageElement> elements)
        {
            // The translated name labels every entry emitted below, so entries refer to the wall
            // by its translated name.
            string translatedWallName = ElementNameTranslator.TranslateElement(wall, wall.Name);

            // The side flag is always true here, so only the downhill entries for this layer and
            // wall are read, even though the method works on downhill values.
            ChangingParameters forcedParameters = lastForcedStepData.GetChangingParametersForcedInLayerWallAndSide(
                soilProperty.SoilName, wall.Id, true);
            ChangingParameters assignedParameters = lastAssignedStepData.GetChangingParametersAssignedInLayerWallAndSide(
                soilProperty.SoilName, wall.Id, true);
            // if the current data has been forced in a previus step no modification is required
            if (forcedParameters != null && forcedParameters.DownhillApparentCohesion != null)
            {
                Logger.Debug("DownhillApparentCohesion parameter already forced; no redefinition required");
                return;
            }

            double? oldDownhillApparentCohesion;
            Tuple<double, double> downhillApparentCoheasionAndAdhesion = SoilAnalyzer.GetUphillOrDowHillEffectiveCohesionAndAdhesionOnWallForStage(stage, wall, originalSoilLayer, designAssumption, true);
            // The calculated downhill values are compared with those that were last assigned (considering also the forced ones as if they had been simply assigned with
            // an higher priority)
            oldDownhillApparentCohesion = null;
            double? oldDownhillAdhesion = null;
            if (assignedParameters != null && assignedParameters.DownhillApparentCohesion != null)
            {
                oldDownhillApparentCohesion = assignedParameters.DownhillApparentCohesion;
            }
            if (assignedParameters != null && assignedParameters.DownhillAdhesion != null)
            {
                oldDownhillAdhesion = assignedParameters.DownhillAdhesion;
            }
            // Both sides are nullable doubles, so the first time this layer and wall are seen the
            // old values are null, the comparison is false, and both entries are emitted. Cohesion
            // and adhesion are always emitted as a pair even if only one of them changed.
            if (!(downhillApparentCoheasionAndAdhesion.Item1 == oldDownhillApparentCohesion &&
                    downhillApparentCoheasionAndAdhesion.Item2 == oldDownhillAdhesion))
            {
                // changine variable for downhillApparentCohesion
                elements.Add(new StepChangeElement(soilProperty.SoilName, StepChangeElement.GetParameterString(
                    ChangeVarNames.D_COHE)
                    , downhillApparentCoheasionAndAdhesion.Item1, translatedWallName));
             
                // changine variable for Downhill Adhesion
                elements.Add(new StepChangeElement(soilProperty.SoilName, StepChangeElement.GetParameterString
                    (ChangeVarNames.D_ADHESION)
                    , downhillApparentCoheasionAndAdhesion.Item2, translatedWallName));

                if (assignedParameters == null)
                {
                    assignedParameters = new ChangingParameters();
                }
                assignedParameters.DownhillApparentCohesion = downhillApparentCoheasionAndAdhesion.Item1;
                assignedParameters.DownhillAdhesion = downhillApparentCoheasionAndAdhesion.Item2;

                // Writing back the updated parameters is what lets the next stage's comparison
                // skip unchanged values; without it, every stage would re-emit both entries.
                lastAssignedStepData.SetLastAssignedChangingParameters(soilProperty.SoilName, wall.Id,
                    true, assignedParameters);
            }
        }

		#endregion
		#region Cu Lateran Nazionale (eurocodici)

		/// <summary>
		/// Redefines for cu on one side
		/// </summary>
		/// <param name="stage"></param>
		/// <param name="soilPropertiesListForSoilLayer"></param>
		/// <param name="originalSoilLayer"></param>
		/// <param name="wall"></param>
		/// <param name="designAssumption"></param>
		/// <param name="isDriveSide"></param>
		/// <param name="lastAssignedStepData"></param>
		/// <param name="lastForcedStepData"></param>
		/// <param name="elements"></param>
        private static void RedefineUndrainedShearStrengthForWallAndLayer(
            Stage stage,
            List<SoilProperties> soilPropertiesListForSoilLayer,
            SoilLayer originalSoilLayer,
            Wall wall,
            DesignAssumption designAssumption,
            bool isDriveSide,
			ref StepDependentDataContainer lastAssignedStepData,
            ref StepDependentDataContainer lastForcedStepData,
            List<IBaseStageElement> elements)
        {
            string translatedWallName = ElementNameTranslator.TranslateElement(wall, wall.Name);
            // Not used below in this method.
            var analysisProperty = stage.Parent.AnalysisProperty;

            // Each soil property of the layer is handled separately, but the clay test uses the
            // original layer, so either every property is processed or none is.
            foreach (var soilProperties in soilPropertiesListForSoilLayer)
            {
                // These lookups are not used below; each side-specific method repeats its own
                // lookup for the same layer, wall and side.
                ChangingParameters forcedParameters = lastForcedStepData.GetChangingParametersForcedInLayerWallAndSide(
                    soilProperties.SoilName, wall.Id, isDriveSide);
                ChangingParameters assignedParameters = lastAssignedStepData.GetChangingParametersAssignedInLayerWallAndSide(
                    soilProperties.SoilName, wall.Id, isDriveSide);

                // Undrained shear strength is redefined only for clay layers; any other behaviour
                // produces no entries.
                if (originalSoilLayer.Soil.Behaviour == SoilBehaviourEnum.CLAY)
                {
                    // The drive side maps to the uphill parameters and the other side to the
                    // downhill ones.
                    if (isDriveSide)
                    {
                        RedefineUndrainedShearStrengthUphillForWallAndLayer(stage, soilProperties,
                            originalSoilLayer, wall, designAssumption,
                            ref lastAssignedStepData, ref lastForcedStepData, elements);
                    }
                    else
                    {
                    RedefineUndrainedShearStrengthDownhillForWallAndLayer(stage, soilProperties,
                            originalSoilLayer, wall, designAssumption,
                            ref lastAssignedStepData, ref lastForcedStepData, elements);
                    }
                }
            }
        }

		/// <summary>
        /// Redefines the undrained shear strength for uphill (drive side)
        /// </summary>
        /// <param name="stage"></param>
        /// <param name="soilProperty"></param>
        /// <param name="originalSoilLayer"></param>
        /// <param name="wall"></param>
        /// <param name="designAssumption"></param>
        /// <param name="lastAssignedStepData"></param>
        /// <param name="lastForcedStepData"></param>
        /// <param name="elements"></param>
        private static void RedefineUndrainedShearStrengthUphillForWallAndLayer(
            Stage stage,
            SoilProperties soilProperty,
            SoilLayer originalSoilLayer,
            Wall wall,
            DesignAssumption designAssumption,
            ref StepDependentDataContainer lastAssignedStepData,
            ref StepDependentDataContainer lastForcedStepData,
            List<IBaseStageElement> elements)
        {
            string translatedWallName = ElementNameTranslator.TranslateElement(wall, wall.Name);

            ChangingParameters forcedParameters = lastForcedStepData.GetChangingParametersForcedInLayerWallAndSide(
                soilProperty.SoilName, wall.Id, true);
            ChangingParameters assignedParameters = lastAssignedStepData.GetChangingParametersAssignedInLayerWallAndSide(
                soilProperty.SoilName, wall.Id, true);
            // if the current data has been forced in a previus step no modification is required
            if (forcedParameters != null && (forcedParameters.UphillClayUndrainedShearStrength != null ||
                forcedParameters.UphillClayUndrainedShearStrengthGradient != null))
            {
                Logger.Debug("UphillClayUndrainedShearStrenght parameter already forced; no redefinition required");
                return;
            }

            // storing the old values (if the were previously assigned)
            VarUndrainedShearStrength lastAssignedVarSu = new VarUndrainedShearStrength();
            if (assignedParameters != null && assignedParameters.UphillClayUndrainedShearStrength != null)
            {
                // Top value and gradient are restored together, keyed only on the top value being
                // present; the gradient is wrapped as given, even when it is null.
                lastAssignedVarSu.TopValue = new PhysicalPressure(assignedParameters.UphillClayUndrainedShearStrength);
                lastAssignedVarSu.DepthGradient = new PhysicalUnitWeight(assignedParameters.UphillClayUndrainedShearStrengthGradient);
            }

            VarUndrainedShearStrength varSu = SoilAnalyzer.GetUphillUndrainedVarShearStrengthOnWallForStage(stage, wall, originalSoilLayer, designAssumption);
            // the calculated drive side values are compared with those that were last assigned (considering also the forced ones as if they had been simply assigned 
            // with an higher priority)
            if (varSu.TopValue != lastAssignedVarSu.TopValue || varSu.DepthGradient != lastAssignedVarSu.DepthGradient)
            {
                // changine variable for undrained shear strength for the top layer
                elements.Add(new StepChangeElement(soilProperty.SoilName, StepChangeElement.GetParameterString(ChangeVarNames.U_SU)
                    , varSu.TopValue.Value.Value, translatedWallName));
                // changine variable for undrained shear strength depth gradient
                elements.Add(new StepChangeElement(soilProperty.SoilName, StepChangeElement.GetParameterString(ChangeVarNames.U_DSU)
                    , varSu.DepthGradient.Value.Value, translatedWallName));

                if (assignedParameters == null)
                {
                    assignedParameters = new ChangingParameters();
                }
                // The stored values are plain doubles taken from the computed quantities, so the
                // next stage compares against exactly what was emitted here.
                assignedParameters.UphillClayUndrainedShearStrength = varSu.TopValue.Value.Value;
                assignedParameters.UphillClayUndrainedShearStrengthGradient = varSu.DepthGradient.Value.Value;

                // The record is written back only when something was emitted, so an unchanged
                // stage leaves the last-assigned data untouched.
                lastAssignedStepData.SetLastAssignedChangingParameters(soilProperty.SoilName, wall.Id,
                    true, assignedParameters);
            }
        }

		/// <summary>
        /// Redefines the undrained shear strength for downhill (passive side)
        /// </summary>
        /// <param name="stage"></param>
        /// <param name="soilProperty"></param>
        /// <param name="originalSoilLayer"></param>
        /// <param name="wall"></param>
        /// <param name="designAssumption"></param>
        /// <param name="lastAssignedStepData"></param>
        /// <param name="lastForcedStepData"></param>
        /// <param name="elements"></param>
        private static void RedefineUndrainedShearStrengthDownhillForWallAndLayer(
            Stage stage,
            SoilProperties soilProperty,
            SoilLayer originalSoilLayer,
            Wall wall,
            DesignAssumption designAssumption,
            ref StepDependentDataContainer lastAssignedStepData,
            ref StepDependentDataContainer lastForcedStepData,
            List<IBaseStageElement> elements)
        {
            string translatedWallName = ElementNameTranslator.TranslateElement(wall, wall.Name);

            ChangingParameters forcedParameters = lastForcedStepData.GetChangingParametersForcedInLayerWallAndSide(
                soilProperty.SoilName, wall.Id, false);
            ChangingParameters assignedParameters = lastAssignedStepData.GetChangingParametersAssignedInLayerWallAndSide(
                soilProperty.SoilName, wall.Id, false);
            // if the current data has been forced in a previous step no modification is required
            if (forcedParameters != null && (forcedParameters.DownhillClayUndrainedShearStrength != null ||
                forcedParameters.DownhillClayUndrainedShearStrengthGradient != null))
            {
                Logger.Debug("DownhillClayUndrainedShearStrenght parameter already forced; no redefinition required");
                return;
            }

            // storing the old values (if the were previously assigned
            VarUndrainedShearStrength lastAssignedVarSu = new VarUndrainedShearStrength();
            // The downhill case follows the same rule: the gradient is restored only when a top
            // value was assigned, and both compare as unassigned otherwise.
            if (assignedParameters != null && assignedParameters.DownhillClayUndrainedShearStrength != null)
            {
                lastAssignedVarSu.TopValue = new PhysicalPressure(assignedParameters.DownhillClayUndrainedShearStrength);
                lastAssignedVarSu.DepthGradient = new PhysicalUnitWeight(
                    assignedParameters.DownhillClayUndrainedShearStrengthGradient);
            }

            VarUndrainedShearStrength varSu = SoilAnalyzer.GetDownhillUndrainedVarShearStrengthOnWallForStage(stage, wall, originalSoilLayer, designAssumption);
            // The calculated drive side values are compared with those that were last assigned (considering also the forced ones as if they had been simply assigned 
            // with an higher priority)
            if (varSu.TopValue != lastAssignedVarSu.TopValue || varSu.DepthGradient != lastAssignedVarSu.DepthGradient)
            {
                // changine variable for undrained shear strength for the top layer
                elements.Add(new StepChangeElement(soilProperty.SoilName,
                    StepChangeElement.GetParameterString(ChangeVarNames.D_SU),
                    varSu.TopValue.Value.Value, translatedWallName));
                // changine variable for undrained shear strength depth gradient
                elements.Add(new StepChangeElement(soilProperty.SoilName,
                    StepChangeElement.GetParameterString(ChangeVarNames.D_DSU),
                    varSu.DepthGradient.Value.Value, translatedWallName));

                if (assignedParameters == null)
                {
                    assignedParameters = new ChangingParameters();
                }
                assignedParameters.DownhillClayUndrainedShearStrength = varSu.TopValue.Value.Value;
                assignedParameters.DownhillClayUndrainedShearStrengthGradient = varSu.DepthGradient.Value.Value;

                // The side flag is false here, matching the downhill read above, so uphill and
                // downhill records for the same layer stay separate.
                lastAssignedStepData.SetLastAssignedChangingParameters(soilProperty.SoilName, wall.Id,
                    false, assignedParameters);
            }
        }

		/// <summary>
		/// Dice se gli stage dati hanno le condizioni sisimiche attive
		/// </summary>
		/// <param name="stage"></param>
		/// <param name="designAssumption"></param>
		/// <returns></returns>
		public static bool CanConsiderSeismic(Stage stage, DesignAssumption designAssumption)
		{
			DesignSection section = stage.Parent;
			// All three conditions must hold: the stage is the last one, the section's seismic
			// options apply to it, and the design assumption allows seismic loads. The first
			// condition that fails returns false.
			if (IsLastStage(stage)
				&& section.SeismicOptions.ApplySeismicLoads(stage)
				&& DesignAssumptionUtils.CanConsiderSeismicLoads(designAssumption)
				)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		#endregion
		#region Clay
		/// <summary>
		/// Returns false for an empty list. Only the behaviour of each property's layer soil is
		/// checked.
		/// </summary>
		private static bool HasClayLayer(List<SoilProperties> soilProperties)
        {
            foreach (SoilProperties soil in soilProperties)
            {
                if (soil.SoilLayer.Soil.Behaviour == SoilBehaviourEnum.CLAY)
                    return true;
            }
            return false;
        }
		#endregion


	}
}
