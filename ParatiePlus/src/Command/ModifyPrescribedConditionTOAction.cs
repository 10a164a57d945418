/*
 * Records an undoable edit of one prescribed condition and its stage-dependent data. The
 * constructor reads the condition currently held by PrescribedConditionService as the old state
 * and keeps a Clone of the caller's transfer objects as the new state. ExecuteCore writes the new
 * pair back through the service, and UnExecuteCore writes the old pair. HasDataChanged compares
 * both pairs by content. The action reports that the analysis is invalidated, while the
 * stratigraphy, filtration and slope stability overrides return 0 or false.
 */
using log4net;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using ParatiePlus.Util;
using ParatiePlus.UI;

namespace ParatiePlus.Command
{
    public class ModifyPrescribedConditionTOAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ModifyPrescribedConditionTOAction));

        private PrescribedConditionTO newPrescribedConditionTO;
        private PrescribedConditionTO oldPrescribedConditionTO;
        private StagePrescribedConditionDependentDataTO newStageDependentData;
        private StagePrescribedConditionDependentDataTO oldStageDependentData;

        public ModifyPrescribedConditionTOAction(PrescribedConditionTO prescribedConditionTO, StagePrescribedConditionDependentDataTO stageDependentData)
        {
            // Bound to the stage that is current when the action is built, not when it runs.
            this.StageId = ServiceLocator.ApplicationService.CurrentStage.Id;

            // The old snapshot has to be read here, before ExecuteCore runs, because after that
            // the service would return the already modified condition.
            PrescribedCondition prescribedCondition = ServiceLocator.PrescribedConditionService.GetPrescribedConditionById(prescribedConditionTO.Id);
            this.oldPrescribedConditionTO = PrescribedConditionTO.CreateTO(prescribedCondition);
            this.newPrescribedConditionTO = PrescribedConditionTO.Clone(prescribedConditionTO);

            this.oldStageDependentData = StagePrescribedConditionDependentDataTO.CreateTO(prescribedCondition);     // Old data
            this.newStageDependentData = StagePrescribedConditionDependentDataTO.Clone(stageDependentData);         // New data

            Name = "ModifyPrescribedConditionTOAction";
        }

        public override string Name { get; set; }

        #region ParatiePlusAction Members

        public override bool IsInvalidatingAnalysis()
        {
            return true;
        }

        public override int IsInvalidatingAnalysisStratigraphy()
        {
            return 0;
        }

        public override int IsInvalidatingFiltration()
        {
            return 0;
        }

        public override bool IsInvalidatingSlopeStabilityResults()
        {
            return false;
        }

        public override bool HasDataChanged()
        {
            // A difference in either the condition or its stage data reports true. Only when both
            // match by content does the edit count as a no-op.
            if ((newPrescribedConditionTO.EqualsByContent(oldPrescribedConditionTO)) && (newStageDependentData.EqualsByContent(oldStageDependentData)))
                return false;
            return true;
        }


        protected override void ExecuteCore()
        {
            PrescribedCondition pc = PrescribedConditionTO.CreateMO(newPrescribedConditionTO);
            ServiceLocator.PrescribedConditionService.ModifyPrescribedCondition(pc);
            // The condition is written first, then its stage data. The dictionary from CreateMO is
            // indexed with pc, the object just built, so it must contain an entry keyed by that
            // instance.
            ServiceLocator.PrescribedConditionService.ModifyPrescribedConditionStageDependentData(pc, StagePrescribedConditionDependentDataTO.CreateMO(newStageDependentData)[pc]);
        }

        protected override void UnExecuteCore()
        {
            PrescribedCondition pc = PrescribedConditionTO.CreateMO(oldPrescribedConditionTO);
            ServiceLocator.PrescribedConditionService.ModifyPrescribedCondition(pc);
            ServiceLocator.PrescribedConditionService.ModifyPrescribedConditionStageDependentData(pc, StagePrescribedConditionDependentDataTO.CreateMO(oldStageDependentData)[pc]);
        }

        #endregion
    }
}
