/*
 * Backs the main menu. It exposes the undo/redo lists and an assortment of result and
 * slope-stability flags for data binding, each raising PropertyChanged through the base view
 * model. EventsRegistration subscribes the instance to the weak-reference messenger, so model,
 * analysis and solver-state messages reach the matching handler methods. The file commands (new,
 * new slope-stability, new retaining-wall, DXF import, open) share one pattern: guard unsaved
 * changes, reset application state, clear or set the project path, create or load a project, then
 * refresh the paired _justVSP/_nOTjustVSP fields that lock or unlock project inputs.
 */
using DPoint = System.Windows.Point;
using GuiLabs.Undo;
using Microsoft.Win32;
using ParatiePlus.Command;
using ParatiePlus.Event;
using ParatiePlus.Service.Core.Impl;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging.Messages;
using System.IO;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using System.Drawing.Drawing2D;
using ParatiePlus.TransferObject;
using log4net;
using CommunityToolkit.Mvvm.Messaging;
using System.Xml.Serialization;

namespace ParatiePlus.UI.ViewModel
{
    /// <summary>
    /// This class contains properties that the main View can data bind to.
    /// </summary>
    public partial class MenuViewModel : MvvmlightCompatViewModel
    {
        #region Undo management - updated with ActionManager. From HeadFirst



        /// <summary>
        /// Gets the ActionManager property. For DataBinding
        /// </summary>
        public ActionManager ActionManager
        {
            // Plain getter over the backing field; the instance is only swapped through the setter
            // below, which always notifies.
            get => _actionManager;
            set
            {
                // The change notification is raised even when the same manager is assigned again,
                // so bindings re-read it on every assignment.
                _actionManager = value;
                RaisePropertyChanged(ActionManagerPropertyName);
            }
        }



        /// <summary>
        /// Sets and gets the UndoableActions property.
        /// </summary>
        public List<ParatiePlusAction> UndoableActions
        {
            // Exposed as a List, which raises no collection notifications, so the UI only sees a
            // new set of undoable actions when the whole list is replaced through this setter.
            get => _undoableActions;
            set
            {
                _undoableActions = value;
                RaisePropertyChanged(UndoableActionsPropertyName);
            }
        }



        /// <summary>
        /// Sets and gets the RedoableActions property.
        /// </summary>
        public List<ParatiePlusAction> RedoableActions
        {
            // Same rule as UndoableActions: only assigning a new list refreshes bindings; adding
            // to or removing from the current list in place does not.
            get => _redoableActions;
            set
            {
                _redoableActions = value;
                RaisePropertyChanged(RedoableActionsPropertyName);
            }
        }

        #endregion Undo management - updated with ActionManager. From HeadFirst

        #region Results Clean button state



        /// <summary>
        /// Sets and gets the SeepageResultsPresent property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool SeepageResultsPresent
        {
            // Set updates the backing field and raises PropertyChanged through the base class
            // helper, as for the other flags in this region.
            get => _seepageResultsPresent;
            set => Set(ref _seepageResultsPresent, value);
        }



        /// <summary>
        /// Sets and gets the CleanResultsEnabled property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool? CleanResultsEnabled
        {
            // Lazily computed: the value is worked out from the services only while the backing
            // field holds no value, then cached.
            get
            {
                if (!_cleanResultsEnabled.HasValue)
                {
                    // True if any of the analysis, filtration or slope-stability services reports
                    // results in the project. With short-circuit evaluation, the later services
                    // are not queried once an earlier one returns true.
                    _cleanResultsEnabled = ServiceLocator.AnalysisService.ArePresentResultsInProject() || ServiceLocator.FiltrationService.ArePresentResultsInProject() || ServiceLocator.SlopeStabilityService.AreResultsPresentInProject();
                }

                return _cleanResultsEnabled;
            }
            // Assigning null clears the cache, so the next read asks the three services again.
            // Assigning true or false fixes the value until it is reset.
            set => Set(ref _cleanResultsEnabled, value);
        }



        /// <summary>
        /// Sets and gets the SlopeStabilityEnabled property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool SlopeStabilityEnabled
        {
            get => _slopeStabilityEnabled;
            set => Set(ref _slopeStabilityEnabled, value);
        }



