/*
 * Three wall section kinds; GENERIC is 0 and so the default value.
 */
namespace ParatiePlusModel.Model
{
    public enum WallSectionTypeEnum
    {
        GENERIC,

        SOLID_OR_PILES,

        SHEETPILES,
    }
}
