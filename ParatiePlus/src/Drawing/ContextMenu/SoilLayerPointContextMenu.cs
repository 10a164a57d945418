/*
 * Builds the menu for a soil layer point handle, with items to modify and to delete the point. The
 * constructor looks up the point's layer in the stratigraphy of the current stage's parent design
 * section, using the handle's layer Id. It disables delete when IsEdgePoint reports the point as
 * an edge point. Delete registers DeleteSoilLayerPointAction. Modify opens
 * SoilLayerPointPropertyView as a modal dialog centered on screen. Both commands look up the layer
 * again when they run instead of keeping the one found during construction.
 */
using CommunityToolkit.Mvvm.Input;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ParatiePlus.Drawing.ContextMenu
{
    public class SoilLayerPointContextMenu
    {
        public SoilLayerPointContextMenu(Figure.SoilLayerPointHandle figure) : this(figure, null)
        {
        }
        public SoilLayerPointContextMenu(Figure.SoilLayerPointHandle figure, System.Windows.Shapes.Shape? shape)
        {
            Figure = figure;

            Stratigraphy s = ServiceLocator.ApplicationService.CurrentStage.Parent.Stratigraphy;
            // The layer found here is used only to decide whether delete is enabled.
            var soilLayer = ServiceLocator.MainModelService.GetSoilLayer(s.Id, Figure.SoilLayerTO.Id);

            var modifyPointMenuItem = new MenuItem
            {
                Command = ModifyPointCommand,
                Header = SoilLayerFigureRes.ModifyPointCommand,
            };

            var deletePointMenuItem = new MenuItem
            {
                Command = DeletePointCommand,
                Header = SoilLayerFigureRes.DeletePointCommand,
            };

            // With a null shape the menu is attached to the handle's own Shape.
            if (shape == null)
            {
                Figure.Shape.ContextMenu = new System.Windows.Controls.ContextMenu();
                Figure.Shape.ContextMenu.Items.Add(modifyPointMenuItem);
                Figure.Shape.ContextMenu.Items.Add(deletePointMenuItem);
            }
            else
            {
                shape.ContextMenu = new System.Windows.Controls.ContextMenu();
                shape.ContextMenu.Items.Add(modifyPointMenuItem);
                shape.ContextMenu.Items.Add(deletePointMenuItem);
            }

            // When the layer is not found, delete stays enabled. This check runs only once, when
            // the menu is built.
            if (soilLayer != null && IsEdgePoint(soilLayer, Figure.CenterP))
            {
                deletePointMenuItem.IsEnabled = false;
            }
        }

        #region Fields
        #endregion

        ~SoilLayerPointContextMenu()
        {

        }

        #region Resource

        public Figure.SoilLayerPointHandle Figure { get; set; }

        #endregion Resource

        #region Command

        private RelayCommand? _deletePointCommand;

        /// <summary>
        /// Gets the DeletePointCommand.
        /// </summary>
        public RelayCommand DeletePointCommand =>
            _deletePointCommand
            ?? (_deletePointCommand = new RelayCommand(ExecuteDeletePointCommand));

        /// <summary>
        /// Method to invoke when the DeletePointCommand command is executed.
        /// </summary>
        private void ExecuteDeletePointCommand()
        {
            Stratigraphy s = ServiceLocator.ApplicationService.CurrentStage.Parent.Stratigraphy;
            // The point is passed as the handle's CenterP, the same value IsEdgePoint checked.
            Command.CommandManager.RegisterActionRequest(new Command.DeleteSoilLayerPointAction(ServiceLocator.MainModelService.GetSoilLayer(s.Id, Figure.SoilLayerTO.Id), Figure.CenterP));
        }

        private RelayCommand? _modifyPointCommand;

        /// <summary>
        /// Gets the ModifyPointCommand.
        /// </summary>
        public RelayCommand ModifyPointCommand =>
            _modifyPointCommand
            ?? (_modifyPointCommand = new RelayCommand(ExecuteModifyPointCommand));

        /// <summary>
        /// Method to invoke when the ModifyPointCommand command is executed.
        /// </summary>
        private void ExecuteModifyPointCommand()
        {
            Stratigraphy s = ServiceLocator.ApplicationService.CurrentStage.Parent.Stratigraphy;
            SoilLayer sl = ServiceLocator.MainModelService.GetSoilLayer(s.Id, Figure.SoilLayerTO.Id);
            var view = new SoilLayerPointPropertyView(s, sl, Figure.CenterP)
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
            };
            // ShowDialog blocks until the property window is closed.
            view.ShowDialog();
        }

        /// <summary>
        /// LENS: every point counts as an edge when the layer has 3 or fewer points, whichever
        /// point is checked. POLYLINE: the first point and the last three count. With 6 points,
        /// indices 0, 3, 4 and 5 are edges and 1 and 2 are not. HORIZONTAL: only the first and last
        /// points count. Any other layer type returns false. Points are matched with IndexOf.
        /// </summary>
        private bool IsEdgePoint(SoilLayer soilLayer, PointXZ point)
        {
            if (soilLayer.SoilLayerType == SoilLayerTypeEnum.LENS)
            {
                if (soilLayer.Points.Count <= 3)
                    return true;
                return false;
            }
            else if(soilLayer.SoilLayerType == SoilLayerTypeEnum.POLYLINE)
            {
                if (soilLayer.Points.IndexOf(point) == 0
                || soilLayer.Points.IndexOf(point) == soilLayer.Points.Count - 3
                || soilLayer.Points.IndexOf(point) == soilLayer.Points.Count - 2
                || soilLayer.Points.IndexOf(point) == soilLayer.Points.Count - 1)
                    return true;
            }
            else if (soilLayer.SoilLayerType == SoilLayerTypeEnum.HORIZONTAL)
            {
                if (soilLayer.Points.IndexOf(point) == 0
                || soilLayer.Points.IndexOf(point) == soilLayer.Points.Count - 1
                    )
                    return true;
            }

            return false;
        }

        #endregion Command
    }
}
