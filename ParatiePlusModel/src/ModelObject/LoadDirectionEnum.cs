namespace ParatiePlusModel.Model.ModelObject
{
    public enum LoadDirectionEnum
    {
        /// <summary>
        /// Lateral is zero, so it is the default value.
        /// </summary>
        Lateral,
        Rotation
    }
}
