/*
 * Window that displays slope stability results through its XAML-created view model.
 */
using ParatiePlus.TransferObject;
using ParatiePlus.UI.ViewModel;
using System.Windows;

namespace ParatiePlus.UI.View
{
    public partial class SlopeStabilityResultsView : Window
    {
        public SlopeStabilityResultsView()
        {
            InitializeComponent();
            (DataContext as SlopeStabilityResultsViewModel).View = this;
        }

        /// <summary>
        /// Chains to the parameterless constructor, so the view model already has View set when
        /// Init receives the results.
        /// </summary>
        public SlopeStabilityResultsView(QuaveVia.SlopeStabilityResults result) : this()
        {
            (DataContext as SlopeStabilityResultsViewModel).Init(result);
        }
        public void Destroy()
        {
            (DataContext as SlopeStabilityResultsViewModel).View = null;
            this.DataContext = null;
        }
    }
}
