/*
 * Window for thrust coefficients that creates its own ThrustCoeffViewModel, gives it a
 * back-reference to the window and then initializes it. Redrawing is delegated to the view model's
 * UpdateCanvas2.
 */
using ParatiePlus.Command;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Interaction logic for ThrustCoeffView.xaml
    /// </summary>
    public partial class ThrustCoeffView : Window
    {
        public ThrustCoeffView()
        {
            InitializeComponent();
            // This replaces any DataContext set in XAML, and View is assigned before Init runs.
            DataContext = new ThrustCoeffViewModel() ;

            (DataContext as ThrustCoeffViewModel).View = this;
            (DataContext as ThrustCoeffViewModel).Init();

            
        }
        private void UpdateCanvas()
        {
            ((ThrustCoeffViewModel)DataContext).UpdateCanvas2();

        }

        /// <summary>
        /// The canvas is redrawn on every size change, so the drawing follows the window's current
        /// dimensions.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ((ThrustCoeffViewModel)DataContext).UpdateCanvas2();

        }
       

       
    }

}
