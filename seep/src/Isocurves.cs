using System;
using System.Collections.Generic;

namespace seep
{
    [Serializable()]
    public class Isocurves : List<Iso>
    {
        public Isocurves() { }
    }

    /// <summary>
    /// One isocurve: its type ("EXCESS PRESSURE" or "TOTAL PRESSURE"), its pressure value and its points.
    /// </summary>
    [Serializable()]
    public class Iso
    {
        public string type;
        public float pressure;
        public float[] Y;
        public float[] Z;
        public Iso() { }
        public Iso(string type, float pressure, float[] y, float[] z)
        {
            this.type = type;
            this.pressure = pressure;
            Y = y;
            Z = z;
        }
    }
}
