/*
 * Renders a TZDATA line made of the Jtype text followed by five numbers.
 */
using ParatieAnalysis.Utils;
using CommunityToolkit.Mvvm.Messaging;
using SolreNix;
using log4net;

namespace ParatieAnalysis.Input;

public class SoilLayerTZdataElement(string jtype,double kz, double wlim, double delta, double alpha,double qsmax)
    : IBaseSoilLayerPropertyElement
{
    public string Jtype { get; set; } = jtype;
    public double Kz { get; set; } = kz;
    public double Delta { get; set; } = delta;
    public double Wlim { get; set; } = wlim;
    public double Alpha { get; set; } = alpha;
    public double Qsmax { get; set; } = qsmax;

    public string Render()
    {
        // Numbers are written as Kz, Wlim, Delta, Alpha and Qsmax, matching the constructor order,
        // whereas the property declarations put Delta before Wlim. The keyword carries a trailing
        // space before the separator.
        return "TZDATA " + Constants.ParameterSeparator + Jtype +
               Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(Kz)
               + Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(Wlim)
               + Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(Delta)
               + Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(Alpha)
               + Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(Qsmax);
    }

    public override string ToString()
    {
        return Render();
    }
}
