/*
 * Turns a design section's ordered stages into a list of analysis step blocks, one per stage. It
 * can then add seismic increments that repeat one stage while stepping a horizontal seismic
 * coefficient from a minimum to a maximum. BuildStepBlocks drives the loop and hands each stage to
 * BuildStepBlock, which reads the class-level LeftWall and khCurrent values. BuildStepBlocks must
 * set those two before each call and resets them afterwards. Two containers of last assigned and
 * last forced step data are shared by every call, so stages must be built in list order. The
 * helpers answer stage-order questions for a single model object or stage.
 */
using ParatieAnalysis.Input;
using ParatiePlusModel.Model;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using SolreNix;
using WallElement = ParatiePlusModel.Model.ModelObject.WallElement;

namespace ParatieAnalysis.Utils
{
   public partial class StepElementBuilder
   {
      #region Step building

      /// <summary>
      /// Generates a list (order list) of input project steps.
      /// </summary>
      /// <param name="project">a given project</param>
      /// <param name="designSection">the design section in the project used for the project step</param>
      /// <param name="designAssumption">the design assumption in the project used for the project step</param>
      /// <param name="validSoilPropertiesList">list of all soil properties</param>
      /// <returns>step blocks list</returns>
      public static List<StepBlock> BuildStepBlocks(Project project, DesignSection designSection, DesignAssumption designAssumption, List<SoilProperties> validSoilPropertiesList, SeepagePressures seepagePressures = null, bool? leftWall = null,
      PhysicalPure khMin = null, PhysicalPure khMax = null, PhysicalPure khStep = null, int? milestoneStep = null)
      {
         // Created once and passed to every BuildStepBlock call, so values from earlier stages
         // carry into later ones. Building stages out of order, or with fresh containers, would
         // change what each step inherits.
         StepDependentDataContainer lastAssignedStepData = new StepDependentDataContainer();

         StepDependentDataContainer lastForcedStepData = new StepDependentDataContainer();

         List<Stage> stageModelObjectList = designSection.StageList;
         // Index of the last stage to build, inclusive. When milestoneStep is set, later stages
         // are not built; for example, milestoneStep 2 builds stages 0, 1 and 2.
         int stageCount = stageModelObjectList.Count - 1;
         if (milestoneStep != null)
         {
            stageCount = milestoneStep.Value;
         }
         var seismicOptions = designSection.SeismicOptions;
         var stepBlocksList = new List<StepBlock>();
         StepBlock stepBlock = null;
         int? stepNumber = 0;
         // Resets the shared seismic state so a previous call cannot leak a coefficient or wall
         // side into this one.
         khCurrent = null;
         LeftWall = null;
         for (var i = 0; i <= stageCount; i++)
         {
            LogService.Instance.Log(LogType.SYSTEM,"Current step is " + stageModelObjectList[i].Name);
            stepNumber++;

            // Seismic stages from the design section's options are used only when no milestone
            // index is given. Each stage then gets a step number, and matching stages set LeftWall
            // and khCurrent for their block.
            if (milestoneStep == null && seismicOptions.MilestoneStageId != null)
            {
               // The milestone stage sets LeftWall but leaves khCurrent as the previous stage left
               // it.
               if (seismicOptions.MilestoneStageId == stageModelObjectList[i].Id)
               {
                  LeftWall = true;
               }
               else if (seismicOptions.LeftEarthquakeStageId != null && seismicOptions.LeftEarthquakeStageId == stageModelObjectList[i].Id)
               {
                  LeftWall = true;
                  // A missing or zero all-walls coefficient falls back to the coefficient for this
                  // side; otherwise the all-walls value wins. For example, KhAllWalls 0 and
                  // KhLeftWall 0.1 gives 0.1.
                  khCurrent = (seismicOptions.KhAllWalls.Value ?? 0) == 0 ? seismicOptions.KhLeftWall : seismicOptions.KhAllWalls;
               }
               else if (seismicOptions.RightEarthquakeStageId != null && seismicOptions.RightEarthquakeStageId == stageModelObjectList[i].Id)
               {
                  LeftWall = false;
                  khCurrent = (seismicOptions.KhAllWalls.Value ?? 0) == 0 ? seismicOptions.KhRightWall : seismicOptions.KhAllWalls;
               }
               else
               {
                  // Any other stage clears both values, so it is built as a plain stage under its
                  // own name.
                  LeftWall = null;
                  khCurrent = null;
               }

               stepBlock = BuildStepBlock(project, designAssumption, stageModelObjectList[i], validSoilPropertiesList, lastAssignedStepData, lastForcedStepData, seepagePressures, stepNumber);
            }
            else if (khMin != null && i == stageCount)
            {
               // Reached only when the first branch is off, so khCurrent is still null here. The
               // last stage is built as a normal block carrying the caller's wall side and a step
               // number.
               LeftWall = leftWall;
               stepBlock = BuildStepBlock(project, designAssumption, stageModelObjectList[i], validSoilPropertiesList, lastAssignedStepData, lastForcedStepData, seepagePressures, stepNumber);
            }
            else
            {
               // No step number is passed, so the block gets a null number and can never count as
               // a seismic increment.
               stepBlock = BuildStepBlock(project, designAssumption, stageModelObjectList[i], validSoilPropertiesList, lastAssignedStepData, lastForcedStepData, seepagePressures);
            }

            if (stepBlock != null)
            {
               stepBlocksList.Add(stepBlock);
            }
         }

         // The increment loop runs only when both a minimum coefficient and a milestone index are
         // given. Each pass rebuilds the stage at stageCount with the next coefficient.
         if (khMin != null && milestoneStep != null)
         {
            khCurrent = new PhysicalPure((double?)khMin);
            // The do-while emits at least one block even when khMin exceeds khMax.
            do
            {
               stepNumber++;
               stepBlock = BuildStepBlock(project, designAssumption, stageModelObjectList[stageCount], validSoilPropertiesList, lastAssignedStepData, lastForcedStepData, seepagePressures, stepNumber);
               if (stepBlock != null)
               {
                  stepBlocksList.Add(stepBlock);
               }

               // When the next value lands within a tenth of a step of khMax, it snaps to khMax
               // exactly so rounding drift does not skip the final value. For example, khMin 0.1,
               // khStep 0.05 and khMax 0.2 give blocks at 0.1, 0.15 and 0.2; the next value, 0.25,
               // ends the loop.
               if (Math.Abs(khCurrent + khStep - khMax) < khStep / 10)
               {
                  khCurrent = khMax;
               }
               else
               {
                  khCurrent = new PhysicalPure(khCurrent + khStep);
               }
            }
            while (khCurrent <= khMax);
            // Cleared so later BuildStepBlock calls outside this loop see no seismic coefficient.
            khCurrent = null;
         }

         return stepBlocksList;
      }

