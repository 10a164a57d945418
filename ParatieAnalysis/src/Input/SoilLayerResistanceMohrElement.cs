/*
 * Holds the strength parameters of a soil layer and renders them as one RESISTANCE line with five
 * fields in a fixed order: cohesion, friction angle, Ka, Kp and adhesion. The constructor takes
 * adhesion last, matching that order, and ToString returns the rendered line.
 */
using ParatieAnalysis.Utils;

namespace ParatieAnalysis.Input
{
    public class SoilLayerResistanceMohrElement : IBaseSoilLayerPropertyElement
    {
        public double Cohes {  get; set; }
        public double Adhes { get; set; }
        public double FrictionAngle { get; set; }
        /// <summary>
        /// Ka and Kp are optional; Render writes them only as a pair and otherwise puts zero in
        /// both slots.
        /// </summary>
        public double? Ka { get; set; }
        public double? Kp { get; set; }
        public SoilLayerResistanceMohrElement(double cohes, double frictionAngle, double? ka, double? kp, double adhes)
        {
            Cohes = cohes;
            FrictionAngle = frictionAngle;
            Ka = ka;
            Kp = kp;
            Adhes = adhes;
        }
        public string Render()
        {
            string renderTExt = "RESISTANCE";
            renderTExt += Constants.ParameterSeparator;
            renderTExt += DoubleNumberRenderer.RenderDoubleNumber(Cohes);
            renderTExt += Constants.ParameterSeparator;
            renderTExt += DoubleNumberRenderer.RenderDoubleNumber(FrictionAngle);
            // Both coefficients must be set for either to be written: with Ka = 0.3 and Kp = null
            // the line carries 0 and 0 in those two slots, so the line has five fields whichever
            // branch runs.
            if (Ka != null && Kp != null)
            {
                renderTExt += Constants.ParameterSeparator;
                renderTExt += DoubleNumberRenderer.RenderDoubleNumber((double)Ka);
                renderTExt += Constants.ParameterSeparator;
                renderTExt += DoubleNumberRenderer.RenderDoubleNumber((double)Kp);
            } else
            {
                renderTExt += Constants.ParameterSeparator;
                renderTExt += "0";
                renderTExt += Constants.ParameterSeparator;
                renderTExt += "0";

            }
            renderTExt += Constants.ParameterSeparator;
            renderTExt += DoubleNumberRenderer.RenderDoubleNumber(Adhes);
            return renderTExt;
        }
        public override string ToString()
        {
            return Render();
        }
    }
}
