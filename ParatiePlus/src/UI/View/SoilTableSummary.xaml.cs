/*
 * Builds a canvas that shows soil layer summary rows in a DataGrid, and shows or collapses each
 * optional property column according to the application's soil summary options. The same list of
 * rows goes both to a new SoilTableSummaryViewModel, which becomes the DataContext, and straight
 * to the grid as its ItemsSource. Selected cells are restyled so no selection highlight appears,
 * and a double click opens a modal SoilSummaryTableView.
 */
using ParatiePlus.TransferObject;
using ParatiePlus.UI.ViewModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Logica di interazione per SoilSummaryTable.xaml
    /// </summary>
    public partial class SoilTableSummary : Canvas
    {
        public SoilTableSummary(List<SoilLayerSummaryTO> soilLayerSummaryTOList)
        {
            InitializeComponent();
            
            // Options are read once here, so column visibility reflects the options at
            // construction time and does not follow later changes.
            this.SoilSummaryOption = ParatiePlus.Util.ServiceLocator.ApplicationService.SoilSummaryOptions;
            var vm = new SoilTableSummaryViewModel();
            vm.SetView(this,soilLayerSummaryTOList);
            SoilSummaryGrid.ItemsSource = soilLayerSummaryTOList;
            this.DataContext = vm;
            // Collapsed, unlike Hidden, takes the column out of the layout, so the grid closes up
            // around hidden properties; each column is tied to one Show flag.
            GammaSatColumn.Visibility = SoilSummaryOption.ShowGammaSat ? Visibility.Visible : Visibility.Collapsed;
            GammaDryColumn.Visibility = this.SoilSummaryOption.ShowGammaDry ? Visibility.Visible : Visibility.Collapsed;
            PermeabilityKxColumn.Visibility = this.SoilSummaryOption.ShowKx ? Visibility.Visible : Visibility.Collapsed;
            PermeabilityKzColumn.Visibility = this.SoilSummaryOption.ShowKz ? Visibility.Visible : Visibility.Collapsed;
            PhiCVColumn.Visibility = this.SoilSummaryOption.ShowPhiCV ? Visibility.Visible : Visibility.Collapsed;
            PhiPColumn.Visibility = this.SoilSummaryOption.ShowPhiPeak ? Visibility.Visible : Visibility.Collapsed;
            SuColumn.Visibility = this.SoilSummaryOption.ShowSu ? Visibility.Visible : Visibility.Collapsed;
            SuGradientColumn.Visibility = this.SoilSummaryOption.ShowSuGradient ? Visibility.Visible : Visibility.Collapsed;
            KaCVColumn.Visibility = this.SoilSummaryOption.ShowKaCV ? Visibility.Visible : Visibility.Collapsed;
            KpCVColumn.Visibility = this.SoilSummaryOption.ShowKpCV ? Visibility.Visible : Visibility.Collapsed;
            KaPColumn.Visibility = this.SoilSummaryOption.ShowKaP ? Visibility.Visible : Visibility.Collapsed;
            KpPColumn.Visibility = this.SoilSummaryOption.ShowKpP ? Visibility.Visible : Visibility.Collapsed;
            cColumn.Visibility = this.SoilSummaryOption.ShowC ? Visibility.Visible : Visibility.Collapsed;
            phiColumn.Visibility = this.SoilSummaryOption.ShowPhi ? Visibility.Visible : Visibility.Collapsed;
            stifacColumn.Visibility = this.SoilSummaryOption.ShowStifac ? Visibility.Visible : Visibility.Collapsed;
            KaColumn.Visibility = this.SoilSummaryOption.ShowKa ? Visibility.Visible : Visibility.Collapsed;
            KpColumn.Visibility = this.SoilSummaryOption.ShowKp ? Visibility.Visible : Visibility.Collapsed;
            ClayBehaviorColumn.Visibility = this.SoilSummaryOption.ShowClayBehavior ? Visibility.Visible : Visibility.Collapsed;
            ElasticModuliColumn.Visibility = this.SoilSummaryOption.ShowElasticModuli ? Visibility.Visible : Visibility.Collapsed;
            ParatiePlus.Util.FontManager.ApplySmallFont(this.SoilSummaryGrid);
        }

        /// <summary>
        /// Overrides the look of each newly selected cell with a transparent background, black text
        /// and no border, so selection leaves the cell looking unselected. Cells whose content is
        /// not realized return null from GetCellContent and are skipped.
        /// </summary>
        private void SoilSummaryGrid_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            foreach (DataGridCellInfo cell in e.AddedCells)
            {
                var cellContent = cell.Column.GetCellContent(cell.Item);
                if (cellContent?.Parent != null && cellContent.Parent is DataGridCell)
                {
                    (cellContent.Parent as DataGridCell).Background = System.Windows.Media.Brushes.Transparent;
                    (cellContent.Parent as DataGridCell).Foreground = System.Windows.Media.Brushes.Black;
                    (cellContent.Parent as DataGridCell).BorderBrush = null;
                }
            }
        }

        /// <summary>
        /// ShowDialog blocks until the opened summary window is closed, and a new window is created
        /// on every double click.
        /// </summary>
        private void SoilSummaryGrid_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var summaryTable = new SoilSummaryTableView();
            summaryTable.ShowDialog();
        }

        /// <summary>
        /// Snapshot of the options read from the application service; only the constructor uses it.
        /// </summary>
        public SoilSummaryOptionsTO SoilSummaryOption { get; set; }

        /// <summary>
        /// Canvas-level double click: a ClickCount of 2 on the left button opens the same modal
        /// summary window as a double click on the grid.
        /// </summary>
        private void Canvas_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                var summaryTable = new SoilSummaryTableView();
                summaryTable.ShowDialog();
            }
        }
    }
}
