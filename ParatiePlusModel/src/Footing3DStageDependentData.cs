namespace ParatiePlusModel.Model
{
    /// <summary>
    /// Per-stage flag for whether the 3D footing is active.
    /// </summary>
    public class Footing3DStageDependentData : IPhysicalQuantityContainer
    {
        public bool Active { get; set; }

        public Footing3DStageDependentData()
       {
       }
    }
}
