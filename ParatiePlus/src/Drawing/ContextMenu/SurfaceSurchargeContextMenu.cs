/*
 * Builds a right-click menu with copy-left, copy-right, disable-following-stages and
 * enable-following-stages items for a surface surcharge figure, and attaches it to the given shape
 * or to the figure's first shape. Each item is bound to a RelayCommand that is created the first
 * time its property is read. When run, a command reads Figure.ModelObject and passes an action to
 * CommandManager.RegisterActionRequest instead of changing the model itself. Copying sends the
 * surcharge, the current stage and a side flag. Enabling or disabling rewrites the per-stage
 * Active flag from the current stage through the last stage of the design section.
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
    public class SurfaceSurchargeContextMenu
    {
        /// <summary>
        /// Each backing field stays null until its command property is first read, which the
        /// constructor does once for every item.
        /// </summary>
        private RelayCommand? _cloneLeftCommand;
        private RelayCommand? _cloneRightCommand;
        private RelayCommand? _disableCommand;
        private RelayCommand? _enableCommand;

        /// <summary>
        /// A surface surcharge figure.
        /// </summary>
        public SurfaceSurchargeFigure Figure { get; set; }

        /// <summary>
        /// Constructor, SurfaceSurchargeContextMenu version with shape nullable
        /// </summary>
        /// <param name="figure"></param>
        public SurfaceSurchargeContextMenu(SurfaceSurchargeFigure figure) : this(figure, null) { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="figure"></param>
        /// <param name="shape"></param>
        public SurfaceSurchargeContextMenu(SurfaceSurchargeFigure figure, Shape shape)
        {

            Figure = figure;

            // Reading the command properties here creates the RelayCommand instances, so the menu
            // items and the public properties share the same command objects.
            MenuItem cloneLeftMenuItem = new MenuItem { Command = CloneLeftCommand, Header = GlobalRes.CopyLeft };
            MenuItem cloneRightMenuItem = new MenuItem { Command = CloneRightCommand, Header = GlobalRes.CopyRight };

            MenuItem disableMnuItem = new MenuItem { Command = DisableCommand, Header = GlobalRes.DisableNextStages };

            MenuItem enableMnuItem = new MenuItem { Command = EnableCommand, Header = GlobalRes.EnableNextStages };

            // Without a shape the menu goes on ShapeList[0], so the figure must hold at least one
            // shape. Assigning a new ContextMenu replaces any menu the shape already had.
            if (shape == null)
            {
                Figure.ShapeList[0].ContextMenu = new System.Windows.Controls.ContextMenu();
                Figure.ShapeList[0].ContextMenu.Items.Add(cloneLeftMenuItem);
                Figure.ShapeList[0].ContextMenu.Items.Add(cloneRightMenuItem);
                Figure.ShapeList[0].ContextMenu.Items.Add(disableMnuItem);
                Figure.ShapeList[0].ContextMenu.Items.Add(enableMnuItem);

            }
            else
            {
                shape.ContextMenu = new System.Windows.Controls.ContextMenu();
                shape.ContextMenu.Items.Add(cloneLeftMenuItem);
                shape.ContextMenu.Items.Add(cloneRightMenuItem);
                shape.ContextMenu.Items.Add(disableMnuItem);
                shape.ContextMenu.Items.Add(enableMnuItem);
            }

        }

        ~SurfaceSurchargeContextMenu() {; }

        /// <summary>
        /// CloneLeftCommand
        /// </summary>
        public RelayCommand CloneLeftCommand => _cloneLeftCommand ??= new RelayCommand(ExecuteCloneLeftCommand);
        private void ExecuteCloneLeftCommand()
        {
            // A value of true asks CloneCommand to place the copy on the left side.
            bool? left = true;
            CloneCommand(left);
        }

        private void CloneCommand(bool? left)
        {
            // ModelObject can also be a transfer object (SetActiveFlag handles one). When this
            // cast fails, nothing is registered and the menu item does nothing.
            SurfaceSurcharge surfaceSurcharge = Figure.ModelObject as SurfaceSurcharge;


            if (surfaceSurcharge != null)
            {
                // The copy is made in the stage that is current when the item is clicked, and that
                // stage may differ from the one the figure was drawn for.
                ParatiePlus.Command.CommandManager.RegisterActionRequest(new AddSurfaceSurchargeAction(ServiceLocator.ApplicationService.CurrentStage, surfaceSurcharge, left));
            }
        }

        /// <summary>
        /// CloneRightCommand
        /// </summary>
        public RelayCommand CloneRightCommand => _cloneRightCommand ??= new RelayCommand(ExecuteCloneRightCommand);
        private void ExecuteCloneRightCommand()
        {
            // A value of false selects the right side for the copy.
            bool? left = false;
            CloneCommand(left);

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
            // An existing TO is edited in place. Otherwise a TO is built from the SurfaceSurcharge
            // model object.
            SurfaceSurchargeTO surfaceSurchargeTO = Figure.ModelObject as SurfaceSurchargeTO;

            // If the selection comes from plan view, it is necessary
            // to work with a To
            if (surfaceSurchargeTO == null)
            {
                surfaceSurchargeTO = SurfaceSurchargeTO.CreateTO(Figure.ModelObject as SurfaceSurcharge);
            }

            if (surfaceSurchargeTO != null)
            {
                Stage selectedStage = ServiceLocator.ApplicationService.CurrentStage;

                DesignSection designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();

                // The loop below only changes entries of this stage-data TO. They reach the model
                // through the action registered at the end.
                StageSurfaceSurchargeDependentDataTO stageSurfaceSurchargeData = StageSurfaceSurchargeDependentDataTO.CreateTO(surfaceSurchargeTO);
                SurfaceSurchargeStageDependentData startPointStageDependentData = null;

                // The loop runs from the current stage to the end of the list, current stage
                // included. For example, with 5 stages and the current one at index 2, stages 2, 3
                // and 4 change and stages 0 and 1 keep their flags. The current stage must belong
                // to the current design section.
                for (int i = designSection.StageList.IndexOf(selectedStage); i < designSection.StageList.Count; i++)
                {
                    // Stages with no entry in Data are skipped, not created.
                    if (stageSurfaceSurchargeData.Data.TryGetValue(designSection.StageList[i], out startPointStageDependentData))
                    {
                        startPointStageDependentData.Active = status;
                    }
                }

                // One action carries the changes for all affected stages.
                ParatiePlus.Command.CommandManager.RegisterActionRequest(new ModifySurfaceSurchargeTOAction(surfaceSurchargeTO, stageSurfaceSurchargeData));
            }
        }
    }


}
