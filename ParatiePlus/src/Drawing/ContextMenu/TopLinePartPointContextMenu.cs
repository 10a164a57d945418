/*
 * Builds the right-click menu for one point handle of a top line part, with one item to edit the
 * point and one to delete it. The constructor binds both items to lazily created relay commands,
 * attaches the menu to the given shape or else to the handle's own shape, and disables deletion
 * when the point is the first or last of its part. Both commands look the part up again by the
 * handle's part ID when clicked, so they act on the part the main model service holds at that
 * moment.
 */
using CommunityToolkit.Mvvm.Input;
using ParatiePlus.Command;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.UI.View;
using System.Windows.Controls;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.ContextMenu
{
    public class TopLinePartPointContextMenu
    {
        /// <summary>
        /// The handle whose part ID and centre point drive both commands; it also supplies the
        /// shape that gets the menu when none is passed.
        /// </summary>
        public TopLinePartPointHandle Figure { get; set; }

        public TopLinePartPointContextMenu(TopLinePartPointHandle figure) : this(figure, null) { }
        public TopLinePartPointContextMenu(TopLinePartPointHandle figure, Shape shape)
        {
            this.Figure = figure;

            // Fetched here only to decide whether deletion is allowed; if the lookup gives null,
            // the delete item stays enabled.
            TopLinePart top = ServiceLocator.MainModelService.GetTopLinePart(this.Figure.TopLinePartID);


            MenuItem modifyPointMenu = new MenuItem();
            modifyPointMenu.Command = this.ModifyPointCommand;
            modifyPointMenu.Header = ParatiePlusLocalization.TopLinePartFigureRes.ModifyPointCommand;

            MenuItem deletePointMenu = new MenuItem();
            deletePointMenu.Command = this.DeletePointCommand;
            deletePointMenu.Header = ParatiePlusLocalization.TopLinePartFigureRes.DeletePointCommand;


            // A new ContextMenu replaces whatever menu the target shape had, and both branches add
            // the edit item before the delete item.
            if (shape == null)
            {
                this.Figure.Shape.ContextMenu = new System.Windows.Controls.ContextMenu();
                this.Figure.Shape.ContextMenu.Items.Add(modifyPointMenu);
                this.Figure.Shape.ContextMenu.Items.Add(deletePointMenu);
            }
            else
            {
                shape.ContextMenu = new System.Windows.Controls.ContextMenu();
                shape.ContextMenu.Items.Add(modifyPointMenu);
                shape.ContextMenu.Items.Add(deletePointMenu);
            }

            //This is an edge point, so we can't delete it
            if (top != null && IsEdgePoint(top, this.Figure.CenterP))
            {
                deletePointMenu.IsEnabled = false;
            }
        }

        #region Commands

        private RelayCommand _deletePointCommand;
        /// <summary>
        /// Created on first read and then cached, so the menu item bound in the constructor keeps
        /// using this same instance.
        /// </summary>
        public RelayCommand DeletePointCommand => _deletePointCommand ?? (_deletePointCommand = new RelayCommand(ExecuteDeletePointCommand));

        private void ExecuteDeletePointCommand()
        {
            // The delete is queued through CommandManager as an action, not applied here.
            CommandManager.RegisterActionRequest(new DeleteTopLinePartPointAction(ServiceLocator.MainModelService.GetTopLinePart(this.Figure.TopLinePartID), this.Figure.CenterP));
        }

        private RelayCommand _modifyPointCommand;
        public RelayCommand ModifyPointCommand => _modifyPointCommand ?? (_modifyPointCommand = new RelayCommand(ExecuteModifyPointCommand));
        private void ExecuteModifyPointCommand()
        {
            TopLinePart top = ServiceLocator.MainModelService.GetTopLinePart(this.Figure.TopLinePartID);
            TopLinePointPropertyView view_topLinePointPropertyView = new TopLinePointPropertyView(ServiceLocator.ApplicationService.CurrentStage, top, this.Figure.CenterP);
            view_topLinePointPropertyView.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;

            // Modal: the call returns only after the point property dialog is closed.
            view_topLinePointPropertyView.ShowDialog();
        }
        #endregion

        #region Helper function
        ~TopLinePartPointContextMenu()
        {
            
        }
        /// <summary>
        /// True when the point sits at index 0 or at the last index of Points; for a part with 4
        /// points, indices 0 and 3 count as edges. If the point is not found, IndexOf gives -1,
        /// which matches Count - 1 only when the list is empty.
        /// </summary>
        private bool IsEdgePoint(TopLinePart topLinePart, PointXZ point)
        {
            if (topLinePart.Points.IndexOf(point) == 0 || topLinePart.Points.IndexOf(point) == topLinePart.Points.Count - 1)
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
