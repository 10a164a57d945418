/*
 * Mesh node list where each node keeps its Y and Z coordinates and a dofs count, all defaulting to
 * zero.
 */
using System.Collections.Generic;

namespace seep
{
    public class Nodes : List<node>
    {
        public Nodes() { }
    }

    public class node
    {
        public double Y;
        public double Z;
        public int dofs;
        public node()
        {
            Y = 0;
            Z = 0;
            dofs = 0;
        }
        public node(double y, double z, int dofs = 0)
        {
            Y = y;
            Z = z;
            this.dofs = dofs;
        }
    }
}
