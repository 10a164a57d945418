/*
 * Backs the leader property dialog. Init wraps a model Leader in a LeaderTO that the view binds
 * to, and three lazily built commands act on it. OK and Apply both send the current LeaderTO to
 * the command manager as a ModifyLeaderAction, and OK then closes the view. Cancel closes the view
 * without sending anything, and the View setter must be called before any closing command runs.
 */
using log4net;
using ParatiePlus.Command;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlusModel.Model.ModelObject;
using System.Windows;

namespace ParatiePlus.UI.ViewModel{

    public class LeaderPropertyViewModel : MvvmlightCompatViewModel{

        private static readonly ILog logger = LogManager.GetLogger(typeof(LeaderPropertyViewModel));

        /// <summary>
        /// Write-only reference set through View; ExecuteOkCommand and ExecuteCancelCommand call
        /// Close on it.
        /// </summary>
        private LeaderPropertyView _view;
               
        public const string _leaderTOPropertyName = "LeaderTO";
        private LeaderTO _leaderTO;


        private CommunityToolkit.Mvvm.Input.RelayCommand _OkCommand;
        private CommunityToolkit.Mvvm.Input.RelayCommand _ApplyCommand;
        private CommunityToolkit.Mvvm.Input.RelayCommand _CancelCommand;

        public LeaderPropertyViewModel()
        {
            LeaderTO = null;
        }

        public LeaderPropertyView View
        {
            set {_view = value; }
        }

        public void Init(Leader leader)
        {
            // Assigns through the LeaderTO property, not the field, so the value passes through
            // the base Set together with the property name.
            LeaderTO = LeaderTO.CreateTO(leader);
        }

        public LeaderTO LeaderTO
        {
            get
            {
                return _leaderTO;
            }

            set
            {
                Set(_leaderTOPropertyName, ref _leaderTO, value);
            }
        }

        public CommunityToolkit.Mvvm.Input.RelayCommand OkCommand
        {
            get
            {
                // Created on first read and cached, so every binding gets the same command
                // instance.
                return _OkCommand
                    ?? (_OkCommand = new CommunityToolkit.Mvvm.Input.RelayCommand(ExecuteOkCommand));
            }
        }

        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");
            ApplyModification();
            _view.Close();
        }

        public CommunityToolkit.Mvvm.Input.RelayCommand ApplyCommand
        {
            get
            {
                return _ApplyCommand
                    ?? (_ApplyCommand = new CommunityToolkit.Mvvm.Input.RelayCommand(ExecuteApplyCommand));
            }
        }

        private void ExecuteApplyCommand()
        {
            logger.Debug("ExecuteOkCommand");
            ApplyModification();
        }

        public CommunityToolkit.Mvvm.Input.RelayCommand CancelCommand
        {
            get
            {
                return _CancelCommand
                    ?? (_CancelCommand = new CommunityToolkit.Mvvm.Input.RelayCommand(ExecuteCancelCommand));
            }
        }

        private void ExecuteCancelCommand()
        {
            logger.Debug("ExecuteCancelCommand");
            _view.Close();
        }

        private void ApplyModification()
        {
            // Sends the LeaderTO as it stands when the command runs, so Apply can register several
            // actions while the user keeps editing.
            CommandManager.RegisterActionRequest(new ModifyLeaderAction(LeaderTO));
        }
    }
}
