namespace ParatiePlusModel.Model
{
    /// <summary>
    /// Marks a model object that holds physical quantities, so that a change of the unit system visits it.
    /// </summary>
    public interface IPhysicalQuantityContainer
    {
    }
}
