/*
 * Holds one wall's name, Y, Z1, Z2 and Cosine and renders them in that order as a WALL command
 * joined by Constants.ParameterSeparator. Every numeric field goes through DoubleNumberRenderer,
 * and ToString returns the rendered text.
 */
using ParatieAnalysis.Utils;

namespace ParatieAnalysis.Input
{
    public class WallElement : IBaseElement
    {
        public WallElement(string wname, double y, double z1, double z2, double cosine)
        {
            Wname = wname;
            Y = y;
            Z1 = z1;
            Z2 = z2;
            Cosine = cosine;
        }

        public string Wname { get; set; }
        public double Y { get; set; }
        public double Z1 { get; set; }
        public double Z2 { get; set; }
        public double Cosine { get; set; }

        public string Render()
        {
            // No field is optional here, so the output always has the keyword and five values; a
            // null Wname simply contributes nothing between two separators.
            return "WALL" + Constants.ParameterSeparator + Wname  + Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(Y) + Constants.ParameterSeparator +
                   DoubleNumberRenderer.RenderDoubleNumber(Z1) + Constants.ParameterSeparator +
                   DoubleNumberRenderer.RenderDoubleNumber(Z2) + Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(Cosine);
        }

        public override string ToString()
        {
            return Render();
        }
    }
}
