/*
 * Renders a GEOM stage line carrying two elevations, uphill first and downhill second, each
 * formatted by the shared double renderer and preceded by the parameter separator; the constructor
 * takes them in the same order, and ToString returns the line.
 */
using ParatieAnalysis.Utils;

namespace ParatieAnalysis.Input
{
    public class StepGeometryElement : IBaseStageElement
    {
        public double UphillElevation { get; set; }
        public double DownhillElevation { get; set; }

        public StepGeometryElement(double uphillElevation, double downhillElevation)
        {
            UphillElevation = uphillElevation;
            DownhillElevation = downhillElevation;
        }

        public string Render()
        {
            return "GEOM"+Constants.ParameterSeparator+DoubleNumberRenderer.RenderDoubleNumber(UphillElevation)+Constants.ParameterSeparator+DoubleNumberRenderer.RenderDoubleNumber(DownhillElevation);
        }

        public override string ToString()
        {
            return Render();
        }
    }
}
