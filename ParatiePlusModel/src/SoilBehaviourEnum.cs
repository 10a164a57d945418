/*
 * Lists soil behaviours with UNDEFINED explicitly 0, so an unset value reads UNDEFINED.
 */
namespace ParatiePlusModel.Model
{
    public enum SoilBehaviourEnum
    {
        UNDEFINED = 0,
        SAND_GRAVEL,
        SILT,
        ROCK,
        CLAY,
        OTHER,
        WATER,
        UndrainedShear,
        UndrainedShearAndWinkler,
        EffectiveStress,
    }
}
