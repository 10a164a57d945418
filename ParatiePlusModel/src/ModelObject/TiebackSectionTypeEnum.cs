namespace ParatiePlusModel.Model.ModelObject
{
    public enum TiebackSectionTypeEnum
    {
        /// <summary>
        /// STRANDS_BARS is zero, so it is the default value.
        /// </summary>
        STRANDS_BARS,

        SOLID_BARS,

        USER_DEFINED
    }
}
