using System;
using System.Collections.Generic;
using System.Linq;
using CAPver.Materials;
using CAPver.StressAndStrain;
using CustomExtensions;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;

namespace CAPver.Geometry
{
    /// <summary>
    /// Class for Ordinary line in section
    /// </summary>
    public class Sheet
    {
        double _Bf; //width (width for confindement always 1)

        public Sheet() {}

        /// <summary>
        /// Create a rectangular sheet passing two points and thickness (tf)
        /// </summary>
        /// <param name="y1">y of P1</param>
        /// <param name="z1">z of P1</param>
        /// <param name="y2">y of P2</param>
        /// <param name="z2">z of P2</param>
        public Sheet(double y1, double z1, double y2, double z2, double thickness, Material material, Section section , int nf = 1, 
            int fiber4ConcreteFiber = 4)
        {
            P1 = new Point(y1, z1);
            P2 = new Point(y2, z2);
            Tf = thickness;
            Material = material;
            this.section = section;
            Nf = nf;
            Fiber4ConcreteFiber = fiber4ConcreteFiber;
        }
        /// <summary>
        /// Create a shear sheet yielding direcly area
        /// </summary>
        /// <param name="p1">Point 1</param>
        /// <param name="p2">point 2</param>
        public Sheet(Point p1, Point p2, double thickness, Material material, Section section, 
            int nf = 1, int fiber4ConcreteFiber = 4)
        {
            P1 = p1;
            P2 = p2;
            Tf = thickness;
            Material = material;
            this.section = section;
            Nf = nf;
            Fiber4ConcreteFiber = fiber4ConcreteFiber;
        }

        Section section { get; set; }

        /// <summary>
        /// Number of layers of sheet (only for shear FRP)
        /// </summary>
        int _Nf = 1;

        /// <summary>
        /// Material of sheet
        /// </summary>
        public Material Material { get; set; }

        /// <summary>
        /// fibers for concrert's fibers
        /// </summary>
        public int Fiber4ConcreteFiber { get; set; }

        /// <summary>
        /// Point1 of the segment
        /// </summary>
        public Point P1 { get; set; }
        /// <summary>
        /// Point2 of the segment
        /// </summary>
        public Point P2 { get; set; }

        /// <summary>
        /// maximum Z coordinat of points
        /// </summary>
        public double zMax { get { return Math.Max(P1.Z, P2.Z); } }
        /// <summary>
        /// minimum Z coordinat of points
        /// </summary>
        public double zMin { get { return Math.Min(P1.Z, P2.Z); } }
        /// <summary>
        /// Numberof layers (shear FRP)
        /// </summary>
        public int Nf
        {
            get { return _Nf; }
            set { _Nf = value; }
        }
        /// <summary>
        /// Thickness of sheet (shear FRP)
        /// </summary>
        public double Tf { get; set; }
        //width of sheet
        public double Bf
        {
            get
            {
                if (this is SheetForShear) return _Bf;
                else return Point.Distance(P1, P2);
            }
            set { if (this is SheetForShear) _Bf = value; }
        }

