/*
 * Shows a location for a geographic point in an embedded web view that opens on a Google Maps
 * search for its coordinates, with a view model built from the same point.
 */
using ParatiePlus.TransferObject;
using ParatiePlus.UI.ViewModel;
using Microsoft.Web.WebView2.Core;
using System;
using System.Windows;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Interaction logic for NorthEastView.xaml
    /// </summary>
    public partial class NorthEastView : Window
    {
        public NorthEastView(GeographicPointTO GeoTO)
        {
            InitializeComponent();
            this.Title = "NTC - Norme Tecniche per le Costruzioni";
            DataContext = new NorthEastViewModel(GeoTO);
            ((NorthEastViewModel)DataContext).View = this;

            string url = @"https://www.google.com/maps/search/?api=1&query=";
            // Decimal commas from the current culture become dots, so a latitude of 12,5 is
            // written as 12.5 and the comma separates latitude from longitude.
            url += GeoTO.Latitude.ToString().Replace(',', '.') + "," + GeoTO.Longitude.ToString().Replace(',', '.');

            gmaps.Source = new Uri(url);
            // Initialisation is not awaited, so the check below only sees a core that already
            // exists at this point.
            gmaps.EnsureCoreWebView2Async(null);

            if (gmaps.CoreWebView2 != null)
            {
                gmaps.CoreWebView2.Navigate("https://www.google.com/maps/@45.4521252,9.1448756,14z");
            }
        }
    }
}
