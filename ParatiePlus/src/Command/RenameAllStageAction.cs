/*
 * Renames every stage of a design section to a sequential default name as one undoable action. The
 * constructor records the current and new name of each stage, keyed by the Stage object.
 * ExecuteCore and UnExecuteCore each hand the whole new or old map to the main model service in a
 * single call. None of the invalidation queries report an effect on analysis, stratigraphy,
 * filtration or slope stability results.
 */
using log4net;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using System.Windows;

namespace ParatiePlus.Command
{
    public class RenameAllStageAction : ParatiePlusAction
    {
        #region Variables declaration

        private DesignSection _designSection;
        /// <summary>
        /// Keyed by Stage instance, so renaming applies to the exact objects present when the
        /// action was built; stages added later are in neither map.
        /// </summary>
        private Dictionary<Stage, string> _oldNamesByStage;
        private Dictionary<Stage, string> _newNamesByStage;

        #endregion

        #region Constructors

        public RenameAllStageAction(DesignSection designSection)
        {
            StageId = -1;
            _designSection = designSection;
            _oldNamesByStage = new Dictionary<Stage, string>();
            _newNamesByStage = new Dictionary<Stage, string>();

            // Numbering starts at 1 and follows StageList order, e.g. three stages become "Stage
            // 1", "Stage 2" and "Stage 3"; a stage listed twice would make Dictionary.Add throw.
            int newIndexOfStage = 1;
            foreach (Stage stage in designSection.StageList)
            {
                _oldNamesByStage.Add(stage, stage.Name);
                _newNamesByStage.Add(stage, "Stage " + newIndexOfStage.ToString());

                newIndexOfStage++;
            }
            Name = "RenameAllStageAction";
        }

        #endregion

        #region IParatiePlusAction members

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
            return _newNamesByStage != _oldNamesByStage;
        }

        #endregion

        #region Undo/Redo implementation

        protected override void ExecuteCore()
        {
            ServiceLocator.MainModelService.RenameStages(_newNamesByStage);
        }

        protected override void UnExecuteCore()
        {
            ServiceLocator.MainModelService.RenameStages(_oldNamesByStage);
        }

        #endregion

        #region Log4Net variables

        private static readonly log4net.ILog logger = LogManager.GetLogger(typeof(RenameAllStageAction));

        #endregion
    }
}
