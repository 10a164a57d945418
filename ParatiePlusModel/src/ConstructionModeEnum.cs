/*
 * Names the two construction modes: standard, or with load redistribution.
 */
namespace ParatiePlusModel.Model
{
    public enum ConstructionModeEnum
    {
        Standard,
        LoadRedistribution
    }
}
