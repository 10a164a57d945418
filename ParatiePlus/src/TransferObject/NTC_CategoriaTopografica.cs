/*
 * The four NTC topographic categories T1 to T4; T1 is the default zero value.
 */
namespace ParatiePlus.TransferObject
{
    public enum NTC_CategoriaTopografica
    {
        T1,
        T2,
        T3,
        T4
    }
}
