/*
 * Hosts a window that shows one element's results as a horizontal table, with its view model taken
 * from the DataContext set in XAML. The constructors link the view model back to this window, then
 * pass the element, result name, unit and the top and bottom value lists to its Init. Destroy
 * undoes that link. The Copy button puts each visible grid on the clipboard with its headers.
 */
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model.ModelObject;
using ParatieAnalysis.Result;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using ParatiePlusModel.Model;
using ParatiePlus.UI.Component.View;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Interaction logic for ResultsTableHorizontalView.xaml
    /// </summary>
    public partial class ResultsTableHorizontalView : Window
    {
        public ResultsTableHorizontalView()
        {
            // DataContext must hold a ResultsTableHorizontalViewModel once InitializeComponent
            // returns; otherwise the as-cast gives null and the next line throws.
            InitializeComponent();
            (DataContext as ResultsTableHorizontalViewModel).View = this;
        }
        public ResultsTableHorizontalView(BaseStructuralElement element, string resultsName, string uom, List<XValuePair> resultsTop, List<XValuePair> resultsBottom)
            : this()
        {
            (DataContext as ResultsTableHorizontalViewModel).Init(element, resultsName, uom, resultsTop, resultsBottom);
        }

        /// <summary>
        /// Clears the view model's back-reference before detaching the DataContext, so the window
        /// and the view model stop referring to each other.
        /// </summary>
        public void Destroy()
        {
            (DataContext as ResultsTableHorizontalViewModel).View = null;
            DataContext = null;
        }

        private void Copy_Click(object sender, RoutedEventArgs e)
        {
            // The Copy command acts on the current selection, so every cell is selected first and
            // the selection is cleared afterwards; the two grids are tested separately rather than
            // as alternatives.
            if(ResultsTable.Visibility==Visibility.Visible)
            {
                ResultsTable.SelectAllCells();
                ResultsTable.ClipboardCopyMode = DataGridClipboardCopyMode.IncludeHeader;
                ApplicationCommands.Copy.Execute(null, ResultsTable);
                ResultsTable.UnselectAllCells();
            }

            if (ResultsTableTop.Visibility == Visibility.Visible)
            {
                ResultsTableTop.SelectAllCells();
                ResultsTableTop.ClipboardCopyMode = DataGridClipboardCopyMode.IncludeHeader;
                ApplicationCommands.Copy.Execute(null, ResultsTableTop);
                ResultsTableTop.UnselectAllCells();
            }
        }
    }
}
