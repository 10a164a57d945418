/*
 * Sets one clay behaviour on every soil layer of a stage as an action that can be undone. Execute
 * first clones each of the stage's soil layer stage-dependent data entries into a snapshot, then
 * applies the new behaviour through the main model service. Undo clones that snapshot again and
 * passes the clones to the reset call. The snapshot is only taken inside execute, so a correct
 * undo depends on execute having run first.
 */
using log4net;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;

namespace ParatiePlus.Command
{
    public class ModifyAllClayBehaviorAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ModifyAllClayBehaviorAction));

        private SoilClayBehaviourEnum newBehavior;
        /// <summary>
        /// Filled by ExecuteCore. It stays empty until execute runs, so an undo before any execute
        /// resets the stage with an empty list.
        /// </summary>
        private List<SoilLayerStageDependentData> oldSoilLayerStageDependentData = new List<SoilLayerStageDependentData>();

        public ModifyAllClayBehaviorAction(Stage stage, SoilClayBehaviourEnum behavior)
        {
            StageId = stage.Id;
            newBehavior = behavior;
            Name = "ModifyAllClayBehaviorAction";
        }

        public override string Name { get; set; }

        public override bool IsInvalidatingAnalysis() => true;
        public override int IsInvalidatingAnalysisStratigraphy() => 0;
        public override int IsInvalidatingFiltration() => 0;
        public override bool IsInvalidatingSlopeStabilityResults() => false;

        public override bool HasDataChanged() => true;

        protected override void ExecuteCore()
        {

            Stage currentStage = ServiceLocator.MainModelService.GetStageById(this.StageId);
            DesignSection ds = currentStage.Parent;

            // Cleared so that a redo takes a fresh snapshot of the current data instead of
            // appending to the previous one.
            oldSoilLayerStageDependentData.Clear();
            // The stage's entries are found through its parent design section, keyed by the stage
            // object.
            foreach (SoilLayerStageDependentData data in ds.StageSoilLayerStageDependentData[currentStage])
            {
                oldSoilLayerStageDependentData.Add(ServiceLocator.CloneService.CloneSoilLayerStageDependentData(data));
            }


            ServiceLocator.MainModelService.ChangeAllClayBehaviors(currentStage, this.newBehavior);
        }

        protected override void UnExecuteCore()
        {
            var listOfSoilLayerStageDependentData = new List<SoilLayerStageDependentData>();
            Stage currentStage = ServiceLocator.MainModelService.GetStageById(this.StageId);
            DesignSection ds = currentStage.Parent;

            // The snapshot is cloned again, so the reset receives new objects and the stored
            // snapshot stays as it was for any later undo.
            foreach (SoilLayerStageDependentData data in oldSoilLayerStageDependentData)
            {
                listOfSoilLayerStageDependentData.Add(ServiceLocator.CloneService.CloneSoilLayerStageDependentData(data));
            }
            ServiceLocator.MainModelService.ResetAllClayBehaviors(currentStage, listOfSoilLayerStageDependentData);
        }

    }
}
