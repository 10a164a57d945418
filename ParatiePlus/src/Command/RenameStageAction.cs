/*
 * Renames a single stage as an undoable action. It stores the old name, the new name and the stage
 * Id, and looks the stage up by Id whenever ExecuteCore or UnExecuteCore applies one of the names
 * through the main model service. Renaming touches no analysis, stratigraphy, filtration or slope
 * stability results.
 */
using log4net;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model.ModelObject;
using System.Windows;

namespace ParatiePlus.Command
{
    public class RenameStageAction : ParatiePlusAction
    {
        #region Variables declaration

        private string _oldName;
        private string _newName;

        #endregion

        #region Constructors

        public RenameStageAction(Stage stage, string name)
        {
            StageId = stage.Id;

            // A name containing "&" is refused with a warning box and replaced by the current
            // name, so the new and old names match and HasDataChanged returns false; a null or
            // empty name skips this check and is stored as given.
            if (!string.IsNullOrEmpty(name) && name.Contains("&"))
            {
                MessageBox.Show("Il nome dello stage non può contenere il carattere \"&\".", GlobalRes.MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
                _newName = stage.Name;
            }
            else
            {
                _newName = name;
            }

            // Captured from the stage at construction time, and this is the name UnExecuteCore
            // restores.
            _oldName = stage.Name;
            Name = "RenameStageAction";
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
            return _newName != _oldName;
        }

        #endregion

        #region Undo/Redo implementation

        protected override void ExecuteCore()
        {
            Stage stage = ServiceLocator.MainModelService.GetStageById(StageId);

            ServiceLocator.MainModelService.RenameStage(stage, _newName);
        }

        protected override void UnExecuteCore()
        {
            Stage stage = ServiceLocator.MainModelService.GetStageById(StageId);

            ServiceLocator.MainModelService.RenameStage(stage, _oldName);
        }

        #endregion

        #region Log4Net variables

        private static readonly log4net.ILog logger = LogManager.GetLogger(typeof(RenameStageAction));

        #endregion
    }
}
