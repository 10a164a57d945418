/*
 * Holds the data of one CWALL record and turns it into a single text line. The line holds the
 * keyword, the element name, the wall name, the lower and upper elevations and the material name.
 * Inertia, area, distance, shear stiffness and shear resistance follow, all joined by
 * Constants.ParameterSeparator.
 */
using ParatieAnalysis.Utils;
using CommunityToolkit.Mvvm.Messaging;
using SolreNix;
using log4net;

namespace ParatieAnalysis.Input;

public class CWallElement(string beamName, string wallName, double lowerElevation, double upperElevation, string materialName, double inertia, double area, double dist, double kshear, double pshear, string slave) : IBaseElement
{
    public string ElementName { get; set; } = beamName;
    public string WallName { get; set; } = wallName;
    public double LowerElevation { get; set; } = lowerElevation;
    public double UpperElevation { get; set; } = upperElevation;
    public string MaterialName { get; set; } = materialName;
    public double Inertia { get; set; } = inertia;
    public double Area { get; set; } = area;
    public double Distance { get; set; } = dist;
    public double ShearStiffness { get; set; } = kshear;
    public double ShearResistance { get; set; } = pshear;
    public string Slave { get; set; } = slave;


    /// <summary>
    /// The field order on the line is fixed by this concatenation. Numbers go through
    /// DoubleNumberRenderer.RenderDoubleNumber, and the two names are written as stored. No newline
    /// is appended, so the result is one bare line.
    /// </summary>
    public string Render()
    {
        return "CWALL" + Constants.ParameterSeparator + ElementName + Constants.ParameterSeparator
               + WallName + Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(LowerElevation)
               + Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(UpperElevation)
               + Constants.ParameterSeparator + MaterialName + Constants.ParameterSeparator +
               DoubleNumberRenderer.RenderDoubleNumber(Inertia)
               + Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(Area) +
               Constants.ParameterSeparator
               + DoubleNumberRenderer.RenderDoubleNumber(Distance) + Constants.ParameterSeparator +
               DoubleNumberRenderer.RenderDoubleNumber(ShearStiffness)
               + Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(ShearResistance);
    }

    public override string ToString()
    {
        return Render();
    }
}
