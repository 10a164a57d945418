/*
 * Hosts the geopile estimator. Unlike the property views, it creates its own
 * GeopileEstimatorViewModel in code, then attaches itself and calls Init.
 */
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;

using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;

using ParatiePlusModel.Model;

using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.View;

/// <summary>
/// Logica di interazione per GeopileEstimatorView.xaml
/// </summary>
public partial class GeopileEstimatorView
{
    public GeopileEstimatorView()
    {
        InitializeComponent();
        // Assigning DataContext here replaces any value set in XAML, and View is set before Init
        // runs.
        DataContext = new GeopileEstimatorViewModel();
        (DataContext as GeopileEstimatorViewModel).View = this;
        (DataContext as GeopileEstimatorViewModel).Init();
    }

    private void UpdateCanvas()
    {
    }

    private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
    {
    }
}
