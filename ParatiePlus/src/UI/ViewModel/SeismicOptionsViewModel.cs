/*
 * Backs the seismic options dialog of one design section. Init copies the section's SeismicOptions
 * into a SeismicOptionsTO; the view binds to that TO, every handler edits it, and Init also
 * derives the displayed accelerations from it. Helper buttons build a short selection list on a
 * canvas laid over the view. The handler for the chosen row computes a coefficient (beta, alpha,
 * response factor R, vmax or vmax/amax), writes it to the TO, refreshes the bound text box and
 * empties the canvas. OK and Apply validate the data and register the TO as a
 * ModifySeismicOptionsTOAction with CommandManager; Cancel only closes. View must be assigned
 * before Init, because Init and the handlers reach the controls through _view.
 */
using CommunityToolkit.Mvvm.Input;
using log4net;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;
using ParatiePlus.Command;
using ParatiePlus.Util;
using ParatiePlus.UI.Component.Formula;
using ParatiePlus.UI.Component.View;
using ParatiePlus.UI.Component.Validation;
using ParatiePlus.UI.View;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using ParatiePlus.TransferObject;

namespace ParatiePlus.UI.ViewModel
{
    /// <summary>
    /// The model's SeismicOptions are read once in Init and never written by this class. Edits go
    /// to the TO and reach the model through the action that ApplyModification registers.
    /// </summary>
    public class SeismicOptionsViewModel : MvvmlightCompatViewModel
    {

        /// <summary>
        /// Set by Init. It supplies the initial options, the walls measured for the alpha
        /// correlation, the stage list whose last stage receives seismic loads, and the first stage
        /// scanned by CheckForSheetPile.
        /// </summary>
        public DesignSection DesignSection { get; set; }

        private static readonly ILog logger = LogManager.GetLogger(typeof(SeismicOptionsViewModel));

        /// <summary>
        /// Init creates a single instance of this rule and gives it to both the Alpha1 and the
        /// Alpha2 text boxes.
        /// </summary>
        public SeismicAlphaValueRangeZeroTwoValidationRule seismicAlphaValidationRule { get; set; }

        public const string CanCommitPropertyName = "CanCommit";
        private bool _canCommit = true;
        public bool CanCommit
        {
            get { return _canCommit; }
            set
            {
                Set<bool>(CanCommitPropertyName, ref _canCommit, value, true);
            }
        }

        /// <summary>
        /// True when the loaded TO already names a left or right earthquake stage. Only then does a
        /// change of IncludeSeismicLoads away from its loaded value ask for confirmation.
        /// </summary>
        bool createdstages;

        /// <summary>
        /// Does no setup. The view model is usable only after View has been set and Init has run.
        /// </summary>
        public SeismicOptionsViewModel()
        {
            Console.WriteLine("******************* CONSTR SeismicOptionsViewModel()");
        }

        /// <summary>
        /// Runs at garbage collection, not at Close, and only drops the TO reference.
        /// </summary>
        ~SeismicOptionsViewModel()
        {
            Console.WriteLine("******************* DESTR SeismicOptionsViewModel()");
            SeismicOptionsTO = null;
        }

        /// <summary>
        /// Order matters here. The TO must exist before UpdateFormula, UpdateResponseFactor and
        /// UpdateWoodPercentage read it. _view must already be set, because the alpha boxes and
        /// MainContainer are reached through it.
        /// </summary>
        public void Init(DesignSection designSection)
        {
            DesignSection = designSection;
            var seismicOptions = DesignSection.SeismicOptions;
            SeismicOptionsTO = TransferObject.SeismicOptionsTO.CreateTO(seismicOptions);


            // Fills AccelerationFormula, kh and its label. Next it recomputes the design
            // acceleration for the current method without warnings, then fills WoodPercentage.
            UpdateFormula();
            UpdateResponseFactor(false);
            UpdateWoodPercentage();

            seismicAlphaValidationRule = new SeismicAlphaValueRangeZeroTwoValidationRule();
            _view.Txt_Alpha1.ContentTextBoxValidationRule = seismicAlphaValidationRule;
            _view.Txt_Alpha2.ContentTextBoxValidationRule = seismicAlphaValidationRule;

            IncludeWallInertiaCanCheck = true;

            // This canvas sits in cell (0,0) of MainContainer and hosts every selection list
            // opened by the helper commands. Each selection handler empties it when it finishes.
            RelationListCanvas = new System.Windows.Controls.Canvas();
            Grid.SetColumn(RelationListCanvas, 0);
            Grid.SetRow(RelationListCanvas, 0);
            _view.MainContainer.Children.Add(RelationListCanvas);

            // Computed before IncludeSeismicLoads is assigned, so the setter already sees it. The
            // non-short-circuit | evaluates both comparisons and gives the same result as ||.
            createdstages = SeismicOptionsTO.LeftEarthquakeStageId != null | SeismicOptionsTO.RightEarthquakeStageId != null;
            // The first assignment finds _includeSeismicLoads null, so it only stores the value
            // and shows no dialog. The next line then records the loaded value as the baseline
            // that the setter compares against.
            IncludeSeismicLoads = seismicOptions.IncludeSeismicLoads;
            includeSeismicLoads = seismicOptions.IncludeSeismicLoads;
        }

        /// <summary>
        /// Close clears this field. RAndBaseAccelerationCalculatedFromGraph checks it for null so
        /// it can drop results that arrive after the window has closed.
        /// </summary>
        private SeismicOptionsView _view;

        public SeismicOptionsView View
        {
            get { return _view; }
            set { _view = value; }
        }

        /// <summary>
        /// Raising this name makes WPF re-read every binding whose path starts at SeismicOptionsTO.
        /// This is how in-place edits of the TO's members reach the text boxes.
        /// </summary>
        public const string _seismicOptionsTOPropertyName = "SeismicOptionsTO";
        private ParatiePlus.TransferObject.SeismicOptionsTO _seismicOptionsTO;
        public ParatiePlus.TransferObject.SeismicOptionsTO SeismicOptionsTO
        {
            get
            {
                return _seismicOptionsTO;
            }

            set
            {

                Set<ParatiePlus.TransferObject.SeismicOptionsTO>(_seismicOptionsTOPropertyName, ref _seismicOptionsTO, value);
            }
        }

        /// <summary>
        /// Baseline set once in Init and not updated afterwards. The confirmation dialog appears
        /// only when a new value differs from this loaded value.
        /// </summary>
        private bool includeSeismicLoads;
        /// <summary>
        /// Stays null until the first assignment in Init, which lets that assignment skip the
        /// confirmation dialog.
        /// </summary>
        private bool? _includeSeismicLoads;
        public bool IncludeSeismicLoads
        {
            get { return _includeSeismicLoads.GetValueOrDefault(); }
            // Example: the options load with true and an earthquake stage exists. Unchecking asks
            // Yes/No; Yes writes false to both the TO and the field, while No keeps true. Checking
            // again later matches the baseline, so it is applied without asking.
            set
            {
                if (_includeSeismicLoads.HasValue)
                {
                    if (value != _includeSeismicLoads)
                    {

                        if (createdstages && value != includeSeismicLoads)
                        {
                            MessageBoxResult result = MessageBox.Show
                                (SeismicOptionsRes.Warning_IncludeSeismicLoadsChanged,
                                SeismicOptionsRes.Warning_Caption,
                                MessageBoxButton.YesNo,
                                MessageBoxImage.Warning);

                            switch (result)
                            {
                                case MessageBoxResult.Yes:
                                    SeismicOptionsTO.IncludeSeismicLoads = value;
                                    _includeSeismicLoads = value;
                                    break;

                                // Nothing is stored. The RaiseAllPropertiesChanged below still
                                // runs, so a bound check box goes back to the kept value.
                                case MessageBoxResult.No:

                                    break;
                            }
                        }
                        else
                        {
                            SeismicOptionsTO.IncludeSeismicLoads = value;
                            _includeSeismicLoads = value;
                        }
                    }
                }
                else
                {
                    _includeSeismicLoads = value;
                }

                // Raised on every call, including when the value is unchanged or the user refused
                // the change.
                RaiseAllPropertiesChanged();
            }
        }

