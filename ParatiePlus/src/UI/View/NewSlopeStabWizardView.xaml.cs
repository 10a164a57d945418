/*
 * Opens the slope-stability wizard window, creating its view model, giving it a reference back to
 * the window and then initialising it.
 */
using ParatiePlus.UI.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Interaction logic for NewSlopeStabWizardView.xaml
    /// </summary>
    public partial class NewSlopeStabWizardView : Window
    {
        public NewSlopeStabWizardView()
        {
            InitializeComponent();

            // View is set before Init, so Init can already reach the window.
            DataContext = new NewSlopeStabWizardViewModel();
            ((NewSlopeStabWizardViewModel)DataContext).View = this;

            ((NewSlopeStabWizardViewModel)DataContext).Init();
        }
    }
}
