/*
 * Carries one slope stability analysis update: its message type, the stage and design assumption
 * analysed, the progress as a percentage, and the FoS value.
 */
namespace ParatiePlus.TransferObject
{
  public class SlopeStabilityAnalysisMessageTO
  {
    public SlopeStabilityAnalysisMessageTO()
    {
    }

    public SlopeStabilityAnalysisMessageTO(SlopeStabilityMessageTypeEnum type)
    {
      this.AnalysisMessageType = type;
    }

    public SlopeStabilityMessageTypeEnum AnalysisMessageType { get; set; }
    public ParatiePlusModel.Model.ModelObject.Stage AnalyzedStage { get; set; }
    public ParatiePlusModel.Model.ModelObject.DesignAssumption AnalyzedDesignAssumption { get; set; }
    public double AnalysisProgressPercentage { get; set; }
    public double FoS { get; set; }
  }
}
