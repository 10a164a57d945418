/*
 * Code-behind for a window that edits the left and right lists of analysis soil layers in
 * Left_Grid and Right_Grid, backed by an AnalysisStratigraphyPropertyViewModel. Each side has
 * three handlers. A cell handler parses a typed elevation and passes it to the view model. A row
 * handler commits the row and asks the view model to check the layer elevations. A Used check box
 * handler keeps at least one layer in use and then rechecks. After every check the grid is
 * refreshed, and any result other than -1 gives it a red border.
 */
#region Using
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.Component.View;
using ParatiePlus.UI.ViewModel;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using static System.Net.Mime.MediaTypeNames;
#endregion
namespace ParatiePlus.UI.View
{
   /// <summary>
   /// Interaction logic for AnalysisStratigraphyPropertyView.xaml
   /// </summary>
   public partial class AnalysisStratigraphyPropertyView : Window
   {
      private static readonly ILog logger = LogManager.GetLogger(typeof(AnalysisStratigraphyPropertyView));
      #region "Constructor"
      /// <summary>
      /// The DataContext must already be an AnalysisStratigraphyPropertyViewModel after
      /// InitializeComponent, because the cast result is used unchecked.
      /// </summary>
      public AnalysisStratigraphyPropertyView()
      {
         InitializeComponent();

         (DataContext as AnalysisStratigraphyPropertyViewModel).View = this;

      }
      #endregion
      #region Method
      public void Destroy()
      {
         (DataContext as AnalysisStratigraphyPropertyViewModel).View = null;
         DataContext = null;
      }
      #endregion
      #region Event
      /// <summary>
      /// The handler detaches itself around CommitEdit because committing the grid raises
      /// RowEditEnding again, which would otherwise re-enter this method endlessly. After that, the
      /// elevations of all left layers are checked.
      /// </summary>
      private void Left_Grid_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
      {
         (sender as DataGrid).RowEditEnding -= Left_Grid_RowEditEnding;
         (sender as DataGrid).CommitEdit();
         (sender as DataGrid).RowEditEnding += Left_Grid_RowEditEnding;

         // Only a result of -1 leaves the border as it is; for example 0 or 3 turn it red.
         int res = (DataContext as AnalysisStratigraphyPropertyViewModel).CheckLeftAnalysisLayerElevation();

         (sender as DataGrid).Items.Refresh();
         (sender as DataGrid).UpdateLayout();
         if (res != -1)
         {
            (sender as DataGrid).BorderBrush = new SolidColorBrush(Colors.Red);
         }
      }

      /// <summary>
      /// Mirrors the left handler for Right_Grid and CheckRightAnalysisLayerElevation, including
      /// the detach around CommitEdit.
      /// </summary>
      private void Right_Grid_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
      {
         (sender as DataGrid).RowEditEnding -= Right_Grid_RowEditEnding;
         (sender as DataGrid).CommitEdit();
         (sender as DataGrid).RowEditEnding += Right_Grid_RowEditEnding;

         int res = (DataContext as AnalysisStratigraphyPropertyViewModel).CheckRightAnalysisLayerElevation();

         (sender as DataGrid).Items.Refresh();
         (sender as DataGrid).UpdateLayout();
         if (res != -1)
         {
            (sender as DataGrid).BorderBrush = new SolidColorBrush(Colors.Red);
         }
      }
      /// <summary>
      /// Acts only on committed edits of the Elevation column, which is matched by its localized
      /// header text. A valid number goes to SetLeftModified with the row's item. The handler is
      /// detached around CommitEdit so the commit does not raise this handler again.
      /// </summary>
      private void Left_Grid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
      {
         if (e.EditAction == DataGridEditAction.Commit && e.Column.Header.ToString() == ParatiePlusLocalization.AnalysisStratigraphyPropertyRes.Elevation)
         {
            double d = 0;
            // Text that is not a number is refused: the cell stays in editing and nothing is
            // stored. Parsing uses the current culture, so "1,5" reads as 1.5 in a comma-decimal
            // locale.
            if (!Double.TryParse((e.EditingElement as System.Windows.Controls.TextBox).Text, NumberStyles.Any, CultureInfo.CurrentCulture, out d))
            {
               e.Cancel = true;
               return;
            }



            (sender as DataGrid).CellEditEnding -= Left_Grid_CellEditEnding;
            (DataContext as AnalysisStratigraphyPropertyViewModel).SetLeftModified(d, e.Row.Item);
            (sender as DataGrid).CommitEdit();
            (sender as DataGrid).CellEditEnding += Left_Grid_CellEditEnding;



         }
      }

