/*
 * Enumerates analysis event kinds: run start and end, abort, result reading and reloading, and
 * invalidation.
 */
namespace ParatiePlus.Event
{
    public enum AnalysisEventType
    {
        START,
        FINISH,
        FINISH_WITH_ERRORS,
        ABORT,
        RESULT_READ,
        RESULT_LOADED,
        INVALIDATED,
        NOT_INVALIDATED,
        RESULT_RELOADED,
        RESULT_RELOADED_READ,
    }
}
