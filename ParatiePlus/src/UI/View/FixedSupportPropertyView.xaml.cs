/*
 * Property window for a fixed support: the DataContext view model is given the window, then
 * initialised with the support, and a plain left click on a grid cell focuses and selects it.
 */
using ParatiePlus.UI.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Interaction logic for FixedSupportPropertyView.xaml
    /// </summary>
    public partial class FixedSupportPropertyView : Window
    {
        public FixedSupportPropertyView(ParatiePlusModel.Model.ModelObject.FixedSupport fixedSupport)
        {
            InitializeComponent();
            (DataContext as FixedSupportPropertyViewModel).View = this;
            (DataContext as FixedSupportPropertyViewModel).Init(fixedSupport);
        }

        // select dataGridCell in a simple way, as it is done in Excel
        private void DataGridCell_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DataGridCell cell = sender as DataGridCell;

            // Cells in edit mode are left alone so the click reaches the editor.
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
