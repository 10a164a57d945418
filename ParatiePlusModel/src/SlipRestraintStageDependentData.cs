/*
 * Carries one flag saying whether the slip restraint is active.
 */
namespace ParatiePlusModel.Model
{
    public class SlipRestraintStageDependentData : IPhysicalQuantityContainer
    {
        public bool Active { get; set; }

        public SlipRestraintStageDependentData()
       {
       }
    }
}
