/*
 * Selectable NTC versions, plus CIRC2019; NTC2008 is the default zero value.
 */
namespace ParatiePlus.TransferObject
{
    public enum NTC_VersioneEnum
    {
        NTC2008,
        NTC2018,
        CIRC2019
    }
}
