/*
 * Code-behind for a WPF window editing Zcut properties in a data grid. The constructor registers
 * the window as the View of the ZcutPropertyViewModel held in its DataContext, and Destroy undoes
 * both links. When a row edit ends, the handler unhooks itself before CommitEdit so the commit
 * cannot re-enter it, then rehooks and asks the view model to run CheckZcut.
 */
using log4net;
using ParatiePlus.UI.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Interaction logic for ZcutPropertyView.xaml
    /// </summary>
    public partial class ZcutPropertyView : Window
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ZcutPropertyView));
        public ZcutPropertyView()
        {
            InitializeComponent();
            (DataContext as ZcutPropertyViewModel).View= this;
        }

        public void Destroy()
        {
            (DataContext as ZcutPropertyViewModel).View = null;
            // Comes after clearing View, because the cast on the previous line reads DataContext.
            DataContext = null;
        }

        #region CheckZcut
        /// <summary>
        /// Conferma editing della datagrid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGrid_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            (sender as DataGrid).RowEditEnding -= DataGrid_RowEditEnding;
            (sender as DataGrid).CommitEdit();
            (sender as DataGrid).RowEditEnding += DataGrid_RowEditEnding;

            (DataContext as ZcutPropertyViewModel).CheckZcut();
        }
        /// <summary>
        /// Intercetta il click sulla cella per impostare 'editing mode'
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGridCell_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Runs in the preview phase, so the cell is focused and selected before the grid
            // handles the click.
            DataGridCell cell = sender as DataGridCell;

            // A cell already in edit mode is left alone, so clicks inside its editor are not
            // disturbed.
            if (cell.IsEditing == false)
            {
                if (cell.IsFocused == false)
                {
                    cell.Focus();
                }
                if (cell.IsSelected == false)
                {
                    cell.IsSelected = true;
                }
            }
        }
        #endregion
    }
}
