/*
 * Carries one flag saying whether the combined wall element is active.
 */
namespace ParatiePlusModel.Model
{
    public class CombinedWallElementStageDependentData : IPhysicalQuantityContainer
    {
        public bool Active { get; set; }

        public CombinedWallElementStageDependentData()
       {
       }
    }
}
