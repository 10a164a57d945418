/*
 * Enumerates verification run events: start, finish variants, abort, results, invalidation.
 */
namespace ParatiePlus.Event
{
    public enum VerificationEventType
    {
        START,
        FINISH,
        FINISH_WITH_ERRORS,
        ABORT,
        RESULT_READ,
        RESULT_LOADED,
        INVALIDATED,
    }
}
