/*
 * Holds a single permeability value for a soil layer and renders it as one line, the PERMEABILITY
 * keyword followed by the separator and the formatted number; ToString gives the same line.
 */
namespace ParatieAnalysis.Input
{
    public class SoilLayerPermeabilityElement : IBaseSoilLayerPropertyElement
    {
        public SoilLayerPermeabilityElement(double permeability)
        {
            Permeability = permeability;
        }

        public double Permeability { get; set; }
        public string Render()
        {
            return "PERMEABILITY" + Utils.Constants.ParameterSeparator+ Utils.DoubleNumberRenderer.RenderDoubleNumber(Permeability);
        }

        public override string ToString()
        {
            return Render();
        }
    }
}
