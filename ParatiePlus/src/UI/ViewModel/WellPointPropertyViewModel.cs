/*
 * Backs a dialog for editing a well point's properties. Init fills WellPointTO from a WellPoint
 * and looks up that well point's Stage through the service locator, and the view binds to both.
 * The Ok and Apply commands hand WellPointTO to the command manager as a modification action. The
 * Ok and Cancel commands then close the view and clear the reference to it, so View must be
 * assigned before either of them runs.
 */
using CommunityToolkit.Mvvm.Input;
using log4net;
using ParatiePlus.Command;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.UI.ViewModel
{
    public class WellPointPropertyViewModel : MvvmlightCompatViewModel
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(WellPointPropertyViewModel));
        private WellPointPropertyView _view;

        public WellPointPropertyView View
        {
            get => _view;
            set => _view = value;
        }

        public const string _stagePropertyName = "Stage";
        private Stage? _stage = null;
        public Stage? Stage
        {
            get
            {
                return _stage;
            }
            set
            {
                // Set stores the value under the "Stage" name so bindings to Stage are notified of
                // the change.
                Set(_stagePropertyName, ref _stage, value);
            }
        }

        private bool _canCommit = true;
        public const string CanCommitPropertyName = "CanCommit";
        public bool CanCommit
        {
            get
            {
                return _canCommit;
            }

            set
            {
                // The bool from Set, which tells whether the value changed, is not needed here.
                _ = Set(CanCommitPropertyName, ref _canCommit, value);
            }
        }

        private const string _wellpointTOPropertyName = "WellPointTO";
        private WellPointTO? _wellPointTO;
        public WellPointTO? WellPointTO
        {
            get
            {
                return _wellPointTO;
            }
            set
            {
                Set(_wellpointTOPropertyName, ref _wellPointTO, value);
            }
        }

        private RelayCommand? _okCommand;
        public RelayCommand OkCommand
        {
            get
            {
                // The command is created on first read and the same instance is returned
                // afterwards, so bindings keep one object.
                return _okCommand ?? (_okCommand = new RelayCommand(ExecuteOkCommand));
            }
        }

        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");
            // The modification is registered before the view closes, so Ok amounts to Apply
            // followed by Cancel.
            ApplyModification();
            Close();
        }

        private RelayCommand? _applyCommand;
        public RelayCommand ApplyCommand
        {
            get
            {
                return _applyCommand ?? (_applyCommand = new RelayCommand(ExecuteApplyCommand));
            }
        }

        private void ExecuteApplyCommand()
        {
            ApplyModification();
        }

        private RelayCommand? _cancelCommand;
        public RelayCommand CancelCommand
        {
            get
            {
                return _cancelCommand ?? (_cancelCommand = new RelayCommand(ExecuteCancelCommand));
            }
        }

        private void ExecuteCancelCommand()
        {
            Close();
        }

        public void Close()
        {
            View.Close();
            // Dropping the reference leaves View null, so a later Close needs a new View assigned
            // first.
            View = null!;
        }

        public void Init(WellPoint wellPoint)
        {
                WellPointTO = WellPointTO.CreateTO(wellPoint);
                // The stage is looked up by the well point's Id rather than taken from the
                // WellPoint object.
                Stage = ServiceLocator.WellPointService.GetStageByWellPointId(wellPoint.Id);
        }

        private void ApplyModification()
        {
            // Apply submits whatever WellPointTO holds at the moment of the call, wrapped in a
            // ModifyWellPointTOAction.
            CommandManager.RegisterActionRequest(new ModifyWellPointTOAction(WellPointTO));
        }
        
        private bool CheckIfCanCommit()
        {
            return true;
        }

        public WellPointPropertyViewModel()
        {
            System.Console.WriteLine("******************* CONSTR WellPointPropertyViewModel()");
        }

        ~WellPointPropertyViewModel()
        {
            System.Console.WriteLine("******************* DESTR WellPointPropertyViewModel()");
        }

    }
}
