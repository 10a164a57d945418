/*
 * Acts as the main window's view model. The constructor registers messenger handlers for project,
 * project info, design section, stage, shear reinforcement, user request, analysis, verification,
 * seepage and slope stability events. Assigning View caches the window's dock site, start page and
 * ribbon menu, subscribes to their events and saves the initial dock layout for ResetView. The
 * handlers switch between the start page and the working layout, keep at most one document tab per
 * design section (found by Id), rebuild the window title, and disable the main panels while a run
 * shows a waiting dialog on its own STA thread. Most handlers dereference _view, so they assume
 * View has already been assigned.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using ActiproSoftware.Windows.Controls.Docking;
using ActiproSoftware.Windows.Controls.Docking.Serialization;

using CommunityToolkit.Mvvm.Messaging;

using ParatiePlus;
using ParatiePlus.Command;
using ParatiePlus.Drawing.View;
using ParatiePlus.Drawing.ViewModel;
using ParatiePlus.Event;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.Component.View;
using ParatiePlus.UI.View;
using ParatiePlus.Util;

using ParatiePlusLocalization;

using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.UI.ViewModel
{
    /// <summary>
    /// Set and RaisePropertyChanged come from the MvvmlightCompatViewModel base class and raise the
    /// change notifications that WPF bindings on this view model listen for.
    /// </summary>
    public class MainViewModel : MvvmlightCompatViewModel
    {
        
        /// <summary>
        /// One logger is shared by every instance. Event receipt is logged at Debug level, and
        /// layout or analysis failures at Error level.
        /// </summary>
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(MainViewModel));

        /// <summary>
        /// These thread references are static, so every instance shares them. Handlers check
        /// IsAlive before marshalling a Close call onto the dialog that the thread owns.
        /// </summary>
        private static Thread newWindowThread;
        private static Thread newWindowThreadSlopeStability;
        /// <summary>
        /// Created on the waiting-dialog thread, so it may only be touched through its own
        /// Dispatcher. The START handling waits until that thread has created it.
        /// </summary>
        private static ModalMessageView modalMessageView;
        /// <summary>
        /// Follows the same rule as modalMessageView: it is created on
        /// newWindowThreadSlopeStability and may only be touched through its own Dispatcher.
        /// </summary>
        private static SlopeStabilityProgressBarView slopeStabilityProgressBarView;
        /// <summary>
        /// Each creator resets its event before starting the dialog thread and waits on it
        /// afterwards. The dialog thread sets it in a finally block, so the wait returns even if
        /// building the window throws.
        /// </summary>
        private static readonly ManualResetEventSlim modalMessageViewCreated = new ManualResetEventSlim(false);
        private static readonly ManualResetEventSlim slopeStabilityProgressBarViewCreated = new ManualResetEventSlim(false);

        
        /// <summary>
        /// These four fields are filled only by the View setter and stay null until a window is
        /// assigned.
        /// </summary>
        private DockSite _dockSite;
        private StartUpView _startUpview;
        private MenuView _menuView;
        private string _viewTitle;

        /// <summary>
        /// The localized ViewTitle property name.
        /// </summary>
        private const string ViewTitlePropertyName = "ViewTitle";

        
        /// <summary>
        /// Set only while a Project ADD clears the existing tabs. WindowsClosingHandler then lets
        /// the last design section tab close instead of cancelling.
        /// </summary>
        private bool _addingNewProject;
        /// <summary>
        /// Cached from the window's AnalysisTool when View is assigned.
        /// </summary>
        private ToolWindow _analysisToolWindow;

        /// <summary>
        /// Handlers are registered before the title is computed. The title depends only on the
        /// process name and the version number: for a process whose name contains "_demo", it is
        /// the fixed demo prefix, a space and the major.minor version.
        /// </summary>
        public MainViewModel()
        {
            EventsRegistration();

            // String.Contains is ordinal and case-sensitive, so "_DEMO" in the process name falls
            // to the else branch.
            if (Process.GetCurrentProcess().ProcessName.Contains("_demo"))
            {
                ViewTitle = "ParatiePlus_demo " + ServiceLocator.ApplicationService.MajorMinorVersionNumber;
            }
            else
            {
                ViewTitle = ServiceLocator.ApplicationService.AppName + " " + ServiceLocator.ApplicationService.MajorMinorVersionNumber;
            }
        }

        /// <summary>
        /// The Visibility property of MenuView component
        /// </summary>
        public Visibility VisibilityMenuView
        {
            // The three Visibility properties read and write the cached controls directly and
            // raise no change notification. They are usable only after View has been assigned.
            get { return _menuView.Visibility; }
            set { _menuView.Visibility = value; }
        }

        /// <summary>
        /// The Visibility property of StartUpview component
        /// </summary>
        public Visibility VisibilityStartUp
        {
            get { return _startUpview.Visibility; }
            set { _startUpview.Visibility = value; }
        }

        /// <summary>
        /// The Visibility property of DockSite component
        /// </summary>
        public Visibility VisibilityDockSite
        {
            get { return _dockSite.Visibility; }
            set { _dockSite.Visibility = value; }
        }

        /// <summary>
        /// The view title.
        /// </summary>
        public string ViewTitle
        {
            get
            {
                return _viewTitle;
            }

            set
            {
                // Set only assigns and notifies when the value differs. The constant passed in
                // must equal the property name, or bindings to ViewTitle won't refresh.
                Set(ViewTitlePropertyName, ref _viewTitle, value);
            }
        }

        private MainWindow _view;

        public MainWindow View
        {
            get
            {
                return _view;
            }

            // The setter caches the child controls first, because InitStartUp uses _menuView,
            // _dockSite and _startUpview. It then hooks the handlers, so the window always opens
            // on the start page. Each assignment adds another subscription to the dock site and
            // key events.
            set
            {
                _view = value;

                _dockSite = _view.dockSite1;
                _startUpview = _view.startUp1;
                _menuView = _view.menuView;
                _analysisToolWindow = _view.AnalysisTool;
                InitStartUp();

                _dockSite.WindowsClosing += WindowsClosingHandler;
                _dockSite.WindowsClosed += WindowsClosedHandler;
                _dockSite.WindowsOpening += WindowsOpeningHandler;
                _dockSite.WindowActivated += DockSiteWindowActivatedHandler;

                _view.PreviewKeyDown += KeyDownHandler;
                _view.VersionNumberLabel.Content = ServiceLocator.ApplicationService.VersionNumber;

                // This reads the setting only once, here. Later changes are applied by the
                // ALWAYS_FIT_TO_VIEW branch of UserRequestTOEventHandler, which adds or removes
                // this same handler.
                if (ServiceLocator.ApplicationService.AlwaysFitToView)
                {
                    _view.SizeChanged += SizeChangedHandler;
                }

                try
                {
                    // The layout is serialized as it stands right after the window is wired up.
                    // ResetView later reads it back through GetDumpLayout, so this snapshot is
                    // what "restore default layout" returns to.
                    string layout = new DockSiteLayoutSerializer().SaveToString(_dockSite);
                    ServiceLocator.ApplicationService.DumpLayout(layout);
                }
                catch
                {
                    // A failed dump is only logged; the window still opens. ResetView then loads
                    // whatever GetDumpLayout returns and logs its own failure if that can't be
                    // parsed.
                    logger.Error("Cannot dump layout to XML");
                }

            }
        }

        /// <summary>
        /// The localized resource.
        /// </summary>
        private const string LocalizedResourcePropertyName = "LocalizedResource";

        /// <summary>
        /// Replaced with a fresh instance when the language changes, so that bindings through
        /// LocalizedResource pick up strings in the new culture.
        /// </summary>
        private MenuRes _localizedResource = new MenuRes();

        public MenuRes LocalizedResource
        {
            get
            {
                return _localizedResource;
            }

            set
            {
                Set(LocalizedResourcePropertyName, ref _localizedResource, value);
            }
        }


        /// <summary>
        /// WeakReferenceMessenger holds this recipient weakly. Registering the same message type
        /// twice for one recipient throws InvalidOperationException, so this must run exactly once
        /// per instance, as the constructor does.
        /// </summary>
        private void EventsRegistration()
        {
            WeakReferenceMessenger.Default.Register<Event<Project>>(this, ProjectEventHandler);
            WeakReferenceMessenger.Default.Register<Event<ProjectInfo>>(this, ProjectInfoEventHandler);
            WeakReferenceMessenger.Default.Register<Event<DesignSection>>(this, DesignSectionEventHandler);
            WeakReferenceMessenger.Default.Register<Event<Stage>>(this, StageEventHandler);
            WeakReferenceMessenger.Default.Register<Event<ShearReinforcement>>(this, ShearReinforcementEventHandler);
            WeakReferenceMessenger.Default.Register<Event<UserRequestTO>>(this, UserRequestTOEventHandler);
            WeakReferenceMessenger.Default.Register<AnalysisEvent<AnalysisMessageTO>>(this, AnalysisEventHandler);
            WeakReferenceMessenger.Default.Register<VerificationEvent<VerificationMessageTO>>(this, VerificationEventHandler);
            WeakReferenceMessenger.Default.Register<AnalysisEvent<FiltrationMessageTO>>(this, SeepageEventHandler);
            WeakReferenceMessenger.Default.Register<SlopeStabilityAnalysisEvent<SlopeStabilityAnalysisMessageTO>>(this, SlopeStabilityAnalysisEventHandler);
        }

        /// <summary>
        /// Only MODIFY and DELETE change the UI. MODIFY retitles the design section's open tab, if
        /// it has one, and DELETE closes it. ADD and SET_CURRENT are only logged; opening a tab is
        /// driven by the Stage SET_CURRENT event instead.
        /// </summary>
        private void DesignSectionEventHandler(object recipient, Event<DesignSection> e)
        {
            DesignSection designSection = e.Target;
            switch (e.Type)
            {
                case EventType.ADD:
                    logger.Debug("EVENT RCV - DesignSectionEventHandler - ADD");
                    break;
                case EventType.SET_CURRENT:
                    logger.Debug("EVENT RCV - DesignSectionEventHandler - SET_CURRENT");
                    break;
                case EventType.MODIFY:
                    logger.Debug("EVENT RCV - DesignSectionEventHandler - MODIFY");
                    DocumentWindow tabForDesignSection = FindDocumentWindowForDesignSection(designSection);
                    if (tabForDesignSection != null)
                    {
                        tabForDesignSection.Title = designSection.Name;
                    }
                    break;
                case EventType.DELETE:
                    logger.Debug("EVENT RCV - DesignSectionEventHandler - DELETE");
                    RemoveDesignSection(designSection);
                    break;
                default:
                    logger.Debug("EVENT RCV - DesignSectionEventHandler - Unknown case");
                    break;
            }
        }

        /// <summary>
        /// A stage becoming current opens or activates the tab of its parent design section. Null
        /// stages and every other event type are ignored.
        /// </summary>
        private void StageEventHandler(object recipient, Event<Stage> e)
        {
            Stage stage = e.Target;
            if (e.Type == EventType.SET_CURRENT && stage != null)
            {
                logger.Debug("EVENT RCV - Stage - SET_CURRENT");
                SetCurrentDesignSection(stage.Parent);
            }
        }

        /// <summary>
        /// On ADD, the flag is raised before ClearTabs so WindowsClosingHandler doesn't cancel
        /// closing the last tab. InitView runs only while the start page is visible, because it
        /// also swaps the ribbon tabs. After the tabs are cleared, the title is rebuilt for the new
        /// project. MODIFY only rebuilds the title. DELETE returns to the start page.
        /// </summary>
        private void ProjectEventHandler(object recipient, Event<Project> e)
        {
            switch (e.Type)
            {
                case EventType.ADD:
                    logger.Debug("EVENT RCV - ProjectEventHandler - ADD");
                    _addingNewProject = true;
                    if (_view.startUp1.Visibility == Visibility.Visible)
                    {
                        InitView();
                    }
                    ClearTabs();
                    UpdateByProjectModify();
                    _addingNewProject = false;
                    break;
                case EventType.MODIFY:
                    logger.Debug("EVENT RCV - ProjectEventHandler - MODIFY");
                    UpdateByProjectModify();
                    break;
                case EventType.DELETE:
                    logger.Debug("EVENT RCV - ProjectEventHandler - DELETE");
                    InitStartUp();
                    // The start page shows the recent projects again, the one just closed among them.
                    var startUp = (StartUpViewModel)_startUpview.DataContext;
                    startUp.LastProjectList = startUp.PopulateLastProjectList();
                    break;
                case EventType.SET_CURRENT:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only MODIFY matters here: the project name appears in the window title, so the title is
        /// rebuilt.
        /// </summary>
        private void ProjectInfoEventHandler(object recipient, Event<ProjectInfo> e)
        {
            switch (e.Type)
            {
                case EventType.MODIFY:
                    logger.Debug("EVENT RCV - ProjectInfoEventHandler - MODIFY");
                    UpdateByProjectModify();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only the ADD case is logged; no UI changes here.
        /// </summary>
        private void ShearReinforcementEventHandler(object recipient, Event<ShearReinforcement> e)
        {
            switch (e.Type)
            {
                case EventType.ADD:
                    logger.Debug("EVENT RCV - ShearReinforcement - ADD");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The request type decides the action. ALWAYS_FIT_TO_VIEW re-reads the service setting,
        /// not the event payload, to add or remove the resize handler. LANGUAGE_CHANGE swaps in a
        /// new MenuRes, CLOSE_STARTUP_VIEW shows the working layout, and RESET_VIEW restores the
        /// saved dock layout. Each request has one type, so at most one branch runs.
        /// </summary>
        private void UserRequestTOEventHandler(object recipient, Event<UserRequestTO> e)
        {
            switch (e.Type)
            {
                case EventType.MODIFY:

                    if (e.Target.UserRequestType == UserRequestTypeEnum.ALWAYS_FIT_TO_VIEW)
                    {
                        logger.Debug("EVENT RCV - UserRequestTO (ALWAYS_FIT_TO_VIEW) - MODIFY");

                        // Adding while already subscribed would make FitToView run twice per
                        // resize, so this relies on the setting actually having toggled.
                        if (ServiceLocator.ApplicationService.AlwaysFitToView)
                        {
                            _view.SizeChanged += SizeChangedHandler;
                        }
                        else
                        {
                            _view.SizeChanged -= SizeChangedHandler;
                        }
                    }
                    else if (e.Target.UserRequestType == UserRequestTypeEnum.LANGUAGE_CHANGE)
                    {
                        LocalizedResource = new MenuRes();
                    }

                    // Close start Up Tab
                    if (e.Target.UserRequestType == UserRequestTypeEnum.CLOSE_STARTUP_VIEW)
                    {
                        logger.Debug("EVENT RCV - UserRequestTO (CLOSE_STARTUP_VIEW) - MODIFY");
                        InitView();
                    }

                    // Restore Default Window Layout
                    if (e.Target.UserRequestType == UserRequestTypeEnum.RESET_VIEW)
                    {
                        ResetView();

                    }

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The first switch manages panel state and the waiting dialog. START disables the menu,
        /// the two tool windows and the content view, then blocks until the dialog window exists.
        /// Every terminal type closes the dialog and re-enables the panels. The second switch shows
        /// the outcome box, and on FINISH it also brings the analysis, model explorer and design
        /// assumption tools forward.
        /// </summary>
        private void VerificationEventHandler(object recipient, VerificationEvent<VerificationMessageTO> e)
        {
            switch (e.Type)
            {
                case VerificationEventType.START:
                    _view.menuView.IsEnabled = false;
                    _view.ModelExplorerTool.IsEnabled = false;
                    _view.DesignAssumptionTool.IsEnabled = false;
                    _view.ContentView.IsEnabled = false;
                    NewWaitingWindow();
                    break;
                case VerificationEventType.ABORT:
                case VerificationEventType.FINISH:
                case VerificationEventType.FINISH_WITH_ERRORS:
                    if (newWindowThread != null && newWindowThread.IsAlive)
                    {
                        // The window belongs to the dialog thread, so Close is marshalled there.
                        // Invoke at Send priority runs it synchronously before the panels are
                        // re-enabled.
                        modalMessageView.Dispatcher.Invoke(DispatcherPriority.Send, new ThreadStart(modalMessageView.Close));
                    }
                    try
                    {
                        _view.menuView.IsEnabled = true;
                        _view.ModelExplorerTool.IsEnabled = true;
                        _view.DesignAssumptionTool.IsEnabled = true;
                        _view.ContentView.IsEnabled = true;
                    }
                    catch
                    {
                        // nothing to do. modalMessageWindowThread could have been killed
                    }
                    break;
                default:
                    break;
            }

            string caption = string.Empty, message = string.Empty;
            switch (e.Type)
            {
                case VerificationEventType.ABORT:
                    caption = AnalysisRes.AnalysisAbort_Caption;
                    message = AnalysisRes.AnalysisAbort_Message;
                    MessageBox.Show(AnalysisRes.AnalysisAbort_Message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
                    break;
                case VerificationEventType.FINISH:
                    caption = AnalysisRes.AnalysisFinished_Caption;
                    MessageBox.Show(AnalysisRes.AnalysisFinished_Message, caption, MessageBoxButton.OK, MessageBoxImage.Information);
                    _view.AnalysisTool.Activate();
                    _view.menuView.IsEnabled = true;
                    _view.ModelExplorerTool.Activate();
                    _view.DesignAssumptionTool.Activate();
                    _view.ContentView.IsEnabled = true;
                    break;
                case VerificationEventType.FINISH_WITH_ERRORS:
                    caption = AnalysisRes.AnalysisErrors_Caption;
                    MessageBox.Show(AnalysisRes.AnalysisErrors_Message, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Mirrors VerificationEventHandler for analysis runs, but the outcome boxes depend on
        /// DesignWillFollow. ABORT is logged only, with no message box. FINISH always re-activates
        /// the tool windows, even when its box is suppressed.
        /// </summary>
        private void AnalysisEventHandler(object recipient, AnalysisEvent<AnalysisMessageTO> e)
        {
            switch (e.Type)
            {
                case AnalysisEventType.START:
                    _view.menuView.IsEnabled = false;
                    _view.ModelExplorerTool.IsEnabled = false;
                    _view.DesignAssumptionTool.IsEnabled = false;
                    _view.ContentView.IsEnabled = false;
                    NewWaitingWindow();
                    break;
                case AnalysisEventType.ABORT:
                case AnalysisEventType.FINISH:
                case AnalysisEventType.FINISH_WITH_ERRORS:
                    // The dialog is closed only while its thread is still running; otherwise,
                    // re-enabling the panels below is all that happens.
                    if (newWindowThread != null && newWindowThread.IsAlive)
                    {
                        // The null-conditional skips Close if modalMessageView is null.
                        modalMessageView?.Dispatcher.Invoke(DispatcherPriority.Send, new ThreadStart(modalMessageView.Close));
                    }
                    _view.menuView.IsEnabled = true;
                    _view.ModelExplorerTool.IsEnabled = true;
                    _view.DesignAssumptionTool.IsEnabled = true;
                    _view.ContentView.IsEnabled = true;
                    break;
                default:
                    break;
            }

            // Example: DesignWillFollow = true gives showWarnings = false, so neither the FINISH
            // box nor the FINISH_WITH_ERRORS box appears, but the panels are still restored.
            bool showWarnings = !((AnalysisMessageTO)e.Target).DesignWillFollow;
            
            string caption = String.Empty, message = String.Empty, logMessage = String.Empty;
            switch (e.Type)
            {
                case AnalysisEventType.ABORT:
                    caption = AnalysisRes.AnalysisAbort_Caption;
                    message = AnalysisRes.AnalysisAbort_Message;
                    logMessage = caption + "  ||  " + message;
                    logger.Error(logMessage);
                    break;
                case AnalysisEventType.FINISH:

                    if (showWarnings)
                    {
                        caption = AnalysisRes.AnalysisFinished_Caption;
                        message = AnalysisRes.AnalysisFinished_Message;

                        logMessage = caption + "  ||  " + message;
                        MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Information);
                        logger.Error(logMessage);
                    }

                    _view.menuView.IsEnabled = true;
                    _view.ModelExplorerTool.Activate();
                    _view.DesignAssumptionTool.Activate();
                    _view.ContentView.IsEnabled = true;
                    _view.AnalysisTool.Activate();
                    break;
                case AnalysisEventType.FINISH_WITH_ERRORS:
                    if (showWarnings)
                    {
                        caption = AnalysisRes.AnalysisErrors_Caption;
                        message = AnalysisRes.AnalysisErrors_Message;
                        MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Shows only the outcome boxes for seepage runs. Unlike the other handlers, it neither
        /// disables panels nor opens a waiting dialog.
        /// </summary>
        private void SeepageEventHandler(object recipient, AnalysisEvent<FiltrationMessageTO> e)
        {
            string caption = string.Empty;
            string message = string.Empty;
            switch (e.Type)
            {
                case AnalysisEventType.ABORT:
                    caption = SeepageAnalysisRes.AnalysisAbort_Caption;
                    message = SeepageAnalysisRes.AnalysisAbort_Message;
                    MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
                    break;
                case AnalysisEventType.FINISH:
                    caption = SeepageAnalysisRes.AnalysisFinished_Caption;
                    message = SeepageAnalysisRes.AnalysisFinished_Message;
                    // A single run gets the standard modal box. Otherwise, the FINISH box goes
                    // through the interop MessageBoxEx overload, which takes an extra argument.
                    if (ServiceLocator.FiltrationService.IsSingleRun())
                    {
                        MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    else
                    {
                        ParatiePlus.UI.Interop.MessageBoxEx.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Information, 5000);
                    }

                    break;
                case AnalysisEventType.FINISH_WITH_ERRORS:
                    caption = SeepageAnalysisRes.AnalysisErrors_Caption;
                    message = SeepageAnalysisRes.AnalysisErrors_Message;
                    MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// START opens the progress window on its own thread after disabling the panels.
        /// PROGRESS_UPDATE pushes the percentage and factor of safety into it. USER_INTERRUPT only
        /// asks the service to stop. ABORT, FINISH and FINISH_WITH_ERRORS close the progress
        /// window, re-enable the panels and show a box. Only FINISH builds a results summary.
        /// </summary>
        private void SlopeStabilityAnalysisEventHandler(object recipient, SlopeStabilityAnalysisEvent<SlopeStabilityAnalysisMessageTO> e)
        {
            string caption = string.Empty;
            string message = string.Empty;
            bool showFinalBox = false;
            // slopeMessage is null when the target isn't a SlopeStabilityAnalysisMessageTO.
            // PROGRESS_UPDATE checks for that, but FINISH dereferences it, so a FINISH event must
            // carry one.
            var slopeMessage = e.Target as SlopeStabilityAnalysisMessageTO;

            switch (e.Type)
            {
                case SlopeStabilityAnalysisEventType.START:
                    _view.menuView.IsEnabled = false;
                    _view.ModelExplorerTool.IsEnabled = false;
                    _view.DesignAssumptionTool.IsEnabled = false;
                    _view.ContentView.IsEnabled = false;
                    NewWaitingWindowSlopeStability();
                    break;
                case SlopeStabilityAnalysisEventType.ABORT:
                    caption = SlopeStabilityAnalysisRes.AnalysisAbort_Caption;
                    message = SlopeStabilityAnalysisRes.AnalysisAbort_Message;
                    if (newWindowThreadSlopeStability != null && newWindowThreadSlopeStability.IsAlive)
                    {
                        slopeStabilityProgressBarView.Dispatcher.Invoke(DispatcherPriority.Send, new ThreadStart(slopeStabilityProgressBarView.Close));
                    }
                    _view.menuView.IsEnabled = true;
                    _view.ModelExplorerTool.IsEnabled = true;
                    _view.DesignAssumptionTool.IsEnabled = true;
                    _view.ContentView.IsEnabled = true;
                    MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
                    break;
                case SlopeStabilityAnalysisEventType.PROGRESS_UPDATE:
                    if (newWindowThreadSlopeStability != null && newWindowThreadSlopeStability.IsAlive && slopeMessage != null && slopeStabilityProgressBarView != null)
                    {
                        // Both controls belong to the progress window's thread, so the update is
                        // marshalled through its Dispatcher. Invoke waits until the values are
                        // applied.
                        slopeStabilityProgressBarView.Dispatcher.Invoke(DispatcherPriority.Send, new Action(() =>
                         {
                             slopeStabilityProgressBarView.SlopeStabilityAnalysisProgressBar.Value = slopeMessage.AnalysisProgressPercentage;
                             slopeStabilityProgressBarView.Fos.Text = NumericUtils.PrintFormat(slopeMessage.FoS);
                         }));
                    }
                    break;
                case SlopeStabilityAnalysisEventType.USER_INTERRUPT:
                    ServiceLocator.SlopeStabilityService.StopAnalysis();
                    break;
                case SlopeStabilityAnalysisEventType.FINISH:

                    caption = SlopeStabilityAnalysisRes.AnalysisFinished_Caption;
                    message = SlopeStabilityAnalysisRes.AnalysisFinished_Message;
                    // The stage and design assumption stored in the message take precedence; the
                    // application's current ones are used only when the message leaves them null.
                    // At least one of each must be non-null, because their names go into the
                    // message.
                    Stage stage = slopeMessage.AnalyzedStage ?? ServiceLocator.ApplicationService.CurrentStage;
                    DesignAssumption designAssumption = slopeMessage.AnalyzedDesignAssumption ?? ServiceLocator.ApplicationService.CurrentDesignAssumption;
                    message += $"\nDA:<{designAssumption.Name}>" +
                        $" Stage:<{stage.Name}>";

                    var slopeStabilityResultsList = new List<QuaveVia.SlopeStabilityResults>();
                    // The results replace the empty list created just above. The Count check that
                    // follows assumes GetResults never returns null.
                    slopeStabilityResultsList = ServiceLocator.SlopeStabilityService.GetResults(stage, designAssumption);

                    // Only VALID surfaces are counted as valid and feed the minimum. Example: four
                    // results, three VALID with FS 1.52, 1.3047 and 2.1, produce total 4, valid 3
                    // and a minimum of Math.Round(1.3047, 3) = 1.305.
                    if (slopeStabilityResultsList.Count > 0)
                    {
                        var total = slopeStabilityResultsList.Count;
                        int valid = 0;
                        // double.MaxValue stands in for "no valid surface yet". That is why the
                        // minimum is printed only when valid > 0.
                        double min = double.MaxValue;
                        foreach (var res in slopeStabilityResultsList)
                        {
                            if (res.Classification == ParatiePlusModel.Model.SlopeStabilityCriticalSurfaceClassification.VALID)
                            {
                                valid++;
                                min = Math.Min(min, (double)res.FS);
                            }
                        }

                        // The three labels are padded to the longest label's length so that the
                        // tab and colon after each line up. For example, if the longest label has
                        // 12 characters, the shorter ones get trailing spaces up to 12.
                        int length = Math.Max(SlopeStabilityAnalysisPropertyRes.ReviewTotalSurfaces.Length, SlopeStabilityAnalysisPropertyRes.ReviewValidSurfaces.Length);
                        length = Math.Max(length, SlopeStabilityAnalysisPropertyRes.ReviewMinFS.Length);
                        message += "\n" + SlopeStabilityAnalysisPropertyRes.ReviewTotalSurfaces.PadRight(length) + "\t: " + total;
                        message += "\n" + SlopeStabilityAnalysisPropertyRes.ReviewValidSurfaces.PadRight(length) + "\t: " + valid;
                        if (valid > 0)
                        {
                            message += "\n" + SlopeStabilityAnalysisPropertyRes.ReviewMinFS.PadRight(length) + "\t: " + Math.Round(min, 3);
                        }
                        else
                        {
                            message += "\n" + SlopeStabilityAnalysisPropertyRes.AnalysisFailedComputed;
                        }
                    }
                    else
                    {
                        // An empty result list and a list with no VALID surface both end the
                        // message with the same failure line.
                        message += "\n" + SlopeStabilityAnalysisPropertyRes.AnalysisFailedComputed;
                    }

                    // The progress window is closed before the summary box so it doesn't stay on
                    // screen behind it.
                    if (newWindowThreadSlopeStability != null && newWindowThreadSlopeStability.IsAlive)
                    {
                        slopeStabilityProgressBarView.Dispatcher.Invoke(DispatcherPriority.Send, new ThreadStart(slopeStabilityProgressBarView.Close));
                        
                    }
                    _view.menuView.IsEnabled = true;
                    _view.ModelExplorerTool.IsEnabled = true;
                    _view.DesignAssumptionTool.IsEnabled = true;
                    _view.ContentView.IsEnabled = true;
                    if (ServiceLocator.SlopeStabilityService.IsSingleRun())
                    {
                        MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    else
                    {
                        ParatiePlus.UI.Interop.MessageBoxEx.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Information, 5000);

                    }

                    break;
                case SlopeStabilityAnalysisEventType.FINISH_WITH_ERRORS:
                    caption = SlopeStabilityAnalysisRes.AnalysisErrors_Caption;
                    message = SlopeStabilityAnalysisRes.AnalysisErrors_Message;
                    if (newWindowThreadSlopeStability != null && newWindowThreadSlopeStability.IsAlive)
                    {
                        slopeStabilityProgressBarView.Dispatcher.Invoke(DispatcherPriority.Send, new ThreadStart(slopeStabilityProgressBarView.Close));
                    }
                    _view.menuView.IsEnabled = true;
                    _view.ModelExplorerTool.IsEnabled = true;
                    _view.DesignAssumptionTool.IsEnabled = true;
                    _view.ContentView.IsEnabled = true;
                    MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
                    break;
                default:
                    break;
            }

            if(showFinalBox)
            {
                if (newWindowThread != null && newWindowThread.IsAlive)
                {
                    slopeStabilityProgressBarView.Dispatcher.Invoke(DispatcherPriority.Send, new ThreadStart(modalMessageView.Close));
                }
                _view.menuView.IsEnabled = true;
                _view.ModelExplorerTool.IsEnabled = true;
                _view.DesignAssumptionTool.IsEnabled = true;
                _view.ContentView.IsEnabled = true;
            }
        }

        /// <summary>
        /// Hooked to PreviewKeyDown, which tunnels, so the window sees keys before the focused
        /// control does. Return, Escape and Delete are broadcast as Event&lt;KeyEventArgs&gt; ADD.
        /// Ctrl+Z undoes and Ctrl+Y redoes, but not while Shift is also held; because HasFlag is
        /// used, Ctrl+Alt+Z still undoes. F3 takes a screenshot. e.Handled is never set, so the key
        /// still reaches its normal targets.
        /// </summary>
        public void KeyDownHandler(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Escape)
            {
                logger.Debug("EVENT SND - KeyEventArgs (ESC or ENTER) Event - ADD");

                WeakReferenceMessenger.Default.Send(new Event<KeyEventArgs>(EventType.ADD, e));
            }
            else if (e.Key == Key.Z && Keyboard.Modifiers.HasFlag(ModifierKeys.Control) && !Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
            {
                ParatiePlus.Command.CommandManager.PerformUndo();
            }
            else if (e.Key == Key.Y && Keyboard.Modifiers.HasFlag(ModifierKeys.Control) && !Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
            {
                ParatiePlus.Command.CommandManager.PerformRedo();
            }
            else if (e.Key == Key.Delete)
            {
                logger.Debug("EVENT SND - KeyEventArgs (DELETE) Event - ADD");
                WeakReferenceMessenger.Default.Send(new Event<KeyEventArgs>(EventType.ADD, e));
            }
            else if(e.Key == Key.F3)
            {
                ServiceLocator.ApplicationService.TakeScreenshot();
            }
            else
            {
                // nothing to do
            }
        }

        /// <summary>
        /// Subscribed only while AlwaysFitToView is on, so every window resize refits the view.
        /// </summary>
        public void SizeChangedHandler(object sender, SizeChangedEventArgs args)
        {
            ServiceLocator.ApplicationService.FitToView();
        }

        /// <summary>
        /// Cancels the whole batch as soon as any closing window holds a DesignSectionView while
        /// the dock site has at most one document window. Example: with one design tab open,
        /// closing it is cancelled, so the workspace never goes empty. The check is skipped while
        /// _addingNewProject is set, so ClearTabs can remove every tab.
        /// </summary>
        private void WindowsClosingHandler(object sender, DockingWindowsEventArgs args)
        {
            // prevent to close all design sections (empty view)
            if (!_addingNewProject && args.Windows != null)
            {
                foreach (DockingWindow dockingWindow in args.Windows)
                {
                    if (dockingWindow.Content is DesignSectionView && _dockSite.DocumentWindows.Count <= 1)
                    {
                        args.Cancel = true;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Calls Destroy on each closed design section view, so a tab removed by ClearTabs,
        /// RemoveDesignSection or the user gets the same teardown.
        /// </summary>
        private void WindowsClosedHandler(object sender, DockingWindowsEventArgs args)
        {
            foreach (DockingWindow dockingWindow in args.Windows)
            {
                if (dockingWindow != null && dockingWindow.Content is DesignSectionView)
                {
                    (dockingWindow.Content as DesignSectionView).Destroy();
                }
            }
        }

        private void WindowsOpeningHandler(object sender, DockingWindowsEventArgs args)
        {
            foreach (DockingWindow dockingWindow in args.Windows)
            {
                if (dockingWindow != null && (dockingWindow.Content is DesignSectionView))
                {
                }
            }
        }

        /// <summary>
        /// Puts the window into its start-page state: every ribbon tab but Start is collapsed and
        /// Start is selected, and the save labels are hidden. The dock site is collapsed and the
        /// start page shown. It is used when View is assigned and when a project is deleted.
        /// </summary>
        private void InitStartUp()
        {
            _menuView.tabResults.Visibility = Visibility.Collapsed;
            _menuView.tabGeneral.Visibility = Visibility.Collapsed;
            _menuView.tabFiltrationAnalysis.Visibility = Visibility.Collapsed;
            _menuView.tabVSP.Visibility = Visibility.Collapsed;
            _menuView.tabAnalysis.Visibility = Visibility.Collapsed;
            _menuView.tabDesign.Visibility = Visibility.Collapsed;
            _menuView.tabCatalogue.Visibility = Visibility.Collapsed;
            _menuView.tabModel.Visibility = Visibility.Collapsed;
            _menuView.tabView.Visibility = Visibility.Collapsed;

            _menuView.tabStart.Visibility = Visibility.Visible;
            _menuView.ribbon.SelectedTab = _menuView.tabStart;

            _menuView.LabelSaveOnly.Visibility = Visibility.Collapsed;
            _menuView.LabelSave.Visibility = Visibility.Collapsed;
            _menuView.LabelSave_WithResults.Visibility = Visibility.Collapsed;
            _menuView.LabelSaveOnly.Visibility = Visibility.Collapsed;
            _menuView.LabelSaveOnly_WithResults.Visibility = Visibility.Collapsed;

            //Disable the second panel (empty view)
            _dockSite.Visibility = Visibility.Collapsed;
            _startUpview.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Does the reverse of InitStartUp: it hides the start page and clears any selection left
        /// in its recent-project list, then shows the dock site, ribbon tabs and save labels and
        /// collapses the Start tab. It ends by rebuilding the title for the loaded project.
        /// </summary>
        private void InitView()
        {
            _startUpview.Visibility = Visibility.Collapsed;
            _startUpview.LastProjectListBox.UnselectAll();

            // Enable second panel
            _dockSite.Visibility = Visibility.Visible;

            _menuView.tabResults.Visibility = Visibility.Visible;
            _menuView.tabGeneral.Visibility = Visibility.Visible;
            _menuView.tabVSP.Visibility = Visibility.Visible;

            _menuView.tabFiltrationAnalysis.Visibility = Visibility.Visible;
            _menuView.tabAnalysis.Visibility = Visibility.Visible;
            _menuView.tabDesign.Visibility = Visibility.Visible;
            _menuView.tabCatalogue.Visibility = Visibility.Visible;
            _menuView.tabModel.Visibility = Visibility.Visible;
            _menuView.tabView.Visibility = Visibility.Visible;

            _menuView.LabelSaveOnly.Visibility = Visibility.Visible;
            _menuView.LabelSave.Visibility = Visibility.Visible;
            _menuView.LabelSaveOnly.Visibility = Visibility.Visible;
            _menuView.LabelSave_WithResults.Visibility = Visibility.Visible;
            _menuView.LabelSaveOnly_WithResults.Visibility = Visibility.Visible;


            _menuView.tabStart.Visibility = Visibility.Collapsed;

            UpdateByProjectModify();
        }

        /// <summary>
        /// Always removes index 0 until the collection is empty. Each removal shrinks the list, so
        /// the loop ends; enumerating with foreach while removing would throw.
        /// </summary>
        private void ClearTabs()
        {
            while (_dockSite.DocumentWindows.Count > 0)
            {
                _dockSite.DocumentWindows.RemoveAt(0);
            }
        }

        /// <summary>
        /// Finds the section's tab or creates one, then activates it if it isn't already selected.
        /// A new tab's view is built from the application's current stage, not from the section
        /// passed in. Only for a new tab, the first stage tab's view model is fitted to view, which
        /// requires StageTabList to have at least one entry.
        /// </summary>
        private void SetCurrentDesignSection(DesignSection designSection)
        {
            DocumentWindow documentWindow = FindDocumentWindowForDesignSection(designSection);

            // main flag to control resize to fit when design tab is created
            bool newDesignTab = false;
            DesignSectionView designView = null;

            if (documentWindow == null)
            {
                // add new tab
                logger.Debug("adding new tab for design section " + designSection);
                documentWindow = new DocumentWindow(_dockSite);
                documentWindow.Title = designSection.Name;

                designView = new DesignSectionView(ServiceLocator.ApplicationService.CurrentStage);
                documentWindow.Content = designView;
                newDesignTab = true;
            }

            if (!documentWindow.IsSelected)
            {
                documentWindow.Activate();
            }

            if (newDesignTab)
            {
                var tabView = (DesignSectionViewModel)designView.DataContext;
                var stageVM = (StageViewModel)tabView.StageTabList[0].StageView.DataContext;
                stageVM.FitToView();
            }
        }

        /// <summary>
        /// Does nothing when the design section has no open tab.
        /// </summary>
        private void RemoveDesignSection(DesignSection designSection)
        {
            DocumentWindow documentWindow = FindDocumentWindowForDesignSection(designSection);
            if (documentWindow != null)
            {
                logger.Debug("closing tab for " + designSection);
                documentWindow.Close();
            }
        }

        /// <summary>
        /// Scans the document windows in order and returns the first whose DesignSectionView's view
        /// model has the same design section Id, or null. Windows holding other content, or whose
        /// DataContext isn't a DesignSectionViewModel, are skipped.
        /// </summary>
        private DocumentWindow FindDocumentWindowForDesignSection(DesignSection designSection)
        {
            DocumentWindow designWindow = null;

            foreach (DocumentWindow window in _dockSite.DocumentWindows)
            {
                if (window.Content is DesignSectionView)
                {
                    DesignSectionViewModel vm = (window.Content as DesignSectionView).DataContext as DesignSectionViewModel;
                    if (vm != null && vm.DesignSection.Id == designSection.Id)
                    {
                        logger.Debug("found design section " + designSection.Id + " in tab " + window);
                        designWindow = window;
                        break;
                    }
                }
            }

            return designWindow;
        }

        /// <summary>
        /// Returns null when the stage or its parent section is null, the section has no open tab,
        /// the tab has no stage list, or no stage tab's view model has the stage's Id. The
        /// DataContexts are cast directly, so other types would throw InvalidCastException.
        /// </summary>
        public StageView GetStageViewByStage(Stage stage)
        {
            if (stage != null)
            {
                DesignSection designSection = stage.Parent;
                if (designSection != null)
                {
                    DocumentWindow designWindow = FindDocumentWindowForDesignSection(designSection);
                    if (designWindow != null)
                    {
                        if (designWindow.Content is DesignSectionView designSectionView)
                        {
                            DesignSectionViewModel designSectionViewModel = (DesignSectionViewModel)designSectionView.DataContext;
                            if (designSectionViewModel.StageTabList == null)
                            {
                                return null;
                            }
                            foreach (StageTab stageTab in designSectionViewModel.StageTabList)
                            {
                                if (((StageViewModel)stageTab.StageView.DataContext).Stage.Id == stage.Id)
                                {
                                    return stageTab.StageView;
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the stage tab selected in the current stage's design section tab. It doesn't
        /// match the current stage's Id, and it returns null when there is no current stage, no
        /// open tab, an empty list, or SelectedStageIndex is -1.
        /// </summary>
        public StageView GetCurrentStageView()
        {
            Stage currentStage = ServiceLocator.ApplicationService.CurrentStage;
            if (currentStage != null)
            {
                DesignSection designSection = currentStage.Parent;
                if (designSection != null)
                {
                    DocumentWindow designWindow = FindDocumentWindowForDesignSection(designSection);
                    if (designWindow != null)
                    {
                        if (designWindow.Content is DesignSectionView designSectionView)
                        {
                            DesignSectionViewModel designSectionViewModel = (DesignSectionViewModel)designSectionView.DataContext;
                            if (designSectionViewModel.StageTabList != null)
                            {
                                if (designSectionViewModel.StageTabList.Count != 0 &&
                                    designSectionViewModel.SelectedStageIndex != -1)
                                {
                                    return designSectionViewModel.StageTabList[designSectionViewModel.SelectedStageIndex].StageView;
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Builds the title in the backing field piece by piece, then raises the change once,
        /// bypassing Set. Example: process name containing "_vsp", version 3.1, saved path P,
        /// project "Wall", unsaved changes gives "…_vsp 3.1 - (P) Wall *". With no project, the
        /// title ends in " - ".
        /// </summary>
        private void UpdateByProjectModify()
        {
            _viewTitle = "ParatiePlus";
            if (Process.GetCurrentProcess().ProcessName.Contains("_demo"))
            {
                _viewTitle += "_demo";
            }
            else if (Process.GetCurrentProcess().ProcessName.Contains("_vsp"))
            {
                _viewTitle += "_vsp";
            }

            _viewTitle += " " + ServiceLocator.ApplicationService.MajorMinorVersionNumber;
            _viewTitle += " - ";

            Project currentProject = ServiceLocator.MainModelService.GetProject();
            if (currentProject != null)
            {
                if (ServiceLocator.ApplicationService.PathFileProject != null && ServiceLocator.ApplicationService.PathFileProject != string.Empty)
                {
                    _viewTitle += "(" + ServiceLocator.ApplicationService.PathFileProject + ") ";
                }
                _viewTitle += currentProject.ProjectInfo.Name;
                if (ServiceLocator.MainModelService.ModelModified)
                {
                    _viewTitle += " *";
                }
            }

            RaisePropertyChanged(ViewTitlePropertyName);
        }

        /// <summary>
        /// Activates the four tool windows first, then applies the layout saved when View was
        /// assigned. If loading fails, the error is logged and the current arrangement stays as it
        /// is.
        /// </summary>
        private void ResetView()
        {
            _view.AnalysisTool.Activate();
            _view.ModelExplorerTool.Activate();
            _view.DesignAssumptionTool.Activate();
            _view.quickAnalysisTool.Activate();

            var LayoutSerializer = new DockSiteLayoutSerializer();
            String LayoutFile = ServiceLocator.ApplicationService.GetDumpLayout();

            try
            {
                LayoutSerializer.LoadFromString(LayoutFile, _dockSite);
            }
            catch (Exception ex)
            {
                logger.Error("Cannot restore window layout", ex);
            }

        }

        /// <summary>
        /// When a design section tab is activated, its selected stage becomes the application's
        /// current stage, but only if the current stage belongs to a different section. A null
        /// current stage makes the null-conditional comparison true, so it is set. A tab with no
        /// valid selected stage clears the current stage.
        /// </summary>
        public void DockSiteWindowActivatedHandler(object sender, DockingWindowEventArgs args)
        {
            if (args != null && args.Window != null && args.Window.Content != null && args.Window.Content is DesignSectionView)
            {
                DesignSectionViewModel vm = (args.Window.Content as DesignSectionView).DataContext as DesignSectionViewModel;
                if (vm.StageTabList != null &&
                    vm.StageTabList.Count > 0 &&
                    vm.SelectedStageIndex >= 0 && vm.SelectedStageIndex < vm.StageTabList.Count
                    && vm.StageTabList[vm.SelectedStageIndex] != null)
                {
                    if (ServiceLocator.ApplicationService.CurrentStage?.Parent?.Id != vm.DesignSection.Id)
                    {
                        ServiceLocator.ApplicationService.CurrentStage = ServiceLocator.MainModelService.GetStageById(vm.StageTabList[vm.SelectedStageIndex].Id);
                    }
                }
                else
                {
                    ServiceLocator.ApplicationService.CurrentStage = null;
                }
            }
        }
        /// <summary>
        /// Open another window
        /// </summary>
        private static void NewWaitingWindow()
        {
            newWindowThread = new Thread(ThreadStartingPoint);
            newWindowThread.SetApartmentState(ApartmentState.STA);
            newWindowThread.IsBackground = true;
            modalMessageViewCreated.Reset();
            newWindowThread.Start();
            modalMessageViewCreated.Wait();
        }

        /// <summary>
        /// Runs on the new thread, so the window and its Dispatcher belong to this thread. The
        /// event is set in finally so the waiting caller is released even if construction fails.
        /// ShowDialog blocks here until Close is invoked, and Dispatcher.Run then keeps this thread
        /// pumping messages, so its IsAlive stays true.
        /// </summary>
        private static void ThreadStartingPoint()
        {
            try
            {
                modalMessageView = new ModalMessageView();
                modalMessageView.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            finally
            {
                modalMessageViewCreated.Set();
            }
            modalMessageView.ShowDialog();
            Dispatcher.Run();
        }

        /// <summary>
        /// Open another window
        /// </summary>
        private static void NewWaitingWindowSlopeStability()
        {
            newWindowThreadSlopeStability = new Thread(ThreadStartingPointSlopeStability);
            Thread.CurrentThread.CurrentUICulture = LanguageHandler.GetCurrentCulture();
            newWindowThreadSlopeStability.SetApartmentState(ApartmentState.STA);
            newWindowThreadSlopeStability.IsBackground = true;
            slopeStabilityProgressBarViewCreated.Reset();
            newWindowThreadSlopeStability.Start();
            slopeStabilityProgressBarViewCreated.Wait();
        }

        /// <summary>
        /// The progress window is built with whatever stage is current when this thread runs, then
        /// shown modally on this thread's own Dispatcher, which keeps running after the dialog
        /// closes.
        /// </summary>
        private static void ThreadStartingPointSlopeStability()
        {
            try
            {
                slopeStabilityProgressBarView = new SlopeStabilityProgressBarView(ServiceLocator.ApplicationService.CurrentStage);
                slopeStabilityProgressBarView.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            finally
            {
                slopeStabilityProgressBarViewCreated.Set();
            }
            slopeStabilityProgressBarView.ShowDialog();
            Dispatcher.Run();
        }
    }

}
