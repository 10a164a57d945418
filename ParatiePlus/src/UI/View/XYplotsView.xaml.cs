using log4net;
using Microsoft.Win32;
using ParatiePlus.UI.ViewModel;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;


namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Interaction logic for XYplotsView.xaml
    /// </summary>
    public partial class XYplotsView : Window
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(XYplotsView));
        public XYplotsView()
        {
            InitializeComponent();
            ((XYplotsViewModel)DataContext).SetView(this);
        }

        public void Destroy()
        {
            (DataContext as XYplotsViewModel).View = null;
            DataContext = null;
        }


        #region SelectionGrid

        /// <summary>
        /// Only the first newly added cell counts, and only when it is in the column shown first.
        /// The value sent is the row's second field as text, not the clicked cell's own value.
        /// </summary>
        private void SelectionGrid_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            var cellInfos = e.AddedCells;

            if (cellInfos.Count > 0)
            {
                var firstSelectedCellInfo = cellInfos[0];
                if (firstSelectedCellInfo.Column.DisplayIndex == 0)
                {
                    var row = ((DataRowView)firstSelectedCellInfo.Item).Row;


                    var values = row.ItemArray[1];
                    (DataContext as XYplotsViewModel).SelectOrDeselectRowItems(values.ToString());
                }
            }

        }

        private void SelectionGrid_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            // Editable checkbox columns become template columns whose centered CheckBox writes its
            // bound property on every change instead of waiting for the cell edit to end. The sort
            // path and header are copied over.
            if (e.Column is DataGridCheckBoxColumn && !e.Column.IsReadOnly)
            {
                var checkBoxStyle = new FrameworkElementFactory(typeof(CheckBox));
                checkBoxStyle.SetValue(CheckBox.HorizontalAlignmentProperty, HorizontalAlignment.Center);
                checkBoxStyle.SetValue(CheckBox.VerticalAlignmentProperty, VerticalAlignment.Center);
                checkBoxStyle.SetBinding(CheckBox.IsCheckedProperty, new System.Windows.Data.Binding(e.PropertyName)
                {
                    UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged
                });
                e.Column = new DataGridTemplateColumn
                {
                    CellTemplate = new DataTemplate { VisualTree = checkBoxStyle },
                    SortMemberPath = e.Column.SortMemberPath,
                    Header = e.Column.Header
                };
            }
            // Also checks columns replaced above, because their header was copied.
            if (e.Column.Header.ToString() == "Id") e.Column.Visibility = Visibility.Hidden;

        }
        private void Window_Closed(object sender, EventArgs e)
        {
            (DataContext as XYplotsViewModel).Destroy();
            // Must follow the view model call: Destroy sets DataContext to null, so swapping the
            // order would make the cast above fail.
            this.Destroy();
        }

        private void TabControl_XY_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged can fire while InitializeComponent is still building the tabs,
            // before these named elements are assigned.
            if (btList == null || TbXYplotEnvelope == null)
                return;
            if (TbXYplotEnvelope.IsSelected)
            {
                btList.Visibility = Visibility.Hidden;
            }
            else
            {
                btList.Visibility = Visibility.Visible;
            }
        }
        #endregion

        private void ComboBoxSource_Yvar_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
