/*
 * Builds the right-click menu for a slip restraint figure and turns each choice into an action
 * request sent to CommandManager. The constructor binds one MenuItem per command to lazily created
 * RelayCommand properties and attaches the items to a new ContextMenu, either on the given shape
 * or on the figure's first shape. Remove, copy and add-details act on Figure.ModelObject directly.
 * Enable and disable share SetActiveFlag, which rewrites stage-dependent data from the current
 * stage onward and submits it as a single modify action.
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
    public class CslipContextMenu
    {
        /// <summary>
        /// Every handler reads ModelObject from this figure. The handlers check whether it is a
        /// SlipRestraint or a SlipRestraintTO and act differently for each.
        /// </summary>
        public SlipRestraintFigure Figure { get; set; }

        /// <summary>
        /// Passes a null shape on, so the menu is attached to the figure's first shape.
        /// </summary>
        public CslipContextMenu(SlipRestraintFigure figure) : this(figure, null)
        {
           
        }
        public CslipContextMenu(SlipRestraintFigure figure, Shape? shape)
        {
            Figure = figure;
            // Reading the command properties here creates each RelayCommand now, so every item is
            // bound to this instance's handlers.
            MenuItem addDetailsMenuItem = new MenuItem
            {
                Command = AddDetailsCommand,
                Header = GlobalRes.AddDetailsCommand
            };
            MenuItem removeMenuItem = new MenuItem
            {
                Command = RemoveCommand,
                Header = GlobalRes.RemoveCommand
            };
            MenuItem copyMenuItem = new MenuItem
            {
                Command = CloneCommand,
                Header = GlobalRes.Copy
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



            // With no shape given the menu goes on ShapeList[0], so the figure needs at least one
            // shape. Any ContextMenu already on the target is replaced, not extended.
            if (shape == null)
            {
                Figure.ShapeList[0].ContextMenu = new System.Windows.Controls.ContextMenu();
                // The add-details item appears only when EnableForVersion(19) returns true. The
                // other four items are always added, in this order.
                if (ApplicationService.EnableForVersion(19))
                {
                    Figure.ShapeList[0].ContextMenu.Items.Add(addDetailsMenuItem);
                }
                Figure.ShapeList[0].ContextMenu.Items.Add(removeMenuItem);
                Figure.ShapeList[0].ContextMenu.Items.Add(copyMenuItem);
                Figure.ShapeList[0].ContextMenu.Items.Add(disableMenuItem);
                Figure.ShapeList[0].ContextMenu.Items.Add(enableMenuItem);
            }
            else
            {
                shape.ContextMenu = new System.Windows.Controls.ContextMenu();
                if (ApplicationService.EnableForVersion(19))
                {
                    shape.ContextMenu.Items.Add(addDetailsMenuItem);
                }
                shape.ContextMenu.Items.Add(removeMenuItem);
                shape.ContextMenu.Items.Add(copyMenuItem);
                shape.ContextMenu.Items.Add(disableMenuItem);
                shape.ContextMenu.Items.Add(enableMenuItem);
            }
        }


        #region destructor
        ~CslipContextMenu()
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
        /// Does nothing unless ModelObject is a SlipRestraint. Otherwise it asks for confirmation
        /// and, on Yes, queues a delete action rather than removing the element itself.
        /// </summary>
        private void ExecuteRemoveCommand()
        {
            var slipRestraint = Figure.ModelObject as SlipRestraint;
            if (slipRestraint == null)
            {
                return;
            }
            if (System.Windows.MessageBox.Show(GlobalRes.MessageBox_DeleteElement, GlobalRes.MessageBox_Warning, MessageBoxButton.YesNo,
                    MessageBoxImage.Warning) == MessageBoxResult.Yes)
            {
                CommandManager.RegisterActionRequest(new DeleteBaseStructuralElementAction(
                    slipRestraint));
            }
        }
        #endregion
     
        #region Add details command
        private RelayCommand? _addDetailsCommand;

        public RelayCommand AddDetailsCommand =>
            _addDetailsCommand ?? (_addDetailsCommand = new RelayCommand(ExecuteAddDetailsCommand));

        /// <summary>
        /// Details are added only when the figure does not hold a SlipRestraintTO. For a transfer
        /// object a warning box is shown and nothing changes.
        /// </summary>
        private void ExecuteAddDetailsCommand()
        {
            if (Figure.ModelObject is not SlipRestraintTO)
            {
                SlipRestraintService.AddDetails(Figure.ModelObject as SlipRestraint, true);
            }
            else
            {
                System.Windows.MessageBox.Show(GlobalRes.AddDetailsWarning, "Add detail", MessageBoxButton.OK,
                    MessageBoxImage.Warning);
            }

        }
        #endregion
        
        #region Clone command
        private RelayCommand? _cloneCommand;
        public RelayCommand CloneCommand =>
            _cloneCommand ?? (_cloneCommand = new RelayCommand(ExecuteCloneCommand));

        private void ExecuteCloneCommand()
        {

            // Only a SlipRestraint model object is copied; any other ModelObject is ignored.
            if (Figure.ModelObject is SlipRestraint slipRestraint)
            {
                // The wall stays null for a restraint without a wall. Otherwise it is looked up by
                // Id in the main model, and the copy is added at the current stage.
                Wall wall = null;
                if (slipRestraint.Wall != null)
                {
                    wall = MainModelService.GetWallById(slipRestraint.Wall.Id);
                }
                CommandManager.RegisterActionRequest(new AddSlipRestraintAction(wall, ApplicationService.CurrentStage, slipRestraint));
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

        /// <summary>
        /// A status of true enables and false disables. The method works on a transfer object:
        /// ModelObject itself if it already is one, otherwise one built from the SlipRestraint. It
        /// returns early when neither yields one.
        /// </summary>
        private void SetActiveFlag(bool status)
        {
            var to = Figure.ModelObject as SlipRestraintTO;
            if (to == null)
            {
                to = TransferObject.SlipRestraintTO.CreateTO(Figure.ModelObject as SlipRestraint);
            }
            if (to == null)
            {
                return;
            }
            var currentStage = ApplicationService.CurrentStage;
            DesignSection ds = MainModelService.GetCurrentDesignSection();

            // The edits go into a stage-dependent data object built from the transfer object. Both
            // are then submitted together as one ModifySlipRestraintTOAction.
            var stageDependentData =StageSlipRestraintDependentDataTO.CreateTO(to);
            SlipRestraintStageDependentData stageData = null;
            // Only the current stage and the stages after it in StageList change; earlier stages
            // keep their flag. For example, with five stages and the current one at index 2,
            // stages 2, 3 and 4 are set, and any of these without an entry in Data is skipped.
            for (int i = ds.StageList.IndexOf(currentStage); i < ds.StageList.Count; i++)
            {
                if (stageDependentData.Data.TryGetValue(ds.StageList[i], out stageData))
                {
                    stageData.Active = status;
                }
            }
            CommandManager.RegisterActionRequest(new ModifySlipRestraintTOAction(to, stageDependentData));
        }
    }
}
