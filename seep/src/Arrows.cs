using System;
using System.Collections.Generic;

namespace seep
{
    [Serializable()]
    public class Arrows : List<Arrow>
    {
        public Arrows() { }
    }

    /// <summary>
    /// Flow vector (QY, QZ) at the point (Y, Z).
    /// </summary>
    [Serializable()]
    public class Arrow
    {
        public float Y;
        public float Z;
        public float QY;
        public float QZ;
        public Arrow() { }
        public Arrow(float y, float z, float qy, float qz)
        {
            Y = y;
            Z = z;
            QY = qy;
            QZ = qz;
        }
    }
}
