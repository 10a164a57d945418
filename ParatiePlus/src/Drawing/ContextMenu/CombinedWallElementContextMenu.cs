/*
 * Builds a WPF context menu for a combined wall figure and links its items to six relay commands
 * that are created on first use. The constructor reads each command property, so each command is
 * built once and kept in its field. The menu goes on a given shape or on the figure's first shape.
 * The commands read Figure.ModelObject only when they run, so they act on whatever the figure
 * holds at click time. Remove, copy and enable/disable register actions with CommandManager
 * instead of changing the model directly, while add details calls a service and show section opens
 * a modal dialog.
 */
using ParatiePlusModel.Model.ModelObject;
using log4net;
using ParatiePlus.Command;
using ParatiePlus.Drawing.Figure;
using ParatiePlusLocalization;
using System;
using System.Windows.Controls;
using CommunityToolkit.Mvvm.Input;
using ParatiePlus.Util;
using System.Windows;
using System.Windows.Shapes;
using ParatiePlus.Drawing.Util;
using ParatiePlusModel.Model;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;

namespace ParatiePlus.Drawing.ContextMenu
{
    /// <summary>
    /// Context menu for a combined wall element. The model object may be the model class or its
    /// transfer subclass, and each command handles these cases differently.
    /// </summary>
    public class CombinedWallElementContextMenu
    {
        #region Campi privati

        /// <summary>
        /// Each field stays null until its property is first read; after that the same command
        /// instance is returned on every read and is never reset.
        /// </summary>
        private CommunityToolkit.Mvvm.Input.RelayCommand _removeCommand;

        private CommunityToolkit.Mvvm.Input.RelayCommand _addDetailsCommand;

        private CommunityToolkit.Mvvm.Input.RelayCommand _showCageCommand;

        private CommunityToolkit.Mvvm.Input.RelayCommand _cloneCommand;

        private CommunityToolkit.Mvvm.Input.RelayCommand _disableCommand;

        private CommunityToolkit.Mvvm.Input.RelayCommand _enableCommand;

        #endregion

        /// <summary>
        /// Every command reads this property when it runs, not when it is built, so assigning a new
        /// figure changes what the existing commands act on.
        /// </summary>
        public CombinedWallElementFigure Figure { get; set; }

        /// <summary>
        /// Passing a null shape sends the menu to ShapeList[0] in the main constructor.
        /// </summary>
        public CombinedWallElementContextMenu(CombinedWallElementFigure figure) : this(figure, null)
        {

        }

        /// <summary>
        /// With no shape the menu goes on the figure's first shape, so ShapeList must not be empty.
        /// </summary>
        public CombinedWallElementContextMenu(CombinedWallElementFigure figure, Shape shape)
        {            
            this.Figure = figure;

            // Reading AddDetailsCommand and the other command properties here is what creates the
            // commands. Each constructor call makes its own set of menu items, because a WPF item
            // can belong to only one menu.
            System.Windows.Controls.MenuItem addDetailsMenuItem = new System.Windows.Controls.MenuItem();
            addDetailsMenuItem.Command = AddDetailsCommand;
            addDetailsMenuItem.Header = GlobalRes.AddDetailsCommand;
            System.Windows.Controls.MenuItem removeMenuItem = new System.Windows.Controls.MenuItem();
            removeMenuItem.Command = RemoveCommand;
            removeMenuItem.Header = GlobalRes.RemoveCommand;
            System.Windows.Controls.MenuItem showCageMenuItem = new System.Windows.Controls.MenuItem();
            showCageMenuItem.Command = ShowCageCommand;
            showCageMenuItem.Header = GlobalRes.ShowSectionAndRebars;
            System.Windows.Controls.MenuItem cloneMenuItem = new System.Windows.Controls.MenuItem();
            cloneMenuItem.Command = CloneCommand;
            cloneMenuItem.Header = GlobalRes.Copy;
            System.Windows.Controls.MenuItem disableMenuItem = new System.Windows.Controls.MenuItem();
            disableMenuItem.Command = DisableCommand;
            disableMenuItem.Header = GlobalRes.DisableNextStages;
            System.Windows.Controls.MenuItem enableMenuItem = new System.Windows.Controls.MenuItem();
            enableMenuItem.Command = EnableCommand;
            enableMenuItem.Header = GlobalRes.EnableNextStages;

            // Both branches add the same items in the same order and differ only in which element
            // receives the menu; assigning a new ContextMenu replaces any menu the target already
            // had.
            if(shape == null)
            {
                Figure.ShapeList[0].ContextMenu = new System.Windows.Controls.ContextMenu();
                // Add details and show section appear only when the application enables versions
                // 19 and 20; the other four items are always added.
                if (ServiceLocator.ApplicationService.EnableForVersion(19))
                {
                    Figure.ShapeList[0].ContextMenu.Items.Add(addDetailsMenuItem);
                }
                if (ServiceLocator.ApplicationService.EnableForVersion(20))
                {
                    Figure.ShapeList[0].ContextMenu.Items.Add(showCageMenuItem);
                }
                Figure.ShapeList[0].ContextMenu.Items.Add(removeMenuItem);
                Figure.ShapeList[0].ContextMenu.Items.Add(cloneMenuItem);
                Figure.ShapeList[0].ContextMenu.Items.Add(disableMenuItem);
                Figure.ShapeList[0].ContextMenu.Items.Add(enableMenuItem);
            }
            else
            {
                shape.ContextMenu = new System.Windows.Controls.ContextMenu();
                if (ServiceLocator.ApplicationService.EnableForVersion(19))
                {
                    shape.ContextMenu.Items.Add(addDetailsMenuItem);
                }
                if (ServiceLocator.ApplicationService.EnableForVersion(20))
                {
                    shape.ContextMenu.Items.Add(showCageMenuItem);
                }
                shape.ContextMenu.Items.Add(removeMenuItem);
                shape.ContextMenu.Items.Add(cloneMenuItem);
                shape.ContextMenu.Items.Add(disableMenuItem);
                shape.ContextMenu.Items.Add(enableMenuItem);
            }
        }

