/*
 * Code-behind for a wall line load property window. The constructor gives the view model in
 * DataContext first the window, then the WallLineLoad to edit. The checkbox handlers copy their
 * states into the IsLiveLoad and IsConnectedToSlaveNode flags of WallLineLoadTO.
 */
using ParatiePlus.UI.ViewModel;
using ParatiePlusModel.Model.ModelObject;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Interaction logic for WallLineLoadPropertyView.xaml
    /// </summary>
    public partial class WallLineLoadPropertyView : Window
    {
        public WallLineLoadPropertyView(WallLineLoad wallLineLoad)
        {
            InitializeComponent();

            (this.DataContext as WallLineLoadPropertyViewModel).View = this;
            (this.DataContext as WallLineLoadPropertyViewModel).Init(wallLineLoad);
        }

        private void DataGridCell_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A non-editing cell gets focus and selection before the grid handles the click, while
            // an editing cell keeps the click for its editor.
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
        /// Each click writes the checkbox's new state to WallLineLoadTO.IsLiveLoad; the slave
        /// handler below does the same for IsConnectedToSlaveNode.
        /// </summary>
        private void chkIsLiveLoad_Click(object sender, RoutedEventArgs e)
        {
            (this.DataContext as WallLineLoadPropertyViewModel).WallLineLoadTO.IsLiveLoad = (bool)chkIsLiveLoad.IsChecked;
        }

        private void chkSlave_Click(object sender, RoutedEventArgs e)
        {
            (this.DataContext as WallLineLoadPropertyViewModel).WallLineLoadTO.IsConnectedToSlaveNode = (bool)chkSlave.IsChecked;
        }
    }
}
