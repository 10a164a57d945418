/*
 * Records an edit to one well point as an undoable action. The constructor reads the point's
 * current state from WellPointService and keeps a clone of the requested state. ExecuteCore or
 * UnExecuteCore rebuilds a model object from the new or old snapshot and passes it to
 * ModifyWellPoint.
 */
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Command
{
    public class ModifyWellPointTOAction : ParatiePlusAction
    {
        private WellPointTO newWellPointTO;
        private WellPointTO oldWellPointTO;

        public ModifyWellPointTOAction(WellPointTO wellPointTO)
        {
            // StageId is the stage that is current at construction. The execute and undo paths
            // here do not use it.
            StageId = ServiceLocator.ApplicationService.CurrentStage.Id;

            WellPoint wellPoint = ServiceLocator.WellPointService.GetWellPointById(wellPointTO.Id);
            this.oldWellPointTO = WellPointTO.CreateTO(wellPoint);
            // A clone is kept rather than the caller's object, and the old state is read from the
            // service before anything is applied.
            this.newWellPointTO = WellPointTO.Clone(wellPointTO);

            Name = "ModifyWellPointTOAction";
        }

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
            // The value 1 is StratigraphyOnlyInvalidating, as for the water edits.
            return 1;
        }

        public override bool IsInvalidatingSlopeStabilityResults()
        {
            return true;
        }

        public override bool HasDataChanged()
        {
            // Equal content means the edit changes nothing, and the action is then a no-op.
            if (this.oldWellPointTO.EqualsByContent(this.newWellPointTO))
                return false;
            return true;
        }

        protected override void ExecuteCore()
        {
            WellPoint wellPoint = WellPointTO.CreateMO(this.newWellPointTO);
            ServiceLocator.WellPointService.ModifyWellPoint(wellPoint);
        }

        protected override void UnExecuteCore()
        {
            WellPoint wellPoint = WellPointTO.CreateMO(this.oldWellPointTO);
            ServiceLocator.WellPointService.ModifyWellPoint(wellPoint);
        }

        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(ModifyWellPointTOAction));
    }
}
