/*
 * Removes a pressure inspector viewport from a stage with the water line service and restores that
 * same instance on undo. Only the element and the id of the stage current at construction are
 * kept. The stage object is fetched by id on each call, so undo and redo stay on that stage after
 * the user moves to another one.
 */
using ParatiePlusModel.Model.ModelObject;
using log4net;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using System.Numerics;

namespace ParatiePlus.Command
{
    public class DeletePressureInspectorAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(DeletePressureInspectorAction));
        private ViewPort deletedElement;

        public DeletePressureInspectorAction(ViewPort element)
        {
            deletedElement = element;
            Stage currStage = ServiceLocator.ApplicationService.CurrentStage;
            StageId = currStage.Id;
            Name = "DeletePressureInspectorAction";
        }


        public override string Name { get; set; }

        /// <summary>
        /// Removing a pressure inspector marks data as changed but leaves analysis, stratigraphy,
        /// filtration and slope stability results valid.
        /// </summary>
        public override bool IsInvalidatingAnalysis() => false;

        public override int IsInvalidatingAnalysisStratigraphy() => 0;

        public override int IsInvalidatingFiltration() => 0;

        public override bool IsInvalidatingSlopeStabilityResults() => false;
        public override bool HasDataChanged() => true;

        protected override void ExecuteCore()
        {
            Stage currStage = ServiceLocator.MainModelService.GetStageById(StageId);
            ServiceLocator.WaterLineService.DeletePressureInspector(currStage, deletedElement);
        }

        protected override void UnExecuteCore()
        {
            Stage currStage = ServiceLocator.MainModelService.GetStageById(StageId);
            ServiceLocator.WaterLineService.AddPressureInspector(currStage, deletedElement);
        }
    }
}