        /// <summary>
        /// Sets and gets the SlopeStabilityResultsPresent property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool SlopeStabilityResultsPresent
        {
            get => _slopeStabilityResultsPresent;
            set => Set(ref _slopeStabilityResultsPresent, value);
        }



        /// <summary>
        /// Sets and gets the SlopeStabilityNextFSPresent property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool SlopeStabilityNextFSPresent
        {
            get => _slopeStabilityNextFSPresent;
            set => Set(ref _slopeStabilityNextFSPresent, value);
        }

        /// <summary>
        /// The <see cref="SlopeStabilityCriticalSurfacesSummaryView" /> property's name.
        /// </summary>
        public const string SlopeStabilityCriticalSurfacesSummaryViewPropertyName = "SlopeStabilityCriticalSurfacesSummaryView";


        /// <summary>
        /// Sets and gets the SlopeStabilityCriticalSurfacesSummaryView property.
        /// </summary>
        public SlopeStabilityCriticalSurfacesSummaryView SlopeStabilityCriticalSurfacesSummaryView
        {
            // Unlike the neighbouring properties, neither accessor raises PropertyChanged, so
            // replacing the view here is not pushed to bindings.
            get => _SlopeStabilityCriticalSurfacesSummaryView;
            set => _SlopeStabilityCriticalSurfacesSummaryView = value;
        }



        /// <summary>
        /// Sets and gets the SlopeStabilitySetReport property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool SlopeStabilitySetReport
        {
            get => _slopeStabilitySetReport;
            set => Set(ref _slopeStabilitySetReport, value);
        }


        /// <summary>
        /// Sets and gets the SlopeStabilityPreviousFSPresent property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool SlopeStabilityPreviousFSPresent
        {
            get => _slopeStabilityPreviousFSPresent;
            set => Set(ref _slopeStabilityPreviousFSPresent, value);
        }



        /// <summary>
        /// Sets and gets the SlopeStabilitySliceForcesAvailable property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool SlopeStabilitySliceForcesAvailable
        {
            get => _slopeStabilitySliceForcesAvailable;
            set => Set(ref _slopeStabilitySliceForcesAvailable, value);
        }



        /// <summary>
        /// Sets and gets the SlopeStabilitySliceXiForcesAvailable property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool SlopeStabilitySliceXiForcesAvailable
        {
            get => _slopeStabilitySliceXiForcesAvailable;
            set => Set(ref _slopeStabilitySliceXiForcesAvailable, value);
        }




        /// <summary>
        /// Sets and gets the SlopeStabilityResultsFoSContourAvailable property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool SlopeStabilityResultsFoSContourAvailable
        {
            get => _slopeStabilityResultsFoSContourAvailable;
            set => Set(ref _slopeStabilityResultsFoSContourAvailable, value);
        }


        /// <summary>
        /// The <see cref="SlopeStabilityAnalysisProperty" /> property's name.
        /// </summary>
        public const string SlopeStabilityAnalysisPropertyPropertyName = "SlopeStabilityAnalysisProperty";


        /// <summary>
        /// Sets and gets the SlopeStabilityAnalysisProperty property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public SlopeStabilityAnalysisProperty SlopeStabilityAnalysisProperty
        {
            get => _slopeStabilityAnalysisProperty;
            set => Set(ref _slopeStabilityAnalysisProperty, value);
        }
        #endregion

        #region ImportDXF



        /// <summary>
        /// Bindable enable flag for the DXF import entry; it is written through Set, so bound
        /// controls are notified.
        /// </summary>
        public bool ImportDXFEnabled
        {
            get => _importDXFEnabled;

            set => Set(ref _importDXFEnabled, value);
        }

        #endregion

        #region Registration Events Handlers

