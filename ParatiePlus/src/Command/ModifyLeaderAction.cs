/*
 * Makes an undoable edit to one leader in the stage that is current at construction. The
 * constructor looks for the leader with the incoming id in that stage's leader list and copies it
 * as the old state. It clones the caller's transfer object as the new state. ExecuteCore and
 * UnExecuteCore look the stage up again by the saved StageId and pass a leader rebuilt from the
 * new or old copy to the leader service.
 */
using log4net;
using ParatiePlus.Properties;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using System.Linq;

namespace ParatiePlus.Command
{
    public class ModifyLeaderAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ModifyLeaderAction));

        private LeaderTO newLeaderTO;
        private LeaderTO oldLeaderTO;

        public ModifyLeaderAction(LeaderTO leaderTO) : base()
        {
            StageId = ServiceLocator.ApplicationService.CurrentStage.Id;
            // The leader is searched in the stage fetched by StageId, and FirstOrDefault gives
            // null if no leader has that id.
            Leader leader = ServiceLocator.MainModelService.GetStageById(StageId).LeaderList.Where(o => o.Id == leaderTO.Id).FirstOrDefault();
            // When no leader matched, the old copy is left null instead of calling CreateTO.
            oldLeaderTO = leader == null ? null : LeaderTO.CreateTO(leader);
            newLeaderTO = LeaderTO.Clone(leaderTO);

            Name = nameof(ModifyLeaderAction);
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
            // Equality by content between old and new copies means nothing would change.
            if (oldLeaderTO.EqualsByContent(newLeaderTO))
            {
                return false;
            }
            return true;
        }

        protected override void ExecuteCore()
        {
            // The stage is fetched by the saved id rather than the current stage, so execute and
            // undo target the same stage.
            Stage stage = ServiceLocator.MainModelService.GetStageById(StageId);
            Leader leader = LeaderTO.CreateMO(newLeaderTO);
            ServiceLocator.LeaderService.ModifyLeaderInStage(stage, leader);

        }

        protected override void UnExecuteCore()
        {
            Stage stage = ServiceLocator.MainModelService.GetStageById(StageId);
            Leader leader = LeaderTO.CreateMO(oldLeaderTO);
            ServiceLocator.LeaderService.ModifyLeaderInStage(stage, leader);
        }
    }
}
