/*
 * Builds the compact analysis tool control and stores it in its QuickToolViewModel's
 * analysisToolCompactView field; that view model must be the DataContext once InitializeComponent
 * returns.
 */
#region Using
using log4net;
using ParatiePlus.UI.ViewModel;
using System.Windows;
using System.Windows.Controls;
using static System.Net.Mime.MediaTypeNames;
#endregion
namespace ParatiePlus.UI.View
{
   /// <summary>
   /// Interaction logic for AnalysisToolCompactView.xaml
   /// </summary>
   public partial class AnalysisToolCompactView : UserControl
   {
      #region "Constructor"
      public AnalysisToolCompactView()
      {
         InitializeComponent();
         (this.DataContext as QuickToolViewModel).analysisToolCompactView = this;
      }
      #endregion
   }
}
