/*
 * Waler steel section shapes; None is explicitly 0, so a default value means no section.
 */
namespace ParatiePlusModel.Model
{
    public enum WalerSteelSectionTypeEnum
    {
        None = 0,
        QUAD_PIPE,
        H,
        HH,
        CC
    }
}
