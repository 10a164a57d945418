/*
 * Backs the credits dialog by exposing the application version for binding and two commands that
 * close the attached view. The view must be given through the write-only View property before
 * either command runs, because both commands call Close on it directly.
 */
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Messaging.Messages;
using ParatiePlus.UI.View;
using log4net;
using System;
using System.Diagnostics;
using static ParatiePlus.Util.ServiceLocator;
using CommunityToolkit.Mvvm.Input;
using Window = System.Windows.Window;

namespace ParatiePlus.UI.ViewModel
{
    public class CreditsViewModel : MvvmlightCompatViewModel
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(CreditsViewModel));
        /// <summary>
        /// Null until View is assigned.
        /// </summary>
        private CreditsView _view;                                                      

        public const string VersionPropertyName = "Version";
        private RelayCommand _OkCommand;
        private RelayCommand _CancelCommand;
        /// <summary>
        /// Read from ApplicationService once, when the view model is constructed.
        /// </summary>
        private string _version = ApplicationService.VersionNumber;                                    

        public CreditsViewModel()
        {
        }

        public CreditsView View
        {
            set
            {
                _view = value;
            }
        }

        public String Version
        {
            get
            {
                return _version;
            }

            set
            {
                Set(VersionPropertyName, ref _version, value, true);
            }
        }

        public RelayCommand OkCommand
        {
            get
            {
                // Created on first read and then reused, so bindings always get the same command
                // instance.
                return _OkCommand
                       ?? (_OkCommand = new RelayCommand(ExecuteOkCommand));
            }
        }

        private void ExecuteOkCommand()
        {
            logger.Debug($"ExecuteOkCommand");

            _view.Close();
        }

        public RelayCommand CancelCommand
        {
            get
            {
                return _CancelCommand
                       ?? (_CancelCommand = new RelayCommand(ExecuteCancelCommand));
            }
        }

        private void ExecuteCancelCommand()
        {
            logger.Debug($"ExecuteCancelCommand");

            // Cancel behaves exactly like OK: nothing is rolled back, and the dialog just closes.
            _view.Close();
        }
    }
}
