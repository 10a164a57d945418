/*
 * Builds a WPF right-click menu for a spring figure and turns each menu choice into an action
 * request or a service call. The constructor creates six menu items bound to lazily created
 * RelayCommands and attaches them either to the shape passed in or to the figure's first shape.
 * Each command reads Figure.ModelObject, which may be a Spring model object or a SpringTO, and
 * sends its change through Command.CommandManager.RegisterActionRequest instead of editing the
 * model directly. The enable and disable items share one helper that walks the current design
 * section's stage list from the current stage to the last one.
 */
using CommunityToolkit.Mvvm.Input;
using OxyPlot;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.ContextMenu
{
    public class SpringContextMenu
    {
        /// <summary>
        /// Set by the constructor before any menu item is built, because the commands and
        /// CheckIfCopyToSecondWallEnabled all read it.
        /// </summary>
        public SpringFigure Figure { get; set; }

        /// <summary>
        /// Passes a null shape, so the menu lands on the figure's first shape.
        /// </summary>
        public SpringContextMenu(SpringFigure figure) : this(figure, null)
        {

        }

        public SpringContextMenu(SpringFigure figure, Shape shape)
        {
            // Must be assigned first, because the initializer for m4 calls
            // CheckIfCopyToSecondWallEnabled, which reads Figure.
            Figure = figure;
            // Create the individual MenuItems.
            MenuItem m1 = new MenuItem { Command = AddDetailsCommand, Header = ParatiePlusLocalization.GlobalRes.AddDetailsCommand };
            MenuItem m2 = new MenuItem { Command = RemoveCommand, Header = ParatiePlusLocalization.GlobalRes.RemoveCommand };
            MenuItem m3 = new MenuItem { Command = CloneCommand, Header = ParatiePlusLocalization.GlobalRes.Copy};
            // IsEnabled is computed once, here, so a wall added or removed after the menu is built
            // does not change this item until a new menu is built.
            MenuItem m4 = new MenuItem { Command = CloneToSecondWallCommand, Header = ParatiePlusLocalization.GlobalRes.CopyToSecondWall, IsEnabled = CheckIfCopyToSecondWallEnabled() };
            MenuItem m5 = new MenuItem { Command = DisableCommand, Header = ParatiePlusLocalization.GlobalRes.DisableNextStages };
            MenuItem m6 = new MenuItem { Command = EnableCommand, Header = ParatiePlusLocalization.GlobalRes.EnableNextStages };

            // With no shape given, the figure's first shape gets the menu, so ShapeList needs at
            // least one entry.
            if (shape == null)
            {
                Figure.ShapeList[0].ContextMenu = new System.Windows.Controls.ContextMenu();
                Figure.ShapeList[0].ContextMenu.Items.Add(m1);
                Figure.ShapeList[0].ContextMenu.Items.Add(m2);
                Figure.ShapeList[0].ContextMenu.Items.Add(m3);
                Figure.ShapeList[0].ContextMenu.Items.Add(m4);
                Figure.ShapeList[0].ContextMenu.Items.Add(m5);
                Figure.ShapeList[0].ContextMenu.Items.Add(m6);
            }
            else
            {
                // Any menu already on the shape is replaced by this new one.
                shape.ContextMenu = new System.Windows.Controls.ContextMenu();
                shape.ContextMenu.Items.Add(m1);
                shape.ContextMenu.Items.Add(m2);
                shape.ContextMenu.Items.Add(m3);
                shape.ContextMenu.Items.Add(m4);
                shape.ContextMenu.Items.Add(m5);
                shape.ContextMenu.Items.Add(m6);
            }
        }

        ~SpringContextMenu()
        {

        }

        /// <summary>
        /// Returns true only when the spring sits on a wall and the current design section has both
        /// a left and a right wall, since a copy needs a wall on the other side. It expects
        /// Figure.ModelObject to be a Spring.
        /// </summary>
        private bool CheckIfCopyToSecondWallEnabled()
        {
            if ((Figure.ModelObject as ParatiePlusModel.Model.ModelObject.Spring).Wall == null)
            {
                return false;
            }
            else
            {
                DesignSection designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();
                if (designSection.WallLeft != null && designSection.WallRight != null)
                {
                    return true;
                }
            }
            return false;
        }

        private RelayCommand _removeCommand;
        public RelayCommand RemoveCommand
        {
            get
            {
                // Created on first read and cached, so the constructor's binding and any later
                // read get the same command instance.
                return _removeCommand ?? (_removeCommand =
                                          new RelayCommand(ExecuteRemoveCommand));
            }
        }

        private void ExecuteRemoveCommand()
        {
            // A SpringTO or any other type gives null here, and the command then does nothing.
            ParatiePlusModel.Model.ModelObject.Spring spring = Figure.ModelObject as ParatiePlusModel.Model.ModelObject.Spring;
            if (spring != null)
            {
                MessageBoxResult res = MessageBox.Show(ParatiePlusLocalization.GlobalRes.MessageBox_DeleteElement, ParatiePlusLocalization.GlobalRes.MessageBox_Warning, MessageBoxButton.YesNo, MessageBoxImage.Warning);
                // Deletion is registered only on an explicit Yes, and No leaves the model
                // untouched.
                if (res == MessageBoxResult.Yes)
                {
                    Command.DeleteBaseStructuralElementAction action = new Command.DeleteBaseStructuralElementAction(spring);
                    Command.CommandManager.RegisterActionRequest(action);
                }
            }
        }

        private RelayCommand _addDetailsCommand;
        public RelayCommand AddDetailsCommand
        {
            get
            {
                return _addDetailsCommand ?? (_addDetailsCommand = new RelayCommand(ExecuteAddDetailsCommand));
            }
        }

        private void ExecuteAddDetailsCommand()
        {
            // Details are added only when the model object is not a SpringTO. A transfer object
            // instead gets a warning box.
            if (Figure.ModelObject as TransferObject.SpringTO is null)
            {
                ServiceLocator.SpringService.AddDetails(Figure.ModelObject as ParatiePlusModel.Model.ModelObject.Spring, true);
            }
            else
            {
                MessageBox.Show(ParatiePlusLocalization.GlobalRes.AddDetailsWarning, "Add detail", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        RelayCommand _cloneCommand;
        public RelayCommand CloneCommand
        {
            get
            {
                return _cloneCommand ?? (_cloneCommand =
                                          new RelayCommand(ExecuteCloneCommand));
            }
        }

        void ExecuteCloneCommand()
        {
            ParatiePlusModel.Model.ModelObject.Spring oldSpring = Figure.ModelObject as ParatiePlusModel.Model.ModelObject.Spring;
            if (oldSpring != null)
            {
                // Search current wall in case of displaying results
                ParatiePlusModel.Model.ModelObject.Wall currentWall = null;
                // The wall is fetched again by Id so the action gets the wall the model holds now,
                // not the reference stored on the spring. A spring with no wall passes null.
                if (oldSpring.Wall != null)
                {
                    currentWall = ServiceLocator.MainModelService.GetWallById(oldSpring.Wall.Id);
                }
                // Register the new spring creation action
                Command.AddSpringAction addAction = new Command.AddSpringAction(currentWall, ServiceLocator.ApplicationService.CurrentStage, oldSpring);

                Command.CommandManager.RegisterActionRequest(addAction);
            }
        }

        private RelayCommand _cloneToSecondWallCommand;
        public RelayCommand CloneToSecondWallCommand
        {
            get
            {
                return _cloneToSecondWallCommand ?? (_cloneToSecondWallCommand =
                                          new RelayCommand(ExecuteCloneToSecondWallCommand));
            }
        }

        void ExecuteCloneToSecondWallCommand()
        {
            ParatiePlusModel.Model.ModelObject.Spring oldSpring = Figure.ModelObject as ParatiePlusModel.Model.ModelObject.Spring;
            // The copy is edited on this transfer object, so the original spring's wall and angle
            // stay unchanged.
            TransferObject.SpringTO to = TransferObject.SpringTO.CreateTO(oldSpring);
            if (oldSpring != null)
            {
                ParatiePlusModel.Model.ModelObject.Wall newWall = null;
                if (oldSpring.Wall != null)
                {
                    // Mirrors the wall side: a LEFT wall sends the copy to the right wall, and any
                    // other placement sends it to the left wall.
                    if (ServiceLocator.MainModelService.GetWallById(oldSpring.Wall.Id).WallPlacement == ParatiePlusModel.Model.WallPlacementEnum.LEFT)
                    {
                        newWall = ServiceLocator.MainModelService.GetCurrentDesignSection().WallRight;
                    }
                    else
                    {
                        newWall = ServiceLocator.MainModelService.GetCurrentDesignSection().WallLeft;
                    }

                    to.Wall = newWall;
                    // Mirrors the direction for the opposite wall. For example, 30 becomes 150 and
                    // 150 becomes 30.
                    to.Angle.Value = 180 - to.Angle.Value;
                }

                // If the spring had no wall, newWall stays null and the copy keeps the transfer
                // object's unchanged wall and angle.
                Command.AddSpringAction addActionRight = new Command.AddSpringAction(newWall, ServiceLocator.ApplicationService.CurrentStage, TransferObject.SpringTO.CreateMO(to));

                Command.CommandManager.RegisterActionRequest(addActionRight);
            }
        }

        private RelayCommand _disableCommand;
        public RelayCommand DisableCommand
        {
            get
            {
                return _disableCommand ?? (_disableCommand =
                                          new RelayCommand(ExecuteDisableCommand));
            }
        }

        /// <summary>
        /// Clears Active from the current stage onward; see SetActiveFlag.
        /// </summary>
        private void ExecuteDisableCommand()
        {
            SetActiveFlag(false);
        }

        RelayCommand _enableCommand;
        public RelayCommand EnableCommand
        {
            get
            {
                return _enableCommand ?? (_enableCommand =
                                          new RelayCommand(ExecuteEnableCommand));
            }
        }

        private void ExecuteEnableCommand()
        {
            SetActiveFlag(true);
        }

        /// <summary>
        /// Uses the model object directly when it is already a SpringTO, and otherwise builds one
        /// from the Spring. It then builds a fresh stage-data object and edits that, not the live
        /// data.
        /// </summary>
        private void SetActiveFlag(bool status)
        {
            TransferObject.SpringTO to = Figure.ModelObject as TransferObject.SpringTO;
            if (to == null)
            {
                to = TransferObject.SpringTO.CreateTO(Figure.ModelObject as ParatiePlusModel.Model.ModelObject.Spring);
            }
            if (to != null)
            {
                ParatiePlusModel.Model.ModelObject.Stage currentStage = ServiceLocator.ApplicationService.CurrentStage;
                ParatiePlusModel.Model.ModelObject.DesignSection currentDesignSection = ServiceLocator.MainModelService.GetCurrentDesignSection();
                // Collects all edited flags into one ModifySpringTOAction, so the whole change is
                // a single request and not one request per stage.
                TransferObject.StageSpringDependentDataTO newHM = TransferObject.StageSpringDependentDataTO.CreateTO(to);
                ParatiePlusModel.Model.SpringStageDependentData currentData = null;
                // Enable from current stage to last stage
                for (int i = currentDesignSection.StageList.IndexOf(currentStage); i < currentDesignSection.StageList.Count; ++i)
                {
                    // With stages [S0, S1, S2, S3] and S1 current, i runs 1, 2, 3, so S0 is
                    // untouched. A stage with no entry in Data is skipped.
                    if (newHM.Data.TryGetValue(currentDesignSection.StageList[i], out currentData))
                    {
                        currentData.Active = status;
                    }
                }
                Command.ModifySpringTOAction action = new Command.ModifySpringTOAction(to, newHM);
                Command.CommandManager.RegisterActionRequest(action);
            }
        }
    }
}
