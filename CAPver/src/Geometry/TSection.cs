using CAPver.Materials;
namespace CAPver.Geometry
{
    /// <summary>
    /// Class of CConcrete Section T
    /// </summary>
    public class TSection : Section
    {
        /// <summary>
        /// width of slab
        /// </summary>
        public double Bs { get; set; }
        /// <summary>
        /// depth of slab
        /// </summary>
        public double Es { get; set; }
        /// <summary>
        /// width of web
        /// </summary>
        public double Ew { get; set; }

        /// <summary>
        /// create a T section
        /// </summary>
        /// <param name="number">number of section in structural analysis</param>
        /// <param name="bs">width of slab</param>
        /// <param name="es">thickness of slab</param>
        /// <param name="h">height of section</param>
        /// <param name="a">width of web</param>
        /// <param name="material">Material</param>
        public TSection(double bs, double es, double h, double a, Material material, int number = 0, bool concreteStrainAtContour = true, bool print = false)
        : base(number, concreteStrainAtContour, print)
        {
            Bs = bs;
            Es = es;
            Ew = a;
            H = h;
            Material = material;

            // The z range runs from the bottom at 0 to the top at H, and it must be set before
            // Discretize is called.
            zmax = H;
            zmin = 0;
            Discretize();
        }

        public override double GetArea()
        {
            // Area is the full slab plus the web below it. Example: 1000·100 + (500 - 100)·300 =
            // 220000.
            return Bs * Es + (H - Es) * Ew;
        }
    }
}