        /// <summary>
        /// Registers into the messenger's message dispatcher
        /// </summary>
        private void EventsRegistration()
        {
            #region UserRequestTO - request to open main windows

            // Registering the same message type twice for one recipient makes the messenger throw,
            // so this method must run once per instance. The recipient is held weakly, so the
            // subscriptions do not keep the view model alive.
            WeakReferenceMessenger.Default.Register<Event<UserRequestTO>>(this, (r, m) =>
            {
                UserRequestTOEventHandler(m);
            });

            #endregion UserRequestTO - request to open main windows

            #region Project - management

            // Each closed generic Event<T> is a distinct message type, so project, section, stage
            // and other model events are routed to separate handlers rather than one shared
            // handler.
            WeakReferenceMessenger.Default.Register<Event<Project>>(this, (r, m) => { ProjectEventHandler(m); });

            #endregion Project - management

            #region DesignSection - management

            WeakReferenceMessenger.Default.Register<Event<DesignSection>>(this, (r, m) => { DesignSectionEventHandler(m); });

            #endregion DesignSection - management

            #region DesignAssumption - management

            WeakReferenceMessenger.Default.Register<Event<DesignAssumption>>(this, (r, m) => { DesignAssumptionEventHandler(m); });

            #endregion DesignAssumption - management

            #region Stage - management

            WeakReferenceMessenger.Default.Register<Event<Stage>>(this, (r, m) => { StageEventHandler(m); });

            #endregion Stage - management

            #region Wall - management

            WeakReferenceMessenger.Default.Register<Event<Wall>>(this, (r, m) => { WallEventHandler(m); });

            #endregion Wall - management

            #region Analysis - changes the enabled state of Steps

            // Analysis, filtration, verification and slope-stability messages use their own
            // generic event wrappers, so they are dispatched independently of the plain Event<T>
            // subscriptions.
            WeakReferenceMessenger.Default.Register<AnalysisEvent<AnalysisMessageTO>>(this, (r, m) =>
            {
                AnalysisEventHandler(m);
            });

            #endregion Analysis

            #region Filtration - changes the enabled state of Steps

            WeakReferenceMessenger.Default.Register<AnalysisEvent<FiltrationMessageTO>>(this, (r, m) =>
            {
                FiltrationEventHandler(m);
            });

            #endregion Filtration

            #region Verification - changes the enabled state of Steps

            WeakReferenceMessenger.Default.Register<VerificationEvent<VerificationMessageTO>>(this, (r, m) =>
            {
                VerificationEventHandler(m);
            });

            #endregion Verification

            #region Slope Stability Analysis - changes the enabled state of Steps

            WeakReferenceMessenger.Default.Register<SlopeStabilityAnalysisEvent<SlopeStabilityAnalysisMessageTO>>(this, (r, m) =>
            {
                SlopeStabilityEventHandler(m);
            });

            #endregion Slope Stability Analysis 

            #region TopLinePart - changes the enabled state of Steps

            WeakReferenceMessenger.Default.Register<Event<TopLinePart>>(this, (r, m) => { TopLinePartHandler(m); });

            #endregion TopLinePart

            #region WaterLinePart - changes the enabled state of Steps

            WeakReferenceMessenger.Default.Register<Event<WaterLinePart>>(this, (r, m) => { WaterLinePartHandler(m); });

            #endregion WaterLinePart - changes the enabled state of Steps

            #region Water - changes the enabled state of Steps

            WeakReferenceMessenger.Default.Register<Event<Water>>(this, (r, m) => { WaterHandler(m); });

            #endregion Water - changes the enabled state of Steps

            #region SolutionManager state - changes the enabled state of Steps

            // Solution-manager state changes arrive as Event<StateEnum> and are forwarded to
            // StateEnumEventHandler.
            WeakReferenceMessenger.Default.Register<Event<StateEnum>>(this, (r, m) =>
            {
                StateEnumEventHandler(m);
            });

            #endregion SolutionManager state - changes the enabled state of Steps

            #region SoilLayer - changes the enabled state of Steps

            WeakReferenceMessenger.Default.Register<Event<SoilLayer>>(this, (r, m) => { SoilLayerEventHandler(m); });

            #endregion SoilLayer - changes the enabled state of Steps

            #region Stratigraphy - changes the enabled state of Steps

            WeakReferenceMessenger.Default.Register<Event<Stratigraphy>>(this, (r, m) => { StratigraphyEventHandler(m); });

            #endregion Stratigraphy - changes the enabled state of Steps

            #region Soil - changes the enabled state of Steps

            WeakReferenceMessenger.Default.Register<Event<Soil>>(this, (r, m) => { SoilEventHandler(m); });

            #endregion Soil - changes the enabled state of Steps

            #region Surcharge - changes the enabled state of Steps

            WeakReferenceMessenger.Default.Register<Event<SurfaceSurcharge>>(this, (r, m) => { SurfaceSurchargeEventHandler(m); });

            #endregion Surcharge - changes the enabled state of Steps

            #region AnalysisProperty - changes the enabled state of Steps

            WeakReferenceMessenger.Default.Register<Event<AnalysisProperty>>(this, (r, m) => { AnalysisPropertyEventHandler(m); });

            #endregion AnalysisProperty - changes the enabled state of Steps

        }

