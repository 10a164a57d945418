/*
 * Edits one waler and its stage-dependent data together, and restores both on undo. The
 * constructor reads the live waler by Id to snapshot its current fields and stage data, and clones
 * the incoming transfer objects as the new state. Execute and undo each build a model waler from
 * the chosen snapshot, apply it, and then apply the stage data entry for that waler.
 */
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using System.Windows;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;

namespace ParatiePlus.Command
{
    public class ModifyWalerTOAction : ParatiePlusAction
    {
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
            // There is a change if either the waler fields or its stage-dependent data differ by
            // content.
            if (oldWalerTO.EqualsByContent(newWalerTO) && oldStageDependentData.EqualsByContent(newStageDependentData))
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        private WalerTO newWalerTO;
        private WalerTO oldWalerTO;

        private StageWalerDependentDataTO newStageDependentData;
        private StageWalerDependentDataTO oldStageDependentData;

        public ModifyWalerTOAction(WalerTO WalerTO, StageWalerDependentDataTO stageDependentData) 
        {
            // The action is bound to the stage that is current when it is created.
            StageId = ServiceLocator.ApplicationService.CurrentStage.Id;

            var Waler = ServiceLocator.WalerService.GetWalerById(WalerTO.Id);
            // The old snapshot comes from the model's waler by Id, including its structural
            // element, not from the argument.
            oldWalerTO = ParatiePlus.TransferObject.WalerTO.CreateTO(Waler, Waler.StructuralElement);
            newWalerTO = TransferObject.WalerTO.Clone(WalerTO);

            oldStageDependentData = TransferObject.StageWalerDependentDataTO.CreateTO(Waler);
            newStageDependentData = TransferObject.StageWalerDependentDataTO.Clone(stageDependentData);

            Name = "ModifyWalerTOAction";
        }

        protected override void ExecuteCore()
        {
            var waler = TransferObject.WalerTO.CreateMO(newWalerTO);
            ServiceLocator.WalerService.ModifyWaler(waler);
            // The stage data converts to a map keyed by waler and is indexed with the same waler
            // object just passed to ModifyWaler.
            ServiceLocator.WalerService.ModifyWalerStageDependentData(waler, TransferObject.StageWalerDependentDataTO.CreateMO(newStageDependentData)[waler]);
        }

        protected override void UnExecuteCore()
        {
            var waler = TransferObject.WalerTO.CreateMO(oldWalerTO);
            ServiceLocator.WalerService.ModifyWaler(waler);
            ServiceLocator.WalerService.ModifyWalerStageDependentData(waler, TransferObject.StageWalerDependentDataTO.CreateMO(oldStageDependentData)[waler]);
        }

        private static readonly ILog logger = LogManager.GetLogger(typeof(ModifyWalerTOAction));
    }
}
