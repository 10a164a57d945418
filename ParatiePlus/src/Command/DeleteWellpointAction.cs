/*
 * Deletes a well point as an action that can be undone. Execute deletes the held element through
 * the well point service. Undo adds that same element back to the stage recorded when the action
 * was built.
 */
using log4net;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Command
{
    public class DeleteWellpointAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(DeleteWellpointAction));

        private WellPoint deletedElement;

        public DeleteWellpointAction(WellPoint element)
        {
            deletedElement = element;
            // Undo restores into the stage that was current when the action was built, even if
            // another stage is current at undo time.
            Stage stage = ServiceLocator.ApplicationService.CurrentStage;
            StageId = stage.Id;
            Name = "DeleteWellpointAction";
        }

        public override string Name { get; set; }

        public override bool IsInvalidatingAnalysis() => true;
        public override int IsInvalidatingAnalysisStratigraphy() => 0;
        public override int IsInvalidatingFiltration() => 1;
        public override bool IsInvalidatingSlopeStabilityResults() => true;

        public override bool HasDataChanged() => true;

        protected override void ExecuteCore()
        {
            ServiceLocator.WellPointService.DeleteWellPoint(deletedElement);
        }

        protected override void UnExecuteCore()
        {
            // The stage is looked up by its stored id, because no Stage reference is kept.
            Stage stage = ServiceLocator.MainModelService.GetStageById(StageId);
            ServiceLocator.WellPointService.AddWellPoint(deletedElement, stage);
        }

    }
}
