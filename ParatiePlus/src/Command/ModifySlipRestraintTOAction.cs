/*
 * Records an undoable edit of a slip restraint and its stage-dependent data. The constructor
 * records the stage that is current at that moment, snapshots the restraint held by
 * SlipRestraintService as the old state, and keeps a Clone of the caller's transfer objects as the
 * new state. ExecuteCore and UnExecuteCore each rebuild a SlipRestraint from one snapshot and
 * write it. They then write its stage data, looked up from CreateMO by that same restraint. The
 * analysis is reported as invalidated.
 */
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Command
{
    public class ModifySlipRestraintTOAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ModifySlipRestraintTOAction));

        private SlipRestraintTO newSlipRestraintTO;
        private SlipRestraintTO oldSlipRestraintTO;
        private StageSlipRestraintDependentDataTO newStageDependentData;
        private StageSlipRestraintDependentDataTO oldStageDependentData;

        public ModifySlipRestraintTOAction(SlipRestraintTO slipRestraintTO, StageSlipRestraintDependentDataTO stageDependentData)
        {
            this.StageId = ServiceLocator.ApplicationService.CurrentStage.Id;

            // Fetched by the new data's Id before anything changes, so both old snapshots hold the
            // model state that undo must return to.
            SlipRestraint slipRestraint = ServiceLocator.SlipRestraintService.GetSlipRestraintById(slipRestraintTO.Id);
            this.oldSlipRestraintTO = SlipRestraintTO.CreateTO(slipRestraint);
            this.newSlipRestraintTO = SlipRestraintTO.Clone(slipRestraintTO);

            this.oldStageDependentData = StageSlipRestraintDependentDataTO.CreateTO(slipRestraint);     // Old data
            this.newStageDependentData = StageSlipRestraintDependentDataTO.Clone(stageDependentData); ; // New data

            Name = "ModifySlipRestraintTOAction";
        }

        public override string Name { get; set; }

        #region ParatiePlusAction Members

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
            // A difference in either part is enough to report a change.
            if ((newSlipRestraintTO.EqualsByContent(oldSlipRestraintTO)) && (newStageDependentData.EqualsByContent(oldStageDependentData)))
                return false;

            return true;
        }

        protected override void ExecuteCore()
        {
            SlipRestraint slipRestraint = SlipRestraintTO.CreateMO(newSlipRestraintTO);
            ServiceLocator.SlipRestraintService.ModifySlipRestraint(slipRestraint);
            // The restraint is written before its stage data, and the data map is indexed with the
            // object just built.
            ServiceLocator.SlipRestraintService.ModifySlipRestraintStageDependentData(slipRestraint, StageSlipRestraintDependentDataTO.CreateMO(newStageDependentData)[slipRestraint]);
        }

        protected override void UnExecuteCore()
        {
            SlipRestraint slipRestraint = SlipRestraintTO.CreateMO(oldSlipRestraintTO);
            ServiceLocator.SlipRestraintService.ModifySlipRestraint(slipRestraint);
            // Undo repeats the same two writes, in the same order, using the old snapshots.
            ServiceLocator.SlipRestraintService.ModifySlipRestraintStageDependentData(slipRestraint, StageSlipRestraintDependentDataTO.CreateMO(oldStageDependentData)[slipRestraint]);
        }

        #endregion
    }
}
