/*
 * Window for a Spring's properties; the XAML-created view model is given the window before Init
 * receives the spring, and list selection changes are forwarded to the view model.
 */
using ParatiePlusModel.Model.ModelObject;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ParatiePlus.UI.ViewModel;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Logica di interazione per SpringPropertyView.xaml
    /// </summary>
    public partial class SpringPropertyView : Window
    {
        public SpringPropertyView(Spring spring)
        {
            InitializeComponent();
            ((SpringPropertyViewModel)this.DataContext).View = this;
            ((SpringPropertyViewModel)this.DataContext).Init(spring);

        }

        /// <summary>
        /// A left click on a cell that is not in edit mode focuses it first and then selects it;
        /// cells already editing are left untouched. The sender is expected to be a DataGridCell.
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
                    cell.IsSelected = true;
            }
        }




        private void GeogridTypeList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ((SpringPropertyViewModel)this.DataContext).setverticalspring();
        }
    }
}
