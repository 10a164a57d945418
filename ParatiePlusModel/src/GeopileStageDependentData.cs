/*
 * Carries one flag saying whether the geopile is active.
 */
namespace ParatiePlusModel.Model
{
    public class GeopileStageDependentData : IPhysicalQuantityContainer
    {
        public bool Active { get; set; }

        public GeopileStageDependentData()
       {
       }
    }
}