      /// <summary>
      /// Builds the step block of a single stage.
      /// </summary>
      private static StepBlock BuildStepBlock(Project project, DesignAssumption designAssumption, Stage stage, List<SoilProperties> validSoilPropertiesList, StepDependentDataContainer lastAssignedStepData, StepDependentDataContainer lastForcedStepData, SeepagePressures seepagePressures = null, int? stepNumber = null)
      {
         string stepName;
         // Seismic blocks are named from side and coefficient; for example, LeftWall false and
         // khCurrent 0.15 give " RightWall_0.15" with a leading space. Other blocks use the
         // translated stage name.
         if (LeftWall.HasValue && khCurrent != null)
         {
            stepName = " " + (LeftWall.Value ? "LeftWall" : "RightWall");
            stepName = stepName + "_" + khCurrent.Value.Value.ToString("0.00");
            LogService.Instance.Log(LogType.SYSTEM, "Current step is " + stepName);
         }
         else
         {
            stepName = ElementNameTranslator.TranslateElement(stage, stage.Name);
         }

         var stepBlock = new StepBlock(stepName, stepNumber);
         var designSection = stage.Parent;
         var addElement = new StepAddElement();
         var removeElement = new StepRemoveElement();
         // A seismic increment needs both a step number and a coefficient. Such blocks carry only
         // the wall subsets and skip soil property changes, loads, cuts and subincrements.
         bool isSeismicIncrement = stepNumber != null && khCurrent != null;

         // Stage-dependent soil data is emitted first, so these elements come before the wall add
         // and remove elements in StageElements. Each call also updates the shared last assigned
         // and last forced containers.
         if (!isSeismicIncrement)
         {
            CreateChangeElementsFromStageDependentData(project, stage, designAssumption, validSoilPropertiesList, lastAssignedStepData, lastForcedStepData, stepBlock.StageElements);
            CreateThrustCoefficientAndFrictionAngleForStep(project, stage, designAssumption, lastAssignedStepData, lastForcedStepData, validSoilPropertiesList, stepBlock.StageElements);
            CreateEffectiveCohesionForStep(stage, designAssumption, lastAssignedStepData, lastForcedStepData, validSoilPropertiesList, stepBlock.StageElements);
            CreateUndrainedShearStrengthForStep(stage, designAssumption, lastAssignedStepData, lastForcedStepData, validSoilPropertiesList, stepBlock.StageElements);
         }

         // Both walls write into one add element and one remove element, so a step holds at most
         // one of each, covering both walls.
         if (designSection.WallLeft != null && designSection.WallLeft.IsEnabled)
         {
            BuildStepBlockWallSubset(stepBlock, project, designSection.WallLeft, stage, designAssumption, addElement, removeElement, validSoilPropertiesList, seepagePressures);
         }

         if (designSection.WallRight != null && designSection.WallRight.IsEnabled)
         {
            BuildStepBlockWallSubset(stepBlock, project, designSection.WallRight, stage, designAssumption, addElement, removeElement, validSoilPropertiesList, seepagePressures);
         }

         // Empty add or remove elements are left out of the step.
         if (addElement.ElementNames.Count > 0)
         {
            stepBlock.StageElements.Add(addElement);
         }

         if (removeElement.ElementNames.Count > 0)
         {
            stepBlock.StageElements.Add(removeElement);
         }

         if (!isSeismicIncrement)
         {
            // One-based position of the stage in its design section, passed to the load builders.
            int stageNumber = designSection.StageList.IndexOf(stage) + 1;

            foreach (var wallSurcharge in designSection.WallSurchargeList)
            {
               var distributedLoadElement = ElementBuilder.BuildDistributedLoadElementInCurrentStep(stageNumber, designSection, designAssumption, wallSurcharge, stage);
               if (distributedLoadElement != null)
               {
                  stepBlock.StageElements.Add(distributedLoadElement);
               }
            }

            foreach (var wallLineLoad in designSection.WallLineLoadList)
            {
               // Each line load component becomes its own load element, numbered 2 for Px, 3 for
               // Pz and 4 for M. Null or zero components are skipped, and Pz is used only when
               // ZDofActive is set.
               if (wallLineLoad.Px != null && wallLineLoad.Px.Value.HasValue && wallLineLoad.Px.Value.Value != 0)
               {
                  var loadElement = ElementBuilder.BuildLoadElementInCurrentStep(stageNumber, designSection, designAssumption, wallLineLoad, stage, 2);
                  if (loadElement != null)
                  {
                     stepBlock.StageElements.Add(loadElement);
                  }
               }

               if (designSection.AnalysisProperty.ZDofActive && wallLineLoad.Pz != null && wallLineLoad.Pz.Value.HasValue && wallLineLoad.Pz.Value.Value != 0)
               {
                  var loadElement = ElementBuilder.BuildLoadElementInCurrentStep(stageNumber, designSection, designAssumption, wallLineLoad, stage, 3);
                  if (loadElement != null)
                  {
                     stepBlock.StageElements.Add(loadElement);
                  }
               }

               if (wallLineLoad.M != null && wallLineLoad.M.Value.HasValue && wallLineLoad.M.Value.Value != 0)
               {
                  var loadElement = ElementBuilder.BuildLoadElementInCurrentStep(stageNumber, designSection, designAssumption, wallLineLoad, stage, 4);
                  if (loadElement != null)
                  {
                     stepBlock.StageElements.Add(loadElement);
                  }
               }
            }

            foreach (var prestressElement in ElementBuilder.BuildNewPrestressOnTiebacksInCurrentStep(stage, designSection, designAssumption))
            {
               stepBlock.StageElements.Add(prestressElement);
            }

            foreach (var liveLoadElement in ElementBuilder.BuildLiveLoadsOnSlabsInCurrentStep(stage, designSection, designAssumption))
            {
               stepBlock.StageElements.Add(liveLoadElement);
            }

            foreach (var inelasticStrainElement in ElementBuilder.BuildInelasticStrainOnStrutsInCurrentStep(stage, designSection, designAssumption))
            {
               stepBlock.StageElements.Add(inelasticStrainElement);
            }

            foreach (var weakMaterialElement in ElementBuilder.BuildWeakElementsInCurrentStep(stage, designSection, designAssumption))
            {
               stepBlock.StageElements.Add(weakMaterialElement);
            }

            foreach (var stiffnessFactorElement in ElementBuilder.BuildStiffnessFactorForWallElements(stage))
            {
               stepBlock.StageElements.Add(stiffnessFactorElement);
            }

            var cutElement = ElementBuilder.BuildCutElementInCurrentStep(stage, designSection);
            if (cutElement != null)
            {
               stepBlock.StageElements.Add(cutElement);
            }

            // A subincrement element is added only for more than one subincrement; zero or one
            // adds nothing.
            if (stage.Subincrements > 1)
            {
               stepBlock.StageElements.Add(new StepSubincElement(stage.Subincrements));
            }
         }

         return stepBlock;
      }

