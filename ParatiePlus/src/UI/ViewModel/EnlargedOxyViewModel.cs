/*
 * Exposes a read-only OxyPlot plot model, GraficoIngrandito, for the view to bind to; the
 * constructor does no setup.
 */
using CommunityToolkit.Mvvm.Input;
using log4net;
using OxyPlot;
using OxyPlot.Series;
using OxyPlot.Axes;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model;
using ParatiePlus.Util;
using System.Drawing.Printing;
using System.Windows.Controls;

namespace ParatiePlus.UI.ViewModel
{
    public class EnlargedOxyViewModel : MvvmlightCompatViewModel
    {
        public PlotModel GraficoIngrandito { get; }

        public EnlargedOxyViewModel()
        {

        }
    }

}
