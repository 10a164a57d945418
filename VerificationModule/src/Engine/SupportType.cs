/*
 * Two-valued choice, FREE or SUPPORT, with fixed codes 0 and 1.
 */
namespace VerificationModule.Engine
{
    public enum SupportType
    {
        FREE = 0,
        SUPPORT = 1
    }
}
