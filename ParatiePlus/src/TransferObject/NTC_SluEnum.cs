/*
 * The four NTC_Slu values; SLO comes first and is the default zero value.
 */
namespace ParatiePlus.TransferObject
{
    public enum NTC_SluEnum
    {
        SLO,
        SLD,
        SLV,
        SLC
    }
}
