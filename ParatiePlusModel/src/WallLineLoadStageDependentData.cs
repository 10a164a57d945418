using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model;

/// <summary>
/// Holds a wall line load's active flag and multiplier for one stage. Multiplier stays null until
/// set.
/// </summary>
public class WallLineLoadStageDependentData : IPhysicalQuantityContainer
{
    public bool Active { get; set; }
    public PhysicalPure Multiplier { get; set; }
}
