/*
 * Stores two soil-layer values, Kvc and Kur, and renders them as a single WINKLER line with the
 * two numbers in that order, each preceded by the parameter separator; ToString returns the same
 * text.
 */
namespace ParatieAnalysis.Input
{
    public class SoilLayerWinklerElement : IBaseSoilLayerPropertyElement
    {
        public SoilLayerWinklerElement(double kvc, double kur)
        {
            Kvc = kvc;
            Kur = kur;
        }

        public double Kvc { get; set; }
        public double Kur { get; set; }
        public string Render()
        {
            return "WINKLER" + Utils.Constants.ParameterSeparator + Utils.DoubleNumberRenderer.RenderDoubleNumber(Kvc) + Utils.Constants.ParameterSeparator + Utils.DoubleNumberRenderer.RenderDoubleNumber(Kur);
        }
        public override string ToString()
        {
            return Render();
        }
    }
}
