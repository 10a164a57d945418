/*
 * Gathers per-stage soil overrides into a grid. Every non-null modified soil on an enabled wall
 * side of each design section and stage becomes a row; the rows are narrowed by section, stage,
 * stratigraphy and soil layer, and the complete ones are handed back as one registered action.
 * Init is the central refresh: InitNotFilteredList rebuilds NotFilteredList and OriginalList from
 * the model service, InitEditMode cleans the edit grid headers, and FilterList builds FilteredList
 * and, in read-only mode, adds one grid column per soil property that any shown row sets. The view
 * stored by SetView is shared state read by Init, FilterList and the column helpers, so SetView
 * must come first. StartColumnProperty links column insertion, removal and highlighting, and
 * CommittableRows links duplicate checks to CanCommit. Messenger MODIFY events rerun Init, while
 * OK or Apply send the complete rows with OriginalList to the command manager.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ParatiePlus.Command;
using ParatiePlus.Event;
using ParatiePlus.UI.View;
using ParatiePlus.UI.Interop;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlus.UI.Component.Converter;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ModelObject = ParatiePlusModel.Model.ModelObject;
using System.Windows.Data;

namespace ParatiePlus.UI.ViewModel
{
    /// <summary>
    /// Holds three row lists. OriginalList and NotFilteredList are built in parallel, one row per
    /// wall side and kind for each stage data entry. FilteredList is the subset that matches the
    /// current filters, and its positions are the row indexes used by the grid, CommittableRows and
    /// ALreadyExistingRow.
    /// </summary>
    public class SoilLayerStageDependentDataViewModel : MvvmlightCompatViewModel
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(SoilLayerStageDependentDataViewModel));

        /// <summary>
        /// Assigned by SetView. FilterList, InitEditMode and the column helpers dereference it
        /// without a null check, so Init only works after SetView has supplied a view.
        /// </summary>
        private SoilLayerStageDependentDataView _view;

        /// <summary>
        /// Column index of the first dynamically inserted property column in the read-only grid, or
        /// -1 while none exists. RemoveColumns deletes from here and HighLightPropertyCell scans
        /// from here. It is set only by the first insertion and never returned to -1 by this class.
        /// </summary>
        private int StartColumnProperty;
        /// <summary>
        /// One flag per FilteredList row, reset to all true by every FilterList call.
        /// ALreadyExistingRow clears the flag of a duplicate row, and UpdateCanCommit turns any
        /// false entry into CanCommit = false.
        /// </summary>
        public List<bool> CommittableRows;

        /// <summary>
        /// Messenger registration happens at construction, independently of SetView. The -1 marks
        /// that no property columns have been inserted yet.
        /// </summary>
        public SoilLayerStageDependentDataViewModel()
        {
            this.EventsRegistration();
            StartColumnProperty = -1;
        }

        /// <summary>
        /// Stores the view, fills the row lists and grid, then refills the filter choices and
        /// preselects the section of stage and the stratigraphy and layer of soilLayerTO. Since
        /// Init runs first, that preselection reaches FilteredList only at the next FilterList
        /// call. A null argument leaves the matching filters untouched.
        /// </summary>
        public void SetView(SoilLayerStageDependentDataView view, TransferObject.SoilLayerTO soilLayerTO, ModelObject.Stage stage)
        {
            _view = view;
            Init();
            InitFilter(soilLayerTO, stage);
        }

        /// <summary>
        /// Full refresh in a fixed order: rows are rebuilt from the model before FilterList reads
        /// NotFilteredList, and InitEditMode in between only rewrites edit grid headers. It is
        /// called from SetView, both MODIFY handlers, reset filters and mode change.
        /// </summary>
        public void Init()
        {
            InitNotFilteredList();
            InitEditMode();
            FilterList();
        }

        /// <summary>
        /// Rebuilds both row lists from every design section's StageSoilLayerStageDependentData.
        /// Entry i of a stage's list is paired with layer i of the stratigraphy of the stage's
        /// parent section, so they must line up by position and that stratigraphy needs at least as
        /// many layers as the stage has entries. Each entry yields up to four rows: left drive,
        /// left resistant, right drive, right resistant. Example: an entry with only a right drive
        /// soil and the right wall enabled adds one row to each list.
        /// </summary>
        public void InitNotFilteredList()
        {
            // Fresh list instances on each call, so until FilterList runs again the current
            // FilteredList rows are not members of NotFilteredList.
            NotFilteredList = new TBRowsSoilLayer();
            OriginalList = new TBRowsSoilLayer();
            foreach (ModelObject.DesignSection item in ServiceLocator.MainModelService.GetDesignSections())
            {
                foreach (KeyValuePair<ModelObject.Stage, List<ModelObject.SoilLayerStageDependentData>> keyValuePair in item.StageSoilLayerStageDependentData)
                {
                    for (int i = 0; i <= keyValuePair.Value.Count - 1; i++)
                    {
                        TBRowSoilLayer newrow;

                        // A row is created only when that side's soil is set and that side's wall
                        // exists and is enabled; a disabled wall hides its overrides from the grid
                        // without deleting them. The booleans for left drive are true,true.
                        if (keyValuePair.Value[i].ModifiedSoilLeftDrive != null && item.WallLeft != null && item.WallLeft.IsEnabled)
                        {
                            newrow = new TBRowSoilLayer(keyValuePair.Key, TransferObject.SoilLayerTO.CreateTO(keyValuePair.Key.Parent.Stratigraphy.SoilLayers[i]), true, true, TransferObject.SoilTO.CreateTO(keyValuePair.Value[i].ModifiedSoilLeftDrive));
                            NotFilteredList.Add(newrow);
                            // OriginalList gets a separately constructed row from the same stage,
                            // layer and soil, not newrow itself, so it is a distinct object from
                            // the NotFilteredList row.
                            OriginalList.Add(new TBRowSoilLayer(keyValuePair.Key, TransferObject.SoilLayerTO.CreateTO(keyValuePair.Key.Parent.Stratigraphy.SoilLayers[i]), true, true, TransferObject.SoilTO.CreateTO(keyValuePair.Value[i].ModifiedSoilLeftDrive)));
                        }
                        // Left resistant soil follows the same rule with the booleans true,false.
                        if (keyValuePair.Value[i].ModifiedSoilLeftResistant != null && item.WallLeft != null && item.WallLeft.IsEnabled)
                        {
                            newrow = new TBRowSoilLayer(keyValuePair.Key, TransferObject.SoilLayerTO.CreateTO(keyValuePair.Key.Parent.Stratigraphy.SoilLayers[i]), true, false, TransferObject.SoilTO.CreateTO(keyValuePair.Value[i].ModifiedSoilLeftResistant));
                            NotFilteredList.Add(newrow);
                            OriginalList.Add(new TBRowSoilLayer(keyValuePair.Key, TransferObject.SoilLayerTO.CreateTO(keyValuePair.Key.Parent.Stratigraphy.SoilLayers[i]), true, false, TransferObject.SoilTO.CreateTO(keyValuePair.Value[i].ModifiedSoilLeftResistant)));
                        }
                        // Right side rows depend on WallRight instead of WallLeft; right drive
                        // passes false,true.
                        if (keyValuePair.Value[i].ModifiedSoilRightDrive != null && item.WallRight != null && item.WallRight.IsEnabled)
                        {
                            newrow = new TBRowSoilLayer(keyValuePair.Key, TransferObject.SoilLayerTO.CreateTO(keyValuePair.Key.Parent.Stratigraphy.SoilLayers[i]), false, true, TransferObject.SoilTO.CreateTO(keyValuePair.Value[i].ModifiedSoilRightDrive));
                            NotFilteredList.Add(newrow);
                            OriginalList.Add(new TBRowSoilLayer(keyValuePair.Key, TransferObject.SoilLayerTO.CreateTO(keyValuePair.Key.Parent.Stratigraphy.SoilLayers[i]), false, true, TransferObject.SoilTO.CreateTO(keyValuePair.Value[i].ModifiedSoilRightDrive)));
                        }
                        // Right resistant soil passes false,false and is the last of the four
                        // possible rows for this entry.
                        if (keyValuePair.Value[i].ModifiedSoilRightResistant != null && item.WallRight != null && item.WallRight.IsEnabled)
                        {
                            newrow = new TBRowSoilLayer(keyValuePair.Key, TransferObject.SoilLayerTO.CreateTO(keyValuePair.Key.Parent.Stratigraphy.SoilLayers[i]), false, false, TransferObject.SoilTO.CreateTO(keyValuePair.Value[i].ModifiedSoilRightResistant));
                            NotFilteredList.Add(newrow);
                            OriginalList.Add(new TBRowSoilLayer(keyValuePair.Key, TransferObject.SoilLayerTO.CreateTO(keyValuePair.Key.Parent.Stratigraphy.SoilLayers[i]), false, false, TransferObject.SoilTO.CreateTO(keyValuePair.Value[i].ModifiedSoilRightResistant)));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only rewrites the edit grid headers. It reads _view, so it too needs SetView to have
        /// run.
        /// </summary>
        public void InitEditMode()
        {
            FormatColumnDataGridEditMode();
        }

        /// <summary>
        /// Refills the section and stratigraphy option lists from the model service, clearing them
        /// first so repeated calls do not duplicate entries. With both arguments null it only
        /// refills the lists, and the selected filter values stay as they were.
        /// </summary>
        public void InitFilter(TransferObject.SoilLayerTO soilLayerTO, ModelObject.Stage stage)
        {
            DesignSectionFilterList.Clear();
            StratigraphyTOFilterList.Clear();

            foreach (ModelObject.DesignSection ds in ServiceLocator.MainModelService.GetDesignSections())
            {
                DesignSectionFilterList.Add(ds);
            }
            foreach (ModelObject.Stratigraphy st in ServiceLocator.MainModelService.GetStratigraphies())
            {
                StratigraphyTOFilterList.Add(TransferObject.StratigraphyTO.CreateTO(st));
            }

            // A stage selects its parent design section as the section filter; StageFilter itself
            // is not changed.
            if (stage != null)
            {
                DesignSectionFilter = stage.Parent; // Select the Design Section pertinent to that Stage
            }
            if (soilLayerTO != null)
            {
                SoilLayerTOFilter = soilLayerTO; // Select that soilLayerTO
                // Finds the stratigraphy whose layer TOs include one with the same Id. The break
                // exits only the inner loop, so the outer loop keeps scanning; if several
                // stratigraphies held that Id, the last one scanned would be selected.
                foreach (TransferObject.StratigraphyTO stTO in StratigraphyTOFilterList)
                {
                    foreach (TransferObject.SoilLayerTO sl in stTO.SoilLayerTOs)
                    {
                        if (sl.Id == soilLayerTO.Id)
                        {
                            StratigraphyTOFilter = stTO; // Select the Stratigraphy pertinent to that soilLayerTO
                            break;
                        }
                    }
                }
            }
        }

        #region Events

        /// <summary>
        /// Weak registrations with the default messenger, so subscribing alone does not keep this
        /// view model alive. Each event type has its own handler.
        /// </summary>
        private void EventsRegistration()
        {
            CommunityToolkit.Mvvm.Messaging.IMessengerExtensions.Register<Event<ModelObject.SoilLayer>>(WeakReferenceMessenger.Default, this, SoilLayerEventHandler);
            CommunityToolkit.Mvvm.Messaging.IMessengerExtensions.Register<Event<ModelObject.SoilLayerStageDependentData>>(WeakReferenceMessenger.Default, this, SoilLayerStageDependentDataEventHandler);
        }

        /// <summary>
        /// Only MODIFY triggers a full Init, which rebuilds rows, grid columns and CommittableRows.
        /// Every other event type is logged and ignored.
        /// </summary>
        private void SoilLayerEventHandler(object recipient, Event<ModelObject.SoilLayer> e)
        {
            switch (e.Type)
            {
                case EventType.MODIFY:
                    logger.Debug("EVENT RCV - SoilLayerEvent - MODIFY");
                    Init();
                    break;
                default:
                    logger.Debug("EVENT RCV - SoilLayerEvent - Unknown case");
                    break;
            }
        }

        /// <summary>
        /// Stage dependent data changes are handled the same way: MODIFY reruns Init, and anything
        /// else is only logged.
        /// </summary>
        private void SoilLayerStageDependentDataEventHandler(object recipient, Event<SoilLayerStageDependentData> e)
        {
            switch (e.Type)
            {
                case EventType.MODIFY:
                    logger.Debug("EVENT RCV - SoilLayerStageDependentDataEvent - MODIFY");
                    Init();
                    break;
                default:
                    logger.Debug("EVENT RCV - SoilLayerStageDependentDataEvent - Unknown case");
                    break;
            }
        }

        #endregion

        #region Properties

        #region CanCommit

        /// <summary>
        /// The <see cref="CanCommit" /> property's name.
        /// </summary>
        public const string CanCommitPropertyName = "CanCommit";

        /// <summary>
        /// Starts true, so committing is allowed until a duplicate check reports a clash.
        /// </summary>
        private bool _canCommit = true;

        /// <summary>
        /// Sets and gets the CanCommit property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool CanCommit
        {
            get
            {
                return _canCommit;
            }
            set
            {
                Set<bool>(CanCommitPropertyName, ref _canCommit, value, true);
            }
        }

        #endregion

        #region List

        /// <summary>
        /// The <see cref="OriginalList" /> property's name.
        /// </summary>
        public const string OriginalListPropertyName = "OriginalList";



        /// <summary>
        /// Built alongside NotFilteredList in InitNotFilteredList. This class does not modify it
        /// afterwards and passes it with the committed rows to
        /// ModifyListSoilLayerStageDependentDataAction.
        /// </summary>
        private TBRowsSoilLayer _originalList;

        public TBRowsSoilLayer OriginalList
        {
            get
            {
                return _originalList;
            }
            set
            {
                Set<TBRowsSoilLayer>(OriginalListPropertyName, ref _originalList, value, false);
            }
        }


        /// <summary>
        /// The <see cref="NotFilteredList" /> property's name.
        /// </summary>
        public const string NotFilteredListPropertyName = "NotFilteredList";


        /// <summary>
        /// Every row built from the model, including those hidden by filters. ALreadyExistingRow
        /// compares against it and RemoveNotCompleteRow commits from it, so filtering never removes
        /// rows from a commit.
        /// </summary>
        private TBRowsSoilLayer _notFilteredList;

        public TBRowsSoilLayer NotFilteredList
        {
            get
            {
                return _notFilteredList;
            }
            set
            {
                Set<TBRowsSoilLayer>(NotFilteredListPropertyName, ref _notFilteredList, value, true);
            }
        }

        /// <summary>
        /// The <see cref="FilteredList" /> property's name.
        /// </summary>
        public const string FilteredListPropertyName = "FilteredList";


        /// <summary>
        /// Rows that pass the current filters, in NotFilteredList order. FilterList replaces the
        /// list object rather than editing it in place.
        /// </summary>
        private TBRowsSoilLayer _filteredList;

        public TBRowsSoilLayer FilteredList
        {
            get
            {
                return _filteredList;
            }
            set
            {
                Set<TBRowsSoilLayer>(FilteredListPropertyName, ref _filteredList, value, true);
            }
        }

        /// <summary>
        /// The <see cref="StageDependentData" /> property's name.
        /// </summary>
        public const string StageDependentDataPropertyName = "StageDependentData";


        private TBRowSoilLayer _stageDependentData;

        public TBRowSoilLayer StageDependentData
        {
            get
            {
                return _stageDependentData;
            }
            set
            {
                Set<TBRowSoilLayer>(StageDependentDataPropertyName, ref _stageDependentData, value, false);
            }
        }

        /// <summary>
        /// The <see cref="StageDependentDataEdit" /> property's name.
        /// </summary>
        public const string StageDependentDataEditPropertyName = "StageDependentDataEdit";


        /// <summary>
        /// Row examined by NewRowComplete, which dereferences it, so it must be set before that
        /// call.
        /// </summary>
        private TBRowSoilLayer _stageDependentDataEdit;

        public TBRowSoilLayer StageDependentDataEdit
        {
            get
            {
                return _stageDependentDataEdit;
            }
            set
            {
                Set<TBRowSoilLayer>(StageDependentDataEditPropertyName, ref _stageDependentDataEdit, value, false);
            }
        }

        #endregion

        #region Filters

        /// <summary>
        /// The <see cref="DesignSectionFilterList" /> property's name.
        /// </summary>
        public const string DesignSectionFilterListPropertyName = "DesignSectionFilterList";

        /// <summary>
        /// Option source for the section filter. InitFilter refills it in place, so bindings keep
        /// seeing the same collection instance.
        /// </summary>
        private ObservableCollection<ModelObject.DesignSection> _designSectionFilterList = new ObservableCollection<ModelObject.DesignSection>();

        /// <summary>
        /// Sets and gets the DesignSectionFilterList property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public ObservableCollection<ModelObject.DesignSection> DesignSectionFilterList
        {
            get
            {
                return _designSectionFilterList;
            }
            set
            {
                Set<ObservableCollection<ModelObject.DesignSection>>(DesignSectionFilterListPropertyName, ref _designSectionFilterList, value, false);
            }
        }

        /// <summary>
        /// The <see cref="DesignSectionFilter" /> property's name.
        /// </summary>
        public const string DesignSectionFilterPropertyName = "DesignSectionFilter";

        /// <summary>
        /// Null disables section filtering; otherwise FilterList compares it with each row's DS by
        /// Id.
        /// </summary>
        private ModelObject.DesignSection _designSectionFilter = null;

        /// <summary>
        /// Sets and gets the DesignSectionFilter property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public ModelObject.DesignSection DesignSectionFilter
        {
            get
            {
                return _designSectionFilter;
            }
            set
            {
                Set<ModelObject.DesignSection>(DesignSectionFilterPropertyName, ref _designSectionFilter, value, false);
            }
        }

        /// <summary>
        /// The <see cref="StageFilter" /> property's name.
        /// </summary>
        public const string StageFilterPropertyName = "StageFilter";

        /// <summary>
        /// Null disables stage filtering. InitFilter never sets it, because a stage argument there
        /// only selects the section.
        /// </summary>
        private ModelObject.Stage _stageFilter = null;

        /// <summary>
        /// Sets and gets the StageFilter property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public ModelObject.Stage StageFilter
        {
            get
            {
                return _stageFilter;
            }
            set
            {
                Set<ModelObject.Stage>(StageFilterPropertyName, ref _stageFilter, value, false);
            }
        }

        /// <summary>
        /// The <see cref="StratigraphyTOFilterList" /> property's name.
        /// </summary>
        public const string StratigraphyTOListFilterPropertyName = "StratigraphyTOFilterList";

        /// <summary>
        /// Stratigraphy options, rebuilt from newly created TOs on each InitFilter call.
        /// </summary>
        private ObservableCollection<TransferObject.StratigraphyTO> _stratigraphyTOListFilter = new ObservableCollection<TransferObject.StratigraphyTO>();

        /// <summary>
        /// Sets and gets the StratigraphyTOFilterList property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public ObservableCollection<TransferObject.StratigraphyTO> StratigraphyTOFilterList
        {
            get
            {
                return _stratigraphyTOListFilter;
            }
            set
            {
                Set<ObservableCollection<TransferObject.StratigraphyTO>>(StratigraphyTOListFilterPropertyName, ref _stratigraphyTOListFilter, value, false);
            }
        }

        /// <summary>
        /// The <see cref="StratigraphyTOFilter" /> property's name.
        /// </summary>
        public const string StratigraphyTOFilterPropertyName = "StratigraphyTOFilter";

        /// <summary>
        /// Compared by Id with the stratigraphy that the model service reports for each row's
        /// layer; null turns this filter off.
        /// </summary>
        private TransferObject.StratigraphyTO _stratigraphyTOFilter = null;

        /// <summary>
        /// Sets and gets the StratigraphyTOFilter property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public TransferObject.StratigraphyTO StratigraphyTOFilter
        {
            get
            {
                return _stratigraphyTOFilter;
            }
            set
            {
                Set<TransferObject.StratigraphyTO>(StratigraphyTOFilterPropertyName, ref _stratigraphyTOFilter, value, false);
            }
        }

        /// <summary>
        /// The <see cref="SoilLayerTOFilter" /> property's name.
        /// </summary>
        public const string SoilLayerTOFilterPropertyName = "SoilLayerTOFilter";

        /// <summary>
        /// Compared by Id with each row's SoilLayerTO; null turns this filter off.
        /// </summary>
        private TransferObject.SoilLayerTO _soilLayerTOFilter = null;

        /// <summary>
        /// Sets and gets the SoilLayerTOFilter property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public TransferObject.SoilLayerTO SoilLayerTOFilter
        {
            get
            {
                return _soilLayerTOFilter;
            }
            set
            {
                Set<TransferObject.SoilLayerTO>(SoilLayerTOFilterPropertyName, ref _soilLayerTOFilter, value, false);
            }
        }

        #endregion

        #region Modality

        /// <summary>
        /// The <see cref="ReadOnlyMode" /> property's name.
        /// </summary>
        public const string ReadOnlyModePropertyName = "ReadOnlyMode";


        /// <summary>
        /// Starts true. In this mode FilterList inserts property columns into the read-only grid,
        /// and ExecuteChangeModeCommand keeps it the opposite of EditMode.
        /// </summary>
        private bool _readOnlyMode = true;

        /// <summary>
        /// Sets and gets the ReadOnlyMode property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool ReadOnlyMode
        {
            get
            {
                return _readOnlyMode;
            }
            set
            {
                Set<bool>(ReadOnlyModePropertyName, ref _readOnlyMode, value, false);
            }
        }

        /// <summary>
        /// The <see cref="EditMode" /> property's name.
        /// </summary>
        public const string EditModePropertyName = "EditMode";

        /// <summary>
        /// Starts false and is flipped together with ReadOnlyMode by ExecuteChangeModeCommand.
        /// </summary>
        private bool _editMode = false;

        /// <summary>
        /// Sets and gets the EditMode property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool EditMode
        {
            get
            {
                return _editMode;
            }
            set
            {
                Set<bool>(EditModePropertyName, ref _editMode, value, false);
            }
        }

        #endregion

        #region EditMode

        /// <summary>
        /// The <see cref="DesignSectionComboList" /> property's name.
        /// </summary>
        public const string DesignSectionComboListPropertyName = "DesignSectionComboList";

        private ObservableCollection<ModelObject.DesignSection> _designSectionComboList = new ObservableCollection<ModelObject.DesignSection>();

        /// <summary>
        /// Sets and gets the DesignSectionComboList property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public ObservableCollection<ModelObject.DesignSection> DesignSectionComboList
        {
            get
            {
                return _designSectionComboList;
            }
            set
            {
                Set<ObservableCollection<ModelObject.DesignSection>>(DesignSectionComboListPropertyName, ref _designSectionComboList, value, false);
            }
        }

        /// <summary>
        /// The <see cref="DesignSectionCombo" /> property's name.
        /// </summary>
        public const string DesignSectionComboPropertyName = "DesignSectionCombo";

        private ModelObject.DesignSection _designSectionCombo = null;

        /// <summary>
        /// Sets and gets the DesignSectionCombo property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public ModelObject.DesignSection DesignSectionCombo
        {
            get
            {
                return _designSectionCombo;
            }
            set
            {
                Set<ModelObject.DesignSection>(DesignSectionComboPropertyName, ref _designSectionCombo, value, false);
            }
        }

        /// <summary>
        /// The <see cref="StageCombo" /> property's name.
        /// </summary>
        public const string StageComboPropertyName = "StageCombo";

        private ModelObject.Stage _stageCombo = null;

        /// <summary>
        /// Sets and gets the StageCombo property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public ModelObject.Stage StageCombo
        {
            get
            {
                return _stageCombo;
            }
            set
            {
                Set<ModelObject.Stage>(StageComboPropertyName, ref _stageCombo, value, false);
            }
        }

        /// <summary>
        /// The <see cref="SoilLayerTOComboList" /> property's name.
        /// </summary>
        public const string SoilLayerTOComboListPropertyName = "SoilLayerTOComboList";

        private ObservableCollection<ModelObject.DesignSection> _soilLayerTOComboList = new ObservableCollection<ModelObject.DesignSection>();

        /// <summary>
        /// Sets and gets the SoilLayerTOComboList property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public ObservableCollection<ModelObject.DesignSection> SoilLayerTOComboList
        {
            get
            {
                return _soilLayerTOComboList;
            }
            set
            {
                Set<ObservableCollection<ModelObject.DesignSection>>(SoilLayerTOComboListPropertyName, ref _soilLayerTOComboList, value, false);
            }
        }

        /// <summary>
        /// The <see cref="SoilLayerCombo" /> property's name.
        /// </summary>
        public const string SoilLayerComboPropertyName = "SoilLayerCombo";

        private ModelObject.SoilLayer _soilLayerCombo = null;

        /// <summary>
        /// Sets and gets the SoilLayerCombo property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public ModelObject.SoilLayer SoilLayerCombo
        {
            get
            {
                return _soilLayerCombo;
            }
            set
            {
                Set<ModelObject.SoilLayer>(SoilLayerComboPropertyName, ref _soilLayerCombo, value, false);
            }
        }

        #endregion
        #endregion

        #region Commands

        /// <summary>
        /// Each command is built on the first read of its property and cached here, so every later
        /// read returns the same instance.
        /// </summary>
        private RelayCommand _resetFiltersCommand;
        private RelayCommand _addNewRowCommand;
        private RelayCommand _changeModeCommand;
        private RelayCommand _okCommand;
        private RelayCommand _applyCommand;
        private RelayCommand _cancelCommand;

        public RelayCommand ResetFiltersCommand
        {
            get
            {
                return _resetFiltersCommand ?? (_resetFiltersCommand = new RelayCommand(ExecuteResetFiltersCommand));
            }
        }

        /// <summary>
        /// Refills the filter option lists, then rebuilds everything through Init. InitFilter gets
        /// nulls, so the currently selected filters are not cleared by this step.
        /// </summary>
        private void ExecuteResetFiltersCommand()
        {
            logger.Debug("ExecuteResetFiltersCommand");
            InitFilter(null, null);
            Init();
        }

        public RelayCommand AddNewRowCommand
        {
            get
            {
                return _addNewRowCommand ?? (_addNewRowCommand = new RelayCommand(ExecuteAddNewRowCommand));
            }
        }

        /// <summary>
        /// Shows a warning, then opens the soil property dialog modally. No list is changed here;
        /// the lists are rebuilt only when a MODIFY event arrives at the handlers above.
        /// </summary>
        private void ExecuteAddNewRowCommand()
        {
            logger.Debug("ExecuteAddNewRowCommand");

            MessageBoxEx.Show(SoilLayerStageDependentDataRes.Warning_M2coefficients, GlobalRes.MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Warning, 100000000);
            ModifySoilLayerPropertyView soilLayerView = new ModifySoilLayerPropertyView();
            soilLayerView.ShowDialog();
        }

        public RelayCommand ChangeModeCommand
        {
            get
            {
                return _changeModeCommand ?? (_changeModeCommand = new RelayCommand(ExecuteChangeModeCommand));
            }
        }

        /// <summary>
        /// Swaps the two mode flags and rebuilds with Init, so FilterList adds or skips the
        /// read-only property columns for the new mode. When both flags are false neither branch
        /// runs and only Init happens.
        /// </summary>
        private void ExecuteChangeModeCommand()
        {
            logger.Debug("ExecuteChangeModeCommand");

            if (ReadOnlyMode)
            {
                ReadOnlyMode = false;
                EditMode = true;
            }
            else if (EditMode)
            {
                EditMode = false;
                ReadOnlyMode = true;
            }

            Init();
        }

        public RelayCommand OkCommand
        {
            get
            {
                return _okCommand ?? (_okCommand = new RelayCommand(ExecuteOkCommand));
            }
        }

        /// <summary>
        /// Commits every complete row of NotFilteredList, filtered out or not, plus OriginalList as
        /// one registered action, then closes the view.
        /// </summary>
        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");

            CommandManager.RegisterActionRequest(new ModifyListSoilLayerStageDependentDataAction(RemoveNotCompleteRow(), OriginalList));
            _view.Close();
        }

        public RelayCommand ApplyCommand
        {
            get
            {
                return _applyCommand ?? (_applyCommand = new RelayCommand(ExecuteApplyCommand));
            }
        }

        /// <summary>
        /// Same commit as OK without closing the dialog. The row lists are not rebuilt here, so a
        /// second Apply registers against the same OriginalList unless an event or command reran
        /// Init in between.
        /// </summary>
        private void ExecuteApplyCommand()
        {
            logger.Debug("ExecuteApplyCommand");

            CommandManager.RegisterActionRequest(new ModifyListSoilLayerStageDependentDataAction(RemoveNotCompleteRow(), OriginalList));
        }

        public RelayCommand CancelCommand
        {
            get
            {
                return _cancelCommand ?? (_cancelCommand = new RelayCommand(ExecuteCancelCommand));
            }
        }

        /// <summary>
        /// Closes without registering anything, so changes made to grid rows are not committed.
        /// </summary>
        private void ExecuteCancelCommand()
        {
            logger.Debug("ExecuteCancelCommand");
            _view.Close();
        }

        #endregion

        /// <summary>
        /// Checks whether the FilteredList row at index matches another row in NotFilteredList on
        /// section, stage, wall orientation, side and layer content. It records the result in
        /// CommittableRows and recomputes CanCommit. Index is a FilteredList position and must be
        /// below CommittableRows.Count.
        /// </summary>
        public bool ALreadyExistingRow(int index)
        {
            //Guardo se nella lista originale ci sono altri inserimenti uguali

            bool temp = false;

            // Position of this row in the full list, skipped below so the row is never compared
            // with itself. If the row is absent, IndexOf returns -1 and no position is skipped.
            int actualIndex = NotFilteredList.IndexOf(FilteredList[index]);

            // Checks every other row, hidden ones included, without stopping at the first match;
            // temp can only change from false to true.
            for (int i = 0; i <= NotFilteredList.Count - 1; i++)
            {
                if (i != actualIndex)
                {

                    // DS and Stage use Equals, orientation and side use ==, and the layer uses
                    // EqualsByContent, so rows with different layer TO objects can still count as
                    // equal.
                    if ((FilteredList[index].DS != null) && ((FilteredList[index].DS).Equals(NotFilteredList[i].DS)))
                    {
                        if ((FilteredList[index].Stage != null) && ((FilteredList[index].Stage).Equals(NotFilteredList[i].Stage)))
                        {
                            if (FilteredList[index].WallOrientation == NotFilteredList[i].WallOrientation)
                            {
                                if (FilteredList[index].SideWall == NotFilteredList[i].SideWall)
                                {
                                    if ((FilteredList[index].SoilLayerTO != null) && (FilteredList[index].SoilLayerTO.EqualsByContent(NotFilteredList[i].SoilLayerTO)))
                                    {
                                        //Se trovo un valore uguale
                                        temp = true;
                                    }
                                }

                            }
                        }
                    }
                }
            }
            // Example: FilteredList[0] is NotFilteredList[2] and NotFilteredList[5] matches it, so
            // CommittableRows[0] becomes false and CanCommit turns false until a later check or
            // FilterList resets that flag.
            CommittableRows[index] = !temp;
            UpdateCanCommit();
            return temp;

        }

        /// <summary>
        /// CanCommit is true only if every CommittableRows entry is true, and an empty list yields
        /// true. The loop exits at the first false entry.
        /// </summary>
        private void UpdateCanCommit()
        {
            bool canCommit = true;
            foreach (bool item in CommittableRows)
            {
                if (item == false)
                {
                    //Se è già presente almeno una riga che non può essere committata
                    //Non consento nuovi inserimenti
                    canCommit = false;
                    break;
                }
            }
            CanCommit = canCommit;
        }


        /// <summary>
        /// Rebuilds FilteredList from NotFilteredList. Dynamic property columns from the last pass
        /// are removed first, so in read-only mode columns return only for properties set on rows
        /// that pass the current filters.
        /// </summary>
        public void FilterList()
        {
            TBRowsSoilLayer temp = new TBRowsSoilLayer();

            if (StartColumnProperty != -1)
            {
                RemoveColumns();
            }

            // Counts positions in NotFilteredList, rejected rows included, and is handed to
            // CheckModifiedProperties.
            int index = 0;

            foreach (TBRowSoilLayer item in NotFilteredList)
            {
                // A row passes when each filter is null or matches by Id. The nested checks never
                // dereference a null filter, and the stratigraphy check queries the model service
                // for each row that reaches it.
                if ((DesignSectionFilter == null) || (item.DS.Id == DesignSectionFilter.Id))
                {
                    if ((StageFilter == null) || (item.Stage.Id == StageFilter.Id))
                    {
                        if ((StratigraphyTOFilter == null) || (ServiceLocator.MainModelService.GetStratigraphyBySoilLayer(item.SoilLayerTO).Id == StratigraphyTOFilter.Id))
                        {
                            if ((SoilLayerTOFilter == null) || (item.SoilLayerTO.Id == SoilLayerTOFilter.Id))
                            {
                                temp.Add(item);
                                // Columns are built only in read-only mode. In edit mode the
                                // read-only grid keeps no dynamic columns after the removal above.
                                if (ReadOnlyMode)
                                {
                                    CheckModifiedProperties(item.ModifiedSoilTO, index);
                                }
                            }
                        }
                    }
                }
                index = index + 1;
            }
            FilteredList = temp;
            // One true flag per filtered row, discarding earlier duplicate results. The flags are
            // created after FilteredList is assigned, so the counts agree.
            CommittableRows = new List<bool>(FilteredList.Count);
            for (int i = 0; i <= FilteredList.Count - 1; i++)
            {
                CommittableRows.Add(true);
            }
            // Highlighting needs generated row containers, so it waits for the generator's
            // StatusChanged event. The handler is attached on every FilterList call.
            _view.dataGrid_ReadOnlyMode.ItemContainerGenerator.StatusChanged += StatusChangedEventHandler;
        }

        /// <summary>
        /// Adds or reuses one read-only grid column for each soil property this soil sets: a clay
        /// behaviour other than UNDEFINED, or any numeric property whose Value is non-null. Columns
        /// are shared by all rows, so a property set on one filtered row creates a column shown for
        /// every row. HighLightPropertyCell later marks only the cells that have text. Each column
        /// binds to the matching ModifiedSoilTO path of its row.
        /// </summary>
        private void CheckModifiedProperties(ModelObject.Soil modifiedSoil, int index)
        {
            // Clay behaviour counts as set whenever it differs from UNDEFINED and uses its own
            // converter; every numeric property below uses EfgTextBoxValueConverter.
            if (modifiedSoil.ClayBehaviour != SoilClayBehaviourEnum.UNDEFINED)
            {
                DataGridTextColumn gridClass = UpdateDataGridColumns(SoilPropertyRes.SoilType_ClayBehaviour, index);
                Binding bindingSoilType = new Binding("ModifiedSoilTO.ClayBehaviour")
                {
                    Converter = new EfgTextBoxSoilClayBehaviourConverter()
                };
                gridClass.Binding = bindingSoilType;
            }
            // A numeric property counts as set when its Value is non-null. The binding is created
            // anew on every call, even when the column already exists.
            if (modifiedSoil.ElasticConstantEu.Value != null)
            {
                DataGridTextColumn gridEu = UpdateDataGridColumns(SoilPropertyRes.ElasticConstantEu, index);
                Binding bindingUnitWeightEu = new Binding("ModifiedSoilTO.ElasticConstantEu")
                {
                    Converter = new EfgTextBoxValueConverter()
                };
                gridEu.Binding = bindingUnitWeightEu;
            }
            if (modifiedSoil.ElasticStiffnessMultiplier.Value != null)
            {
                DataGridTextColumn gridSm = UpdateDataGridColumns(SoilPropertyRes.ElasticStiffnessMultiplier, index);
                Binding bindingUnitWeightEta = new Binding("ModifiedSoilTO.ElasticStiffnessMultiplier")
                {
                    Converter = new EfgTextBoxValueConverter()
                };
                gridSm.Binding = bindingUnitWeightEta;
            }
            if (modifiedSoil.ElasticWinklerKu.Value != null)
            {
                DataGridTextColumn gridKu = UpdateDataGridColumns(SoilPropertyRes.ElasticWinklerKu, index);
                Binding bindingUnitWeightKu = new Binding("ModifiedSoilTO.ElasticWinklerKu")
                {
                    Converter = new EfgTextBoxValueConverter()
                };
                gridKu.Binding = bindingUnitWeightKu;
            }
            if (modifiedSoil.PermeabilityKx.Value != null)
            {
                DataGridTextColumn gridKx = UpdateDataGridColumns(SoilPropertyRes.PermeabilityKx, index);
                Binding bindingPermeabilityKx = new Binding("ModifiedSoilTO.PermeabilityKx")
                {
                    Converter = new EfgTextBoxValueConverter()
                };
                gridKx.Binding = bindingPermeabilityKx;
            }
            if (modifiedSoil.PermeabilityKz.Value != null)
            {
                DataGridTextColumn gridKz = UpdateDataGridColumns(SoilPropertyRes.PermeabilityKz, index);
                Binding bindingPermeabilityKz = new Binding("ModifiedSoilTO.PermeabilityKz")
                {
                    Converter = new EfgTextBoxValueConverter()
                };
                gridKz.Binding = bindingPermeabilityKz;
            }
            if (modifiedSoil.ResistanceClayFiCV.Value != null)
            {
                DataGridTextColumn gridPhi = UpdateDataGridColumns(SoilPropertyRes.ResistanceClayFiCV, index);
                Binding bindingResistanceClayFiCV = new Binding("ModifiedSoilTO.ResistanceClayFiCV")
                {
                    Converter = new EfgTextBoxValueConverter()
                };
                gridPhi.Binding = bindingResistanceClayFiCV;
            }
            if (modifiedSoil.ResistanceClayFiP.Value != null)
            {
                DataGridTextColumn gridPhiP = UpdateDataGridColumns(SoilPropertyRes.ResistanceClayFiP, index);
                Binding bindingResistanceClayFiP = new Binding("ModifiedSoilTO.ResistanceClayFiP")
                {
                    Converter = new EfgTextBoxValueConverter()
                };
                gridPhiP.Binding = bindingResistanceClayFiP;
            }
            if (modifiedSoil.ResistanceClaySu.Value != null)
            {
                DataGridTextColumn gridSu = UpdateDataGridColumns(SoilPropertyRes.ResistanceClaySu, index);
                Binding bindingResistanceClaySu = new Binding("ModifiedSoilTO.ResistanceClaySu")
                {
                    Converter = new EfgTextBoxValueConverter()
                };
                gridSu.Binding = bindingResistanceClaySu;
            }
            if (modifiedSoil.ResistanceClaySuGradient.Value != null)
            {
                // Literal header rather than a resource string; FormatColumnHeader removes the
                // '#', so the column header is "Su;/z".
                DataGridTextColumn gridSuGradient = UpdateDataGridColumns("S#u;/z", index);
                Binding bindingResistanceClaySuGradient = new Binding("ModifiedSoilTO.ResistanceClaySuGradient")
                {
                    Converter = new EfgTextBoxValueConverter()
                };
                gridSuGradient.Binding = bindingResistanceClaySuGradient;
            }
            if (modifiedSoil.ResistanceClayAppCohe.Value != null)
            {
                // Literal header containing neither '^' nor '#', so FormatColumnHeader returns it
                // unchanged.
                DataGridTextColumn gridCappCohe = UpdateDataGridColumns("c'", index);
                Binding bindingResistanceClayAppCohe = new Binding("ModifiedSoilTO.ResistanceClayAppCohe")
                {
                    Converter = new EfgTextBoxValueConverter()
                };
                gridCappCohe.Binding = bindingResistanceClayAppCohe;
            }
            if (modifiedSoil.ResistanceClayAppCoheGradient.Value != null)
            {
                // Another literal header left unchanged by FormatColumnHeader.
                DataGridTextColumn gridCappCoheG = UpdateDataGridColumns("c'/z", index);
                Binding bindingResistanceClayAppCoheG = new Binding("ModifiedSoilTO.ResistanceClayAppCoheGradient")
                {
                    Converter = new EfgTextBoxValueConverter()
                };
                gridCappCoheG.Binding = bindingResistanceClayAppCoheG;
            }
            if (modifiedSoil.ResistanceClayThrustKacv.Value != null)
            {
                DataGridTextColumn gridKacv = UpdateDataGridColumns(SoilPropertyRes.ResistanceClayThrustKacv, index);
                Binding bindingResistanceClayThrustKacv = new Binding("ModifiedSoilTO.ResistanceClayThrustKacv")
                {
                    Converter = new EfgTextBoxValueConverter()
                };
                gridKacv.Binding = bindingResistanceClayThrustKacv;
            }
            if (modifiedSoil.ResistanceClayThrustKap.Value != null)
            {
                DataGridTextColumn gridKap = UpdateDataGridColumns(SoilPropertyRes.ResistanceClayThrustKap, index);
                Binding bindingResistanceClayThrustKap = new Binding("ModifiedSoilTO.ResistanceClayThrustKap")
                {
                    Converter = new EfgTextBoxValueConverter()
                };
                gridKap.Binding = bindingResistanceClayThrustKap;
            }
            if (modifiedSoil.ResistanceClayThrustKpcv.Value != null)
            {
                DataGridTextColumn gridKpcv = UpdateDataGridColumns(SoilPropertyRes.ResistanceClayThrustKpcv, index);
                Binding bindingResistanceClayThrustKpcv = new Binding("ModifiedSoilTO.ResistanceClayThrustKpcv")
                {
                    Converter = new EfgTextBoxValueConverter()
                };
                gridKpcv.Binding = bindingResistanceClayThrustKpcv;
            }
            if (modifiedSoil.ResistanceClayThrustKpp.Value != null)
            {
                DataGridTextColumn gridKpp = UpdateDataGridColumns(SoilPropertyRes.ResistanceClayThrustKpp, index);
                Binding bindingResistanceClayThrustKpp = new Binding("ModifiedSoilTO.ResistanceClayThrustKpp")
                {
                    Converter = new EfgTextBoxValueConverter()
                };
                gridKpp.Binding = bindingResistanceClayThrustKpp;
            }
            if (modifiedSoil.ResistanceMohrCoulombC.Value != null)
            {
                DataGridTextColumn gridC = UpdateDataGridColumns(SoilPropertyRes.ResistanceMohrCoulombC, index);
                Binding bindingResistanceMohrCoulombC = new Binding("ModifiedSoilTO.ResistanceMohrCoulombC")
                {
                    Converter = new EfgTextBoxValueConverter()
                };
                gridC.Binding = bindingResistanceMohrCoulombC;
            }
            if (modifiedSoil.ResistanceMohrCoulombFi.Value != null)
            {
                DataGridTextColumn gridFi = UpdateDataGridColumns(SoilPropertyRes.ResistanceMohrCoulombFi, index);
                Binding bindingResistanceMohrCoulombFi = new Binding("ModifiedSoilTO.ResistanceMohrCoulombFi")
                {
                    Converter = new EfgTextBoxValueConverter()
                };
                gridFi.Binding = bindingResistanceMohrCoulombFi;
            }
            if (modifiedSoil.ResistanceMohrCoulombKa.Value != null)
            {
                DataGridTextColumn gridKa = UpdateDataGridColumns(SoilPropertyRes.ResistanceMohrCoulombKa, index);
                Binding bindingResistanceMohrCoulombKa = new Binding("ModifiedSoilTO.ResistanceMohrCoulombKa")
                {
                    Converter = new EfgTextBoxValueConverter()
                };
                gridKa.Binding = bindingResistanceMohrCoulombKa;
            }
            if (modifiedSoil.ResistanceMohrCoulombKp.Value != null)
            {
                DataGridTextColumn gridKp = UpdateDataGridColumns(SoilPropertyRes.ResistanceMohrCoulombKp, index);
                Binding bindingResistanceMohrCoulombKp = new Binding("ModifiedSoilTO.ResistanceMohrCoulombKp")
                {
                    Converter = new EfgTextBoxValueConverter()
                };
                gridKp.Binding = bindingResistanceMohrCoulombKp;
            }
            if (modifiedSoil.UnitWeightGammaDry.Value != null)
            {
                DataGridTextColumn gridGammaDry = UpdateDataGridColumns(SoilPropertyRes.UnitWeightGammaDry, index);
                Binding bindingUnitWeightGammaDry = new Binding("ModifiedSoilTO.UnitWeightGammaDry")
                {
                    Converter = new EfgTextBoxValueConverter()
                };
                gridGammaDry.Binding = bindingUnitWeightGammaDry;
            }
            if (modifiedSoil.UnitWeightGammaSat.Value != null)
            {
                DataGridTextColumn gridGammaSat = UpdateDataGridColumns(SoilPropertyRes.UnitWeightGammaSat, index);
                Binding bindingUnitWeightGammaSat = new Binding("ModifiedSoilTO.UnitWeightGammaSat")
                {
                    Converter = new EfgTextBoxValueConverter()
                };
                gridGammaSat.Binding = bindingUnitWeightGammaSat;
            }
        }

        /// <summary>
        /// Returns the read-only grid column whose header equals the formatted columnHeader, or
        /// inserts a new star-width, read-only column just before the last existing column. Stored
        /// headers are already formatted, so the lookup compares stripped text.
        /// </summary>
        private DataGridTextColumn UpdateDataGridColumns(string columnHeader, int index)
        {
            DataGridTextColumn gridProp = null;
            int i = 0;
            for (i = 0; i <= _view.dataGrid_ReadOnlyMode.Columns.Count - 1; i++)
            {
                if (_view.dataGrid_ReadOnlyMode.Columns[i].Header.ToString() == FormatColumnHeader(columnHeader))
                {
                    gridProp = _view.dataGrid_ReadOnlyMode.Columns[i] as DataGridTextColumn;
                    break;
                }
            }
            // i reaches Columns.Count only when no header matched, since break leaves i at the
            // matching index. Example: with 6 columns and no match, i is 6 and the new column is
            // inserted at 5, moving the former last column to 6.
            if (i == _view.dataGrid_ReadOnlyMode.Columns.Count)
            {
                DataGridTextColumn gridPropNew = new DataGridTextColumn();
                string header = FormatColumnHeader(columnHeader);
                gridPropNew.Header = header;
                gridPropNew.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
                gridPropNew.IsReadOnly = true;
                _view.dataGrid_ReadOnlyMode.Columns.Insert(i - 1, gridPropNew);
                // Only the first insertion records StartColumnProperty. Later insertions also land
                // just before the last column, so the dynamic columns stay one block from
                // StartColumnProperty to the second-to-last column.
                if (StartColumnProperty == -1)
                {
                    //Mi salvo in quale colonna inizia l'inserimento dinamico
                    StartColumnProperty = i - 1;
                }
                gridProp = gridPropNew;
            }
            return gridProp;
        }

        /// <summary>
        /// Runs on each status change of the read-only grid's container generator. It highlights
        /// only at ContainersGenerated, when rows can be fetched by index.
        /// </summary>
        private void StatusChangedEventHandler(object sender, System.EventArgs e)
        {
            //Aspetto che viene generato il dataGrid, in modo da avere accesso alle righe e colonne
            if ((sender as System.Windows.Controls.ItemContainerGenerator).Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                HighLightPropertyCell();
            }
        }

        /// <summary>
        /// Marks non-empty cells in the dynamic block: columns from StartColumnProperty up to, but
        /// excluding, the last column, across every FilteredList row. Rows without a generated
        /// container come back null and are skipped. Nothing happens while StartColumnProperty is
        /// -1.
        /// </summary>
        public void HighLightPropertyCell()
        {
            //Evidenzio le proprietà che sono state modificate
            if (StartColumnProperty != -1)
            {
                //Colonne proprietà
                for (int j = StartColumnProperty; j < _view.dataGrid_ReadOnlyMode.Columns.Count - 1; j++)
                {
                    //Per ogni riga
                    for (int i = 0; i <= FilteredList.Count - 1; i++)
                    {
                        DataGridRow extractedRow = _view.dataGrid_ReadOnlyMode.ItemContainerGenerator.ContainerFromIndex(i) as DataGridRow;

                        if (extractedRow != null)
                        {
                            // The cell is reached through the row's DataGridCellsPresenter at
                            // column index j, and its content is read as the TextBlock a
                            // DataGridTextColumn shows outside editing.
                            DataGridCell cellGridValue = ((GetVisualChild<DataGridCellsPresenter>(extractedRow)).ItemContainerGenerator.ContainerFromIndex(j)) as DataGridCell;
                            if (((cellGridValue.Content as TextBlock).Text) != "")
                            {
                                // Non-empty text means this row's soil sets the property, so the
                                // cell gets a fixed highlight background and black text.
                                cellGridValue.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 219, 115));
                                cellGridValue.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                            }
                        }
                    }
                }
            }
        }

        //Restituisce il controllo visuale del dataGrid, in questo caso DataGridCellPresenter
        public static T GetVisualChild<T>(System.Windows.Media.Visual parent) where T : System.Windows.Media.Visual
        {
            // Depth-first search that tests each child and then its subtree before moving to the
            // next sibling, returning the first descendant of type T. default(T), null for these
            // reference types, is returned when nothing matches.
            T child = default(T);

            System.Int32 numVisuals = System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                System.Windows.Media.Visual v = (System.Windows.Media.Visual)System.Windows.Media.VisualTreeHelper.GetChild(parent, i);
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

        /// <summary>
        /// Deletes the dynamic column block and keeps the last column.
        /// </summary>
        private void RemoveColumns()
        {
            // i is decremented and incremented in the same step, so it stays at
            // StartColumnProperty while each RemoveAt shifts later columns left. Example:
            // StartColumnProperty 3 with 6 columns removes two columns and leaves 4, the last one
            // included.
            for (int i = StartColumnProperty; i < _view.dataGrid_ReadOnlyMode.Columns.Count - 1; i--, i++)
            {
                _view.dataGrid_ReadOnlyMode.Columns.RemoveAt(i);
            }
        }

        /// <summary>
        /// Removes '^' and '#' from every edit grid header. Already stripped headers pass through
        /// unchanged, so repeated Init calls leave them as they are.
        /// </summary>
        private void FormatColumnDataGridEditMode()
        {
            foreach (DataGridColumn column in _view.dataGrid_EditMode.Columns)
            {
                column.Header = FormatColumnHeader(column.Header.ToString());
            }
        }

        /// <summary>
        /// Copies value while skipping every '^' and '#' character; an empty string gives an empty
        /// string.
        /// </summary>
        private string FormatColumnHeader(string value)
        {
            string temp = "";

            for (int i = 0; i < value.Length; i++)
            {
                char c = value[i];
                if (c != '^' && c != '#')
                {
                    temp = temp + c;
                }
            }

            return temp;
        }

        /// <summary>
        /// True only when all five key fields of StageDependentDataEdit are set.
        /// StageDependentDataEdit itself must not be null.
        /// </summary>
        public bool NewRowComplete()
        {
            if ((StageDependentDataEdit.DS != null) && (StageDependentDataEdit.Stage != null) && (StageDependentDataEdit.SoilLayerTO != null) && (StageDependentDataEdit.WallOrientation != null) && (StageDependentDataEdit.SideWall != null))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Collects the NotFilteredList rows with all five key fields set, so rows hidden by
        /// filters are still committed and incomplete ones are left out. It returns a new list and
        /// leaves NotFilteredList as it is.
        /// </summary>
        public TBRowsSoilLayer RemoveNotCompleteRow()
        {
            TBRowsSoilLayer temp = new TBRowsSoilLayer();

            foreach (TBRowSoilLayer item in NotFilteredList)
            {
                if ((item.DS != null) && (item.Stage != null) && (item.SoilLayerTO != null) && (item.SideWall != null) && (item.WallOrientation != null))
                {
                    temp.Add(item);
                }
            }
            return temp;
        }

    }



}
