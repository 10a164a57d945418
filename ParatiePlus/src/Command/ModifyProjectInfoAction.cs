/*
 * Records an undoable edit of the project information. The constructor turns both the model's
 * current ProjectInfo and the caller's ProjectInfo into transfer objects. ExecuteCore and
 * UnExecuteCore each rebuild a ProjectInfo from one of them and pass it to
 * MainModelService.ModifyProjectInfo. The action is not tied to a stage and invalidates no
 * analysis.
 */
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.UI;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Command
{
    public class ModifyProjectInfoAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ModifyProjectInfoAction));

        private ProjectInfoTO oldProjectInfo;

        private ProjectInfoTO newProjectInfo;


        public ModifyProjectInfoAction(ProjectInfo projectInfo)
        {
            // Not tied to a stage, so StageId is -1 instead of the current stage's id.
            this.StageId = -1;

            ProjectInfo oldProjectInfo =  ServiceLocator.MainModelService.GetProjectInfo();
            this.oldProjectInfo = ProjectInfoTO.CreateTO(oldProjectInfo);

            // The new state goes through CreateTO rather than Clone, because the caller passes a
            // model object rather than a transfer object.
            this.newProjectInfo = ProjectInfoTO.CreateTO(projectInfo);

            Name = "ModifyProjectInfoAction";
        }

        public override string Name { get; set; }

        #region ParatiePlusAction Members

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
            bool res = true;
            // res ends up as the negation of the content comparison: true when the old and new
            // info differ, false when they match.
            if ( !oldProjectInfo.EqualsByContent(newProjectInfo)) res = true;
            else res = false;
          
            return res;
        }

        protected override void ExecuteCore()
        {
            ProjectInfo projectInfo = ProjectInfoTO.CreateMO(newProjectInfo);
            ServiceLocator.MainModelService.ModifyProjectInfo(projectInfo);
        }

        protected override void UnExecuteCore()
        {
            ProjectInfo newProjectInfo =  ProjectInfoTO.CreateMO(oldProjectInfo);
            ServiceLocator.MainModelService.ModifyProjectInfo(newProjectInfo);

        }

        #endregion
    }
}
