/*
 * Steel section shapes; None is explicitly 0, so a default value means no section.
 */
namespace ParatiePlusModel.Model
{
    public enum SteelSectionTypeEnum
    {
        None = 0,
        #region Generic

        O,

        I,

        C,

        CC,

        BAR,

        #endregion
    }
}
