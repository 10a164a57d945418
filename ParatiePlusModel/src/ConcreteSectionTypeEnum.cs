/*
 * Lists concrete section types; None is explicitly 0, so a default value means no section.
 */
namespace ParatiePlusModel.Model
{
    public enum ConcreteSectionTypeEnum
    {
        None = 0,

        Solid,

        Tangent,

        Secant,

        Tshape,

        Offset
    }
}
