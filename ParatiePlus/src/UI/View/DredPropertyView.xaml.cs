/*
 * Window code-behind that links itself to its DredPropertyViewModel and lets grid cells be
 * selected with a single click. Row edits are committed before the view model's CheckDred runs,
 * and Destroy undoes the link to the view model.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ParatiePlus.UI.ViewModel;


namespace ParatiePlus.UI.View
{
    public partial class DredPropertyView : Window
    {
        
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(DredPropertyView));        

        public DredPropertyView()
        {
            InitializeComponent();

            (this.DataContext as DredPropertyViewModel).View = this;            
        }

        /// <summary>
        /// The view model's View is cleared first, because the cast needs DataContext to still be
        /// set.
        /// </summary>
        public void Destroy()
        {
            (this.DataContext as DredPropertyViewModel).View = null;
            this.DataContext = null;
        }

        private void DataGrid_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            DataGrid dataGrid = (sender as DataGrid);
            
            // CommitEdit can raise RowEditEnding again, so the handler is removed during the
            // commit; CheckDred then runs on the committed values.
            dataGrid.RowEditEnding -= DataGrid_RowEditEnding;
            dataGrid.CommitEdit();
            dataGrid.RowEditEnding += DataGrid_RowEditEnding;
            
            (this.DataContext as DredPropertyViewModel).CheckDred();

        }

        private void DataGridCell_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // It allow to selected a DataGridCell without being obliged to double click for editing.
            DataGridCell dgc = sender as DataGridCell;

            // A cell that is already editing is left alone, so a click inside its editor is not
            // disturbed.
            if (dgc.IsEditing == false)
            {
                if (dgc.IsFocused == false)
                {
                    dgc.Focus();
                }
                if (dgc.IsSelected == false)
                {
                    dgc.IsSelected = true;
                }
            }
        }
    }
}