      /// <summary>
      /// Same flow as the left cell handler, passing the parsed value to SetRightModified.
      /// </summary>
      private void Right_Grid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
      {
         if (e.EditAction == DataGridEditAction.Commit && e.Column.Header.ToString() == ParatiePlusLocalization.AnalysisStratigraphyPropertyRes.Elevation)
         {
            double d = 0;
            // Follows the same culture-aware parse rule as the left grid: unparsable text cancels
            // the commit.
            if (!Double.TryParse((e.EditingElement as System.Windows.Controls.TextBox).Text, NumberStyles.Any, CultureInfo.CurrentCulture, out d))
            {
               e.Cancel = true;
               return;
            }



            (sender as DataGrid).CellEditEnding -= Right_Grid_CellEditEnding;
            (DataContext as AnalysisStratigraphyPropertyViewModel).SetRightModified(d, e.Row.Item);
            (sender as DataGrid).CommitEdit();
            (sender as DataGrid).CellEditEnding += Right_Grid_CellEditEnding;



         }
      }
      /// <summary>
      /// Handles a click on a Used box in the left grid.
      /// </summary>
      private void LeftUsed_Click(object sender, RoutedEventArgs e)
      {
         // Pending edits are committed first so that CheckOneUsedLeft and the elevation check see
         // the current values.
         Left_Grid.CommitEdit();
         // Unchecking is refused when it would leave no layer used on this side; the box and its
         // row are forced back to used.
         if ((sender as CheckBox).IsChecked.HasValue)
         {
            // This refusal is only reached for a box with a definite state; a null IsChecked skips
            // it and goes straight to the recheck.
            if (!(sender as CheckBox).IsChecked.Value && !(DataContext as AnalysisStratigraphyPropertyViewModel).CheckOneUsedLeft())
            {
               (sender as CheckBox).IsChecked = true;
               ((sender as CheckBox).DataContext as AnalysisSoilLayerTO).Used = true;
               return;
            }
         }
         // The row is flagged Modified and the elevations rechecked only when a row is selected;
         // with no selection the click ends after the used-layer test.
         if (Left_Grid.SelectedItem != null)
         {
            (Left_Grid.SelectedItem as AnalysisSoilLayerTO).Modified = true;
            int res = (DataContext as AnalysisStratigraphyPropertyViewModel).CheckLeftAnalysisLayerElevation();
            Left_Grid.Items.Refresh();
            Left_Grid.UpdateLayout();
            if (res != -1)
            {
               Left_Grid.BorderBrush = new SolidColorBrush(Colors.Red);
            }
         }
      }
      /// <summary>
      /// Right-side counterpart of LeftUsed_Click, using CheckOneUsedRight and
      /// CheckRightAnalysisLayerElevation.
      /// </summary>
      private void RightUsed_Click(object sender, RoutedEventArgs e)
      {
         Right_Grid.CommitEdit();
         if ((sender as CheckBox).IsChecked.HasValue)
         {
            if (!(sender as CheckBox).IsChecked.Value && !(DataContext as AnalysisStratigraphyPropertyViewModel).CheckOneUsedRight())
            {
               (sender as CheckBox).IsChecked = true;
               (Right_Grid.SelectedItem as AnalysisSoilLayerTO).Used = true;
               return;
            }
         }
         if (Right_Grid.SelectedItem != null)
         {
            (Right_Grid.SelectedItem as AnalysisSoilLayerTO).Modified = true;
            int res = (DataContext as AnalysisStratigraphyPropertyViewModel).CheckRightAnalysisLayerElevation();
            Right_Grid.Items.Refresh();
            Right_Grid.UpdateLayout();
            if (res != -1)
            {
               Right_Grid.BorderBrush = new SolidColorBrush(Colors.Red);
            }
         }
      }

      #endregion
   }
}