        /// <summary>
        /// Retrieve axial force and bending moment due to CFRP sheet alone
        /// </summary>
        /// <param name="u">strain and curvatures</param>
        /// <param name="neq">size of load vector</param>
        /// <param name="ncalls">number of withits</param>
        /// <returns></returns>
        public Vector<double> GetLoad(U u, int neq, int ncalls = 1)
        {
            double strain = 0;
            double stress = 0;

            Vector<double> load = Vector<double>.Build.Dense(neq);
            double[] v = new double[neq];

            double areaFiber;
            Point dl;
            Point p;

            var b = Bf;
            // Strip count is the integer part of Bf / section.maxside times Fiber4ConcreteFiber,
            // so a sheet narrower than maxside gives zero strips and the area below divides by
            // zero. Example: Bf 300, maxside 100, 4 per fibre gives 12 strips.
            int nfibres = (int)(b / section.maxside) * Fiber4ConcreteFiber;
            // Each strip carries an equal share of the sheet width, times the thickness of all Nf
            // layers. Example: 300 / 12 * 0.165 * 2 = 8.25.
            areaFiber = b / nfibres * Tf * Nf;

            // Strips are spaced evenly along P1-P2 and p starts at the midpoint of the first
            // strip, so every sample sits at a strip centre.
            dl = (P2 - P1) / nfibres;
            p = P1 + dl / 2;

            for (int j = 0; j < nfibres; j++)
            {
                v[0] = 1;
                v[1] = p.Z;
                if (neq == 3)
                {
                    v[2] = -p.Y;//moment positive if compression on bottom y-
                }

                Vector<double> vect = Vector<double>.Build.Dense(v);

                // Only the axial strain and the curvature about y enter; the y position of the
                // strip does not change its strain.
                strain = u.eps + u.chiy * p.Z;//strain

                // Stress takes the strain by ref, so the material law may change it before it is
                // logged and used.
                stress = Material.Stress(ref strain);
                // A strip with zero stress adds nothing to the load, which skips the vector
                // product for slack strips.
                if (stress != 0)
                {
                    Vector<double> vt = vect.Multiply(stress * areaFiber);
                    // ncalls equal to zero is the only case that prints one line per strip.
                    if (ncalls == 0)
                    {
                        Console.WriteLine("sheet y, z, strain, stress " + p.Y.ToString("F2") + "\t" + p.Z.ToString("F2") + "\t" + strain.PerMille() + "\t" + stress.ToString("F2"));
                    }
                    load = load.Add(vt);
                }
                p += dl;
            }
            return load;
        }

        /// <summary>
        /// Retrieve axial force and bending moment due to CFRP sheet alone
        /// </summary>
        /// <param name="u">strain and curvatures</param>
        /// <param name="ncalls">number of withits</param>
        /// <returns></returns>
        public void GetStiffnessAndLoad(U u, ref Matrix<double> stiff, ref Vector<double> load, int ncalls = 1)
        {
            var neq = load.Count;
            double strain = 0;
            double stress = 0;
            double stiffness = 0;

            double areaFiber;
            Point dl;
            Point p;
            Matrix<double> K_el;

            double[] v = new double[neq];
            var b = Bf;
            // Strip count and area follow the same rule as GetLoad, so load and stiffness
            // integrate over the same points.
            int nfibres = (int)(b / section.maxside) * Fiber4ConcreteFiber;
            areaFiber = b / nfibres * Tf * Nf;

            dl = (P2 - P1) / nfibres;
            p = P1 + dl / 2;

            for (int j = 0; j < nfibres; j++)
            {
                v[0] = 1;
                v[1] = p.Z;
                if (neq == 3)
                {
                    v[2] = -p.Y;//moment positive if compression on bottom y-
                }
                Vector <double> vect = Vector<double>.Build.Dense(v);

                strain = u.eps + u.chiy * p.Z;//strain

                stress = Material.Stress(ref strain);
                if (stress != 0)
                {
                    Vector<double> vt = vect.Multiply(stress * areaFiber);
                    if (ncalls == 0)
                    {
                        Console.WriteLine("sheet y, z, strain, stress " + p.Y.ToString("F2") + "\t" + p.Z.ToString("F2") + "\t" + strain.PerMille() + "\t" + stress.ToString("F2"));
                    }
                    load = load.Add(vt);
                }

                // The tangent stiffness is computed for every strip, even where the stress is
                // zero.
                stiffness = Material.DeltaStressOverDeltaStrain(strain) * areaFiber;

                K_el = null;

                // The element matrix has two columns, vect and vect times z, and neq rows, so
                // stiff must have that shape for the sum to work.
                K_el = Matrix<double>.Build.DenseOfColumnVectors(new Vector<double>[] { vect, vect * p.Z});
                
                // Matrix addition returns a new matrix, so the caller's reference is reassigned
                // through ref on each strip.
                stiff = stiff + K_el.Multiply(stiffness);
                p += dl;
            }
        }

