/*
 * Code-behind for the stiffness-calculation window: it ties the window to its view model and
 * enables either the Palancola or the Cordolo control, never both, based on the view model's
 * CordoloSommitale flag, which is re-read whenever a radio button is checked.
 */
using ParatiePlus.UI.ViewModel;
using System.Windows;
using System.Windows.Controls;


namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Interaction logic for StiffnessCalculatePropertyView.xaml
    /// </summary>
    public partial class StiffnessCalculatePropertyView : Window
    {
        public StiffnessCalculatePropertyView()
        {
            // View is assigned before Init so the view model can reach this window, and
            // CordoloSommitale is set to true after Init as the starting choice.
            InitializeComponent();
            ((StiffnessCalculatePropertyViewModel)DataContext).View = this;
            ((StiffnessCalculatePropertyViewModel)DataContext).Init();
            ((StiffnessCalculatePropertyViewModel)DataContext).CordoloSommitale = true;
        }






        #region Command Handlers
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            CheckFields();
        }

        private void CheckFields()
        {
            // True disables Palancola and enables Cordolo; false does the reverse.
            if (((StiffnessCalculatePropertyViewModel)DataContext).CordoloSommitale)
            {
                ((StiffnessCalculatePropertyViewModel)DataContext).View.Palancola.IsEnabled = false;
                ((StiffnessCalculatePropertyViewModel)DataContext).View.Cordolo.IsEnabled = true;
            }
            else
            {
                ((StiffnessCalculatePropertyViewModel)DataContext).View.Cordolo.IsEnabled = false;
                ((StiffnessCalculatePropertyViewModel)DataContext).View.Palancola.IsEnabled = true;
            }
        }

        #endregion
    }
}
