/*
 * Backs a WPF dialog that edits transfer-object copies of the project's stratigraphies and their
 * soil layers, built from the model in Init. SetView must run first: it stores the view, whose
 * grids, lists and buttons many methods read or rebind directly, and then calls Init, which also
 * snapshots each affected design section's per-stage soil-layer data and each layer's starting
 * index. Layer and point commands change the selected StratigraphyTO and SoilLayerTO in place,
 * reorder points through the model service, rebuild PointList and recompute CanCommit. On Apply or
 * OK, ModifySoilLayerStageDependentData realigns the per-stage data to the edited layer order, and
 * a ModifyStratigrafyListAction carrying the edited list is then registered with the command
 * manager. Modify events for soil layers and their stage data arrive through the weak-reference
 * messenger and rerun Init, which rebuilds the list from the model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using GuiLabs.Undo;
using log4net;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Input;
using System.Collections.ObjectModel;
using ParatiePlus.Event;
using ParatiePlus.UI.Converter;
using ParatiePlusModelAnalyzer;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows;
using System.Windows.Controls.Primitives;
using ParatiePlus.TransferObject;
using FormulasLibrary;
using ParatiePlus.Command;
using ParatiePlus.Util;

namespace ParatiePlus.UI.ViewModel {
    public class StratigraphyPropertyViewModel : MvvmlightCompatViewModel {

        private static readonly ILog logger = LogManager.GetLogger(typeof(StratigraphyPropertyViewModel));
        
        /// <summary>
        /// Assigned by SetView before Init runs. The SoilLayerTO setter, the point commands,
        /// CreatePointList and SetCanMoveLayer dereference it without a check, so they need it to
        /// be set.
        /// </summary>
        private View.StratigraphyPropertyView _view;

        /// <summary>
        /// For each stratigraphy copy, maps every layer Id to that layer's index when Init ran. The
        /// move commands swap its enumeration order with the layers, but layers added since Init
        /// have no entry, and a stratigraphy added or cloned since gets an empty map; it is read
        /// only by Id.
        /// </summary>
        private Dictionary<StratigraphyTO, Dictionary<int, int>> MappingLayerPosition;
        /// <summary>
        /// Snapshot taken in Init of the per-stage soil-layer data for every design section whose
        /// stratigraphy existed then, in original layer order. The lists are new, so RemoveAt on a
        /// section's own lists does not shift them. ModifySoilLayerStageDependentData reads an
        /// entry with the original position stored in MappingLayerPosition.
        /// </summary>
        private Dictionary<DesignSection, Dictionary<Stage, List<SoilLayerStageDependentData>>> MappingSoilLayerStageDependentData;

        #region 1: Binded Properties

        #region 1a: CanCommit

        public const string CanCommitPropertyName = "CanCommit";
        /// <summary>
        /// Starts true and is recomputed by CheckIfCanCommit at the end of Init and after each
        /// point insert, delete or paste. ApplyModification does not read it.
        /// </summary>
        private bool _canCommit = true;

        public bool CanCommit {
            get { return _canCommit; }
            set { Set(CanCommitPropertyName, ref _canCommit, value); }
        }

        #endregion

        #region 1b: StratigraphyTOList

        public const string StratigraphyTOListPropertyName = "StratigraphyTOList";
        /// <summary>
        /// Init replaces the whole collection through the setter, so bindings get a change
        /// notification for the new instance instead of per-item events.
        /// </summary>
        private ObservableCollection<StratigraphyTO> _stratigraphyTOList = new ObservableCollection<StratigraphyTO>();

        public ObservableCollection<StratigraphyTO> StratigraphyTOList {
            get { return _stratigraphyTOList; }
            set { Set(StratigraphyTOListPropertyName, ref _stratigraphyTOList, value); }
        }

        #endregion

        #region 1c: StratigraphyTO
        
        public const string StratigraphyTOPropertyName = "StratigraphyTO";
        /// <summary>
        /// The stratigraphy being edited. The layer commands and GetNewElevationFromSelection
        /// dereference it without a null check, so they assume a selection exists.
        /// </summary>
        private StratigraphyTO _stratigraphyTO;

        public StratigraphyTO StratigraphyTO {
            get { return _stratigraphyTO; }
            set { 
                Set(StratigraphyTOPropertyName, ref _stratigraphyTO, value);
            }
        }

        #endregion

        #region 1d: AvailableSoils

        /// <summary>
        /// Has no setter, so Init clears and refills this one instance and bindings keep pointing
        /// at it. The first entry is the default soil for a newly added layer.
        /// </summary>
        private ObservableCollection<Soil> _availableSoils = new ObservableCollection<Soil>();

        public ObservableCollection<Soil> AvailableSoils {
            get {
                return _availableSoils;
            }
        }

        #endregion

        #region 1e: SoilLayer

        public const string SoilLayerTOPropertyName = "SoilLayerTO";
        private SoilLayerTO _soilLayerTO;

        public SoilLayerTO SoilLayerTO {
            get { return _soilLayerTO; }
            // Set must run first: CreatePointList reads the backing field, and SetCanMoveLayer
            // reads the view's layer-list selection.
            set {
                Set(SoilLayerTOPropertyName, ref _soilLayerTO, value);
                CreatePointList();
                SetCanMoveLayer();

                // The insert-point buttons are driven by a binding from Point through
                // NullIsEnabledConverter. Assigning IsEnabled directly sets a local value that
                // replaces that one-way binding, so each branch that needs the binding re-creates
                // it when GetBindingExpression returns null and then refreshes it.
                if (SoilLayerTO != null) {
                    // A lens with no points shows no grid rows, so no point can be selected. The
                    // buttons are forced on so that the first point can be added through the Point
                    // == null path of the insert commands.
                    if (SoilLayerTO.SoilLayerType.Equals(SoilLayerTypeEnum.LENS)) {
                        if (SoilLayerTO.PointTOs == null || SoilLayerTO.PointTOs.Count == 0) {
                            _view.InsertUpButton.IsEnabled = _view.InsertDownButton.IsEnabled = true;
                        } else {
                            BindingExpression b_exp = _view.InsertDownButton.GetBindingExpression(Button.IsEnabledProperty);
                            if (b_exp == null) {
                                Binding b = new Binding(PointPropertyName);
                                b.Converter = new ParatiePlus.UI.Converter.NullIsEnabledConverter();
                                _view.InsertDownButton.SetBinding(Button.IsEnabledProperty, b);
                                b_exp = _view.InsertDownButton.GetBindingExpression(Button.IsEnabledProperty);
                            }
                            b_exp.UpdateTarget();
                            b_exp = _view.InsertUpButton.GetBindingExpression(Button.IsEnabledProperty);
                            if (b_exp == null) {
                                Binding b = new Binding(PointPropertyName);
                                b.Converter = new ParatiePlus.UI.Converter.NullIsEnabledConverter();
                                _view.InsertUpButton.SetBinding(Button.IsEnabledProperty, b);
                                b_exp = _view.InsertUpButton.GetBindingExpression(Button.IsEnabledProperty);
                            }
                            b_exp.UpdateTarget();
                        }
                    } else if (SoilLayerTO.SoilLayerType.Equals(SoilLayerTypeEnum.POLYLINE)) {
                        // A polyline's last two points are hidden from the grid by
                        // CreatePointList. With 0 or 2 points the grid is empty, so the buttons
                        // are forced on just as for an empty lens.
                        if (SoilLayerTO.PointTOs == null || SoilLayerTO.PointTOs.Count == 0 || SoilLayerTO.PointTOs.Count == 2) {
                            _view.InsertUpButton.IsEnabled = _view.InsertDownButton.IsEnabled = true;
                        } else {
                            BindingExpression b_exp = _view.InsertDownButton.GetBindingExpression(Button.IsEnabledProperty);
                            if (b_exp == null) {
                                Binding b = new Binding(PointPropertyName);
                                b.Converter = new ParatiePlus.UI.Converter.NullIsEnabledConverter();
                                _view.InsertDownButton.SetBinding(Button.IsEnabledProperty, b);
                                b_exp = _view.InsertDownButton.GetBindingExpression(Button.IsEnabledProperty);
                            }
                            b_exp.UpdateTarget();
                            b_exp = _view.InsertUpButton.GetBindingExpression(Button.IsEnabledProperty);
                            if (b_exp == null) {
                                Binding b = new Binding(PointPropertyName);
                                b.Converter = new ParatiePlus.UI.Converter.NullIsEnabledConverter();
                                _view.InsertUpButton.SetBinding(Button.IsEnabledProperty, b);
                                b_exp = _view.InsertUpButton.GetBindingExpression(Button.IsEnabledProperty);
                            }
                            b_exp.UpdateTarget();
                        }
                    }
                }
            }
        }

        #endregion

        #region 1f: Point

        public const string PointPropertyName = "Point";
        private PointXZ _point;

        /// <summary>
        /// The current point for the insert and delete commands and for paste positioning. When it
        /// is null, inserts go to index 0 as (0,0), and the converter-based binding decides whether
        /// the insert buttons are enabled.
        /// </summary>
        public PointXZ Point {
            get {return _point;}
            set {
                Set(PointPropertyName, ref _point, value);
            }
        }
        #endregion

        #region 1g: PointList

        public const string PointListPropertyName = "PointList";
        private ObservableCollection<PointXZ> _pointList = new ObservableCollection<PointXZ>();

        /// <summary>
        /// The rows shown in the point grid, built by CreatePointList from the selected layer's
        /// PointTOs. It holds the same PointXZ objects, so grid edits change the layer's points
        /// directly.
        /// </summary>
        public ObservableCollection<PointXZ> PointList {
            get { return _pointList; }
            set { Set(PointListPropertyName, ref _pointList, value); }
        }

        #endregion

        #region 1h: CanMoveLayerUp

        public const string CanMoveLayerUpPropertyName = "CanMoveLayerUp";
        private bool _canMoveLayerUp = false;

        /// <summary>
        /// Recomputed from the layer-list selection by SetCanMoveLayer, which runs after each layer
        /// selection and after each move.
        /// </summary>
        public bool CanMoveLayerUp {
            get { return _canMoveLayerUp; }
            set { Set(CanMoveLayerUpPropertyName, ref _canMoveLayerUp, value); }
        }

        #endregion

        #region 1i: CanMoveLayerDown

        public const string CanMoveLayerDownPropertyName = "CanMoveLayerDown";
        private bool _canMoveLayerDown = false;

        public bool CanMoveLayerDown {
            get { return _canMoveLayerDown; }
            set { Set(CanMoveLayerDownPropertyName, ref _canMoveLayerDown, value); }
        }

        #endregion

        #endregion

        #region 2: Non-Binded Properties

        /// <summary>
        /// Computed on each read and never raises a change notification itself.
        /// UpdateGroupSoilLayers refreshes the visibility binding that depends on it after the list
        /// changes.
        /// </summary>
        public bool SelectedStratigraphyVisibility => StratigraphyTOList.Count >= 1;

        /// <summary>
        /// Static, so every instance of this view model shares it. It is passed by ref to
        /// NamingUtil.GetNewName, so new-stratigraphy numbering carries on across dialogs for the
        /// life of the process.
        /// </summary>
        static public int stratigraphyCounter = 0;

        #endregion

        #region 3: Commands

        #region 3a: OkCommand

        private RelayCommand _okCommand;

        /// <summary>
        /// Returns false, and writes nothing, only when the point grid reports a validation error.
        /// The stage data are realigned before the action is registered, because that realignment
        /// compares MappingLayerPosition with the edited layer lists. The group visibility binding
        /// is refreshed last.
        /// </summary>
        private bool ApplyModification()
        {
            //Check for validation errors
            if (HasValidationErrors(_view.PointGrid))
            {
                return false;
            }
            ModifySoilLayerStageDependentData();
            CommandManager.RegisterActionRequest(new ModifyStratigrafyListAction(StratigraphyTOList, true));
            UpdateGroupSoilLayers();
            return true;
        }

        public RelayCommand OkCommand {
            get { return _okCommand ?? (_okCommand = new RelayCommand(ExecuteOkCommand)); }
        }

        /// <summary>
        /// Closes the dialog only when ApplyModification succeeds, so a grid validation error keeps
        /// the dialog open for correction.
        /// </summary>
        private void ExecuteOkCommand() {
            logger.Debug("ExecuteOkCommand");
            if (!ApplyModification())
                return;
            _view?.Close();
        }

        #endregion

        #region 3b: ApplyCommand

        private RelayCommand _applyCommand;

        public RelayCommand ApplyCommand {
            get { return _applyCommand ?? (_applyCommand = new RelayCommand(ExecuteApplyCommand)); }
        }

        /// <summary>
        /// Same commit as OK, but the result is ignored and the dialog stays open for further
        /// edits.
        /// </summary>
        private void ExecuteApplyCommand() {
            logger.Debug("ExecuteApplyCommand");
            ApplyModification();
        }

        #endregion

        #region 3c: CancelCommand
        
        private RelayCommand _cancelCommand;

        public RelayCommand CancelCommand {
            get { return _cancelCommand ?? (_cancelCommand = new RelayCommand(ExecuteCancelCommand)); }
        }

        /// <summary>
        /// Closes without calling ApplyModification, so no ModifyStratigrafyListAction is
        /// registered and the design sections' stage data are not realigned.
        /// </summary>
        private void ExecuteCancelCommand() {
            logger.Debug("ExecuteCancelCommand");
            // Close the dialog box
            _view.Close();
        }

        #endregion

        #region 3d: AddStratigraphyCommand

        private RelayCommand _addStratigraphyCommand;

        public RelayCommand AddStratigraphyCommand {
            get { return _addStratigraphyCommand ?? (_addStratigraphyCommand = new RelayCommand(ExecuteAddStratigraphyCommand)); }
        }

        /// <summary>
        /// The new stratigraphy gets an empty entry in MappingLayerPosition, so that
        /// ModifySoilLayerStageDependentData and the move commands find a key for it. It is then
        /// selected, and the group visibility is refreshed because the list count may have gone
        /// from 0 to 1.
        /// </summary>
        private void ExecuteAddStratigraphyCommand() {
            StratigraphyTO stratigraphyTO = new StratigraphyTO(GuidGenerator.GenerateNewGuid());
            stratigraphyTO.Name = NamingUtil.GetNewName<StratigraphyTO>("Stratigraphy", ref stratigraphyCounter, StratigraphyTOList);

            StratigraphyTOList.Add(stratigraphyTO);
            MappingLayerPosition.Add(stratigraphyTO, new Dictionary<int, int>());
            StratigraphyTO = stratigraphyTO;

            UpdateGroupSoilLayers();
        }

        #endregion

        #region 3e: CloneStratigraphyCommand

        private RelayCommand _cloneStratigraphyCommand;

        public RelayCommand CloneStratigraphyCommand {
            get { return _cloneStratigraphyCommand ?? (_cloneStratigraphyCommand = new RelayCommand(ExecuteCloneStratigraphyCommand)); }
        }

        /// <summary>
        /// Copies the selected stratigraphy with a new Guid, a generated name and new Ids for every
        /// layer. Type, Ko, Ocr and the Soil reference are copied as they are. A horizontal layer
        /// gets a new PhysicalLength for its elevation; any other layer gets a copy of each point,
        /// made with the PointXZ copy constructor. The clone gets an empty position map, since none
        /// of its layer Ids existed at Init.
        /// </summary>
        private void ExecuteCloneStratigraphyCommand() {
            logger.Debug("ExcecuteCloneSoilCommand");
            if (StratigraphyTO == null)
                return;
            StratigraphyTO stratigraphyTO = new StratigraphyTO(GuidGenerator.GenerateNewGuid());
            stratigraphyTO.Name = NamingUtil.GetNewName<StratigraphyTO>("Stratigraphy", ref stratigraphyCounter, StratigraphyTOList);
            stratigraphyTO.HorizontalLayers = StratigraphyTO.HorizontalLayers;

            foreach (var soil_layer in StratigraphyTO.SoilLayerTOs) {
                SoilLayerTO cloneSoilLayerTO = new SoilLayerTO(GuidGenerator.GenerateNewGuid());
                cloneSoilLayerTO.SoilLayerType = soil_layer.SoilLayerType;
                cloneSoilLayerTO.Ko = soil_layer.Ko;
                cloneSoilLayerTO.Ocr = soil_layer.Ocr;
                cloneSoilLayerTO.Soil = soil_layer.Soil;

                if (soil_layer.SoilLayerType.Equals(SoilLayerTypeEnum.HORIZONTAL)) {
                    cloneSoilLayerTO.HorizontalElevation = new PhysicalLength(soil_layer.HorizontalElevation.Value);
                } else {
                    cloneSoilLayerTO.PointTOs = new ObservableCollection<PointXZ>();
                    foreach (var p in soil_layer.PointTOs) {
                        cloneSoilLayerTO.PointTOs.Add(new PointXZ(p));
                    }
                }

                stratigraphyTO.SoilLayerTOs.Add(cloneSoilLayerTO);
            }

            StratigraphyTOList.Add(stratigraphyTO);
            MappingLayerPosition.Add(stratigraphyTO, new Dictionary<int, int>());
            StratigraphyTO = stratigraphyTO;

            UpdateGroupSoilLayers();
        }

        #endregion

        #region 3f: DeleteStratigraphyCommand

        private RelayCommand _deleteStratigraphyCommand;

        public RelayCommand DeleteStratigraphyCommand {
            get { return _deleteStratigraphyCommand ?? (_deleteStratigraphyCommand = new RelayCommand(ExecuteDeleteStratigraphyCommand)); }
        }

        /// <summary>
        /// Deletion is refused with a warning when ModelAnalyzer reports the stratigraphy as used
        /// in the project; otherwise the user must confirm. After removal, the item now at the same
        /// index is selected, or the last one if the deleted item was at the end. For example,
        /// deleting C from [A,B,C] selects B, and deleting A selects B.
        /// </summary>
        private void ExecuteDeleteStratigraphyCommand() {
            logger.Debug("ExcecuteDeleteSoilCommand");

            if (StratigraphyTOList.Count == 0)
                return;

            string caption;
            if (ModelAnalyzer.IsCurrentlyUsed(StratigraphyTO, ServiceLocator.MainModelService.GetProject())) {
                caption = ParatiePlusLocalization.StratigraphyPropertyRes.DeleteStratigraphy_caption;
                MessageBox.Show(ParatiePlusLocalization.StratigraphyPropertyRes.DeleteStratigraphy_currentlyUsed, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            caption = ParatiePlusLocalization.StratigraphyPropertyRes.DeleteStratigraphy_caption;
            if (MessageBox.Show(ParatiePlusLocalization.StratigraphyPropertyRes.DeleteStratigraphy_confirmation, caption, MessageBoxButton.YesNo, MessageBoxImage.Question).Equals(MessageBoxResult.Yes)) {
                int currentIndex = StratigraphyTOList.IndexOf(StratigraphyTO);
                StratigraphyTOList.Remove(StratigraphyTO);

                if (StratigraphyTOList.Count == 0) {
                    StratigraphyTO = null;
                } else {
                    StratigraphyTO = StratigraphyTOList.Count > currentIndex ? StratigraphyTOList[currentIndex] : StratigraphyTOList[StratigraphyTOList.Count - 1];
                }
            }

            // Runs whether or not the user confirmed, so the visibility binding is re-read after
            // every call that gets past the usage check.
            UpdateGroupSoilLayers();
        }

        #endregion

        #region 3g: AddSoilLayerCommand

        private RelayCommand _addSoilLayerCommand;

        public RelayCommand AddSoilLayerCommand {
            get { return _addSoilLayerCommand ?? (_addSoilLayerCommand = new RelayCommand(ExecuteAddSoilLayerCommand)); }
        }

        /// <summary>
        /// Builds a new layer whose type follows the stratigraphy's HorizontalLayers flag. Its Ocr
        /// is 1, and Ko is calculated only when a default soil exists; otherwise Ko is 0. The
        /// elevation is computed before SoilLayerTO is reassigned, because
        /// GetNewElevationFromSelection reads the current selection. The layer's Id is not in
        /// MappingLayerPosition, so on commit it receives default stage data.
        /// </summary>
        private void ExecuteAddSoilLayerCommand() {
            DesignSection designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();
            //Adds a new SoilLayerTO
            SoilLayerTO newSoilLayerTO = new SoilLayerTO(GuidGenerator.GenerateNewGuid());
            newSoilLayerTO.SoilLayerType = StratigraphyTO.HorizontalLayers ? SoilLayerTypeEnum.HORIZONTAL : SoilLayerTypeEnum.POLYLINE;
            newSoilLayerTO.Soil = _availableSoils.Count > 0 ? _availableSoils[0] : null;
            newSoilLayerTO.Ocr = 1;
            newSoilLayerTO.Ko = newSoilLayerTO.Soil != null ? FormulasLibrary.FormulasLibrary.CalculateKoForSoilLayer(newSoilLayerTO) : 0;
            newSoilLayerTO.HorizontalElevation = GetNewElevationFromSelection();

            // Four corners: the top edge at the new elevation from XMin to XMax, then the bottom
            // corners at ZMin, first at XMax and then at XMin. CreatePointList hides the last two,
            // so a polyline layer starts with two visible rows. This needs a current design
            // section.
            newSoilLayerTO.PointTOs = new ObservableCollection<PointXZ> { 
               new PointXZ(designSection.XMin.Value.Value, newSoilLayerTO.HorizontalElevation.Value.Value),
               new PointXZ(designSection.XMax.Value.Value, newSoilLayerTO.HorizontalElevation.Value.Value),
               new PointXZ(designSection.XMax.Value.Value, designSection.ZMin.Value.Value),
               new PointXZ(designSection.XMin.Value.Value, designSection.ZMin.Value.Value)
            };

            StratigraphyTO.SoilLayerTOs.Add(newSoilLayerTO);
            // Sorts horizontal layers by descending elevation so that the new layer lands at its
            // depth, and only then selects it.
            RearrangeSoilLayers();
            SoilLayerTO = newSoilLayerTO;
        }

        #endregion

        #region 3h: DeleteSoilLayerCommand

        private RelayCommand _deleteSoilLayerCommand;

        public RelayCommand DeleteSoilLayerCommand {
            get { return _deleteSoilLayerCommand ?? (_deleteSoilLayerCommand = new RelayCommand(ExecuteDeleteSoilLayerCommand)); }
        }

        /// <summary>
        /// The last remaining layer cannot be deleted; the user gets a warning instead. After a
        /// confirmed removal, the layer now at the same index is selected, or the new last layer if
        /// the deleted one was at the end.
        /// </summary>
        private void ExecuteDeleteSoilLayerCommand() {
            if (StratigraphyTO.SoilLayerTOs.Count == 1) {
                string caption = ParatiePlusLocalization.StratigraphyPropertyRes.DeleteSoilLayer_caption;
                MessageBox.Show(ParatiePlusLocalization.StratigraphyPropertyRes.DeleteSoilLayer_warning, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            string caption1 = ParatiePlusLocalization.StratigraphyPropertyRes.DeleteSoilLayer_caption;
            if (MessageBox.Show(ParatiePlusLocalization.StratigraphyPropertyRes.DeleteSoilLayer_confirmation, caption1, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes) {
                int currentIndex = StratigraphyTO.SoilLayerTOs.IndexOf(SoilLayerTO);
                if (currentIndex != -1) {
                    int layerToBeRemoved = SoilLayerTO.Id;
                    StratigraphyTO.SoilLayerTOs.Remove(SoilLayerTO);

                    SoilLayerTO = StratigraphyTO.SoilLayerTOs.Count > currentIndex ? StratigraphyTO.SoilLayerTOs[currentIndex] : StratigraphyTO.SoilLayerTOs[StratigraphyTO.SoilLayerTOs.Count - 1];

                    // The mapping is keyed by layer Id; a layer added since Init has no entry.
                    MappingLayerPosition[StratigraphyTO].Remove(layerToBeRemoved);
                    // Changes the design sections' own stage-data lists straight away rather than
                    // at Apply. It removes the entry at the layer's current list position from
                    // every stage of every section using this stratigraphy, and only when that
                    // stage has an entry at that position.
                    foreach (DesignSection d in ServiceLocator.MainModelService.GetDesignSections()) {
                        if (d.Stratigraphy.Id == StratigraphyTO.Id) {
                            foreach (Stage stage in d.StageList) {
                                if (currentIndex < d.StageSoilLayerStageDependentData[stage].Count) {
                                    d.StageSoilLayerStageDependentData[stage].RemoveAt(currentIndex);
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region 4i: AddPointUpCommand

        private RelayCommand _addPointUpCommand;

        public RelayCommand AddPointUpCommand {
            get { return _addPointUpCommand ?? (_addPointUpCommand = new RelayCommand(ExecuteAddPointUpCommand)); }
        }

        /// <summary>
        /// Inserts a new point before the selected grid row. For the top row of a non-lens layer,
        /// the new point keeps the row's Z and its X is reduced by the MeterUnitToCurrentUom value.
        /// For the top row of a lens, it is the midpoint of the closing edge between the last and
        /// the first point. For any other row, it is the midpoint with the previous point. For
        /// example, rows (0,5) and (10,5) with row 1 selected give (5,5) at index 1.
        /// </summary>
        private void ExecuteAddPointUpCommand() {

            if (SoilLayerTO.PointTOs == null) {
                SoilLayerTO.PointTOs = new ObservableCollection<PointXZ>();
            }

            if (Point != null) {
                int index = _view.PointGrid.SelectedIndex;
                double diffX = ServiceLocator.ApplicationService.MeterUnitToCurrentUom.Value.Value;
                if (index != -1) {
                    PointXZ newPoint = new PointXZ();
                    if (index - 1 < 0) {
                        if (!SoilLayerTO.SoilLayerType.Equals(SoilLayerTypeEnum.LENS)) {
                            newPoint = new PointXZ(SoilLayerTO.PointTOs[index].X.Value.Value - diffX, SoilLayerTO.PointTOs[index].Z.Value.Value);
                        } else {
                            newPoint = new PointXZ(SoilLayerTO.PointTOs[SoilLayerTO.PointTOs.Count - 1].X.Value.Value + (SoilLayerTO.PointTOs[index].X.Value.Value - SoilLayerTO.PointTOs[SoilLayerTO.PointTOs.Count - 1].X.Value.Value) / 2,
                                SoilLayerTO.PointTOs[SoilLayerTO.PointTOs.Count - 1].Z.Value.Value + (SoilLayerTO.PointTOs[index].Z.Value.Value - SoilLayerTO.PointTOs[SoilLayerTO.PointTOs.Count - 1].Z.Value.Value) / 2);
                        }
                    } else {
                        newPoint = new PointXZ(SoilLayerTO.PointTOs[index - 1].X.Value.Value + (SoilLayerTO.PointTOs[index].X.Value.Value - SoilLayerTO.PointTOs[index - 1].X.Value.Value) / 2,
                                    SoilLayerTO.PointTOs[index - 1].Z.Value.Value + (SoilLayerTO.PointTOs[index].Z.Value.Value - SoilLayerTO.PointTOs[index - 1].Z.Value.Value) / 2);
                    }
                    SoilLayerTO.PointTOs.Insert(index, new PointXZ(newPoint));
                }

                // The model service returns a reordered list that replaces PointTOs. The grid is
                // then rebuilt, and row index is reselected; that row holds the new point unless
                // the reordering moved it.
                RearrangePointList(SoilLayerTO);
                CreatePointList();
                _view.PointGrid.SelectedIndex = index;
                CanCommit = CheckIfCanCommit();
            } else {
                // With no selected point, for example on an empty layer, the insert starts the
                // list with (0,0) at the top.
                SoilLayerTO.PointTOs.Insert(0, new PointXZ(0, 0));

                RearrangePointList(SoilLayerTO);
                CreatePointList();
                _view.PointGrid.SelectedIndex = 0;
                CanCommit = CheckIfCanCommit();
            }

            // Direct IsEnabled assignments in the SoilLayerTO setter or in the delete command may
            // have replaced the converter binding, so it is re-created if missing and refreshed
            // for the new Point.
            BindingExpression b_exp = _view.InsertDownButton.GetBindingExpression(Button.IsEnabledProperty);
            if (b_exp == null) {
                Binding b = new Binding(PointPropertyName);
                b.Converter = new ParatiePlus.UI.Converter.NullIsEnabledConverter();
                _view.InsertDownButton.SetBinding(Button.IsEnabledProperty, b);
                b_exp = _view.InsertDownButton.GetBindingExpression(Button.IsEnabledProperty);
            }
            b_exp.UpdateTarget();
            b_exp = _view.InsertUpButton.GetBindingExpression(Button.IsEnabledProperty);
            if (b_exp == null) {
                Binding b = new Binding(PointPropertyName);
                b.Converter = new ParatiePlus.UI.Converter.NullIsEnabledConverter();
                _view.InsertUpButton.SetBinding(Button.IsEnabledProperty, b);
                b_exp = _view.InsertUpButton.GetBindingExpression(Button.IsEnabledProperty);
            }
            b_exp.UpdateTarget();
        }

        #endregion

        #region 4j: AddPointDownCommand

        private RelayCommand _addPointDownCommand;

        public RelayCommand AddPointDownCommand {
            get { return _addPointDownCommand ?? (_addPointDownCommand = new RelayCommand(ExecuteAddPointDownCommand)); }
        }

        /// <summary>
        /// Inserts a new point after the selected grid row. For a polyline, when the next index is
        /// one of the two hidden bottom corners (index + 1 &gt;= Count - 2), the new point keeps
        /// the row's Z and its X is increased by the MeterUnitToCurrentUom value. Otherwise it is
        /// the midpoint with the next point. For example, with 5 points (3 rows), selecting row 2
        /// gives 3 &gt;= 3, so the offset is used.
        /// </summary>
        private void ExecuteAddPointDownCommand() {

            if (SoilLayerTO.PointTOs == null) {
                SoilLayerTO.PointTOs = new ObservableCollection<PointXZ>();
            }

            if (Point != null) {
                int index = _view.PointGrid.SelectedIndex;
                double diff = ServiceLocator.ApplicationService.MeterUnitToCurrentUom.Value.Value;
                if (index != -1) {
                    PointXZ newPoint = new PointXZ();
                    if (SoilLayerTO.SoilLayerType.Equals(SoilLayerTypeEnum.POLYLINE)) {
                        if ((index + 1) >= SoilLayerTO.PointTOs.Count - 2) {
                            newPoint = new PointXZ(SoilLayerTO.PointTOs[index].X.Value.Value + diff, SoilLayerTO.PointTOs[index].Z.Value.Value);
                        } else {
                            newPoint = new PointXZ(SoilLayerTO.PointTOs[index].X.Value.Value + (SoilLayerTO.PointTOs[index + 1].X.Value.Value - SoilLayerTO.PointTOs[index].X.Value.Value) / 2,
                                SoilLayerTO.PointTOs[index].Z.Value.Value + (SoilLayerTO.PointTOs[index + 1].Z.Value.Value - SoilLayerTO.PointTOs[index].Z.Value.Value) / 2);
                        }
                    } else if (SoilLayerTO.SoilLayerType.Equals(SoilLayerTypeEnum.LENS)) {
                        // A lens is a closed ring, so after its last point the midpoint is taken
                        // towards point 0. For any layer type other than polyline or lens, the
                        // default PointXZ() from above is inserted.
                        if ((index + 1) >= SoilLayerTO.PointTOs.Count) {
                            newPoint = new PointXZ(SoilLayerTO.PointTOs[index].X.Value.Value + (SoilLayerTO.PointTOs[0].X.Value.Value - SoilLayerTO.PointTOs[index].X.Value.Value) / 2,
                                                   SoilLayerTO.PointTOs[index].Z.Value.Value + (SoilLayerTO.PointTOs[0].Z.Value.Value - SoilLayerTO.PointTOs[index].Z.Value.Value) / 2);
                        } else {
                            newPoint = new PointXZ(SoilLayerTO.PointTOs[index].X.Value.Value + (SoilLayerTO.PointTOs[index + 1].X.Value.Value - SoilLayerTO.PointTOs[index].X.Value.Value) / 2,
                                                    SoilLayerTO.PointTOs[index].Z.Value.Value + (SoilLayerTO.PointTOs[index + 1].Z.Value.Value - SoilLayerTO.PointTOs[index].Z.Value.Value) / 2);
                        }
                    }

                    SoilLayerTO.PointTOs.Insert(index + 1, new PointXZ(newPoint));
                }


                RearrangePointList(SoilLayerTO);
                CreatePointList();
                // Selects the row after the old selection, which holds the new point unless
                // RearrangePointList reordered it.
                _view.PointGrid.SelectedIndex = index + 1;
                CanCommit = CheckIfCanCommit();
            } else {
                SoilLayerTO.PointTOs.Insert(0, new PointXZ(0, 0));

                RearrangePointList(SoilLayerTO);
                CreatePointList();
                _view.PointGrid.SelectedIndex = 0;
                CanCommit = CheckIfCanCommit();
            }

            BindingExpression b_exp = _view.InsertDownButton.GetBindingExpression(Button.IsEnabledProperty);
            if (b_exp == null) {
                Binding b = new Binding(PointPropertyName);
                b.Converter = new ParatiePlus.UI.Converter.NullIsEnabledConverter();
                _view.InsertDownButton.SetBinding(Button.IsEnabledProperty, b);
                b_exp = _view.InsertDownButton.GetBindingExpression(Button.IsEnabledProperty);
            }
            b_exp.UpdateTarget();
            b_exp = _view.InsertUpButton.GetBindingExpression(Button.IsEnabledProperty);
            if (b_exp == null) {
                Binding b = new Binding(PointPropertyName);
                b.Converter = new ParatiePlus.UI.Converter.NullIsEnabledConverter();
                _view.InsertUpButton.SetBinding(Button.IsEnabledProperty, b);
                b_exp = _view.InsertUpButton.GetBindingExpression(Button.IsEnabledProperty);
            }
            b_exp.UpdateTarget();
        }

        #endregion

        #region 4k: DeletePointCommand

        private RelayCommand _deletePointCommand;

        public RelayCommand DeletePointCommand {
            get { return _deletePointCommand ?? (_deletePointCommand = new RelayCommand(ExecuteDeletePointCommand)); }
        }

        /// <summary>
        /// Removes the selected Point object from the layer only when a row is selected. The point
        /// list is then reordered and rebuilt, and the same row index, or 0, is reselected. The
        /// insert-button rules match the SoilLayerTO setter: buttons are forced on for an empty
        /// lens or for a polyline with 0 or 2 points; otherwise their existing bindings are
        /// refreshed.
        /// </summary>
        private void ExecuteDeletePointCommand() {
            if (Point != null) {
                int index = _view.PointGrid.SelectedIndex;
                if (index != -1) {
                    SoilLayerTO.PointTOs.Remove(Point);
                }
                RearrangePointList(SoilLayerTO);
                CreatePointList();
                _view.PointGrid.SelectedIndex = index != -1 ? index : 0;
                CanCommit = CheckIfCanCommit();

                if (SoilLayerTO.SoilLayerType.Equals(SoilLayerTypeEnum.LENS)) {
                    if (SoilLayerTO.PointTOs == null || SoilLayerTO.PointTOs.Count == 0) {
                        _view.InsertUpButton.IsEnabled = _view.InsertDownButton.IsEnabled = true;
                    } else {
                        _view.InsertDownButton.GetBindingExpression(Button.IsEnabledProperty).UpdateTarget();
                        _view.InsertUpButton.GetBindingExpression(Button.IsEnabledProperty).UpdateTarget();
                    }
                } else if (SoilLayerTO.SoilLayerType.Equals(SoilLayerTypeEnum.POLYLINE)) {
                    if (SoilLayerTO.PointTOs == null || SoilLayerTO.PointTOs.Count == 0 || SoilLayerTO.PointTOs.Count == 2) {
                        _view.InsertUpButton.IsEnabled = _view.InsertDownButton.IsEnabled = true;
                    } else {
                        _view.InsertDownButton.GetBindingExpression(Button.IsEnabledProperty).UpdateTarget();
                        _view.InsertUpButton.GetBindingExpression(Button.IsEnabledProperty).UpdateTarget();
                    }
                }
            }
        }

        #endregion

        #region 7a: SoilLayerUpCommand

        private RelayCommand _soilLayerUpCommand;

        public RelayCommand SoilLayerUpCommand {
            get { return _soilLayerUpCommand ?? (_soilLayerUpCommand = new RelayCommand(ExecuteSoilLayerUpCommand)); }
        }

        /// <summary>
        /// The mapping's enumeration order is swapped with the layer list where it has entries at
        /// both rows (layers added since Init have none). Keys keep their values; only their order
        /// changes. The command is only meant to run while CanMoveLayerUp is true, since index 0
        /// has no row above.
        /// </summary>
        private void ExecuteSoilLayerUpCommand() {
            logger.Debug("ExecuteSoilLayerUpCommand()");

            if (SoilLayerTO != null) {
                var index = _view.soilLayerList.SelectedIndex;
                if (index != -1) {
                    // ObservableCollection.Move raises a single Move notification and keeps the
                    // same layer objects.
                    StratigraphyTO.SoilLayerTOs.Move(index, index - 1);

                    // Example: with the map {11:0, 12:1, 13:2} and index 2 moved up, the list
                    // becomes [(11,0),(13,2),(12,1)]. Each Id keeps its original position, which
                    // is all that ModifySoilLayerStageDependentData needs.
                    var tmp_mapping = MappingLayerPosition[StratigraphyTO].ToList();
                    if (index < tmp_mapping.Count) {
                        var tmp = tmp_mapping[index];
                        tmp_mapping[index] = tmp_mapping[index - 1];
                        tmp_mapping[index - 1] = tmp;
                        this.MappingLayerPosition[StratigraphyTO] = tmp_mapping.ToDictionary(x => x.Key, x => x.Value);
                    }

                    SetCanMoveLayer();
                }
            }
        }

        #endregion

        #region 7b: SoilLayerDownCommand

        private RelayCommand _soilLayerDownCommand;

        public RelayCommand SoilLayerDownCommand {
            get { return _soilLayerDownCommand ?? (_soilLayerDownCommand = new RelayCommand(ExecuteSoilLayerDownCommand)); }
        }

        /// <summary>
        /// Mirror of the up command: moves the selected layer one row down and swaps the map's
        /// enumeration order only when both rows have map entries (index + 1 &lt; count). It is
        /// meant to run only while CanMoveLayerDown is true, since the last row has nothing below
        /// it.
        /// </summary>
        private void ExecuteSoilLayerDownCommand() {
            logger.Debug("ExecuteSoilLayerDownCommand()");

            if (SoilLayerTO != null) {
                var index = _view.soilLayerList.SelectedIndex;
                if (index != -1) {
                    StratigraphyTO.SoilLayerTOs.Move(index, index + 1);

                    var tmp_mapping = MappingLayerPosition[StratigraphyTO].ToList();
                    if (index + 1 < tmp_mapping.Count) {
                        var tmp = tmp_mapping[index];
                        tmp_mapping[index] = tmp_mapping[index + 1];
                        tmp_mapping[index + 1] = tmp;
                        MappingLayerPosition[StratigraphyTO] = tmp_mapping.ToDictionary(x => x.Key, x => x.Value);
                    }

                    SetCanMoveLayer();
                }
            }
        }

        #endregion 7b

        #region 3l: PointPasteCommand

        private RelayCommand _pointPasteCommand;

        public RelayCommand PointPasteCommand {
            get { return _pointPasteCommand ?? (_pointPasteCommand = new RelayCommand(ExecutePointPasteCommand)); }
        }

        /// <summary>
        /// Lets the paste be bound as a command. All parsing and error handling happen in
        /// PastePointListFromClipboard.
        /// </summary>
        private void ExecutePointPasteCommand() {
            logger.Debug("ExecutePointPasteCommand()");
            PastePointListFromClipboard();
        }

        #endregion

        #endregion 3

        #region 4: Constructor

        /// <summary>
        /// Registers the messenger handlers at construction. WeakReferenceMessenger holds
        /// recipients weakly, so these registrations do not keep the instance alive.
        /// </summary>
        public StratigraphyPropertyViewModel() {
            logger.Debug("******************* CONSTR StratigraphyPropertyViewModel()");
            EventsRegistration();
        }

        /// <summary>
        /// Only logs, to trace when the instance is collected.
        /// </summary>
        ~StratigraphyPropertyViewModel(){
            logger.Debug("******************* DESTR StratigraphyPropertyViewModel()");
        }	

        #endregion

        #region 5: Init

        /// <summary>
        /// With at least one stratigraphy in the model, this refills the soils, rebuilds every
        /// transfer object, re-creates both snapshot maps, and restores a selection. If the model
        /// has no stratigraphies, only CanCommit and the group visibility are refreshed.
        /// </summary>
        private void Init(Stratigraphy stratigraphy_, SoilLayer soilLayer_) {
            List<Stratigraphy> stratigraphies = ServiceLocator.MainModelService.GetStratigraphies();

            if (stratigraphies.Count != 0) {
                DesignSection currentDesignSection = ServiceLocator.MainModelService.GetCurrentDesignSection();

                // Cleared and refilled because AvailableSoils has no setter, so bindings keep the
                // same collection instance.
                if (_availableSoils != null && _availableSoils.Count > 0)
                    _availableSoils.Clear();

                foreach (var soil in ServiceLocator.MainModelService.GetSoils())
                    _availableSoils.Add(soil);

                // Fresh maps replace earlier ones, so after a reload, positions and stage data are
                // captured again from the model's current state.
                StratigraphyTOList = new ObservableCollection<StratigraphyTO>();
                MappingLayerPosition = new Dictionary<StratigraphyTO, Dictionary<int, int>>();
                MappingSoilLayerStageDependentData = new Dictionary<DesignSection, Dictionary<Stage, List<SoilLayerStageDependentData>>>();

                foreach (var stratigraphy in stratigraphies) {
                    //create transfer objects of stratigraphy
                    StratigraphyTO stratigraphyTO = StratigraphyTO.CreateTO(stratigraphy);

                    //add clones to StratigraphyTOList to be binded to the combobox
                    StratigraphyTOList.Add(stratigraphyTO);

                    //map current stratigraphies(available ones) with the index to be used after editing for layer positioning
                    Dictionary<int, int> mapping = new Dictionary<int, int>();
                    // Example: layers with Ids 11, 12 and 13 in that order give {11:0, 12:1,
                    // 13:2}.
                    for (int i = 0; i <= stratigraphyTO.SoilLayerTOs.Count - 1; i++) {
                        mapping.Add(stratigraphyTO.SoilLayerTOs[i].Id, i);
                    }

                    MappingLayerPosition.Add(stratigraphyTO, mapping);

                    //save current soil layers, to be used after editing
                    foreach (var designSection in ServiceLocator.MainModelService.GetDesignSections()) {
                        // Only design sections that use this stratigraphy are captured. Each one
                        // appears once, because a section has a single stratigraphy.
                        if (designSection.Stratigraphy.Id == stratigraphy.Id) {
                            MappingSoilLayerStageDependentData.Add(designSection, new Dictionary<Stage, List<SoilLayerStageDependentData>>());
                            foreach (var stage in designSection.StageList) {
                                MappingSoilLayerStageDependentData[designSection].Add(stage, new List<SoilLayerStageDependentData>());
                                foreach (SoilLayerStageDependentData soilLayerStageDependentData in designSection.StageSoilLayerStageDependentData[stage]) {
                                    MappingSoilLayerStageDependentData[designSection][stage].Add(soilLayerStageDependentData);
                                }
                            }
                        }
                    }

                    //set current item
                    if (stratigraphy_ != null && stratigraphy.Id == stratigraphy_.Id) {
                        StratigraphyTO = stratigraphyTO;

                        if (soilLayer_ != null) {
                            if (stratigraphyTO.SoilLayerTOs.Count > 0) {
                                for (int i = 0; i < stratigraphyTO.SoilLayerTOs.Count; i++) {
                                    if (stratigraphyTO.SoilLayerTOs[i].Id == soilLayer_.Id) {
                                        // Goes through the SoilLayerTO setter, which touches the
                                        // view, so Init depends on _view already being set.
                                        SoilLayerTO = stratigraphyTO.SoilLayerTOs[i];
                                        break;
                                    }
                                }
                            }
                        } else {
                            SoilLayerTO = null;
                        }
                    } else if (currentDesignSection != null) {
                        Stratigraphy stratigraphyCurrent = currentDesignSection.Stratigraphy;
                        if (stratigraphyTO.Id == stratigraphyCurrent.Id) {
                            StratigraphyTO = stratigraphyTO;

                            if (soilLayer_ != null) {
                                if (stratigraphyTO.SoilLayerTOs.Count > 0) {
                                    for (int i = 0; i < stratigraphyTO.SoilLayerTOs.Count; i++) {
                                        if (stratigraphyTO.SoilLayerTOs[i].Id == soilLayer_.Id) {
                                            SoilLayerTO = stratigraphyTO.SoilLayerTOs[i];
                                            break;
                                        }
                                    }
                                }
                            } else {
                                SoilLayerTO = null;
                            }
                        }
                    }
                }
                //fallback
                if (currentDesignSection == null && stratigraphy_ == null) {
                    StratigraphyTO = StratigraphyTOList[0];
                    SoilLayerTO = null;
                }
            }

            CanCommit = CheckIfCanCommit();
            UpdateGroupSoilLayers();

        }

        #endregion

        #region 6: OtherMethods

        #region 6a: SetView

        /// <summary>
        /// _view must be assigned before Init, because Init reaches the view through the
        /// SoilLayerTO setter and UpdateGroupSoilLayers.
        /// </summary>
        public void SetView(View.StratigraphyPropertyView view, Stratigraphy stratigraphy, SoilLayer soilLayer) {
            _view = view;
            Init(stratigraphy, soilLayer);
        }

        #endregion 6a

        #region 6b: EventsRegistration

        private void EventsRegistration() {
            //Register Stratigraphy object events
            WeakReferenceMessenger.Default.Register<Event<Stratigraphy>>(this, StratigraphyEventHandler);
            //Register SoilLayer object events
            WeakReferenceMessenger.Default.Register<Event<SoilLayer>>(this, SoilLayerEventHandler);
            //Register SoilLayerDependentData object events
            WeakReferenceMessenger.Default.Register<Event<SoilLayerStageDependentData>>(this, SoilLayerStageDependentDataEventHandler);
        }

        #endregion 6b

        #region 6c: EventsHandling

        /// <summary>
        /// A stratigraphy MODIFY event is only logged; it does not reload.
        /// </summary>
        private void StratigraphyEventHandler(object recipient, Event<Stratigraphy> e) {

            if (e.Type.Equals(EventType.MODIFY)) {
                logger.Debug("EVENT RCV - StratigraphyEvent - MODIFY");
            } else {
                logger.Debug("EVENT RCV - StratigraphyEvent - Unknown case");
            }
        }

        /// <summary>
        /// A soil-layer MODIFY event reruns Init with no requested selection. The list is rebuilt
        /// from the model, and the selection falls back to the current design section's
        /// stratigraphy or to the first one.
        /// </summary>
        private void SoilLayerEventHandler(object recipient, Event<SoilLayer> e) {

            if (e.Type.Equals(EventType.MODIFY)) {
                logger.Debug("EVENT RCV - SoilLayerEvent - MODIFY");
                Init(null, null);
            } else {
                logger.Debug("EVENT RCV - SoilLayerEvent - Unknown case");
            }
        }

        /// <summary>
        /// Reloads exactly as soil-layer modifications do, which also captures the changed stage
        /// data again into the snapshot.
        /// </summary>
        private void SoilLayerStageDependentDataEventHandler(object recipient, Event<SoilLayerStageDependentData> e) {
            if (e.Type.Equals(EventType.MODIFY)) {
                logger.Debug("EVENT RCV - SoilLayerStageDependentDataEvent - MODIFY");
                Init(null, null);
            } else {
                logger.Debug("EVENT RCV - SoilLayerStageDependentDataEvent - Unknown case");
            }
        }

        #endregion 6c

        /// <summary>
        /// Ocr is set before Ko is calculated, because the Ko formula reads it from the layer. The
        /// layer must belong to the selected stratigraphy: writing it back at its own index raises
        /// a Replace notification, and the dataHor items binding is then re-read.
        /// </summary>
        public void UpdateKoForSoilLayerTO(SoilLayerTO soilLayerTO, double ocr) {
            soilLayerTO.Ocr = ocr;
            soilLayerTO.Ko = FormulasLibrary.FormulasLibrary.CalculateKoForSoilLayer(soilLayerTO);
            var index = StratigraphyTO.SoilLayerTOs.IndexOf(soilLayerTO);
            StratigraphyTO.SoilLayerTOs[index] = soilLayerTO;
            _view.dataHor.GetBindingExpression(ItemsControl.ItemsSourceProperty).UpdateTarget();
        }

        /// <summary>
        /// Same steps as UpdateKoForSoilLayerTO, but refreshes the soilLayerList items binding
        /// instead.
        /// </summary>
        public void UpdateKoForComplexSoilLayerTO(SoilLayerTO soilLayerTO, double ocr) {
            soilLayerTO.Ocr = ocr;
            soilLayerTO.Ko = FormulasLibrary.FormulasLibrary.CalculateKoForSoilLayer(soilLayerTO);
            var index = StratigraphyTO.SoilLayerTOs.IndexOf(soilLayerTO);
            StratigraphyTO.SoilLayerTOs[index] = soilLayerTO;
            _view.soilLayerList.GetBindingExpression(ItemsControl.ItemsSourceProperty).UpdateTarget();
        }

        /// <summary>
        /// Rebuilds each affected design section's per-stage data to match the current layer order
        /// of its own stratigraphy.
        /// Every slot starts as new default data. Each layer whose Id existed at Init gets a clone
        /// of its snapshot entry, moved to its new index. For example, original layers A and B with
        /// C inserted on top give [new, clone of A's data, clone of B's data].
        /// </summary>
        private void ModifySoilLayerStageDependentData() {
            // Walks every stratigraphy in the position map, including those added or cloned in the
            // dialog. Only those with a design section of the same Id are rebuilt.
            foreach (var stratKey in MappingLayerPosition.Keys) {
                foreach (var designSection in ServiceLocator.MainModelService.GetDesignSections()) {
                    if (designSection.Stratigraphy.Id == stratKey.Id) {
                        Dictionary<Stage, List<SoilLayerStageDependentData>> newSoilLayerStageDependentDataList = new Dictionary<Stage, List<SoilLayerStageDependentData>>();
                        foreach (var stage in designSection.StageList) {
                            /* Adding the soil layers in the stratigraphy configuration */
                            newSoilLayerStageDependentDataList.Add(stage, new List<SoilLayerStageDependentData>());

                            /* Adding new Soil Layer Stage dependent data for the new layes
                             * in order to maintain the same number of Soil Layers for the design section
                             * and Soil Layer Type*/
                            foreach (var soilLayerTO in stratKey.SoilLayerTOs) {
                                // One default entry per current layer, so the list length equals
                                // the layer count and the indexed writes below stay in range.
                                newSoilLayerStageDependentDataList[stage].Add(new SoilLayerStageDependentData());
                            }

                            /* Checking if the soil layer configuration of the new stratigraphie does already exist*/
                            foreach (var id in MappingLayerPosition[stratKey].Keys) {
                                int existingLayerIndex = -1;
                                foreach (SoilLayerTO soilLayerTO in stratKey.SoilLayerTOs) {
                                    if (soilLayerTO.Id == id) {
                                        existingLayerIndex = stratKey.SoilLayerTOs.IndexOf(soilLayerTO);
                                        break;
                                    }
                                }
                                if (existingLayerIndex >= 0) {
                                    // The snapshot is read at the layer's Init position and
                                    // written at its current position. For example, if layer 12
                                    // was at 1 at Init and is now at 2, snapshot entry 1 fills
                                    // slot 2.
                                    newSoilLayerStageDependentDataList[stage][existingLayerIndex] = ServiceLocator.CloneService.CloneSoilLayerStageDependentData(MappingSoilLayerStageDependentData[designSection][stage][MappingLayerPosition[stratKey][id]]);
                                }
                            }
                        }
                        // The whole dictionary is replaced, so only the stages currently in
                        // StageList keep data.
                        designSection.StageSoilLayerStageDependentData = newSoilLayerStageDependentDataList;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds PointList from the selected layer. A polyline shows all but its last two points
        /// (the bottom corners), so 5 points give 3 rows and 2 points give none. A lens shows all
        /// its points. For a horizontal layer the list is cleared and left empty. When PointTOs is
        /// null, the previous rows are left in place.
        /// </summary>
        public void CreatePointList() {
            if (_soilLayerTO != null) {
                if (_soilLayerTO.PointTOs != null) {
                    PointList.Clear();
                    if (_soilLayerTO.SoilLayerType.Equals(SoilLayerTypeEnum.POLYLINE)) {
                        int count = _soilLayerTO.PointTOs.Count - 2, j = 0;
                        foreach (PointXZ p in _soilLayerTO.PointTOs) {
                            if (j >= count)
                                break;
                            PointList.Add(p);
                            j++;
                        }
                    } else if (_soilLayerTO.SoilLayerType.Equals(SoilLayerTypeEnum.LENS)) {
                        foreach (PointXZ p in _soilLayerTO.PointTOs) {
                            PointList.Add(p);
                        }
                    }

                    // Forces the grid to re-read its items source after the collection has been
                    // refilled.
                    _view.PointGrid.GetBindingExpression(ItemsControl.ItemsSourceProperty).UpdateTarget();
                }
            }
        }

        /// <summary>
        /// Example: with three layers, selecting row 0 allows only down, row 2 only up, and row 1
        /// both. With one layer, row 0 disables both, and no selection disables both.
        /// </summary>
        private void SetCanMoveLayer() {
            CanMoveLayerUp = CanMoveLayerDown = true;

            if (_view.soilLayerList.SelectedIndex == -1)
                CanMoveLayerDown = CanMoveLayerUp = false;
            if (_view.soilLayerList.SelectedIndex == 0)
                CanMoveLayerUp = false;
            if (StratigraphyTO != null && _view.soilLayerList.SelectedIndex == StratigraphyTO.SoilLayerTOs.Count - 1)
                CanMoveLayerDown = false;
        }

        /// <summary>
        /// Only for horizontal stratigraphies: an exchange sort by descending elevation. For
        /// example, elevations [0, -10, -5] become [0, -5, -10]. Swaps go through the indexer as
        /// Replace notifications, and StratigraphyTO is then re-raised so that bindings re-read the
        /// whole layer list.
        /// </summary>
        public void RearrangeSoilLayers() {
            if (StratigraphyTO.HorizontalLayers) {
                for (int i = 0; i < StratigraphyTO.SoilLayerTOs.Count; i++) {
                    for (int j = i + 1; j < StratigraphyTO.SoilLayerTOs.Count; j++) {
                        if (StratigraphyTO.SoilLayerTOs[i].HorizontalElevation.Value < StratigraphyTO.SoilLayerTOs[j].HorizontalElevation.Value) {
                            SoilLayerTO temp = StratigraphyTO.SoilLayerTOs[i];
                            StratigraphyTO.SoilLayerTOs[i] = StratigraphyTO.SoilLayerTOs[j];
                            StratigraphyTO.SoilLayerTOs[j] = temp;
                        }
                    }
                }
                RaisePropertyChanged(StratigraphyTOPropertyName);
            }
        }

        /// <summary>
        /// Assigns a new collection rather than reordering in place, so callers rebuild PointList
        /// afterwards from the new instance.
        /// </summary>
        public void RearrangePointList(SoilLayerTO soilLayerTO) {
            soilLayerTO.PointTOs = new ObservableCollection<PointXZ>(ServiceLocator.MainModelService.RearrangePointList(soilLayerTO));
        }

        /// <summary>
        /// Returns 0 for non-horizontal stratigraphies or when there are no layers. With nothing
        /// selected, or the bottom layer selected, the result is 10 below the bottom layer: -8
        /// gives -18. Otherwise it is the midpoint between the selected layer and the one below: -2
        /// and -8 give (-2 - -8) / 2 + -8 = -5. A selection not found in the list leaves 0.
        /// </summary>
        PhysicalLength GetNewElevationFromSelection() {
            PhysicalLength newLength = new PhysicalLength(0);
            if (StratigraphyTO.HorizontalLayers && StratigraphyTO.SoilLayerTOs.Count > 0) {
                if (SoilLayerTO == null || StratigraphyTO.SoilLayerTOs.IndexOf(SoilLayerTO) == StratigraphyTO.SoilLayerTOs.Count - 1) {
                    newLength.Value = StratigraphyTO.SoilLayerTOs[StratigraphyTO.SoilLayerTOs.Count - 1].HorizontalElevation.Value - 10;
                } else {
                    int currentIndex = StratigraphyTO.SoilLayerTOs.IndexOf(SoilLayerTO);
                    if (currentIndex != -1) {
                        SoilLayerTO soilLayerBelow = StratigraphyTO.SoilLayerTOs[(currentIndex + 1)];
                        newLength.Value = ((SoilLayerTO.HorizontalElevation.Value - soilLayerBelow.HorizontalElevation.Value) / 2) + soilLayerBelow.HorizontalElevation.Value;
                    }
                }
            }
            return newLength;
        }

        /// <summary>
        /// The group's visibility comes from SelectedStratigraphyVisibility, which never notifies,
        /// so its binding is re-read by hand after list changes; nothing happens before a view is
        /// set.
        /// </summary>
        private void UpdateGroupSoilLayers() {
            if (_view != null) {
                _view.groupSoilLayers.GetBindingExpression(UIElement.VisibilityProperty).UpdateTarget();
            }
        }

        /// <summary>
        /// For a non-horizontal stratigraphy, each layer with an elevation becomes a polyline.
        /// Because its points are cleared first, each such layer is rebuilt as the four-corner
        /// shape used by the add-layer command, from the elevation down to the current design
        /// section's ZMin. Layers without an elevation keep their type and points.
        /// </summary>
        public void CheckPointsForComplexStratigraphy() {
            if (StratigraphyTO != null && !StratigraphyTO.HorizontalLayers) {
                if (StratigraphyTO.SoilLayerTOs != null) {
                    foreach (SoilLayerTO curSoilLayerTO in StratigraphyTO.SoilLayerTOs) {
                        if (curSoilLayerTO.HorizontalElevation != null) {
                            if (curSoilLayerTO.HorizontalElevation.Value != null) {
                                DesignSection curDesignSection = ServiceLocator.MainModelService.GetCurrentDesignSection();

                                curSoilLayerTO.SoilLayerType = SoilLayerTypeEnum.POLYLINE;
                                curSoilLayerTO.PointTOs?.Clear();

                                //if property prointTOs is null, then add points based on horizontalElevation
                                if (curSoilLayerTO.PointTOs == null || curSoilLayerTO.PointTOs.Count == 0) {
                                    curSoilLayerTO.PointTOs = new ObservableCollection<PointXZ>();
                                    curSoilLayerTO.PointTOs.Add(new PointXZ(curDesignSection.XMin.Value.Value, curSoilLayerTO.HorizontalElevation.Value.Value));
                                    curSoilLayerTO.PointTOs.Add(new PointXZ(curDesignSection.XMax.Value.Value, curSoilLayerTO.HorizontalElevation.Value.Value));
                                    curSoilLayerTO.PointTOs.Add(new PointXZ(curDesignSection.XMax.Value.Value, curDesignSection.ZMin.Value.Value));
                                    curSoilLayerTO.PointTOs.Add(new PointXZ(curDesignSection.XMin.Value.Value, curDesignSection.ZMin.Value.Value));
                                }
                            }
                        }
                    }
                }
            }
            CreatePointList();
        }

        /// <summary>
        /// For a horizontal stratigraphy, each layer that has points becomes HORIZONTAL. A missing
        /// elevation is taken from its first point's Z, so a first point of (0,-3) gives -3. Layers
        /// without points are left as they are.
        /// </summary>
        public void CheckHorizontalElevationForHorizontalStratigraphy() {
            if (StratigraphyTO != null && StratigraphyTO.HorizontalLayers) {
                if (StratigraphyTO.SoilLayerTOs != null) {
                    foreach (SoilLayerTO curSoilLayerTO in StratigraphyTO.SoilLayerTOs) {
                        if (curSoilLayerTO.PointTOs != null && curSoilLayerTO.PointTOs.Count > 0) {
                            curSoilLayerTO.SoilLayerType = SoilLayerTypeEnum.HORIZONTAL;

                            if (curSoilLayerTO.HorizontalElevation == null || curSoilLayerTO.HorizontalElevation.Value == null) {
                                curSoilLayerTO.HorizontalElevation = new PhysicalLength(curSoilLayerTO.PointTOs[0].Z.Value.Value);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Raises the change even though the instance is the same, so bindings on StratigraphyTO
        /// re-read edits made inside it.
        /// </summary>
        public void ForceRaiseStratigraphyUpdate() {
            RaisePropertyChanged(StratigraphyTOPropertyName);
        }

        /// <summary>
        /// A lens cannot be kept in a horizontal stratigraphy, so a single LENS layer blocks the
        /// switch. An empty layer list allows it.
        /// </summary>
        public bool CheckIfCanChangeToHorizontalLayer() {
            foreach (SoilLayerTO sl in StratigraphyTO.SoilLayerTOs) {
                if (sl.SoilLayerType == SoilLayerTypeEnum.LENS) {
                    return false;
                }
            }
            return true;
        }

        public void PastePointListFromClipboard() {
            try {
                // get list of coordinates from clipboard
                string clipboard = Clipboard.GetText();
                var lines = clipboard.Split('\n');
                if (SoilLayerTO != null) {
                    int index = SoilLayerTO.PointTOs.IndexOf(Point);
                    if (index < 0) {
                        index = 0;
                    }
                    int maxColumnCount = 0;
                    // add points to the point list
                    List<PointXZ> newpoints = new List<PointXZ>();
                    foreach (string line in lines) {
                        var tokens = line.Split('\t');
                        maxColumnCount = Math.Max(maxColumnCount, tokens.Length);
                        if (tokens.Length >= 2) {
                            string xstr = tokens[0];
                            string zstr = tokens[1];
                            double xvalue = Convert.ToDouble(xstr);
                            double zvalue = Convert.ToDouble(zstr);
                            var newpoint = new PointXZ(xvalue, zvalue);
                            newpoints.Add(newpoint);
                        }
                    }
                    // When no line has two columns, a warning is shown, but the code carries on
                    // with an empty point list.
                    if (maxColumnCount < 2) {
                        string caption = ParatiePlusLocalization.SystemErrorsRes.ClipboardPasteError_Caption;
                        MessageBox.Show(ParatiePlusLocalization.SystemErrorsRes.ClipboardTooFewColumns_Error, caption, MessageBoxButton.OK, MessageBoxImage.Error);
                    }

                    // An empty polyline has no bottom corners yet, so they are appended after the
                    // pasted points. This keeps CreatePointList's rule of hiding the last two
                    // points.
                    bool wasEmpty = false;
                    if (SoilLayerTO.SoilLayerType == SoilLayerTypeEnum.POLYLINE && SoilLayerTO.PointTOs.Count == 0) {
                        wasEmpty = true;
                    }
                    foreach (var p in newpoints) {
                        SoilLayerTO.PointTOs.Insert(index, p);
                        index += 1;
                    }
                    if (wasEmpty) {
                        AdjustPolygonAfterPaste(SoilLayerTO.PointTOs);
                    }

                    // update the viewmodel
                    RearrangePointList(SoilLayerTO);
                    CreatePointList();
                    CanCommit = CheckIfCanCommit();
                }
            } catch (Exception exc) {
                logger.Debug(exc.Message);
                // show an message box
                string caption = ParatiePlusLocalization.SystemErrorsRes.ClipboardPasteError_Caption;
                MessageBox.Show(ParatiePlusLocalization.SystemErrorsRes.ClipboardPasteError_Message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Appends the bottom corners at ZMin in the same order as the add-layer command, XMax
        /// first and then XMin. The design section comes from the current stage's parent rather
        /// than from GetCurrentDesignSection.
        /// </summary>
        private void AdjustPolygonAfterPaste(ObservableCollection<PointXZ> points) {
            DesignSection section = ServiceLocator.ApplicationService.CurrentStage.Parent;
            var xMin = section.XMin;
            var xMax = section.XMax;
            var zMin = section.ZMin;
            var p1 = new PointXZ(xMax.Value, zMin.Value);
            var p2 = new PointXZ(xMin.Value, zMin.Value);
            points.Add(p1);
            points.Add(p2);
        }

        /// <summary>
        /// Checks every stratigraphy in the list. In a horizontal one, each layer needs an
        /// elevation. Otherwise the rule depends on the layer type: HORIZONTAL needs an elevation,
        /// POLYLINE at least 3 points (the two hidden corners plus one visible row), and LENS at
        /// least 2 points. After the first failure the inner loop stops, and the result stays
        /// false. An empty or null list gives true.
        /// </summary>
        private bool CheckIfCanCommit() {
            bool canCommit = true;
            if (StratigraphyTOList != null) {
                foreach (StratigraphyTO stratTo in StratigraphyTOList) {
                    if (stratTo.HorizontalLayers) {
                        foreach (SoilLayerTO sTo in stratTo.SoilLayerTOs) {
                            if (sTo.HorizontalElevation == null || sTo.HorizontalElevation.Value == null) {
                                canCommit = false;
                                break;
                            }
                        }
                    } else {
                        foreach (SoilLayerTO sTo in stratTo.SoilLayerTOs) {
                            switch (sTo.SoilLayerType) {
                                case SoilLayerTypeEnum.HORIZONTAL:
                                    if (sTo.HorizontalElevation == null || sTo.HorizontalElevation.Value == null) {
                                        canCommit = false;
                                    }
                                    break;
                                case SoilLayerTypeEnum.POLYLINE:
                                    if (sTo.PointTOs == null || sTo.PointTOs.Count < 3) {
                                        canCommit = false;
                                    }
                                    break;
                                case SoilLayerTypeEnum.LENS:
                                    if (sTo.PointTOs == null || sTo.PointTOs.Count < 2) {
                                        canCommit = false;
                                    }
                                    break;
                            }
                            if (!canCommit) {
                                break;
                            }
                        }
                    }
                }
            }
            return canCommit;
        }

        /// <summary>
        /// Only rows that have a generated container are checked, because ContainerFromItem returns
        /// null for items without one. A row-level error is checked first, then each cell's error;
        /// the first error found returns true.
        /// </summary>
        public bool HasValidationErrors(DataGrid dataGrid)
        {
            foreach (var item in dataGrid.Items)
            {
                DataGridRow row = (DataGridRow)dataGrid.ItemContainerGenerator.ContainerFromItem(item);
                if (row != null)
                {
                    // Check row validation
                    if (Validation.GetHasError(row))
                    {
                        return true;
                    }

                    // Check each cell validation
                    for (int i = 0; i < dataGrid.Columns.Count; i++)
                    {
                        DataGridCell cell = GetCell(dataGrid, row, i);
                        if (Validation.GetHasError(cell))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Finds the row's DataGridCellsPresenter in its visual tree and takes that presenter's
        /// container for the column. It returns null when the presenter is absent or the column
        /// index is out of range.
        /// </summary>
        private DataGridCell GetCell(DataGrid dataGrid, DataGridRow row, int columnIndex)
        {
            if (row != null && columnIndex < dataGrid.Columns.Count)
            {
                var presenter = GetVisualChild<DataGridCellsPresenter>(row);
                if (presenter != null)
                {
                    return (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(columnIndex);
                }
            }
            return null;
        }

        /// <summary>
        /// Depth-first, pre-order search: each child is tested, then its own subtree is searched
        /// before the next sibling. The first descendant of type T is returned, or null if there is
        /// none.
        /// </summary>
        private T GetVisualChild<T>(Visual parent) where T : Visual
        {
            T child = default(T);
            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }

        #endregion 6

    }
}
