/*
 * Describes a spring element at one elevation of a wall and renders it as an ELPL line. The line
 * holds the names, the elevation and the material, then the stiffness multiplier, tension, the
 * compression and tension yield forces, and the angle.
 */
using ParatieAnalysis.Utils;
using CommunityToolkit.Mvvm.Messaging;
using SolreNix;
using log4net;

namespace ParatieAnalysis.Input;

public class ElastoplasticSpringElement(
    string elementName,
    string wallName,
    double elevation,
    string materialName,
    double stiffnessMultiplier,
    double tension,
    double yieldForceInCompression,
    double yieldForceInTension,
    double angle,
    string slave) : IBaseElement
{
    public string ElementName { get; set; } = elementName;
    public string WallName { get; set; } = wallName;
    public double Elevation { get; set; } = elevation;
    public string MaterialName { get; set; } = materialName;
    public double StiffnessMultiplier { get; set; } = stiffnessMultiplier;
    public double Tension { get; set; } = tension;
    public double Angle { get; set; } = angle;
    public double YieldForceInCompression { get; set; } = yieldForceInCompression;
    public double YieldForceInTension { get; set; } = yieldForceInTension;
    public string Slave { get; set; } = slave;

    /// <summary>
    /// Fields are written in constructor order, not in the order the properties are declared, so
    /// Angle comes after both yield forces. Each number goes through
    /// DoubleNumberRenderer.RenderDoubleNumber, and no newline is added.
    /// </summary>
    public string Render()
    {
        var o = "ELPL";
        o += Constants.ParameterSeparator;
        o += ElementName;
        o += Constants.ParameterSeparator;
        o += WallName;
        o += Constants.ParameterSeparator;
        o += DoubleNumberRenderer.RenderDoubleNumber(Elevation);
        o += Constants.ParameterSeparator;
        o += MaterialName;
        o += Constants.ParameterSeparator;
        o += DoubleNumberRenderer.RenderDoubleNumber(StiffnessMultiplier);
        o += Constants.ParameterSeparator;
        o += DoubleNumberRenderer.RenderDoubleNumber(Tension);
        o += Constants.ParameterSeparator;
        o += DoubleNumberRenderer.RenderDoubleNumber(YieldForceInCompression);
        o += Constants.ParameterSeparator;
        o += DoubleNumberRenderer.RenderDoubleNumber(YieldForceInTension);
        o += Constants.ParameterSeparator;
        o += DoubleNumberRenderer.RenderDoubleNumber(Angle);
        o += Constants.ParameterSeparator;
        // Slave is written only when it is non-null; otherwise the line ends with the separator
        // that follows Angle.
        if (Slave != null)
        {
            o += Constants.ParameterSeparator;
            o += Slave;
        }

        return o;
    }

    public override string ToString()
    {
        return Render();
    }
}
