/*
 * Renders a WEAK MATE line naming a material and one number.
 */
using ParatieAnalysis.Utils;
using CommunityToolkit.Mvvm.Messaging;
using SolreNix;
using log4net;

namespace ParatieAnalysis.Input;

public class StepWeakMaterialElement(string materialName, double value) : IBaseStageElement
{
    public string MaterialName { get; set; } = materialName;
    public double Value { get; set; } = value;

    public string Render()
    {
        // The keyword is two words joined by a plain space. The separator, the material name as
        // stored and Value follow it.
        return "WEAK MATE" + Constants.ParameterSeparator + MaterialName +
               Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(Value);
    }

    public override string ToString()
    {
        return Render();
    }
}
