/*
 * Holds a tie-back's active flag and a new Pinit force for one stage. The force starts as an empty
 * PhysicalForce.
 */
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model;

public class TieBackStageDependentData : IPhysicalQuantityContainer
{
    public TieBackStageDependentData()
    {
        this.NewPinit = new PhysicalForce();
    }
    public bool Active { get; set; }
    public PhysicalForce NewPinit { get; set; }
}
