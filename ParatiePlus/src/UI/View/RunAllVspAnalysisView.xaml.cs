using ParatiePlus.UI.ViewModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Interaction logic for RunAllVspAnalysisView.xaml
    /// </summary>
    public partial class RunAllVspAnalysisView : Window
    {
        public RunAllVspAnalysisView()
        {
            InitializeComponent();
            (DataContext as RunAllVspAnalysisViewModel).View = this;
            (DataContext as RunAllVspAnalysisViewModel).Init();
        }


        private void AnalisiVspAllGrid_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            // Read-only checkbox columns keep their default form. Editable ones get a centred
            // CheckBox whose binding updates on PropertyChanged, so a click writes through without
            // entering edit mode first, and the header and sort path are copied over.
            if (e.Column is DataGridCheckBoxColumn && !e.Column.IsReadOnly)
            {
                FrameworkElementFactory checkbox = new FrameworkElementFactory(typeof(CheckBox));
                checkbox.SetValue(CheckBox.HorizontalAlignmentProperty, HorizontalAlignment.Center);
                checkbox.SetValue(CheckBox.VerticalAlignmentProperty, VerticalAlignment.Center);
                checkbox.SetBinding(CheckBox.IsCheckedProperty, new Binding(e.PropertyName) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                e.Column = new DataGridTemplateColumn
                {
                    CellTemplate = new DataTemplate() { VisualTree = checkbox },
                    Header = e.Column.Header,
                    SortMemberPath = e.Column.SortMemberPath
                };
            }
        }

        private void AnalisiVspAllGrid_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            var all = e.AddedCells;
            // Only the first added cell is examined, and only when its column is displayed first;
            // that row's first field, as a string, is the key passed to the view model.
            if (all.Count > 0)
            {
                var o = all[0];
                if (o.Column.DisplayIndex == 0)
                {
                    DataRow thisRow = ((DataRowView)o.Item).Row;
                    (DataContext as RunAllVspAnalysisViewModel).SelectOrDeselectRowItems(thisRow.ItemArray[0].ToString());
                }

            }
        }
    }



}
