/*
 * Stage-dependent wall data that holds only an Active flag, which starts false.
 */
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model
{
    public class WallStageDependentData : IPhysicalQuantityContainer
    {
        public bool Active { get; set; }

        public WallStageDependentData()
        {
        }
    }
}
