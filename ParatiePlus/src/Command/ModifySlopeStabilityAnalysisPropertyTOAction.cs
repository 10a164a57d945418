/*
 * Records a change to the current stage's slope stability analysis properties as an undoable
 * action. The constructor stores the stage id and a transfer-object snapshot of the properties as
 * they were before the change. Execute and undo each rebuild a model object from their own
 * snapshot and hand it to the main model service for the stage found by that id. Only slope
 * stability results are reported as invalidated; analysis, stratigraphy and filtration stay
 * untouched.
 */
using System.Windows;
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Command
{
    public class ModifySlopeStabilityAnalysisPropertyTOAction : ParatiePlusAction
    {
        private readonly DesignSection designSection;

        private readonly SlopeStabilityAnalysisPropertyTO newSlopeProperties;

        private readonly SlopeStabilityAnalysisPropertyTO oldSlopeProperties;
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ModifySlopeStabilityAnalysisPropertyTOAction));

        public ModifySlopeStabilityAnalysisPropertyTOAction(SlopeStabilityAnalysisPropertyTO
            slopeStabilityAnalysisPropertyTO)
        {
            StageId = ServiceLocator.ApplicationService.CurrentStage.Id;
            Stage stage = ServiceLocator.ApplicationService.CurrentStage;
            designSection = ServiceLocator.ApplicationService.CurrentStage.Parent;
            newSlopeProperties = slopeStabilityAnalysisPropertyTO;
            // When the stage has no properties yet, the old snapshot comes from a freshly created
            // property object with a new id. Undo therefore restores default values rather than a
            // null.
            oldSlopeProperties =
                SlopeStabilityAnalysisPropertyTO.CreateTO(stage.SlopeStabilityAnalysisProperty != null ? stage.SlopeStabilityAnalysisProperty : new SlopeStabilityAnalysisProperty(ParatiePlusModel.Model.GuidGenerator.GenerateNewGuid(), ServiceLocator.MainModelService.GetProject()));
            Name = nameof(ModifySlopeStabilityAnalysisPropertyTOAction);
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
            return true;
        }

        public override bool HasDataChanged()
        {
            // The action counts as a change only when the two snapshots differ by content.
            if (newSlopeProperties.EqualsByContent(oldSlopeProperties))
                return false;
            return true;
        }

        protected override void ExecuteCore()
        {
            var sectionTO = SlopeStabilityAnalysisPropertyTO.CreateMO(newSlopeProperties);
            // The stage is fetched by the id stored at construction, not by the current stage.
            // Redo after switching stages still targets the stage that was current when the action
            // was made.
            var stage = ServiceLocator.MainModelService.GetStageById(StageId);
            ServiceLocator.MainModelService.ModifySlopeStabilityAnalysisProperties(stage, sectionTO);
        }

        protected override void UnExecuteCore()
        {
            var sectionTO = SlopeStabilityAnalysisPropertyTO.CreateMO(oldSlopeProperties);
            // Undo looks the stage up the same way and writes the old snapshot, so the pre-change
            // properties return to that stage.
            var stage = ServiceLocator.MainModelService.GetStageById(StageId);
            ServiceLocator.MainModelService.ModifySlopeStabilityAnalysisProperties(stage, sectionTO);
        }
    }
}
