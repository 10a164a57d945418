namespace ParatiePlus.Command
{
    /// <summary>
    /// Interface for a command that can be undone or redone. Manage also
    /// invalidate operations, such the invalidate of the last analysis performed
    /// </summary>
    public interface IParatiePlusAction
    {
        /// <summary>
        /// Whether running the action altered model data at all.
        /// </summary>
        bool HasDataChanged();
        /// <summary>
        /// Whether the last analysis performed must be treated as stale after this action.
        /// </summary>
        bool IsInvalidatingAnalysis();

    }
}
