/*
 * Stores the two values Evc and Eur for a soil layer and renders them as one YOUNG line, Evc first
 * and Eur second, each formatted by the shared double renderer; ToString returns this line.
 */
namespace ParatieAnalysis.Input
{
    public class SoilLayerYoungElement : IBaseSoilLayerPropertyElement
    {
        public SoilLayerYoungElement(double evc, double eur)
        {
            Evc = evc;
            Eur = eur;
        }

        public double Evc { get; set; }
        public double Eur { get; set; }
        public string Render()
        {
            return "YOUNG" + Utils.Constants.ParameterSeparator + Utils.DoubleNumberRenderer.RenderDoubleNumber(Evc) + Utils.Constants.ParameterSeparator + Utils.DoubleNumberRenderer.RenderDoubleNumber(Eur);
        }
        public override string ToString()
        {
            return Render();
        }
    }
}
