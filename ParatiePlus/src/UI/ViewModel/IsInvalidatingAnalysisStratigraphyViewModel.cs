/*
 * Backs a confirmation dialog about the analysis stratigraphy. The dialog offers three choices,
 * and each one passes its ResultEnum to the registered callback before closing the View. Init
 * picks which message and buttons show, based on a numeric type. The View and the callback must
 * both be set before any command runs, because the commands use them without checks.
 */
using CommunityToolkit.Mvvm.Input;
using log4net;
using ParatiePlus.UI.View;
using System;
using System.Windows;

namespace ParatiePlus.UI.ViewModel
{
    public class IsInvalidatingAnalysisStratigraphyViewModel : MvvmlightCompatViewModel
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(IsInvalidatingAnalysisStratigraphyViewModel));

        public IsInvalidatingAnalysisStratigraphyViewModel()
        {
            Console.WriteLine("******************* CONSTR IsInvalidatingAnalysisStratigraphyViewModel()");
        }
        ~IsInvalidatingAnalysisStratigraphyViewModel()
        {
            Console.WriteLine("******************* DESTR IsInvalidatingAnalysisStratigraphyViewModel()");
        }

        /// <summary>
        /// Type 1 hides the no-reset message and the Continue button. Type 2 hides only the reset
        /// message. Any other value hides nothing.
        /// </summary>
        public void Init(int type)
        {
            if (type == 1)
            {
                View.MessageNotNeedReset_Label.Visibility = Visibility.Collapsed;
                View.Continue_Button.Visibility = Visibility.Collapsed;
            }

            if (type == 2)
            {
                View.MessageNeedReset_Label.Visibility = Visibility.Collapsed;
            }
        }

        public IsInvalidatingAnalysisStratigraphyView View { get; set; }

        private RelayCommand _cancelOperation_Command;
        public RelayCommand CancelOperation_Command
        {
            get
            {
                return _cancelOperation_Command ?? (_cancelOperation_Command = new RelayCommand(
                    ExecuteCancelOperation_Command));
            }
        }

        /// <summary>
        /// The callback runs before the dialog closes, so it sees the choice while the view is
        /// still open.
        /// </summary>
        private void ExecuteCancelOperation_Command()
        {
            logger.Debug("ExecuteCancelOperation_Command");
            UserResponseCallBack(ResultEnum.ABORT_OPERATION);
            View.Close();
        }

        private RelayCommand _continueReset_Command;
        public RelayCommand ContinueReset_Command
        {
            get
            {
                return _continueReset_Command ?? (_continueReset_Command = new RelayCommand(
                    ExecuteContinueReset_Command));
            }
        }

        private void ExecuteContinueReset_Command()
        {
            logger.Debug("ExecuteContinueReset_Command");
            UserResponseCallBack(ResultEnum.CONTINUE_AND_RESET);
            View.Close();
        }

        private RelayCommand _continueNotReset_Command;
        public RelayCommand ContinueNotReset_Command
        {
            get
            {
                return _continueNotReset_Command ?? (_continueNotReset_Command = new RelayCommand(
                    ExecuteContinueNotReset_Command));
            }
        }

        private void ExecuteContinueNotReset_Command()
        {
            logger.Debug("ExecuteContinueNotReset_Command");
            UserResponseCallBack(ResultEnum.CONTINUE_WITHOUT_RESET);
            View.Close();
        }

        /// <summary>
        /// Set through SetUserResponseCallBack. If it is null when a command runs, invoking it
        /// throws before View.Close is reached.
        /// </summary>
        private Action<ResultEnum> UserResponseCallBack;
        public void SetUserResponseCallBack(Action<ResultEnum> callback)
        {
            UserResponseCallBack = callback;
        }
    }
}
