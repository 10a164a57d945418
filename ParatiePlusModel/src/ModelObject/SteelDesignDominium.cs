namespace ParatiePlusModel.Model.ModelObject
{
    public enum SteelDesignDominium
    {
        /// <summary>
        /// NONE is zero, so an unset value selects no steel design code.
        /// </summary>
        NONE,

        EC3,

        NTC,

        AISC_ASD
    }
}
