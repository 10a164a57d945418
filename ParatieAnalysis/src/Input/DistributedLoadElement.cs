/*
 * Describes a load that runs between two elevations of a wall and renders it as a DLOAD line. When
 * Reverse is set, a line starting with '*' comes first.
 */
using ParatieAnalysis.Utils;
using CommunityToolkit.Mvvm.Messaging;
using SolreNix;
using log4net;

namespace ParatieAnalysis.Input;

public class DistributedLoadElement
(
    bool isStepSpecific,
    string wallName,
    double lowerElevation,
    double loadIntensityOnLowerElevation,
    double upperElevation,
    double loadIntensityOnUpperElevation,
    double multiplier,
    bool isOnslave,
    bool reverse = false) : IBaseStageElement
{
    public bool IsStepSpecific { get; set; } = isStepSpecific;
    public string WallName { get; set; } = wallName;
    public double LowerElevation { get; set; } = lowerElevation;
    /// <summary>
    /// The multiplier is applied once, here at construction, and a value assigned to the property
    /// later is stored unscaled. With intensity 10 and multiplier 1.5 the property holds 15.
    /// </summary>
    public double LoadIntensityOnLowerElevation { get; set; } = loadIntensityOnLowerElevation * multiplier;
    public double UpperElevation { get; set; } = upperElevation;
    public double LoadIntensityOnUpperElevation { get; set; } = loadIntensityOnUpperElevation * multiplier;
    public bool Reverse { get; set; } = reverse;
    public bool IsOnSlave { get; set; } = isOnslave;

    public string Render()
    {
        // Reverse only flips the sign of the two written intensities and leaves the stored
        // properties as they are, so rendering twice gives the same text. With Reverse set and 15
        // stored, the line shows -15.
        var f = Reverse ? -1 : 1;
        var o = "";
        if (Reverse)
        {
            o += $"* Reverse switch used on next line , so factor= {f} " + Constants.NewLine;
        }
        o += "DLOAD";
        o += Constants.ParameterSeparator;
        o += (IsStepSpecific ? "step" : "constant");
        o += Constants.ParameterSeparator;
        o += WallName;
        o += Constants.ParameterSeparator;
        o += DoubleNumberRenderer.RenderDoubleNumber(LowerElevation);
        o += Constants.ParameterSeparator;
        o += DoubleNumberRenderer.RenderDoubleNumber(LoadIntensityOnLowerElevation * f);
        o += Constants.ParameterSeparator;
        o += DoubleNumberRenderer.RenderDoubleNumber(UpperElevation);
        o += Constants.ParameterSeparator;
        o += DoubleNumberRenderer.RenderDoubleNumber(LoadIntensityOnUpperElevation * f);
        o += IsOnSlave ? " SLAVE" : "";
        return o;
    }

    public override string ToString()
    {
        return Render();
    }
}
