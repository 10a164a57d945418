/*
 * Aggregation modes Min, Max and Media; Min is the default zero value.
 */
namespace ParatiePlus.UI.ViewModel
{
    public enum TokboAggregation
    {
        Min, 
        Max, 
        Media
    }
}
