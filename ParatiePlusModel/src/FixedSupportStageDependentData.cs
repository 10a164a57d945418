/*
 * Holds one flag saying whether a fixed support is active in a stage.
 */
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model;

public class FixedSupportStageDependentData : IPhysicalQuantityContainer
{
    public bool Active { get; set; }
}
