using CommunityToolkit.Mvvm.Input;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;

namespace ParatiePlus.UI.ViewModel
{
    /// <summary>
    /// View model of the cut-level dialog: one row per stage of the current design section with
    /// its Zcut (active flag and elevation), edited like the dredge dialog.
    /// </summary>
    public class ZcutPropertyViewModel : MvvmlightCompatViewModel
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(ZcutPropertyViewModel));

        private ZcutPropertyView _view;

        public ZcutPropertyViewModel()
        {
            var design = ServiceLocator.ApplicationService.CurrentStage?.Parent;
            if (design != null)
            {
                var prop = design.AnalysisProperty != null ? design.AnalysisProperty :
                    new ParatiePlusModel.Model.ModelObject.AnalysisProperty(ParatiePlusModel.Model.GuidGenerator.GenerateNewGuid());
                AnalysisPropertyTO = AnalysisPropertyTO.CreateTO(prop);

                StageActivation = new DredTBRowsAnalysisProperty();
                var sapddata = StageAnalysisPropertyDependentDataTO.CreateTO(prop);
                foreach (var stage in design.StageList)
                {
                    StageActivation.Add(new DredTBRowAnalysisProperty(stage, sapddata.Data[stage]));
                }
            }
        }

        /// <summary>
        /// Write-only: the view hands itself in so the commands can close it.
        /// </summary>
        public ZcutPropertyView View
        {
            set => _view = value;
        }

        public const string AnalysisPropertyTOPropertyName = "AnalysisPropertyTO";
        private AnalysisPropertyTO _analysisPropertyTO;
        public AnalysisPropertyTO AnalysisPropertyTO
        {
            get => _analysisPropertyTO;
            set => Set<AnalysisPropertyTO>(AnalysisPropertyTOPropertyName, ref _analysisPropertyTO, value, false);
        }

        public const string StageActivationPropertyName = "StageActivation";
        private DredTBRowsAnalysisProperty _stageActivation;
        public DredTBRowsAnalysisProperty StageActivation
        {
            get => _stageActivation;
            set => Set<DredTBRowsAnalysisProperty>(StageActivationPropertyName, ref _stageActivation, value, true);
        }

        public const string IsCommittablePropertyName = "IsCommittable";
        private bool _isCommittable = true;
        public bool IsCommittable
        {
            get => _isCommittable;
            set => Set<bool>(IsCommittablePropertyName, ref _isCommittable, value, false);
        }

        private RelayCommand _okCommand;
        public RelayCommand OkCommand => _okCommand ?? (_okCommand = new RelayCommand(ExecuteOkCommand));
        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");
            ApplyModification();
            _view.Close();
        }

        private RelayCommand _applyCommand;
        public RelayCommand ApplyCommand => _applyCommand ?? (_applyCommand = new RelayCommand(ExecuteApplyCommand));
        private void ExecuteApplyCommand()
        {
            logger.Debug("ExecuteApplyCommand");
            ApplyModification();
        }

        private RelayCommand _cancelCommand;
        public RelayCommand CancelCommand => _cancelCommand ?? (_cancelCommand = new RelayCommand(ExecuteCancelCommand));
        private void ExecuteCancelCommand()
        {
            logger.Debug("ExecuteCancelCommand");
            _view.Close();
            _view = null;
        }

        /// <summary>
        /// Rebuilds the per-stage data from the grid rows and submits it as an undoable command.
        /// </summary>
        private void ApplyModification()
        {
            AnalysisPropertyTO.StageAnalysisPropertyDependentDataTO.Data.Clear();
            foreach (var item in _stageActivation)
            {
                var data = ServiceLocator.CloneService.CloneAnalysisPropertyDependentData(item.Data);
                AnalysisPropertyTO.StageAnalysisPropertyDependentDataTO.Data.Add(item.Stage, data);
            }
            ParatiePlus.Command.CommandManager.RegisterActionRequest(new ParatiePlus.Command.ModifyAnalysisPropertyTOAction(AnalysisPropertyTO));
        }

        /// <summary>
        /// Called after each row edit: an active cut needs an elevation (the slope stability run
        /// stops on an active Zcut without one), so OK and Apply stay disabled until each has it.
        /// </summary>
        public void CheckZcut()
        {
            bool committable = true;
            if (StageActivation != null)
            {
                foreach (var row in StageActivation)
                {
                    if (row.Data.Zcut != null && row.Data.Zcut.Active && (row.Data.Zcut.Quota == null || row.Data.Zcut.Quota.Value == null))
                    {
                        committable = false;
                    }
                }
            }
            IsCommittable = committable;
        }
    }
}
