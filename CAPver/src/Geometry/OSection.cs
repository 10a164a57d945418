/*
 * Circular section of diameter d whose area is π(d/2)², discretized over depths 0 to d at
 * construction.
 */
using CAPver.Materials;
using System;

namespace CAPver.Geometry
{
    public class OSection : Section
    {
        public OSection(double d, Material material) : base(0,true)
        {
            this.H = d;
            this.Material = material;
            this.zmax = this.H;
            this.zmin = 0;
            this.Discretize();
        }
        public override double GetArea()
        {
            return Math.PI * Math.Pow(this.H/2, 2);
        }
    }
}
