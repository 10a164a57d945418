/*
 * Removes one measure from a stage as an undoable command and puts it back on undo. The stage is
 * remembered by id at construction and looked up again on every execute and undo. Both calls
 * therefore act on the stage that was current when the action was built, even if the user has
 * since switched stage.
 */
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using log4net;

namespace ParatiePlus.Command
{
    public class DeleteMeasureAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(DeleteMeasureAction));
        private Measure deletedElement;

        public DeleteMeasureAction(Measure element)
        {
            deletedElement = element;
            Stage currStage = ServiceLocator.ApplicationService.CurrentStage;
            StageId = currStage.Id;
            Name = "DeleteMeasureAction";
        }

        public override string Name { get; set; }

        /// <summary>
        /// Deleting a measure reports no effect on any analysis result, only a data change.
        /// </summary>
        public override bool IsInvalidatingAnalysis() => false;

        public override int IsInvalidatingAnalysisStratigraphy() => 0;

        public override int IsInvalidatingFiltration() => 0;

        public override bool IsInvalidatingSlopeStabilityResults() => false;
        public override bool HasDataChanged() => true;

        protected override void ExecuteCore()
        {
            Stage currStage = ServiceLocator.MainModelService.GetStageById(StageId);
            ServiceLocator.MeasureService.RemoveMeasureFromStage(currStage, deletedElement);
        }

        protected override void UnExecuteCore()
        {
            Stage currStage = ServiceLocator.MainModelService.GetStageById(StageId);
            ServiceLocator.MeasureService.AddMeasureToStage(currStage, deletedElement);
        }
    }
}
