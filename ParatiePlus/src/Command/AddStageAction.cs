using log4net;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model.ModelObject;
using System.Linq;
using System.Windows;

namespace ParatiePlus.Command
{
    /// <summary>
    /// Aggiunge ad una Design Section uno Stage e a ciascun elemento strutturale
    /// presente nella sezione aggiunge un dato per quello Stage appena creato.
    /// nel caso in cui lo Stage aggiunto nn sia l'ultimo, il dato strutturale viene
    /// replicato dallo Stage precedente.
    /// </summary>
    public class AddStageAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(AddStageAction));
        private DesignSection _designSection;
        private Stage _stage;
        private int _index;
        private bool _isInvalidatingAnalysis;

        public AddStageAction(DesignSection designSection)
            : this(designSection, designSection.StageList.Count, null, true)
        {
        }

        /// <summary>
        /// index is the position in StageList for the new stage; the short constructor passes
        /// Count, which appends it at the end.
        /// </summary>
        public AddStageAction(DesignSection designSection, int index, string stageName = null, bool isInvalidatingAnalysis = true)
        {
            _index = index;
            _stage = ServiceLocator.MainModelService.CreateNewStage(designSection, index);
            if (stageName != null)
                _stage.Name = stageName;

            this.StageId = _stage.Id;
            _designSection = designSection;
            Name = "AddStageAction";
            _isInvalidatingAnalysis = isInvalidatingAnalysis;

            //Check if user want to add a Stage after seimic stage
            int last = _designSection.StageList.Count - 1;
            // A stage placed past the current last one while seismic loads are on triggers a
            // warning, since seismic analysis is tied to the last stage. This reads
            // StageList[last], so the list must not be empty.
            if (_index > last && _designSection.StageList[last].Parent.SeismicOptions.IncludeSeismicLoads)
            {
                MessageBox.Show(SeismicOptionsRes.Warning_AddingLastStage.Replace("StageId", _stage.Name), GlobalRes.MessageBox_Warning, MessageBoxButton.OK);
            }
        }

        public override string Name { get; set; }

        public override bool IsInvalidatingAnalysis()
        {
            return _isInvalidatingAnalysis;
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
            return true;
        }

        protected override void ExecuteCore()
        {
            // Clamp the index so it never points past the end, even if stages were removed after
            // the action was built.
            if (_index > _designSection.StageList.Count)
                _index = _designSection.StageList.Count;

            // Set seismis load analysis on last stage
            if (_designSection.SeismicOptions.IncludeSeismicLoads && _index == _designSection.StageList.Count)
            {
                this._designSection.SeismicOptions.StageId = _stage.Id;
            }
            ServiceLocator.MainModelService.AddStageToDesignSection(_stage, _designSection, _index);
        }

        protected override void UnExecuteCore()
        {
            // Remove seismis load analysis if set on have deleted stage
            bool mustSetLastSeismicStage = false;
            // Check this before deleting, because afterwards the stage id is no longer in the
            // list.
            if (_designSection.SeismicOptions.IncludeSeismicLoads && _designSection.SeismicOptions.StageId == _stage.Id)
            {
                mustSetLastSeismicStage = true;
            }
            ServiceLocator.MainModelService.DeleteStage(_stage);

            // Set to last seismic stage
            if (mustSetLastSeismicStage)
            {
                this._designSection.SeismicOptions.IncludeSeismicLoads = true;
                // Move the seismic stage back to whatever stage is now last. This needs at least
                // one stage to remain.
                this._designSection.SeismicOptions.StageId = _designSection.StageList.Last().Id;
            }
        }
    }
}