        /// <summary>
        /// Maximum horizontal unit acceleration computed from the TO and set by UpdateFormula. Both
        /// response-factor formulas use it as amax.
        /// </summary>
        private PhysicalPure _accelerationFormula;
        private string _accelerationFormulaPropertyName = "AccelerationFormula";
        public PhysicalPure AccelerationFormula
        {
            get
            {
                return _accelerationFormula;
            }
            set
            {
                Set<PhysicalPure>(_accelerationFormulaPropertyName, ref _accelerationFormula, value);
            }
        }

        /// <summary>
        /// The AccelerationFormula value rounded to 4 decimals; for example, 0.245678 becomes
        /// 0.2457.
        /// </summary>
        private double _accelerationFormulaValue;
        private string _accelerationFormulaValuePropertyName = "AccelerationFormulaValue";
        public double AccelerationFormulaValue
        {
            get
            {
                return _accelerationFormulaValue;
            }
            set
            {
                Set<double>(_accelerationFormulaPropertyName, ref _accelerationFormulaValue, value);
            }
        }

        /// <summary>
        /// Design acceleration of the selected regulation method, rounded to 4 decimals.
        /// UpdateFormula and ApplyModification set it, and ApplyModification requires it to be
        /// above zero when seismic loads are included.
        /// </summary>
        private double _khAccelerationFormulaValue;
        private string _khAccelerationFormulaValuePropertyName = "KhAccelerationFormulaValue";
        public double KhAccelerationFormulaValue
        {
            get
            {
                return _khAccelerationFormulaValue;
            }
            set
            {
                Set<double>(_khAccelerationFormulaValuePropertyName, ref _khAccelerationFormulaValue, value);
            }
        }

        /// <summary>
        /// Label shown with kh, either " (EC8)" or " (NTC)". UpdateFormula sets it; it stays empty
        /// until UpdateFormula runs.
        /// </summary>
        private string _khCode = "";
        private string _khCodePropertyName = "KhCode";
        public string KhCode
        {
            get
            {
                return _khCode;
            }
            set
            {
                Set(_khCodePropertyName, ref _khCode, value);
            }
        }

        /// <summary>
        /// Product of the unit acceleration and the TO's WoodPressurePercentage, set by
        /// UpdateWoodPercentage.
        /// </summary>
        private PhysicalPure _woodPercentage;
        private string _woodPercentagePropertyName = "WoodPercentage";
        public PhysicalPure WoodPercentage
        {
            get
            {
                return _woodPercentage;
            }
            set
            {
                Set<PhysicalPure>(_woodPercentagePropertyName, ref _woodPercentage, value);
            }
        }

        /// <summary>
        /// Each UpdateResponseFactor call recomputes only the entry for the current regulation
        /// method, so the other entry can hold an older result.
        /// </summary>
        private PhysicalPure _calculatedAccelerationEurocode;
        private string _calculatedAccelerationEurocodePropertyName = "CalculatedAccelerationEurocode";
        public PhysicalPure CalculatedAccelerationEurocode
        {
            get
            {
                return _calculatedAccelerationEurocode;
            }
            set
            {
                Set<PhysicalPure>(_calculatedAccelerationEurocodePropertyName, ref _calculatedAccelerationEurocode, value);
            }
        }

        private PhysicalPure _calculatedAccelerationNTC;
        private string _calculatedAccelerationNTCPropertyName = "CalculatedAccelerationNTC";
        public PhysicalPure CalculatedAccelerationNTC
        {
            get
            {
                return _calculatedAccelerationNTC;
            }
            set
            {
                Set<PhysicalPure>(_calculatedAccelerationNTCPropertyName, ref _calculatedAccelerationNTC, value);
            }
        }

        // ------------------------------------------------------
        // --- WALL INERTIA CAN CHECK ---
        // ------------------------------------------------------

        public const string IncludeWallInertiaCanCheckPropertyName = "IncludeWallInertiaCanCheck";
        /// <summary>
        /// Starts true and Init sets it to true again; nothing in this class sets it to false.
        /// </summary>
        private bool _includeWallInertiaCanCheck = true;
        public bool IncludeWallInertiaCanCheck
        {
            get { return _includeWallInertiaCanCheck; }
            set
            {
                Set<bool>(IncludeWallInertiaCanCheckPropertyName, ref _includeWallInertiaCanCheck, value);
            }
        }

        // OK COMMAND
        RelayCommand _okCommand;

        /// <summary>
        /// Each command is built on first access and then cached, so every binding gets the same
        /// instance.
        /// </summary>
        public RelayCommand OkCommand
        {
            get
            {
                return _okCommand
                    ?? (_okCommand = new RelayCommand(ExecuteOkCommand));
            }
        }

        /// <summary>
        /// Closes only when ApplyModification succeeds. If a check fails, the dialog stays open and
        /// keeps the user's edits.
        /// </summary>
        void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");
            if (ApplyModification())
                Close();
        }

        // APPLY COMMAND
        RelayCommand _applyCommand;

        public RelayCommand ApplyCommand
        {
            get
            {
                return _applyCommand
                    ?? (_applyCommand = new RelayCommand(ExecuteApplyCommand));
            }
        }

        /// <summary>
        /// Runs the same checks and registers the same action as OK, but the dialog stays open
        /// whatever the outcome.
        /// </summary>
        void ExecuteApplyCommand()
        {
            ApplyModification();
        }

        // ANNULLA COMMAND
        RelayCommand _cancelCommand;

        public RelayCommand CancelCommand
        {
            get
            {
                return _cancelCommand
                    ?? (_cancelCommand = new RelayCommand(ExecuteCancelCommand));
            }
        }

        /// <summary>
        /// Closing is enough to discard the edits, because they exist only in the TO and were never
        /// written to the model.
        /// </summary>
        void ExecuteCancelCommand()
        {
            Close();
        }
        /// <summary>
        /// View.Close runs before View is cleared. Afterwards _view is null, which the
        /// response-factor graph callback checks.
        /// </summary>
        public void Close()
        {
            View.Close();
            View = null;
        }

        // BETA COMMAND
        RelayCommand _calculateBetaCommand;

        public RelayCommand CalculateBetaCommand
        {
            get
            {
                return _calculateBetaCommand
                    ?? (_calculateBetaCommand = new RelayCommand(ExecuteCalculateBetaCommand));
            }
        }

        /// <summary>
        /// The 2008 beta relation is always listed first. The 2018 relation is added second only
        /// when EnableForVersion(18, 1) returns true. This order sets the index that
        /// BetaCalculation_SelectionChanged reads.
        /// </summary>
        void ExecuteCalculateBetaCommand()
        {
            logger.Debug("ExecuteCalculateBetaCommand");
            ObservableCollection<SoilEstimateRelation2Row> SoiltypeItemSource = new ObservableCollection<SoilEstimateRelation2Row>();
            SoilEstimateRelation2Row soiltype = new SoilEstimateRelation2Row(String.Empty, new BetaExpression2008(), string.Empty);
            SoiltypeItemSource.Add(soiltype);
            if (ServiceLocator.ApplicationService.EnableForVersion(18, 1))
            {
                soiltype = new SoilEstimateRelation2Row(String.Empty, new BetaExpression2018(), string.Empty);
                SoiltypeItemSource.Add(soiltype);
            }

            List<SoilEstimateRelation2Row> items = SoiltypeItemSource.ToList();

            // The list control receives BetaButton, the shared canvas and a maximum grid width of
            // 235, like the other helper lists.
            RelationsListForSoilEstimate soiltypeSelectionWindow = new RelationsListForSoilEstimate(_view.BetaButton, RelationListCanvas, maxDesiredGridWidth: 235);
            soiltypeSelectionWindow.RelationsListItemsSource = items;
            soiltypeSelectionWindow.RelationsListBox.SelectionChanged += BetaCalculation_SelectionChanged;

            GeneralTransform screenCoords = _view.BetaButton.TransformToVisual(RelationListCanvas);
        }

