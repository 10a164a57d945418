/*
 * Makes an undoable edit to a fixed support and its stage-dependent data, tied to the stage that
 * is current at construction. The constructor fetches the stored support by the incoming id and
 * copies it into old transfer objects. It clones the caller's objects as the new state, so later
 * edits to the caller's instances do not reach the action. ExecuteCore and UnExecuteCore rebuild a
 * model object from the new or old copies and apply it through the fixed support service: first
 * the support itself, then its stage data.
 */
using log4net;
using ParatiePlus.Properties;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Command
{
    public class ModifyFixedSupportTOAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ModifyFixedSupportTOAction));

        private FixedSupportTO newFixedSupportTO;
        private FixedSupportTO oldFixedSupportTO;

        private StageFixedSupportDependentDataTO newStageDependentData;
        private StageFixedSupportDependentDataTO oldStageDependentData;

        public ModifyFixedSupportTOAction(FixedSupportTO fixedSupportTO, StageFixedSupportDependentDataTO stageDependentData) : base()
        {
            StageId = ServiceLocator.ApplicationService.CurrentStage.Id;
            // The lookup uses the incoming id, so the old and new copies describe the same
            // support.
            FixedSupport oldFixedSupport = ServiceLocator.FixedSupportService.GetFixedSupportById(fixedSupportTO.Id);

            oldFixedSupportTO = FixedSupportTO.CreateTO(oldFixedSupport);
            newFixedSupportTO = FixedSupportTO.Clone(fixedSupportTO);

            oldStageDependentData = StageFixedSupportDependentDataTO.CreateTO(oldFixedSupport);
            newStageDependentData = StageFixedSupportDependentDataTO.Clone(stageDependentData);

            Name = nameof(ModifyFixedSupportTOAction);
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
            return 0;
        }
        public override bool IsInvalidatingSlopeStabilityResults()
        {
            return false;
        }

        public override bool HasDataChanged()
        {
            // The edit counts as unchanged only when both the support and its stage data compare
            // equal by content.
            if (newFixedSupportTO.EqualsByContent(oldFixedSupportTO) && newStageDependentData.EqualsByContent(oldStageDependentData))
            {
                return false;
            }

            return true;
        }

        protected override void ExecuteCore()
        {
            // The stage data's CreateMO result is indexed by the support just built to pick its
            // entry. The support is written first, then that entry.
            FixedSupport fixedSupport = FixedSupportTO.CreateMO(newFixedSupportTO);
            ServiceLocator.FixedSupportService.ModifyFixedSupport(fixedSupport);
            ServiceLocator.FixedSupportService.ModifyFixedSupportStageDependentData(fixedSupport, StageFixedSupportDependentDataTO.CreateMO(newStageDependentData)[fixedSupport]);
        }

        protected override void UnExecuteCore()
        {
            // Undo makes the same two calls in the same order, using the old copies.
            FixedSupport fixedSupport = FixedSupportTO.CreateMO(oldFixedSupportTO);
            ServiceLocator.FixedSupportService.ModifyFixedSupport(fixedSupport);
            ServiceLocator.FixedSupportService.ModifyFixedSupportStageDependentData(fixedSupport, StageFixedSupportDependentDataTO.CreateMO(oldStageDependentData)[fixedSupport]);
        }
    }
}
