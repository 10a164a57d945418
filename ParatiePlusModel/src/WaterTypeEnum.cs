namespace ParatiePlusModel.Model
{
    public enum WaterTypeEnum
    {
        /// <summary>
        /// Linear water table deriving from hw and ho
        /// </summary>
        LINEAR,

        /// <summary>
        /// Values follow declaration order, so LINEAR is zero and is the default.
        /// </summary>
        TABULAR,

        CUSTOM
    }
}
