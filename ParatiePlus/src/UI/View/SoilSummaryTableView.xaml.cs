/*
 * Code-behind for a window whose view model comes from its XAML DataContext: the constructor hands
 * that view model a reference to the window, and Destroy removes it and clears the DataContext.
 */
using log4net;
using ParatiePlus.UI.ViewModel;
using System.Windows;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Logica di interazione per SoilSummaryTableView.xaml
    /// </summary>
    public partial class SoilSummaryTableView : Window
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(SoilSummaryTableView));

        public SoilSummaryTableView()
        {
            InitializeComponent();
            (this.DataContext as SoilSummaryTableViewModel).View = this;
        }

        public void Destroy()
        {
            (this.DataContext as SoilSummaryTableViewModel).View = null;
            this.DataContext = null;
        }
    }
}
