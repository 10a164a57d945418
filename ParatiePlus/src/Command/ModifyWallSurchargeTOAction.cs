/*
 * Records an edit to one wall surcharge as an undoable action. The constructor snapshots the
 * surcharge and its stage-dependent data from WallSurchargeService and keeps clones of the
 * requested values. ExecuteCore applies the new snapshot and UnExecuteCore the old one, each
 * rebuilding model objects from the transfer objects. After either write, a MODIFY event carrying
 * the rebuilt surcharge is sent on the default WeakReferenceMessenger, so listeners see undo the
 * same way as the edit itself.
 */
using CommunityToolkit.Mvvm.Messaging;
using ParatiePlus.Event;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using System.Diagnostics;

namespace ParatiePlus.Command
{
    public class ModifyWallSurchargeTOAction : ParatiePlusAction
    {
        private WallSurchargeTO newWallSurchargeTO;
        private WallSurchargeTO oldWallSurchargeTO;
        private StageWallSurchargeDependentDataTO newStageDependentData;
        private StageWallSurchargeDependentDataTO oldStageDependentData;

        public ModifyWallSurchargeTOAction(WallSurchargeTO wallSurchargeTO, StageWallSurchargeDependentDataTO stageDependentData)
        {
            // StageId is the stage that is current at construction, captured once.
            StageId = ServiceLocator.ApplicationService.CurrentStage.Id;

            WallSurcharge WallSurcharge = ServiceLocator.WallSurchargeService.GetWallSurchargeById(wallSurchargeTO.Id);
            // This is read from the model before anything is applied, and it is the state that
            // undo restores.
            this.oldWallSurchargeTO = WallSurchargeTO.CreateTO(WallSurcharge);
            this.newWallSurchargeTO = WallSurchargeTO.Clone(wallSurchargeTO);

            this.oldStageDependentData = StageWallSurchargeDependentDataTO.CreateTO(WallSurcharge);
            this.newStageDependentData = StageWallSurchargeDependentDataTO.Clone(stageDependentData);

            Name = "ModifyWallSurchargeTOAction";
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
            // Unlike the line load action, a surcharge edit reports slope stability results as
            // still valid.
            return false;
        }

        public override bool HasDataChanged()
        {
            // Either the surcharge or its stage data differing is enough to count as a change.
            if (oldWallSurchargeTO.EqualsByContent(newWallSurchargeTO)
                && oldStageDependentData.EqualsByContent(newStageDependentData))
                return false;
            return true;
        }

        protected override void ExecuteCore()
        {
            WallSurcharge wallSurcharge = WallSurchargeTO.CreateMO(newWallSurchargeTO);
            ServiceLocator.WallSurchargeService.ModifyWallSurcharge(wallSurcharge);

            ServiceLocator.WallSurchargeService.ModifyWallSurchargeStageDependentData(wallSurcharge,
                StageWallSurchargeDependentDataTO.CreateMO(newStageDependentData)[wallSurcharge]);

            logger.Debug("EVENT SND - WallSurcharge Event - MODIFY");
            // The event is sent only after both the surcharge and its stage data have been
            // written. It carries the object built from the TO, not one read back from the
            // service.
            WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<ParatiePlusModel.Model.ModelObject.WallSurcharge>(EventType.MODIFY, wallSurcharge));
        }

        protected override void UnExecuteCore()
        {
            WallSurcharge wallSurcharge = WallSurchargeTO.CreateMO(oldWallSurchargeTO);
            ServiceLocator.WallSurchargeService.ModifyWallSurcharge(wallSurcharge);

            ServiceLocator.WallSurchargeService.ModifyWallSurchargeStageDependentData(wallSurcharge,
                StageWallSurchargeDependentDataTO.CreateMO(oldStageDependentData)[wallSurcharge]);

            logger.Debug("EVENT SND - WallSurcharge Event - MODIFY");
            WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<ParatiePlusModel.Model.ModelObject.WallSurcharge>(EventType.MODIFY, wallSurcharge));
        }

        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(ModifyWallSurchargeTOAction));
    }
}
