/*
 * Holds one flag saying whether a spring is active in a stage.
 */
namespace ParatiePlusModel.Model;

public class SpringStageDependentData : IPhysicalQuantityContainer
{
    public bool Active { get; set; }
}
