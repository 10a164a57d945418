/*
 * Renders a KSCALE line carrying two numbers, Alpha_up and then Alpha_down.
 */
using ParatieAnalysis.Utils;
using CommunityToolkit.Mvvm.Messaging;
using SolreNix;
using log4net;

namespace ParatieAnalysis.Input;

public class SoilLayerKscaleAlphaElement
    (double alpha_up, double alpha_down) : IBaseSoilLayerPropertyElement
{
    public double Alpha_up { get; set; } = alpha_up;
    public double Alpha_down { get; set; } = alpha_down;

    public string Render()
    {
        // The keyword already ends in a space before the separator is appended, so both appear
        // between KSCALE and the first number.
        return "KSCALE " +
               Constants.ParameterSeparator
               + DoubleNumberRenderer.RenderDoubleNumber(Alpha_up)
               + Constants.ParameterSeparator
               + DoubleNumberRenderer.RenderDoubleNumber(Alpha_down);
    }

    public override string ToString()
    {
        return Render();
    }
}
