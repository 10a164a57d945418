/*
 * Holds the seismic loading of a step and renders it as one EQK line: an optional USER token,
 * seven acceleration, angle and ratio values, the water behaviour flag, the excess pore pressure
 * and an optional REVERSE token at the end. The constructor lists its parameters in the order the
 * line writes them, uphill beta and ratio before the downhill pair, and turns its two bool flags
 * into the values Render checks.
 */
using ParatieAnalysis.Utils;

namespace ParatieAnalysis.Input
{
    public class StepEarthquakeElement : IBaseStageElement
    {
        public double HorizontalSeismicAcceleration { get; set; }
        public double VerticalSeismicAccelerationUphill { get; set; }
        public double VerticalSeismicAccelerationDownhill { get; set; }
        public double BetaAngleUphill { get; set; }
        public double BetaAngleDownhill { get; set; }
        public double RatioUphill { get; set; }
        public double RatioDownhill { get; set; }
        /// <summary>
        /// Set through the constructor this is always 0 or 1; the setter accepts any int and Render
        /// writes it unchanged.
        /// </summary>
        public int WaterBehavior { get; set; }
        public double ExcessPorePressure { get; set; }
        public bool UserDefined { get; set; }
        /// <summary>
        /// Holds either REVERSE or an empty string after construction; Render appends any non-empty
        /// value verbatim as the last field.
        /// </summary>
        public string Reverse { get; set; }


        public StepEarthquakeElement(double horSeismicAcceleration, double vertSeismicAccelerationUphill, double vertSeismicAccelerationDownhill, double betaAngleUphill, double ratioUphill, double betaAngleDownhill, double ratioDownhill, int waterBehavior, double excessPorePressure, bool user = false, bool reverse = false)
        {
            HorizontalSeismicAcceleration = horSeismicAcceleration;
            VerticalSeismicAccelerationUphill = vertSeismicAccelerationUphill;
            VerticalSeismicAccelerationDownhill = vertSeismicAccelerationDownhill;
            BetaAngleUphill = betaAngleUphill;
            RatioUphill = ratioUphill;
            BetaAngleDownhill = betaAngleDownhill;
            RatioDownhill = ratioDownhill;
            // Any non-zero input collapses to 1, so 2 and -1 both render as 1.
            WaterBehavior = waterBehavior==0? 0 : 1;
            ExcessPorePressure = excessPorePressure;
            UserDefined = user;
            Reverse = reverse ? "REVERSE":string.Empty;
        }

        public string Render()
        {
            string renderString = "EQK";
            renderString += Constants.ParameterSeparator;
            // USER goes between the keyword and the first number, shifting every numeric field one
            // position to the right.
            if (UserDefined)
            {
                renderString += "USER";
                renderString += Constants.ParameterSeparator;
            }
            renderString += DoubleNumberRenderer.RenderDoubleNumber(HorizontalSeismicAcceleration);
            renderString += Constants.ParameterSeparator;
            renderString += DoubleNumberRenderer.RenderDoubleNumber(VerticalSeismicAccelerationUphill);
            renderString += Constants.ParameterSeparator;
            renderString += DoubleNumberRenderer.RenderDoubleNumber(VerticalSeismicAccelerationDownhill);
            renderString += Constants.ParameterSeparator;
            renderString += DoubleNumberRenderer.RenderDoubleNumber(BetaAngleUphill);
            renderString += Constants.ParameterSeparator;
            renderString += DoubleNumberRenderer.RenderDoubleNumber(RatioUphill);
            renderString += Constants.ParameterSeparator;
            renderString += DoubleNumberRenderer.RenderDoubleNumber(BetaAngleDownhill);
            renderString += Constants.ParameterSeparator;
            renderString += DoubleNumberRenderer.RenderDoubleNumber(RatioDownhill);
            renderString += Constants.ParameterSeparator;
            renderString += WaterBehavior.ToString();
            renderString += Constants.ParameterSeparator;
            renderString += DoubleNumberRenderer.RenderDoubleNumber(ExcessPorePressure);
            if (!string.IsNullOrEmpty(Reverse))
                renderString += Constants.ParameterSeparator + Reverse;
            return renderString;
        }

        public override string ToString()
        {
            return Render();
        }
    }
}
