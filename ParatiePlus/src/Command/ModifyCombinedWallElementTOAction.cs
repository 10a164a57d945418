/*
 * Edits one combined wall element and its stage-dependent data as an action that can be undone.
 * The constructor records the element's current state and stage data as old transfer objects,
 * clones the given element as the new state, and keeps the current stage and the id of the owning
 * design section. Execute applies the new name, levels, section and slave-node flag, then applies
 * the stage data when it holds an entry for the element. If the old section could hold a
 * reinforcement cage and the new one is sheet piles or steel, execute also deletes every
 * longitudinal reinforcement. Undo restores the old values and adds those reinforcements back from
 * the old snapshot.
 */
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using System;

namespace ParatiePlus.Command
{
    public class ModifyCombinedWallElementTOAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ModifyCombinedWallElementTOAction));

        private CombinedWallElementTO newCombinedWallElementTO;
        private CombinedWallElementTO oldCombinedWallElementTO;
        private StageCombinedWallElementDependentDataTO newStageDependentData;
        private StageCombinedWallElementDependentDataTO oldStageDependentData;

        /// <summary>
        /// Stored as an id and looked up again by id in execute and undo.
        /// </summary>
        private int designSectionId;
        public ModifyCombinedWallElementTOAction(CombinedWallElementTO combinedWallElementTO, StageCombinedWallElementDependentDataTO stageDependentData)
        {
            StageId = ServiceLocator.ApplicationService.CurrentStage.Id;
            // This instance feeds the old stage data. The old element snapshot comes from a second
            // lookup by the same id two lines below.
            CombinedWallElement wallElement = ServiceLocator.CombinedWallElementService.GetCombinedWallElementById(combinedWallElementTO.Id);
            newCombinedWallElementTO = CombinedWallElementTO.Clone(combinedWallElementTO);
            oldCombinedWallElementTO = CombinedWallElementTO.CreateTO(ServiceLocator.CombinedWallElementService.GetCombinedWallElementById(combinedWallElementTO.Id));
            // Unlike the element, the new stage data is kept as the given reference, not cloned.
            newStageDependentData = stageDependentData;
            DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(combinedWallElementTO.Id);
            oldStageDependentData = StageCombinedWallElementDependentDataTO.CreateTO(wallElement);
            designSectionId = designSection.Id;
            Name = "ModifyCombinedWallElementTOAction";
        }

        public override string Name { get; set; }

        public override bool IsInvalidatingAnalysis() => true;
        /// <summary>
        /// Returns 0 when X, Z and ZMin are all unchanged. Otherwise it returns 2 for a LEFT wall
        /// and 3 for any other placement. Example: old Z 10 and new Z 12 on a LEFT wall gives 2;
        /// the same edit on another placement gives 3.
        /// </summary>
        public override int IsInvalidatingAnalysisStratigraphy() { 
            if(newCombinedWallElementTO.Z.Value.Value != oldCombinedWallElementTO.Z.Value.Value || newCombinedWallElementTO.ZMin.Value.Value != oldCombinedWallElementTO.ZMin.Value.Value || newCombinedWallElementTO.X.Value.Value != oldCombinedWallElementTO.X.Value.Value)
            {
                if (newCombinedWallElementTO.Wall.WallPlacement == ParatiePlusModel.Model.WallPlacementEnum.LEFT)
                {
                    return 2;
                }
                else
                {
                    return 3;
                }
            }
            return 0;
        }
        public override int IsInvalidatingFiltration() => 2;
        public override bool IsInvalidatingSlopeStabilityResults() => true;

        /// <summary>
        /// A change is reported when either the element or its stage data differs by content.
        /// </summary>
        public override bool HasDataChanged()
        {
            if (oldCombinedWallElementTO.EqualsByContent(newCombinedWallElementTO) && newStageDependentData.EqualsByContent(oldStageDependentData))
            {
                return false;
            }
            return true;
        }

        protected override void ExecuteCore()
        {

            var designSection = ServiceLocator.MainModelService.GetDesignSectionById(this.designSectionId);
            // Only these fields go to the service; other fields of the transfer object, such as
            // the reinforcement cage, are not applied by this call.
            ServiceLocator.CombinedWallElementService.ModifyCombinedWallElement(newCombinedWallElementTO.Id,newCombinedWallElementTO.Name,newCombinedWallElementTO.ZMin,newCombinedWallElementTO.Z,newCombinedWallElementTO.Section,newCombinedWallElementTO.IsConnectedToSlaveNode);
            var wallElement = ServiceLocator.CombinedWallElementService.GetCombinedWallElementById(newCombinedWallElementTO.Id);
            // Stage data is applied only when the map built from the transfer object has an entry
            // for the element just read back; otherwise the element's stage data is left as it is.
            if (StageCombinedWallElementDependentDataTO.CreateMO(newStageDependentData).ContainsKey(wallElement))
            {
                ServiceLocator.CombinedWallElementService.ModifyCombinedWallElementStageDependentData(wallElement, StageCombinedWallElementDependentDataTO.CreateMO(newStageDependentData)[wallElement]);
            }
            bool areTheyTheSame = false;
            bool oldHadReinforcementCages = false;
            // True only when the old section is not sheet piles, has no steel section type, and
            // the old snapshot carries a reinforcement cage.
            if (oldCombinedWallElementTO.Section.SectionType != ParatiePlusModel.Model.WallSectionTypeEnum.SHEETPILES && oldCombinedWallElementTO.Section.SteelSectionType == ParatiePlusModel.Model.SteelSectionTypeEnum.None && oldCombinedWallElementTO.ReinforcementCage != null)
            {
                oldHadReinforcementCages = true;
            }
            // True when the new section is sheet piles or has any steel section type, which is the
            // reverse of the old-section test above without the cage check.
            if(newCombinedWallElementTO.Section.SectionType == ParatiePlusModel.Model.WallSectionTypeEnum.SHEETPILES || newCombinedWallElementTO.Section.SteelSectionType != ParatiePlusModel.Model.SteelSectionTypeEnum.None)
            {
                areTheyTheSame = true;
            }
            // Example: an old section that is neither sheet piles nor steel, with a cage, edited
            // to sheet piles sets both flags, so the cage's longitudinal reinforcements are
            // deleted. An edit from sheet piles to sheet piles leaves the old flag false, so
            // nothing is deleted.
            if (oldHadReinforcementCages && areTheyTheSame)
            {
                var reinforcementCage = ServiceLocator.MainModelService.GetReinforcementCageByWallElementId(newCombinedWallElementTO.Id);
                // Reads index 0 on each pass because the list shrinks as items are deleted. The
                // loop ends only if each delete removes that item from this list.
                while (reinforcementCage.LongitudinalReinforcements.Count > 0)
                {
                    ServiceLocator.MainModelService.DeleteLongitudinalReinforcement(reinforcementCage.LongitudinalReinforcements[0]);
                }
            }


        }
        protected override void UnExecuteCore()
        {

            var designSection = ServiceLocator.MainModelService.GetDesignSectionById(this.designSectionId);
            // The old values are restored through the same service call that execute uses.
            ServiceLocator.CombinedWallElementService.ModifyCombinedWallElement(oldCombinedWallElementTO.Id,oldCombinedWallElementTO.Name, oldCombinedWallElementTO.ZMin, oldCombinedWallElementTO.Z, oldCombinedWallElementTO.Section,oldCombinedWallElementTO.IsConnectedToSlaveNode);
            var wallElement = ServiceLocator.CombinedWallElementService.GetCombinedWallElementById(oldCombinedWallElementTO.Id);
            if (StageCombinedWallElementDependentDataTO.CreateMO(oldStageDependentData).ContainsKey(wallElement))
            {
                ServiceLocator.CombinedWallElementService.ModifyCombinedWallElementStageDependentData(wallElement, StageCombinedWallElementDependentDataTO.CreateMO(oldStageDependentData)[wallElement]);
            }
            // The two flags are computed here as in execute: when execute deleted the longitudinal
            // reinforcements, they are added back from the snapshot taken before the edit.
            bool areTheyTheSame = false;
            bool oldHadReinforcementCages = false;
            if (oldCombinedWallElementTO.Section.SectionType != ParatiePlusModel.Model.WallSectionTypeEnum.SHEETPILES && oldCombinedWallElementTO.Section.SteelSectionType == ParatiePlusModel.Model.SteelSectionTypeEnum.None && oldCombinedWallElementTO.ReinforcementCage != null)
            {
                oldHadReinforcementCages = true;
            }
            if (newCombinedWallElementTO.Section.SectionType == ParatiePlusModel.Model.WallSectionTypeEnum.SHEETPILES || newCombinedWallElementTO.Section.SteelSectionType != ParatiePlusModel.Model.SteelSectionTypeEnum.None)
            {
                areTheyTheSame = true;
            }
            if (oldHadReinforcementCages && areTheyTheSame)
            {
                // The reinforcements come from the old snapshot's cage, converted to model
                // objects, so undo adds back the reinforcement as it was when the action was
                // built.
                foreach (LongitudinalReinforcement longitudinalReinforcement in ReinforcementCageTO.CreateMO(oldCombinedWallElementTO.ReinforcementCage as ReinforcementCageTO).LongitudinalReinforcements)
                {
                    ServiceLocator.MainModelService.AddLongitudinalReinforcementToWallElement(longitudinalReinforcement, wallElement);
                }
            }

        }

    }
}