        /// <summary>
        /// Get maximum stress and applied strain (max strain is the stress at sheet's corners)
        /// </summary>
        /// <param name="u">strain and curvatures</param>
        /// <param name="maxStrain">maxstrain</param>
        /// <returns>Stress</returns>
        public double MaxStress(U u, ref double maxStrain)
        {
            double stress = 0;
            double strain = 0;
            double strain2 = 0;
            // Strain is checked only at the two end points. On a straight segment the linear
            // strain peaks at an end.
            strain = u.eps + u.chiy * P1.Z; //y is 0 to move to center of section
            strain2 = u.eps + u.chiy * P2.Z;
            // Compression is dropped: if both ends are in compression maxStrain is 0 and the
            // stress stays 0.
            maxStrain = Math.Max(Math.Max(strain, strain2), 0);
            if (maxStrain > 0)
                stress = Material.Stress(ref maxStrain);
            return stress;
        }

        /// <summary>
        /// Get Stress and strain in Points (ends of line)
        /// </summary>
        /// <param name="u"></param>
        /// <returns></returns>
        public List<StressStrainMaterial> GetStressStrainMaterial(U u)
        {
            var list = new List<StressStrainMaterial>();

            double stress = 0;
            double strain = 0;

            strain = u.eps + u.chiy * P1.Z; //y is 0 to move to center of section
            stress = Material.Stress(ref strain);
            list.Add(new StressStrainMaterial(P1, stress, strain, Material));

            strain = u.eps + u.chiy * P2.Z;
            stress = Material.Stress(ref strain);
            list.Add(new StressStrainMaterial(P2, stress, strain, Material));
            return list;
        }

        /// <summary>
        /// verify FRP debonding
        /// </summary>
        /// <param name="b">section width</param>
        /// <param name="concrete">concrete grade of section</param>
        /// <param name="noMinimum">if the computed ld will be &lt; 200mm the 200 mm will be taken (in mm)</param>
        /// <param name="lengthB">effective length in meters</param>
        /// <param name="kQ">Short Length coefficient</param>
        /// <returns></returns>
        public (double Ldeb, double StressEffective, double StressDebonding) VerificaDistaccoSupporto(
            double b, Concrete concrete, bool noMinimum = false, double? lengthB = null, double? kQ = 1)
        {
            //data
            var Ef = (Material as Frp).Ef;
            // The casts to Frp give null when Material is not an Frp, and the property reads then
            // throw.
            var phi = (Material as Frp).kG;
            var gammaFd = (Material as Frp).gammaFd;
            var fc = concrete.FC;
            var fcm = concrete.fcm;
            var fctm = concrete.fctm;
            // A partial factor outside 1.2 to 1.5 is rejected before any result is computed.
            if (gammaFd < 1.20 || gammaFd > 1.50) { throw new Exception("Valore coefficiente parziale non nel range 1.2-1.5 (par. 3.4.1)"); }

            var gammaCf = 1.25; //Istruzioni CNR 200/2013 par. 3.4.1

            // The width ratio is sheet width over section width. At or below 0.25 the geometric
            // factor kb is fixed at 1.18.
            var k = Bf / b;
            // Above 0.25, kb is never below 1. Example: k = 0.5 gives sqrt(1.5 / 1.5) = 1.0.
            var kb = k > 0.25 ? Math.Max(Math.Sqrt((2 - k) / (1 + k)), 1.00) : 1.18;

            var Γf = kb * phi / fc * Math.Sqrt(fcm * fctm); // [N/mm]
            var su = 0.25; // [mm]
            // The bond stress peak is 2Γf / su with su of 0.25 mm. Example: Γf = 0.3 N/mm gives
            // 2.4 N/mm².
            var Sigmaff2 = 2.0 * Γf / su;

            // The effective bond length uses the total thickness of all layers, Tf times Nf.
            var Ldeb = (1 / (gammaCf * Sigmaff2)) * Math.Sqrt(Math.Pow(Math.PI, 2) * Ef * (Tf * Nf) * Γf / 2); //(cfr 3.24a e 3.24b IstruzioniCNR200)
            // Unless noMinimum is set, a computed length under 200 mm is raised to 200 mm. This
            // also changes ka below.
            if (!noMinimum && Ldeb < 200)
            {
                Console.WriteLine("\nLed = " + Ldeb + Environment.NewLine + "reset to 200 mm");
                Ldeb = 200;
            }
            var SigmaDebond = (1 / gammaFd) * Math.Sqrt(2 * Ef * Γf / (Tf * Nf));
            if (lengthB != null)
            {
                // A bonded length shorter than Ldeb scales the debonding stress by ka(2 - ka).
                // Example: ka = 0.5 gives 0.75. ka is capped at 1, so a longer length gives no
                // increase.
                var ka = Math.Min(lengthB.Value * 1000 / Ldeb, 1);
                SigmaDebond = SigmaDebond * ka * (2 - ka);
            }

            var eps2u = 0.1;
            // kQ is read with .Value, so passing null throws here.
            var SigmaRupture = (kQ.Value / gammaFd) * Math.Sqrt((Ef / (Tf * Nf)) * ((2 * kb * eps2u) / fc) * Math.Sqrt(fcm * fctm));

            return (Ldeb, SigmaDebond, SigmaRupture);
        }
    }//end of class Sheet    

