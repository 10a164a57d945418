/*
 * Runs the slope-stability options dialog for one design section, holding a
 * SlopeStabilityAnalysisPropertyTO for binding. Init stores the design section, and the caller
 * assigns View separately. Ok runs ApplyModification and then Close, Apply runs only
 * ApplyModification, and Cancel only closes. Close needs View to be set, and it clears View
 * afterwards.
 */
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModel.Model;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.UI;
using QuaveVia;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using ParatiePlus.Event;
using ParatiePlus.Util;
using ParatiePlus.Command;
using ParatiePlusLocalization;
using System;
using log4net;


namespace ParatiePlus.UI.ViewModel
{
    public class SlopeStabilityOptionsViewModel : MvvmlightCompatViewModel
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(SlopeStabilityOptionsViewModel));
        public SlopeStabilityOptionsViewModel()
        {
            Console.WriteLine("******************* CONSTR SeismicOptionsViewModel()");
        }
        ~SlopeStabilityOptionsViewModel()
        {
            Console.WriteLine("******************* DESTR SeismicOptionsViewModel()");
            SlopeStabilityAnalysisPropertyTO = null;
           
        }

        /// <summary>
        /// Init only records the section. It does not fill SlopeStabilityAnalysisPropertyTO.
        /// </summary>
        public void Init(DesignSection designSection)
        {
            DesignSection = designSection;
        }

        public DesignSection DesignSection { set; get; }


        public const string CanCommitPropertyName = "CanCommit";
        /// <summary>
        /// Starts true, so the dialog is committable before anything sets it.
        /// </summary>
        private bool _canCommit = true;
        public bool CanCommit
        {
            get
            {
                return _canCommit;
            }

            set
            {
                Set(CanCommitPropertyName, ref _canCommit, value, true);
            }
        }

        SlopeStabilityOptionsView _view;
        public SlopeStabilityOptionsView View
        {
            get
            {
                return _view;
            }

            set
            {
                _view = value;
            }
        }

        #region Property definitions

        public const string _slopeStabilityAnalysisPropertyTOPropertyName = "SlopeStabilityAnalysisPropertyTO";
        private SlopeStabilityAnalysisPropertyTO _slopeStabilityAnalysisPropertyTO;
        public SlopeStabilityAnalysisPropertyTO SlopeStabilityAnalysisPropertyTO
        {
            get
            {
                return _slopeStabilityAnalysisPropertyTO;
            }

            set
            {
                Set(_slopeStabilityAnalysisPropertyTOPropertyName, ref _slopeStabilityAnalysisPropertyTO, value);
            }
        }


        #endregion














        #region Ok Command

        private RelayCommand _okCommand;
        public RelayCommand OkCommand
        {
            get { return _okCommand ?? (_okCommand = new RelayCommand(ExecuteOkCommand )); }
        }

        /// <summary>
        /// The modification runs before Close, because Close clears View.
        /// </summary>
        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");
            ApplyModification();
            Close();
        }
        #endregion Ok Command

        #region Apply Command

        private RelayCommand _applyCommand;
        public RelayCommand ApplyCommand
        {
            get { return _applyCommand ?? (_applyCommand = new RelayCommand(ExecuteApplyCommand)); }
        }

        private void ExecuteApplyCommand()
        {
            ApplyModification();
        }
        #endregion Apply Command



        #region Cancel Command

        private RelayCommand _cancelCommand;
        public RelayCommand CancelCommand
        {
            get { return _cancelCommand ?? (_cancelCommand = new RelayCommand(ExecuteCancelCommand)); }
        }

        private void ExecuteCancelCommand()
        {
            Close();
        }
        #endregion Cancel Command

        /// <summary>
        /// View must be non-null here. After View is cleared, a second Close without a new View
        /// assignment fails on the null reference.
        /// </summary>
        public void Close()
        {
            View.Close();
            View = null;
        }
        private void ApplyModification()
        {
        }

        
    }
}
