/*
 * Describes a point load at one elevation of a wall and renders it as a single LOAD line.
 */
using ParatieAnalysis.Utils;

namespace ParatieAnalysis.Input;

public class LoadElement(
    bool isStepSpecific,
    string wallName,
    double elevation,
    int directionCode,
    double intensity,
    double multiplier,
    bool isOnSlave) : IBaseStageElement
{
    public bool IsStepSpecific { get; set; } = isStepSpecific;
    public string WallName { get; set; } = wallName;
    public double Elevation { get; set; } = elevation;
    public int DirectionCode { get; set; } = directionCode;
    /// <summary>
    /// Intensity is scaled by multiplier once, at construction: 20 with multiplier 0.5 stores 10.
    /// Values assigned to the property later are not scaled.
    /// </summary>
    public double Intensity { get; set; } = intensity * multiplier;
    public bool IsOnSlave { get; set; } = isOnSlave;

    public string Render()
    {
        // DirectionCode is written as a plain integer rather than through DoubleNumberRenderer.
        // When IsOnSlave is set, " SLAVE" is appended with a space instead of the separator.
        return "LOAD" + Constants.ParameterSeparator + (IsStepSpecific ? "step" : "constant") +
               Constants.ParameterSeparator + WallName + Constants.ParameterSeparator +
               DoubleNumberRenderer.RenderDoubleNumber(Elevation) + Constants.ParameterSeparator +
               DirectionCode + Constants.ParameterSeparator +
               DoubleNumberRenderer.RenderDoubleNumber(Intensity) +
               (IsOnSlave ? " SLAVE" : "");
    }

    public override string ToString()
    {
        return Render();
    }
}