    /// <summary>
    /// Class for Ordinary line in section
    /// </summary>
    /// <remarks></remarks>
    public class SheetForConfinement
    {
        /// <summary>
        /// Number of layers of sheet (only for shear FRP)
        /// </summary>
        int _Nf = 1;
        /// <summary>
        /// Material of sheet
        /// </summary>
        public Material Material { get; set; }
        /// <summary>
        /// Numberof layers (shear FRP)
        /// </summary>
        public int Nf
        {
            get { return _Nf; }
            set { _Nf = value; }
        }
        /// <summary>
        /// Thickness of sheet (shear FRP)
        /// </summary>
        public double Tf { get; set; }
        /// <summary>
        /// Width of sheet in direction perpendicular to fibers 
        /// </summary>
        public double Bf { get; set; }
        /// <summary>
        /// length of sheet in direction of fibers 
        /// </summary>
        public double Pf { get; set; }
        /// <summary>
        /// angle to think distribution width
        /// </summary>
        public double Alpha { get; set; }

        private double _Rc = 20;
        /// <summary>
        /// Radius for confinement. Not less than 20 mm
        /// </summary>
        public double Rc
        {
            get { return _Rc; }
            set { _Rc = value; }
        }

        /// <summary>
        /// Create a shear sheet with user constructor
        /// </summary>
        /// <param name="tf">thickness</param>
        /// <param name="pf">length (perimeter) of sheet</param>
        /// <param name="bf">width of sheet</param>
        /// <param name="alpha">angle to think distribution width</param>
        /// <param name="rc">radius of confinement (not less than 20 mm)</param>
        public SheetForConfinement(double tf, double bf, Material material, double pf = 0, double alpha = 0, double rc = 20)
        {
            Bf = bf;
            Tf = tf;
            Pf = pf;
            // Radii under 20 mm are raised to 20 mm.
            Rc = rc < 20 ? 20 : rc;
            Alpha = alpha;
            // With no length given, the length falls back to the width.
            if (Pf == 0) { Pf = Bf; }
            Material = material;
        }
    }//end of class SheetForConfinement   

    public enum CheckType
    {
        LOCAL,
        BYACTIONS,
        JOINTFRP,
        GEOFORCE
    }

    /// <summary>
    /// Class for Ordinary line in section
    /// </summary>
    public class SheetForShear : Sheet
    {
        /// <summary>
        /// length of sheet in perpendicular to fibers
        /// </summary>
        public double Pf { get; set; }
        /// <summary>
        /// angle
        /// </summary>
        public double Beta { get; set; }
        /// <summary>
        /// Radiius R for corners confinemnt. Minimum value is 20mm.
        /// </summary>
        public double Rc
        {
            get { return _Rc; }
            set { _Rc = value; }
        }
        /// <summary>
        /// true for open U-wrap
        /// </summary>
        public bool Open { get; set; }
        /// <summary>
        /// type of sheet (see enum)
        /// </summary>
        public FrpType FrpType { get; set; }
        private double _Rc = 20;

