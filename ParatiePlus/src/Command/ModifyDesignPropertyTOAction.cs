/*
 * Sets the design property of the design section that owns the current stage, as an undoable
 * action. The constructor fixes that section and keeps the given transfer object. It snapshots the
 * section's existing property as a transfer object. When the section has none, the snapshot is
 * built from a fresh DesignProperty with a new GUID, so undo installs that default rather than
 * leaving the section without one. ExecuteCore and UnExecuteCore each turn a transfer object into
 * a model object and pass it to ModifyDesignProperties.
 */
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Command
{
    public class ModifyDesignPropertyTOAction : ParatiePlusAction
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ModifyDesignPropertyTOAction));

        private DesignSection designSection;
        private DesignPropertyTO newDesignProperties;
        private DesignPropertyTO oldDesignProperties;

        public ModifyDesignPropertyTOAction(DesignPropertyTO designPropertyTO)
        {
            this.StageId = -1;
            // The section is chosen once from the current stage at construction. Changing the
            // current stage later does not redirect execute or undo.
            this.designSection = ServiceLocator.ApplicationService.CurrentStage.Parent;
            this.newDesignProperties = designPropertyTO;
            oldDesignProperties = DesignPropertyTO.CreateTO(designSection.DesignProperty != null ?
                designSection.DesignProperty :
                new DesignProperty(GuidGenerator.GenerateNewGuid()));
            this.Name = "ModifyDesignPropertyTOAction";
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
            // Content equality decides the result, so a re-submitted unchanged property reports no
            // change.
            if (newDesignProperties.EqualsByContent(oldDesignProperties))
            { return false; }

            return true;
        }

        protected override void ExecuteCore()
        {
            DesignProperty newDPMO = DesignPropertyTO.CreateMO(newDesignProperties);
            ServiceLocator.MainModelService.ModifyDesignProperties(designSection, newDPMO);


        }
        protected override void UnExecuteCore()
        {
            DesignProperty oldDPMO = DesignPropertyTO.CreateMO(oldDesignProperties);
            ServiceLocator.MainModelService.ModifyDesignProperties(designSection, oldDPMO);
        }

    }
}
