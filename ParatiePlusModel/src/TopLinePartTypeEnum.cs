/*
 * Three top line parts: LEFT at 0, MIDDLE at 1, RIGHT at 2.
 */
namespace ParatiePlusModel.Model
{
    public enum TopLinePartTypeEnum
    {
        LEFT,

        MIDDLE,

        RIGHT
    }
}
