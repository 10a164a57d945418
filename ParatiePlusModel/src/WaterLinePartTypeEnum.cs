/*
 * Five water line parts; unlike TopLinePartTypeEnum, RIGHT here is 4, not 2.
 */
namespace ParatiePlusModel.Model
{
    public enum WaterLinePartTypeEnum
    {
        LEFT,

        MIDDLE,

        MIDDLE_LEFT,

        MIDDLE_RIGHT,

        RIGHT
    }
}
