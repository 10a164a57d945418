/*
 * Three clay behaviours; UNDEFINED is 0, so an unset value reads UNDEFINED.
 */
namespace ParatiePlusModel.Model
{
    public enum SoilClayBehaviourEnum
    {
        UNDEFINED,

        UNDRAINED,

        DRAINED
    }

}
