/*
 * Holds one flag saying whether a surface line load is active in a stage.
 */
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model;

public class SurfaceLineLoadStageDependentData : IPhysicalQuantityContainer
{
    public bool Active { get; set; }
}
