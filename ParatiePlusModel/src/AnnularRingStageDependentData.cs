/*
 * Carries one flag saying whether the annular ring is active.
 */
namespace ParatiePlusModel.Model
{
    public class AnnularRingStageDependentData : IPhysicalQuantityContainer
    {
        public bool Active { get; set; }

        public AnnularRingStageDependentData()
       {
       }
    }
}
