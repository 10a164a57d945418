using ParatiePlusLocalization;

namespace ParatiePlusModel.Model.ModelObject
{
    public enum SteelwDetailLevel
    {
        LEVEL0,

        LEVEL1,

        LEVEL2,

        /// <summary>
        /// MAXIMUM is set to 3, which follows LEVEL2, so it is the highest level.
        /// </summary>
        MAXIMUM = 3
    }
}
