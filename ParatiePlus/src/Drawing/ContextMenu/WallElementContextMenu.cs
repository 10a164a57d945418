/*
 * Builds the right-click menu for a wall element figure and runs its seven commands: add details,
 * show section and rebars, remove, copy, create an alias geopile, and disable or enable the
 * element in later stages. The figure's ModelObject may be a plain WallElement or a WallElementTO,
 * and the commands branch on that: one converts a TO into a model object, one refuses a TO, and
 * the active-flag path works only on a TO. Model changes go through
 * CommandManager.RegisterActionRequest as actions, while dialogs are opened modally from here.
 */
using CommunityToolkit.Mvvm.Input;
using ParatiePlus.Command;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.ContextMenu
{
    public class WallElementContextMenu
    {
        /// <summary>
        /// The figure whose ModelObject each command reads when it runs, not when the menu is
        /// built.
        /// </summary>
        public WallElementFigure Figure { get; set; }

        public WallElementContextMenu(WallElementFigure figure) : this(figure, null) { }
        public WallElementContextMenu(WallElementFigure figure, Shape shape)
        {
            this.Figure = figure;

            MenuItem addDetailsMenu = new MenuItem();
            addDetailsMenu.Command = this.AddDetailsCommand;
            addDetailsMenu.Header = GlobalRes.AddDetailsCommand;

            MenuItem removeMenu = new MenuItem();
            removeMenu.Command = this.RemoveCommand;
            removeMenu.Header = GlobalRes.RemoveCommand;

            MenuItem showCageMenu = new MenuItem();
            showCageMenu.Command = this.ShowCageCommand;
            showCageMenu.Header = GlobalRes.ShowSectionAndRebars;

            MenuItem cloneMenu = new MenuItem();
            cloneMenu.Command = this.CloneCommand;
            cloneMenu.Header = GlobalRes.Copy;
            
            MenuItem generateAliasGeopileMenu = new MenuItem();
            generateAliasGeopileMenu.Command = this.CreateGeopileCommand;
            generateAliasGeopileMenu.Header = WallElementPropertyRes.Generate_Alias_Geopile;

            MenuItem disableMenu = new MenuItem();
            disableMenu.Command = this.DisableCommand;
            disableMenu.Header = GlobalRes.DisableNextStages;

            MenuItem enableMenu = new MenuItem();
            enableMenu.Command = this.EnableCommand;
            enableMenu.Header = GlobalRes.EnableNextStages;


            // With no shape passed, the menu goes on the figure's panel shape; either way a fresh
            // ContextMenu replaces the old one and the seven items keep the same order.
            if (shape == null)
            {
                this.Figure.ShapeList[ShapeListEnum.PanelShape].ContextMenu = new System.Windows.Controls.ContextMenu();
                this.Figure.ShapeList[ShapeListEnum.PanelShape].ContextMenu.Items.Add(addDetailsMenu);
                this.Figure.ShapeList[ShapeListEnum.PanelShape].ContextMenu.Items.Add(showCageMenu);
                this.Figure.ShapeList[ShapeListEnum.PanelShape].ContextMenu.Items.Add(removeMenu);
                this.Figure.ShapeList[ShapeListEnum.PanelShape].ContextMenu.Items.Add(cloneMenu);
                this.Figure.ShapeList[ShapeListEnum.PanelShape].ContextMenu.Items.Add(generateAliasGeopileMenu);
                this.Figure.ShapeList[ShapeListEnum.PanelShape].ContextMenu.Items.Add(disableMenu);
                this.Figure.ShapeList[ShapeListEnum.PanelShape].ContextMenu.Items.Add(enableMenu);
            }
            else
            {
                shape.ContextMenu = new System.Windows.Controls.ContextMenu();
                shape.ContextMenu.Items.Add(addDetailsMenu);
                shape.ContextMenu.Items.Add(showCageMenu);
                shape.ContextMenu.Items.Add(removeMenu);
                shape.ContextMenu.Items.Add(cloneMenu);
                shape.ContextMenu.Items.Add(generateAliasGeopileMenu);
                shape.ContextMenu.Items.Add(disableMenu);
                shape.ContextMenu.Items.Add(enableMenu);
            }

        }

        ~WallElementContextMenu()
        {
        }

        #region Commands

        private RelayCommand _removeCommand;
        /// <summary>
        /// Each command property builds its RelayCommand on first read and returns the cached one
        /// afterwards, so the item bound in the constructor and any later reader share it.
        /// </summary>
        public RelayCommand RemoveCommand => _removeCommand ?? (_removeCommand = new RelayCommand(ExecuteRemoveCommand));
        private void ExecuteRemoveCommand()
        {
            WallElement wallElement = this.Figure.ModelObject as WallElement;

            if (wallElement != null)
            {
                //If the element can't be removed, we do nothing
                if (!ServiceLocator.WallElementService.CheckIfCanRemoveBaseWallElement(wallElement, true))
                {
                    return;
                }

                // The removability check above runs first, so a refused element never shows this
                // prompt; only a Yes answer queues the delete action.
                if (MessageBox.Show(GlobalRes.MessageBox_DeleteElement,
                                GlobalRes.MessageBox_Warning,
                                MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                {
                    CommandManager.RegisterActionRequest(new DeleteBaseStructuralElementAction(wallElement));
                }
            }
        }

        private RelayCommand _addDetailsCommand;
        public RelayCommand AddDetailsCommand => _addDetailsCommand ?? (_addDetailsCommand = new RelayCommand(ExecuteAddDetailsCommand));
        private void ExecuteAddDetailsCommand()
        {
            // A transfer object is turned away with a warning; only a model WallElement reaches
            // the service's AddDetails.
            if (this.Figure.ModelObject is WallElementTO)
            {
                MessageBox.Show(GlobalRes.AddDetailsWarning, "Add detail", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else
            {
                ServiceLocator.WallElementService.AddDetails(this.Figure.ModelObject as WallElement, true);
            }
        }

        private RelayCommand _showCageCommand;
        public RelayCommand ShowCageCommand => _showCageCommand ?? (_showCageCommand = new RelayCommand(ExecuteShowCageCommand));
        private void ExecuteShowCageCommand()
        {
            WallElement wallElement = this.Figure.ModelObject as WallElement;
            WallElement modelWallElement = null;
            if (wallElement != null)
            {
                // WallElementTO passes the cast to WallElement, so it gets this far and is turned
                // into a model object with CreateMO; the section dialog always receives a model
                // object.
                if (wallElement is WallElementTO)
                {
                    modelWallElement = WallElementTO.CreateMO(wallElement as WallElementTO);
                }
                else
                {
                    modelWallElement = wallElement;
                }
                CurrentWallSectionView view_CurrentWallSectionView = new CurrentWallSectionView(modelWallElement);
                view_CurrentWallSectionView.ShowDialog();
            }
        }

        private RelayCommand _cloneCommand;
        public RelayCommand CloneCommand => _cloneCommand ?? (_cloneCommand = new RelayCommand(ExecuteCloneCommand));
        private void ExecuteCloneCommand()
        {
            WallElement wallElement = this.Figure.ModelObject as WallElement;
            if (wallElement != null)
            {
                Wall wall = null;
                if (wallElement.Wall != null)
                {
                    // The wall is resolved by ID through the main model service; an element with
                    // no wall passes null to the action.
                    wall = ServiceLocator.MainModelService.GetWallById(wallElement.Wall.Id);
                }
                // Queues an add action built from the resolved wall, the current stage and the
                // clicked element as its source.
                CommandManager.RegisterActionRequest(new AddWallElementAction(wall, ServiceLocator.ApplicationService.CurrentStage, wallElement));
            }
        }

        private RelayCommand _createGeopileCommand;
        public RelayCommand CreateGeopileCommand => _createGeopileCommand ?? (_createGeopileCommand = new RelayCommand(ExecuteCreateGeopileCommand));
        private void ExecuteCreateGeopileCommand()
        {
            WallElement wall = this.Figure.ModelObject as WallElement;
            if (wall != null)
            {
                string message = ActionRes.GeopileOverlappingWarning;
                string caption = ActionRes.AddGeopileAction;
                // The overlap warning is shown before anything is added and offers only OK, so the
                // user cannot cancel from here.
                System.Windows.MessageBox.Show(message, caption, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);

                // Geopile count before the request, compared with the count after it to tell
                // whether the action added one.
                int previousGeopileNumber = ServiceLocator.GeopileService.GetAllGeopilesInProject().Count;
                
                if (wall.Wall != null)
                {
                    Wall wallEntity = ServiceLocator.MainModelService.GetWallById(wall.Wall.Id);
                }
                CommandManager.RegisterActionRequest(new AddGeopileFromWallElementAction(ServiceLocator.ApplicationService.CurrentStage, wall));

                //Get actual geopile number
                int actualNumberGeopile = ServiceLocator.GeopileService.GetAllGeopilesInProject().Count;
                //Check if a new Geopile is added
                if ((actualNumberGeopile - previousGeopileNumber) > 0)
                {
                    //Then all next stages in the current phases                
                    List<Stage> stageList = ServiceLocator.ApplicationService.CurrentStage.Parent.StageList;
                    // Runs from the current stage to the end of its parent's StageList and sets
                    // the slope stability wall contribution to NO_CONTRIBUTION; stages without
                    // that property are skipped. With five stages and the current one at index 2,
                    // indices 2, 3 and 4 are visited.
                    for (int i = stageList.IndexOf(ServiceLocator.ApplicationService.CurrentStage); i < stageList.Count; ++i)
                    {
                        if (stageList[i].SlopeStabilityAnalysisProperty != null)
                        {
                            stageList[i].SlopeStabilityAnalysisProperty.WallContributions = SlopeStabilityWallContributionTypeEnum.NO_CONTRIBUTION;
                        }
                    }

                    string geopileName = "Geopile Alias of " + wall.Name;

                    // The newest geopile is taken to be the last in the project list: with 3
                    // before and 4 after, index 3 is read.
                    Geopile newGeopile = ServiceLocator.GeopileService.GetAllGeopilesInProject()[actualNumberGeopile - 1];
                    // The alias name is set first so ProposeName receives the geopile carrying it,
                    // then the name returned for the current design section overwrites it.
                    newGeopile.Name = geopileName;
                    newGeopile.Name = ServiceLocator.GeopileService.ProposeName(ServiceLocator.MainModelService.GetCurrentDesignSection(), newGeopile);

                    // Modal dialog so the user can edit the new geopile's properties right away.
                    GeopilePropertyView view_GeopilePropertyView = new GeopilePropertyView(newGeopile);
                    view_GeopilePropertyView.ShowDialog();
                }
            }
        }

        private RelayCommand _disableCommand;
        public RelayCommand DisableCommand => _disableCommand ?? (_disableCommand = new RelayCommand(ExecuteDisableCommand));
        private void ExecuteDisableCommand()
        {
            SetActiveFlag(false);
        }

        private RelayCommand _enableCommand;
        public RelayCommand EnableCommand => _enableCommand ?? (_enableCommand = new RelayCommand(ExecuteEnableCommand));
        private void ExecuteEnableCommand()
        {
            SetActiveFlag(true);
        }

        /// <summary>
        /// Shared by enable and disable; status becomes the Active flag for the current stage and
        /// every later stage that has data.
        /// </summary>
        private void SetActiveFlag(bool status)
        {
            // A figure already holding a TO is used as is; otherwise CreateTO builds one from the
            // WallElement.
            WallElementTO wallElementTO = this.Figure.ModelObject as WallElementTO;
            if (wallElementTO == null)
            {
                wallElementTO = WallElementTO.CreateTO(this.Figure.ModelObject as WallElement);
            }

            if (wallElementTO != null)
            {
                Stage currentStage = ServiceLocator.ApplicationService.CurrentStage;
                DesignSection section = ServiceLocator.MainModelService.GetCurrentDesignSection();
                // Per-stage data built from the element TO; its Data maps each stage to that
                // stage's data for the element.
                StageWallElementDependentDataTO stageData= StageWallElementDependentDataTO.CreateTO(wallElementTO);
                WallElementStageDependentData data = null;

                // Starts at the current stage's index in the design section's StageList and runs
                // to its end; stages with no entry in Data are skipped. With stages S0 to S3 and
                // S1 current, the entries for S1, S2 and S3 get the new flag while S0 keeps its
                // own.
                for (int i = section.StageList.IndexOf(currentStage); i < section.StageList.Count; i++)
                {
                    if (stageData.Data.TryGetValue(section.StageList[i], out data))
                    {
                        data.Active = status;
                    }
                }

                // The edited stage data reaches the model only through this queued modify action.
                CommandManager.RegisterActionRequest(new ModifyWallElementTOAction(wallElementTO, stageData));
            }
        }
        #endregion
    }
}
