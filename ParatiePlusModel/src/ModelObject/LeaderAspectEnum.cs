namespace ParatiePlusModel.Model.ModelObject
{
    /// <summary>
    /// COntrolla come definire i punti per un foglia
    /// </summary>
    public enum LeaderAspectEnum
    {
        /// <summary>
        /// Do not modify the points of the leader
        /// </summary>
        DEFAULT,

        /// <summary>
        /// Create a vertical dimension
        /// </summary>
        VERTICAL_HORIZONTAL,

        /// <summary>
        /// Create an horizontal dimension
        /// </summary>
        HORIZONTAL_VERTICAL,

        /// <summary>
        /// Create a leader that start from the very end
        /// </summary>
        ELEVATION
    }
}
