/*
 * Removes a piping inspector viewport from a stage through the water line service and adds the
 * same instance back on undo. Construction stores only the element and the current stage's id.
 * Each execute or undo resolves that id to a stage again, so redo and undo target the stage that
 * was current at construction rather than whatever stage is current later.
 */
using ParatiePlusModel.Model.ModelObject;
using log4net;
using ParatiePlus.Util;

namespace ParatiePlus.Command
{
    public class DeletePipingInspectorAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(DeletePipingInspectorAction));
        private ViewPort deletedElement;

        public DeletePipingInspectorAction(ViewPort element)
        {
            deletedElement = element;
            Stage currStage = ServiceLocator.ApplicationService.CurrentStage;
            StageId = currStage.Id;
            Name = "DeletePipingInspectorAction";
        }


        public override string Name { get; set; }

        /// <summary>
        /// No analysis result is flagged invalid; only HasDataChanged reports a change.
        /// </summary>
        public override bool IsInvalidatingAnalysis() => false;

        public override int IsInvalidatingAnalysisStratigraphy() => 0;

        public override int IsInvalidatingFiltration() => 0;

        public override bool IsInvalidatingSlopeStabilityResults() => false;
        public override bool HasDataChanged() => true;

        protected override void ExecuteCore()
        {
            Stage currStage = ServiceLocator.MainModelService.GetStageById(StageId);
            ServiceLocator.WaterLineService.DeletePipingInspector(currStage, deletedElement);
        }

        protected override void UnExecuteCore()
        {
            Stage currStage = ServiceLocator.MainModelService.GetStageById(StageId);
            ServiceLocator.WaterLineService.AddPipingInspector(currStage, deletedElement);
        }
    }
}
