/*
 * Renders a WOOD stage line with four numbers in the order bottom thrust, top thrust, bottom
 * elevation, top elevation. The constructor takes its arguments in that same bottom-then-top
 * order, even though the properties are declared top first, so positional calls must follow the
 * parameter list rather than the declarations.
 */
using ParatieAnalysis.Utils;

namespace ParatieAnalysis.Input
{
    public class StepWoodElement : IBaseStageElement
    {
        public double TopThrust { get; set; }
        public double BottomThrust {  get; set; }
        public double TopElevation { get; set; }
        public double BottomElevation { get; set; }  

        public StepWoodElement(double bottomThrust, double topThrust, double bottomElevation, double topElevation)
        {
            BottomThrust = bottomThrust;
            TopThrust = topThrust;
            BottomElevation = bottomElevation;
            TopElevation = topElevation;
        }

        public string Render()
        {
            return "WOOD"+Constants.ParameterSeparator+ DoubleNumberRenderer.RenderDoubleNumber(BottomThrust) + Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(TopThrust) + Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(BottomElevation) + Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(TopElevation);
        }

        public override string ToString()
        {
            return Render();
        }
    }
}
