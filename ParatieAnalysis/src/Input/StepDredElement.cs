/*
 * Renders a DRED line of five numbers, with no checks or scaling applied to any of them.
 */
using ParatieAnalysis.Utils;
using CommunityToolkit.Mvvm.Messaging;
using SolreNix;
using log4net;

namespace ParatieAnalysis.Input;

/// <summary>
/// Constructor arguments value through value4 map in order to Zred, D_efactor, D_ufactor, U_efactor
/// and U_ufactor. Render writes them in that same order, each joined by the parameter separator.
/// </summary>
public class StepDredElement(double value, double value1, double value2, double value3, double value4)
    : IBaseStageElement
{
    public double Zred { get; set; } = value;
    public double D_efactor { get; set; } = value1;
    public double D_ufactor { get; set; } = value2;
    public double U_efactor { get; set; } = value3;
    public double U_ufactor { get; set; } = value4;

    public string Render()
    {
        return "DRED" + Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(Zred)
               + Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(D_efactor)
               + Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(D_ufactor)
               + Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(U_efactor)
               + Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(U_ufactor);
    }

    public override string ToString()
    {
        return Render();
    }
}
