/*
 * Renders a CUT line with the single number Value, formatted by DoubleNumberRenderer.
 */
using ParatieAnalysis.Utils;
using CommunityToolkit.Mvvm.Messaging;
using SolreNix;
using log4net;

namespace ParatieAnalysis.Input;

public class StepCutElement(double value) : IBaseStageElement
{
    public double Value { get; set; } = value;

    public string Render()
    {
        return "CUT" + Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(Value);
    }

    public override string ToString()
    {
        return Render();
    }
}
