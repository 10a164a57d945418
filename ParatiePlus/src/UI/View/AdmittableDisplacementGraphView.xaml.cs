using ParatiePlus.UI.ViewModel;
using System.Windows;

namespace ParatiePlus.UI.View
{
    public partial class AdmittableDisplacementGraphView : Window
    {
        /// <summary>
        /// The seismic coefficients are passed to the view model, which is taken from the
        /// DataContext set in XAML.
        /// </summary>
        public AdmittableDisplacementGraphView(double agCoeff, double ssFactor, double stFactor, double iFactor)
        {
            InitializeComponent();
            (DataContext as AdmittableDisplacementGraphViewModel).setView(this, agCoeff, ssFactor, stFactor, iFactor);
        }

        /// <summary>
        /// A typed ag, S, St, I or allowable displacement moves the target and recomputes R.
        /// </summary>
        private void Input_TextChanged(object sender, RoutedEventArgs e)
        {
            (DataContext as AdmittableDisplacementGraphViewModel).UpdateTarget();
        }
    }
}
