/*
 * Window for choosing rows in a grid bound to data rows; the constructor gives its view model a
 * reference to this window. Clicking a cell in the first displayed column sends that row's second
 * field, as text, to the view model to select or deselect items. Editable checkbox columns that
 * the grid generates are replaced by centred template checkboxes, and a column headed Id is
 * hidden.
 */
using ParatiePlus.UI.ViewModel;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;


namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Logica di interazione per EnvelopeSelectionView.xaml
    /// </summary>
    public partial class EnvelopeSelectionView : Window
    {
        public EnvelopeSelectionView()
        {
            InitializeComponent();

            (DataContext as EnvelopeSelectionViewModel).SetView(this);
        }

        private void SelectionGrid_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            // AddedCells holds only the cells newly selected by this change; only the first is
            // used, so a multi-cell selection acts on one row.
            System.Collections.Generic.IList<DataGridCellInfo> selectedCells = e.AddedCells;
            if (selectedCells.Count > 0)
            {
                DataGridCellInfo selectedCell = selectedCells[0];

                // DisplayIndex is the column's current on-screen position, so it follows the
                // column if columns are reordered.
                if (selectedCell.Column.DisplayIndex == 0)
                {
                    // Items are cast to DataRowView; ItemArray[1] is the second field in table
                    // order, not display order.
                    var row = ((DataRowView)selectedCell.Item).Row;

                    (DataContext as EnvelopeSelectionViewModel).SelectOrDeselectRowItems(row.ItemArray[1].ToString());
                }
            }
        }

        private void SelectionGrid_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            // IsChecked is bound with PropertyChanged, so each click writes to the row at once
            // rather than waiting for a cell edit to commit.
            if (e.Column is DataGridCheckBoxColumn && !e.Column.IsReadOnly) //Prepare a template for editing check boxes in a column
            {
                var checkFactory = new FrameworkElementFactory(typeof(CheckBox));
                checkFactory.SetValue(CheckBox.HorizontalAlignmentProperty, HorizontalAlignment.Center);
                checkFactory.SetValue(CheckBox.VerticalAlignmentProperty, VerticalAlignment.Center);
                checkFactory.SetBinding(CheckBox.IsCheckedProperty, new System.Windows.Data.Binding(e.PropertyName)
                {
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });

                e.Column = new DataGridTemplateColumn
                {
                    Header = e.Column.Header,
                    CellTemplate = new DataTemplate { VisualTree = checkFactory },
                    SortMemberPath = e.Column.SortMemberPath
                };
            }
            // This also runs on the replacement template column, whose header was copied from the
            // generated one.
            if (e.Column.Header.ToString() == "Id")
            {
                e.Column.Visibility = Visibility.Collapsed;
            }
        }
    }
}
