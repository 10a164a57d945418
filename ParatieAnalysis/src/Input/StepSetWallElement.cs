/*
 * Renders one SETWALL stage line made of the keyword, the parameter separator and the wall name
 * exactly as stored; ToString returns the same text.
 */
using ParatieAnalysis.Utils;

namespace ParatieAnalysis.Input
{
    public class StepSetWallElement : IBaseStageElement
    {
        public string WallName { get; set; }

        public StepSetWallElement(string wallName)
        {
            WallName = wallName;
        }

        public string Render()
        {
            return "SETWALL" + Constants.ParameterSeparator + WallName;
        }

        public override string ToString()
        {
            return Render();
        }
    }
}
