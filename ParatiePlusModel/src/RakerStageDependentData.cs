/*
 * Holds one flag saying whether a raker is active in a stage.
 */
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model;

public class RakerStageDependentData : IPhysicalQuantityContainer
{
    public bool Active { get; set; }
}
