/*
 * Holds the Entry stored for one element within a stage.
 */
using ParatieAnalysis.Output;

namespace ParatieAnalysis.Result;

public class CslipResultByWallDesignAssumptionStageElement
{
    public Entry Result { get; set; }
}
