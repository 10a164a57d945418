/*
 * Records an undoable change of a stage's name and number of subincrements. The old values are
 * read from the stage at construction. Execute and undo look the stage up by id and write the new
 * or the old pair through the main model service.
 */
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Command
{
    public class ModifyStageAction : ParatiePlusAction
    {
        private string _oldName;
        private string _newName;
        private int _oldSubincrements;
        private int _newSubincrements;

        private static readonly ILog logger = LogManager.GetLogger(typeof(ModifyStageAction));

        public ModifyStageAction(Stage stage, string name, int subincrements)
        {
            StageId = stage.Id;
            _newName = name;
            _oldName = stage.Name;
            _newSubincrements = subincrements;
            _oldSubincrements = stage.Subincrements;
            Name = nameof(ModifyStageAction);
        }

        public override string Name { get; set; }

        public override bool IsInvalidatingAnalysis()
        {
            // Only a change in subincrements invalidates the analysis; a rename alone does not.
            return _newSubincrements != _oldSubincrements;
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
            // A change in either value counts as a data change, so a rename is still recorded on
            // the undo stack even though it invalidates nothing.
            return _newName != _oldName || _newSubincrements != _oldSubincrements;
        }

        protected override void ExecuteCore()
        {
            var stage = ServiceLocator.MainModelService.GetStageById(StageId);
            ServiceLocator.MainModelService.ModifyPropertiesOfStage(stage, _newName, _newSubincrements);
        }

        protected override void UnExecuteCore()
        {
            var stage = ServiceLocator.MainModelService.GetStageById(StageId);
            ServiceLocator.MainModelService.ModifyPropertiesOfStage(stage, _oldName, _oldSubincrements);
        }
    }
}
