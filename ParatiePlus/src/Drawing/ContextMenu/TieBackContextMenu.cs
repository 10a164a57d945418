/*
 * Builds a six-item context menu for a tieback figure and attaches it to the given shape or to the
 * figure's first shape: add details, remove, copy, copy to the other wall, and disable or enable
 * in following stages. Each item is bound to a RelayCommand that is created when its property is
 * first read. Most commands read Figure.ModelObject, which can be a TieBack model object or a
 * TieBackTO, and send their change through CommandManager.RegisterActionRequest as a delete, add
 * or modify action. Add details goes instead through TieBackService.AddDetails. Whether
 * copy-to-other-wall is enabled is decided once, when the menu is built. Enable and disable change
 * the current stage and every later one.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using CommunityToolkit.Mvvm.Input;
using ParatiePlus.Command;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Drawing.ContextMenu
{
    public class TieBackContextMenu
    {
        /// <summary>
        /// Each backing field stays null until its command property is first read, which the
        /// constructor does once for every item.
        /// </summary>
        private RelayCommand? _removeCommand;
        private RelayCommand? _cloneCommand;
        private RelayCommand? _cloneToSecondWallCommand;
        private RelayCommand? _addDetailsCommand;
        private RelayCommand? _disableCommand;
        private RelayCommand? _enableCommand;

        /// <summary>
        /// A tieback figure.
        /// </summary>
        public TieBackFigure Figure { get; set; }

        /// <summary>
        /// Constructor, TieBackContextMenu version with shape nullable
        /// </summary>
        /// <param name="figure"></param>
        public TieBackContextMenu(TieBackFigure figure) : this(figure, null) { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="figure"></param>
        /// <param name="shape"></param>
        public TieBackContextMenu(TieBackFigure figure, Shape shape)
        {

            Figure = figure;

            // Reading each command property here creates its RelayCommand, so the menu items share
            // the command objects exposed publicly.
            MenuItem addDetaislMenuItem = new MenuItem { Command = AddDetailsCommand, Header = GlobalRes.AddDetailsCommand };
            MenuItem removeMenuItem = new MenuItem { Command = RemoveCommand, Header = GlobalRes.RemoveCommand };
            MenuItem cloneMenuItem = new MenuItem { Command = CloneCommand, Header = GlobalRes.Copy };
            // IsEnabled is set as a local value at construction. It does not follow later changes
            // to the walls of the design section.
            MenuItem cloneToSecondWallMenuItem = new MenuItem
            {
                Command = CloneToSecondWallCommand,
                Header = GlobalRes.CopyToSecondWall,
                IsEnabled = CheckIfCopyToSecondWallEnabled()
            };
            MenuItem disableMenuItem = new MenuItem { Command = DisableCommand, Header = GlobalRes.DisableNextStages };
            MenuItem enableMenuItem = new MenuItem { Command = EnableCommand, Header = GlobalRes.EnableNextStages };

            // Without a shape the menu goes on ShapeList[0], so the figure must hold at least one
            // shape. A new ContextMenu replaces any menu already set on the shape.
            if (shape == null)
            {
                Figure.ShapeList[0].ContextMenu = new System.Windows.Controls.ContextMenu();
                Figure.ShapeList[0].ContextMenu.Items.Add(addDetaislMenuItem);
                Figure.ShapeList[0].ContextMenu.Items.Add(removeMenuItem);
                Figure.ShapeList[0].ContextMenu.Items.Add(cloneMenuItem);
                Figure.ShapeList[0].ContextMenu.Items.Add(cloneToSecondWallMenuItem);
                Figure.ShapeList[0].ContextMenu.Items.Add(disableMenuItem);
                Figure.ShapeList[0].ContextMenu.Items.Add(enableMenuItem);

            }
            else
            {
                shape.ContextMenu = new System.Windows.Controls.ContextMenu();
                shape.ContextMenu.Items.Add(addDetaislMenuItem);
                shape.ContextMenu.Items.Add(removeMenuItem);
                shape.ContextMenu.Items.Add(cloneMenuItem);
                shape.ContextMenu.Items.Add(cloneToSecondWallMenuItem);
                shape.ContextMenu.Items.Add(disableMenuItem);
                shape.ContextMenu.Items.Add(enableMenuItem);
            }

        }

        private bool CheckIfCopyToSecondWallEnabled()
        {
            // A tieback that is not attached to a wall has no second wall to copy to, so the item
            // is disabled.
            if ((Figure.ModelObject as TieBack).Wall == null)
            {
                return false;
            }
            DesignSection ds = ServiceLocator.MainModelService.GetCurrentDesignSection();
            // Copying to the other wall needs the design section to hold both a left and a right
            // wall.
            return (ds.WallLeft != null && ds.WallRight != null);
        }
        ~TieBackContextMenu() {; }



        /// <summary>
        /// RemoveCommand
        /// </summary>
        public RelayCommand RemoveCommand => _removeCommand ??= new RelayCommand(ExecuteRemoveCommand);
        private void ExecuteRemoveCommand()
        {
            // Removal applies only to TieBack model objects. The user must confirm, and answering
            // No leaves the model unchanged.
            TieBack? tieBack = Figure.ModelObject as TieBack;

            if (tieBack != null)
            {
                if (MessageBox.Show(GlobalRes.MessageBox_DeleteElement, GlobalRes.MessageBox_Warning, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                {
                    ParatiePlus.Command.CommandManager.RegisterActionRequest(new DeleteBaseStructuralElementAction(tieBack));
                }
            }
        }

        /// <summary>
        /// CloneCommand
        /// </summary>
        public RelayCommand CloneCommand => _cloneCommand ??= new RelayCommand(ExecuteCloneCommand);
        private void ExecuteCloneCommand()
        {
            TieBack? tieBack = Figure.ModelObject as TieBack;

            if (tieBack != null)
            {
                // A tieback with no wall is copied with a null wall.
                Wall? wall = null;

                if (tieBack.Wall != null)
                {
                    // The wall is looked up by Id in the main model service, so the action
                    // receives the instance that service returns rather than tieBack.Wall itself.
                    wall = ServiceLocator.MainModelService.GetWallById(tieBack.Wall.Id);
                }

                // The existing tieback is passed as the source of the copy, which is added in the
                // stage current at click time.
                CommandManager.RegisterActionRequest(new AddTieBackAction(wall,
                                                                         ServiceLocator.ApplicationService.CurrentStage,
                                                                         null,
                                                                         tieBack));

            }
        }

        /// <summary>
        /// CloneToSecondWallCommand
        /// </summary>
        public RelayCommand CloneToSecondWallCommand => _cloneToSecondWallCommand ??= new RelayCommand(ExecuteCloneToSecondWallCommand);
        private void ExecuteCloneToSecondWallCommand()
        {
            TieBack? tieBack = Figure.ModelObject as TieBack;
            // Wall and angle edits below are made on tieBackTo. TieBackTO.CreateMO then turns it
            // back into a model object for the add action.
            TieBackTO tieBackTo = TieBackTO.CreateTO(tieBack);
            if (tieBack != null)
            {
                Wall wall = null;

                if (tieBack.Wall != null)
                {
                    // The code picks the opposite wall. A LEFT placement gives WallRight, and any
                    // other placement gives WallLeft.
                    if (ServiceLocator.MainModelService.GetWallById(tieBack.Wall.Id).WallPlacement == WallPlacementEnum.LEFT)
                    {
                        wall = ServiceLocator.MainModelService.GetCurrentDesignSection().WallRight;
                    }
                    else
                    {
                        wall = ServiceLocator.MainModelService.GetCurrentDesignSection().WallLeft;
                    }
                    // The service decides whether the target wall can take a tieback in the
                    // current stage. If it refuses, an error is shown and the method returns
                    // without registering anything.
                    if(!ServiceLocator.TieBackService.CanAddTiebackByWallAndStage(wall, ServiceLocator.ApplicationService.CurrentStage, false))
                    {
                        MessageBox.Show(GlobalRes.warning_CopyToSecondWallNotPossible, GlobalRes.MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                    tieBackTo.Wall = wall;
                    // The angle is mirrored for the opposite wall as 180 minus the angle. For
                    // example, 30 becomes 150 and 150 becomes 30.
                    tieBackTo.Angle.Value = (180 - tieBackTo.Angle.Value);
                }
    


                // When the tieback had no wall, wall stays null and the TO keeps its original wall
                // and angle, so this adds a plain copy in the current stage.
                CommandManager.RegisterActionRequest(new AddTieBackAction(wall,
                                                                         ServiceLocator.ApplicationService.CurrentStage,
                                                                         null,
                                                                         TieBackTO.CreateMO(tieBackTo)));
            }
        }

        /// <summary>
        /// AddDetailsCommand
        /// </summary>
        public RelayCommand AddDetailsCommand => _addDetailsCommand ??= new RelayCommand(ExecuteAddDetailsCommand);
        private void ExecuteAddDetailsCommand()
        {
            // Details are added only when ModelObject is not a TieBackTO. For a TO the user gets a
            // warning and nothing changes.
            if (Figure.ModelObject is not TieBackTO)
            {
                ServiceLocator.TieBackService.AddDetails(Figure.ModelObject as TieBack, true);
            }
            else { MessageBox.Show(GlobalRes.AddDetailsWarning, "Add detail", MessageBoxButton.OK, MessageBoxImage.Warning); }

        }


        /// <summary>
        /// DisableCommand
        /// </summary>
        public RelayCommand DisableCommand => _disableCommand ??= new RelayCommand(ExecuteDisableCommand);
        private void ExecuteDisableCommand()
        {
            SetActiveFlag(false);
        }

        /// <summary>
        /// EnableCommand
        /// </summary>
        public RelayCommand EnableCommand => _enableCommand ??= new RelayCommand(ExecuteEnableCommand);
        private void ExecuteEnableCommand()
        {
            SetActiveFlag(true);
        }


        private void SetActiveFlag(bool status)
        {
            // An existing TO is edited in place. Otherwise a TO is built from the TieBack model
            // object.
            TieBackTO tieBackTO = Figure.ModelObject as TieBackTO;

            // If the selection comes from plan view, it is necessary
            // to work with a To
            if (tieBackTO == null)
            {
                tieBackTO = TieBackTO.CreateTO(Figure.ModelObject as TieBack);
            }

            if (tieBackTO != null)
            {
                Stage selectedStage = ServiceLocator.ApplicationService.CurrentStage;

                DesignSection designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();

                // Only this stage-data TO is changed in the loop. The model changes through the
                // action registered afterwards.
                StageTieBackDependentDataTO stageTiebackData = StageTieBackDependentDataTO.CreateTO(tieBackTO);
                TieBackStageDependentData stageDependentData = null;

                // The loop covers the current stage and every later one. For example, with 4
                // stages and the current at index 1, stages 1, 2 and 3 change. The current stage
                // must belong to the current design section.
                for (int i = designSection.StageList.IndexOf(selectedStage); i < designSection.StageList.Count; i++)
                {
                    // Stages with no entry in Data are left out.
                    if (stageTiebackData.Data.TryGetValue(designSection.StageList[i], out stageDependentData))
                    {
                        stageDependentData.Active = status;
                    }
                }

                // One modify action carries every stage's flag change.
                ParatiePlus.Command.CommandManager.RegisterActionRequest(new ModifyTieBackTOAction(tieBackTO, stageTiebackData));
            }
        }
    }
    

}
