/*
 * Kinds of filtration status message; its members match those of the analysis message enum.
 */
namespace ParatiePlus.TransferObject
{
    public enum FiltrationMessageTypeEnum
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
