/*
 * Enumerates slope stability run events, with progress updates and user interrupts added to start,
 * finish, abort and result events.
 */
namespace ParatiePlus.Event
{
    public enum SlopeStabilityAnalysisEventType
    {
        START,
        FINISH,
        FINISH_WITH_ERRORS,
        ABORT,
        RESULT_READ,
        RESULT_LOADED,
        INVALIDATED,
        PROGRESS_UPDATE,
        USER_INTERRUPT
    }
}
