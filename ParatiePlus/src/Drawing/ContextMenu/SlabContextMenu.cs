/*
 * Attaches a five-item menu to a slab figure: add details, remove, copy, disable next stages and
 * enable next stages. Each item uses a RelayCommand that is created when its property is first
 * read. Remove and copy act only when the figure's model object is a Slab, and add details shows a
 * warning instead when it is a SlabTO. Enable and disable share SetActiveFlag. It builds a slab
 * transfer object and its per-stage data, changes the Active flag from the current stage to the
 * end of the design section's stage list, and registers a single ModifySlabTOAction with
 * CommandManager.
 */
using CommunityToolkit.Mvvm.Input;
using ParatiePlus.Command;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.ContextMenu
{
    public class SlabContextMenu
    {
        /// <summary>
        /// Passes a null shape, so the menu is attached to the figure's first shape.
        /// </summary>
        public SlabContextMenu(SlabFigure figure) : this(figure, null)
        {
        }
        public SlabContextMenu(SlabFigure figure, Shape? shape)
        {
            Figure = figure;

            var addDetailsMenuItem = new MenuItem
            {
                Command = AddDetailsCommand,
                Header = GlobalRes.AddDetailsCommand,
            };

            var removeMenuItem = new MenuItem
            {
                Command = RemoveCommand,
                Header = GlobalRes.RemoveCommand,
            };

            var cloneMenuItem = new MenuItem
            {
                Command = CloneCommand,
                Header = GlobalRes.Copy,
            };

            var disableMenuItem = new MenuItem
            {
                Command = DisableCommand,
                Header = GlobalRes.DisableNextStages,
            };

            var enableMenuItem = new MenuItem
            {
                Command = EnableCommand,
                Header = GlobalRes.EnableNextStages,
            };

            // Both branches add the same items in the same order. The null-shape branch needs
            // ShapeList to hold at least one shape.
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

        ~SlabContextMenu()
        {

        }

        #region Resource

        /// <summary>
        /// Every command reads the model object from Figure at execution time.
        /// </summary>
        public SlabFigure Figure { get; set; }

        #endregion Resource

        #region Command

        private RelayCommand? _removeCommand;

        /// <summary>
        /// Gets the RemoveCommand.
        /// </summary>
        public RelayCommand RemoveCommand =>
            _removeCommand
            ?? (_removeCommand = new RelayCommand(ExecuteRemoveCommand));

        /// <summary>
        /// Method to invoke when the RemoveCommand command is executed.
        /// </summary>
        private void ExecuteRemoveCommand()
        {
            // The && short-circuits, so the confirmation dialog appears only for a Slab; any other
            // model object does nothing. The delete action is registered only when the user
            // answers Yes.
            if (Figure.ModelObject is Slab s && MessageBox.Show(GlobalRes.MessageBox_DeleteElement, GlobalRes.MessageBox_Warning, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
            {
                CommandManager.RegisterActionRequest(new DeleteBaseStructuralElementAction(s));
            }
        }

        private RelayCommand? _addDetailsCommand;

        /// <summary>
        /// Gets the AddDetailsCommand.
        /// </summary>
        public RelayCommand AddDetailsCommand =>
            _addDetailsCommand
            ?? (_addDetailsCommand = new RelayCommand(ExecuteAddDetailsCommand));

        /// <summary>
        /// Method to invoke when the AddDetailsCommand command is executed.
        /// </summary>
        private void ExecuteAddDetailsCommand()
        {
            // A SlabTO model object gets a warning dialog. Any other object is passed to
            // SlabService cast as a Slab.
            if (Figure.ModelObject is not SlabTO)
            {
                ServiceLocator.SlabService.AddDetails(Figure.ModelObject as Slab, true);
            }
            else
            {
                MessageBox.Show(GlobalRes.AddDetailsWarning, "Add detail", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private RelayCommand? _cloneCommand;

        /// <summary>
        /// Gets the CloneCommand.
        /// </summary>
        public RelayCommand CloneCommand =>
            _cloneCommand
            ?? (_cloneCommand = new RelayCommand(ExecuteCloneCommand));

        /// <summary>
        /// Method to invoke when the CloneCommand command is executed.
        /// </summary>
        private void ExecuteCloneCommand()
        {
            // Copy registers an AddSlabAction in the current stage, with the existing slab passed
            // as its second argument.
            if (Figure.ModelObject is Slab s)
            {
                CommandManager.RegisterActionRequest(new AddSlabAction(ServiceLocator.ApplicationService.CurrentStage, s));
            }
        }

        private RelayCommand? _disableCommand;

        /// <summary>
        /// Gets the DisableCommand.
        /// </summary>
        public RelayCommand DisableCommand =>
            _disableCommand
            ?? (_disableCommand = new RelayCommand(ExecuteDisableCommand));

        /// <summary>
        /// Method to invoke when the DisableCommand command is executed.
        /// </summary>
        private void ExecuteDisableCommand()
        {
            // Disable and enable differ only in the flag value they pass.
            SetActiveFlag(false);
        }

        private RelayCommand? _enableCommand;

        /// <summary>
        /// Gets the EnableCommand.
        /// </summary>
        public RelayCommand EnableCommand =>
            _enableCommand
            ?? (_enableCommand = new RelayCommand(ExecuteEnableCommand));

        /// <summary>
        /// Method to invoke when the EnableCommand command is executed.
        /// </summary>
        private void ExecuteEnableCommand()
        {
            SetActiveFlag(true);
        }

        /// <summary>
        /// Sets Active to status for the current stage and every later stage of the current design
        /// section, then submits the result as one action.
        /// </summary>
        private void SetActiveFlag(bool status)
        {
            // A model object that is already a SlabTO is used directly. Otherwise a transfer
            // object is created from it as a Slab.
            SlabTO? tmp = Figure.ModelObject as SlabTO;

            if (tmp == null)
            {
                tmp = SlabTO.CreateTO(Figure.ModelObject as Slab);
            }
            Stage s = ServiceLocator.ApplicationService.CurrentStage;
            DesignSection d = ServiceLocator.MainModelService.GetCurrentDesignSection();
            // The per-stage data is built from the transfer object. It is edited in the loop and
            // then sent together with that transfer object.
            StageSlabDependentDataTO newStageData = StageSlabDependentDataTO.CreateTO(tmp!);

            // Example: with StageList [S0, S1, S2, S3] and current stage S1, startIndex is 1, so
            // S1, S2 and S3 are changed and S0 is left as it was.
            int startIndex = d.StageList.IndexOf(s);
            for (int i = startIndex; i < d.StageList.Count; i++)
            {
                // A stage with no entry in Data is skipped by TryGetValue.
                if (newStageData.Data.TryGetValue(d.StageList[i], out SlabStageDependentData stageDependentData))
                {
                    stageDependentData.Active = status;
                }
            }

            // One action covers every changed stage together.
            CommandManager.RegisterActionRequest(new ModifySlabTOAction(tmp!, newStageData));
        }

        #endregion Command
    }
}
