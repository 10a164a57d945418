using System;
using System.Collections.Generic;

namespace seep
{
    [Serializable()]
    public class ContourFluxes : List<ContourFlux>
    {
        public ContourFluxes() { }
    }

    /// <summary>
    /// Nodal flows at the points (indices, Y, Z) of the input line with index line.
    /// </summary>
    [Serializable()]
    public class ContourFlux
    {
        public int line;
        public short[] points;
        public float[] Y;
        public float[] Z;
        public float[] flux;
        public ContourFlux() { }
        public ContourFlux(int line, short[] points, float[] y, float[] z, float[] flux)
        {
            this.line = line;
            this.points = points;
            Y = y;
            Z = z;
            this.flux = flux;
        }
    }
}
