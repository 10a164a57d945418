/*
 * Backs a small dialog that computes a stiffness value from either of two input sets and stores it
 * in ResultValue. The view's Cordolo control decides which set applies: when it is enabled, Ec, T
 * and D give Ec·(T/D)³; otherwise Kcrimp divided by B. Init fills Ec, T and D with defaults
 * converted into the current unit system. ResultCommand checks the active inputs and then
 * computes. OkCommand computes and closes the view, and CancelCommand closes it without computing.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ParatiePlus.Event;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;
using log4net;
using ParatiePlusLocalization;
using Environment = ParatiePlusModel.Model.Environment;


namespace ParatiePlus.UI.ViewModel
{
    /// <summary>
    ///     This class contains properties that a View can data bind to.
    /// </summary>
    public class StiffnessCalculatePropertyViewModel : MvvmlightCompatViewModel
    {
        #region Private Fields

        private static readonly ILog logger = LogManager.GetLogger(typeof (StiffnessCalculatePropertyViewModel));

        #endregion

        #region Public Fields

        /// <summary>
        /// The <see cref="CordoloSommitale" /> property's name.
        /// </summary>
        public const string CordoloSommitalePropertyName = "CordoloSommitale";

        private bool _cordoloSommitale;

        /// <summary>
        /// The <see cref="Palancole" /> property's name.
        /// </summary>
        public const string PalancolePropertyName = "Palancole";

        private bool _palancole;

        /// <summary>
        /// The <see cref="ResultValue" /> property's name.
        /// </summary>
        public const string ResultValuePropertyName = "ResultValue";

        /// <summary>
        /// The <see cref="Ec" /> property's name.
        /// </summary>
        public const string EcPropertyName = "Ec";

        /// <summary>
        /// The <see cref="Tvalue" /> property's name.
        /// </summary>
        public const string TvaluePropertyName = "Tvalue";

        /// <summary>
        /// The <see cref="Dvalue" /> property's name.
        /// </summary>
        public const string DvaluePropertyName = "Dvalue";

        /// <summary>
        /// The <see cref="Kcrimpvalue" /> property's name.
        /// </summary>
        public const string KcrimpvaluePropertyName = "Kcrimpvalue";

        /// <summary>
        /// The <see cref="Bvalue" /> property's name.
        /// </summary>
        public const string BvaluePropertyName = "Bvalue";

        /// <summary>
        /// Each quantity starts as an empty instance, so Value has no number until Init or the view
        /// sets one.
        /// </summary>
        private PhysicalPressure _resultValue = new PhysicalPressure();

        private PhysicalPressure _eC = new PhysicalPressure();

        private PhysicalLength _tvalue = new PhysicalLength();

        private PhysicalLength _dvalue = new PhysicalLength();

        private PhysicalLoad _kcrimpvalue = new PhysicalLoad();

        private PhysicalLength _bvalue = new PhysicalLength();

        /// <summary>
        /// Must be assigned before any command runs, because the commands read View.Cordolo and
        /// close _view.
        /// </summary>
        private StiffnessCalculatePropertyView _view;

        #endregion

        #region Public Methods

        /// <summary>
        /// Defaults are stated in M_KN_S_K units and converted into Environment.CurrentUomSystem,
        /// so the dialog shows them in the user's current units: Ec 30000000, T 0.6, D 1. Kcrimp
        /// and B get no defaults.
        /// </summary>
        public void Init()
        {
            Ec =
                new PhysicalPressure(UomSystem.Convert(new PhysicalPressure(30000000), UomSystemEnum.M_KN_S_K,
                    Environment.CurrentUomSystem).Value);
            Tvalue =
                new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.6), UomSystemEnum.M_KN_S_K,
                    Environment.CurrentUomSystem).Value);
            Dvalue =
                new PhysicalLength(UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K,
                    Environment.CurrentUomSystem).Value);
        }

        #endregion

        #region Public Properties

        public bool CordoloSommitale
        {
            get
            {
                return _cordoloSommitale;
            }

            set
            {
                Set(CordoloSommitalePropertyName, ref _cordoloSommitale, value);
            }
        }

        public bool Palancole
        {
            get
            {
                return _palancole;
            }

            set
            {
                Set(PalancolePropertyName, ref _palancole, value);
            }
        }

        public PhysicalPressure ResultValue
        {
            get
            {
                return _resultValue;
            }

            set
            {
                Set(ResultValuePropertyName, ref _resultValue, value);
            }
        }

        public PhysicalPressure Ec
        {
            get
            {
                return _eC;
            }

            set
            {
                Set(EcPropertyName, ref _eC, value);
            }
        }

        public PhysicalLength Tvalue
        {
            get
            {
                return _tvalue;
            }

            set
            {
                Set(TvaluePropertyName, ref _tvalue, value);
            }
        }

        public PhysicalLength Dvalue
        {
            get
            {
                return _dvalue;
            }

            set
            {
                Set(DvaluePropertyName, ref _dvalue, value);
            }
        }

        public PhysicalLoad Kcrimpvalue
        {
            get
            {
                return _kcrimpvalue;
            }

            set
            {
                Set(KcrimpvaluePropertyName, ref _kcrimpvalue, value);
            }
        }

        public PhysicalLength Bvalue
        {
            get
            {
                return _bvalue;
            }

            set
            {
                Set(BvaluePropertyName, ref _bvalue, value);
            }
        }

        public StiffnessCalculatePropertyView View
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

        #region ManageCommand

        private RelayCommand _resultCommand;

        /// <summary>
        /// The command is created on first access and reused after that, so bindings always get the
        /// same instance.
        /// </summary>
        public RelayCommand ResultCommand
        {
            get
            {
                return _resultCommand ?? (_resultCommand = new RelayCommand(ExecuteResultCommand));
            }
        }

        /// <summary>
        /// Validation checks only the inputs of the active formula, in order, and stops at the
        /// first missing or zero value with a warning box. That leaves ResultValue as it was, and
        /// it also prevents the division below from dividing by zero.
        /// </summary>
        private void ExecuteResultCommand()
        {
            logger.Debug("ExecuteResultCommand");
            if (View.Cordolo.IsEnabled)
            {
                if (!Ec.Value.HasValue || Ec.Value.Value ==0)
                {
                    System.Windows.MessageBox.Show("Ec Valore Nullo o Zero", GlobalRes.MessageBox_Warning, System.Windows.MessageBoxButton.OK);
                    return;
                }
                else if (!Tvalue.Value.HasValue || Tvalue.Value.Value == 0)
                {
                    System.Windows.MessageBox.Show("T Valore Nullo o Zero", GlobalRes.MessageBox_Warning, System.Windows.MessageBoxButton.OK);
                    return;
                }
                else if (!Dvalue.Value.HasValue ||  Dvalue.Value.Value == 0)
                {
                    System.Windows.MessageBox.Show("D Valore Nullo o Zero", GlobalRes.MessageBox_Warning, System.Windows.MessageBoxButton.OK);
                    return;
                }
            }
            else
            {
                if (!Kcrimpvalue.Value.HasValue || Kcrimpvalue.Value.Value == 0)
                {
                    System.Windows.MessageBox.Show("Kcrimp Valore Nullo o Zero", GlobalRes.MessageBox_Warning, System.Windows.MessageBoxButton.OK);
                    return;
                }
                else if (!Bvalue.Value.HasValue || Bvalue.Value.Value == 0)
                {
                    System.Windows.MessageBox.Show("B Valore Nullo o Zero", GlobalRes.MessageBox_Warning, System.Windows.MessageBoxButton.OK);
                    return;
                }
            }
            // The branch is chosen again from the same control state, so the formula always
            // matches the inputs that were just checked.
            if (View.Cordolo.IsEnabled)
            {
                // With the defaults in M_KN_S_K units, T/D = 0.6/1 = 0.6, cubed that is 0.216, and
                // 30000000 × 0.216 gives 6480000.
                ResultValue = new PhysicalPressure(Ec.Value.Value * (Tvalue.Value.Value/Dvalue.Value.Value)*(Tvalue.Value.Value/Dvalue.Value.Value)*(Tvalue.Value.Value/Dvalue.Value.Value));
            }
            else
            {
                // For example, Kcrimp 1200 with B 2.5 gives 480.
                ResultValue = new PhysicalPressure(Kcrimpvalue.Value.Value/Bvalue.Value.Value);
            }
        }

        private RelayCommand _okCommand;

        public RelayCommand OkCommand
        {
            get
            {
                return _okCommand ?? (_okCommand = new RelayCommand(ExecuteOkCommand));
            }
        }

        /// <summary>
        /// The view closes even when validation fails, so OK on bad input shows the warning and
        /// then closes with ResultValue unchanged.
        /// </summary>
        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");

            ExecuteResultCommand();

            _view.Close();
        }

        private RelayCommand _cancelCommand;

        public RelayCommand CancelCommand
        {
            get
            {
                return _cancelCommand ?? (_cancelCommand = new RelayCommand(ExecuteCancelCommand));
            }
        }

        /// <summary>
        /// The reference is cleared after closing, so this instance can no longer close or read the
        /// view.
        /// </summary>
        private void ExecuteCancelCommand()
        {
            logger.Debug("ExecuteCancelCommand");

            _view.Close();
            _view = null;
        }

        #endregion

        #endregion
    }
}
