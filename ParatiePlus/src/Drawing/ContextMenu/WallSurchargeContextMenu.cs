/*
 * Builds the right-click menu for a wall surcharge figure with three items: copy the surcharge,
 * and disable or enable it from the current stage onward. Copy finds the surcharge's wall by ID in
 * the main model and queues an add action with the current stage. Disable and enable share
 * SetActiveFlag, which works on a WallSurchargeTO, made from the model object when the figure does
 * not already hold one, sets Active in every stage entry from the current stage to the end of the
 * current design section, and queues a modify action.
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
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.ContextMenu
{
    public class WallSurchargeContextMenu
    {
        /// <summary>
        /// The figure whose ModelObject each command reads at click time.
        /// </summary>
        public WallSurchargeFigure Figure { get; set; }

        public WallSurchargeContextMenu(WallSurchargeFigure figure) : this(figure, null) { }
        public WallSurchargeContextMenu(WallSurchargeFigure figure, Shape shape)
        {
            this.Figure = figure;

            MenuItem cloneMenu = new MenuItem();
            cloneMenu.Command = this.CloneCommand;
            cloneMenu.Header = GlobalRes.Copy;

            MenuItem disableMenu = new MenuItem();
            disableMenu.Command = this.DisableCommand;
            disableMenu.Header = GlobalRes.DisableNextStages;
            
            MenuItem enableMenu = new MenuItem();
            enableMenu.Command = this.EnableCommand;
            enableMenu.Header = GlobalRes.EnableNextStages;

            // With no shape passed, the menu is attached to the figure's main shape; a fresh
            // ContextMenu replaces the previous one in both branches.
            if(shape == null)
            {
                this.Figure.ShapeList[ShapeListEnum.MainShape].ContextMenu = new System.Windows.Controls.ContextMenu();
                this.Figure.ShapeList[ShapeListEnum.MainShape].ContextMenu.Items.Add(cloneMenu);
                this.Figure.ShapeList[ShapeListEnum.MainShape].ContextMenu.Items.Add(disableMenu);
                this.Figure.ShapeList[ShapeListEnum.MainShape].ContextMenu.Items.Add(enableMenu);    
            }
            else
            {
                shape.ContextMenu = new System.Windows.Controls.ContextMenu();
                shape.ContextMenu.Items.Add(cloneMenu);
                shape.ContextMenu.Items.Add(disableMenu);
                shape.ContextMenu.Items.Add(enableMenu);
            }

        }

        ~WallSurchargeContextMenu()
        {
        }

        #region Commands
        private RelayCommand _cloneCommand;
        /// <summary>
        /// Built on first read and cached afterwards, so the constructor's menu item keeps this
        /// same command.
        /// </summary>
        public RelayCommand CloneCommand => _cloneCommand ?? (_cloneCommand = new RelayCommand(ExecuteCloneCommand));
        private void ExecuteCloneCommand()
        {
            WallSurcharge wallSurcharge = this.Figure.ModelObject as WallSurcharge;
            if (wallSurcharge != null)
            {
                Wall wall = null;
                if (wallSurcharge.Wall != null)
                {
                    // The wall is resolved through the main model service; a surcharge with no
                    // wall gives null to the action.
                    wall = ServiceLocator.MainModelService.GetWallById(wallSurcharge.Wall.Id);
                }
                CommandManager.RegisterActionRequest(new AddWallSurchargeAction(wall, ServiceLocator.ApplicationService.CurrentStage, wallSurcharge));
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

        private void SetActiveFlag(bool status)
        {
            // The figure's object is used directly when it is already a TO; otherwise CreateTO
            // builds one from the WallSurcharge.
            WallSurchargeTO wallSurchargeTO = this.Figure.ModelObject as WallSurchargeTO;
            if (wallSurchargeTO == null)
            {
                wallSurchargeTO = WallSurchargeTO.CreateTO(this.Figure.ModelObject as WallSurcharge);
            }

            if (wallSurchargeTO != null)
            {
                Stage currentStage = ServiceLocator.ApplicationService.CurrentStage;
                DesignSection section = ServiceLocator.MainModelService.GetCurrentDesignSection();
                StageWallSurchargeDependentDataTO stageData = StageWallSurchargeDependentDataTO.CreateTO(wallSurchargeTO);
                WallSurchargeStageDependentData data = null;

                // Visits the current stage and each later stage of the design section; with stages
                // S0 to S2 and S0 current, all three entries get the flag. Stages without an entry
                // in Data keep their value.
                for (int i = section.StageList.IndexOf(currentStage); i < section.StageList.Count; i++)
                {
                    if (stageData.Data.TryGetValue(section.StageList[i], out data))
                    {
                        data.Active = status;
                    }
                }

                // The new flags are applied only when this queued modify action runs.
                CommandManager.RegisterActionRequest(new ModifyWallSurchargeTOAction(wallSurchargeTO, stageData));
            }
        }
        #endregion
    }
}
