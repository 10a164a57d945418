/*
 * Renders a UTAB stage line with the wall name, a side letter, an elevation and a pore pressure in
 * that order, the two numbers going through the shared double renderer.
 */
using ParatieAnalysis.Utils;

namespace ParatieAnalysis.Input
{
    public class StepUtabElement : IBaseStageElement
    {
        public string WallName { get; set; }

        public string Side { get; set; }
        public double Elevation { get; set; }
        public double PorePressure { get; set; }

        public StepUtabElement(string wallName, string side, double elevation, double porePressure)
        {
            WallName = wallName;
            // The side is normalised to U or D: only the exact string U stays U, so lowercase u,
            // any other text or null becomes D.
            Side = side=="U" ? "U": "D";
            Elevation= elevation;
            PorePressure = porePressure;
        }

        public string Render()
        {
            return "UTAB" + Constants.ParameterSeparator + WallName+Constants.ParameterSeparator+Side + Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(Elevation) + Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(PorePressure);
        }

        public override string ToString()
        {
            return Render();
        }
    }
}
