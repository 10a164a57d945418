/*
 * Holds a wall element's active flag and stiffness factor for one stage. StiffnessFactor stays
 * null until set.
 */
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model;

public class WallElementStageDependentData : IPhysicalQuantityContainer
{
    public bool Active { get; set; }
    public PhysicalPure StiffnessFactor { get; set; }
}
