/*
 * Holds the results of a seepage solution and answers queries on them. The mesh is kept as flat
 * arrays: coo interleaves Y and Z per node, and inc lists ninc node numbers per element, so node
 * and element counts are derived from array lengths. Point and line pressure queries pass these
 * arrays, plus one pressure array, to native routines in xgraph.dll. Their failures are rethrown
 * as ApplicationException, whose text comes from xgraph_dll_error.txt when that file exists. Flow
 * totals and the getZfreatica profile are computed in managed code from nodalFlux and the
 * isocurves. Each instance gets a sequence number that setCount hands to the native library.
 */
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace seep
{
    /// <summary>
    /// Result codes from TriMesh. NOERRORSFROMTRIMESH and GOODPOINTINHOLE share the value 0, so a 0
    /// cannot tell them apart.
    /// </summary>
    public enum TrimeshErrorCodes
    {
        NOERRORSFROMTRIMESH = 0,// output from TriMesh
        GOODPOINTINHOLE = 0,    // output from TriMesh
        NOTCLOSEDHOLELOOP = 1,  // output from TriMesh
        ZEROOUTLINEAREA = 2,    // output from TriMesh
        ZEROAREA = 3,           // output from TriMesh
        INTERNALPOINTNOTFOUND = 4,  // output from TriMesh
        CANNOTALLOCATEMEMORY = 5,   // output from TriMesh
        GENERICERROR = 6    // generic output from TriMesh
    };
    public class Output
    {
        /// <summary>
        /// Nodes per element: inc holds ninc consecutive node numbers for each element, so element
        /// count is inc length divided by ninc.
        /// </summary>
        public int ninc;
        public int countId;
        public ContourPressures contourPressure;
        public ContourFluxes contourFlux;
        public float[] totalPressure;
        public float[] totalPressureSigned;
        public float[] excessPressure;
        public Arrows arrow;
        public Isocurves isocurve;
        public int[] inc;
        /// <summary>
        /// Node coordinates interleaved as Y0, Z0, Y1, Z1, and so on, so node k sits at indices 2k
        /// and 2k+1.
        /// </summary>
        public float[] coo;
        public float[] nodalFlux;
        /// <summary>
        /// Parallel to nodalFlux: entry i is the node number whose coordinates locate nodalFlux[i].
        /// </summary>
        public int[] nodalFluxCooIndex;

        [DllImport("xgraph.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern float GETELEPRESSURE(float y, float z, float[] coo, int nnodi, int[] inc, int ninc, int nele, float ydir, float zdir, float[] p, ref int iel, ref float yp, ref float zp);

        [DllImport("xgraph.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool GETLINEPRESSURE(float[] yz, float[] pyz, int nyz, float[] coo, int nnodi, int[] inc, int ninc, int nele, float[] p, int[] iel);

        [DllImport("xgraph.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern void SET_COUNTID(int countId);
        /// <summary>
        /// Shared by all instances and bumped on each constructor call, so countId numbers Output
        /// objects in creation order starting at 1. A deserialized object also uses up a number
        /// before its saved countId replaces it.
        /// </summary>
        static int count = 0;
        public Output()
        {
            contourPressure = new ContourPressures();
            contourFlux = new ContourFluxes();
            arrow = new Arrows();
            isocurve = new Isocurves();
            count++;
            countId = count;
        }

        public void XMLSerialize(string filename)
        {
            XmlSerializer x = new XmlSerializer(typeof(Output));
            TextWriter writer = new StreamWriter(filename);
            x.Serialize(writer, this);
            writer.Flush();
            writer.Close();
        }
        public static Output XMLDeserialize(string filename)
        {
            XmlSerializer x = new XmlSerializer(typeof(Output));
            TextReader reader = new StreamReader(filename);
            Output output = (Output)x.Deserialize(reader);
            reader.Close();
            return output;
        }
        /// <summary>
        /// Interpolates total pressure at (y, z) in the native library. Node count is coo length /
        /// 2 and element count is inc length / ninc; for example, 200 coordinates and 300
        /// incidences with ninc 3 give 100 nodes and 100 elements. signed picks totalPressureSigned
        /// instead of totalPressure, and ydir and zdir pass through unchanged. The native call
        /// fills iel, y2 and z2, which are returned with the pressure.
        /// </summary>
        public yzPressure getTotalPressure(double y, double z, bool signed = false, double ydir = 0.0, double zdir = 0.0)
        {
            int iel = 0;
            float y2 = 0, z2 = 0;
            yzPressure yzp = new yzPressure();
            try
            {
                yzp.iel = -1;
                if (signed)
                    yzp.pres = GETELEPRESSURE((float)y, (float)z, coo, (int)Math.Round(coo.Count() / 2.0), inc, ninc, (int)Math.Round((double)inc.Count() / ninc),
                   (float)ydir, (float)zdir, totalPressureSigned, ref iel, ref y2, ref z2);
                else
                    yzp.pres = GETELEPRESSURE((float)y, (float)z, coo, (int)Math.Round(coo.Count() / 2.0), inc, ninc, (int)Math.Round((double)inc.Count() / ninc),
                   (float)ydir, (float)zdir, totalPressure, ref iel, ref y2, ref z2);
                yzp.iel = iel;
                yzp.y = y2;
                yzp.z = z2;
                return yzp;
            }
            catch (Exception ex)
            {
                // Native failures leave their text in xgraph_dll_error.txt in the working
                // directory. That text becomes the exception message; without the file, a fixed
                // message is used.
                if (My.MyProject.Computer.FileSystem.FileExists("xgraph_dll_error.txt"))
                {
                    StreamReader sr = new StreamReader("xgraph_dll_error.txt"); string msg = sr.ReadToEnd(); sr.Close();
                    throw new ApplicationException(msg);
                }
                else
                    throw new ApplicationException("Unexpected error in getTotalPressure");
            }
        }
        /// <summary>
        /// Same query as getTotalPressure, but over excessPressure and always with a zero direction
        /// vector.
        /// </summary>
        public yzPressure getExcessPressure(double y, double z)
        {
            int iel = 0;
            float y2 = 0, z2 = 0;
            yzPressure yzp = new yzPressure();
            double ydir = 0.0, zdir = 0.0;
            try
            {
                yzp.iel = -1;
                yzp.pres = GETELEPRESSURE((float)y, (float)z, coo, (int)Math.Round(coo.Count() / 2.0), inc, ninc, (int)Math.Round((double)inc.Count() / ninc),
                   (float)ydir, (float)zdir, excessPressure, ref iel, ref y2, ref z2);
                yzp.iel = iel;
                yzp.y = y2;
                yzp.z = z2;
                return yzp;
            }
            catch (Exception ex)
            {
                if (My.MyProject.Computer.FileSystem.FileExists("xgraph_dll_error.txt"))
                {
                    StreamReader sr = new StreamReader("xgraph_dll_error.txt"); string msg = sr.ReadToEnd(); sr.Close();
                    throw new ApplicationException(msg);
                }
                else
                    throw new ApplicationException("Unexpected error in getExcessPressure");
            }
        }
        /// <summary>
        /// Sums nodalFlux over nodes whose Y lies in [y1, y2] and whose Z lies in [z1, z2], bounds
        /// inclusive. If y1 exceeds y2 or z1 exceeds z2, no node matches and 0 is returned.
        /// </summary>
        public double getTotalFlow(double y1, double y2, double z1, double z2)
        {
            double flow = 0;
            float maxflow = 0;
            for (int i = 0; i <= nodalFlux.Count() - 1; i++)
            {
                // Doubling entry i's node number gives the index of its Y; j + 1 is its Z.
                int j = nodalFluxCooIndex[i] * 2;
                if (coo[j] >= y1 && coo[j] <= y2)
                {
                    j = j + 1;
                    if (coo[j] >= z1 && coo[j] <= z2)
                    {
                        flow += nodalFlux[i];
                        if (Math.Abs(nodalFlux[i]) > maxflow) maxflow = Math.Abs(nodalFlux[i]);
                    }
                }
            }
            // A sum that is tiny next to the largest single flux counts as cancellation and is
            // reported as 0. With a largest flux of 5 and a sum of 3e-7, the ratio 6e-8 is below
            // 1e-7, so 0 is returned.
            if (maxflow != 0 && (Math.Abs(flow) / maxflow) < 0.0000001) flow = 0;
            return flow;
        }
        /// <summary>
        /// Samples total pressure at each (y[i], z[i]); z must be at least as long as y. The native
        /// call fills a pressure and an element index per point, and returns false when some point
        /// is not inside an element. The end points and interior gaps are then patched from nearby
        /// inside points.
        /// </summary>
        public double[] getLineTotalPressure(double[] y, double[] z)
        {
            double[] pres = new double[y.Count()];
            float[] floatPres = new float[y.Count()];
            float[] yz = new float[y.Count() * 2];
            int[] iel = new int[y.Count()];
            bool ok;
            for (int i = 0; i <= y.Count() - 1; i++)
            {
                // Packs the points as interleaved Y, Z pairs, the layout GETLINEPRESSURE takes.
                yz[i * 2] = (float)y[i];
                yz[i * 2 + 1] = (float)z[i];
            }
            int nyz = y.Count();
            try
            {
                ok = GETLINEPRESSURE(yz, floatPres, nyz,
                        coo, (int)Math.Round(coo.Count() / 2.0), inc, ninc, (int)Math.Round((double)inc.Count() / ninc), totalPressure, iel);
                for (int i = 0; i <= y.Count() - 1; i++)
                {
                    pres[i] = floatPres[i];
                }
                if (!ok)
                {
                    //gestiamo le linee a cavallo del  
                    //   - algoritmo: 
                    //      * se l'ultimo punto è esterno tagliamo la linea in modo tale che sia l'ultimo 
                    //        punto a trovarsi all'esterno e che il penultimo punto sia all'interno del mesh
                    //        (e lo tagliamo solo se i punti esterni e interni sono in direzione ortogonale rispetto
                    //         alla linea di analisi - lo faccio attraverso il valore di iel dell'ultimo punto interno)
                    //  HO CANCELLATO LA GESTIONE DELLA FUORIUSCITA DELLA LINEA DA UNA DELLE ESTREMITA PER FRONTE DI POSTPROCESSAMENTO LIMITATO AGLI INSIDE
                    if (iel[0] < 0)
                    {
                        // If any later point has a positive element index, the first point keeps
                        // its own value and is marked -999, which lets it pass the check below.
                        for (int i = 1; i <= nyz - 1; i++)
                        {
                            if (iel[i] > 0)
                            {
                                pres[0] = floatPres[0];   // il primo punto che ha iel>0 ha sicuramente qualche relazione sulla direzione con il primo punto di linea quindi lo metto uguale alla press del primo punto di linea
                                iel[0] = -999;
                                break;
                            }
                        }
                    }
                    // An outside last point takes the pressure of the nearest earlier point with a
                    // positive element index and is marked -999.
                    if (iel[nyz - 1] < 0)
                    {
                        for (int i = nyz - 2; i >= 0; i--)
                        {
                            if (iel[i] > 0)
                            {
                                pres[nyz - 1] = floatPres[i];
                                iel[nyz - 1] = -999;
                                break;
                            }
                        }
                    }
                    // Still negative here means no point of the line had a positive element index.
                    if (iel[0] < 0)
                    {
                        throw new ApplicationException("The line is completely outside the mesh");
                    }
                    //gestisco i punti NON INTERNI che hanno punti esterni allo stesso livello in modo da sistemare la pendenza della linea
                    for (int i = 1; i <= nyz - 2; i++)
                    {
                        // Only points flagged exactly -1 are patched, by linear interpolation
                        // between the previous point and the next inside point: by Y when those
                        // two Y differ, else by Z, else copied. Example: pres 10 at y 0 and 30 at
                        // y 4 give 10 + 20 · 1/4 = 15 at y 1. Going left to right lets a patched
                        // point serve as predecessor for the next one.
                        if (iel[i] == -1)
                        {
                            for (int j = i + 1; j <= nyz - 1; j++)
                            {
                                if (iel[j] > 0)
                                {
                                    if (y[j] != y[i - 1])
                                        pres[i] = pres[i - 1] + (pres[j] - pres[i - 1]) * (y[i] - y[i - 1]) / (y[j] - y[i - 1]);
                                    else if (z[j] != z[i - 1])
                                        pres[i] = pres[i - 1] + (pres[j] - pres[i - 1]) * (z[i] - z[i - 1]) / (z[j] - z[i - 1]);
                                    else
                                        pres[i] = pres[j];
                                    iel[i] = -999;
                                    break;
                                }
                            }
                        }
                    }
                }
                return pres;
            }
            catch (Exception ex)
            {
                if (My.MyProject.Computer.FileSystem.FileExists("xgraph_dll_error.txt"))
                {
                    StreamReader sr = new StreamReader("xgraph_dll_error.txt"); string msg = sr.ReadToEnd(); sr.Close();
                    throw new ApplicationException(msg);
                }
                else
                    throw new ApplicationException("Unexpected error in getLineTotalPressure");
            }
        }
        /// <summary>
        /// Builds Z over the ascending values y from the TOTAL PRESSURE isocurves at pressure 0,
        /// interpolating each curve linearly. found[i] turns true where a curve covers y[i], and Z
        /// stays 0 where none does. found must be at least as long as y.
        /// </summary>
        public double[] getZfreatica(double[] y, bool[] found)
        {
            double[] Z = new double[y.Count()];
            bool freticafound = false;
            for (int i = 1; i <= y.Count() - 1; i++)
            {
                // Throws on the first descending pair; equal neighbours are allowed.
                if (y[i - 1] > y[i]) throw new ApplicationException("Y vector not sorted");
                found[i] = false;
            }

            // Matching isocurves are used while they come in an unbroken run, and the first
            // non-matching curve after a match ends the scan. Where curves overlap, the later one
            // overwrites Z.
            foreach (Iso iso in isocurve)
                if (string.CompareOrdinal(iso.type, "TOTAL PRESSURE") == 0 && iso.pressure == 0)
                {
                    freticafound = true;
                    int j = 1;
                    // ind1 and ind2 bound the y values that lie within the curve's first and last
                    // Y. If none do, ind1 exceeds ind2 and the loop below does nothing.
                    int ind1 = y.Count();
                    for (int i = 0; i <= y.Count() - 1; i++)
                        if (y[i] >= iso.Y[j - 1])
                        {
                            ind1 = i;
                            break;
                        }
                    int ind2 = -1;
                    for (int i = y.Count() - 1; i >= 0; i--)
                        if (y[i] <= iso.Y[iso.Y.Count() - 1])
                        {
                            ind2 = i;
                            break;
                        }
                    for (int i1 = ind1; i1 <= ind2; i1++)
                    {
                        // j is a cursor kept across points since y ascends, and the first vertex
                        // at or beyond y[i1] closes the segment used. Example: vertices (0, 2) and
                        // (10, 4) give Z = 2 + 0.2 · 5 = 3 at y = 5. A vertical segment takes the
                        // later vertex's Z.
                        for (int i = j; i <= iso.Y.Count() - 1; i++)
                            if (y[i1] <= iso.Y[i])
                            {
                                if (iso.Y[i] == iso.Y[i - 1])
                                    Z[i1] = iso.Z[i];
                                else
                                    Z[i1] = iso.Z[i - 1] + (iso.Z[i] - iso.Z[i - 1]) / (iso.Y[i] - iso.Y[i - 1]) * (y[i1] - iso.Y[i - 1]);
                                j = i;
                                found[i1] = true;
                                break;
                            }
                    }
                }
                else if (freticafound)
                {
                    break;
                }
            return Z;
        }
        /// <summary>
        /// Sends countId to the native library and returns true; a zero countId is not sent and
        /// gives false.
        /// </summary>
        public bool setCount()
        {
            if (countId != 0) { SET_COUNTID(countId); return true; } else return false;
        }
    }
    [Serializable()]
    public class Points : List<Point>
    {
        public Points() { }
        public Points(ICollection<Point> collection) : base(collection) { }
    }
    [Serializable()]
    public class Point
    {
        public double Y;
        public double Z;
        /// <summary>
        /// Null means the value is not set.
        /// </summary>
        public double? ExcessPressure;
        public double? TotalPressure;
        public Point() { }
        public Point(double y, double z) { Y = y; Z = z; }
        public Point(double y, double z, double? ep, double? tp) { Y = y; Z = z; ExcessPressure = ep; TotalPressure = tp; }
    }
    [Serializable()]
    public class Surfaces : List<Surface>
    {
        public Surfaces() { }
        public Surfaces(ICollection<Surface> collection) : base(collection) { }
    }
    /// <summary>
    /// A region bounded by the listed line numbers, with ky and kz values, a mesh size that
    /// defaults to 0, and nested Surfaces as holes.
    /// </summary>
    [Serializable()]
    public class Surface
    {
        public System.Collections.Generic.List<int> lines;
        public double meshSize;
        public double ky;
        public double kz;
        public Surfaces holes;
        public Surface()
        {
            lines = new System.Collections.Generic.List<int>();
            holes = new Surfaces();
            meshSize = 0.0;
        }
        /// <summary>
        /// py and pz go to ky and kz. The line numbers are copied into a new list, so later changes
        /// to collection do not reach it.
        /// </summary>
        public Surface(System.Collections.Generic.ICollection<int> collection, double py, double pz, double size = 0.0)
        {
            lines = new System.Collections.Generic.List<int>();
            holes = new Surfaces();
            lines.AddRange(collection);
            meshSize = size;
            ky = py;
            kz = pz;
        }
    }

    public class WellPoints : System.Collections.Generic.List<wellPoint>
    {
        public WellPoints() { }
    }
    /// <summary>
    /// A point at (Y, Z) with value Q, all three defaulting to zero.
    /// </summary>
    public class wellPoint
    {
        public double Y;
        public double Z;
        public double Q;
        public wellPoint()
        {
            Y = 0;
            Z = 0;
            Q = 0;
        }
        public wellPoint(double y, double z, double Q)
        {
            Y = y;
            Z = z;
            this.Q = Q;
        }
    }
    /// <summary>
    /// Result of a point pressure query: pres is the interpolated value, and iel, y and z are what
    /// GETELEPRESSURE reports for the query point.
    /// </summary>
    public class yzPressure
    {
        public int iel;
        public double pres;
        public double y;
        public double z;
        public yzPressure() { }
    }
}
