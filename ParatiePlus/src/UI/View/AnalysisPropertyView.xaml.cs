/*
 * Code-behind for a window that edits analysis properties held in an AnalysisPropertyViewModel,
 * which it reads from its own DataContext. The constructor gives the view model a link back to the
 * window, and Destroy removes that link and the DataContext. Check box handlers either copy their
 * state into the view model's AnalysisPropertyTO or call a view model method. The radio handler
 * turns the DeltaMeshSurcharge control on or off. Three mouse and focus handlers empty the view
 * model's RelationListCanvas so that whatever is drawn there is dismissed when the user interacts
 * elsewhere.
 */
#region Using
using log4net;
using ParatiePlus.UI.Component.View;
using ParatiePlus.UI.ViewModel;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ParatiePlusLocalization;
using System.Windows.Controls.Primitives;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
#endregion
namespace ParatiePlus.UI.View
{
   /// <summary>
   /// Interaction logic for AnalysisPropertyView.xaml
   /// </summary>
   public partial class AnalysisPropertyView : Window
   {
      private static readonly ILog logger = LogManager.GetLogger(typeof(AnalysisPropertyView));
      #region "Constructor"
      /// <summary>
      /// The DataContext must already be an AnalysisPropertyViewModel when InitializeComponent
      /// returns, because the cast result is used without a null check.
      /// </summary>
      public AnalysisPropertyView()
      {
         InitializeComponent();
         (DataContext as AnalysisPropertyViewModel).View = this;
      }
      #endregion

      #region Method
      /// <summary>
      /// Unlinks both directions: the view model no longer refers to this window, and this window
      /// no longer refers to the view model.
      /// </summary>
      public void Destroy()
      {
         (DataContext as AnalysisPropertyViewModel).View = null;
         DataContext = null;
      }
      #endregion

      #region Event
      private void RadioButton_Checked(object sender, RoutedEventArgs e)
      {
         // Checked can fire while the XAML is still loading, before the TO is set or the
         // DeltaMeshSurcharge field is assigned, so any of these being null skips the update.
         if (DataContext != null && (DataContext as AnalysisPropertyViewModel).AnalysisPropertyTO != null && DeltaMeshSurcharge != null)
         {
            // Only EQUIVALENT_SLOPE disables DeltaMeshSurcharge; every other mode enables it.
            if ((DataContext as AnalysisPropertyViewModel).AnalysisPropertyTO.SlopeContribution == SlopeContributionCalculationMode.EQUIVALENT_SLOPE)
            {
               DeltaMeshSurcharge.IsEnabled = false;
            }
            else
            {
               DeltaMeshSurcharge.IsEnabled = true;
            }
         }
      }
      private void CheckBox_Click(object sender, RoutedEventArgs e)
      {
         // Only checking the box triggers CheckTSP; unchecking it does nothing here.
         if (checkTSP.IsChecked.Value)
         {
            if (DataContext != null)
            {
               (DataContext as AnalysisPropertyViewModel).CheckTSP();
            }
         }
      }
      private void CheckBox_EnableWallInteraction_Click(object sender, RoutedEventArgs e)
      {
         var viewModel = DataContext as AnalysisPropertyViewModel;
         if (viewModel != null)
         {
            viewModel.EnableWallInteraction();
         }
      }
      /// <summary>
      /// IsChecked.Value throws on a null state, so this box must stay two-state.
      /// </summary>
      private void CheckBoxArching_Click(object sender, RoutedEventArgs e)
      {
         (DataContext as AnalysisPropertyViewModel).AnalysisPropertyTO.Arching = chkArching.IsChecked.Value;
      }
      /// <summary>
      /// Reads the sender rather than a named field, so any two-state CheckBox wired to this
      /// handler writes Wgap.
      /// </summary>
      private void CheckBoxWgap_Click(object sender, RoutedEventArgs e)
      {
         (DataContext as AnalysisPropertyViewModel).AnalysisPropertyTO.Wgap = (sender as CheckBox).IsChecked.Value;
      }
      /// <summary>
      /// Any mouse press in the window empties the relation canvas.
      /// </summary>
      private void View_MouseDown(object sender, MouseButtonEventArgs e)
      {
         var canvas = (DataContext as AnalysisPropertyViewModel).RelationListCanvas;
         if (canvas != null && canvas.Children.Count > 0)
         {
            canvas.Children.RemoveRange(0, canvas.Children.Count);
         }
      }
      /// <summary>
      /// Empties the relation canvas when mouse capture starts, unless the point under the mouse is
      /// a Border, TextBlock, Image or ScrollChrome.
      /// </summary>
      private void View_GotMouseCapture(object sender, MouseEventArgs e)
      {
         // GetPosition(null) gives the point relative to the window root, which is the space that
         // HitTest(this, ...) expects.
         Point mouseScreenCoordinates = e.GetPosition(null);
         HitTestResult hitTestResult = VisualTreeHelper.HitTest(this, mouseScreenCoordinates);
         if (hitTestResult != null && !(hitTestResult.VisualHit is System.Windows.Controls.Border) && !(hitTestResult.VisualHit is TextBlock) && !(hitTestResult.VisualHit is System.Windows.Controls.Image) && !(hitTestResult.VisualHit is ActiproSoftware.Windows.Controls.Primitives.ScrollChrome))
         {
            var canvas = (DataContext as AnalysisPropertyViewModel).RelationListCanvas;
            if (canvas != null && canvas.Children.Count > 0)
            {
               canvas.Children.RemoveRange(0, canvas.Children.Count);
            }
         }
      }
      private void View_GotFocus(object sender, RoutedEventArgs e)
      {
         // Focus moving onto a ListBoxItem keeps the canvas contents; focus landing anywhere else
         // clears them.
         if (!(e.OriginalSource is ListBoxItem))
         {
            var canvas = (DataContext as AnalysisPropertyViewModel).RelationListCanvas;
            if (canvas != null && canvas.Children.Count > 0)
            {
               canvas.Children.RemoveRange(0, canvas.Children.Count);
            }
         }
      }
      private void EfgLabel_Loaded(object sender, RoutedEventArgs e)
      {

      }
      #endregion
   }
}
