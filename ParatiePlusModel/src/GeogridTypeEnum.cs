/*
 * Two reinforcement kinds; SOIL_NAIL is 0 and so the default value.
 */
namespace ParatiePlusModel.Model
{
    public enum GeogridTypeEnum
    {
        SOIL_NAIL,

        GEOGRID
    }
}
