/*
 * Shows geopile results: the constructor builds a GeopileResultsViewModel from the results, FSmin,
 * DIR and Alfa_geo_passive_elements, attaches the view, then initializes it.
 */
using OxyPlot;

using ParatiePlus.Util;


using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.View;

public partial class GeopileResultsView
{
    public GeopileResultsView(ParatiePlusModel.Model.ModelObject.GeopileResults gresults, double FSmin, int DIR, double Alfa_geo_passive_elements)
    {
        InitializeComponent();

        DataContext = new ViewModel.GeopileResultsViewModel(gresults, FSmin, DIR, Alfa_geo_passive_elements);
        (DataContext as ViewModel.GeopileResultsViewModel).View = this;
        (DataContext as ViewModel.GeopileResultsViewModel).Init();
    }

    /// <summary>
    /// Every resize calls the view model's update, so it can refresh for the new window size.
    /// </summary>
    private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
    {
        (DataContext as ViewModel.GeopileResultsViewModel).update();
    }
}
