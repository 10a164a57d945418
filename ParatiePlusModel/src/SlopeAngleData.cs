/*
 * Holds one beta angle and a Modified flag, which starts false.
 */
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model;

public class SlopeAngleData : IPhysicalQuantityContainer
{
    public SlopeAngleData()
    {
        this.BetaAngle = new PhysicalAngle();
        this.Modified = false;
    }
    public PhysicalAngle BetaAngle { get; set; }

    public bool Modified { get; set; }
}
