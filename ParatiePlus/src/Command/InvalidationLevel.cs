namespace ParatiePlus.Command
{
    /// <summary>
    /// Invalidation codes returned as int by the IsInvalidating members of ParatiePlusAction;
    /// levelNone (0) leaves the analysis, stratigraphy and filtration results valid.
    /// </summary>
    public enum InvalidationLevel
    {
        levelNone = 0
    }
}
