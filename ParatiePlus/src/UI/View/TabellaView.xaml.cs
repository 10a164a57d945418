/*
 * Code-behind for a window whose DataGrid commits each row as editing ends and then has the
 * TabellaViewModel run CheckDred. A first click on a cell that is not being edited focuses and
 * selects it.
 */
using ParatiePlus.Command;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Logica di interazione per TabellaView.xaml
    /// </summary>
    public partial class TabellaView : Window
    {
        public TabellaView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Detaching the handler around CommitEdit stops the commit from raising this event again.
        /// CheckDred runs after the commit, so it sees the committed values.
        /// </summary>
        void DataGrid_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            (sender as DataGrid).RowEditEnding -= DataGrid_RowEditEnding;
            (sender as DataGrid).CommitEdit();
            (sender as DataGrid).RowEditEnding += DataGrid_RowEditEnding;
            ((TabellaViewModel)this.DataContext).CheckDred();
        }

        /// <summary>
        /// This runs on preview mouse down, so a single click focuses and selects a cell. Cells
        /// already in edit mode are left untouched so that clicks reach their editor. The sender is
        /// assumed to be a DataGridCell.
        /// </summary>
        private void DataGridCell_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var cell = sender as DataGridCell;
            if (!cell.IsEditing)
            {
                if (!cell.IsFocused)
                {
                    cell.Focus();
                }
                if (!cell.IsSelected)
                {
                    cell.IsSelected = true;
                }
            }
        }
    }
}
