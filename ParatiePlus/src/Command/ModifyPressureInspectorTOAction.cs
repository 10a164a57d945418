/*
 * Records an undoable edit of a pressure inspector, a ViewPort held in a stage's water data. The
 * constructor finds the inspector in the current stage by Id and snapshots it as the old state,
 * and keeps a Clone of the caller's ViewPortTO as the new state. ExecuteCore and UnExecuteCore
 * each rebuild a ViewPort from one snapshot and hand it to WaterLineService for the stage saved in
 * StageId. None of the invalidation overrides reports a change.
 */
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using System.Linq;


namespace ParatiePlus.Command
{
    public class ModifyPressureInspectorTOAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ModifyPressureInspectorTOAction));

        private ViewPortTO newFluxViewPortTO;
        private ViewPortTO oldFluxViewPortTO;

        public ModifyPressureInspectorTOAction(ViewPortTO viewPortTO)
        {
            // ExecuteCore and UnExecuteCore look the stage up again by this id, so redo and undo
            // apply to the stage that was current when the action was built, even if another stage
            // is current by then.
            this.StageId = ServiceLocator.ApplicationService.CurrentStage.Id;

            ViewPort pressureInspector = ServiceLocator.ApplicationService.CurrentStage.Water.PressureInspectors.Where(o => o.Id == viewPortTO.Id).FirstOrDefault();
            this.oldFluxViewPortTO = ViewPortTO.CreateTO(pressureInspector);
            this.newFluxViewPortTO = ViewPortTO.Clone(viewPortTO);

            this.Name = "ModifyPressureInspectorTOAction";
        }

        public override string Name { get; set; }
        public override bool IsInvalidatingAnalysis()
        {
            return false;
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
            // Only the inspector itself is compared, since this action carries no stage-dependent
            // data.
            if (oldFluxViewPortTO.EqualsByContent(newFluxViewPortTO))
                return false;

            return true;
        }

        protected override void ExecuteCore()
        {
            Stage stage = ServiceLocator.MainModelService.GetStageById(StageId);
            ViewPort pressureInspector = ViewPortTO.CreateMO(newFluxViewPortTO);
            ServiceLocator.WaterLineService.ModifyPressureInspector(stage, pressureInspector);
        }

        protected override void UnExecuteCore()
        {
            Stage stage = ServiceLocator.MainModelService.GetStageById(StageId);
            ViewPort pressureInspector = ViewPortTO.CreateMO(oldFluxViewPortTO);
            ServiceLocator.WaterLineService.ModifyPressureInspector(stage, pressureInspector);
        }
    }
}
