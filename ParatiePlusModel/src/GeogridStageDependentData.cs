namespace ParatiePlusModel.Model
{
    /// <summary>
    /// Per-stage flag for whether the geogrid is active.
    /// </summary>
    public class GeogridStageDependentData : IPhysicalQuantityContainer
    {
        public bool Active { get; set; }

        public GeogridStageDependentData()
       {
       }
    }
}
