/*
 * Carries one flag saying whether the waler is active.
 */
namespace ParatiePlusModel.Model
{
    public class WalerStageDependentData : IPhysicalQuantityContainer
    {
        public bool Active { get; set; }

        public WalerStageDependentData()
       {
       }
    }
}
