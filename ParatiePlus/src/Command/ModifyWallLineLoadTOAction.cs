/*
 * Records an edit to one wall line load as an undoable action. The constructor takes the load's
 * current state from WallLineLoadService and keeps a clone of the requested state, each with its
 * stage-dependent data. ExecuteCore writes the new snapshot back through the service, and
 * UnExecuteCore writes the old one. Each time, model objects are rebuilt from the transfer
 * objects. HasDataChanged compares the two snapshots so that an edit with no effect can be
 * recognised.
 */
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Command
{
    public class ModifyWallLineLoadTOAction : ParatiePlusAction
    {
        private readonly WallLineLoadTO newWallLineLoadTO;
        private readonly WallLineLoadTO oldWallLineLoadTO;
        private readonly StageWallLineLoadDependentDataTO newStageDependentData;
        private readonly StageWallLineLoadDependentDataTO oldStageDependentData;

        public ModifyWallLineLoadTOAction(WallLineLoadTO wallLineLoadTO, StageWallLineLoadDependentDataTO stageDependentData)
        {
            // StageId records the stage that is current at construction. The execute and undo
            // paths here do not read it.
            StageId = ServiceLocator.ApplicationService.CurrentStage.Id;

            WallLineLoad WallLineLoad = ServiceLocator.WallLineLoadService.GetWallLineLoadById(wallLineLoadTO.Id);
            // This is read from the model before anything is applied, so undo restores the values
            // as they were before this action ran.
            this.oldWallLineLoadTO = WallLineLoadTO.CreateTO(WallLineLoad);
            this.newWallLineLoadTO = WallLineLoadTO.Clone(wallLineLoadTO);

            this.oldStageDependentData = StageWallLineLoadDependentDataTO.CreateTO(WallLineLoad);
            this.newStageDependentData = StageWallLineLoadDependentDataTO.Clone(stageDependentData);

            Name = "ModifyWallLineLoadTOAction";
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
            return true;
        }

        public override bool HasDataChanged()
        {
            // A difference in either the load itself or its stage data counts as a change. Only
            // when both compare equal by content is the action a no-op.
            if (oldWallLineLoadTO.EqualsByContent(newWallLineLoadTO)
                && oldStageDependentData.EqualsByContent(newStageDependentData))
                return false;
            return true;
        }

        protected override void ExecuteCore()
        {
            WallLineLoad WallLineLoad = WallLineLoadTO.CreateMO(newWallLineLoadTO);
            ServiceLocator.WallLineLoadService.ModifyWallLineLoad(WallLineLoad);

            // The load properties are written first, then its stage data. CreateMO builds a
            // collection indexed by the load, and the entry for this load is the data passed to
            // the service.
            ServiceLocator.WallLineLoadService.ModifyWallLineLoadStageDependentData(WallLineLoad,
                StageWallLineLoadDependentDataTO.CreateMO(newStageDependentData)[WallLineLoad]);
        }

        protected override void UnExecuteCore()
        {
            WallLineLoad WallLineLoad = WallLineLoadTO.CreateMO(oldWallLineLoadTO);
            ServiceLocator.WallLineLoadService.ModifyWallLineLoad(WallLineLoad);

            ServiceLocator.WallLineLoadService.ModifyWallLineLoadStageDependentData(WallLineLoad,
                StageWallLineLoadDependentDataTO.CreateMO(oldStageDependentData)[WallLineLoad]);
        }
    }
}