        #endregion Registration Events Handlers

        #region Main Menu - DataBinding related stuff

        #region Project Info Command

        
        /// <summary>
        /// Created on first access and reused afterwards, so bindings always receive the same
        /// command instance; the other commands in this file follow the same pattern.
        /// </summary>
        public RelayCommand ProjectInfoCommand
        {
            get
            {
                return _projectInfoCommand
                    ?? (_projectInfoCommand = new RelayCommand(
                    ExecuteProjectInfoCommand));
            }
        }

        private void ExecuteProjectInfoCommand()
        {
            logger.Debug("ExecuteProjectInfoCommand");

            // The slope-stability-only flag is read before the dialog opens, so it can be compared
            // with the value after the user closes it.
            bool oldState= ServiceLocator.MainModelService.GetProject().ProjectInfo.JustSlopeStabilityProject;

            // ShowDialog blocks until the project info window closes; any edits it makes are
            // visible to the check below.
            ProjectInfoView pi = new ProjectInfoView();
            pi.ShowDialog();

            // Compares the project's old flag with the application service's current JustVSP. Only
            // on a change are the two lock fields refreshed; for example, false before and true
            // after sets _justVSP to true and _nOTjustVSP to false.
            if (oldState!= ServiceLocator.ApplicationService.JustVSP)
            {

                // The backing fields are written directly and notified by name, and _nOTjustVSP is
                // always kept as the inverse of the JustVSP value.
                _justVSP = ServiceLocator.ApplicationService.JustVSP;
                RaisePropertyChanged(JustVSPPropertyName);
                _nOTjustVSP = !ServiceLocator.ApplicationService.JustVSP;
                RaisePropertyChanged(NOTJustVSPPropertyName);
            }
        }

        #endregion Project Info Command

        #region Edit Command
       
        
        public RelayCommand UndoCommand
        {
            get
            {
                return _undoCommand
                    ?? (_undoCommand = new RelayCommand(
                    ExecuteUndoCommand));
            }
        }

        private void ExecuteUndoCommand()
        {
            // Fully qualified because System.Windows.Input, imported above, also defines a
            // CommandManager type.
            ParatiePlus.Command.CommandManager.PerformUndo();
        }

        
        
        public RelayCommand RedoCommand
        {
            get
            {
                return _redoCommand
                    ?? (_redoCommand = new RelayCommand(
                    ExecuteRedoCommand));
            }
        }

        private void ExecuteRedoCommand()
        {
            // Redo goes through the same static manager as undo, so both menu entries act on one
            // shared history.
            ParatiePlus.Command.CommandManager.PerformRedo();
        }

        #endregion Edit Command

        #region File Command


        /// <summary>
        /// Gets the NewProjectCommand.
        /// </summary>
        public RelayCommand NewProjectCommand
        {
            get
            {
                // Lazily built and cached like the other menu commands.
                return _newProjectCommand
                    ?? (_newProjectCommand = new RelayCommand(ExecuteNewProjectCommand));
            }
        }

