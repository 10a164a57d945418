/*
 * Holds one flag saying whether a prescribed condition is active in a stage.
 */
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model;

public class PrescribedConditionStageDependentData : IPhysicalQuantityContainer
{
    public bool Active { get; set; }
}