        /// <summary>
        /// Requires Us to be set and greater than zero; otherwise it shows the Us warning and
        /// stores nothing. Both relations are applied to Us expressed in the M_KN_S_K system, so Us
        /// is converted first when the current system differs.
        /// </summary>
        private void BetaCalculation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SeismicOptionsTO.Us != null)
            {
                if (SeismicOptionsTO.Us.Value != null)
                {
                    if (SeismicOptionsTO.Us.Value.Value > 0)
                    {
                        // Starts at 1, so a selected index other than 0 or 1 stores 1.
                        double beta = 1;
                        double Us_UomSystem;
                        if (ParatiePlusModel.Model.Environment.CurrentUomSystem != UomSystemEnum.M_KN_S_K)
                        {
                            Us_UomSystem = UomSystem.Convert(SeismicOptionsTO.Us, ParatiePlusModel.Model.Environment.CurrentUomSystem, UomSystemEnum.M_KN_S_K).Value;
                        }
                        else
                        {
                            Us_UomSystem = SeismicOptionsTO.Us.Value.Value;
                        }

                        if ((sender as ListBox).SelectedIndex == 0)//OCDE
                        {
                            // For example, Us = 0.5 gives 0.12658 × ln(3.6) ≈ 0.162. At Us = 1.8
                            // beta is 0, and above that the log is negative.
                            beta = 0.12658 * Math.Log(1.8 / Us_UomSystem);
                        }
                        else if ((sender as ListBox).SelectedIndex == 1) //TECHNICAL GUIDE
                        {
                            // For example, Us = 0.5 gives 0.133 × ln(10) ≈ 0.306.
                            beta = 0.133 * Math.Log(5 / Us_UomSystem);
                        }

                        // Clamps beta to [0, 1]. Under the first relation, Us = 3 gives about
                        // −0.065, stored as 0, and Us = 0.0001 gives about 1.24, stored as 1.
                        beta = Math.Min(1, Math.Max(0, beta));

                        SeismicOptionsTO.Beta = new PhysicalPure(beta);
                        // UpdateTarget makes the beta text box re-read Beta from the binding
                        // source immediately.
                        _view.Beta_Txt.GetBindingExpression(BrilavioTextBox.PhysicalBaseProperty).UpdateTarget();

                        // Recomputes the design acceleration from the new beta, without warnings.
                        UpdateResponseFactor();
                    }
                    else
                    {
                        var message = SeismicOptionsRes.Warning_Us;
                        var caption = SeismicOptionsRes.Warning_Caption;
                        MessageBox.Show(message, caption, MessageBoxButton.OK);
                    }
                }
                else
                {
                    MessageBox.Show(SeismicOptionsRes.Warning_Us, SeismicOptionsRes.Warning_Caption, MessageBoxButton.OK);
                }
            }
            else
            {
                MessageBox.Show(SeismicOptionsRes.Warning_Us, SeismicOptionsRes.Warning_Caption, MessageBoxButton.OK);
            }
            // Removes the list whatever the outcome, including after a warning.
            RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
        }


        // ALFA COMMAND
        RelayCommand _calculateAlfaCommand;

        public RelayCommand CalculateAlfaCommand
        {
            get
            {
                return _calculateAlfaCommand
                    ?? (_calculateAlfaCommand = new RelayCommand(ExecuteCalculateAlfaCommand));
            }
        }


        /// <summary>
        /// Both rows carry only labels. Index 0 opens the correlation graph and index 1 sets alpha
        /// to 1.
        /// </summary>
        void ExecuteCalculateAlfaCommand()
        {
            logger.Debug("ExecuteCalculateAlfaCommand");

            ObservableCollection<SoilEstimateRelation2Row> SoiltypeItemSource = new ObservableCollection<SoilEstimateRelation2Row>();
            SoilEstimateRelation2Row Soiltype = new SoilEstimateRelation2Row(SeismicOptionsRes.PopupLabel_AlfaCorrelation, null, string.Empty);
            SoiltypeItemSource.Add(Soiltype);
            Soiltype = new SoilEstimateRelation2Row(SeismicOptionsRes.PopupLabel_AlfaRecommended, null, string.Empty);
            SoiltypeItemSource.Add(Soiltype);


            List<SoilEstimateRelation2Row> items = SoiltypeItemSource.ToList();

            RelationsListForSoilEstimate soiltypeSelectionWindow = new RelationsListForSoilEstimate(_view.AlfaButton, RelationListCanvas, maxDesiredGridWidth: 235);
            soiltypeSelectionWindow.RelationsListItemsSource = items;
            soiltypeSelectionWindow.RelationsListBox.SelectionChanged += AlfaCalculation_SelectionChanged;
        }

        private void AlfaCalculation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if ((sender as ListBox).SelectedIndex == 1)
            {
                // The recommended value goes through the same callback as the graph result, so it
                // is rounded and shown the same way.
                PhysicalPure ph = new PhysicalPure(1);
                AlfaCalculatedFromGraph(ph);
            }
            else
            {
                if (DesignSection != null)
                {
                    // -1 marks a wall that is missing or disabled. Each length is Item2 minus
                    // Item1 of the extension returned by ModelAnalyzer.
                    double WallL = -1;
                    double WallR = -1;
                    if (DesignSection.WallLeft != null && DesignSection.WallLeft.IsEnabled)
                    {
                        Tuple<PhysicalLength, PhysicalLength> ext1 = ModelAnalyzer.GetWallExtension(DesignSection.WallLeft, DesignSection);
                        WallL = ext1.Item2.Value.Value - ext1.Item1.Value.Value;
                    }
                    if (DesignSection.WallRight != null && DesignSection.WallRight.IsEnabled)
                    {
                        Tuple<PhysicalLength, PhysicalLength> ext2 = ModelAnalyzer.GetWallExtension(DesignSection.WallRight, DesignSection);
                        WallR = ext2.Item2.Value.Value - ext2.Item1.Value.Value;
                    }
                    double height = 0.0;
                    // With both walls, the shorter length is used; for example, 12 and 9 give 9.
                    // With one wall, its length is used. With neither wall, height takes WallR,
                    // which is -1.
                    if (WallL != -1 && WallR != -1)
                    {
                        height = WallL;
                        if (WallR < height)
                        {
                            height = WallR;
                        }
                    }
                    else
                    {
                        if (WallL == -1)
                        {
                            height = WallR;
                        }
                        else
                        {
                            height = WallL;
                        }
                    }

                    // ShowDialog blocks until the graph closes, so the UpdateResponseFactor call
                    // below already sees any alpha the callback stored.
                    AlfaCorrelationGraphView corrWindow = new AlfaCorrelationGraphView(height);
                    ((AlfaCorrelationGraphViewModel)corrWindow.DataContext).SetAlfaCalculatedCallBack(AlfaCalculatedFromGraph);
                    corrWindow.ShowDialog();
                }
            }
            // Runs for both rows. For the graph row it also runs when DesignSection is null and no
            // graph was opened.
            RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
            UpdateResponseFactor();
        }

        /// <summary>
        /// Rounds the value to two decimals (0.876 becomes 0.88), stores it as Alpha and refreshes
        /// the alpha text box. It does not recompute the design acceleration;
        /// AlfaCalculation_SelectionChanged does that afterwards.
        /// </summary>
        public void AlfaCalculatedFromGraph(PhysicalPure alfa)
        {
            SeismicOptionsTO.Alpha = new PhysicalPure(Math.Round(alfa.Value.Value, 2));
            _view.Alfa_Txt.GetBindingExpression(BrilavioTextBox.PhysicalBaseProperty).UpdateTarget();
        }


        // CALCULATE RESPONSE FACTOR COMMAND

        RelayCommand _calculateResponseFactorCommand;

        public RelayCommand CalculateResponseFactorCommand
        {
            get
            {
                return _calculateResponseFactorCommand
                    ?? (_calculateResponseFactorCommand = new RelayCommand(ExecuteCalculateResponseFactorCommand));
            }
        }

        /// <summary>
        /// Does nothing when the TO is null. The MANUAL method opens the
        /// elastic/admissible-displacement list; every other method opens the formula list.
        /// </summary>
        void ExecuteCalculateResponseFactorCommand()
        {
            logger.Debug("ExecuteCalculateResponseFactorCommand");

            if (SeismicOptionsTO != null)
            {
                if (SeismicOptionsTO.ResponseFactorCalculationMethod == ResponseFactorCalculationMethodsEnum.MANUAL)
                    ExecuteCalculateResponseFactorForManualMethod();
                else
                    ExecuteCalculateResponseFactorForFormulasMethod();
            }
        }

        void ExecuteCalculateResponseFactorForManualMethod()
        {
            ObservableCollection<SoilEstimateRelation2Row> SoiltypeItemSource = new ObservableCollection<SoilEstimateRelation2Row>();
            // Row 0 sets R = 1. Row 1 opens the admissible displacement graph, which needs ag, Ss,
            // St and I.
            SoilEstimateRelation2Row Soiltype = new SoilEstimateRelation2Row("R = 1.0 (Elastic)", null, string.Empty);
            SoiltypeItemSource.Add(Soiltype);
            Soiltype = new SoilEstimateRelation2Row(SeismicOptionsRes.SelectionRow_AdmittableDisplacement, null, string.Empty);
            SoiltypeItemSource.Add(Soiltype);

            List<SoilEstimateRelation2Row> items = SoiltypeItemSource.ToList();

            RelationsListForSoilEstimate soiltypeSelectionWindow = new RelationsListForSoilEstimate(_view.Button_ResponseFactor, RelationListCanvas, maxDesiredGridWidth: 235);
            soiltypeSelectionWindow.RelationsListItemsSource = items;
            soiltypeSelectionWindow.RelationsListBox.SelectionChanged += ResponseFactorCalculationForManualMethod_SelectionChanged;
        }

        void ResponseFactorCalculationForManualMethod_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch ((sender as Selector).SelectedIndex)
            {
                case 0:
                    SeismicOptionsTO.ResponseFactor = new PhysicalPure(1);
                    _view.Txt_ResponseFactor.GetBindingExpression(BrilavioTextBox.PhysicalBaseProperty).UpdateTarget();
                    break;

                case 1:
                    if (SeismicOptionsTO.BaseAccelerationCoefficient != null)
                    {
                        if (SeismicOptionsTO.BaseAccelerationCoefficient.Value != null)
                        {
                            if (SeismicOptionsTO.SiteSoilResponseFactor != null)
                            {
                                if (SeismicOptionsTO.SiteSoilResponseFactor.Value != null)
                                {
                                    if (SeismicOptionsTO.TopographicSiteResponseFactor != null)
                                    {
                                        if (SeismicOptionsTO.TopographicSiteResponseFactor.Value != null)
                                        {
                                            if (SeismicOptionsTO.ImportanceFactor != null)
                                            {
                                                if (SeismicOptionsTO.ImportanceFactor.Value != null)
                                                {
                                                    AdmittableDisplacementGraphView responseFactorCalcGraph = new AdmittableDisplacementGraphView(agCoeff: SeismicOptionsTO.BaseAccelerationCoefficient.Value.Value,
                                                                                                                                                  ssFactor: SeismicOptionsTO.SiteSoilResponseFactor.Value.Value,
                                                                                                                                                  stFactor: SeismicOptionsTO.TopographicSiteResponseFactor.Value.Value,
                                                                                                                                                  iFactor: SeismicOptionsTO.ImportanceFactor.Value.Value);
                                                    ((AdmittableDisplacementGraphViewModel)responseFactorCalcGraph.DataContext).SetRAndBaseAccelerationCalculatedCallBack(RAndBaseAccelerationCalculatedFromGraph);
                                                    // Show is non-modal. This handler returns and
                                                    // empties the canvas while the graph stays open, and
                                                    // R arrives later through
                                                    // RAndBaseAccelerationCalculatedFromGraph.
                                                    responseFactorCalcGraph.Show();
                                                }
                                                else
                                                {
                                                    MessageBox.Show(SeismicOptionsRes.Warning_InsertI, SeismicOptionsRes.Warning_Caption, MessageBoxButton.OK);
                                                }
                                            }
                                            else
                                            {
                                                MessageBox.Show(SeismicOptionsRes.Warning_InsertI, SeismicOptionsRes.Warning_Caption, MessageBoxButton.OK);
                                            }
                                        }
                                        else
                                        {
                                            MessageBox.Show(SeismicOptionsRes.Warning_InsertSt, SeismicOptionsRes.Warning_Caption, MessageBoxButton.OK);
                                        }
                                    }
                                    else
                                    {
                                        MessageBox.Show(SeismicOptionsRes.Warning_InsertSt, SeismicOptionsRes.Warning_Caption, MessageBoxButton.OK);
                                    }
                                }
                                else
                                {
                                    MessageBox.Show(SeismicOptionsRes.Warning_InsertSs, SeismicOptionsRes.Warning_Caption, MessageBoxButton.OK);
                                }
                            }
                            else
                            {
                                MessageBox.Show(SeismicOptionsRes.Warning_InsertSs, SeismicOptionsRes.Warning_Caption, MessageBoxButton.OK);
                            }
                        }
                        else
                        {
                            MessageBox.Show(SeismicOptionsRes.Warning_InsertAg, SeismicOptionsRes.Warning_Caption, MessageBoxButton.OK);
                        }
                    }
                    else
                    {
                        MessageBox.Show(SeismicOptionsRes.Warning_InsertAg, SeismicOptionsRes.Warning_Caption, MessageBoxButton.OK);
                    }
                    break;
            }

            // Runs for every selection, including case 0 and after any warning.
            RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
        }

        /// <summary>
        /// listCallBack[0] is the response factor R and listCallBack[1] is the ag/g value the graph
        /// actually used. R is always taken while the dialog is open. ag is replaced only if the
        /// user answers Yes when the two ag values differ.
        /// </summary>
        public void RAndBaseAccelerationCalculatedFromGraph(List<PhysicalBase> listCallBack)
        {
            // The graph can report after this dialog has been closed; in that case the result is
            // dropped.
            if (_view == null)
                return;
            SeismicOptionsTO.ResponseFactor = (new PhysicalPure((listCallBack[0] as PhysicalPure).Value.Value));
            _view.Txt_ResponseFactor.GetBindingExpression(BrilavioTextBox.PhysicalBaseProperty).UpdateTarget();

            // Uses an exact double comparison, so any difference in ag/g, however small, triggers
            // the Yes/No question. BaseAccelerationCoefficient is read without a null check, so it
            // must still hold a value here.
            if ((listCallBack[1] as PhysicalPure).Value.Value != SeismicOptionsTO.BaseAccelerationCoefficient.Value.Value)
            {
                MessageBoxResult result = MessageBox.Show("E' stato effettuato un calcolo con il valore del coefficiente ag/g pari a " + (listCallBack[1] as PhysicalPure).Value.Value.ToString() + ".\nL'attuale valore di ag/g è " + SeismicOptionsTO.BaseAccelerationCoefficient.Value.Value.ToString() + ".\nVuoi aggiornare l'attuale valore di ag/g con quello utilizzato nel calcolo?",
                    "Warning",
                    MessageBoxButton.YesNo);

                switch (result)
                {
                    case MessageBoxResult.Yes:
                        SeismicOptionsTO.BaseAccelerationCoefficient = new PhysicalPure((listCallBack[1] as PhysicalPure).Value.Value);
                        _view.Txt_ag.GetBindingExpression(BrilavioTextBox.PhysicalBaseProperty).UpdateTarget();
                        break;

                    case MessageBoxResult.No:

                        break;
                }
            }
        }

        void ExecuteCalculateResponseFactorForFormulasMethod()
        {
            ObservableCollection<SoilEstimateRelation2Row> SoiltypeItemSource = new ObservableCollection<SoilEstimateRelation2Row>();
            // The row order sets the index that the handler reads: 0 is Richards & Elms and 1 is
            // Whitman & Liao.
            SoilEstimateRelation2Row Soiltype = new SoilEstimateRelation2Row("Richard & Elms (1979)", new ResponseFactorRichardsExpression(), string.Empty);
            SoiltypeItemSource.Add(Soiltype);
            Soiltype = new SoilEstimateRelation2Row("Whitman & Liao (1985)", new ResponseFactorWhitmanExpression(), string.Empty);
            SoiltypeItemSource.Add(Soiltype);

            List<SoilEstimateRelation2Row> items = SoiltypeItemSource.ToList();

            RelationsListForSoilEstimate soiltypeSelectionWindow = new RelationsListForSoilEstimate(_view.Button_ResponseFactor, RelationListCanvas, maxDesiredGridWidth: 235);
            soiltypeSelectionWindow.RelationsListItemsSource = items;
            soiltypeSelectionWindow.RelationsListBox.SelectionChanged += ResponseFactorCalculationForFormulasMethod_SelectionChanged;
        }

        void ResponseFactorCalculationForFormulasMethod_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Both cases need amax (from AccelerationFormula), the permanent displacement and
            // vmax, checked in that order. The first missing input gets its warning and R is left
            // unchanged.
            switch ((sender as Selector).SelectedIndex)
            {
                case 0:
                    if (AccelerationFormula != null)
                    {
                        if (AccelerationFormula.Value != null)
                        {
                            if (SeismicOptionsTO.PermanentDesignDisplacement != null)
                            {
                                if (SeismicOptionsTO.PermanentDesignDisplacement.Value != null)
                                {
                                    if (SeismicOptionsTO.MaximumVelocity != null)
                                    {
                                        if (SeismicOptionsTO.MaximumVelocity.Value != null)
                                        {
                                            double vmax2 = Math.Pow(SeismicOptionsTO.MaximumVelocity.Value.Value, 2);
                                            double amax = AccelerationFormula.Value.Value;
                                            double dperm = SeismicOptionsTO.PermanentDesignDisplacement.Value.Value;
                                            // R = 1 / (0.087·vmax²/(amax·dperm))^0.25. With vmax
                                            // 0.5, amax 0.2 and dperm 0.05: 0.25/0.01 = 25, times
                                            // 0.087 is 2.175, the fourth root is about 1.214, so R
                                            // ≈ 0.823.
                                            SeismicOptionsTO.ResponseFactor = new PhysicalPure((1 / (Math.Pow(0.087 * (vmax2 / (amax * dperm)), 0.25))));
                                        }
                                        else
                                        {
                                            MessageBox.Show(SeismicOptionsRes.Warning_InsertVmax, SeismicOptionsRes.Warning_Caption, MessageBoxButton.OK);
                                        }
                                    }
                                    else
                                    {
                                        MessageBox.Show(SeismicOptionsRes.Warning_InsertVmax, SeismicOptionsRes.Warning_Caption, MessageBoxButton.OK);
                                    }
                                }
                                else
                                {
                                    MessageBox.Show(SeismicOptionsRes.Warning_InsertDxPerm, SeismicOptionsRes.Warning_Caption, MessageBoxButton.OK);
                                }
                            }
                            else
                            {
                                MessageBox.Show(SeismicOptionsRes.Warning_InsertDxPerm, SeismicOptionsRes.Warning_Caption, MessageBoxButton.OK);
                            }
                        }
                        else
                        {
                            MessageBox.Show(SeismicOptionsRes.Warning_CalculateAmax, SeismicOptionsRes.Warning_Caption, MessageBoxButton.OK);
                        }
                    }
                    else
                    {
                        MessageBox.Show(SeismicOptionsRes.Warning_CalculateAmax, SeismicOptionsRes.Warning_Caption, MessageBoxButton.OK);
                    }
                    break;

                case 1:
                    if (AccelerationFormula != null)
                    {
                        if (AccelerationFormula.Value != null)
                        {
                            if (SeismicOptionsTO.PermanentDesignDisplacement != null)
                            {
                                if (SeismicOptionsTO.PermanentDesignDisplacement.Value != null)
                                {
                                    if (SeismicOptionsTO.MaximumVelocity != null)
                                    {
                                        if (SeismicOptionsTO.MaximumVelocity.Value != null)
                                        {
                                            double vmax2 = Math.Pow(SeismicOptionsTO.MaximumVelocity.Value.Value, 2);
                                            double amax = AccelerationFormula.Value.Value;
                                            double dperm = SeismicOptionsTO.PermanentDesignDisplacement.Value.Value;

                                            // R = 1 / (0.66 − ln(dperm·amax/vmax²)/9.4). With the
                                            // same inputs: 0.01/0.25 = 0.04, ln(0.04) ≈ −3.219,
                                            // divided by 9.4 ≈ −0.342, so R ≈ 1/1.002 ≈ 0.998.
                                            SeismicOptionsTO.ResponseFactor = new PhysicalPure(1 / (0.66 - (1 / 9.4 * Math.Log(dperm * amax / vmax2))));
                                        }
                                        else
                                        {
                                            MessageBox.Show(SeismicOptionsRes.Warning_InsertVmax, SeismicOptionsRes.Warning_Caption, MessageBoxButton.OK);
                                        }
                                    }
                                    else
                                    {
                                        MessageBox.Show(SeismicOptionsRes.Warning_InsertVmax, SeismicOptionsRes.Warning_Caption, MessageBoxButton.OK);
                                    }
                                }
                                else
                                {
                                    MessageBox.Show(SeismicOptionsRes.Warning_InsertDxPerm, SeismicOptionsRes.Warning_Caption, MessageBoxButton.OK);
                                }
                            }
                            else
                            {
                                MessageBox.Show(SeismicOptionsRes.Warning_InsertDxPerm, SeismicOptionsRes.Warning_Caption, MessageBoxButton.OK);
                            }
                        }
                        else
                        {
                            MessageBox.Show(SeismicOptionsRes.Warning_CalculateAmax, SeismicOptionsRes.Warning_Caption, MessageBoxButton.OK);
                        }
                    }
                    else
                    {
                        MessageBox.Show(SeismicOptionsRes.Warning_CalculateAmax, SeismicOptionsRes.Warning_Caption, MessageBoxButton.OK);
                    }
                    break;
            }

            // Refreshed even after a warning, when R has not changed.
            _view.Txt_ResponseFactor.GetBindingExpression(BrilavioTextBox.PhysicalBaseProperty).UpdateTarget();
            RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
        }

        // VMAX COMMAND
        RelayCommand _calculateVmaxCommand;

        public RelayCommand CalculateVmaxCommand
        {
            get
            {
                return _calculateVmaxCommand
                    ?? (_calculateVmaxCommand = new RelayCommand(ExecuteCalculateVmaxCommand));
            }
        }

        void ExecuteCalculateVmaxCommand()
        {
            logger.Debug("ExecuteCalculateVmaxCommand");

            ObservableCollection<SoilEstimateRelation2Row> SoiltypeItemSource = new ObservableCollection<SoilEstimateRelation2Row>();
            // A single row with the vmax expression, so any selection runs
            // VmaxCalculation_SelectionChanged.
            SoilEstimateRelation2Row Soiltype = new SoilEstimateRelation2Row(String.Empty, new VmaxExpression(), string.Empty);
            SoiltypeItemSource.Add(Soiltype);

            List<SoilEstimateRelation2Row> items = SoiltypeItemSource.ToList();

            RelationsListForSoilEstimate soiltypeSelectionWindow = new RelationsListForSoilEstimate(_view.Button_Vmax, RelationListCanvas, maxDesiredGridWidth: 235);
            soiltypeSelectionWindow.RelationsListItemsSource = items;
            soiltypeSelectionWindow.RelationsListBox.SelectionChanged += VmaxCalculation_SelectionChanged;
        }

        void VmaxCalculation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Needs Tc, ag, Ss, St and I, checked in that order. The first missing one gets its
            // warning and vmax is left unchanged.
            if (SeismicOptionsTO.TcSeconds != null)
            {
                if (SeismicOptionsTO.TcSeconds.Value != null)
                {
                    if (SeismicOptionsTO.BaseAccelerationCoefficient != null)
                    {
                        if (SeismicOptionsTO.BaseAccelerationCoefficient.Value != null)
                        {
                            if (SeismicOptionsTO.SiteSoilResponseFactor != null)
                            {
                                if (SeismicOptionsTO.SiteSoilResponseFactor.Value != null)
                                {
                                    if (SeismicOptionsTO.TopographicSiteResponseFactor != null)
                                    {
                                        if (SeismicOptionsTO.TopographicSiteResponseFactor.Value != null)
                                        {
                                            if (SeismicOptionsTO.ImportanceFactor != null)
                                            {
                                                if (SeismicOptionsTO.ImportanceFactor.Value != null)
                                                {
                                                    // The product of the three factors; for example, 1.2
                                                    // × 1.0 × 1.0 = 1.2.
                                                    double sFactor = SeismicOptionsTO.SiteSoilResponseFactor.Value.Value * SeismicOptionsTO.TopographicSiteResponseFactor.Value.Value * SeismicOptionsTO.ImportanceFactor.Value.Value;
                                                    double a = SeismicOptionsTO.BaseAccelerationCoefficient.Value.Value;
                                                    double g = new PhysicalAcceleration(UomSystem.Convert(new PhysicalAcceleration(9.81), UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem)).Value.Value;
                                                    double tc = SeismicOptionsTO.TcSeconds.Value.Value;
                                                    // vmax = 0.16·Tc·ag·S·g, with g taken as 9.81 in
                                                    // M_KN_S_K and converted to the current system. In
                                                    // M_KN_S_K, Tc 0.5, ag 0.2 and S 1.2 give 0.16 × 0.5
                                                    // × 0.2 × 1.2 × 9.81 ≈ 0.188.
                                                    SeismicOptionsTO.MaximumVelocity = new PhysicalVelocity(0.16 * tc * a * sFactor * g);
                                                }
                                                else
                                                {
                                                    MessageBox.Show(SeismicOptionsRes.Warning_InsertI, SeismicOptionsRes.Warning_Caption, MessageBoxButton.OK);
                                                }
                                            }
                                            else
                                            {
                                                MessageBox.Show(SeismicOptionsRes.Warning_InsertI, SeismicOptionsRes.Warning_Caption, MessageBoxButton.OK);
                                            }
                                        }
                                        else
                                        {
                                            MessageBox.Show(SeismicOptionsRes.Warning_InsertSt, SeismicOptionsRes.Warning_Caption, MessageBoxButton.OK);
                                        }
                                    }
                                    else
                                    {
                                        MessageBox.Show(SeismicOptionsRes.Warning_InsertSt, SeismicOptionsRes.Warning_Caption, MessageBoxButton.OK);
                                    }
                                }
                                else
                                {
                                    MessageBox.Show(SeismicOptionsRes.Warning_InsertSs, SeismicOptionsRes.Warning_Caption, MessageBoxButton.OK);
                                }
                            }
                            else
                            {
                                MessageBox.Show(SeismicOptionsRes.Warning_InsertSs, SeismicOptionsRes.Warning_Caption, MessageBoxButton.OK);
                            }
                        }
                        else
                        {
                            MessageBox.Show(SeismicOptionsRes.Warning_InsertAg, SeismicOptionsRes.Warning_Caption, MessageBoxButton.OK);
                        }
                    }
                    else
                    {
                        MessageBox.Show(SeismicOptionsRes.Warning_InsertAg, SeismicOptionsRes.Warning_Caption, MessageBoxButton.OK);
                    }
                }
                else
                {
                    MessageBox.Show(SeismicOptionsRes.Warning_InsertTc, SeismicOptionsRes.Warning_Caption, MessageBoxButton.OK);
                }
            }
            else
            {
                MessageBox.Show(SeismicOptionsRes.Warning_InsertTc, SeismicOptionsRes.Warning_Caption, MessageBoxButton.OK);
            }

            // Refreshed even after a warning, when vmax has not changed.
            _view.Txt_Vmax.GetBindingExpression(BrilavioTextBox.PhysicalBaseProperty).UpdateTarget();
            RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
        }

        // ITALIAN PGA COMMAND
        RelayCommand _calculateItalianPGACommand;
        public RelayCommand CalculateItalianPGACommand
        {
            get
            {
                return _calculateItalianPGACommand
                    ?? (_calculateItalianPGACommand = new RelayCommand(ExecuteCalculateItalianPGACommand));
            }
        }

        /// <summary>
        /// Fills ag, Ss, St, Tc and the hazard site data from the national lookup dialog. data is
        /// created just above, so the null check always passes. The fields are copied only when the
        /// dialog has set Ss.
        /// </summary>
        void ExecuteCalculateItalianPGACommand()
        {
            logger.Debug("ExecuteCalculateItalianPGACommand");

            var data = new PgaDataTO();
            // -1 is written into Ss before the dialog opens. Nothing is copied back if the
            // dialog leaves it alone.
            data.Ss = -1;
            var window = new NTCSeismicdataView(data);

            window.ShowDialog();

            if (data != null && data.Ss != -1)
            {
                _seismicOptionsTO.BaseAccelerationCoefficient = new PhysicalPure(data.Pga);
                _seismicOptionsTO.SiteSoilResponseFactor = new PhysicalPure(data.Ss);
                _seismicOptionsTO.TopographicSiteResponseFactor = new PhysicalPure(data.St);
                // Tc is Cc × Tcstar rounded to 4 decimals; for example, 1.4 × 0.3 = 0.42.
                _seismicOptionsTO.TcSeconds = new PhysicalTime(Math.Round(data.Cc * data.Tcstar, 4));
                // Ec8data keeps the lookup values next to the coefficients. Of these, only F0 is
                // rounded, to 3 decimals.
                _seismicOptionsTO.Ec8data.Latitude = data.Latitude;
                _seismicOptionsTO.Ec8data.Longitude = data.Longitude;
                _seismicOptionsTO.Ec8data.LocationName = data.LocationName;
                _seismicOptionsTO.Ec8data.LimitState = data.LimitState;
                _seismicOptionsTO.Ec8data.Tcstar = data.Tcstar;
                _seismicOptionsTO.Ec8data.Cc = data.Cc;
                _seismicOptionsTO.Ec8data.Ss = data.Ss;
                _seismicOptionsTO.Ec8data.St = data.St;
                _seismicOptionsTO.Ec8data.F0 = Math.Round(data.F0, 3);
                _seismicOptionsTO.Ec8data.ag = data.Pga;
                // The values were written through the backing field, so this notification is what
                // refreshes the bound boxes.
                RaisePropertyChanged(_seismicOptionsTOPropertyName);
            }
        }

        RelayCommand _calculateVmaxOnAmaxCommand;
        public RelayCommand CalculateVmaxOnAmaxCommand
        {
            get
            {
                return _calculateVmaxOnAmaxCommand
                    ?? (_calculateVmaxOnAmaxCommand = new RelayCommand(ExecuteCalculateVmaxOnAmaxCommand));
            }
        }
        void ExecuteCalculateVmaxOnAmaxCommand()
        {
            logger.Debug("ExecuteCalculateVmaxOnAmaxCommand");

            ObservableCollection<SoilEstimateRelation2Row> SoiltypeItemSource = new ObservableCollection<SoilEstimateRelation2Row>();
            // Row 0 sets vmax/amax to 0.05 and row 1 sets it to 0.15, the same numbers shown in
            // the row labels.
            SoilEstimateRelation2Row Soiltype = new SoilEstimateRelation2Row(SeismicOptionsRes.SelectionRow_Rock + "\t\t\t\t\t 0.05", null, string.Empty);
            SoiltypeItemSource.Add(Soiltype);
            Soiltype = new SoilEstimateRelation2Row(SeismicOptionsRes.SelectionRow_DefSoil + "\t 0.15", null, string.Empty);
            SoiltypeItemSource.Add(Soiltype);

            List<SoilEstimateRelation2Row> items = SoiltypeItemSource.ToList();

            RelationsListForSoilEstimate soiltypeSelectionWindow = new RelationsListForSoilEstimate(_view.Button_VmaxOnAmax, RelationListCanvas, maxDesiredGridWidth: 235);
            soiltypeSelectionWindow.RelationsListItemsSource = items;
            soiltypeSelectionWindow.RelationsListBox.SelectionChanged += VmaxOnAmaxCalculation_SelectionChanged;
        }
        void VmaxOnAmaxCalculation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch ((sender as Selector).SelectedIndex)
            {
                case 0:
                    SeismicOptionsTO.MaximumVelocityOnMaximumAcceleration = new PhysicalPure(0.05); break;

                case 1:
                    SeismicOptionsTO.MaximumVelocityOnMaximumAcceleration = new PhysicalPure(0.15); break;
            }

            _view.Txt_VmaxOnAmax.GetBindingExpression(BrilavioTextBox.PhysicalBaseProperty).UpdateTarget();

            // When ag has a value, vmax is recomputed as ratio × ag × g; for example, 0.05 × 0.2 ×
            // 9.80665 ≈ 0.098 in M_KN_S_K. Without ag, the ratio is stored but vmax stays
            // unchanged and no warning is shown.
            if (SeismicOptionsTO.BaseAccelerationCoefficient != null)
            {
                if (SeismicOptionsTO.BaseAccelerationCoefficient.Value != null)
                {
                    // This converts 9.80665 to the current unit system, whereas
                    // VmaxCalculation_SelectionChanged converts 9.81.
                    double g = new PhysicalAcceleration(UomSystem.Convert(new PhysicalAcceleration(UomSystem.G), UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem)).Value.Value;
                    SeismicOptionsTO.MaximumVelocity = new PhysicalVelocity(SeismicOptionsTO.MaximumVelocityOnMaximumAcceleration.Value.Value * SeismicOptionsTO.BaseAccelerationCoefficient.Value.Value * g);
                    _view.Txt_Vmax.GetBindingExpression(BrilavioTextBox.PhysicalBaseProperty).UpdateTarget();
                    _view.Txt_VmaxOnAmax.contentTxtBox.BorderBrush = _view.Txt_Tc.contentTxtBox.BorderBrush;
                }
            }
            RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
        }


        /// <summary>
        /// Records the chosen manual mode and sets B for it. ALFAandBETA gives 1, ONLYALFA gives 0.375 and
        /// WITHOUTALFA gives 0.75.
        /// </summary>
        public void SetManualModeChoice(SeismicManualModeEnum manualMode)
        {
            // The mode is recorded for every value. Modes other than the three cases below leave B
            // unchanged.
            SeismicOptionsTO.SeismicManualMode = manualMode;
            switch (manualMode)
            {
                // Besides setting B = 1, this case resets R to 1 only if R already holds a value.
                // It resets alpha and beta to 1 only if both already hold values.
                case SeismicManualModeEnum.WOOD:
                    SeismicOptionsTO.B = new PhysicalPure(1);
                    if (SeismicOptionsTO.ResponseFactor != null)
                        if (SeismicOptionsTO.ResponseFactor.Value != null)
                            SeismicOptionsTO.ResponseFactor = new PhysicalPure(1);

                    if (SeismicOptionsTO.Alpha != null)
                        if (SeismicOptionsTO.Alpha.Value != null)
                            if (SeismicOptionsTO.Beta != null)
                                if (SeismicOptionsTO.Beta.Value != null)
                                {
                                    SeismicOptionsTO.Alpha = new PhysicalPure(1);
                                    SeismicOptionsTO.Beta = new PhysicalPure(1);
                                }
                    break;

                case SeismicManualModeEnum.MONONOBE_OKABE:
                    SeismicOptionsTO.B = new PhysicalPure(0.375);
                    break;

                case SeismicManualModeEnum.SEMIRIGID:
                    SeismicOptionsTO.B = new PhysicalPure(0.75);
                    break;
            }

            // A single notification on the TO refreshes every bound box after these in-place
            // edits.
            RaisePropertyChanged(_seismicOptionsTOPropertyName);
        }

        /// <summary>
        /// Returns true only when an action was registered. UpdateResponseFactor(true) recomputes
        /// the design acceleration and, for NTC, rejects alpha·beta below 0.2. kh is then taken
        /// from the current method's result rounded to 4 decimals, or 0 if the result is missing.
        /// With seismic loads, kh must be above 0 and ru must pass VerifyRu. Without them, the
        /// options are registered straight away.
        /// </summary>
        private bool ApplyModification()
        {
            if (UpdateResponseFactor(true) == true)
            {
                if (SeismicOptionsTO.ResponseFactorRegulationMethod == ResponseFactorRegulationMethodsEnum.Eurocode)
                {
                    var result = CalculatedAccelerationEurocode;
                    if (result != null)
                    {
                        if (result.Value != null)
                        {
                            // For example, 0.123456 becomes 0.1235.
                            KhAccelerationFormulaValue = Math.Round((double)(result.Value.Value), 4);
                            RaisePropertyChanged(_khAccelerationFormulaValuePropertyName);
                        }
                        else
                            KhAccelerationFormulaValue = 0;
                    }
                    else
                        KhAccelerationFormulaValue = 0;
                }
                else
                {
                    var result = CalculatedAccelerationNTC;
                    if (result != null)
                    {
                        if (result.Value != null)
                        {
                            KhAccelerationFormulaValue = Math.Round((double)(result.Value.Value), 4);
                            RaisePropertyChanged(_khAccelerationFormulaValuePropertyName);
                        }
                        else
                            KhAccelerationFormulaValue = 0;
                    }
                    else
                        KhAccelerationFormulaValue = 0;
                }

                if (SeismicOptionsTO.IncludeSeismicLoads)
                {
                    // Seismic loads are attached to the last stage; Last() throws when StageList
                    // is empty.
                    _seismicOptionsTO.StageId = DesignSection.StageList.Last().Id;
                    // A kh of 0, including one caused by a missing result, shows the kh warning
                    // and returns false.
                    if (KhAccelerationFormulaValue > 0)
                    {
                        if (VerifyRu(_seismicOptionsTO) == true)
                        {
                            // Missing vertical accelerations are stored as 0 before the action is
                            // registered.
                            if (_seismicOptionsTO.VerticalAccelerationUphill == null || !_seismicOptionsTO.VerticalAccelerationUphill.Value.HasValue)
                                _seismicOptionsTO.VerticalAccelerationUphill = new PhysicalPure(0.0);

                            if (_seismicOptionsTO.VerticalAccelerationDownhill == null || !_seismicOptionsTO.VerticalAccelerationDownhill.Value.HasValue)
                                _seismicOptionsTO.VerticalAccelerationDownhill = new PhysicalPure(0.0);

                            CommandManager.RegisterActionRequest(new ModifySeismicOptionsTOAction(_seismicOptionsTO, DesignSection, true));
                            return true;
                        }
                    }
                    else
                    {
                        MessageBox.Show(SeismicOptionsRes.Warning_KhValue, SeismicOptionsRes.Warning_Caption, MessageBoxButton.OK);
                    }
                }
                else
                {
                    // Without seismic loads, StageId is set to 0 and neither the kh check nor the
                    // ru check runs.
                    _seismicOptionsTO.StageId = 0;
                    CommandManager.RegisterActionRequest(new ModifySeismicOptionsTOAction(_seismicOptionsTO, DesignSection, true));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks the excess pore pressure ratio ru. A missing ru is set to 0 and passes. A ru
        /// above 0.5 and below 0.99 (for example 0.7) passes with a warning. A ru above 0.99 (for
        /// example 1.0) shows the overflow warning and fails. A ru at or below 0.5, or exactly
        /// 0.99, passes silently.
        /// </summary>
        private Boolean VerifyRu(TransferObject.SeismicOptionsTO seismicOptionsTO)
        {
            bool result = true;

            double min_ru_value = 0.5;
            double max_ru_value = 0.99;
            if (seismicOptionsTO.ExcessPorePressureParameter != null)
            {
                if (seismicOptionsTO.ExcessPorePressureParameter.Value != null)
                {
                    if (seismicOptionsTO.ExcessPorePressureParameter.Value.Value > min_ru_value)
                    {
                        if (seismicOptionsTO.ExcessPorePressureParameter.Value.Value < max_ru_value)
                        {
                            MessageBoxResult res = MessageBox.Show(SeismicOptionsRes.Warning_RuValueLimited, SeismicOptionsRes.Warning_Caption, MessageBoxButton.OK);
                            result = true;
                        }
                    }
                    if (seismicOptionsTO.ExcessPorePressureParameter.Value.Value > max_ru_value)
                    {
                        MessageBoxResult res = MessageBox.Show(SeismicOptionsRes.Warning_RuValueOverFlow, SeismicOptionsRes.Warning_Caption, MessageBoxButton.OK);
                        result = false;
                    }
                }
                else
                {
                    seismicOptionsTO.ExcessPorePressureParameter = new PhysicalPure(0.0);
                    RaisePropertyChanged(_seismicOptionsTOPropertyName);
                    result = true;
                }
            }
            else
            {
                seismicOptionsTO.ExcessPorePressureParameter = new PhysicalPure(0.0);
                RaisePropertyChanged(_seismicOptionsTOPropertyName);
                result = true;
            }
            return result;
        }

        /// <summary>
        /// The rounding cast requires AccelerationFormula.Value to hold a number.
        /// </summary>
        public void UpdateFormula()
        {
            AccelerationFormula = SeismicOptionsTO.CalculateMaxHorizontalUnitAccelerationForSoil();
            RaisePropertyChanged(_accelerationFormulaPropertyName);

            AccelerationFormulaValue = Math.Round((double)AccelerationFormula.Value, 4);
            RaisePropertyChanged(_accelerationFormulaValuePropertyName);

            // UpdateResponseFactor(false) always returns true, so this block always runs. Every
            // method other than Eurocode takes the NTC result and label. kh keeps its previous
            // value when the result is missing.
            if (UpdateResponseFactor(false))
            {
                var result = SeismicOptionsTO.ResponseFactorRegulationMethod == ResponseFactorRegulationMethodsEnum.Eurocode ? CalculatedAccelerationEurocode : CalculatedAccelerationNTC;
                KhCode = SeismicOptionsTO.ResponseFactorRegulationMethod == ResponseFactorRegulationMethodsEnum.Eurocode ? " (EC8)" : " (NTC)";
                RaisePropertyChanged(_khCodePropertyName);

                if (result != null)
                    if (result.Value != null)
                    {
                        KhAccelerationFormulaValue = Math.Round((double)(result.Value.Value), 4);
                        RaisePropertyChanged(_khAccelerationFormulaValuePropertyName);
                    }
            }
        }

        /// <summary>
        /// Recomputes the unit acceleration from the TO itself; the local variable hides the
        /// AccelerationFormulaValue property.
        /// </summary>
        public void UpdateWoodPercentage()
        {
            var AccelerationFormulaValue = SeismicOptionsTO.CalculateMaxHorizontalUnitAccelerationForSoil();

            if (SeismicOptionsTO.WoodPressurePercentage != null)
                if (SeismicOptionsTO.WoodPressurePercentage.Value != null)
                {
                    // WoodPercentage is the acceleration times WoodPressurePercentage, for example
                    // 0.25 × 0.5 = 0.125. It is left unchanged when the percentage is missing.
                    WoodPercentage = new PhysicalPure((double)AccelerationFormulaValue.Value * (double)SeismicOptionsTO.WoodPressurePercentage.Value);
                    RaisePropertyChanged(_woodPercentagePropertyName);
                }
        }

        /// <summary>
        /// Recomputes the design acceleration for the current method. With showWarning false it
        /// always returns true. With showWarning true and NTC, it warns and returns false when
        /// alpha·beta &lt; 0.2: 0.5 × 0.3 = 0.15 fails, while 1 × 0.2 passes. The Eurocode branch
        /// never returns false.
        /// </summary>
        public bool UpdateResponseFactor(bool showWarning = false)
        {
            bool result = true;

            if (SeismicOptionsTO.ResponseFactorRegulationMethod == ResponseFactorRegulationMethodsEnum.Eurocode)
                CalculatedAccelerationEurocode = FormulasLibrary.FormulasLibrary.CalculateDesignAccelerationForEurocode(SeismicOptionsTO);

            if (SeismicOptionsTO.ResponseFactorRegulationMethod == ResponseFactorRegulationMethodsEnum.Ntc)
            {
                CalculatedAccelerationNTC = FormulasLibrary.FormulasLibrary.CalculateDesignAccelerationForNtc(SeismicOptionsTO);

                if (showWarning == true)
                {
                    if (CalculatedAccelerationNTC != null)
                        if (CalculatedAccelerationNTC.Value != null)
                        {
                            // Alpha and Beta are read without null checks, so both must hold
                            // values whenever the NTC result has one.
                            bool validQAlfaBeta = SeismicOptionsTO.Alpha.Value.Value * SeismicOptionsTO.Beta.Value.Value >= 0.2;
                            if (!validQAlfaBeta)
                            {
                                var message = SeismicOptionsRes.Warning_AlphaBeta;

                                var caption = SeismicOptionsRes.Warning_Caption;

                                MessageBox.Show(message, caption, MessageBoxButton.OK);
                                result = false;
                            }
                        }
                }
            }
            return result;
        }

        /// <summary>
        /// Created in Init and added to the view's MainContainer; all helper lists are built on it.
        /// </summary>
        public System.Windows.Controls.Canvas RelationListCanvas;

        /// <summary>
        /// The last size passed in, reused by the parameterless overload. It is stored before the
        /// early returns, so a later redraw uses it even when this call drew nothing.
        /// </summary>
        private double GraphWidth;
        private double GraphHeight;
        /// <summary>
        /// Draws the alpha1/alpha2 band as a trapezoid on Correlationa1a2Canvas after clearing
        /// earlier shapes. When the view, the TO or either alpha value is missing, nothing is drawn
        /// and any earlier shape stays.
        /// </summary>
        public void DrawCorrelationGraph(double width, double height)
        {
            GraphWidth = width;
            GraphHeight = height;

            if (_view == null)
                return;
            if (SeismicOptionsTO == null)
                return;
            if (SeismicOptionsTO.Alpha1 == null)
                return;
            if (SeismicOptionsTO.Alpha2 == null)
                return;

            if (SeismicOptionsTO.Alpha1.Value == null)
                return;
            if (SeismicOptionsTO.Alpha2.Value == null)
                return;

            _view.Correlationa1a2Canvas.Children.RemoveRange(0, _view.Correlationa1a2Canvas.Children.Count);

            // w is the vertical edge at mid-width, and w − w2 is a quarter of the full width.
            double w = width / 2;
            double w2 = w / 2;
            double y1 = 10;
            double y2 = height - 10;
            double scaleY = (w - w2);

            // Each horizontal offset is width/8 × alpha. For width 400, height 200, alpha1 1 and
            // alpha2 2: w is 200, the offsets are 50 and 100, and the points are (150,10),
            // (200,10), (200,190) and (100,190).
            double x1 = (w - w2) * SeismicOptionsTO.Alpha1.Value.Value / 2;
            double x2 = scaleY * SeismicOptionsTO.Alpha2.Value.Value / 2;

            Polygon dim = new Polygon();
            dim.Stroke = new SolidColorBrush(Colors.Red);
            dim.Fill = new SolidColorBrush(System.Windows.Media.Color.FromArgb(128, 255, 128, 128));
            dim.Points = new PointCollection();
            dim.Points.Add(new System.Windows.Point(w - x1, y1));
            dim.Points.Add(new System.Windows.Point(w, y1));
            dim.Points.Add(new System.Windows.Point(w, y2));
            dim.Points.Add(new System.Windows.Point(w - x2, y2));

            _view.Correlationa1a2Canvas.Children.Add(dim);
        }

        public void DrawCorrelationGraph()
        {
            DrawCorrelationGraph(GraphWidth, GraphHeight);
        }

        /// <summary>
        /// Returns true unless a wall element of the first stage has a section that is not a sheet
        /// pile. Elements without a section are skipped, so an empty list also gives true.
        /// StageList[0] must exist.
        /// </summary>
        private Boolean CheckForSheetPile()
        {
            Boolean haveSheetPile = true;

            List<WallElement> wallElementList = ServiceLocator.WallElementService.GetAllWallElementsByStage(DesignSection.StageList[0]);
            foreach (WallElement wallEl in wallElementList)
            {
                if (wallEl.Section != null)
                {
                    Boolean isSheetPile = wallEl.Section.IsSheetPile;
                    if (isSheetPile == false)
                        haveSheetPile = false;
                }
            }
            return haveSheetPile;
        }
    }
}
