using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace QuaveVia;

/// <summary>
/// Shape function parameters
/// </summary>
public class ShapeFunctionParameters
{
    /// <summary>
    /// Gets and sets Constant value
    /// </summary>
    public double Constant { get; set; }

    /// <summary>
    /// Gets and sets Nu_sinusoidal value
    /// </summary>
    public double Nu_sinusoidal { get; set; }

    /// <summary>
    /// Gets and sets Mu_sinusoidal value
    /// </summary>
    public double Mu_sinusoidal { get; set; }

    /// <summary>
    /// Gets and sets generic shape from points
    /// </summary>
    public List<PointXZ> GenericShape { get; set; }
}
