/*
 * Backs a license dialog that holds no data of its own: its OK and Cancel commands are built
 * lazily and both just log and close the view, so the two buttons behave alike.
 */
using log4net;
using ParatiePlus.UI.View;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Windows;


namespace ParatiePlus.UI.ViewModel
{
    public class LicenseViewModel : MvvmlightCompatViewModel
    {

        private static readonly ILog logger = LogManager.GetLogger(typeof(LicenseViewModel));

        /// <summary>
        /// Set only through the write-only View property; both commands call Close on it, so it
        /// must be assigned before either runs.
        /// </summary>
        private LicenseView _view;

        private CommunityToolkit.Mvvm.Input.RelayCommand _OkCommand;
        private CommunityToolkit.Mvvm.Input.RelayCommand _CancelCommand;

        public LicenseViewModel()
        {         
        }

        public LicenseView View
        {
            set { _view = value; }
        }
  
        public CommunityToolkit.Mvvm.Input.RelayCommand OkCommand
        {
            get
            {
                // Built on first read and kept, so repeated binding reads return the same command.
                return _OkCommand
                    ?? (_OkCommand = new CommunityToolkit.Mvvm.Input.RelayCommand(ExecuteOkCommand));
            }
        }
        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");

            _view.Close();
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


    }
}
