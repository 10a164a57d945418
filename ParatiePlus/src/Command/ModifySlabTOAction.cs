/*
 * Records an undoable edit of a slab together with its stage-dependent data. The constructor
 * snapshots the slab held by SlabService as the old state and keeps a Clone of the caller's
 * transfer objects as the new state. ExecuteCore writes the new slab and then its stage data, and
 * UnExecuteCore does the same with the old pair. The analysis is reported as invalidated.
 */
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Command
{
    public class ModifySlabTOAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ModifySlabTOAction));

        private SlabTO newSlabTO;
        private SlabTO oldSlabTO;
        private StageSlabDependentDataTO newStageDependentData;
        private StageSlabDependentDataTO oldStageDependentData;

        public ModifySlabTOAction(SlabTO slabTO, StageSlabDependentDataTO stageDependentData)
        {
            // Unlike the raker and slip restraint edits, StageId is -1 here even though
            // stage-dependent data is edited.
            this.StageId = -1;

            Slab slab = ServiceLocator.SlabService.GetSlabById(slabTO.Id);
            this.oldSlabTO = SlabTO.CreateTO(slab);
            this.newSlabTO = SlabTO.Clone(slabTO);

            this.oldStageDependentData = StageSlabDependentDataTO.CreateTO(slab);     // Old data
            this.newStageDependentData = StageSlabDependentDataTO.Clone(stageDependentData);         // New data

            Name = "ModifySlabTOAction";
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
            // Reports no change only when both the slab and its stage data match by content.
            if ( (oldSlabTO.EqualsByContent(newSlabTO) ) && (oldStageDependentData.EqualsByContent(newStageDependentData)))
                return false;

            return true;
        }

        protected override void ExecuteCore()
        {
            Slab Slab = SlabTO.CreateMO(newSlabTO);
            ServiceLocator.SlabService.ModifySlab(Slab);
            // CreateMO returns the stage data keyed by slab and is indexed with the Slab just
            // built, so it must contain a matching key.
            ServiceLocator.SlabService.ModifySlabStageDependentData(Slab, StageSlabDependentDataTO.CreateMO(newStageDependentData)[Slab]);
        }

        protected override void UnExecuteCore()
        {
            Slab Slab = SlabTO.CreateMO(oldSlabTO);
            ServiceLocator.SlabService.ModifySlab(Slab);
            ServiceLocator.SlabService.ModifySlabStageDependentData(Slab, StageSlabDependentDataTO.CreateMO(oldStageDependentData)[Slab]);
        }

        #endregion
    }
}
