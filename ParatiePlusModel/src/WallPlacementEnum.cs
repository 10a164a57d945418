/*
 * Three placements; NONE is last at 2, so a default value is LEFT, not NONE.
 */
namespace ParatiePlusModel.Model
{
    public enum WallPlacementEnum
    {
        LEFT,
        RIGHT,
        NONE
    }
}
