/*
 * Five lagging placements, from LEFT_OUTER at 0 to RIGHT_OUTER at 4.
 */
namespace ParatiePlusModel.Model
{
    public enum LaggingPlacementTypeEnum
    {
        LEFT_OUTER,

        LEFT_INNER,

        MIDDLE,

        RIGHT_INNER,

        RIGHT_OUTER
    }
}
