/*
 * Drives a dialog for editing one design section's properties. Init builds an editable
 * DesignSectionTO and a fresh stratigraphy list, then starts loading the project structure's
 * substructures into that object. OK and Apply first validate the edited object in
 * CheckIfCanCommit. They then queue a modify action and check that the bolts JSON for the selected
 * substructure is on disk; OK also closes the view. Substructure loads and incoming MODIFY
 * messages replace DesignSectionTO with a new object rather than editing it in place. Switching
 * TokboSubstructureEnabled on or off starts a bolt download or deletes telemetry files.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using log4net.Core;
using ParatiePlus.UI.TokboAPIkeyVMhelpers;
using ParatiePlus.Command;
using ParatiePlus.Event;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using IOPath = System.IO.Path;

namespace ParatiePlus.UI.ViewModel
{
    public class DesignSectionPropertyViewModel : MvvmlightCompatViewModel
    {
        #region 1- Properties

        /// <summary>
        /// Fixed path of the API key file, read by APIKeyProvider.Get when the substructure toggle
        /// turns on and when bolts are checked after a commit.
        /// </summary>
        private const string ApiKeyFilePath = @"C:\ProgramData\ParatiePlus\Tokbo\apikey.txt";
        /// <summary>
        /// Structure id of the last successful substructure load. It is set only after a fetch
        /// succeeds, so a failed fetch lets the next Init try again. It is never cleared, so once
        /// "S1" has loaded, later Init calls for "S1" skip the fetch.
        /// </summary>
        private string _lastLoadedStructureId;
        private bool _isLoadingTokboSubstructures;

        /// <summary>
        /// Gets whether Tokbo substructures are currently being loaded
        /// (used by the view to show a waiting indicator on the dropdown).
        /// </summary>
        public bool IsLoadingTokboSubstructures
        {
            get { return _isLoadingTokboSubstructures; }
            set
            {
                _isLoadingTokboSubstructures = value;
                OnPropertyChanged(nameof(IsLoadingTokboSubstructures));
            }
        }

        /// <summary>
        /// Trigers to fetch the tokbo substructure api and assigns the response value to substructure list already in place in the 'designSectionTO'
        /// </summary>
        /// <returns></returns>
        private async System.Threading.Tasks.Task LoadTokboSubstructuresIntoDesignSectionTOAsync()
        {
            // The structure id comes from the project info. With no id, or no DesignSectionTO, the
            // toggle is switched off and the list and selection are emptied on a clone, without
            // calling the service.
            var projectInfo = ServiceLocator.MainModelService.GetProjectInfo();
            string structureId = projectInfo?.Structure;
            if (string.IsNullOrWhiteSpace(structureId) || DesignSectionTO == null)
            {
                TokboSubstructureEnabled = false;
                // Working on a clone and assigning it back makes the setter run for the view; if
                // DesignSectionTO is null, nothing is assigned.
                var tmp = DesignSectionTO?.Clone();
                if (tmp != null)
                {
                    tmp.SubstructuresList = new List<SubstructureTO>();
                    tmp.SelectedSubstructureId = string.Empty;
                    DesignSectionTO = tmp;
                }
                return;
            }

            // If project structure didn't change, don't re-fetch
            if (_lastLoadedStructureId == structureId)
            {
                // Same structure as the last successful load: the current list, selection and
                // toggle are left exactly as they are.
                return;
            }

            // The outer finally always clears the loading flag, whether the fetch succeeds or
            // fails. The inner catch reports the failure.
            try
            {
                try
                {
                    IsLoadingTokboSubstructures = true;
                    // Disabling before the await keeps the dropdown inactive during the call. This
                    // goes through the TokboSubstructureEnabled setter, which deletes telemetry
                    // files if the toggle was on.
                    TokboSubstructureEnabled = false;

                    var response = await TokboAgentSubstructures.GetSubstructuresAsync(structureId);
                    // Null ids and names become empty strings, and such entries are then dropped.
                    // For example, {Id "7", Name null} does not appear in the list.
                    List<SubstructureTO> list = response
                        .Select(s => new SubstructureTO
                        {
                            Id = s.Id ?? string.Empty,
                            Name = s.Name ?? string.Empty
                        })
                        .Where(x => !string.IsNullOrWhiteSpace(x.Id) && !string.IsNullOrWhiteSpace(x.Name))
                        .ToList();

                    // Preserve selection if still valid; otherwise clear.
                    string prevSelectedId = DesignSectionTO.SelectedSubstructureId;

                    // Re-publish so the view updates ItemsSource via binding
                    // (simpler: assign a new DesignSectionTO instance with the new list)
                    var clone = DesignSectionTO.Clone();
                    clone.SubstructuresList = list;
                    // A previous selection that is still in the new list is kept; for example, "7"
                    // stays selected if an entry with Id "7" came back. Otherwise the clone's
                    // selection is cleared unless it matches an entry. A blank selection always
                    // ends up empty, because no entry with a blank id survives the filter.
                    if (!string.IsNullOrWhiteSpace(prevSelectedId) && list.Any(x => x.Id == prevSelectedId))
                    {
                        clone.SelectedSubstructureId = prevSelectedId;
                    }
                    else if (!list.Any(x => x.Id == clone.SelectedSubstructureId))
                    {
                        clone.SelectedSubstructureId = string.Empty;
                    }

                    // Assigned only after list and selection agree, so the view receives a single
                    // consistent replacement.
                    DesignSectionTO = clone;
                    _lastLoadedStructureId = structureId;

                    // Turning the toggle on goes through its setter. With a non-blank selected id,
                    // this starts a bolt download.
                    TokboSubstructureEnabled = true;
                }
                catch (Exception ex)
                {
                    // Errors from the service call or the mapping are logged, disable the toggle
                    // and are shown in a message box. They are not rethrown, and Init does not
                    // await this task.
                    logger.Error("Failed to load Tokbo substructures", ex);
                    TokboSubstructureEnabled = false;
                    System.Windows.MessageBox.Show(
                        "Failed to load Tokbo substructures.\n" + ex.Message,
                        "Tokbo",
                        System.Windows.MessageBoxButton.OK,
                        System.Windows.MessageBoxImage.Error);
                }
            }
            finally
            {
                IsLoadingTokboSubstructures = false;
            }
        }
        

        /// <summary>
        /// One logger shared by all instances of this view model.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(DesignSectionPropertyViewModel));
        #endregion

        #region 2- Constructors
        public DesignSectionPropertyViewModel()
        {
            // Message registration happens on construction. WeakReferenceMessenger holds this
            // recipient only weakly, so registration alone does not keep the instance alive.
            Console.WriteLine("******************* CONSTR DesignSectionPropertyViewModel()");
            EventsRegistration();
        }

        ~DesignSectionPropertyViewModel()
        {
            Console.WriteLine("******************* DESTR DesignSectionPropertyViewModel()");
        }
        #endregion

        #region 3- Initialization

        /// <summary>
        /// This method will initialize the selected designsection to edit properties
        /// </summary>
        /// <param name="designSection">The selected designsection.</param>
        public void Init(DesignSection designSection)
        {
            // A null argument means the parent section of the application's current stage is used.
            // With no current stage or parent, nothing is initialized and DesignSectionTO keeps
            // its previous value. Each branch starts the substructure load without awaiting it, so
            // Init returns while IsLoadingTokboSubstructures reports progress.
            if (designSection == null)
            {
                DesignSection curDs = ServiceLocator.ApplicationService.CurrentStage?.Parent;
                if (curDs != null)
                {
                    logger.Debug("initializing for properties: " + curDs);
                    // The transfer object holds the edits; the model section changes only when
                    // ApplyModification queues an action.
                    DesignSectionTO = DesignSectionTO.CreateTO(curDs);

                    List<Stratigraphy> sList = ServiceLocator.MainModelService.GetStratigraphies();
                    // A new collection is assigned through the setter, rather than clearing the
                    // old one, so the view rebinds to it.
                    StratigraphyTOsList = new ObservableCollection<StratigraphyTO>();
                    foreach (Stratigraphy stratigraphy in sList)
                    {
                        StratigraphyTO stratigraphyTO = StratigraphyTO.CreateTO(stratigraphy);
                        StratigraphyTOsList.Add(stratigraphyTO);
                    }

                    // Load Tokbo substructures (from API) into TO so UI can show only Tokbo names
                    LoadTokboSubstructuresIntoDesignSectionTOAsync();
                }
            }
            else
            {
                logger.Debug("initializing for properties: " + designSection);
                // Same setup as the null branch, but for the section passed in.
                DesignSectionTO = DesignSectionTO.CreateTO(designSection);

                List<Stratigraphy> sList = ServiceLocator.MainModelService.GetStratigraphies();
                StratigraphyTOsList = new ObservableCollection<StratigraphyTO>();
                foreach (Stratigraphy stratigraphy in sList)
                {
                    StratigraphyTO stratigraphyTO = StratigraphyTO.CreateTO(stratigraphy);
                    StratigraphyTOsList.Add(stratigraphyTO);
                }

                // Load Tokbo substructures (from API) into TO so UI can show only Tokbo names
                LoadTokboSubstructuresIntoDesignSectionTOAsync();
            }
        }
        #endregion

        #region 4- Properties
        public const string JustVspPosPropertyName = "JustVSP";
        public bool JustVSP
        {
            get
            {
                // Read from the application service on every get; no change notification is raised
                // for it.
                return ServiceLocator.ApplicationService.JustVSP;
            }
        }

        public const string AxisymmPosPropertyName = "AxisymmPos";
        private PhysicalLength _axisymmPos;
        public PhysicalLength AxisymmPos
        {
            get
            {
                return new PhysicalLength(0);
            }
            set
            {
                _axisymmPos = new PhysicalLength(0);
            }
        }

        private DesignSectionPropertyView _view;
        public DesignSectionPropertyView View
        {
            // Write-only. OK and Cancel both call Close on this reference, so it must be assigned
            // before those commands run.
            set { _view = value; }
        }
        
        public const string DesignSectionTOPropertyName = "DesignSectionTO";
        private DesignSectionTO _designSectionTO;
        public DesignSectionTO DesignSectionTO
        {
            get
            {
                return _designSectionTO;
            }

            set
            {

                // Code elsewhere replaces this object, for example with clones, instead of
                // changing its members, so this setter runs and the view picks up the new data.
                Set(DesignSectionTOPropertyName, ref _designSectionTO, value);
            }
        }

        public const string ExistSlaveElementsPropertyName = "ExistSlaveElements";
        private bool _existSlaveElements;
        public bool ExistSlaveElements
        {
            get
            {
                // Recomputed on every read from the current stage's parent section, not from the
                // section given to Init.
                DesignSection curDs = ServiceLocator.ApplicationService.CurrentStage?.Parent;

                _existSlaveElements = ServiceLocator.MainModelService.ExistSlaveElements(curDs);

                return _existSlaveElements;
            }
            set
            {
                DesignSection curDs = ServiceLocator.ApplicationService.CurrentStage?.Parent;
                _existSlaveElements = ServiceLocator.MainModelService.ExistSlaveElements(curDs);
            }
        }

        private ObservableCollection<StratigraphyTO> _stratigraphyTOsList = new ObservableCollection<StratigraphyTO>();
        public const string StratigraphyTOsListPropertyName = "StratigraphyTOsList";
        public ObservableCollection<StratigraphyTO> StratigraphyTOsList
        {
            get
            {
                return _stratigraphyTOsList;
            }

            set
            {
                Set(StratigraphyTOsListPropertyName, ref _stratigraphyTOsList, value);
            }
        }

        public const string TokboSubstructureEnabledPropertyName = "TokboSubstructureEnabled";
        private bool _tokboSubstructureEnabled;
        public bool TokboSubstructureEnabled
        {
            get
            {
                return _tokboSubstructureEnabled;
            }
            set
            {
                // An unchanged value returns before the side effects below. Downloads and
                // deletions therefore happen only on real transitions: setting true while already
                // true does not download again.
                if (_tokboSubstructureEnabled == value)
                {
                    Set(TokboSubstructureEnabledPropertyName, ref _tokboSubstructureEnabled, value);
                    return;
                }

                Set(TokboSubstructureEnabledPropertyName, ref _tokboSubstructureEnabled, value);

                // When user enables Tokbo, auto-download bolts for the selected substructure and feed VirtualBolt into VF
                if (!value)
                {
                    // Switching off deletes all telemetry files.
                    TokboAgentFiles.DeleteAllTelemetryFiles();
                }

                // Switching on with a selected substructure triggers the download, using a key
                // read from the key file at that moment.
                if (value && DesignSectionTO != null && !string.IsNullOrWhiteSpace(DesignSectionTO.SelectedSubstructureId))
                {
                    TokboAgentRunner.DownloadVirtualBolts(APIKeyProvider.Get(ApiKeyFilePath), DesignSectionTO.SelectedSubstructureId);
                }

            }
        }
        #endregion

        #region 5- Events
        private void EventsRegistration()
        {
            // Both message types are routed to handlers of this instance, which receive the
            // recipient object as their first argument.
            WeakReferenceMessenger.Default.Register<Event<DesignSectionTO>>(this, new MessageHandler<object, Event<DesignSectionTO>>(DesignSectionTOEventHandler));
            WeakReferenceMessenger.Default.Register<Event<Stage>>(this, new MessageHandler<object, Event<Stage>>(StageEventHandler));
        }

        /// <summary>
        /// After this runs, MODIFY messages no longer replace DesignSectionTO and stage messages
        /// are no longer logged.
        /// </summary>
        public void EventsUnregistration()
        {
            WeakReferenceMessenger.Default.Unregister<Event<DesignSectionTO>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<Stage>>(this);
        }

        /// <summary>
        /// Handler of the Stage edited events
        /// </summary>
        /// <param name="recipient"></param>
        /// <param name="e"></param>
        private void StageEventHandler(object recipient, Event<Stage> e)
        {
            // Only logs the stage change; no state of this view model changes.
            if (e.Type == EventType.SET_CURRENT)
            {
                logger.Debug("EVENT RCV - Stage - SET_CURRENT ...............DesignSectionPropertyViewModel " + this.GetHashCode());
            }
        }

        /// <summary>
        /// Handler of the DesignSectionTO edited events
        /// </summary>
        /// <param name="recipient"></param>
        /// <param name="e"></param>
        private void DesignSectionTOEventHandler(object recipient, Event<DesignSectionTO> e)
        {
            if (e.Type == EventType.MODIFY)
            {
                logger.Debug("EVENT RCV - DesignSectionTO - MODIFY");
                // The current object, and any unsaved edits on it, is replaced by Target.Clone();
                // other event types are only logged.
                DesignSectionTO = e.Target.Clone();
            }
            else logger.Debug("EVENT RCV - DesignSectionTO - Unknown case");
        }
        #endregion

        #region 6- Commands and handlers

        private RelayCommand _okCommand;
        public RelayCommand OkCommand
        {
            get
            {
                // The command is created on first access and cached for later reads.
                if (_okCommand == null)
                    return _okCommand = new RelayCommand(ExecuteOkCommand);
                else
                    return _okCommand;
            }
        }
        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");


            // The order is validate, queue the action, check the bolts, then close. A failed check
            // leaves the dialog open with the edits intact.
            if (CheckIfCanCommit())
            {
                ApplyModification();
                // The bolt check catches its own exceptions, so the dialog still closes after a
                // warning.
                EnsureTokboBoltsDownloadedForSelectedSubstructure();
                _view.Close();
            }
        }

        private RelayCommand _applyCommand;
        public RelayCommand ApplyCommand
        {
            get
            {
                if (_applyCommand == null)
                    return _applyCommand = new RelayCommand(ExecuteApplyCommand);
                else
                    return _applyCommand;
            }
        }
        private void ExecuteApplyCommand()
        {
            logger.Debug("ExecuteApplyCommand");

            // Same steps as OK, but the dialog stays open for further edits.
            if (CheckIfCanCommit())
            {
                ApplyModification();
                EnsureTokboBoltsDownloadedForSelectedSubstructure();
            }
        }

        private RelayCommand _cancelCommand;
        public RelayCommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                    return _cancelCommand = new RelayCommand(ExecuteCancelCommand);
                else
                    return _cancelCommand;
            }
        }
        private void ExecuteCancelCommand()
        {
            logger.Debug("ExecuteCancelCommand");
            _view.Close();
            _view = null;
        }
        #endregion

        #region 7- Actions
        /// <summary>
        /// Create and triggers a request of action to modify the designSection
        /// </summary>
        private void ApplyModification()
        {
            // The commit is queued through CommandManager with the current transfer object; the
            // model is not changed directly here.
            CommandManager.RegisterActionRequest(new ModifyDesignSectionTOAction(DesignSectionTO));
        }

        /// <summary>
        /// Ensures Tokbo bolts json exists for the selected substructure by triggering download.
        /// Uses API key from the API key file; shows a simple message if missing.
        /// </summary>
        private void EnsureTokboBoltsDownloadedForSelectedSubstructure()
        {
            // It returns early when the toggle is off, no substructure is selected, or the file
            // already exists. So a download is triggered only while that file is absent. Every
            // exception is caught and shown, so the calling command carries on.
            try
            {
                if (!TokboSubstructureEnabled)
                {
                    return;
                }

                string substructureId = DesignSectionTO?.SelectedSubstructureId;
                if (string.IsNullOrWhiteSpace(substructureId))
                {
                    return;
                }

                // Expected folder is Downloads\PPlus_tokbo_agent under the user profile;
                // substructure "42" maps to bolts_42.json there.
                string downloadsPath = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.UserProfile),
                    "Downloads",
                    "PPlus_tokbo_agent");

                string boltsPath = Path.Combine(downloadsPath, $"bolts_{substructureId}.json");
                if (File.Exists(boltsPath))
                {
                    return;
                }

                // A blank key produces a warning and stops before any download is attempted.
                string apiKey = APIKeyProvider.Get(ApiKeyFilePath);
                if (string.IsNullOrWhiteSpace(apiKey))
                {
                    MessageBox.Show(
                        "Tokbo API key is missing.\n\n" +
                        "Please configure the Tokbo API key first.",
                        "Tokbo",
                        MessageBoxButton.OK,
                        MessageBoxImage.Warning);
                    return;
                }

                // Existence is checked again right after the trigger; a missing file gives a
                // warning, not an exception.
                TokboAgentRunner.DownloadVirtualBolts(apiKey, substructureId);

                // Feedback: quick file existence check after trigger
                if (!File.Exists(boltsPath))
                {
                    MessageBox.Show(
                        "Tokbo bolts download was triggered, but the expected bolts file was not found:\n\n" + boltsPath,
                        "Tokbo",
                        MessageBoxButton.OK,
                        MessageBoxImage.Warning);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    "Failed to download Tokbo bolts.\n\n" + ex.Message,
                    "Tokbo",
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// This method will verify some constraint satisfaction before allowing to commit a creation, modification
        /// </summary>
        /// <returns>A statement to say if the commit is possible</returns>
        private bool CheckIfCanCommit()
        {
            // Checks run in order and stop at the first failure with a message: extents in order,
            // surcharges inside the X range, then the axisymmetric restrictions. Equal bounds
            // pass: XMin 5 with XMax 5 is accepted, while XMin 10 with XMax 5 fails.
            if (DesignSectionTO.XMax.Value.Value < DesignSectionTO.XMin.Value.Value ||
                 DesignSectionTO.ZMax.Value.Value < DesignSectionTO.ZMin.Value.Value)
            {
                string caption = DesignSectionPropertyRes.WrongDimensions_Caption;
                MessageBox.Show(DesignSectionPropertyRes.WrongDimensions_Message, caption);
                return false;
            }
            var surchargeList = ServiceLocator.SurfaceSurchargeService.GetAllSurfaceSurchargesInProject();
            foreach (SurfaceSurcharge suf in surchargeList)
            {
                // Every surcharge in the project must lie within the edited X range. With XMin 0
                // and XMax 10, a surcharge ending at 12 blocks the commit.
                if (suf.StartX < this.DesignSectionTO.XMin || suf.EndX > this.DesignSectionTO.XMax)
                {
                    MessageBox.Show(SurfaceSurchargePropertyRes.LoadsOutsideDesignSectionLimits, SurchargesPropertyRes.Warning);
                    return false;
                }
            }
            // For axisymmetric sections, the whole project is scanned, not just this section. A
            // text listing each offending item is built, and any text blocks the commit.
            if (this.DesignSectionTO.Axisymm == true)
            {
                string elementsWrong = "";
                // Every non-zero count adds a line. For example, two slabs add "2 SLABS ELEMENTS",
                // regardless of their position.
                int cwalls = ServiceLocator.CombinedWallElementService.GetAllCombinedWallElementsInProject().Count;
                if (cwalls > 0) elementsWrong += cwalls.ToString() + " CWALL ELEMENTS \n";
                int slab = ServiceLocator.SlabService.GetAllSlabsInProject().Count;
                if (slab > 0) elementsWrong += slab.ToString() + " SLABS ELEMENTS \n";
                int truss = ServiceLocator.StrutService.GetAllStrutsInProject().Count;
                if (truss > 0) elementsWrong += truss.ToString() + " TRUSS ELEMENTS \n";
                string xless = ">      X < 0 \n";

                foreach (DesignSection ds in ServiceLocator.MainModelService.GetProject().DesignSectionList)
                {
                    foreach (BaseStructuralElement el in ds.StructuralElementList)
                    {
                        // Elements of the three types counted above are skipped here; any other
                        // element with X at or below zero is listed. Its label comes from the last
                        // type test it matches, and "Element" is used when none match.
                        if (!(el is CombinedWallElement) && !(el is Slab) && !(el is Strut) && (double)el.X <= 0)
                        {
                            string sType = "Element";
                            if (el is WallElement) sType = "WALL";
                            if (el is Spring) sType = "Spring";
                            if (el is TieBack) sType = "Tieback";
                            if (el is Raker) sType = "Raker";
                            if (el is FixedSupport) sType = "Fixed Support";
                            // It produces a line such as "WALL <W1>      X < 0".
                            elementsWrong += sType + " <" + el.Name + xless;
                        }
                    }
                    // Enabled left and right walls face the same X rule; a null or disabled wall
                    // is ignored.
                    if (ds.WallLeft != null && ds.WallLeft.IsEnabled)
                    {
                        if (ds.WallLeft.X.Value.Value <= 0)
                            elementsWrong += "LEFT WALL  <" + ds.WallLeft.Name + xless;
                    }
                    if (ds.WallRight != null && ds.WallRight.IsEnabled)
                    {
                        if (ds.WallRight.X.Value.Value <= 0)
                            elementsWrong += "RIGHT WALL  <" + ds.WallRight.Name + xless;
                    }
                    // Seismic loads in any design section also block an axisymmetric commit.
                    if (ds.SeismicOptions.IncludeSeismicLoads)
                    {
                        elementsWrong += "SEISMIC LOADS in DesignSection <" + ds.Name + ">\n";
                    }
                }
                if (elementsWrong != "")
                {
                    string caption = DesignSectionPropertyRes.NoAxialWhenCombined_Caption;
                    // The collected lines are shown between the two resource messages, and the
                    // commit is refused.
                    MessageBox.Show(DesignSectionPropertyRes.NoAxialElements + "\n" + elementsWrong + "\n" + DesignSectionPropertyRes.NoAxialWhenCombined_Message, caption);
                    return false;
                }
            }
            return true;
        }
        #endregion
    }
}
