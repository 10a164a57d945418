/*
 * Renders one input line made of the DELTA keyword, the parameter separator and the DelMax value
 * formatted by the shared double renderer; ToString returns the same text.
 */
using ParatieAnalysis.Utils;

namespace ParatieAnalysis.Input
{
    public class DeltElement : IBaseElement
    {
        public double DelMax { get; set; }

        public DeltElement(double delMax) { DelMax = delMax; }

        public string Render()
        {
            return "DELTA" + Utils.Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(DelMax);
        }

        public override string ToString()
        {
            return Render();
        }
    }
}
