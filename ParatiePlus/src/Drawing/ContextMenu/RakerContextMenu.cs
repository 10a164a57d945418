/*
 * Builds the right-click menu for a raker drawing and runs its five actions: add details, remove,
 * copy, and disable or enable in later stages. The constructor binds each menu item to a lazily
 * created RelayCommand and attaches the menu to the shape passed in or to the figure's first
 * shape. Each command reads Figure.ModelObject and either calls RakerService or queues an action
 * with CommandManager. Enable and disable share SetActiveFlag, which rewrites the raker's
 * stage-dependent Active flags from the current stage to the last stage.
 */
using CommunityToolkit.Mvvm.Input;
using ParatiePlus.Command;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Properties;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.ContextMenu
{
    /// <summary>
    /// Contextmenu
    /// </summary>
    public class RakerContextMenu
    {
        #region variable declaration
        /// <summary>
        /// Each field stays null until its command property is first read, and then caches that
        /// RelayCommand.
        /// </summary>
        private RelayCommand _removeCommand;
        private RelayCommand _addDetailsCommand;
        private RelayCommand _cloneCommand;
        private RelayCommand _disableCommand;
        private RelayCommand _enableCommand;

        /// <summary>
        /// Represent the figure that has calls context menu
        /// </summary>
        public RakerFigure Figure { get; set; }

        #endregion variable declaration



        #region constructor

        /// <summary>
        /// Initialize a new contextmenu
        /// </summary>
        public RakerContextMenu(RakerFigure figure) : this(figure, null)
        {
        }

        /// <summary>
        /// Initialize a new contextmenu
        /// </summary>
        public RakerContextMenu(RakerFigure figure, Shape shape)
        {
            Figure = figure;
            
            MenuItem addDetailsMenuItem = new MenuItem();
            addDetailsMenuItem.Command = AddDetailsCommand;
            addDetailsMenuItem.Header = GlobalRes.AddDetailsCommand;

            MenuItem removeMenuItem = new MenuItem();
            removeMenuItem.Command = RemoveCommand;
            removeMenuItem.Header = GlobalRes.RemoveCommand;

            MenuItem cloneMenuItem = new MenuItem();
            cloneMenuItem.Command = CloneCommand;
            cloneMenuItem.Header = GlobalRes.Copy;

            MenuItem disableMenuItem = new MenuItem();
            disableMenuItem.Command = DisableCommand;
            disableMenuItem.Header = GlobalRes.DisableNextStages;

            MenuItem enableMenuItem = new MenuItem();
            enableMenuItem.Command = EnableCommand;
            enableMenuItem.Header = GlobalRes.EnableNextStages;

            // Without a shape, the menu is placed on ShapeList[0], which must exist. A new
            // ContextMenu replaces the target's previous menu.
            if (shape == null)
            {
                Figure.ShapeList[0].ContextMenu = new System.Windows.Controls.ContextMenu();
                Figure.ShapeList[0].ContextMenu.Items.Add(addDetailsMenuItem);
                Figure.ShapeList[0].ContextMenu.Items.Add(removeMenuItem);
                Figure.ShapeList[0].ContextMenu.Items.Add(cloneMenuItem);
                Figure.ShapeList[0].ContextMenu.Items.Add(disableMenuItem);
                Figure.ShapeList[0].ContextMenu.Items.Add(enableMenuItem);
            }
            else
            {
                shape.ContextMenu = new System.Windows.Controls.ContextMenu();
                shape.ContextMenu.Items.Add(addDetailsMenuItem);
                shape.ContextMenu.Items.Add(removeMenuItem);
                shape.ContextMenu.Items.Add(cloneMenuItem);
                shape.ContextMenu.Items.Add(disableMenuItem);
                shape.ContextMenu.Items.Add(enableMenuItem);
            }

        }

        #endregion constructor



        #region destructor

        ~RakerContextMenu()
        {

        }

        #endregion destructor



        #region commands
        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public RelayCommand RemoveCommand => _removeCommand ?? (_removeCommand =
            new RelayCommand(ExecuteRemoveCommand));

        /// <summary>
        /// Execute remove
        /// </summary>
        private void ExecuteRemoveCommand()
        {
            Raker raker = Figure.ModelObject as Raker;
            // Deletion needs a Raker model object and a Yes answer. Unlike the geopile menu, no
            // tieback detach follows.
            if (raker != null && MessageBox.Show(GlobalRes.MessageBox_DeleteElement, GlobalRes.MessageBox_Warning,
                    MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
            {
                CommandManager.RegisterActionRequest(new DeleteBaseStructuralElementAction(raker));
            }
        }
        
        /// <summary>
        /// RelayCommand Raker Add Details
        /// </summary>
        public RelayCommand AddDetailsCommand => _addDetailsCommand ?? (_addDetailsCommand =
            new RelayCommand(ExecuteAddDetailsCommand));

        /// <summary>
        /// Execute add details
        /// </summary>
        private void ExecuteAddDetailsCommand()
        {
            // A RakerTO cannot take details, so the user is warned and nothing else happens.
            if (Figure.ModelObject is RakerTO)
            {
                System.Windows.MessageBox.Show(GlobalRes.AddDetailsWarning, "Add detail", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }


           // The cast yields null for any other model type, and that null is passed on as it is.
           ServiceLocator.RakerService.AddDetails(Figure.ModelObject as Raker, true);
        }
        public RelayCommand CloneCommand => _cloneCommand ?? (_cloneCommand =
            new RelayCommand(ExecuteCloneCommand));

        /// <summary>
        /// Execute clone
        /// </summary>
        private void ExecuteCloneCommand()
        {
            Raker raker = Figure.ModelObject as Raker;
            if (raker != null)
            {
                Wall wall = null;
                // The copy's wall is resolved by Id through the main model service. It stays null
                // when the source raker has no wall.
                if (raker.Wall != null)
                {
                    wall = ServiceLocator.MainModelService.GetWallById(raker.Wall.Id);
                }
                
                // The copy is added to the stage current at click time, with the clicked raker as
                // its source.
                CommandManager.RegisterActionRequest(new AddRakerAction(wall, ServiceLocator.ApplicationService.CurrentStage, raker));
            }
        }

        /// <summary>
        /// RelayCommand Disable in next stages
        /// </summary>
        public RelayCommand DisableCommand => _disableCommand ?? (_disableCommand =
            new RelayCommand(ExecuteDisableCommand));

        /// <summary>
        /// Execute RelayCommand Disable in next stages
        /// </summary>
        private void ExecuteDisableCommand()
        {
            // false deactivates the raker in the current and all later stages.
            SetActiveFlag(false);
        }

        /// <summary>
        /// RelayCommand Enable in next stages
        /// </summary>
        public RelayCommand EnableCommand => _enableCommand ?? (_enableCommand =
            new RelayCommand(ExecuteEnableCommand));

        /// <summary>
        /// Execute RelayCommand Enable in next stages
        /// </summary>
        private void ExecuteEnableCommand()
        {
            SetActiveFlag(true);
        }

        #endregion COMMANDS


        /// <summary>
        /// Works like the geopile version without the tieback step: it sets Active to status in
        /// each stage-dependent entry from the current stage to the end, then queues one modify
        /// action.
        /// </summary>
        private void SetActiveFlag(bool status)
        {

            // A RakerTO is used directly, and a Raker is converted. Any other model object leaves
            // to null and the method does nothing.
            RakerTO to = Figure.ModelObject as RakerTO;
            if (to == null)
            {
                to = RakerTO.CreateTO(Figure.ModelObject as Raker);
            }

            if (to != null)
            {
       
                Stage currentStage = ServiceLocator.ApplicationService.CurrentStage;
                DesignSection designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();

                StageRakerDependentDataTO sdTO = StageRakerDependentDataTO.CreateTO(to);
                RakerStageDependentData sdata = null;

                // The start is the current stage's index in the design section. For example, with
                // five stages and the third one current, only stages three to five are changed;
                // stages without data are skipped.
                for (int i = designSection.StageList.IndexOf(currentStage); i < designSection.StageList.Count; i++)
                {
                    if (sdTO.Data.TryGetValue(designSection.StageList[i], out sdata))
                    {
                        sdata.Active = status;
                    }
                }

                // The change reaches the model only through this queued action.
                CommandManager.RegisterActionRequest(new ModifyRakerTOAction(to, sdTO));
            }
        }

    }
}
