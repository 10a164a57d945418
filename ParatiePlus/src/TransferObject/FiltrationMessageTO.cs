/*
 * Carries one filtration analysis message: its type, which the optional constructor can set, and
 * the stage it was produced for, both settable afterwards.
 */
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.TransferObject
{
    public class FiltrationMessageTO
    {
        public FiltrationMessageTO() { }

        public FiltrationMessageTO(FiltrationMessageTypeEnum type)
        {
            this.AnalysisMessageType = type;
        }

        public FiltrationMessageTypeEnum AnalysisMessageType { get; set; }

        public Stage AnalyzedStage { get; set; }
    }
}
