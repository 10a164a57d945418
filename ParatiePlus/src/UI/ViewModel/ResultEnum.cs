/*
 * Choices for how to proceed: abort, or continue with or without a reset.
 */
namespace ParatiePlus.UI.ViewModel
{
    public enum ResultEnum
    {
        ABORT_OPERATION,
        CONTINUE_AND_RESET,
        CONTINUE_WITHOUT_RESET
    }
}