        /// <summary>
        /// create a generic sheet for shear passing geometric features
        /// </summary>
        public SheetForShear(double tf, double bf, Material material, int nf = 1, double pf = 0, double beta = 90, bool open = true, double rc = 20)
        {
            Bf = bf;
            Nf = nf;
            Tf = tf;
            Pf = pf;
            Beta = beta;
            if (Pf == 0)
            {
                // Default length is Bf / sin(Beta), Beta in degrees; with the default Beta of 90
                // (fibres perpendicular to the axis) it is Bf.
                Pf = Bf / Math.Sin(Beta * Math.PI / 180);
            }
            Material = material;
            Open = open;
            // Radii under 20 mm are raised to 20 mm.
            Rc = rc < 20 ? 20 : rc;
        }

        /// <summary>
        /// Create a shear sheet with classic tipes (orientation at 90°, 45°, 0°), 
        /// not requiring shape of the beam
        /// </summary>
        /// <param name="tf">thickness</param>
        /// <param name="type">type of frp</param>
        /// <param name="beta">orientation if is free</param>
        /// <param name="nf">number of layers</param>
        public SheetForShear(double tf, Material material, FrpType type, double? beta = 0, int nf = 1)
        {
            Nf = nf;
            Tf = tf;
            Material = material;
            // Only FREEORIENTATION reads beta; the other types leave Beta at 0. Bf is never set
            // here.
            if (type == FrpType.FREEORIENTATION)
            {
                if (beta != null) Beta = beta.Value;
                else throw new Exception("angolo inclinazione (beta) non assegnato per FRP personalizzato");
            }
            FrpType = type;
        }

        /// <summary>
        /// Compute area considering distribution
        /// </summary>
        /// <param name="Hc">height of sheet</param>
        /// <param name="Hb">width of sheet</param>
        /// <param name="Ns">number of sheets (1 open, 2 closed)</param>
        /// <returns></returns>
        public double GetArea(double Hc, double Hb, int Ns)
        {
            // alpha is in radians from atan2(Hb, Hc), and Beta is converted from degrees to radians
            // before it is compared and added to it.
            var alpha = Math.Atan2(Hb, Hc);
            switch (FrpType)
            {
                case FrpType.QUADRIAXIAL:
                    // Example: with Hb = Hc, alpha = 45°, so tan alpha = 1 and cos alpha is about
                    // 0.707. The factor is (1 + 1 + 2) times 0.707, about 2.83, times Ns·Nf·Tf·Hc.
                    return Ns * Nf * Tf * Hc * Math.Cos(alpha) * (1 + Math.Tan(alpha) + 2 * Math.Pow(Math.Tan(alpha), 2));
                case FrpType.BIAXIAL:
                    return Ns * Nf * Tf * Hc * Math.Cos(alpha) * (1 + Math.Pow(Math.Tan(alpha), 2));
                case FrpType.HORIZONTAL:
                    // Hb·sin(alpha) and Hc·cos(alpha) are the same product, Hb·Hc over the
                    // diagonal.
                    return Ns * Nf * Tf * Hb * Math.Sin(alpha);
                case FrpType.VERTICAL:
                    return Ns * Nf * Tf * Hc * Math.Cos(alpha);
                case FrpType.FREEORIENTATION:
                    // Below alpha the sheet's extent is set by Hb; at or above alpha it is set by
                    // Hc.
                    var betaRad = Beta * Math.PI / 180;
                    if (betaRad < alpha)
                    {
                        return Ns * Nf * Tf * Hb * Math.Sin(alpha + betaRad) / Math.Cos(betaRad);
                    }
                    else
                    {
                        return Ns * Nf * Tf * Hc * Math.Sin(alpha + betaRad) / Math.Sin(betaRad);
                    }
                default:
                    throw new Exception("Unknown FRP orientation");
            }
        }

    }//end of class SheetForShear
}
