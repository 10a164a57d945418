/*
 * Drives the analysis settings dialog. Construction reads the current stage's design section and
 * fills AnalysisPropertyTO and one WERow per stage; the rest of the class edits these in memory.
 * The two alpha commands draw a three-entry preset list on RelationListCanvas, and their selection
 * handlers write the chosen number into the TO and clear the canvas. OK and Apply both run
 * ApplyModification, which validates, rebuilds the per-stage data from the rows and registers the
 * change; Cancel only closes. View must be assigned before the alpha, OK or Cancel commands or a
 * failing clay check run, since each of them uses _view.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;

using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using ParatiePlus.Command;
using ParatiePlus.Event;
using ParatiePlus.TransferObject;
using ParatiePlus.UI;
using ParatiePlus.UI.Component.View;
using ParatiePlus.UI.View;
using ParatiePlus.Util;

using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

using ParatiePlusLocalization;

using ParatiePlusModelAnalyzer;
using ParatiePlus.Service.Helper;
using System.Diagnostics;

namespace ParatiePlus.UI.ViewModel
{
    /// <summary>
    /// Backs the analysis settings dialog. It edits a copy of the current design section's analysis
    /// property plus one row per stage, and only touches the model when Apply or OK succeeds, apart
    /// from giving a section without an analysis property a fresh one on opening.
    /// </summary>
    public class AnalysisPropertyViewModel : MvvmlightCompatViewModel
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(AnalysisPropertyViewModel));

        public AnalysisPropertyViewModel()
            : base()
        {
            Init();
            // Frame 0 of the trace is this constructor, so the line prints this class's name; the
            // finalizer below prints the matching line when the object is collected.
            Console.WriteLine("******************* CONSTR " + new StackTrace().GetFrame(0).GetMethod().DeclaringType.Name + "()");
        }
        ~AnalysisPropertyViewModel()
        {
            Console.WriteLine("******************* DESTR " + new StackTrace().GetFrame(0).GetMethod().DeclaringType.Name + "()");
        }
        private void Init()
        {
            PlasticHingeAlgorithms = new PlasticHingeAlgorithmTypeSource();
            // The contact algorithm choices are built here and offered in this order: LAGRANGE
            // first, then PENALTY.
            ContactAlgorithms = new System.Collections.Generic.List<ParatiePlusModel.Model.ModelObject.ContactAlgorithmTypeEnum>();
            ContactAlgorithms.Add(ContactAlgorithmTypeEnum.LAGRANGE);
            ContactAlgorithms.Add(ContactAlgorithmTypeEnum.PENALTY);

            // With no current stage there is no design section, so AnalysisPropertyTO stays null
            // and StageActivation stays empty. Apply then changes nothing and the preset handlers
            // set nothing.
            var _stage = ServiceLocator.ApplicationService.CurrentStage;
            DesignSection _ds = _stage is null ? null : _stage.Parent;
            // Created before the section check, so the stage grid gets an empty list rather than
            // null when there is no section.
            StageActivation = new WERows();
            if (_ds != null)
            {
                logger.Debug($"initializing for properties: {_ds}");

                // A section without an analysis property still gets a fresh one with a new id, so
                // the dialog always has something to edit; it is set on the section, where Apply
                // looks it up by that id.
                var _ap = _ds.AnalysisProperty ??= new AnalysisProperty(ParatiePlusModel.Model.GuidGenerator.GenerateNewGuid());
                AnalysisPropertyTO = AnalysisPropertyTO.CreateTO(_ap);

                var _apDependentDataTO = StageAnalysisPropertyDependentDataTO.CreateTO(_ap);
                // Rows follow the section's stage order, and a stage with no entry in the
                // per-stage data gets no row. Because ApplyModification rebuilds that data from
                // the rows alone, entries for stages that got no row here are not carried into the
                // applied data.
                foreach (var stage in _ds.StageList)
                {
                    if (_apDependentDataTO.Data.ContainsKey(stage))
                    {
                        // The row holds the data object taken from the TO, so grid edits change
                        // that object; ApplyModification passes each row's data through the clone
                        // service before handing it on.
                        WERow _row = new WERow(stage, _apDependentDataTO.Data[stage]);
                        StageActivation.Add(_row);
                    }
                }
            }

            // Host for the temporary alpha preset lists; the selection handlers empty it once a
            // value is picked.
            RelationListCanvas = new Canvas();
            Grid.SetColumn(RelationListCanvas, 0);
            Grid.SetRow(RelationListCanvas, 0);
        }

        private AnalysisPropertyView _view;

        /// <summary>
        /// Write-only. Setting it keeps the view for the commands and collapses TbSettlementOptions
        /// when the same version check that drives the plastic hinge options fails.
        /// </summary>
        public AnalysisPropertyView View
        {
            set
            {
                _view = value;
                if (_view != null)
                {
                    if (!ServiceLocator.ApplicationService.EnableForVersion(17))
                    {
                        _view.TbSettlementOptions.Visibility = Visibility.Collapsed;
                    }
                }
            }
        }

        /// <summary>
        /// A public field, not a property, so replacing it raises no change notification.
        /// </summary>
        public Canvas RelationListCanvas;

        #region Model properties

        public const string AnalysisPropertyTOPropertyName = "AnalysisPropertyTO";
        private AnalysisPropertyTO _analysisPropertyTO = null;

        public AnalysisPropertyTO AnalysisPropertyTO
        {
            get
            {
                return _analysisPropertyTO;
            }

            set
            {
                // Set stores the value and raises a change for AnalysisPropertyTOPropertyName;
                // handlers below that only change members of the TO raise that name themselves to
                // refresh bindings.
                Set(AnalysisPropertyTOPropertyName, ref _analysisPropertyTO, value);
            }
        }

        private System.Collections.Generic.List<ParatiePlusModel.Model.ModelObject.DeltaUse> _analysisDeltaUse = new();
        private const string AnalysisDeltaUsePropertyName = "AnalysisDeltaUse";

        public System.Collections.Generic.List<ParatiePlusModel.Model.ModelObject.DeltaUse> AnalysisDeltaUse
        {
            get
            {
                // Fills the list lazily with the four options on the first read. Any empty list,
                // including one passed to the setter, is refilled on the next read, so bindings
                // never see it empty.
                if (_analysisDeltaUse.Count <= 0)
                {
                    _analysisDeltaUse.Add(ParatiePlusModel.Model.ModelObject.DeltaUse.DELTA_PHI);
                    _analysisDeltaUse.Add(ParatiePlusModel.Model.ModelObject.DeltaUse.DELTA_CONCRETE);
                    _analysisDeltaUse.Add(ParatiePlusModel.Model.ModelObject.DeltaUse.DELTA_STEEL);
                    _analysisDeltaUse.Add(ParatiePlusModel.Model.ModelObject.DeltaUse.DELTA_USER);
                }

                return _analysisDeltaUse;
            }

            set
            {
                Set(AnalysisDeltaUsePropertyName, ref _analysisDeltaUse, value);
            }
        }

        private System.Collections.Generic.List<ParatiePlusModel.Model.ModelObject.ContactAlgorithmTypeEnum> _contactAlgorithms = null;
        private const string ContactAlgorithmsPropertyName = "ContactAlgorithms";
        public System.Collections.Generic.List<ParatiePlusModel.Model.ModelObject.ContactAlgorithmTypeEnum> ContactAlgorithms
        {
            get
            {
                return _contactAlgorithms;
            }

            set
            {
                Set(ContactAlgorithmsPropertyName, ref _contactAlgorithms, value);
            }
        }

        private System.Collections.Generic.List<ParatiePlusModel.Model.PlasticHingeAlgorithmTypeEnum> _plasticHingeAlgorithms = null;
        private const string PlasticHingeAlgorithmsPropertyName = "PlasticHingeAlgorithms";
        public System.Collections.Generic.List<ParatiePlusModel.Model.PlasticHingeAlgorithmTypeEnum> PlasticHingeAlgorithms
        {
            get
            {
                return _plasticHingeAlgorithms;
            }

            set
            {
                Set(PlasticHingeAlgorithmsPropertyName, ref _plasticHingeAlgorithms, value);
            }
        }

        /// <summary>
        /// Both plastic hinge fields below are computed once when the instance is created; later
        /// version changes only show up if the setters are used.
        /// </summary>
        bool _plasticHingeOptionsEnabled = ServiceLocator.ApplicationService.EnableForVersion(17);
        private const string PlasticHingeOptionsEnabledPropertyName = "PlasticHingeOptionsEnabled";

        public bool PlasticHingeOptionsEnabled
        {
            get
            {
                return _plasticHingeOptionsEnabled;
            }
            set
            {
                Set(PlasticHingeOptionsEnabledPropertyName, ref _plasticHingeOptionsEnabled, value);
            }
        }

        Visibility _plasticHingeOptionsVisibility = ServiceLocator.ApplicationService.EnableForVersion(17) ? Visibility.Visible : Visibility.Collapsed;
        private const string PlasticHingeOptionsVisibilityPropertyName = "PlasticHingeOptionsVisibility";

        public Visibility PlasticHingeOptionsVisibility
        {
            get
            {
                return _plasticHingeOptionsVisibility;
            }
            set
            {
                Set(PlasticHingeOptionsVisibilityPropertyName, ref _plasticHingeOptionsVisibility, value);
            }
        }

        bool _zDofAvailable = true;
        private const string ZDofAvailablePropertyName = "ZDofAvailablePropertyName";

        public bool ZDofAvailable
        {
            // Read-only and recomputed on every read from the current stage's section. The field
            // only moves from true to false: once a read finds at least one combined wall element,
            // later reads return false even if none are found. With no current stage, or a null
            // list, the stored value is returned unchanged.
            get
            {
                var _stage = ServiceLocator.ApplicationService.CurrentStage;
                DesignSection _ds = _stage is null ? null : _stage.Parent;

                if (_ds != null)
                {
                    var lstWWWCCCC = ServiceLocator.CombinedWallElementService.GetAllCombinedWallElementsByDesignSection(_ds);
                    if (lstWWWCCCC != null)
                    {
                        if (lstWWWCCCC.Count > 0)
                            _zDofAvailable = false;
                    }
                }
                return _zDofAvailable;
            }
        }

        #endregion

        #region Menu related commands and attributes

        private RelayCommand _calculateAlphaUpCommand = null;
        public RelayCommand CalculateAlphaUpCommand
        {
            get
            {
                // Created on first access and reused afterwards, so bindings always get the same
                // command; the other commands follow the same pattern.
                return _calculateAlphaUpCommand ?? (_calculateAlphaUpCommand = new RelayCommand(ExecuteCalculateAlphaUpCommand));
            }
        }

        /// <summary>
        /// The list order must match the switch in AlphaUpCalculation_SelectionChanged, which maps
        /// index 0, 1 and 2 to 0, 1.0 and 0.7; the numbers in the labels are display text only.
        /// Each run builds a new list on the canvas and subscribes the handler to its list box.
        /// </summary>
        void ExecuteCalculateAlphaUpCommand()
        {
            logger.Debug("ExecuteCalculateAlphaUpCommand");

            System.Collections.ObjectModel.ObservableCollection<SoilEstimateRelation2Row> relations = new System.Collections.ObjectModel.ObservableCollection<SoilEstimateRelation2Row>();
            SoilEstimateRelation2Row r = new SoilEstimateRelation2Row("default: 0", null, string.Empty);
            relations.Add(r);
            r = new SoilEstimateRelation2Row("soft clays : 1", null, string.Empty);
            relations.Add(r);
            r = new SoilEstimateRelation2Row("stiff clays : 0.7", null, string.Empty);
            relations.Add(r);

            RelationsListForSoilEstimate _rlse = new RelationsListForSoilEstimate(_view.CalculateAlphaUp, RelationListCanvas, 235);
            _rlse.RelationsListItemsSource = relations.ToList();
            _rlse.RelationsListBox.SelectionChanged += AlphaUpCalculation_SelectionChanged;
        }

        /// <summary>
        /// Picking the second entry gives index 1 and sets Alpha_up to 1.0; an index outside 0 to
        /// 2, such as -1 with nothing selected, leaves the value at 0. The canvas is emptied before
        /// the null check, so the preset list goes away even when there is no TO to update.
        /// </summary>
        void AlphaUpCalculation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ParatiePlusModel.Model.ModelObject.Stage stage = ServiceLocator.ApplicationService.CurrentStage;
            ParatiePlusModel.Model.ModelObject.DesignAssumption designAssumption = ServiceLocator.ApplicationService.CurrentDesignAssumption;
            ListBox selector = sender as ListBox;
            double value = 0;
            switch (selector.SelectedIndex)
            {
                case 0: value = 0; break;
                case 1: value = 1.0; break;
                case 2: value = 0.7; break;
            }
            RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
            if (AnalysisPropertyTO == null) { return; }
            AnalysisPropertyTO.Alpha_up = new PhysicalPure(value);
            
            // Raising the change for the whole TO makes bindings on it read the new Alpha_up.
            RaisePropertyChanged(AnalysisPropertyTOPropertyName);
        }

        private RelayCommand _calculateAlphaDownCommand = null;
        public RelayCommand CalculateAlphaDownCommand
        {
            get
            {
                return _calculateAlphaDownCommand ?? (_calculateAlphaDownCommand = new RelayCommand(ExecuteCalculateAlphaDownCommand));
            }
        }

        /// <summary>
        /// Same flow as the alpha-up command, with presets 0, 2.5 and 2 at indexes 0, 1 and 2, read
        /// by AlphaDownCalculation_SelectionChanged.
        /// </summary>
        void ExecuteCalculateAlphaDownCommand()
        {
            logger.Debug("ExecuteCalculateAlphaDownCommand");

            System.Collections.ObjectModel.ObservableCollection<SoilEstimateRelation2Row> relations = new System.Collections.ObjectModel.ObservableCollection<SoilEstimateRelation2Row>();
            SoilEstimateRelation2Row r = new SoilEstimateRelation2Row("default: 0", null, string.Empty);
            relations.Add(r);
            r = new SoilEstimateRelation2Row("soft clays : 2.5", null, string.Empty);
            relations.Add(r);
            r = new SoilEstimateRelation2Row("stiff clays : 2", null, string.Empty);
            relations.Add(r);

            RelationsListForSoilEstimate _rlse = new RelationsListForSoilEstimate(_view.CalculateAlphaDown, RelationListCanvas, 235);
            _rlse.RelationsListItemsSource = relations.ToList();
            _rlse.RelationsListBox.SelectionChanged += AlphaDownCalculation_SelectionChanged;
        }

        /// <summary>
        /// Example: the third entry has index 2 and sets Alpha_down to 2. As for alpha up, no
        /// selection yields 0, and the canvas is cleared even when the TO is null.
        /// </summary>
        void AlphaDownCalculation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox selector = sender as ListBox;
            double value = 0;
            switch (selector.SelectedIndex)
            {
                case 0: value = 0; break;
                case 1: value = 2.5; break;
                case 2: value = 2; break;
            }

            RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
            if (AnalysisPropertyTO == null) { return; }
            AnalysisPropertyTO.Alpha_down = new PhysicalPure(value);
            
            RaisePropertyChanged(AnalysisPropertyTOPropertyName);
        }

        public static MenuViewModel MenuViewModel { get; set; }

        private RelayCommand _okCommand = null;
        public RelayCommand OkCommand
        {
            get
            {
                return _okCommand ?? (_okCommand = new RelayCommand(ExecuteOkCommand));
            }
        }

        /// <summary>
        /// The dialog closes only when ApplyModification returns true; a declined warning or a
        /// failed check leaves it open with the edits in place.
        /// </summary>
        void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");

            if (ApplyModification())
            {
                _view.Close();
            }
        }

        private RelayCommand _applyCommand = null;
        public RelayCommand ApplyCommand
        {
            get
            {
                return _applyCommand ?? (_applyCommand = new RelayCommand(ExecuteApplyCommand));
            }
        }

        /// <summary>
        /// Same as OK without closing; the result is ignored, so a failed apply leaves the dialog
        /// open with no sign beyond any message already shown.
        /// </summary>
        void ExecuteApplyCommand()
        {
            logger.Debug("ExecuteApplyCommand");
            ApplyModification();
        }

        private RelayCommand _cancelCommand = null;
        public RelayCommand CancelCommand
        {
            get
            {
                return _cancelCommand ?? (_cancelCommand = new RelayCommand(ExecuteCancelCommand));
            }
        }

        /// <summary>
        /// Closes without applying, so the model keeps its analysis property as it was. _view is
        /// cleared, so the view must be set again before any command that uses it.
        /// </summary>
        void ExecuteCancelCommand()
        {
            logger.Debug("ExecuteCancelCommand");
            _view.Close();
            _view = null;
        }

        /// <summary>
        /// Returns false without changing the model if there are no settings to edit (no current
        /// stage), they belong to no section of the project, the user declines the
        /// equivalent-surcharge warning or a clay layer conflicts with the total stress path
        /// option. Otherwise it registers one undoable command, broadcasts MODIFY and runs the
        /// callback.
        /// </summary>
        private bool ApplyModification()
        {
            if (AnalysisPropertyTO == null) { return false; }
            // The surcharge warning comes first; answering No stops before the section lookup and
            // the soil checks.
            if (AnalysisPropertyTO.SlopeContribution == SlopeContributionCalculationMode.SURCHARGE)
            {
                string _caption = "Warning";
                var _result = MessageBox.Show(AnalysisPropertyRes.WarningOnEquivalentSurcharge, _caption, MessageBoxButton.YesNo, MessageBoxImage.Warning);
                if (_result == MessageBoxResult.No) { return false; };
            }
            // here considering the design section from the __current working project__, making sure analysis properties are set onto it
            var parent = ServiceLocator.MainModelService.GetDesignSectionByAnalysisPropertyId(this.AnalysisPropertyTO.Id);
            if (parent == null) { return false; }

            #region verify soil option on TSP, only available for undrained clay with a valid Eu
            // Only layers whose Eu is null or zero matter here. Example: a clay layer with Eu 0
            // and total stress path ticked fails; the same layer with Eu 5000 passes, and a
            // non-clay layer with Eu 0 passes too. The first failing layer ends the method.
            foreach (var l in parent.Stratigraphy.SoilLayers)
            {
                double? elasticConstantEu = l.Soil.ElasticConstantEu.Value;
                if (elasticConstantEu.HasValue && elasticConstantEu.Value != 0)
                {
                    continue;
                }
                if ((l.Soil.Behaviour == SoilBehaviourEnum.CLAY) && this.AnalysisPropertyTO.TotalStressPathOnly)
                {
                    MessageBox.Show(AnalysisPropertyRes.ClayWithEuNull, GlobalRes.MessageBox_Warning, MessageBoxButton.OK);
                    // Clears the checkbox on the view so the option shows as off; the method still
                    // returns false, so nothing is applied in this call.
                    _view.checkTSP.IsChecked = false;
                    return false;
                }
            }
            #endregion

            var ap = parent.AnalysisProperty;

            // Built from the section's own property, found by id, then emptied so that it ends up
            // holding exactly one entry per row, in row order.
            StageAnalysisPropertyDependentDataTO _apDependentDataTO = StageAnalysisPropertyDependentDataTO.CreateTO(ap);
            _apDependentDataTO.Data.Clear();

            foreach (var row in _stageActivation)
            {

                // Each row's data goes through the clone service before being added, keyed by the
                // row's stage.
                AnalysisPropertyStageDependentData _apStageDependentData = ServiceLocator.CloneService.CloneAnalysisPropertyDependentData(row.Data);
                _apDependentDataTO.Data.Add(row.Stage, _apStageDependentData);
            }
            AnalysisPropertyTO.StageAnalysisPropertyDependentDataTO = _apDependentDataTO;

            // The TO is complete before this point because the action is built from it; the MODIFY
            // event and the callback follow only after the action is registered.
            CommandManager.RegisterActionRequest(new ModifyAnalysisPropertyTOAction(AnalysisPropertyTO));
            WeakReferenceMessenger.Default.Send<Event<AnalysisProperty>>(new Event<AnalysisProperty>(EventType.MODIFY, ap));

            _callBack?.Invoke();

            return true;
        }

        /// <summary>
        /// Unlike the clay check in ApplyModification, this looks for drained clay in the whole
        /// project, not just the current section. When found it warns, clears TotalStressPathOnly
        /// in the TO and refreshes the bindings; with no TO it does nothing.
        /// </summary>
        public void CheckTSP()
        {
            if (AnalysisPropertyTO != null && SoilAnalyzer.HasDrainedClay(ServiceLocator.MainModelService.GetProject()))
            {
                string s = AnalysisPropertyRes.TspAndClayDrained_Caption;
                MessageBox.Show(AnalysisPropertyRes.Warning_SoilDrainedTSP, s, MessageBoxButton.OK, MessageBoxImage.Warning);
                AnalysisPropertyTO.TotalStressPathOnly = false;
                RaisePropertyChanged(AnalysisPropertyTOPropertyName);
            }
        }

        /// <summary>
        /// Holds one callback; a later SetCallBack replaces the earlier one, and null means
        /// ApplyModification calls nothing.
        /// </summary>
        private System.Action _callBack;
        public void SetCallBack(System.Action callback)
        {
            _callBack = callback;
        }

        #endregion

        #region StageActivation Models

        public const string StageActivationPropertyName = "StageActivation";
        private WERows _stageActivation = null;

        public WERows StageActivation
        {
            get
            {
                return _stageActivation;
            }

            set
            {
                Set(StageActivationPropertyName, ref _stageActivation, value, true);
            }
        }
        #endregion

        /// <summary>
        /// Checks run in this order: a missing section only logs and returns, leaving the flag as
        /// it is; then the per-stage activity check; then the helper's result. Only Ok keeps
        /// EnableWallInteraction as the user set it. WallMissing, WallDisabled and
        /// WallElementMissing all show message 3, WallCoordinatesDifferent shows message 5, and
        /// each of these clears the flag and refreshes the bindings. Any other result falls through
        /// and changes nothing.
        /// </summary>
        public void EnableWallInteraction()
        {
            var _stage = ServiceLocator.ApplicationService.CurrentStage;
            var _ds = _stage is null ? null : _stage.Parent;
            var res = EnableWallInteractionHelper.Check(_ds);
            if (res == EnableWallInteractionCheckResult.DesignSectionIsNull)
            {
                logger.Error($"=======Design section is null, cannot enable wall interaction=======");
                return;
            }

            //Impossibile attivare Wall Interaction con pali deattivati in alcune fasi
            var _wallElements = _ds.StructuralElementList.OfType<WallElement>().ToList();
            // Runs before the Ok test, so even an Ok result is rejected when any wall element is
            // inactive in any stage. Example: one wall active in stage 1 but not in stage 2 fails.
            // A section with no wall elements passes this test.
            if (_ds.StageList.Any(stage => _wallElements.Any(w => !ServiceLocator.WallElementService.GetActiveValueOfWallElementByStage(stage, w))))
            {
                MessageBox.Show(AnalysisPropertyRes.EnableWallInteraction_warningMessage4, "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                AnalysisPropertyTO.EnableWallInteraction = false;
                RaisePropertyChanged(AnalysisPropertyTOPropertyName);
                return;
            }

            if (res == EnableWallInteractionCheckResult.Ok)
            {
                return;
            }

            var _mssg = "";
            if (res == EnableWallInteractionCheckResult.WallMissing)
            {
                _mssg = AnalysisPropertyRes.EnableWallInteraction_warningMessage3;
                MessageBox.Show(_mssg, "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                AnalysisPropertyTO.EnableWallInteraction = false;
                RaisePropertyChanged(AnalysisPropertyTOPropertyName);
                return;
            }

            if (res == EnableWallInteractionCheckResult.WallDisabled)
            {
                _mssg = AnalysisPropertyRes.EnableWallInteraction_warningMessage3;
                MessageBox.Show(_mssg, "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                AnalysisPropertyTO.EnableWallInteraction = false;
                RaisePropertyChanged(AnalysisPropertyTOPropertyName);
                return;
            }

            if (res == EnableWallInteractionCheckResult.WallElementMissing)
            {
                _mssg = AnalysisPropertyRes.EnableWallInteraction_warningMessage3;
                MessageBox.Show(_mssg, "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                AnalysisPropertyTO.EnableWallInteraction = false;
                RaisePropertyChanged(AnalysisPropertyTOPropertyName);
                return;
            }

            if (res == EnableWallInteractionCheckResult.WallCoordinatesDifferent)
            {
                _mssg = AnalysisPropertyRes.EnableWallInteraction_warningMessage5;
                MessageBox.Show(_mssg, "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                AnalysisPropertyTO.EnableWallInteraction = false;
                RaisePropertyChanged(AnalysisPropertyTOPropertyName);
                return;
            }
        }
    }

    /// <summary>
    /// Plain list of rows for the stage grid; it adds nothing to List&lt;WERow&gt;.
    /// </summary>
    public class WERows : System.Collections.Generic.List<WERow>
    {
        public WERows() { }
    }

    /// <summary>
    /// One stage row of the grid. StageNum and StageName are copied from the stage when the row is
    /// built, so they keep those values if the stage is later renamed; the parameterless
    /// constructor leaves everything null or 0.
    /// </summary>
    public class WERow
    {
        public WERow() { }
        public WERow(Stage stage, AnalysisPropertyStageDependentData data)
        {
            this.Stage = stage;
            this.StageNum = stage.Id;
            this.StageName = stage.Name;
            this.Data = data;
        }
        public Stage Stage { get; set; }
        public int StageNum { get; set; }
        public string StageName { get; set; }
        public AnalysisPropertyStageDependentData Data { get; set; }
    }
}
