/*
 * Six slice reinforcement kinds; NONE is last at 5, so a default value is GROUND_ANCHOR.
 */
namespace ParatiePlusModel.Model
{
    public enum SliceReinforcementTypeEnum
    {
        GROUND_ANCHOR,
        SOIL_NAIL,
        GEOGRID,
        GEOPILE,
        GROUND_ANCHOR_ATTACHED_TO_GEOPILE,
        NONE,
    }
}
