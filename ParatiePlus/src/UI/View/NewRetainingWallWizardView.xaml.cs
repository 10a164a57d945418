/*
 * Runs the wizard that sets up a new retaining wall, with its own view model that the window
 * creates and initialises. Control changes call the view model's update method with a key naming
 * what to recompute: "Dtoe_Rwall", "Hs_Rwall" or "supports". Each handler does nothing until the
 * view model's Wz is set. Changing the wizard type also switches which supports-grid columns are
 * shown before the supports are recomputed. Hyperlinks open in the system's default handler.
 */
using ParatiePlus.TransferObject;
using ParatiePlus.UI.ViewModel;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Interaction logic for NewRetainingWallWizardView.xaml
    /// </summary>
    public partial class NewRetainingWallWizardView : Window
    {
        public NewRetainingWallWizardView()
        {
            InitializeComponent();

            // This replaces any DataContext set in XAML. View is assigned before Init runs, so
            // anything Init does through View already finds this window.
            DataContext = new NewRetainingWallWizardViewModel();
            ((NewRetainingWallWizardViewModel)DataContext).View = this;

            ((NewRetainingWallWizardViewModel)DataContext).Init();
        }

        private void updatetoe(Object sender, RoutedEventArgs e)
        {
            if (((NewRetainingWallWizardViewModel)DataContext).Wz != null)
            {
                ((NewRetainingWallWizardViewModel)DataContext).update("Dtoe_Rwall");
            }
        }
        /// <summary>
        /// The toe is recomputed before the supports, in that order.
        /// </summary>
        private void updatetoeandsupports(Object sender, RoutedEventArgs e)
        {
            if (((NewRetainingWallWizardViewModel)DataContext).Wz != null)
            {
                ((NewRetainingWallWizardViewModel)DataContext).update("Dtoe_Rwall");
                ((NewRetainingWallWizardViewModel)DataContext).update("supports");
            }
        }
        private void updatesupports(Object sender, RoutedEventArgs e)
        {
            if (((NewRetainingWallWizardViewModel)DataContext).Wz != null)
            {
                ((NewRetainingWallWizardViewModel)DataContext).update("supports");
            }
        }
        /// <summary>
        /// The Hs key is only requested from selection changes.
        /// </summary>
        private void updatehs(object sender, SelectionChangedEventArgs e)
        {
            if (((NewRetainingWallWizardViewModel)DataContext).Wz != null)
            {
                ((NewRetainingWallWizardViewModel)DataContext).update("Hs_Rwall");
            }
        }
        /// <summary>
        /// This overload matches the SelectionChangedEventArgs signature, so selection controls can
        /// trigger the same supports update as routed events.
        /// </summary>
        private void updatesupports(object sender, SelectionChangedEventArgs e)
        {
            if (((NewRetainingWallWizardViewModel)DataContext).Wz != null)
            {
                ((NewRetainingWallWizardViewModel)DataContext).update("supports");
            }
        }

        private void changewizard(object sender, SelectionChangedEventArgs e)
        {
            if (((NewRetainingWallWizardViewModel)DataContext).Wz != null)
            {
                // The column indices refer to positions in Datagridsupports' column list as
                // declared in XAML. Reordering or inserting columns there shifts which columns
                // these lines hide. Strutted hides columns 2, 3 and 10 and shows 9, 12, 13 and 14.
                // Tieback shows 2, 3, 9 and 10 and hides 12 to 14. Any other wizard value leaves
                // visibility as it was but still updates the supports.
                if (((NewRetainingWallWizardViewModel)DataContext).Wz.Wizard == RetainingWallWizardEnum.MULTILEVEL_STRUTTED_EXCAVATION)
                {
                    Datagridsupports.Columns[2].Visibility = Visibility.Collapsed;
                    Datagridsupports.Columns[3].Visibility = Visibility.Collapsed;
                    Datagridsupports.Columns[9].Visibility = Visibility.Visible;
                    Datagridsupports.Columns[10].Visibility = Visibility.Collapsed;
                    Datagridsupports.Columns[12].Visibility = Visibility.Visible;
                    Datagridsupports.Columns[13].Visibility = Visibility.Visible;
                    Datagridsupports.Columns[14].Visibility = Visibility.Visible;
                }
                else if (((NewRetainingWallWizardViewModel)DataContext).Wz.Wizard == RetainingWallWizardEnum.MULTILEVEL_TIEBACK_EXCAVATION)
                {
                    Datagridsupports.Columns[2].Visibility = Visibility.Visible;
                    Datagridsupports.Columns[3].Visibility = Visibility.Visible;
                    Datagridsupports.Columns[9].Visibility = Visibility.Visible;
                    Datagridsupports.Columns[10].Visibility = Visibility.Visible;
                    Datagridsupports.Columns[12].Visibility = Visibility.Collapsed;
                    Datagridsupports.Columns[13].Visibility = Visibility.Collapsed;
                    Datagridsupports.Columns[14].Visibility = Visibility.Collapsed;
                }
                ((NewRetainingWallWizardViewModel)DataContext).update("supports");
            }
        }
        private void updatepreview(Object sender, RoutedEventArgs e)
        {
            if (((NewRetainingWallWizardViewModel)DataContext).Wz != null)
            {
                ((NewRetainingWallWizardViewModel)DataContext).UpdatePreview();
            }
        }
        private void RequestNavigateHandler(object sender, RequestNavigateEventArgs e)
        {
            string uri = e.Uri.ToString();

            // Handled is set whether the launch succeeds or fails, so the hyperlink never
            // navigates on its own.
            try
            {
                // With UseShellExecute false, Process.Start would treat the URL as an executable
                // path. With it true, the shell opens the link with the default browser.
                ProcessStartInfo psi = new ProcessStartInfo
                {
                    FileName = uri,
                    UseShellExecute = true   // IMPORTANTISSIMO
                };

                Process.Start(psi);
            }
            catch (Exception ex)
            {
                // A failure is reported to the user together with the URL and the error text, and
                // is not rethrown.
                MessageBox.Show(
                    $"Failed to open link.\n\nURL: {uri}\nError: {ex.Message}",
                    "Error",
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }

            e.Handled = true; // evita comportamento di default
        }
    }
}
