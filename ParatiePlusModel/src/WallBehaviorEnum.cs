namespace ParatiePlusModel.Model
{
    /// <summary>
    /// valori possibili
    /// </summary>
    public enum WallBehaviorEnum
    {
        /// <summary>
        /// FLEXIBLE is zero, so it is the default value.
        /// </summary>
        FLEXIBLE,
        RIGID
    }
}
