/*
 * Holds a strip load tied to a wall and renders it as one STRIP line: wall name, first and last
 * applying step, then distance to the wall, breadth, elevation, average pressure and dispersion
 * angle. The three strings are written as stored and the five numbers go through the shared double
 * renderer; the constructor takes the values in that same order, and ToString returns the line.
 */
using ParatieAnalysis.Utils;

namespace ParatieAnalysis.Input
{
    public class StripElement : IBaseElement
    {
        public string WallName { get; set; }
        /// <summary>
        /// Both step fields are strings written without any formatting; a null value adds nothing,
        /// leaving an empty field between separators.
        /// </summary>
        public string FirstApplyingStep { get; set; }
        public string LastApplyingStep { get; set; }
        public double DistanceToTheWall { get; set; }
        public double Breadth { get; set; }
        public double Elevation { get; set; }
        public double AveragePressure { get; set; }
        public double DispersionAngle { get; set; }

        public StripElement(string wallName, string firstApplyingStep, string lastApplyingStep, double distanceToTheWall, double breadth, double elevation, double averagePressure, double dispersionAngle)
        {
            WallName = wallName;
            FirstApplyingStep = firstApplyingStep;
            LastApplyingStep = lastApplyingStep;
            DistanceToTheWall = distanceToTheWall;
            Breadth = breadth;
            Elevation = elevation;
            AveragePressure = averagePressure;
            DispersionAngle = dispersionAngle;

        }

        public string Render()
        {
            return "STRIP" + Constants.ParameterSeparator + WallName + Constants.ParameterSeparator + FirstApplyingStep + Constants.ParameterSeparator + LastApplyingStep + Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(DistanceToTheWall) + Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(Breadth) + Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(Elevation) + Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(AveragePressure) + Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(DispersionAngle);
        }

        public override string ToString()
        {
            return Render();
        }
    }
}
