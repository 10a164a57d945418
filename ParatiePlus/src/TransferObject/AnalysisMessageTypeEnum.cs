/*
 * Kinds of analysis status message: start, finish, abort, temporary-file failure and invalidation.
 */
namespace ParatiePlus.TransferObject
{
    public enum AnalysisMessageTypeEnum
    {
        UNKNOWN,
        START,
        FINISH,
        ABORT_ANALYSIS,
        UNABLE_TO_CREATE_TEMPORARY_FILES,
        INVALIDATED,
        NOT_INVALIDATED
    }
}
