/*
 * Builds the license window, whose view model comes from the XAML DataContext and receives a
 * back-reference to this window once the XAML has loaded.
 */
using ParatiePlusModelChecker;
using Microsoft.Win32;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using ParatiePlus.UI.ViewModel;
using static ParatiePlus.Util.ServiceLocator;

namespace ParatiePlus.UI.View
{
    public partial class LicenseView : Window
    {
        public LicenseView()
        {
            // The property is read and its value discarded before InitializeComponent, so any work
            // its getter does happens first.
            _ = ApplicationService.JustVSP;
            InitializeComponent();

            LicenseViewModel viewModel = (LicenseViewModel)DataContext;
            viewModel.View = this;
        }
    }
}
