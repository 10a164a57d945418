/*
 * Builds the right-click menu for a geogrid figure and sends each choice to CommandManager as an
 * action request. The constructor binds MenuItems to lazily created RelayCommands and attaches
 * them to a new ContextMenu, either on the given shape or on the figure's first shape. Which items
 * appear depends on EnableForVersion(19) and on the geogrid's Single flag. Remove, add-details and
 * copy read Figure.ModelObject directly. Enable and disable share SetActiveFlag, which rewrites
 * the Active flag of stage-dependent data from the current stage to the last and submits it as one
 * modify action.
 */
using ParatiePlus.Drawing.Figure;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using static ParatiePlus.Util.ServiceLocator;
using CommunityToolkit.Mvvm.Input;
using ParatiePlus.Command;
using ParatiePlusLocalization;
using System.Windows.Controls;
using System.Windows;
using ParatiePlus.TransferObject;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.ContextMenu
{
    public class GeogridContextMenu
    {
        /// <summary>
        /// Every handler and the menu layout read ModelObject from this figure.
        /// </summary>
        public GeogridFigure Figure { get; set; }

        /// <summary>
        /// Passes a null shape on, so the menu is attached to the figure's first shape.
        /// </summary>
        public GeogridContextMenu(GeogridFigure figure) : this(figure, null)
        {

        }
        public GeogridContextMenu(GeogridFigure figure, Shape? shape)
        {
            // Figure must be set before the menu is built, because the Single check below reads
            // Figure.ModelObject as a Geogrid.
            Figure = figure;  MenuItem addDetailsMenuItem = new MenuItem
            {
                Command = AddDetailsCommand,
                Header = GlobalRes.AddDetailsCommand
            };

            MenuItem removeMenuItem = new MenuItem
            {
                Command = RemoveCommand,
                Header = GlobalRes.RemoveCommand
            };
            MenuItem disableMenuItem = new MenuItem
            {
                Command = DisableCommand,
                Header = GlobalRes.DisableNextStages
            };
            MenuItem enableMenuItem = new MenuItem
            {
                Command = EnableCommand,
                Header = GlobalRes.EnableNextStages
            };
            MenuItem copyMenuItem = new MenuItem
            {
                Command = CloneCommand,
                Header = GlobalRes.Copy
            };

            // With no shape given the menu goes on ShapeList[0], so the figure needs at least one
            // shape. Any ContextMenu already on the target is replaced, not extended.
            if (shape == null)
            {
                Figure.ShapeList[0].ContextMenu = new System.Windows.Controls.ContextMenu();
                // The add-details item appears only when EnableForVersion(19) returns true, and it
                // always comes first.
                if (ApplicationService.EnableForVersion(19))
                {
                    Figure.ShapeList[0].ContextMenu.Items.Add(addDetailsMenuItem);
                }
                Figure.ShapeList[0].ContextMenu.Items.Add(removeMenuItem);
                Figure.ShapeList[0].ContextMenu.Items.Add(disableMenuItem);
                Figure.ShapeList[0].ContextMenu.Items.Add(enableMenuItem);
                // The copy item is offered only for a geogrid whose Single flag is true. It is
                // added last, after enable.
                if ((Figure.ModelObject as Geogrid).Single)
                {
                    Figure.ShapeList[0].ContextMenu.Items.Add(copyMenuItem);
                }
            }
            else
            {
                shape.ContextMenu = new System.Windows.Controls.ContextMenu();
                if (ApplicationService.EnableForVersion(19))
                {
                    shape.ContextMenu.Items.Add(addDetailsMenuItem);
                }
                shape.ContextMenu.Items.Add(removeMenuItem);
                shape.ContextMenu.Items.Add(disableMenuItem);
                shape.ContextMenu.Items.Add(enableMenuItem);
                if ((Figure.ModelObject as Geogrid).Single)
                {
                    shape.ContextMenu.Items.Add(copyMenuItem);
                }
            }
        }


        #region destructor
        ~GeogridContextMenu()
        {
        }
        #endregion

        #region Remove command
        private RelayCommand? _removeCommand;

        /// <summary>
        /// The command is created on first access and then cached, so the menu item and any later
        /// reads share one instance.
        /// </summary>
        public RelayCommand RemoveCommand =>
            _removeCommand ?? (_removeCommand = new RelayCommand(ExecuteRemoveCommand));

        /// <summary>
        /// Does nothing unless ModelObject is a Geogrid. Otherwise it asks for confirmation and, on
        /// Yes, queues a delete action rather than removing the element itself.
        /// </summary>
        private void ExecuteRemoveCommand()
        {
            var geogrid = Figure.ModelObject as Geogrid;
            if (geogrid == null)
            {
                return;
            }
            if (System.Windows.MessageBox.Show(GlobalRes.MessageBox_DeleteElement, GlobalRes.MessageBox_Warning, MessageBoxButton.YesNo,
                    MessageBoxImage.Warning) == MessageBoxResult.Yes)
            {
                CommandManager.RegisterActionRequest(new DeleteBaseStructuralElementAction(
                    geogrid));
            }
        }
        #endregion


        #region Add details command
        private RelayCommand? _addDetailsCommand;

        public RelayCommand AddDetailsCommand =>
            _addDetailsCommand ?? (_addDetailsCommand = new RelayCommand(ExecuteAddDetailsCommand));

        /// <summary>
        /// Details are added only when the figure does not hold a GeogridTO. For a transfer object
        /// a warning box is shown and nothing changes.
        /// </summary>
        private void ExecuteAddDetailsCommand()
        {
            if (Figure.ModelObject is not GeogridTO)
            {
                GeogridService.AddDetails(Figure.ModelObject as Geogrid, true);
            }
            else
            {
                System.Windows.MessageBox.Show(GlobalRes.AddDetailsWarning, "Add detail", MessageBoxButton.OK,
                    MessageBoxImage.Warning);
            }

        }
        #endregion


        #region Disable command
        private RelayCommand? _disableCommand;

        public RelayCommand DisableCommand =>
            _disableCommand ?? (_disableCommand = new RelayCommand(ExecuteDisableCommand));

        private void ExecuteDisableCommand()
        {
            SetActiveFlag(false);
        }
        #endregion

        #region Enable command
        private RelayCommand? _enableCommand;

        public RelayCommand EnableCommand =>
            _enableCommand ?? (_enableCommand = new RelayCommand(ExecuteEnableCommand));

        private void ExecuteEnableCommand()
        {
            SetActiveFlag(true);
        }
        #endregion

        #region Clone command
        private RelayCommand? _cloneCommand;
        public RelayCommand CloneCommand =>
            _cloneCommand ?? (_cloneCommand = new RelayCommand(ExecuteCloneCommand));

        /// <summary>
        /// Copies a Geogrid model object at the current stage and passes its Single flag through.
        /// Unlike the wall-bound elements, no wall is resolved. Any other ModelObject is ignored.
        /// </summary>
        private void ExecuteCloneCommand()
        {

            if (Figure.ModelObject is Geogrid geogrid)
            {
                CommandManager.RegisterActionRequest(new AddGeogridAction(ApplicationService.CurrentStage, geogrid.Single, geogrid));
            }
        }
        #endregion
     
        /// <summary>
        /// A status of true enables and false disables. The method uses ModelObject directly if it
        /// is already a GeogridTO; otherwise it builds one from the Geogrid.
        /// </summary>
        private void SetActiveFlag(bool status)
        {
            var to = Figure.ModelObject as GeogridTO;
            if (to == null)
            {
                to = TransferObject.GeogridTO.CreateTO(Figure.ModelObject as Geogrid);
            }
            var currentStage = ApplicationService.CurrentStage;
            DesignSection ds = MainModelService.GetCurrentDesignSection();

            // The edits go into a stage-dependent data object built from the transfer object. Both
            // are then submitted together as one ModifyGeogridTOAction.
            var stageDependentData = StageGeogridDependentDataTO.CreateTO(to);
            // Only the current stage and the stages after it in StageList change. For example,
            // with three stages and the current one at index 0, all three are set; with the
            // current one at index 2, only the last is set. Stages with no entry in Data are
            // skipped.
            for (int i = ds.StageList.IndexOf(currentStage); i < ds.StageList.Count; i++)
            {
                if (stageDependentData.Data.TryGetValue(ds.StageList[i], out GeogridStageDependentData stageData))
                {
                    stageData.Active = status;
                }
            }
            CommandManager.RegisterActionRequest(new ModifyGeogridTOAction(to, stageDependentData));
        }

    }
}
