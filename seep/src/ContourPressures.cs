using System;
using System.Collections.Generic;

namespace seep
{
    [Serializable()]
    public class ContourPressures : List<ContourPressure>
    {
        public ContourPressures() { }
    }

    /// <summary>
    /// Total pressures at the points (Y, Z) of the input line with index line.
    /// </summary>
    [Serializable()]
    public class ContourPressure
    {
        public int line;
        public float[] Y;
        public float[] Z;
        public float[] Pressure;
        public ContourPressure() { }
        public ContourPressure(int line, float[] y, float[] z, float[] pressure)
        {
            this.line = line;
            Y = y;
            Z = z;
            Pressure = pressure;
        }
    }
}
