/*
 * Holds a slab's per-stage settings: an active flag, live load, inelastic strain, and two X
 * positions paired with two pressures Q.
 */
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model;

public class SlabStageDependentData : IPhysicalQuantityContainer
{
    public SlabStageDependentData()
    {
        this.LiveLoad = new PhysicalPressure();
        this.InelasticStrain = new PhysicalPure();
        // X1 and X2 start at 0 and 1, and both Q pressures start at zero.
        this.X1 = new PhysicalPure(0.0);
        this.X2 = new PhysicalPure(1.0);
        this.Q1 = new PhysicalPressure(0.0);
        this.Q2 = new PhysicalPressure(0.0);
    }

    public bool Active { get; set; }
    public PhysicalPressure LiveLoad { get; set; }
    public PhysicalPure InelasticStrain { get; set; }
    public PhysicalPure X1 { get; set; }
    public PhysicalPure X2 { get; set; }
    public PhysicalPressure Q1 { get; set; }
    public PhysicalPressure Q2 { get; set; }
}
