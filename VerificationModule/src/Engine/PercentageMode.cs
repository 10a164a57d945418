/*
 * Two-valued mode, PERCENTAGE or ABSOLUTE, with fixed codes 0 and 1.
 */
namespace VerificationModule.Engine
{
    public enum PercentageMode
    {
        PERCENTAGE = 0,
        ABSOLUTE = 1
    }
}
