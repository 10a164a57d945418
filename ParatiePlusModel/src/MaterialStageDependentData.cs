/*
 * Per-stage material data: an Elastic pressure value and a Description text, both null until set.
 */
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model
{
    public class MaterialStageDependentData : IPhysicalQuantityContainer
    {
        public PhysicalPressure Elastic { get; set; }

        public string Description { get; set; }

        public MaterialStageDependentData()
        {
        }
    }
}
