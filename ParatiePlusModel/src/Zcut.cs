/*
 * Pairs a length named Quota with an Active flag; Quota starts as a PhysicalLength with no value
 * set.
 */
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model
{
    public class Zcut : IPhysicalQuantityContainer
    {
        public PhysicalLength Quota { get; set; }
        public bool Active { get; set; }

        public Zcut()
        {
            Quota = new PhysicalLength();
        }
    }
}
