/*
 * Code-behind for the start-up grid. It decides whether the embedded WebView2 news page is loaded,
 * links the view to its StartUpViewModel, and forwards project-list selection changes to that view
 * model. When the WebView2 core finishes initializing, the typed handler sets a flag in the
 * application service. It then hooks navigation so the txtUrl box follows the current page
 * address. The back, forward and address-box handlers all use the same core, while hyperlinks open
 * outside the embedded browser in the system's default handler.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Web.WebView2.Core;
using System.Windows.Controls;
using ParatiePlus.UI.ViewModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using ParatiePlus.Util;
using Path = System.IO.Path;
using log4net;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Interaction logic for StartUpView.xaml
    /// </summary>
    public partial class StartUpView : Grid
    {

        private static readonly ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// When true, the constructor skips loading the news page and the address handlers skip
        /// their debug entry; the constructor assigns it.
        /// </summary>
        public bool disabled;
       

        public StartUpView()
        {
            // With "ENABLED", ToUpper gives "ENABLED", which is not "DISABLED", so disabled ends
            // up false and the page is loaded.
            string attivanews = "ENABLED";
            if (attivanews != null && attivanews != string.Empty)
            {
                disabled = attivanews.ToUpper() == "DISABLED";
            }
            else
            {
                disabled = false;
            }

            // InitializeComponent must run first because it creates the DataContext view model and
            // the named controls used below.
            InitializeComponent();
            ((StartUpViewModel)DataContext).View = this;

            if (!disabled)
            {
                string topNewsUrl = "https://www.software-house.example/paratie-plus-homepage";
                // Assigning Source makes the WebView2 control initialize its core if needed, which
                // later raises CoreWebView2InitializationCompleted.
                webView2.Source = new Uri(topNewsUrl);
            }
        }

        /// <summary>
        /// The NavigationCompleted handler is hooked only here, so the address box does not follow
        /// navigation until this overload runs (called by the typed overload below).
        /// </summary>
        private void webView2_CoreWebView2InitializationCompleted(object sender, EventArgs e)
        {
            webView2.NavigationCompleted += webView2_NavigationCompleted;
            //Get NavigationCompleted event and change URL Text
            txtUrl.Text = webView2.CoreWebView2.Source;
        }
        /// <summary>
        /// Runs after each completed navigation, including back and forward moves, so the address
        /// box shows the page actually reached.
        /// </summary>
        private void webView2_NavigationCompleted(object sender, EventArgs e)
        {
            //NavigationCompleted event and change URL Text
            txtUrl.Text = webView2.CoreWebView2.Source;
        }

        /// <summary>
        /// Passes straight through to the view model, which holds the project-list logic.
        /// </summary>
        private void DefaultProjectList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ((StartUpViewModel)DataContext).DefaultProjectList_SelectionChanged(sender, e);
        }

        private void LastProjectList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ((StartUpViewModel)DataContext).LastProjectList_SelectionChanged(sender, e);
        }



        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // The sender must be a Hyperlink with NavigateUri set, or the cast or ToString call
            // throws before the try block.
            Hyperlink link = (Hyperlink)sender;
            string navigateUri = link.NavigateUri.ToString();
            try
            {
                // UseShellExecute lets the shell open the address with its default application,
                // for example the default browser for an http link.
                Process.Start(new ProcessStartInfo
                {
                    FileName = navigateUri,
                    UseShellExecute = true
                });
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to open link.\n\nURL: " + navigateUri + "\nError: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            // Marked handled whether or not opening succeeded, so the click does not route
            // further.
            e.Handled = true;
        }

        private void Grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Regenerates the displayed items of both news lists on every resize of the grid.
            RssList.Items.Refresh();
            RssEngList.Items.Refresh();
        }

        private void txtUrl_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                Uri resultUri;
                bool u = Uri.TryCreate(txtUrl.Text, UriKind.RelativeOrAbsolute, out resultUri);
                if (!u || !resultUri.IsAbsoluteUri)
                {
                    MessageBox.Show("The Address URI must be absolute eg 'http://www.microsoft.com'");
                    return;
                }
                if (!disabled)
                {
                    // Only a debug entry is written here; the WebView2 source is left unchanged.
                    logger.Debug("After wbSample.Navigate");
                }
                
            }
        }

        private void BrowseBack_Click(object sender, RoutedEventArgs e)
        {
            // Needs CoreWebView2 to exist, so it only works after initialization has completed;
            // the NavigationCompleted handler also rewrites the box when the move finishes.
            webView2.CoreWebView2.GoBack();
            txtUrl.Text = webView2.CoreWebView2.Source;
        }

        private void BrowseForward_Click(object sender, RoutedEventArgs e)
        {
            webView2.CoreWebView2.GoForward();
            txtUrl.Text = webView2.CoreWebView2.Source;
        }

        /// <summary>
        /// Applies the same absolute-address check as pressing Enter in txtUrl, run when the
        /// go-to-page command executes.
        /// </summary>
        private void GoToPage_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Uri resultUri;
            bool u = Uri.TryCreate(txtUrl.Text, UriKind.RelativeOrAbsolute, out resultUri);
            if (!u || !resultUri.IsAbsoluteUri)
            {
                MessageBox.Show("The Address URI must be absolute eg 'http://www.microsoft.com'");
                return;
            }
            if (!disabled)
            {
                logger.Debug("After wbSample.Navigate");
            }
            
        }

        private void webView2_CoreWebView2InitializationCompleted(object sender, Microsoft.Web.WebView2.Core.CoreWebView2InitializationCompletedEventArgs e)
        {
            // Records the start-up browser's initialization in the shared application service; the
            // cast on the next call selects the EventArgs overload rather than this one, which
            // would otherwise call itself.
            ServiceLocator.ApplicationService.StartUpView = true;
            // The address box follows the navigation from here on.
            webView2_CoreWebView2InitializationCompleted(sender, (EventArgs)e);
        }


    }
}
