/*
 * Code-behind for a window that edits a WallSurcharge. The XAML-created view model receives the
 * window and then the surcharge through Init. Two checkbox handlers copy their checked state
 * straight into the view model's WallSurchargeTO, and a cell handler prepares grid cells for
 * editing.
 */
using System.Windows;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.UI.ViewModel;
using System.Windows.Input;
using System.Windows.Controls;


namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Logica di interazione per WallSurchargePropertyView.xaml
    /// </summary>
    public partial class WallSurchargePropertyView : Window
    {
        public WallSurchargePropertyView(WallSurcharge wallSurcharge)
        {
            // View is assigned before Init, so the view model already holds the window while it
            // loads the surcharge.
            InitializeComponent();
            ((WallSurchargePropertyViewModel)this.DataContext).View = this;
            ((WallSurchargePropertyViewModel)this.DataContext).Init(wallSurcharge);
        }

        /// <summary>
        /// Runs before the DataGrid handles the press: a cell not yet in edit mode is focused and
        /// selected first, so the click acts on the current, selected cell.
        /// </summary>
        private void DataGridCell_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {            
            DataGridCell cell = sender as DataGridCell;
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

        /// <summary>
        /// IsChecked is read through Value, so the box is treated as a two-state check.
        /// </summary>
        private void chkIsLiveLoad_Click(object sender, RoutedEventArgs e)
        {
            ((WallSurchargePropertyViewModel)DataContext).WallSurchargeTO.IsLiveLoad = chkIsLiveLoad.IsChecked.Value;
        }

        private void chkSlave_Click(object sender, RoutedEventArgs e)
        {
            ((WallSurchargePropertyViewModel)DataContext).WallSurchargeTO.IsConnectedToSlaveNode = chkSlave.IsChecked.Value;
        }
    }
}
