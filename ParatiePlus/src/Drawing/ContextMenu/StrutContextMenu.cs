/*
 * Builds a WPF right-click menu for a strut figure, with items to add details, remove, copy, and
 * turn the strut on or off from the current stage onward. The constructor binds five items to
 * lazily created RelayCommands and attaches them to the given shape or to the figure's first
 * shape. Each command reads Figure.ModelObject, which may be a Strut model object or a StrutTO,
 * and sends changes through Command.CommandManager.RegisterActionRequest. Enable and disable share
 * SetActiveFlag, which edits a copy of the per-stage data and registers it as one modify action.
 */
using CommunityToolkit.Mvvm.Input;
using OxyPlot;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.ContextMenu
{
    public class StrutContextMenu
    {
        /// <summary>
        /// Assigned at the start of the constructor; every command reads the model object through
        /// it.
        /// </summary>
        public StrutFigure Figure { get; set; }

        /// <summary>
        /// Passes a null shape, so the menu goes on the figure's first shape, and the add-details
        /// item is always included.
        /// </summary>
        public StrutContextMenu(StrutFigure figure) : this(figure, null)
        {

        }

        public StrutContextMenu(StrutFigure figure, Shape shape)
        {
            Figure = figure;
            // Create the individual MenuItems.
            MenuItem m1 = new MenuItem { Command = AddDetailsCommand, Header = ParatiePlusLocalization.GlobalRes.AddDetailsCommand };
            MenuItem m2 = new MenuItem { Command = RemoveCommand, Header = ParatiePlusLocalization.GlobalRes.RemoveCommand };
            MenuItem m3 = new MenuItem { Command = CloneCommand, Header = ParatiePlusLocalization.GlobalRes.Copy };
            MenuItem m4 = new MenuItem { Command = DisableCommand, Header = ParatiePlusLocalization.GlobalRes.DisableNextStages };
            MenuItem m5 = new MenuItem { Command = EnableCommand, Header = ParatiePlusLocalization.GlobalRes.EnableNextStages };

            // With no shape given, ShapeList needs at least one entry, and all five items are
            // added without the version check below.
            if (shape == null)
            {
                Figure.ShapeList[0].ContextMenu = new System.Windows.Controls.ContextMenu();
                Figure.ShapeList[0].ContextMenu.Items.Add(m1);
                Figure.ShapeList[0].ContextMenu.Items.Add(m2);
                Figure.ShapeList[0].ContextMenu.Items.Add(m3);
                Figure.ShapeList[0].ContextMenu.Items.Add(m4);
                Figure.ShapeList[0].ContextMenu.Items.Add(m5);
            }
            else
            {
                shape.ContextMenu = new System.Windows.Controls.ContextMenu();
                // On an explicit shape, the add-details item is shown only when
                // EnableForVersion(19) returns true. The other four items are always added.
                if (ServiceLocator.ApplicationService.EnableForVersion(19))
                {
                    shape.ContextMenu.Items.Add(m1);
                }
                shape.ContextMenu.Items.Add(m2);
                shape.ContextMenu.Items.Add(m3);
                shape.ContextMenu.Items.Add(m4);
                shape.ContextMenu.Items.Add(m5);
            }
        }

        ~StrutContextMenu()
        {

        }


        private RelayCommand _removeCommand;
        public RelayCommand RemoveCommand
        {
            get
            {
                // Created on first read and cached, so the item bound in the constructor and later
                // reads share one instance.
                return _removeCommand ?? (_removeCommand =
                                          new RelayCommand(ExecuteRemoveCommand));
            }
        }

        private void ExecuteRemoveCommand()
        {
            // A StrutTO or any other type gives null here, so removal does nothing for it.
            ParatiePlusModel.Model.ModelObject.Strut strut = Figure.ModelObject as ParatiePlusModel.Model.ModelObject.Strut;
            if (strut != null)
            {
                MessageBoxResult res = MessageBox.Show(ParatiePlusLocalization.GlobalRes.MessageBox_DeleteElement, ParatiePlusLocalization.GlobalRes.MessageBox_Warning, MessageBoxButton.YesNo, MessageBoxImage.Warning);
                // Only a Yes answer registers the delete action.
                if (res == MessageBoxResult.Yes)
                {
                    Command.DeleteBaseStructuralElementAction action = new Command.DeleteBaseStructuralElementAction(strut);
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
            // Details are added only when the model object is not a StrutTO. A transfer object
            // gets a warning box instead.
            if (Figure.ModelObject as TransferObject.StrutTO is null)
            {
                ServiceLocator.StrutService.AddDetails(Figure.ModelObject as ParatiePlusModel.Model.ModelObject.Strut, true);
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
            ParatiePlusModel.Model.ModelObject.Strut oldStrut = Figure.ModelObject as ParatiePlusModel.Model.ModelObject.Strut;
            if (oldStrut != null)
            {
                // Search current wall in case of displaying results
                ParatiePlusModel.Model.ModelObject.Wall currentWall = null;
                if (oldStrut.Wall != null)
                {
                    currentWall = ServiceLocator.MainModelService.GetWallById(oldStrut.Wall.Id);
                }
                // Register the new strut creation action
                Command.AddStrutAction addAction = new Command.AddStrutAction(ServiceLocator.ApplicationService.CurrentStage, oldStrut);

                Command.CommandManager.RegisterActionRequest(addAction);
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
        /// Uses the model object directly if it is a StrutTO, and otherwise converts the Strut. It
        /// then edits a freshly built stage-data object, not the live data.
        /// </summary>
        private void SetActiveFlag(bool status)
        {
            TransferObject.StrutTO to = Figure.ModelObject as TransferObject.StrutTO;
            if (to == null)
            {
                to = TransferObject.StrutTO.CreateTO(Figure.ModelObject as ParatiePlusModel.Model.ModelObject.Strut);
            }
            if (to != null)
            {
                ParatiePlusModel.Model.ModelObject.Stage currentStage = ServiceLocator.ApplicationService.CurrentStage;
                ParatiePlusModel.Model.ModelObject.DesignSection currentDesignSection = ServiceLocator.MainModelService.GetCurrentDesignSection();
                TransferObject.StageStrutDependentDataTO newHM = TransferObject.StageStrutDependentDataTO.CreateTO(to);
                // Enable from current stage to last stage
                for (int i = currentDesignSection.StageList.IndexOf(currentStage); i < currentDesignSection.StageList.Count; ++i)
                {
                    // For stages [S0, S1, S2] with S1 current, S1 and S2 get the new flag and S0
                    // keeps its value. Stages missing from Data are skipped.
                    if (newHM.Data.TryGetValue(currentDesignSection.StageList[i], out ParatiePlusModel.Model.StrutStageDependentData currentData))
                    {
                        currentData.Active = status;
                    }
                }
                // All flag edits go out as one ModifyStrutTOAction built from the transfer object
                // and the edited data.
                Command.ModifyStrutTOAction action = new Command.ModifyStrutTOAction(to, newHM);
                Command.CommandManager.RegisterActionRequest(action);
            }
        }
    }
}
