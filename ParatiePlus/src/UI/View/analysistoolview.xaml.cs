/*
 * Registers itself with its QuickToolViewModel right after InitializeComponent and, each time the
 * focus event handled below fires, asks that view model to set the current design assumption.
 */
namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Interaction logic for AnalysisToolView.xaml
    /// </summary>
    public partial class AnalysisToolView : System.Windows.Controls.UserControl
    {
        public AnalysisToolView()
        {
            InitializeComponent();
            (DataContext as ParatiePlus.UI.ViewModel.QuickToolViewModel).analysisToolView = this;
        }
        
        private void UserControl_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            (DataContext as ParatiePlus.UI.ViewModel.QuickToolViewModel).SetCurrentDesignAssumption();
        }
    }
}
