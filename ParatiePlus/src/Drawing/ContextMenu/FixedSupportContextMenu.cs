/*
 * Builds the right-click menu for a fixed support figure and turns each choice into an action
 * request sent to CommandManager. The constructor binds five MenuItems to lazily created
 * RelayCommands and attaches them to a new ContextMenu, either on the given shape or on the
 * figure's first shape. Copy and copy-to-second-wall both queue an AddFixedSupportAction at the
 * current stage and differ only in the wall they pass. The second is greyed out unless
 * CheckIfCopyToSecondWallEnabled allows it. Enable and disable go through SetActiveFlag, which
 * rewrites stage-dependent data from the current stage to the last.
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
    public class FixedSupportContextMenu
    {

        /// <summary>
        /// Every handler and the enabled check read ModelObject from this figure.
        /// </summary>
        public FixedSupportFigure Figure { get; set; }

        /// <summary>
        /// Passes a null shape on, so the menu is attached to the figure's first shape.
        /// </summary>
        public FixedSupportContextMenu(FixedSupportFigure figure) : this(figure, null)
        {

        }
        /// <summary>
        /// Figure is assigned first because building the copy-to-second-wall item calls
        /// CheckIfCopyToSecondWallEnabled, which reads Figure.ModelObject.
        /// </summary>
        public FixedSupportContextMenu(FixedSupportFigure figure, Shape? shape)
        {
            Figure = figure;

            MenuItem removeMenuItem = new MenuItem
            {
                Command = RemoveCommand,
                Header = GlobalRes.RemoveCommand
            };
            MenuItem copyToSecondWallMenuItem = new MenuItem
            {
                Command = CloneToSecondWallCommand,
                Header = GlobalRes.CopyToSecondWall,
                IsEnabled = CheckIfCopyToSecondWallEnabled()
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

                Figure.ShapeList[0].ContextMenu.Items.Add(removeMenuItem);
                Figure.ShapeList[0].ContextMenu.Items.Add(copyMenuItem);
                // Both branches add the same five items in the same order: remove, copy, copy to
                // second wall, disable, enable.
                Figure.ShapeList[0].ContextMenu.Items.Add(copyToSecondWallMenuItem);
                Figure.ShapeList[0].ContextMenu.Items.Add(disableMenuItem);
                Figure.ShapeList[0].ContextMenu.Items.Add(enableMenuItem);
            }
            else
            {
                shape.ContextMenu = new System.Windows.Controls.ContextMenu();

                shape.ContextMenu.Items.Add(removeMenuItem);
                shape.ContextMenu.Items.Add(copyMenuItem);
                shape.ContextMenu.Items.Add(copyToSecondWallMenuItem);
                shape.ContextMenu.Items.Add(disableMenuItem);
                shape.ContextMenu.Items.Add(enableMenuItem);
            }
        }

        /// <summary>
        /// Allows the copy only when the support sits on a wall and the current design section has
        /// both a left and a right wall. A support without a wall returns false before the section
        /// is read.
        /// </summary>
        private bool CheckIfCopyToSecondWallEnabled()
        {
            if ((Figure.ModelObject as FixedSupport).Wall == null)
            {
                return false;
            }
            DesignSection ds = MainModelService.GetCurrentDesignSection();
            return ds.WallLeft != null && ds.WallRight != null;
        }

        #region destructor
        ~FixedSupportContextMenu()
        {
        }
        #endregion

        #region Remove command
        private RelayCommand? _removeCommand;

        public RelayCommand RemoveCommand =>
            _removeCommand ?? (_removeCommand = new RelayCommand(ExecuteRemoveCommand));

        /// <summary>
        /// Does nothing unless ModelObject is a FixedSupport. Otherwise it asks for confirmation
        /// and, on Yes, queues a delete action rather than removing the element itself.
        /// </summary>
        private void ExecuteRemoveCommand()
        {
            var fixedSupport = Figure.ModelObject as FixedSupport;
            if (fixedSupport == null)
            {
                return;
            }
            if (System.Windows.MessageBox.Show(GlobalRes.MessageBox_DeleteElement, GlobalRes.MessageBox_Warning, MessageBoxButton.YesNo,
                    MessageBoxImage.Warning) == MessageBoxResult.Yes)
            {
                CommandManager.RegisterActionRequest(new DeleteBaseStructuralElementAction(
                    fixedSupport));
            }
        }
        #endregion

        #region Clone command
        private RelayCommand? _cloneCommand;
        public RelayCommand CloneCommand =>
            _cloneCommand ?? (_cloneCommand = new RelayCommand(ExecuteCloneCommand));

        private void ExecuteCloneCommand()
        {

            // Only a FixedSupport model object is copied. The wall stays null for a support
            // without a wall; otherwise it is resolved by Id in the main model.
            if (Figure.ModelObject is FixedSupport fixedSupport)
            {
                Wall wall = null;
                if (fixedSupport.Wall != null)
                {
                    wall = MainModelService.GetWallById(fixedSupport.Wall.Id);
                }
                CommandManager.RegisterActionRequest(new AddFixedSupportAction(wall, ApplicationService.CurrentStage, fixedSupport));
            }
        }
        #endregion

        #region Clone to second wall command
        private RelayCommand? _cloneToSecondWallCommand;
        public RelayCommand CloneToSecondWallCommand =>
            _cloneToSecondWallCommand ?? (_cloneToSecondWallCommand = new RelayCommand(ExecuteCloneToSecondWallCommand));

        /// <summary>
        /// Copies the support onto the opposite wall. A support on the LEFT wall goes to the
        /// section's right wall, and any other placement goes to the left wall.
        /// </summary>
        private void ExecuteCloneToSecondWallCommand()
        {

            if (Figure.ModelObject is FixedSupport fixedSupport)
            {
                // A support without a wall is copied with a null wall, just as in the plain copy.
                Wall wall = null;
                if (fixedSupport.Wall != null)
                {
                    // WallPlacement is read from the wall held by the main model, found by the
                    // support's wall Id.
                    var oldWall = MainModelService.GetWallById(fixedSupport.Wall.Id);
                    if (oldWall.WallPlacement == ParatiePlusModel.Model.WallPlacementEnum.LEFT)
                    {
                        wall = MainModelService.GetCurrentDesignSection().WallRight;
                    }
                    else
                    {
                        wall = MainModelService.GetCurrentDesignSection().WallLeft;
                    }
                }
                CommandManager.RegisterActionRequest(new AddFixedSupportAction(wall, ApplicationService.CurrentStage, fixedSupport));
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
        /// ModelObject itself if it already is one, otherwise one built from the FixedSupport. It
        /// returns early when neither yields one.
        /// </summary>
        private void SetActiveFlag(bool status)
        {
            var to = Figure.ModelObject as FixedSupportTO;
            if (to == null)
            {
                to = TransferObject.FixedSupportTO.CreateTO(Figure.ModelObject as FixedSupport);
            }
            if (to == null)
            {
                return;
            }
            var currentStage = ApplicationService.CurrentStage;
            DesignSection ds = MainModelService.GetCurrentDesignSection();

            // The edits go into a stage-dependent data object built from the transfer object. Both
            // are then submitted together as one ModifyFixedSupportTOAction.
            var stageDependentData = StageFixedSupportDependentDataTO.CreateTO(to);
            FixedSupportStageDependentData stageData = null;
            // Only the current stage and the stages after it in StageList change. For example,
            // with four stages and the current one at index 1, stages 1, 2 and 3 are set and stage
            // 0 keeps its flag. Stages with no entry in Data are skipped.
            for (int i = ds.StageList.IndexOf(currentStage); i < ds.StageList.Count; i++)
            {
                if (stageDependentData.Data.TryGetValue(ds.StageList[i], out stageData))
                {
                    stageData.Active = status;
                }
            }
            CommandManager.RegisterActionRequest(new ModifyFixedSupportTOAction(to, stageDependentData));
        }

    }
}
