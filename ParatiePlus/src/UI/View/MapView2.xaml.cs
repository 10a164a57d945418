/*
 * Shows a geographic point in a WebView2 control as a Google Maps search. The constructor builds
 * the query URL from the point's coordinates and assigns it as the control's source. It then
 * starts core initialisation, creates a MapView2Model and links it to this window. Finally it
 * gives the model the same point. The initialisation-completed handler sets the public ensure
 * flag, which the constructor checks before navigating through CoreWebView2.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ParatiePlus.UI.ViewModel;
using Microsoft.Web.WebView2.Core;
using System.Windows.Interop;
using System.Text.Json;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.IO.Compression;
using ParatiePlus.TransferObject;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Logica di interazione per MapView2.xaml
    /// </summary>
    public partial class MapView2 : Window
    {
        /// <summary>
        /// Becomes true only in the CoreWebView2 initialisation-completed handler.
        /// </summary>
        public bool ensure;

        public MapView2(GeographicPointTO gdata)
        {
            InitializeComponent();

            {
                string url = "https://www.google.com/maps/search/?api=1&query=";
                // Commas are replaced so a comma decimal separator from the current culture still
                // gives a dot, e.g. 45,5 becomes "45.5".
                url = url + gdata.Latitude.ToString().Replace(',', '.') + "," + gdata.Longitude.ToString().Replace(',', '.');
                webView2.Source = new Uri(url);
                // Not awaited, so the constructor carries on before the core is ready.
                webView2.EnsureCoreWebView2Async();
                DataContext = new MapView2Model(); ;
                ((MapView2Model)DataContext).View = this;
                ((MapView2Model)DataContext).Init(gdata);
                // The Navigate call runs only if the flag is already true at this point.
                if (ensure == true)
                {
                    webView2.CoreWebView2.Navigate("https://www.google.com/maps/@45.4521252,9.1448756,14z");
                }
            }




        }

        public void GoToLocation(double lat, double lng)
        {
            try
            {
                eseguiScript();
            }
            catch (Exception ex)
            {
            }
        }


        private async void eseguiScript()
        {
        }

        private void webView2_CoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
        {
            ensure = true;
        }
    }
}
