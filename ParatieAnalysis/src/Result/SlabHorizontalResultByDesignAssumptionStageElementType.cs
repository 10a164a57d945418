/*
 * Stores one list of X and value pairs per result type.
 */
namespace ParatieAnalysis.Result;

public class SlabHorizontalResultByDesignAssumptionStageElementType
{
    public List<XValuePair> Result { get; set; }


}
