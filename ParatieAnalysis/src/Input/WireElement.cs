/*
 * Holds a tieback element's name, wall, elevation, material, stiffness multiplier, tension, angle,
 * yield forces and foundation values. It renders them as a header line followed by a WIRE command
 * whose fields are joined by Constants.ParameterSeparator. Every numeric field goes through
 * DoubleNumberRenderer, and ToString returns Render's output.
 */
using ParatieAnalysis.Utils;

namespace ParatieAnalysis.Input
{
    public class WireElement : IBaseElement
    {
        /// <summary>
        /// zfound precedes zfoundperc here, but Render writes ZFoundPerc first. For example, zfound
        /// 5 with zfoundperc 0.5 renders the 0.5 value before the 5 value. Positional callers must
        /// follow this parameter order, not the output order.
        /// </summary>
        public WireElement(string elementName, string wallName, double elevation, string materialName, double stiffnessMultiplier,
            double tension, double angle, double yieldForceInCompression, double yieldForceInTension, double zfound, double zfoundperc, string slave)
        {
            ElementName = elementName;
            WallName = wallName;
            Elevation = elevation;
            MaterialName = materialName;
            StiffnessMultiplier = stiffnessMultiplier;
            Tension = tension;
            Angle = angle;
            YieldForceInCompression = yieldForceInCompression;
            YieldForceInTension = yieldForceInTension;
            Slave = slave;
            ZFound = zfound;
            ZFoundPerc = zfoundperc;
        }

        public string ElementName { get; set; }
        public string WallName { get; set; }
        public double Elevation { get; set; }
        public string MaterialName { get; set; }
        public double StiffnessMultiplier { get; set; }
        public double Tension { get; set; }
        public double Angle { get; set; }
        public double YieldForceInCompression { get; set; }
        public double YieldForceInTension { get; set; }
        public double ZFoundPerc { get; set; }
        public double ZFound { get; set; }
        public string Slave { get; set; }

        public string Render()
        {
            // In 2024 version slave, zfoundperc, zfound have been introduced. In the previous version zfoundperc was used also as zfound (that is absolute elevation)
            string o = "*  TIEBACK ELEMENT IN 2025 format \n";
            o += "WIRE";
            o += Constants.ParameterSeparator;
            o += ElementName;
            o += Constants.ParameterSeparator;
            o += WallName;
            o += Constants.ParameterSeparator;
            o += DoubleNumberRenderer.RenderDoubleNumber(Elevation);
            o += Constants.ParameterSeparator;
            o += MaterialName;
            o += Constants.ParameterSeparator;
            o += DoubleNumberRenderer.RenderDoubleNumber(StiffnessMultiplier);
            o += Constants.ParameterSeparator;
            o += DoubleNumberRenderer.RenderDoubleNumber(Tension);
            o += Constants.ParameterSeparator;
            o += DoubleNumberRenderer.RenderDoubleNumber(Angle);
            o += Constants.ParameterSeparator;
            o += DoubleNumberRenderer.RenderDoubleNumber(YieldForceInCompression);
            o += Constants.ParameterSeparator;
            o += DoubleNumberRenderer.RenderDoubleNumber(YieldForceInTension);
            o += Constants.ParameterSeparator;
            o += DoubleNumberRenderer.RenderDoubleNumber(ZFoundPerc);
            o += Constants.ParameterSeparator;
            o += DoubleNumberRenderer.RenderDoubleNumber(ZFound);
            // Slave is appended only when it is non-null. An empty string still adds a trailing
            // separator, unlike SoilElement.Both, which is also skipped when empty.
            if (Slave != null)
            {
                o += Constants.ParameterSeparator;
                o += Slave;
            }
            return o;
        }
        public override string ToString()
        {
            return Render();
        }
    }
}
