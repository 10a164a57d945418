using System;
using System.Collections.Generic;

namespace seep
{
    [Serializable()]
    public class Lines : List<Line>
    {
        public Lines() { }
        public Lines(ICollection<Line> collection) : base(collection) { }
    }

    /// <summary>
    /// Boundary line through CAD points (indices into Mesh.punti), with its optional imposed
    /// pressure, mesh size and node-spacing bias.
    /// </summary>
    [Serializable()]
    public class Line
    {
        public List<int> points;
        public double? ExcessPressure;
        public double? TotalPressure;
        public double meshSize;
        public double bias;
        public Line()
        {
            points = new List<int>();
        }
    }
}
