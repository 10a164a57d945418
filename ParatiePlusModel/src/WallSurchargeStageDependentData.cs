/*
 * Stage-dependent data for a wall surcharge: an Active flag starting false and a Multiplier that
 * stays null until assigned.
 */
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model
{
    public class WallSurchargeStageDependentData : IPhysicalQuantityContainer
    {
        public bool Active { get; set; }
        public PhysicalPure Multiplier { get; set; }

        public WallSurchargeStageDependentData()
        {
        }
    }
}
