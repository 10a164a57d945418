/*
 * Filter window for slope stability results. It links itself to its XAML-created view model and
 * initializes that view model when the window is constructed.
 */
using ParatiePlus.TransferObject;
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.Event;
using System.Windows;
using ParatiePlus.UI.ViewModel;

namespace ParatiePlus.UI.View
{
    public partial class SlopeStabilityResultsFiltersView : Window
    {
        public SlopeStabilityResultsFiltersView(Stage stage = null)
        {
            InitializeComponent();
            (DataContext as SlopeStabilityResultsFiltersViewModel).View = this;
            (DataContext as SlopeStabilityResultsFiltersViewModel).Init();
        }

        /// <summary>
        /// Clears the view model's link back to this window and drops the DataContext, so neither
        /// object keeps the other reachable.
        /// </summary>
        public void Destroy()
        {
            (DataContext as SlopeStabilityResultsFiltersViewModel).View = null;
            this.DataContext = null;
        }
    }
}
