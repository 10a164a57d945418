using ParatiePlusLocalization;

namespace ParatiePlusModel.Model.ModelObject
{
    public enum TiebackSafetyCode
    {
        /// <summary>
        /// NONE is zero, so an unset value selects no safety code.
        /// </summary>
        NONE,

        EC7,

        NTC,

        TRADITIONAL,
    }
}
