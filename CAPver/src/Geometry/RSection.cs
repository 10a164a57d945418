using CAPver.Materials;
using CAPver.StressAndStrain;

namespace CAPver.Geometry
{
    /// <summary>
    /// Define and manage a rectangular section
    /// </summary>
    public class RSection : Section
    {
        /// <summary>
        /// Define a rectangular section of width w and height h, by default (number,concreteStrainAtContour) is the section number and is true if a confinement is applied
        /// </summary>
        /// <param name="w">width</param>
        /// <param name="h">height</param>
        /// <param name="material">main material</param>
        /// <param name="number">section number</param>
        /// <param name="concreteStrainAtContour">true if applying confinement on the edges, excluding the edges</param>
        /// <param name="print">true if printing the preliminary checks</param>
        public RSection(double w, double h, Material material, int number = 0, bool concreteStrainAtContour = true, bool print = false) : base(number, concreteStrainAtContour, print)
        {
            this.W = w;
            this.H = h;
            this.Material = material;
            // The z range runs from 0 at the bottom edge to H at the top.
            this.zmax = this.H;
            this.zmin = 0;
            Discretize();
        }
        public override double GetArea()
        {
            return this.H * this.W;
        }
    }
}
