/*
 * Two wall sides; LEFT is 0 and so the default value.
 */
namespace ParatiePlusModel.Model
{
    public enum WallSideEnum
    {
        LEFT,

        RIGHT
    }
}
