/*
 * Per-stage area load values: a Z level, a qZ force and an Active flag. Z and qZ stay null until
 * they are set.
 */
using ParatiePlusModel.Model.PhysicalQuantities;
namespace ParatiePlusModel.Model
{
    public class AreaLoad3DStageDependentData : IPhysicalQuantityContainer
    {
        public PhysicalLength Z { get; set; }
        public PhysicalForce qZ { get; set; }
        public bool Active { get; set; }

        public AreaLoad3DStageDependentData()
       {
       }
    }
}