        ~CombinedWallElementContextMenu()
        {
        }


        /// <summary>
        /// Removal acts only when the model object is a CombinedWallElement, which also covers the
        /// transfer subclass; for any other object the command does nothing.
        /// </summary>
        public CommunityToolkit.Mvvm.Input.RelayCommand RemoveCommand
        {
            get
            {
                return _removeCommand
                    ?? (_removeCommand = new CommunityToolkit.Mvvm.Input.RelayCommand(
                    () =>
                    {
                        // The service check runs before the confirmation, so a blocked removal
                        // never asks the user.
                        if (Figure.ModelObject is CombinedWallElement)
                        {
                            if(!ServiceLocator.WallElementService.CheckIfCanRemoveBaseWallElement(Figure.ModelObject as CombinedWallElement, true))
                            {
                                return;
                            }
                            MessageBoxResult choice = System.Windows.MessageBox.Show(GlobalRes.MessageBox_DeleteElement, GlobalRes.MessageBox_Warning, MessageBoxButton.YesNo, MessageBoxImage.Warning);
                            if (choice != MessageBoxResult.Yes)
                            {
                                return;
                            }

                            // This cast cannot yield null here, because the type test above has
                            // already passed.
                            CombinedWallElement modelObjectForCommand = Figure.ModelObject as CombinedWallElement;

                            // The deletion goes through a registered action and does not touch the
                            // model directly.
                            DeleteBaseStructuralElementAction deleteWallElementTOAction = new DeleteBaseStructuralElementAction(modelObjectForCommand);
                            CommandManager.RegisterActionRequest(deleteWallElementTOAction);
                        }
                    })
                    );
            }
        }

        /// <summary>
        /// The transfer test must come first: a CombinedWallElementTO is also a
        /// CombinedWallElement, so the cast in the else branch would otherwise accept it.
        /// </summary>
        public CommunityToolkit.Mvvm.Input.RelayCommand AddDetailsCommand
        {
            get
            {
                return _addDetailsCommand
                    ?? (_addDetailsCommand = new CommunityToolkit.Mvvm.Input.RelayCommand(
                    () =>
                    {
                        // A transfer object is only warned about and never passed to AddDetails.
                        if(Figure.ModelObject is CombinedWallElementTO)
                        {
                            System.Windows.MessageBox.Show(GlobalRes.AddDetailsWarning, "Add detail", MessageBoxButton.OK, MessageBoxImage.Warning);
                        }
                        else
                        {
                            ServiceLocator.CombinedWallElementService.AddDetails(Figure.ModelObject as CombinedWallElement, true);
                        }
                        
                    })
                    );
            }
        }

        /// <summary>
        /// Opens the section and rebar view for the element. If the model object is not a
        /// CombinedWallElement, the cast gives null and nothing opens.
        /// </summary>
        public CommunityToolkit.Mvvm.Input.RelayCommand ShowCageCommand
        {
            get
            {
                return _showCageCommand
                    ?? (_showCageCommand = new CommunityToolkit.Mvvm.Input.RelayCommand(
                    () =>
                    {
                        CombinedWallElement combinedWallElement = Figure.ModelObject as CombinedWallElement;
                        CombinedWallElement tempWallElement = null;

                        if(combinedWallElement != null)
                        {
                            // The section view is given a model object, so a transfer object is
                            // converted first.
                            if(combinedWallElement is CombinedWallElementTO)
                            {
                                tempWallElement = CombinedWallElementTO.CreateMO(combinedWallElement as CombinedWallElementTO);
                            }
                            else
                            {
                                tempWallElement = combinedWallElement;
                            }

                            CurrentWallSectionView currentWallSectionView = new CurrentWallSectionView(tempWallElement);
                            // ShowDialog blocks until the user closes the view.
                            currentWallSectionView.ShowDialog();
                        }
                    })
                    );
            }
        }

