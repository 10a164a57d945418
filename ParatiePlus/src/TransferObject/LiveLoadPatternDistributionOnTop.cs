/*
 * Options for the live load pattern on top; UNKNOWN is the default zero value.
 */
namespace ParatiePlus.TransferObject
{
    public enum LiveLoadPatternDistributionOnTop
    {
        UNKNOWN,
        UNIFORM_20KPA,
        LM71
    }
}
