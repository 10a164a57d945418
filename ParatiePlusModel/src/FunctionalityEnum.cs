namespace ParatiePlusModel.Model
{
    /// <summary>
    /// A functionality's value is the major version from which it is enabled.
    /// </summary>
    public enum FunctionalityEnum
    {
        ImportDxf
    }
}
