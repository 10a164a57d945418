/*
 * Backs the soil summary options dialog by editing a private clone of the application-wide
 * SoilSummaryOptions, so the shared setting changes only when it is published. Apply publishes a
 * fresh clone, OK publishes and then closes, and Cancel closes without publishing. The view
 * arrives through the write-only View property and must be set before OK or Cancel runs.
 */
using System;
using System.Windows;
using SolreNix;
using CommunityToolkit.Mvvm.Input;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.Component;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModelChecker;

namespace ParatiePlus.UI.ViewModel {
    /// <summary>
    /// Adapt for ForPlus_II
    /// </summary>
    public class SoilSummaryTableViewModel : MvvmlightCompatViewModel {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(SoilSummaryTableViewModel));

        SoilSummaryTableView _view;

        /// <summary>
        /// Because Init clones in the constructor, the dialog starts from the options in effect
        /// when the instance is created.
        /// </summary>
        public SoilSummaryTableViewModel() {
            Init();
            Console.WriteLine("******************* CONSTR SoilSummaryTableViewModel()");
        }
        ~SoilSummaryTableViewModel() {
            Console.WriteLine("******************* DESTR SoilSummaryTableViewModel()");
        }
        private void Init() {
            this.SoilSummaryOptionsTO = TransferObject.SoilSummaryOptionsTO.Clone(ParatiePlus.Util.ServiceLocator.ApplicationService.SoilSummaryOptions);
        }
        public SoilSummaryTableView View {
            set { _view = value; }
        }

        public const string SoilSummaryOptionsTOPropertyName = "SoilSummaryOptionsTO";
        private SoilSummaryOptionsTO _soilSummaryOptionsTO = null;
        public SoilSummaryOptionsTO SoilSummaryOptionsTO {
            get { return _soilSummaryOptionsTO; }
            set {
                Set<SoilSummaryOptionsTO>(SoilSummaryOptionsTOPropertyName, ref _soilSummaryOptionsTO, value, broadcast: false);
            }
        }







        private RelayCommand _okCommand;
        public RelayCommand OkCommand {
            get {
                return _okCommand ?? (_okCommand = new RelayCommand(ExecuteOkCommand));
            }
        }

        private void ExecuteOkCommand() {
            logger.Debug("ExecuteOkCommand");
            ApplyModification();
            // Closing comes after ApplyModification, so the options are published before the view
            // goes away.
            _view.Close();
        }



        private RelayCommand _applyCommand;
        public RelayCommand ApplyCommand {
            get {
                return _applyCommand ?? (_applyCommand = new RelayCommand(ExecuteApplyCommand));
            }
        }

        /// <summary>
        /// Publishes without closing; later edits stay in the local copy until the next Apply or
        /// OK.
        /// </summary>
        private void ExecuteApplyCommand() {
            logger.Debug("ExecuteApplyCommand");
            ApplyModification();
        }


        private RelayCommand _cancelCommand;
        public RelayCommand CancelCommand {
            get {
                return _cancelCommand ?? (_cancelCommand = new RelayCommand(ExecuteCancelCommand));
            }
        }

        private void ExecuteCancelCommand() {
            logger.Debug("ExecuteCancelCommand");
            _view.Close();
            // Only Cancel clears the view reference; OK leaves it set.
            _view = null;
        }

        /// <summary>
        /// Publishes a copy of this instance's options object. Edits made after Apply
        /// therefore stay local until the next Apply or OK.
        /// </summary>
        private void ApplyModification() {
            ParatiePlus.Util.ServiceLocator.ApplicationService.SoilSummaryOptions = TransferObject.SoilSummaryOptionsTO.Clone(this.SoilSummaryOptionsTO);
        }
    }
}
