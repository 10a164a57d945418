/*
 * Describes a support at one elevation of a wall and renders it as a single CELA line. The line
 * holds two stiffnesses, two cosines, Ty, Ry, a three-letter plasticity code and an optional slave
 * name.
 */
using ParatieAnalysis.Utils;
using CommunityToolkit.Mvvm.Messaging;
using SolreNix;
using log4net;

namespace ParatieAnalysis.Input;

public class ElasticEarthSupportElement(
    string name,
    string wallName,
    double elevation,
    double translationalStiffness,
    double rotationalStiffness,
    double ty, double ry,
    double cos1, double cos2,
    string plasticitylaw,
    string slave,
    bool isRigidSupport) : IBaseElement
{
    public string Name { get; set; } = name;
    public string WallName { get; set; } = wallName;
    public double Elevation { get; set; } = elevation;
    /// <summary>
    /// When isRigidSupport is true, the passed stiffnesses, Ty, Ry and cosines are ignored. Both
    /// stiffnesses become 10^12, Ty and Ry become 0, and both cosines become 1.
    /// </summary>
    public double TranslationalStiffness { get; set; } = isRigidSupport ? Math.Pow(10, 12) : translationalStiffness;
    public double RotationalStiffness { get; set; } = isRigidSupport ? Math.Pow(10, 12) : rotationalStiffness;
    public double Ty { get; set; } = isRigidSupport ? 0 : ty;
    public double Ry { get; set; } = isRigidSupport ? 0 : ry;
    public double Cos1 { get; set; } = isRigidSupport ? 1 : cos1;
    public double Cos2 { get; set; } = isRigidSupport ? 1 : cos2;
    public string PlasticityLaw { get; set; } = plasticitylaw;
    public string Slave { get; set; } = slave;
    public bool IsRigidSupport { get; set; } = isRigidSupport;

    public string Render()
    {
        var o = "CELA";
        o += Constants.ParameterSeparator;
        o += Name;
        o += Constants.ParameterSeparator;
        o += WallName;
        o += Constants.ParameterSeparator;
        o += DoubleNumberRenderer.RenderDoubleNumber(Elevation);
        o += Constants.ParameterSeparator;
        o += DoubleNumberRenderer.RenderDoubleNumber(TranslationalStiffness);
        o += Constants.ParameterSeparator;
        o += DoubleNumberRenderer.RenderDoubleNumber(RotationalStiffness);
        o += Constants.ParameterSeparator;
        o += DoubleNumberRenderer.RenderDoubleNumber(Cos1);
        o += Constants.ParameterSeparator;
        var c2 = Cos2;
        // A Cos2 whose magnitude is below 0.0001 is written as exactly 0: 0.00005 renders as 0,
        // while -0.0002 is kept. Cos1 gets no such clamp, and the stored Cos2 is left unchanged.
        if (Math.Abs(c2) < 0.0001)
        {
            c2 = 0;
        }

        o += DoubleNumberRenderer.RenderDoubleNumber(c2);
        o += Constants.ParameterSeparator;
        o += DoubleNumberRenderer.RenderDoubleNumber(Ty);
        o += Constants.ParameterSeparator;
        o += DoubleNumberRenderer.RenderDoubleNumber(Ry);
        o += Constants.ParameterSeparator;
        // Only the first three characters of the lowercased law name are written, so "Elastic"
        // becomes "ela". A name shorter than three characters makes Substring throw, and a null
        // name throws too.
        o += PlasticityLaw.ToLower().Substring(0, 3);
        // The separator and the slave name are added only when Slave is non-null.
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
