namespace ParatiePlusModel.Model.ModelObject
{
    public enum WalerSectionTypeEnum
    {
        /// <summary>
        /// RECTANGULAR is zero, so it is the default value.
        /// </summary>
        RECTANGULAR,
        CC,
        H,
        HH
    }
}
