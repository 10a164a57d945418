/*
 * Renders one NODE line that names a point on a wall at a given elevation.
 */
using ParatieAnalysis.Utils;
using CommunityToolkit.Mvvm.Messaging;
using SolreNix;
using log4net;

namespace ParatieAnalysis.Input;

public class NodeElement(string name, string wallName, double elevation) : IBaseElement
{
    public string Name { get; set; } = name;
    public string WallName { get; set; } = wallName;
    public double Elevation { get; set; } = elevation;

    public string Render()
    {
        // The line ends with a separator after the elevation, unlike the NODE lines that
        // BtabElement writes.
        return "NODE" + Constants.ParameterSeparator + Name
               + Constants.ParameterSeparator + WallName + Constants.ParameterSeparator
               + DoubleNumberRenderer.RenderDoubleNumber(Elevation) + Constants.ParameterSeparator;
    }

    public override string ToString()
    {
        return Render();
    }
}
