/*
 * Holds a strut's active flag and inelastic strain for one stage.
 */
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model;

public class StrutStageDependentData : IPhysicalQuantityContainer
{
    public StrutStageDependentData()
    {
        // Starts as an empty PhysicalPure, not null.
        this.InelasticStrain = new PhysicalPure();
    }
    public bool Active { get; set; }
    public PhysicalPure InelasticStrain { get; set; }
}
