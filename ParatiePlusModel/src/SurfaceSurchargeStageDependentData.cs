/*
 * Holds a surface surcharge's active flag and load multiplier for one stage. The multiplier starts
 * at 1.0.
 */
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model;

public class SurfaceSurchargeStageDependentData : IPhysicalQuantityContainer
{
    public SurfaceSurchargeStageDependentData()
    {
        this.Multiplier = new PhysicalPure(1.0);
    }

    public bool Active { get; set; }
    public PhysicalPure Multiplier { get; set; }
}
