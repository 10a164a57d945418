/*
 * Builds a default waler for a wall when the action is constructed. On execute it adds the waler
 * to the model together with its stage-dependent data, and on undo it deletes both. The stage
 * comes from the constructor argument rather than the current stage. IsValid lets callers check
 * that the waler service produced a waler before the action is run.
 */
using log4net;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModel.Model;
using ParatiePlus.TransferObject;

namespace ParatiePlus.Command
{
    /// <summary>
    /// Add Waler command
    /// </summary>
    public class AddWalerTOAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(AddWalerTOAction));

        private Waler _waler;

        public AddWalerTOAction(Wall wall, BaseStructuralElement structuralElement, Stage stage, int position = 0)
        {
            StageId = stage.Id;
            // structuralElement is passed by ref, so the service may replace it, but that
            // replacement stays local to this constructor. _waler may come back null, which
            // IsValid reports.
            _waler = ServiceLocator.WalerService.CreateDefaultWaler(wall, ref structuralElement, position);
            Name = "AddWalerAction";
        }

        public override string Name
        {
            get;
            set;
        }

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

        protected override void ExecuteCore()
        {
            // The stage is fetched again by the stored Id on every execution, so redo looks up the
            // stage afresh.
            Stage stage = ServiceLocator.MainModelService.GetStageById(StageId);
            ServiceLocator.WalerService.AddWaler(_waler);
            ServiceLocator.WalerService.CreateWalerStageDependentData(stage, _waler);
        }

        protected override void UnExecuteCore()
        {
            // Undo deletes the stage-dependent data before the waler itself, the reverse of the
            // order used in ExecuteCore.
            ServiceLocator.WalerService.DeleteWalerStageDependentData(_waler);
            ServiceLocator.WalerService.DeleteWaler(_waler);
        }

        public bool IsValid()
        {
            return _waler != null;
        }
    }
}
