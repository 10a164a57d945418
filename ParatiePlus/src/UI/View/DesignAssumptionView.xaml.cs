using ParatiePlus.UI.ViewModel;
using ParatiePlusModel.Model.ModelObject;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ParatiePlus.UI.View
{
    public partial class DesignAssumptionView : Window
    {
        /// <summary>
        /// A null assumption opens the whole list with no row selected. The property columns follow
        /// the six fixed ones in the order of the first set's properties, which is the order the
        /// view model's filter counts them in; View is set after Init, and the filter is applied
        /// again once the columns exist.
        /// </summary>
        public DesignAssumptionView(DesignAssumption designAssumption)
        {
            InitializeComponent();
            DesignAssumptionViewModel viewModel = DataContext as DesignAssumptionViewModel;
            viewModel.Init(designAssumption);
            if (viewModel.DesignAssumptionTOList.Count > 0)
            {
                for (int i = 0; i < viewModel.DesignAssumptionTOList[0].PropertyTOList.Count; i++)
                {
                    DataGrid.Columns.Add(new DataGridTextColumn
                    {
                        Header = viewModel.DesignAssumptionTOList[0].PropertyTOList[i].Name,
                        Binding = new Binding("PropertyTOList[" + i + "].ValueText")
                    });
                }
            }
            viewModel.View = this;
            viewModel.ViewModuleFilter = viewModel.ViewModuleFilter;
        }

        private void DataGrid_InitializingNewItem(object sender, InitializingNewItemEventArgs e)
        {
            (DataContext as DesignAssumptionViewModel).InitializingNewItem(e.NewItem);
        }

        private void DataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            (DataContext as DesignAssumptionViewModel).ModifiedItem(e.Row.Item);
        }
    }
}
