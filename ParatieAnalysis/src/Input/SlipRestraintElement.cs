/*
 * Renders one CSLIP line holding an element name, a wall name, an elevation and a stiffness. The
 * values are joined by the parameter separator, and the numbers are formatted by
 * DoubleNumberRenderer.
 */
using ParatieAnalysis.Utils;
using CommunityToolkit.Mvvm.Messaging;
using SolreNix;
using log4net;

namespace ParatieAnalysis.Input;

public class SlipRestraintElement(string elementName, string wallName, double elevation, double stiffness)
    : IBaseElement
{
    public string ElementName { get; set; } = elementName;
    public string WallName { get; set; } = wallName;
    public double Elevation { get; set; } = elevation;
    public double Stiffness { get; set; } = stiffness;

    public string Render()
    {
        // No newline and no trailing separator are added.
        return "CSLIP" + Constants.ParameterSeparator + ElementName + Constants.ParameterSeparator
               + WallName + Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(Elevation)
               + Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(Stiffness);
    }

    public override string ToString()
    {
        return Render();
    }
}