        /// <summary>
        /// The copy command registers an add action with three values: the wall looked up again,
        /// the current stage, and the existing element as its source.
        /// </summary>
        public CommunityToolkit.Mvvm.Input.RelayCommand CloneCommand
        {
            get
            {
                return _cloneCommand
                    ?? (_cloneCommand = new CommunityToolkit.Mvvm.Input.RelayCommand(
                    () =>
                    {
                        CombinedWallElement combinedWallElement = Figure.ModelObject as CombinedWallElement;
                        if (combinedWallElement != null)
                        {
                            // Stays null when the element has no wall, and the action then
                            // receives a null wall.
                            Wall wall = null;
                            if (combinedWallElement.Wall != null)
                            {
                                // Looks the wall up again by id so the new element is tied to the
                                // wall held by the main model.
                                wall = ServiceLocator.MainModelService.GetWallById(combinedWallElement.Wall.Id);
                            }
                            AddCombinedWallElementAction addWallElementAction = new AddCombinedWallElementAction(wall, ServiceLocator.ApplicationService.CurrentStage, combinedWallElement);
                            CommandManager.RegisterActionRequest(addWallElementAction);
                        }
                    })
                    );
            }
        }

        /// <summary>
        /// Disable and enable share SetActiveFlag and differ only in the flag they pass, false here
        /// and true below.
        /// </summary>
        public CommunityToolkit.Mvvm.Input.RelayCommand DisableCommand
        {
            get
            {
                return _disableCommand
                    ?? (_disableCommand = new CommunityToolkit.Mvvm.Input.RelayCommand(
                    () =>
                    {
                        SetActiveFlag(false);
                    })
                    );
            }
        }

        public CommunityToolkit.Mvvm.Input.RelayCommand EnableCommand
        {
            get
            {
                return _enableCommand
                    ?? (_enableCommand = new CommunityToolkit.Mvvm.Input.RelayCommand(
                    () =>
                    {
                        SetActiveFlag(true);
                    })
                    );
            }
        }

        /// <summary>
        /// Sets Active from the current stage through the last stage. Stages with no entry for the
        /// element are skipped. Earlier stages keep their flag.
        /// </summary>
        private void SetActiveFlag(bool status)
        {
            // When the figure already holds a transfer object, that same instance is edited and
            // passed to the action.
            CombinedWallElementTO combinedWallSectionAdvancedTO = Figure.ModelObject as CombinedWallElementTO;
            // When the figure holds a model object, a transfer copy is made so edits reach the
            // model only through the action.
            if(combinedWallSectionAdvancedTO == null)
            {
                combinedWallSectionAdvancedTO = CombinedWallElementTO.CreateTO(Figure.ModelObject as CombinedWallElement);
            }
            // Nothing is registered when no transfer object could be obtained.
            if (combinedWallSectionAdvancedTO != null)
            {

                // The current stage is the start of the range. Its position is looked up in the
                // current design section's StageList, and that list's order decides which stages
                // count as later.
                Stage selectedStage = ServiceLocator.ApplicationService.CurrentStage;
                DesignSection designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();

                // The flags are changed on this per-stage copy built from the transfer object,
                // which is keyed by Stage, and not on the element's own data.
                StageCombinedWallElementDependentDataTO stageCombinedWallElementDependentDataTO = StageCombinedWallElementDependentDataTO.CreateTO(combinedWallSectionAdvancedTO);
                CombinedWallElementStageDependentData combinedWallElementStageDependentData = null;

                // For example, with five stages and the current stage at index 2, the loop visits
                // indices 2, 3 and 4 and leaves indices 0 and 1 unchanged.
                for (int i = designSection.StageList.IndexOf(selectedStage); i < designSection.StageList.Count; i++)
                {
                    if (stageCombinedWallElementDependentDataTO.Data.TryGetValue(designSection.StageList[i], out combinedWallElementStageDependentData))
                    {
                        combinedWallElementStageDependentData.Active = status;
                    }
                }

                // A single action carries both the element copy and the edited per-stage data, so
                // one registration applies the whole range of stages.
                ModifyCombinedWallElementTOAction tempAction = new ModifyCombinedWallElementTOAction(combinedWallSectionAdvancedTO, stageCombinedWallElementDependentDataTO);
                CommandManager.RegisterActionRequest(tempAction);
            }
        }
    }
}
