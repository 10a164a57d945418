/*
 * Opens the seepage-results export window, creating its view model in code, handing it the window
 * and then initialising it.
 */
using Microsoft.Win32;
using ParatiePlus.UI.ViewModel;
using System.Windows;

namespace ParatiePlus.UI.View
{
    public partial class ExportSeepageResultsView : Window
    {

        public ExportSeepageResultsView()
        {
            InitializeComponent();
            DataContext = new ExportSeepageResultsViewModel();
            (DataContext as ExportSeepageResultsViewModel).View = this;
            (DataContext as ExportSeepageResultsViewModel).Init();
            InitializeComponent();
        }

    }
}
