/*
 * Creates a default prescribed condition for a wall and puts it into the model from a given stage
 * onward, as a reversible action. The condition object is made once in the constructor.
 * ExecuteCore registers it, builds its stage-dependent data and activates it from the stage, and
 * UnExecuteCore tears these down in reverse.
 */
using log4net;
using ParatiePlus.Service.Core;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Command
{
    public class AddPrescribedConditionAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(AddPrescribedConditionAction));

        private Wall _wall;
        private PrescribedCondition _prescribedCondition;

        public AddPrescribedConditionAction(Wall wall, Stage stage)
        {
            StageId = stage.Id;

            _wall = wall;

            // The wall is used only here, to shape the default condition; the executed steps work
            // on _prescribedCondition alone.
            _prescribedCondition = ServiceLocator.PrescribedConditionService.CreateDefaultPrescribedCondition(_wall);

            Name = "AddPrescribedConditionAction";
        }

        #region Action Members

        public override string Name { get; set; }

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
            return true;
        }

        #endregion

        #region ParatiePlusAction Members

        protected override void ExecuteCore()
        {
            Stage stage = ServiceLocator.MainModelService.GetStageById(StageId);

            // The steps run as registration, stage-dependent data, then activation; UnExecuteCore
            // removes the stage data before deleting the condition itself.
            ServiceLocator.PrescribedConditionService.AddPrescribedCondition(_prescribedCondition);

            ServiceLocator.PrescribedConditionService.CreatePrescribedConditionStageDependentData(stage, _prescribedCondition);

            ServiceLocator.ActivationService.ActivateFromStage(_prescribedCondition, stage);
        }

        protected override void UnExecuteCore()
        {
            // Undo needs no stage lookup, because the stage-dependent data is deleted through the
            // condition alone.
            ServiceLocator.PrescribedConditionService.DeletePrescribedConditionStageDependentData(_prescribedCondition);

            ServiceLocator.PrescribedConditionService.DeletePrescribedCondition(_prescribedCondition);
        }

        #endregion

    }
}
