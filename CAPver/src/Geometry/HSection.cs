/*
 * An I-shaped section made of flanges Bs by Es and Bi by Ei and a web of thickness Ew filling the
 * rest of height H, all in one material. The argument a is stored as Ew, and Discretize is called
 * only after every dimension is stored.
 */
using CAPver.Materials;

namespace CAPver.Geometry
{
    /// <summary>
    /// 
    /// A --> Ew
    /// B  |Bs.................
    /// C  |  .               .
    /// D  |   .              .Es
    /// E  |    ...............
    /// F  |                 
    /// G  |                 
    /// H  |                 
    /// |  |.................
    /// I  |Bi...............
    /// L  |  .            . Ei
    /// M  |  ..............
    /// N  
    /// 
    /// </summary>
    public class HSection : Section
    {
        public double Bs { get; set; }
        public double Es { get; set; }

        public double Bi { get; set; }
        public double Ei { get; set; }

        public double Ew { get; set; }

        public HSection(double bs, double es, double bi, double ei, double h, double a, Material material, int number = 0, bool concreteStrainAtContour=true, bool print=false) : base(number, concreteStrainAtContour, print)
        {
            Bs = bs;
            Es = es;
            Bi = bi;
            Ei = ei;
            Ew = a;
            H = h;
            Material = material;

            // z spans 0 to H. Discretize runs last, after the dimensions, the material and this
            // range are set.
            zmax = H;
            zmin = 0;

            Discretize();
        }

        public override double GetArea()
        {
            // Flanges plus the web between them. For example Bs 300, Es 20, Bi 200, Ei 30, H 500,
            // Ew 10 gives 6000 + 6000 + 450 * 10 = 16500.
            return Bs* Es + Bi*Ei + (H-Es-Ei)*Ew;
        }
    }
}
