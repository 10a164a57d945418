/*
 * A window that shows a list of tieback safety results and hands that list to the view model held
 * in its DataContext. The constructor links the view model back to this window, and Destroy breaks
 * that link and clears the DataContext. Copy puts the whole table, with headers, on the clipboard,
 * and changing the design assumption asks the view model to recompute.
 */
using ParatiePlus.UI.ViewModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VerificationModule.Output;



namespace ParatiePlus.UI.View
{

    public partial class TiebackVerificationView : Window
    {
        public TiebackVerificationView(List<TiebackSafety> verificationList)
        {
            // The view model is read from DataContext only after InitializeComponent, so it must
            // come from the markup loaded here, or the casts below yield null.
            InitializeComponent();
            (DataContext as TiebackVerificationViewModel).View = this;
            (DataContext as TiebackVerificationViewModel).Init("TODO", verificationList);
        }

        /// <summary>
        /// After this, the DataContext is null, so the selection handler below no longer reaches
        /// the view model.
        /// </summary>
        public void Destroy()
        {
            (DataContext as TiebackVerificationViewModel).View = null;
            DataContext = null;
        }

        private void Copy_Click(object sender, RoutedEventArgs e)
        {
            // Every cell is selected so that the copy takes all rows, not just the user's
            // selection, and the selection is cleared afterwards.
            TiebackVerificationTable.SelectAllCells();
            TiebackVerificationTable.ClipboardCopyMode = DataGridClipboardCopyMode.IncludeHeader;
            ApplicationCommands.Copy.Execute(null, TiebackVerificationTable);
            TiebackVerificationTable.UnselectAllCells();
        }

        private void CurrentDesignAssumption_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This guard skips the call once Destroy has cleared the DataContext.
            if (DataContext != null)
            {
                (DataContext as TiebackVerificationViewModel).DesignAssumptionUpdate();
            }
        }
    }
}