      #endregion //Step building

      #region Helpers

      /// <summary>
      /// Tells whether a model object was active in the stage just before the given one, reading
      /// the Active flag from the design section's per-type stage dictionary. Returns false for the
      /// first stage and for object types not handled here.
      /// </summary>
      public static bool WasActiveInPreviousStage(BaseModelObject modelObject, DesignSection designSection, Stage stage)
      {
         Stage previousStage = null;
         var retVal = false;
         // The scan stops at the stage with the matching Id, so previousStage is its predecessor.
         // If no Id matches, previousStage ends as the last stage in the list.
         foreach (var currentStage in designSection.StageList)
         {
            if (currentStage.Id == stage.Id)
            {
               break;
            }

            previousStage = currentStage;
         }

         // The first matching type decides which dictionary is read, with the object and the
         // previous stage used as keys.
         if (modelObject is WallElement && previousStage != null)
         {
             var wallElement = (modelObject as WallElement);
             retVal = designSection.StageWallElementDependentDataDictionary[wallElement][previousStage].Active;
         }
         else if (modelObject is CombinedWallElement && previousStage != null)
         {
             var combinedWallElement = (modelObject as CombinedWallElement);
             retVal = designSection.StageCombinedWallElementDependentDataDictionary[combinedWallElement][previousStage].Active;
         }
         else if (modelObject is TieBack && previousStage != null)
         {
             var tieback = (modelObject as TieBack);
             retVal = designSection.StageTieBackDependentDataDictionary[tieback][previousStage].Active;
         }
         else if (modelObject is Spring && previousStage != null)
         {
             var spring = (modelObject as Spring);
             retVal = designSection.StageSpringDependentDataDictionary[spring][previousStage].Active;
         }
         else if (modelObject is Slab && previousStage != null)
         {
             var slab = (modelObject as Slab);
             retVal = designSection.StageSlabDependentDataDictionary[slab][previousStage].Active;
         }
         else if (modelObject is Strut && previousStage != null)
         {
             var strut = (modelObject as Strut);
             retVal = designSection.StageStrutDependentDataDictionary[strut][previousStage].Active;
         }
         else if (modelObject is FixedSupport && previousStage != null)
         {
             var fixedSupport = (modelObject as FixedSupport);
             retVal = designSection.StageFixedSupportDependentDataDictionary[fixedSupport][previousStage].Active;
         }
         else if (modelObject is SlipRestraint && previousStage != null)
         {
             var slipRestraint = (modelObject as SlipRestraint);
             retVal = designSection.StageSlipRestraintDependentDataDictionary[slipRestraint][previousStage].Active;
         }
         else if (modelObject is Raker && previousStage != null)
         {
             var raker = (modelObject as Raker);
             retVal = designSection.StageRakerDependentDataDictionary[raker][previousStage].Active;
         }
         return retVal;
      }

      public static bool IsLastStage(Stage stage)
      {
         var designSection = stage.Parent;
         // Compares the stage's index in its parent's stage list with the last index; for example,
         // the fourth of four stages gives 3 == 3.
         return designSection.StageList.IndexOf(stage) == designSection.StageList.Count - 1;
      }
      #endregion //Helpers
   }
}
