/*
 * Shows one tab per stage of the design section that owns the application's current stage, and
 * keeps the selected tab and ApplicationService.CurrentStage in step in both directions. The stage
 * commands do not edit the model themselves: they register action requests with CommandManager,
 * and the Stage events that arrive later through WeakReferenceMessenger add, rename or remove the
 * matching tabs. The constructor runs Init and then EventsRegistration. Init needs a current
 * stage; without one, DesignSection, GeometryInfo and StageTabList stay unset. Project add and
 * delete events tear the stage view models down through Destroy, and a GUID_ALIGNED system message
 * rebuilds every tab from the model.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using GuiLabs.Undo;
using log4net;
using ParatiePlus.Command;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Drawing.View;
using ParatiePlus.Drawing.ViewModel;
using ParatiePlus.Event;
using StateEnum = ParatiePlus.Service.Core.Impl.StateEnum;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.Component.View;
using ParatiePlus.UI.View;
using static ParatiePlus.Util.ServiceLocator;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using Point = System.Windows.Point;

namespace ParatiePlus.UI.ViewModel
{
    public class DesignSectionViewModel : MvvmlightCompatViewModel
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(DesignSectionViewModel));

        public DesignSection DesignSection { get; set; }

        // EVENTI + RIFERIMENTI
        public ObservableCollection<StageTab> StageTabList { get; set; }

        /// <summary>
        /// Passed to Set so the change notification carries the property's own name.
        /// </summary>
        public const string SelectedStageIndexName = "SelectedStageIndex";

        /// <summary>
        /// -1 means no tab is selected, so the first real selection always counts as a change in
        /// the setter.
        /// </summary>
        private int _selectedStageIndex = -1;

        /// <summary>
        /// Moving to a valid index makes the tab's stage current, found by the tab's Id. Moving to
        /// -1 falls back to whatever tab now sits at the old position. If nothing is there, no
        /// stage is current. Setting the same index again does nothing beyond Set.
        /// </summary>
        public int SelectedStageIndex
        {
            get { return _selectedStageIndex; }
            set
            {
                // Captured before Set overwrites the field, so the comparison below sees the
                // previous selection.
                int oldIndex = _selectedStageIndex;
                Set(SelectedStageIndexName, ref _selectedStageIndex, value);

                if (oldIndex != value)
                {
                    if (_selectedStageIndex != -1)
                    {


                        Stage selectedStage = MainModelService.GetStageById(StageTabList[_selectedStageIndex].Id);

                        // The Id check skips reassigning the stage that is already current, for
                        // example when SetCurrentStage selects the tab of the stage that was just
                        // made current.
                        if (selectedStage != null
                            && selectedStage.Id != ApplicationService.CurrentStage.Id)
                        {
                            ApplicationService.CurrentStage = selectedStage;
                        }
                    }
                    else
                    {
                        // Example: four tabs with index 1 selected. Tab 1 is removed and the index
                        // goes to -1. oldIndex 1 is still below the new count of 3, so the stage
                        // now in slot 1 (formerly slot 2) becomes current. Had index 3 been
                        // selected, 3 is not below 3, so the current stage is cleared.
                        if (oldIndex >= 0 && oldIndex < StageTabList.Count)
                        {


                            Stage stage = MainModelService.GetStageById(StageTabList[oldIndex].Id);


                            if (stage != null
                                && stage.Id != ApplicationService.CurrentStage.Id)
                            {
                                ApplicationService.CurrentStage = stage;
                            }
                        }
                        else
                        {
                            ApplicationService.CurrentStage = null;
                        }



                    }
                }
            }
        }

        /// <summary>
        /// Read from the model's stage list, not from StageTabList, and recomputed on every read.
        /// </summary>
        public bool CanDeleteStage { get { return DesignSection.StageList.Count > 0; } }

        // EVENTI + RIFERIMENTI
        public GeometryInfo GeometryInfo { get; set; }

        // binding
        // EVENTI + RIFERIMENTI
        private RelayCommand _StageAddCommand;
        private RelayCommand _StageInsertBeforeCommand;
        private RelayCommand _StageInsertCommand;
        private RelayCommand _StageRenameCommand;
        private RelayCommand _StageDeleteCommand;
        /// <summary>
        /// Bound by the views for their localized texts; LocalizeContextMenu replaces it with a new
        /// instance.
        /// </summary>
        private ParatiePlusLocalization.DesignSectionRes _localizedResource = new DesignSectionRes();
        private const string LocalizedResourcePropertyName = "LocalizedResource";

        /// <summary>
        /// Tabs are built before the handlers are registered, so no event handler runs while
        /// StageTabList is still unset during construction.
        /// </summary>
        public DesignSectionViewModel()
        {

            Console.WriteLine("******************* CONSTR DesignSectionViewModel()");
            Init();
            EventsRegistration();

        }

        /// <summary>
        /// Every tab's StageView is expected to have a StageViewModel as DataContext; the cast
        /// throws otherwise. The current stage is cleared after all stage view models are
        /// destroyed.
        /// </summary>
        public void Destroy()
        {
            if (StageTabList != null)
            {
                foreach (StageTab tab in StageTabList)
                {
                    StageViewModel viewModel = (StageViewModel)tab.StageView.DataContext;
                    viewModel.Destroy();

                   
                }
            }
            ApplicationService.CurrentStage = null;
        }

        /// <summary>
        /// Only traces finalization; the messenger keeps weak references, so registration alone
        /// does not keep this object alive.
        /// </summary>
        ~DesignSectionViewModel()
        {
            Console.WriteLine("******************* DESTR ~DesignSectionViewModel()");
        }

        /// <summary>
        /// DesignSection comes from the current stage's Parent. The single GeometryInfo created
        /// here is shared by every StageView made later in AlignTabs and AddStage. GraphicOptions
        /// is reset for the whole application each time Init runs with a current stage.
        /// </summary>
        private void Init()
        {
            if (ApplicationService.CurrentStage != null)
            {
                DesignSection = ApplicationService.CurrentStage.Parent;
                GeometryInfo = new GeometryInfo();


                
                ApplicationService.GraphicOptions = new GraphicOptions();

                AlignTabs();
                // The view is created while SET_CURRENT of this stage is being delivered, so that
                // event never reaches this view model: the tab of the current stage is selected here.
                SetCurrentStage(ApplicationService.CurrentStage);
            }
            else
            {
                logger.Debug("????? ServiceLocator.ApplicationService.CurrentStage is null" );
               
            }
        }

        /// <summary>
        /// Builds a new collection instead of clearing the old one, which is why the property
        /// change is raised at the end. Tabs follow DesignSection.StageList order, so tab i always
        /// shows stage i. AddStage relies on that order. _selectedStageIndex is left as it was.
        /// </summary>
        private void AlignTabs()
        {
            StageTabList = new ObservableCollection<StageTab>();
            foreach (Stage stage in DesignSection.StageList)
            {



                StageTab stageTab = new StageTab();
                stageTab.Id = stage.Id;
                stageTab.Name = stage.Name;


                // Each tab gets its own StageView for its stage, sharing this view model's
                // GeometryInfo.
                stageTab.StageView = new StageView(stage, GeometryInfo);

                StageTabList.Add(stageTab);
            }

            // Announce the new collection so that bindings pick up the rebuilt tabs.
            RaisePropertyChanged(nameof(StageTabList));
        }

        /// <summary>
        /// Each command is created on first read and the same instance is returned afterwards; the
        /// other stage commands below follow the same pattern.
        /// </summary>
        public RelayCommand StageAddCommand
        {
            get
            {
                return _StageAddCommand
                    ?? (_StageAddCommand = new RelayCommand(ExecuteStageAddCommand));
            }
        }

        private void ExecuteStageAddCommand()
        {
            // This variant passes no index to AddStageAction, unlike the insert commands below.
            logger.Debug("ExecuteStageAddCommand");

            //Register a request...
            CommandManager.RegisterActionRequest(new AddStageAction(ApplicationService.CurrentStage.Parent));
        }

        public RelayCommand StageInsertBeforeCommand
        {
            get
            {
                return _StageInsertBeforeCommand
                    ?? (_StageInsertBeforeCommand = new RelayCommand(ExecuteStageInsertBeforeCommand));
            }
        }

        private void ExecuteStageInsertBeforeCommand()
        {
            logger.Debug("ExecuteStageInsertBeforeCommand");

            DesignSection designSection = ApplicationService.CurrentStage.Parent;
            // Inserting at the selected index puts the new stage in front of the selected one.
            // Example: selected 2 gives index 2. With no selection, Math.Max turns -1 into 0, so
            // the stage goes first.
            int index = Math.Max(_selectedStageIndex, 0);

            //Register a new Stage add request...
            CommandManager.RegisterActionRequest(new AddStageAction(designSection, index));
        }

        public RelayCommand StageInsertCommand
        {
            get
            {
                return _StageInsertCommand
                    ?? (_StageInsertCommand = new RelayCommand(ExecuteStageInsertCommand));
            }
        }

        private void ExecuteStageInsertCommand()
        {
            logger.Debug("ExecuteStageInsertCommand");

            DesignSection designSection = ApplicationService.CurrentStage.Parent;
            // Inserting at selected + 1 places the new stage after the selected one. Example:
            // selected 2 gives index 3. With no selection, -1 + 1 gives 0.
            int index = _selectedStageIndex + 1;

            //Register a new Stage add request...
            CommandManager.RegisterActionRequest(new AddStageAction(designSection, index));
        }


        public RelayCommand StageRenameCommand
        {
            get
            {
                return _StageRenameCommand
                    ?? (_StageRenameCommand = new RelayCommand(ExecuteStageRenameCommand));
            }
        }

        /// <summary>
        /// The dialog opens with the current name filled in. Only an explicit true result
        /// continues; Cancel or closing the window returns false or null and nothing happens.
        /// </summary>
        private void ExecuteStageRenameCommand()
        {
            logger.Debug("ExecuteStageRenameCommand");

            Stage currentStage = ApplicationService.CurrentStage;
            string name = currentStage.Name;

            RenameWindow renameWindow = new RenameWindow();
            renameWindow.WindowText = name;

            bool? result = renameWindow.ShowDialog();
            if (result.HasValue && result.Value)
            {


                // The new name is checked by MainModelService before any request is registered. On
                // rejection the user sees an error and the model is left unchanged.
                if (MainModelService.CheckStageNameChange(currentStage, renameWindow.WindowText))
                {
                    logger.Debug("renaming stage " + name + " to " + renameWindow.WindowText);
                    CommandManager.RegisterActionRequest(
                        new RenameStageAction(currentStage, renameWindow.WindowText));
                }
                else
                {
                    //Show an error message...
                    string messageCaption = SystemErrorsRes.StageNameAlreadyInUse_Caption;
                    MessageBox.Show(SystemErrorsRes.StageNameAlreadyInUse_Message, messageCaption, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        public RelayCommand StageDeleteCommand
        {
            get
            {
                return _StageDeleteCommand
                    ?? (_StageDeleteCommand = new RelayCommand(ExecuteStageDeleteCommand));
            }
        }

        /// <summary>
        /// Always deletes the current stage, not necessarily the tab that is selected.
        /// </summary>
        private void ExecuteStageDeleteCommand()
        {
            logger.Debug("ExecuteStageDeleteCommand");

            Stage currentStage = ApplicationService.CurrentStage;

            SeismicOptions seismicOptions =  currentStage.Parent.SeismicOptions;

            var applyStaticBeforeSismic = true;

            // The flag is false only when the stage being deleted is the one named by the design
            // section's seismic options StageId; DeleteStageAction receives it as given.
            if(seismicOptions.StageId == currentStage.Id)
            {
                applyStaticBeforeSismic = false;
            }
            CommandManager.RegisterActionRequest(new DeleteStageAction(currentStage, applyStaticBeforeSismic));
        }

        



        /// <summary>
        /// Each handler gets the recipient and the message. EventsUnregistration removes all five
        /// registrations for this instance.
        /// </summary>
        private void EventsRegistration()
        {
            WeakReferenceMessenger.Default.Register<Event<DesignSection>>(this, DesignSectionEventHandler);
            WeakReferenceMessenger.Default.Register<Event<Stage>>(this, StageEventHandler);
            WeakReferenceMessenger.Default.Register<Event<Project>>(this, ProjectEventHandler);
            WeakReferenceMessenger.Default.Register<Event<UserRequestTO>>(this, UserRequestTOEventHandler);
            WeakReferenceMessenger.Default.Register<Event<SystemMessageTO>>(this, SystemMessageTOEventHandler);
        }

        // EVENTI + RIFERIMENTI
        public void EventsUnregistration()
        {
            WeakReferenceMessenger.Default.Unregister<Event<DesignSection>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<Stage>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<Project>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<UserRequestTO>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<SystemMessageTO>>(this);

            
        }

        /// <summary>
        /// Only logs; no design section event changes this view model's state.
        /// </summary>
        private void DesignSectionEventHandler(Object recipient, Event<DesignSection> e)
        {
            switch (e.Type)
            {
                case EventType.MODIFY:
                    {
                        logger.Debug("EVENT RCV - DesignSectionEventHandler - MODIFY");
                        break;
                    }

                case EventType.SET_CURRENT:
                    {
                        logger.Debug("EVENT RCV - DesignSectionEventHandler - SET_CURRENT");
                        break;
                    }

                default:
                    {
                        logger.Debug("EVENT RCV - DesignSectionEventHandler - Unknown case");
                        break;
                    }
            }
        }

        /// <summary>
        /// ADD, MODIFY and DELETE act only on stages whose Parent has this view model's
        /// DesignSection Id. SET_CURRENT is not filtered, but SetCurrentStage only selects a tab
        /// whose Id matches. A null target leaves isSameDesignSection false and is ignored by
        /// SetCurrentStage.
        /// </summary>
        private void StageEventHandler(Object recipient, Event<Stage> e)
        {
            Stage eventStage = e.Target;

            bool isSameDesignSection = false;

            if (eventStage != null)
            {
                if (DesignSection.Id == eventStage.Parent.Id)
                {
                    isSameDesignSection = true;
                }
            }

            switch (e.Type)
            {
                case EventType.SET_CURRENT:
                    {
                        logger.Debug("EVENT RCV - Stage - SET_CURRENT ..............." + this.GetHashCode());
                        SetCurrentStage(eventStage);
                        break;
                    }

                case EventType.ADD:
                    {
                        logger.Debug("EVENT RCV - Stage - ADD");
                        if (isSameDesignSection)
                        {
                            AddStage(eventStage);
                        }

                        break;
                    }

                case EventType.MODIFY:
                    {
                        logger.Debug("EVENT RCV - Stage - MODIFY");
                        if (isSameDesignSection)
                        {
                            RenameStage(eventStage);
                        }

                        break;
                    }

                case EventType.DELETE:
                    {
                        logger.Debug("EVENT RCV - Stage - DELETE");
                        if (isSameDesignSection)
                        {
                            RemoveStage(eventStage);
                        }

                        break;
                    }

                default:
                    {
                        logger.Debug("EVENT RCV - Stage - Unknown case");
                        break;
                    }
            }
        }

        /// <summary>
        /// ADD tears down and reruns Init; DELETE only tears down. ClearMemory has an empty body.
        /// Any other project event type is ignored.
        /// </summary>
        private void ProjectEventHandler(Object recipient, Event<Project> e)
        {
            switch (e.Type)
            {
                case EventType.ADD:
                    {
                        ClearMemory();
                        Destroy();
                        Init();
                        break;
                    }

                case EventType.DELETE:
                    {
                        ClearMemory();
                        Destroy();
                        break;
                    }
            }
        }

        /// <summary>
        /// Only a LANGUAGE_CHANGE request refreshes the localized resource; other user requests are
        /// ignored here.
        /// </summary>
        private void UserRequestTOEventHandler(Object recipient, Event<UserRequestTO> e)
        {
            switch (e.Type)
            {
                case EventType.MODIFY:
                    {
                        //Check incoming message object
                        UserRequestTO userRequestTO = e.Target;
                        if (userRequestTO.UserRequestType == UserRequestTypeEnum.LANGUAGE_CHANGE)
                        {
                            LocalizeContextMenu();
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// On GUID_ALIGNED every tab and StageView is rebuilt from the model; other system messages
        /// are ignored.
        /// </summary>
        private void SystemMessageTOEventHandler(Object recipient, Event<SystemMessageTO> e)
        {
            switch (e.Type)
            {
                case EventType.MODIFY:
                    {
                        //Check incoming message object
                        SystemMessageTO systemMessageTO = e.Target;

                        switch (systemMessageTO.SystemMessageType)
                        {
                            case SystemMessageEnum.GUID_ALIGNED:
                                {
                                    AlignTabs();
                                    break;
                                }
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// The stage must already be in its parent's StageList. Otherwise IndexOf returns -1 and
        /// Insert throws. Because tabs mirror the model order, using the model index keeps them
        /// aligned. Example: with stages A, B, C, a stage added at position 1 gets a tab at 1
        /// before B. Selecting it then makes it current through the setter.
        /// </summary>
        private void AddStage(Stage addedStage)
        {
            StageTab stageTab = new StageTab();

            stageTab.Id = addedStage.Id;
            stageTab.Name = addedStage.Name;
            stageTab.StageView = new StageView(addedStage, GeometryInfo);

            int addedStageIndex = addedStage.Parent.StageList.IndexOf(addedStage);

            StageTabList.Insert(addedStageIndex, stageTab);

            SelectedStageIndex = addedStageIndex;
        }

        private void ClearMemory()
        {
        }

        /// <summary>
        /// Every tab with the matching Id is updated, since the loop does not stop at the first
        /// match.
        /// </summary>
        private void RenameStage(Stage renamedStage)
        {
            for (int i = 0; i < StageTabList.Count; i++)
            {
                if (renamedStage.Id == StageTabList[i].Id)
                {
                    StageTabList[i].Name = renamedStage.Name;
                }
            }
        }

        /// <summary>
        /// Only the first tab with the stage's Id is removed, and an unknown Id changes nothing.
        /// SelectedStageIndex is not set here.
        /// </summary>
        private void RemoveStage(Stage removedStage)
        {
            StageTab stageTabToRemove = null;

            foreach (StageTab stageTab in StageTabList)
            {
                if (removedStage.Id == stageTab.Id)
                {
                    stageTabToRemove = stageTab;
                    break;
                }
            }

            if (stageTabToRemove != null)
            {
                StageTabList.Remove(stageTabToRemove);
            }
        }

        /// <summary>
        /// A null stage is ignored. With no matching tab the selection stays unchanged. The loop
        /// does not break, so with duplicate Ids the last matching tab wins.
        /// </summary>
        public void SetCurrentStage(Stage stage)
        {
            if(stage == null)
            {
                return;
            }

            for (int i = 0; i < StageTabList.Count; i++)
            {
                if (stage.Id == StageTabList[i].Id)
                {
                    SelectedStageIndex = i;
                }
            }
        }

        /// <summary>
        /// A fresh resource instance makes the setter raise a change, so bound texts are read again
        /// in the new language.
        /// </summary>
        private void LocalizeContextMenu()
        {
            LocalizedResource = new DesignSectionRes();
        }

        public ParatiePlusLocalization.DesignSectionRes LocalizedResource
        {
            get { return _localizedResource; }

            set
            {
                Set(LocalizedResourcePropertyName, ref _localizedResource, value);
            }
        }

        /// <summary>
        /// Only the DRAW_WATER_LINE state is reset to FREE; any other application state is left
        /// untouched.
        /// </summary>
        public void CheckApplicationStateForTabControl()
        {
            if (ApplicationService.State == StateEnum.DRAW_WATER_LINE)
            {
                ApplicationService.State = StateEnum.FREE;
            }
        }
    }
}
