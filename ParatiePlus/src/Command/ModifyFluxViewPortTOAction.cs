/*
 * Makes an undoable edit to one flux viewport in the water data of the stage that is current at
 * construction. The constructor finds the stored viewport by id and copies it as the old state,
 * then clones the caller's transfer object as the new state. ExecuteCore and UnExecuteCore look
 * the stage up again by the saved StageId, so they act on that stage even if another stage is
 * current later. They pass the rebuilt viewport to the water line service.
 */
using log4net;
using ParatiePlus.Properties;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using System.Linq;

namespace ParatiePlus.Command
{
    public class ModifyFluxViewPortTOAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ModifyFluxViewPortTOAction));

        private ViewPortTO newFluxViewPortTO;
        private ViewPortTO oldFluxViewPortTO;

        public ModifyFluxViewPortTOAction(ViewPortTO viewPortTO) : base()
        {
            StageId = ServiceLocator.ApplicationService.CurrentStage.Id;

            // FirstOrDefault returns null when no viewport has the incoming id, and that result is
            // passed to CreateTO as it is.
            ViewPort toRemove = ServiceLocator.ApplicationService.CurrentStage.Water.FluxViewPorts.Where(o => o.Id == viewPortTO.Id).FirstOrDefault();

            oldFluxViewPortTO = ViewPortTO.CreateTO(toRemove);
            newFluxViewPortTO = ViewPortTO.Clone(viewPortTO);

            Name = nameof(ModifyFluxViewPortTOAction);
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
            // Content equality of the two copies means the edit does nothing.
            if (oldFluxViewPortTO.EqualsByContent(newFluxViewPortTO))
            {
                return false;
            }

            return true;
        }

        protected override void ExecuteCore()
        {
            // The viewport is rebuilt from the new copy on every execute, so redo applies the same
            // values again.
            Stage currentStage = ServiceLocator.MainModelService.GetStageById(StageId);
            ViewPort viewPortModified = ViewPortTO.CreateMO(newFluxViewPortTO);
            ServiceLocator.WaterLineService.ModifyFluxViewPort(currentStage, viewPortModified);
        }

        protected override void UnExecuteCore()
        {
            Stage currentStage = ServiceLocator.MainModelService.GetStageById(StageId);
            ViewPort viewPortModified = ViewPortTO.CreateMO(oldFluxViewPortTO);
            ServiceLocator.WaterLineService.ModifyFluxViewPort(currentStage, viewPortModified);
        }
    }
}
