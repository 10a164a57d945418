/*
 * Slope stability status messages; unlike the analysis ones, they add progress updates and user
 * interrupts and have no temporary-file failure.
 */
namespace ParatiePlus.TransferObject
{
    public enum SlopeStabilityMessageTypeEnum
    {
        UNKNOWN,
        START,
        FINISH,
        ABORT_ANALYSIS,
        INVALIDATED,
        NOT_INVALIDATED,
        PROGRESS_UPDATE,
        USER_INTERRUPT
    }
}