        /// <summary>
        /// Builds a fresh default project, closing the current one first when it has no unsaved
        /// changes.
        /// </summary>
        private void ExecuteNewProjectCommand()
        {
            // check if a project exists
            if (ServiceLocator.MainModelService.ModelModified)
            {
                string caption = GlobalRes.NewProjectNotSaved_Caption;

                // Only a No answer lets the command go on. Any other result returns at once and
                // leaves the current project as it is.
                if (MessageBox.Show(GlobalRes.NewProjectNotSaved_Message, caption, 
                    MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.No)
                {
                    return;
                }
            }
            else if (this.ProjectNotNull)
            {
                // Reached only when the model is unmodified and a project is open. When the user
                // agreed above to discard changes, this close step is skipped.
                this.ExecuteCloseProjectCommand();

                // Surface state is recalculated after the close and before the new default project
                // exists.
                _checkSurface = CheckSurfaces();
                RaisePropertyChanged(CheckSurfacePropertyName);
            }

            // violent re-initialization
            ServiceLocator.ApplicationService.ResetInitialization();
            
            // violent re-initialization PathFileProject
            ServiceLocator.ApplicationService.PathFileProject = string.Empty;

            // create a new default project
            ServiceLocator.MainModelService.CreateDefaultProject(false);
            // A default project is a full project, so inputs are unlocked by setting _justVSP
            // false and _nOTjustVSP true.
            _justVSP = false;
            RaisePropertyChanged(JustVSPPropertyName);

            //unlock project inputs
            _nOTjustVSP = true;
            RaisePropertyChanged(NOTJustVSPPropertyName);

            // Recomputed after CreateDefaultProject, so the flag reflects the new project's
            // surfaces.
            _checkSurfaceIsThere = CheckSurfaceIsTheres();
            RaisePropertyChanged(CheckSurfaceIsTherePropertyName);
        }



        /// <summary>
        /// Gets the NewSlopeStabilityProjectCommand.
        /// </summary>
        public RelayCommand NewSlopeStabilityProjectCommand
        {
            get
            {
                return _newSlopeStabilityProjectCommand
                    ?? (_newSlopeStabilityProjectCommand = new RelayCommand(ExecuteNewSlopeStabilityProjectCommand));
            }
        }

        /// <summary>
        /// Same unsaved-changes guard and state reset as ExecuteNewProjectCommand, but project
        /// creation is left to the wizard dialog. This method sets no JustVSP fields and does not
        /// recompute surface flags.
        /// </summary>
        private void ExecuteNewSlopeStabilityProjectCommand()
        {
            // check if a project exists
            if (ServiceLocator.MainModelService.ModelModified)
            {
                string caption = GlobalRes.NewProjectNotSaved_Caption;

                // Only a No answer continues; any other answer aborts before any state is reset.
                if (MessageBox.Show(GlobalRes.NewProjectNotSaved_Message, caption,
                    MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.No)
                {
                    return;
                }
            }
            else if (this.ProjectNotNull)
            {
                // Closes the open project only when there were no unsaved changes.
                this.ExecuteCloseProjectCommand();
            }

            // violent re-initialization
            ServiceLocator.ApplicationService.ResetInitialization();

            // violent re-initialization PathFileProject
            ServiceLocator.ApplicationService.PathFileProject = string.Empty;

            logger.Debug("ExecuteProjectInfoCommand");

            // The wizard's dialog result is not read, so cancelling it leaves the application in
            // the reset state with an empty project path.
            NewSlopeStabWizardView nss = new NewSlopeStabWizardView();
            nss.ShowDialog();

       }


        /// <summary>
        /// Gets the NewRetainingWallProjectCommand.
        /// </summary>
        public RelayCommand NewRetainingWallProjectCommand
        {
            get
            {
                return _newRetainingWallProjectCommand
                    ?? (_newRetainingWallProjectCommand = new RelayCommand(ExecuteNewRetainingWallProjectCommand));
            }
        }
        /// <summary>
        /// Resets application state, then runs the retaining-wall wizard. If the wizard does not
        /// return true, it falls back to a plain default project.
        /// </summary>
        private void ExecuteNewRetainingWallProjectCommand()
        {
            // check if a project exists
            if (ServiceLocator.MainModelService.ModelModified)
            {
                string caption = GlobalRes.NewProjectNotSaved_Caption;

                // Same guard as the other new-project commands: only No proceeds.
                if (MessageBox.Show(GlobalRes.NewProjectNotSaved_Message, caption,
                    MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.No)
                {
                    return;
                }
            }
            else if (this.ProjectNotNull)
            {
                this.ExecuteCloseProjectCommand();
            }

            // violent re-initialization
            ServiceLocator.ApplicationService.ResetInitialization();

            // violent re-initialization PathFileProject
            ServiceLocator.ApplicationService.PathFileProject = string.Empty;

            logger.Debug("ExecuteNewRetainingWallProjectCommand");

            NewRetainingWallWizardView nss = new NewRetainingWallWizardView();
            // ShowDialog returns a nullable bool, so it is compared with true explicitly; both
            // false and null take the fallback branch.
            bool? ok= nss.ShowDialog();


            if (ok==true)
            {
                // On wizard success, inputs are unlocked the same way as for a default project.
                _justVSP = false;
                RaisePropertyChanged(JustVSPPropertyName);

                //unlock project inputs
                _nOTjustVSP = true;
                RaisePropertyChanged(NOTJustVSPPropertyName);

                return;

            }
            else
            {
                // On cancel, the plain new-project command runs. It repeats the unsaved-changes
                // check and may close the project again before creating the default project.
                ExecuteNewProjectCommand();

                return;
            }

        }


        /// <summary>
        /// Gets the ImportProjectFromDXFCommand.
        /// </summary>
        public RelayCommand ImportProjectFromDXFCommand
        {
            get
            {
                return _importProjectFromDXFCommand
                    ?? (_importProjectFromDXFCommand = new RelayCommand(ExecuteImportNewProjectFromDXFCommand));
            }
        }


        /// <summary>
        /// Asks for a DXF file before touching any state, so cancelling the file dialog keeps the
        /// current project. Unlike the other new-project commands, no close step runs when the
        /// model is unmodified.
        /// </summary>
        private void ExecuteImportNewProjectFromDXFCommand()
        {
            // check if a project exists
            if (ServiceLocator.MainModelService.ModelModified)
            {
                string caption = GlobalRes.NewProjectNotSaved_Caption;

                if (MessageBox.Show(GlobalRes.NewProjectNotSaved_Message, caption,
                    MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.No)
                {
                    // Any answer other than No stops the import before the file dialog is shown.
                    return;
                }
            }

            //
            // Configure open file dialog box
            //
            var dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.DefaultExt = ".dxf";
            // A WPF filter string pairs a description with a pattern, separated by a pipe; here
            // there is one pair, limiting the list to .dxf files.
            dlg.Filter = @"Sketch DXF (.dxf)" + "|*.dxf";

            string pathSketch = string.Empty;

            // Returns a nullable bool, so only an explicit true counts as a chosen file.
            Nullable<bool> result = dlg.ShowDialog();

            // Get the selected file name
            if (result == true)
            {
                // The chosen path is captured here; on cancel, the else branch returns before any
                // reset.
                pathSketch = dlg.FileName;
            }
            else return;

            // violent re-initialization
            ServiceLocator.ApplicationService.ResetInitialization();

            // violent re-initialization PathFileProject
            ServiceLocator.ApplicationService.PathFileProject = string.Empty;

            // create a new default project
            ServiceLocator.MainModelService.CreateDefaultProject(false);
            // The DXF import starts from a full default project, so the input locks are cleared
            // before the import dialog opens.
            _justVSP = false;
            RaisePropertyChanged(JustVSPPropertyName);

            //unlock project inputs
            _nOTjustVSP = true;
            RaisePropertyChanged(NOTJustVSPPropertyName);
            
            // The import view receives the file path and runs modally; its outcome is not
            // inspected here.
            DXFImportView importView = new DXFImportView(pathSketch);

            importView.ShowDialog();

        }



        /// <summary>
        /// Gets the OpenProjectCommand.
        /// </summary>
        public RelayCommand OpenProjectCommand
        {
            get
            {
                return _openProjectCommand
                    ?? (_openProjectCommand = new RelayCommand(ExecuteOpenProjectCommand));
            }
        }

        /// <summary>
        /// Guards unsaved changes and the licence, picks a starting folder for the file dialog,
        /// then loads the chosen project behind a waiting window that is always closed afterwards.
        /// </summary>
        private void ExecuteOpenProjectCommand()
        {
            // check if a project exists
            if (ServiceLocator.MainModelService.ModelModified)
            {
                string caption = GlobalRes.OpenProjectNotSaved_Caption;

                // Any answer other than No returns before the licence check or the dialog.
                if (MessageBox.Show(GlobalRes.OpenProjectNotSaved_Message, caption,
                    MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.No)
                    return;
            }

            // if usb Key is not inserted
            if (!ServiceLocator.UsbKeyLicenseService.IsLicensed())
            {
                // Without a licence, opening is refused after an error message box and nothing is
                // reset.
                string captLic = LicenseRes.Application;
                MessageBox.Show(LicenseRes.OperationNotAllowedWithoutLicense, captLic, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            logger.Debug("before OpenFileDialog creation");
            OpenFileDialog openProjectFileDialog = new OpenFileDialog();
            logger.Debug("OpenFileDialog created");

            // Default extension and filter come from the application service and resources, so the
            // accepted project type is set there rather than here.
            openProjectFileDialog.DefaultExt = ServiceLocator.ApplicationService.ProjectExtension;
            openProjectFileDialog.Filter = GlobalRes.ProjectOpen_Filter;
            
            // A known current project path means the dialog starts in that project's folder. An
            // empty path is treated as a start from outside the application.
            if (!String.IsNullOrEmpty(ServiceLocator.ApplicationService.PathFileProject))
            { // no External call
                openProjectFileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(ServiceLocator.ApplicationService.PathFileProject);
            }
            else // External call
            {
                try
                {
                    // OpenSubKey returns null when the key is missing and GetValue returns null
                    // when the value is missing. Either case throws on the chained call and lands
                    // in the catch below, which leaves InitialDirectory unset.
                    string mycall = Microsoft.Win32.Registry.CurrentUser
                        .OpenSubKey(ServiceLocator.ApplicationService.RegKey)
                        .GetValue(ServiceLocator.ApplicationService.FilePath(0)).ToString();

                    // With a non-empty value, the dialog starts in that file's folder; for
                    // example, a stored path ending in Work\\dam.ext gives the Work folder.
                    if (mycall != String.Empty)
                    {
                        System.IO.FileInfo fInfo = new System.IO.FileInfo(mycall);
                        openProjectFileDialog.InitialDirectory = fInfo.Directory.FullName;
                    }
                    else if (ServiceLocator.ApplicationService.Setting.ProjectsFolder != null && 
                        ServiceLocator.ApplicationService.Setting.ProjectsFolder.Trim() != "")
                    {
                        openProjectFileDialog.InitialDirectory = ServiceLocator.ApplicationService.Setting.ProjectsFolder;
                    }
                    else
                    {
                        // Last fallback when neither the registry value nor a non-blank
                        // ProjectsFolder setting is available: a Projects folder under the user
                        // data path.
                        openProjectFileDialog.InitialDirectory = ServiceLocator.ApplicationService.UserData + "\\Projects";
                    }
                }
                catch (Exception err)
                {
                    // The error is only reported; the method continues and the file dialog still
                    // opens with its default folder.
                    MessageBox.Show(err.Message, "Error setting InitialDirectory", MessageBoxButton.OK);
                }
            }

            // Nothing is reset unless the user confirms a file.
            if (openProjectFileDialog.ShowDialog() == true)
            {
                try
                {
                    // Opens the waiting window on its own thread. The finally block closes it
                    // whether loading succeeds or throws.
                    NewWaitingWindow();
                    // violent re-initialization
                    ServiceLocator.ApplicationService.ResetInitialization();

                    // violent re-initialization PathFileProject
                    ServiceLocator.ApplicationService.PathFileProject = openProjectFileDialog.FileName;

                    // load project
                    ServiceLocator.MainModelService.LoadProject(openProjectFileDialog.FileName);
                    // The lock fields are updated only when a project came back. A null project
                    // leaves them at their earlier values.
                    var proj= ServiceLocator.MainModelService.GetProject();
                    if (proj!=null)
                    { 
                        // The loaded project's slope-stability-only flag decides the locks;
                        // _nOTjustVSP is always its inverse.
                        _justVSP = proj.ProjectInfo.JustSlopeStabilityProject;
                        RaisePropertyChanged(JustVSPPropertyName);

                        //lock project inputs
                        _nOTjustVSP = !_justVSP;
                        RaisePropertyChanged(NOTJustVSPPropertyName);
                    }
                }
                catch (Exception ex)
                {
                    // A load failure is logged and shown to the user. By this point state has
                    // already been reset and PathFileProject already points to the chosen file.
                    logger.Error("cannot load project ", ex);

                    string caption = SystemErrorsRes.ProjectLoadError_Caption;

                    MessageBox.Show(SystemErrorsRes.ProjectLoadError_Message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
                }
                finally
                {
                    // Only tries to close the window when its thread is still running, so nothing
                    // is invoked on a dispatcher whose thread has ended.
                    if (newWindowThread != null && newWindowThread.IsAlive)
                    {
                        // A WPF window may only be touched from the thread that owns it, so Close
                        // is marshalled through the window's own Dispatcher instead of being
                        // called directly.
                        modalMessageView.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, 
                            new System.Threading.ThreadStart(modalMessageView.Close));
                    }
                }
            }
        }

        #endregion File Command
        #endregion
    }

}
