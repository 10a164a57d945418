/*
 * Carries one flag saying whether the 3D building is active.
 */
namespace ParatiePlusModel.Model
{
    public class Building3DStageDependentData : IPhysicalQuantityContainer
    {
        public bool Active { get; set; }

        public Building3DStageDependentData()
       {
       }
    }
}
