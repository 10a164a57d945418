namespace ParatiePlusModel.Model.ModelObject
{
    public enum SpringBaseShapeEnum
    {
        /// <summary>
        /// RECTANGULAR is zero, so it is the default value.
        /// </summary>
        RECTANGULAR,

        CIRCULAR
    }
}
