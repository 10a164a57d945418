/*
 * Renders a SURCHARGE line with surcharge and elevation values for the uphill and downhill sides.
 */
using ParatieAnalysis.Utils;
using CommunityToolkit.Mvvm.Messaging;
using SolreNix;
using log4net;

namespace ParatieAnalysis.Input;

public class StepSurchargeElement(
    double uphillElevation,
    double uphillSurcharge,
    double downhillElevation,
    double downhillSurcharge) : IBaseStageElement
{
    public double UphillElevation { get; set; } = uphillElevation;
    public double DownhillElevation { get; set; } = downhillElevation;
    public double UphillSurcharge { get; set; } = uphillSurcharge;
    public double DownhillSurcharge { get; set; } = downhillSurcharge;

    public string Render()
    {
        // Each pair is written surcharge first and elevation second, uphill before downhill, which
        // reverses the constructor's elevation-then-surcharge order. For example, arguments (2,
        // 10, 0, 5) render as 10, 2, 5, 0.
        return "SURCHARGE" + Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(UphillSurcharge)
                           + Constants.ParameterSeparator +
                           DoubleNumberRenderer.RenderDoubleNumber(UphillElevation)
                           + Constants.ParameterSeparator +
                           DoubleNumberRenderer.RenderDoubleNumber(DownhillSurcharge)
                           + Constants.ParameterSeparator +
                           DoubleNumberRenderer.RenderDoubleNumber(DownhillElevation);
    }

    public override string ToString()
    {
        return Render();
    }
}
