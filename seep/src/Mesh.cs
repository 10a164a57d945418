/*
 * Runs a two-dimensional seepage analysis on a model made of points, lines, surfaces with holes
 * and well points. seepage() first checks the geometry. It then subdivides every boundary line
 * into nodes, appending them to punti and rewriting each line's point list, and meshes each
 * surface with the native tmesh library. For eight-node elements it adds mid-side nodes. It then
 * writes a text input file for the external xfinest solver: elements, spring nodes, well forces,
 * imposed pressures, materials and options. After the solver runs, results come back from the
 * native xgraph library into an Output object: iso-curves, flow arrows, nodal pressures, nodal
 * flows, and pressure and flow profiles along each line. Native results are read before they are
 * released: getCoo and getInc after each tmesh call and before freeMemory, and each xgraph getter
 * group before its clear call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using System.Reflection;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace seep
{
    /// <summary>
    /// Mesh container for seepage structures
    /// </summary>
    [Serializable()]
    public class Mesh
    {
        /// <summary>
        /// Point list indexed by integer ids that lines, surfaces and the mesh all refer to.
        /// seepage appends the boundary nodes it generates, so after a run its count includes them
        /// and those ids equal the first node numbers of the mesh.
        /// </summary>
        public Points punti;
        /// <summary>
        /// Lines hold ordered point ids plus an optional meshSize, bias and pressure conditions.
        /// seepage replaces each line's point list with its subdivided nodes and sets its meshSize
        /// to -1, so after a run the object no longer holds the original line input.
        /// </summary>
        public Lines linee;
        /// <summary>
        /// Surfaces reference lines by index and carry permeabilities ky and kz, an optional
        /// meshSize and a list of hole surfaces; their position in this list sets the material
        /// number written for them.
        /// </summary>
        public Surfaces zone;
        /// <summary>
        /// Each well point has Y, Z and a flow Q, applied either at a coincident node or spread
        /// over the element that contains it.
        /// </summary>
        public WellPoints wellp;
        /// <summary>
        /// Default spacing of boundary nodes when neither the line nor the surface gives one; 0
        /// makes generaNodiContorno use the square root of maxarea. It also scales the well-point
        /// tolerance when geoTol is 0.
        /// </summary>
        public double meshSize;
        public double gammaw;
        public double zwt;
        /// <summary>
        /// Area bound handed to tmesh. A value of 0 is replaced during seepage by the square of one
        /// fortieth of the larger extent of the points, and that replacement stays in the field.
        /// </summary>
        public double maxarea;
        /// <summary>
        /// ncur, delf and deltaArrow go unchanged to GETISOCURVE together with arrowAtGP.
        /// </summary>
        public int ncur;
        public float delf;
        public float deltaArrow;
        public bool esteso;
        /// <summary>
        /// Maximum solver iterations. 0 becomes 40 when the input file is written, and any spring
        /// node raises it to at least 100; both changes are stored back in the field.
        /// </summary>
        public int itemax;
        public bool line_searches;
        /// <summary>
        /// Convergence value written as dispnorm; 0 becomes 0.001 at write time.
        /// </summary>
        public double tolDisp;
        public bool arrowAtGP;
        /// <summary>
        /// Analysis sub-type. seepage lowers its case and accepts only stress, strain or axisym,
        /// with null or empty meaning stress; axisym also multiplies well flows by the node's Y.
        /// </summary>
        public string subtype;
        /// <summary>
        /// Distance tolerance for matching well points to nodes and elements; 0 derives it from
        /// meshSize or maxarea.
        /// </summary>
        public double geoTol;
        /// <summary>
        /// Element node count. 3 or 6 sends elementKind 3 to tmesh and anything else sends 4;
        /// values above 4 add mid-side nodes, so each element then has eight incidences.
        /// </summary>
        public int ninc;

        // dll TMESH per trangolazione
        [DllImport("tmesh.dll", EntryPoint = "tmesh", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern Int32 tmesh(double[] pcoo, Int32 npt, Int32[] list, Int32 nlist,
                       Int32 maxint, double maxarea, ref Int32 meshnpt, ref Int32 meshnele);

        /// <summary>
        /// Returns the coordinates of mesh node i from the last tmesh result; seepage reads every
        /// node here and every element through getInc before it calls freeMemory.
        /// </summary>
        [DllImport("tmesh.dll", EntryPoint = "getCoo", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern void getCoo(Int32 i, ref double Y, ref double Z);

        /// <summary>
        /// Returns four node numbers for element i; seepage treats two equal numbers on one edge as
        /// a collapsed edge.
        /// </summary>
        [DllImport("tmesh.dll", EntryPoint = "getInc", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern void getInc(Int32 i, ref int n1, ref int n2, ref int n3, ref int n4);

        /// <summary>
        /// Called after each surface's mesh has been copied, and also before the exception on a
        /// tmesh error code.
        /// </summary>
        [DllImport("tmesh.dll", EntryPoint = "freeMemory", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern void freeMemory();

        // dll XGRAPH per curve di livello e linee di flusso
        [DllImport("xgraph.dll", EntryPoint = "SETNEL", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern void SETNEL(int ncur);

        /// <summary>
        /// Called once after the solver run with the node coordinates, the flat 1-based incidences,
        /// the spring node numbers and the boundary chain. The two ref counts come back set, and
        /// the first nisoEP curves are taken as excess-pressure curves, the rest as total-pressure
        /// curves.
        /// </summary>
        [DllImport("xgraph.dll", EntryPoint = "GETISOCURVE", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern void GETISOCURVE(
            [MarshalAs(UnmanagedType.VBByRefStr)] ref string job,
            float[] coo,
            int nodi,
            int[] inc,
            int ninc,
            int elementi,
            int[] spring,
            int spring_count,
            int[] incb,
            int nincb,
            int ncur,
            float delf,
            float deltaArrow,
            bool arrowAtGP,
            ref int nisoEP,
            ref int nisoTP
        );

        /// <summary>
        /// The iso, arrow and pressure getters are called with 1-based indices by seepage, and each
        /// group is followed by its clear call once it has been read.
        /// </summary>
        [DllImport("xgraph.dll", EntryPoint = "GET_NISO", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int GET_NISO();

        [DllImport("xgraph.dll", EntryPoint = "GET_ISO_VALUE", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern float GET_ISO_VALUE(int i);

        [DllImport("xgraph.dll", EntryPoint = "GET_ISO_NPOINT", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int GET_ISO_NPOINT(int i);

        [DllImport("xgraph.dll", EntryPoint = "GET_ISO_Y", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern float GET_ISO_Y(int iso, int point);

        [DllImport("xgraph.dll", EntryPoint = "GET_ISO_Z", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern float GET_ISO_Z(int iso, int point);

        [DllImport("xgraph.dll", EntryPoint = "ISO_CLEAR", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern void ISO_CLEAR();

        [DllImport("xgraph.dll", EntryPoint = "GET_NARROW", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int GET_NARROW();

        [DllImport("xgraph.dll", EntryPoint = "GET_ARROW_Y", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern float GET_ARROW_Y(int iel);

        [DllImport("xgraph.dll", EntryPoint = "GET_ARROW_Z", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern float GET_ARROW_Z(int iel);

        [DllImport("xgraph.dll", EntryPoint = "GET_ARROW_QY", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern float GET_ARROW_QY(int iel);

        [DllImport("xgraph.dll", EntryPoint = "GET_ARROW_QZ", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern float GET_ARROW_QZ(int iel);

        [DllImport("xgraph.dll", EntryPoint = "ARROW_CLEAR", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern void ARROW_CLEAR();

        [DllImport("xgraph.dll", EntryPoint = "GET_TOTAL_PRESSURE", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern float GET_TOTAL_PRESSURE(int iel);

        [DllImport("xgraph.dll", EntryPoint = "GET_TOTAL_PRESSURE_NOT_ZERO", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern float GET_TOTAL_PRESSURE_NOT_ZERO(int iel);

        [DllImport("xgraph.dll", EntryPoint = "GET_EXCESS_PRESSURE", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern float GET_EXCESS_PRESSURE(int iel);

        [DllImport("xgraph.dll", EntryPoint = "GET_NODAL_FLOW", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern float GET_NODAL_FLOW(int iel);

        [DllImport("xgraph.dll", EntryPoint = "PRESSURE_CLEAR", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern void PRESSURE_CLEAR();

        [DllImport("xgraph.dll", EntryPoint = "ELE_PRESSURE_CLEAR", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern void ELE_PRESSURE_CLEAR();

        // dll PWD per determinare la chiave
        [DllImport("pwd.dll", EntryPoint = "GETPW", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern void GETPW(
            [MarshalAs(UnmanagedType.VBByRefStr)] ref string pass
        );

        // dll XGRAPH per determinare il risultato di un wellpoint interno all'elemento
        [DllImport("xgraph.dll", EntryPoint = "WELLPOINTELEMENT", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool WELLPOINTELEMENT(
           float y,
           float z,
           float qq,
           float[] coo,
           int nnodi,
           int[] inc,
           int ninc,
           int nele,
           int iel,
           float eps,
           float[] q
       );

        // costruttori

        public Mesh() 
        {
            // XmlSerializer creates objects through this constructor and then assigns the stored
            // fields, so ninc stays 4 only when the XML carries no value for it; on a newly
            // created object the field is always 0 here.
            if (this.ninc == 0)
            {
                this.ninc = 4;
            }
        }

        /// <summary>
        /// Every argument after the four collections has a default. maxarea is not a parameter, so
        /// it starts at 0 and seepage derives it from the point extents.
        /// </summary>
        public Mesh(
            Points p,
            Lines l,
            Surfaces s,
            WellPoints well,
            double g = 10, 
            double z = 0, 
            double size = 0.2, 
            float df = 0, 
            int nc = 0, 
            float dA = 0, 
            bool est = false, 
            bool ls = true, 
            int itmax = 40, 
            double tol = 1E-03, 
            bool GP = false, 
            string subt = "stress", 
            double gt = 0, 
            int ni = 4
        ) {
            this.punti = p;
            this.linee = l;
            this.zone = s;
            this.wellp = well;
            this.gammaw = g;
            this.zwt = z;
            this.meshSize = size;
            this.delf = df;
            this.ncur = nc;
            this.deltaArrow = dA;
            this.esteso = est;
            this.arrowAtGP = GP;
            this.subtype = subt;
            this.geoTol = gt;
            this.itemax = itmax;
            this.line_searches = ls;
            this.tolDisp = tol;
            this.ninc = ni;
        }

        // serialization/deserialization

        public void XMLSerialize(string filename)
        {
            // XmlSerializer writes the public fields, including the point, line, surface and well
            // collections; StreamWriter overwrites an existing file at that path.
            XmlSerializer x = new XmlSerializer(typeof(Mesh));
            StreamWriter writer = new StreamWriter(filename);
            x.Serialize(writer, this);
            writer.Flush();
            writer.Close();
        }

        /// <summary>
        /// Rebuilds a Mesh from a file written by XMLSerialize; the using block closes the reader
        /// even when deserialization throws.
        /// </summary>
        public static Mesh XMLDeserialize(string filename)
        {
            XmlSerializer x = new XmlSerializer(typeof(Mesh));
            using (StreamReader reader = new StreamReader(filename))
            {
                return (Mesh)x.Deserialize(reader);
            }
        }

        /// <summary>
        /// Seepage analysis function
        /// </summary>
        public Output seepage()
        {
            // variabili locali
            Nodes nodi = new Nodes();
            Elements elementi = new Elements();
            Materials materiali = new Materials();
            Output risultati = new Output();
            // Shared counters reused by many loops below; io serves inner scans inside loops that
            // already use i and j.
            int i = 1, ii = 1, j = 1, jj = 1;
            int io;

            // mostro finestra
            Form1 formfin = new Form1();
            formfin.Show();
            formfin.Label1.Text = "Seepage preprocessing phase";
            formfin.Update();

            // Any exception inside, native call failures included, is rethrown as an
            // ApplicationException whose message is the full ToString of the original, so callers
            // see a single exception type.
            try
            {
                // cartella dell'eseguibile
                string appDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
                // CodeBase is a file URI, and after GetDirectoryName the text still begins with
                // the scheme part; cutting at the first backslash leaves a plain directory, where
                // xfinest.exe is looked for later.
                appDir = appDir.Substring(appDir.IndexOf("\\") + 1);

                // verifico unicità dei CAD points
                for (i = 0; i <= punti.Count - 2; i++)
                {
                    for (j = i + 1; j <= punti.Count - 1; j++)
                    {
                        if (punti[i].Y == punti[j].Y && punti[i].Z == punti[j].Z)
                        {
                            throw new ApplicationException("mesh input error: two coincident points => " + Conversion.Str(i) + " and " + Conversion.Str(j));
                        }
                    }
                }

                // verifico che i lines non inizino e finiscano sotto lo stesso punto
                for (i = 0; i <= linee.Count - 1; i++)
                {
                    // j is the last index; only lines whose first and last point id are equal
                    // enter the closed-line test.
                    j = linee[i].points.Count - 1;
                    if (linee[i].points[0] == linee[i].points[j])
                    {
                        // inizio e fine con stesso punto ma magari non ci sono punti intermedi
                        ii = 0;
                        // A closed line of two or three points, such as [5, 8, 5], sets ii to j,
                        // which is non-zero, so it is always rejected; longer ones set ii only
                        // when an intermediate point id is found repeated.
                        if (linee[i].points.Count < 4)
                        {
                            ii = j;
                        }
                        else
                        {
                            for (j = 1; j <= linee[i].points.Count - 3; j++)
                            {
                                for (jj = j + 1; jj <= linee[i].points.Count - 2; jj++)
                                {
                                    if (linee[i].points[j] == linee[i].points[jj])
                                    {
                                        ii = j;
                                        break;
                                    }
                                }
                                if (j != 0)
                                {
                                    break;
                                }
                            }
                        }

                        // il line è effettivamente chiuso (a meno di conicidenze di qualche punto intermedio)
                        if (ii != 0)
                        {
                            throw new ApplicationException("mesh input error: the line " + Conversion.Str(i) + " starts and ends at point " + Conversion.Str(linee[i].points[0]));
                        }
                    }
                }

                // verifico corretta definizione degli holes
                int[] flag_lati = new int[(linee.Count - 1) + 1];

                foreach (Surface sup in zone)
                {
                    foreach (Surface holesup in sup.holes)
                    {
                        foreach (int la in holesup.lines)
                        {
                            // memorizzo il numero di riferimenti al lato
                            if (flag_lati[la] == 0)
                            {
                                flag_lati[la] += 1;
                            }
                            else
                            {
                                throw new ApplicationException("mesh input error: the line " + Conversion.Str(la) + " is referenced by two holes");
                            }
                        }
                    }
                }

                // setto meshsize se non specificato
                if (this.maxarea == 0)
                {
                    double t, r, b, l;
                    t = 1E+30;
                    r = 1E+30;
                    b = -1E+30;
                    l = -1E+30;
                    for (i = 0; i <= punti.Count - 1; i++)
                    {
                        if (punti[i].Y < t)
                        {
                            t = punti[i].Y;
                        }
                        if (punti[i].Z < r)
                        {
                            r = punti[i].Z;
                        }
                        if (punti[i].Y > b)
                        {
                            b = punti[i].Y;
                        }
                        if (punti[i].Z > l)
                        {
                            l = punti[i].Z;
                        }
                    }
                    this.maxarea = Math.Pow((Conversions.ToDouble(Interaction.IIf(l - r > b - t, l - r, b - t)) / 40), 2);
                }

                // genero i nodi
                List<int> idof = new List<int>();
                List<int> spring = new List<int>();
                int[] lati = null;
                foreach (Surface zs in zone)
                {
                    // A foreach variable cannot be passed by ref, so the surface goes into a local
                    // first; ordinaLati then writes the reordered line ids back into s.lines.
                    Surface s = zs;
                    // copio il materiale
                    materiali.Add(new material(s.ky, s.kz));
                    // ordino i lati del contorno
                    ordinaLati(ref s, ref lati);
                    // assegno i nodi sul contorno
                    generaNodiContorno(ref lati, ref s, ref idof, ref spring);
                    // aggiungo lati e coordinate nodali dell'hole
                    foreach (Surface hs in s.holes)
                    {
                        Surface holesup = hs;
                        ordinaLati(ref holesup, ref lati);
                        // Passing the outer surface's meshSize makes a hole without a size of its
                        // own use the outer spacing before the global fallback.
                        generaNodiContorno(ref lati, ref holesup, ref idof, ref spring, s.meshSize);
                    }
                }

                // elimino eventuali punti ripetuti
                removeDuplicate(ref idof);
                removeDuplicate(ref spring);

                // A point that is both fixed and spring stays only in spring; removing from a
                // sorted list keeps it sorted.
                for (i = 0; i <= spring.Count - 1; i++)
                {
                    if (idof.Contains(spring[i]))
                    {
                        idof.Remove(spring[i]);
                    }
                }

                // preparo strutture di input a tmesh
                int[] cadPoints;
                // escludo i lati già referenziati dagli holes
                int ll = 0;
                // Hole lines go from 1 to -1. After the surface references below are added, a hole
                // line filled by its own surface sums to 0 and a line shared by two surfaces sums
                // to 2. Only lines that bound the model once sum to 1.
                for (i = 0; i <= flag_lati.Count() - 1; i++)
                {
                    if (flag_lati[i] == 1)
                    {
                        flag_lati[i] = 0 - flag_lati[i];
                    }
                }

                // conto i riferimenti delle superfici ai lati
                for (i = 0; i <= zone.Count - 1; i++)
                {
                    for (j = 0; j <= zone[i].lines.Count - 1; j++)
                    {
                        flag_lati[zone[i].lines[j]] += 1;
                    }
                }

                // raccolgo i lati con solo un riferimento
                List<int> flag_lati_singoli = new List<int>();
                // flag_lati_singoli lists, in line-id order, the lines on the outer boundary of
                // the whole model.
                for (i = 0; i <= flag_lati.Count() - 1; i++)
                {
                    if (flag_lati[i] == 1)
                    {
                        flag_lati_singoli.Add(i);
                    }
                }

                // riordino i lati
                for (i = 0; i <= flag_lati_singoli.Count - 2; i++)
                {
                    for (j = i + 1; j <= flag_lati_singoli.Count - 1; j++)
                    {
                        if (linee[flag_lati_singoli[i]].points[linee[flag_lati_singoli[i]].points.Count - 1] == linee[flag_lati_singoli[j]].points[linee[flag_lati_singoli[j]].points.Count - 1] ||
                             linee[flag_lati_singoli[i]].points[linee[flag_lati_singoli[i]].points.Count - 1] == linee[flag_lati_singoli[j]].points[0] ||
                             linee[flag_lati_singoli[i]].points[0] == linee[flag_lati_singoli[j]].points[linee[flag_lati_singoli[j]].points.Count - 1] ||
                             linee[flag_lati_singoli[i]].points[0] == linee[flag_lati_singoli[j]].points[0])
                        {
                            ll = j;
                            break;
                        }
                    }
                    if (ll != i + 1)
                    {
                        j = flag_lati_singoli[ll];
                        flag_lati_singoli[ll] = flag_lati_singoli[i + 1];
                        flag_lati_singoli[i + 1] = j;
                    }
                }

                // se il contorno risultante non ha perimetro positivo devo invertire l'ordine
                List<int> ptTemp = new List<int>();
                int lati_indx_prec = -1; // per individuare il cambiamento di lato
                lati = flag_lati_singoli.ToArray();
                for (i = 0; i <= lati.Count() - 1; i++)
                {
                    ll = lati[i];
                    int[] lato = new int[linee[ll].points.Count()];
                    lato = linee[ll].points.ToArray();
                    // The first line was appended in its stored direction. If the second line
                    // touches neither end as stored, the chain is reversed so it ends at the first
                    // line's other end.
                    if (i == 1)
                    {
                        if (lati_indx_prec != lato[0] && lati_indx_prec != lato.Last())
                        {
                            ptTemp.Reverse();
                            lati_indx_prec = ptTemp.Last();
                        }
                    }
                    // A line whose last point equals the chain end is walked backwards so it
                    // continues the chain.
                    if (lati_indx_prec >= 0)
                    {
                        if (lato.Last() == lati_indx_prec)
                        {
                            Array.Reverse(lato);
                        }
                    }
                    // Only the first line adds its start point; later lines skip index 0, which
                    // equals the chain end, so shared points are not doubled.
                    if (ptTemp.Count == 0)
                    {
                        ptTemp.Add(lato[0]);
                    }
                    for (j = 1; j <= lato.Count() - 1; j++)
                    {
                        ptTemp.Add(lato[j]);
                    }
                    lati_indx_prec = lato.Last();
                }
                // getSurfaceArea is positive for a counterclockwise loop in the Y-Z plane, so a
                // negative value reverses the chain; a zero area only shows a message box and the
                // run continues.
                double area = getSurfaceArea(punti, ptTemp); // calcolo area del contorno
                if (area < 0)
                {
                    ptTemp.Reverse();
                }
                else if (area == 0)
                {
                    Interaction.MsgBox("Superficie con area nulla", MsgBoxStyle.ApplicationModal);
                }

                // copio ptTemp in cadPoints
                for (i = 0; i <= ptTemp.Count - 1; i++)
                {
                    // riindicizzo i punti per adattarmi a quanto atteso dalla funzione di mesh generation
                    ptTemp[i] += 1;
                }
                cadPoints = ptTemp.ToArray();
                ptTemp.Clear();

                // TMESH

                // singolo elemento e quadrangoli
                List<ulong> sorted = new List<ulong>();
                int[] idofArray = idof.ToArray();
                int[] springArray = spring.ToArray();
                double[] points;
                int matId = 1;
                int u = 0;
                foreach (Surface sup in zone)
                {
                    // Surfaces without lines are skipped and do not advance matId.
                    if (sup.lines.Count != 0)
                    {
                        // converto var globali in input di TRIMESH
                        int[] lati_esterni = sup.lines.ToArray();
                        // ptTemp is empty here, cleared before the loop and after each meshed
                        // surface. The outer contour therefore starts fresh, and each hole contour
                        // is built in its own list and appended after it.
                        surfaceContourPoints(ref lati_esterni, ref ptTemp);
                        if (sup.holes != null)
                        {
                            // se la zona comprende alcuni holes chiudo il contorno con i relativi bordi interni
                            List<int> holePoints = new List<int>();
                            foreach (Surface holesup in sup.holes)
                            {
                                lati_esterni = holesup.lines.ToArray();
                                surfaceContourPoints(ref lati_esterni, ref holePoints);
                                ptTemp.AddRange(holePoints);
                                holePoints.Clear();
                            }
                        }
                        // emptyList gathers every point id of the outer lines. The two-list
                        // removeDuplicate keeps one copy of each and records in commonPoints the
                        // ids that occur three or more times.
                        List<int> commonPoints = new List<int>();
                        List<int> emptyList = new List<int>();
                        foreach (int lato_id in sup.lines)
                        {
                            emptyList.AddRange(linee[lato_id].points);
                        }
                        removeDuplicate(ref emptyList, ref commonPoints);
                        // rimuovo i commonpoints ridondanti
                        if (sup.holes.Count > 0)
                        {
                            List<int> holepoints = new List<int>();
                            foreach (Surface holesup in sup.holes)
                            {
                                foreach (int lato_id in holesup.lines)
                                {
                                    holepoints.AddRange(linee[lato_id].points);
                                }
                            }
                            // Each hole point that also lies on an outer line is added to
                            // commonPoints, so a point where a hole touches the outer contour
                            // counts as shared.
                            removeDuplicate(ref holepoints);
                            for (i = 0; i <= holepoints.Count - 1; i++)
                            {
                                for (j = 0; j <= emptyList.Count - 1; j++)
                                {
                                    if (holepoints[i] == emptyList[j])
                                    {
                                        commonPoints.Add(holepoints[i]);
                                        break;
                                    }
                                }
                            }
                        }
                        // One coordinate pair per distinct contour point: the count drops the
                        // closing repeat and the shared points. Example: a square [a, b, c, d, a]
                        // with nothing shared gives 5 - 1 - 0 = 4 pairs, so 8 doubles.
                        points = new double[(ptTemp.Count - 1 - commonPoints.Count) * 2 - 1 + 1];
                        // myptTemp is the segment list sent to tmesh, in local 0-based point
                        // indices; for the square it becomes [0, 1, 2, 3, 0], with the closing 0
                        // set after the loop.
                        int[] myptTemp = new int[(ptTemp.Count - 1 - commonPoints.Count) + 1];

                        int nn = 0; // indexer di points
                        // Taken when the list starts and ends on the same id and no point is
                        // shared; every other layout goes through the remapping below.
                        if (ptTemp[0] == ptTemp.Last() && commonPoints.Count == 0)
                        {
                            // copio e ridefinisco i vertici del contorno
                            for (i = 0; i <= ptTemp.Count - 2; i++)
                            {
                                points[nn] = punti[ptTemp[i]].Y;
                                nn += 1;
                                points[nn] = punti[ptTemp[i]].Z;
                                nn += 1;
                                myptTemp[i] = i;
                            }
                            myptTemp[ptTemp.Count - 1] = 0;  // ultimo punta al primo punto
                        }
                        else
                        {
                            // caso in cui almeno uno tra outer e holes ha un elemento in comune
                            myptTemp = ptTemp.ToArray();

                            // rimuovo i riferimenti ridondanti
                            int ki = myptTemp[0];
                            // ki follows the first id of the current loop. When that id appears
                            // again, the closing repeat is removed and ki moves to the id that
                            // starts the next loop.
                            for (i = 1; i <= ptTemp.Count - 1; i++)
                            {
                                if (ptTemp[i] == ki)
                                {
                                    ptTemp.RemoveAt(i);
                                    if (i >= ptTemp.Count - 1)
                                    {
                                        break;
                                    }
                                    ki = ptTemp[i];
                                }
                            }

                            // rimuovo i commonpoints
                            for (i = 0; i <= commonPoints.Count - 1; i++)
                            {
                                int kc = 0;
                                for (j = 0; j <= ptTemp.Count - 1; j++)
                                {
                                    if (ptTemp[j] == commonPoints[i])
                                    {
                                        kc += 1;
                                        if (kc > 1)
                                        {
                                            ptTemp.RemoveAt(j);
                                            break;
                                        }
                                    }
                                }
                            }
                            // scorro ptTemp e copio i punti corretti
                            for (i = 0; i <= ptTemp.Count - 1; i++)
                            {
                                points[nn] = punti[ptTemp[i]].Y;
                                nn += 1;
                                points[nn] = punti[ptTemp[i]].Z;
                                nn += 1;
                                if (myptTemp[i] >= 0)
                                {
                                    myptTemp[i] = 0 - (i + 1);
                                }
                                for (j = i + 1; j <= myptTemp.Count() - 1; j++)
                                {
                                    if (myptTemp[j] == ptTemp[i])
                                    {
                                        myptTemp[j] = 0 - (i + 1);
                                    }
                                }
                            }
                            // Turns each -(i + 1) back into i; for example -1 becomes 0 and -4
                            // becomes 3, so myptTemp lists the contour sequence, closures
                            // included, in local indices.
                            for (j = 0; j <= myptTemp.Count() - 1; j++)
                            {
                                myptTemp[j] = (0 - myptTemp[j]) - 1;
                            }
                        }
                        // ridimensiono points
                        nn = (int)Math.Round((double)nn / 2);
                        if (nn != points.Count())
                        {
                            points = (double[])Utils.CopyArray(points, new double[2 * nn - 1 + 1]);
                        }

                        // trangolo
                        int nponly = myptTemp.Count();
                        int meshnpt = 0, meshnele = 0;
                        if (maxarea == 0)
                        {
                            maxarea = 0.1;
                        }

                        // elementKind goes to tmesh as maxint: 3 for ninc 3 or 6, otherwise 4.
                        int elementKind = 0;
                        if ((ninc == 3) | (ninc == 6))
                        {
                            elementKind = 3;
                        }
                        else
                        {
                            elementKind = 4;
                        }                   

                        // u is the stride of the flat incidence array and the value given to
                        // SETNEL: 4 for four nodes or fewer, 8 once mid-side nodes are added.
                        if (ninc <= 4)
                        {
                            u = 4;
                        }
                        else
                        {
                            u = 8;
                        }

                        // tmesh receives nn points and nponly segment entries, and returns an
                        // error code plus the total node and element counts. The code below takes
                        // mesh nodes 0 to nn - 1 as the input contour points in order and higher
                        // numbers as new nodes.
                        TrimeshErrorCodes ret = (TrimeshErrorCodes)tmesh(points, nn, myptTemp, nponly, elementKind, maxarea, ref meshnpt, ref meshnele);
                        if (ret != TrimeshErrorCodes.NOERRORSFROMTRIMESH)
                        {
                            // freeMemory runs on this path too, before the exception leaves.
                            freeMemory();
                            throw new ApplicationException("tmesh error number = " + ret.ToString());
                        }

                        // copio i nuovi nodi e gli incidence e libero la memoria
                        if (nodi.Count == 0)
                        {
                            for (i = 0; i <= punti.Count - 1; i++)
                            {
                                nodi.Add(new node(punti[i].Y, punti[i].Z, 0));
                                if ((Array.BinarySearch(idofArray, i) >= 0))
                                {
                                    nodi.Last().dofs = 9;
                                }
                            }
                        }

                        // New interior nodes are appended after the existing ones, and each meshed
                        // surface adds its own.
                        int ne = nodi.Count - 1;
                        for (i = nn; i <= meshnpt - 1; i++)
                        {
                            nodi.Add(new node());
                            getCoo(i, ref nodi.Last().Y, ref nodi.Last().Z);
                        }
                        // ne maps tmesh numbering to global numbering: tmesh node i >= nn lands at
                        // i + ne. Example: 100 nodes before this surface and nn = 12 give ne = 88,
                        // so tmesh node 12 becomes node 100, the first appended.
                        ne = ne - nn + 1;   // nodi di spigolo già aggiunti
                        for (i = 0; i <= meshnele - 1; i++)
                        {
                            elementi.Add(new element());
                            getInc(i, ref elementi.Last().inc[0], ref elementi.Last().inc[1], ref elementi.Last().inc[2], ref elementi.Last().inc[3]);
                            for (j = 0; j <= 3; j++)
                            {
                                // Indices below nn are contour points, mapped back through ptTemp,
                                // which holds the contour ids in the same order as the coordinates
                                // sent.
                                if (elementi.Last().inc[j] < nn)
                                {
                                    // era un punto del conotorno => devo rimettere l'indice originale
                                    elementi.Last().inc[j] = ptTemp[elementi.Last().inc[j]];
                                }
                                else
                                {
                                    // nodi nuovi
                                    elementi.Last().inc[j] += ne;
                                }
                            }

                            // se 8 nodi mi salvo i lati da raffinare
                            if (ninc > 4)
                            {
                                for (j = 0; j <= 3; j++)
                                {
                                    int np1, np2;
                                    if (j == 3)
                                    {
                                        if (elementi.Last().inc[3] < elementi.Last().inc[0])
                                        {
                                            np1 = elementi.Last().inc[3];
                                            np2 = elementi.Last().inc[0];
                                        }
                                        else
                                        {
                                            np1 = elementi.Last().inc[0];
                                            np2 = elementi.Last().inc[3];
                                        }
                                    }
                                    else if (elementi.Last().inc[j] < elementi.Last().inc[j + 1])
                                    {
                                        np1 = elementi.Last().inc[j];
                                        np2 = elementi.Last().inc[j + 1];
                                    }
                                    else
                                    {
                                        np1 = elementi.Last().inc[j + 1];
                                        np2 = elementi.Last().inc[j];
                                    }

                                    if (np1 != np2)
                                    {
                                        sorted.Add(Int2ULong(np1, np2));
                                    }
                                }
                            }
                            elementi.Last().idmate = matId;
                        }
                        freeMemory();

                        ptTemp.Clear();
                        matId += 1;
                    }
                }

                // definisco altri nodi per quad8
                int ninit2nodes = nodi.Count;
                if (ninc > 4)
                {
                    // Deduplication also leaves the keys ascending, as the BinarySearch lookups
                    // below need.
                    removeDuplicate(ref sorted);
                    for (i = 0; i <= sorted.Count - 1; i++)
                    {
                        int n2 = (int)(sorted[i] & 0xFFFFFFFF);
                        int n1 = (int)(sorted[i] >> 32);
                        nodi.Add(new node());
                        nodi.Last().Y = (nodi[n1].Y + nodi[n2].Y) / 2;
                        nodi.Last().Z = (nodi[n1].Z + nodi[n2].Z) / 2;
                        // A mid-side node is fixed only when both of its end nodes are fixed, and
                        // becomes a spring only when both ends are springs.
                        if ((idofArray.Count() > 0) && (Array.BinarySearch(idofArray, n1) >= 0) & (Array.BinarySearch(idofArray, n2) >= 0))
                        {
                            nodi.Last().dofs = 9;
                            idof.Add(nodi.Count - 1);
                        }
                        if ((spring.Count > 0) && (Array.BinarySearch(springArray, n1) >= 0) & (Array.BinarySearch(springArray, n2) >= 0))
                        {
                            spring.Add(nodi.Count - 1);
                        }
                    }
                    // Re-sorting keeps idof and spring ordered after the appends, and fresh arrays
                    // replace the old copies.
                    idof.Sort();
                    spring.Sort();

                    idofArray = idof.ToArray();
                    springArray = spring.ToArray();

                    // aggiungo i nodi intermedi nell'array degli incidence degli elementi
                    foreach (element e in elementi)
                    {
                        for (i = 0; i <= 3; i++)
                        {
                            int a, b;
                            if (i == 3)
                            {
                                a = 3;
                                b = 0;
                            }
                            else
                            {
                                a = i;
                                b = i + 1;
                            }
                            if (e.inc[a] == e.inc[b])
                            {
                                e.inc[i + 4] = e.inc[a];
                            }
                            else
                            {
                                int n1, n2;
                                if (e.inc[a] < e.inc[b])
                                {
                                    n1 = e.inc[a];
                                    n2 = e.inc[b];
                                }
                                else
                                {
                                    n1 = e.inc[b];
                                    n2 = e.inc[a];
                                }
                                a = sorted.BinarySearch(Int2ULong(n1, n2));
                                if (a >= 0)
                                {
                                    e.inc[i + 4] = ninit2nodes + a;
                                }
                            }
                        }
                    }

                    // aggiorno le references di seepage
                    List<int> idofTemp = new List<int>();
                    for (i = 1; i <= cadPoints.Count() - 1; i++)
                    {
                        idofTemp.Add(cadPoints[i - 1]);
                        int n1, n2;
                        if (cadPoints[i - 1] < cadPoints[i])
                        {
                            n1 = cadPoints[i - 1] - 1;
                            n2 = cadPoints[i] - 1;
                        }
                        else
                        {
                            n1 = cadPoints[i] - 1;
                            n2 = cadPoints[i - 1] - 1;
                        }
                        int ki = sorted.BinarySearch(Int2ULong(n1, n2));
                        if (ki >= 0)
                        {
                            idofTemp.Add(ninit2nodes + ki + 1);
                        }
                    }
                    idofTemp.Add(cadPoints.Last());
                    // sostituisco alle references dei cad points
                    cadPoints = idofTemp.ToArray();
                    idofTemp.Clear();
                }

                // preparo il file di input per xfinest
                string file_out = "seepage.inp";
                StreamWriter sw = new StreamWriter(file_out);
                StreamReader sr;

                // tipologia di analisi
                if (string.IsNullOrEmpty(subtype))
                {
                    subtype = "stress";
                }
                else
                {
                    subtype = subtype.ToLower();
                    if (!((subtype == "stress") | (subtype == "strain") | (subtype == "axisym")))
                    {
                        throw new ApplicationException("valore non ammesso per subtype = " + subtype);
                    }
                }

                // scrivo il file di input
                // scrivo i dati degli elementi
                int intrs;
                // intrs is written on every element line: 3 for eight-node elements, 2 otherwise.
                if (ninc > 4)
                {
                    intrs = 3;
                }
                else
                {
                    intrs = 2;
                }
                for (i = 0; i <= elementi.Count - 1; i++)
                {
                    // Numbers in the file are 1-based and zero-padded by D6, so element 7 with
                    // material 2 writes elem=000007 and mate=000002.
                    sw.WriteLine("elem={0:D6} type=iso2d sub={2} thic=1.0 intrs={3} mate={1:D6},", i + 1, elementi[i].idmate, subtype, intrs);
                    if (ninc > 4)
                    {
                        sw.WriteLine("\tn1={0:D6} n2={1:D6} n3={2:D6} n4={3:D6},", elementi[i].inc[0] + 1, elementi[i].inc[1] + 1, elementi[i].inc[2] + 1, elementi[i].inc[3] + 1);
                        sw.WriteLine("\tn5={0:D6} n6={1:D6} n7={2:D6} n8={3:D6}", elementi[i].inc[4] + 1, elementi[i].inc[5] + 1, elementi[i].inc[6] + 1, elementi[i].inc[7] + 1);
                    }
                    else
                    {
                        sw.WriteLine("\tn1={0:D6} n2={1:D6} n3={2:D6} n4={3:D6}", elementi[i].inc[0] + 1, elementi[i].inc[1] + 1, elementi[i].inc[2] + 1, elementi[i].inc[3] + 1);
                    }
                }

                // Each spring node becomes a one-node spring element numbered after the solid
                // elements. spring is switched to 1-based in place, and GETISOCURVE,
                // GET_NODAL_FLOW and nodalFluxCooIndex later rely on that.
                for (i = 0; i <= spring.Count - 1; i++)
                {
                    spring[i] += 1;
                    sw.WriteLine("elem={0:D6} type=spring n1={1:D6} s11=1.0", elementi.Count + i + 1, spring[i]);
                }

                // scrivo le coordinate
                float[] coo = new float[2 * nodi.Count - 1 + 1];
                j = 0;
                for (i = 0; i <= nodi.Count - 1; i++)
                {
                    coo[j] = (float)nodi[i].Y;
                    j += 1;
                    coo[j] = (float)nodi[i].Z;
                    j += 1;
                }
                risultati.coo = coo;

                // scrivo gli incidence
                int[] inc = new int[u * elementi.Count - 1 + 1];
                int jnn = 0;
                for (i = 0; i <= elementi.Count - 1; i++) // faccio un loop tra tutti gli elementi nella mesh
                {
                    for (j = 0; j <= u - 1; j++) // e poi un loop tra tutti gli incidences dell'elemento
                    {
                        inc[jnn] = elementi[i].inc[j] + 1; // metto ogni incidence in un vettore unidimensionale
                        jnn += 1;
                    }
                }
                risultati.inc = inc;
                risultati.ninc = u;
                // Gives the xgraph library the incidence stride before any call that passes inc.
                SETNEL(u);

                // scrivo i pozzi
                double tolerance;
                // The default tolerance is a ten-thousandth of meshSize, or of the square root of
                // maxarea when meshSize is 0; for example, meshSize 0.2 gives 2E-05.
                if (geoTol == 0)
                {
                    if (meshSize == 0)
                    {
                        tolerance = Math.Sqrt(this.maxarea) / 10000;
                    }
                    else
                    {
                        tolerance = this.meshSize / 10000;
                    }
                }
                else
                {
                    tolerance = geoTol;
                }
                float[] q = new float[8];
                List<int> wellNodeList = new List<int>();
                List<float> wellValueList = new List<float>();
                // Each well's flow is written as a nodal force with reversed sign. A well near a
                // node loads that node; otherwise the first element accepted by WELLPOINTELEMENT
                // receives it, split into u nodal shares in q.
                foreach (wellPoint wp in wellp)
                {
                    bool ok = false;
                    // se il wellpoint coincide con un nodo applico la forza direttamente al nodo
                    for (i = 0; i <= nodi.Count - 1; i++)
                    {
                        // The squared distance is compared with tolerance, and the first node
                        // passing the test takes the well.
                        if (Math.Pow(nodi[i].Y - wp.Y, 2) + Math.Pow(nodi[i].Z - wp.Z, 2) < tolerance)
                        {
                            ok = true;

                            // verifico se il nodo del wp NON sia fissato a una pressione totale prefissata
                            for (io = 0; io <= idof.Count - 1; io++)
                            {
                                if (i == idof[io])
                                {
                                    throw new ApplicationException("Well Point applicato a un nodo vincolato - Y=" + wp.Y + " Z=" + wp.Z + " Q=" + wp.Q);
                                }
                            }

                            wellNodeList.Add(i + 1);
                            // For axisym the flow is multiplied by the node's Y; otherwise the
                            // value is -Q.
                            if ((subtype == "axisym"))
                            {
                                wellValueList.Add((float)(-wp.Q * wp.Y));
                            }
                            else
                            {
                                wellValueList.Add((float)(-wp.Q));
                            }
                            break;
                        }
                    }

                    // se il wellpoint ricade all'interno di un elemento distribuisco la forza secondo le funzioni di forma del quad                
                    if (ok == false)
                    {
                        for (j = 0; j <= elementi.Count - 1; j++)
                        {
                            try
                            {
                                // Elements are tried in order with 1-based numbers; q is reused
                                // across wells and holds the shares of the matching element.
                                ok = WELLPOINTELEMENT((float)wp.Y, (float)wp.Z, (float)wp.Q, coo, nodi.Count, inc, u, elementi.Count, j + 1, (float)tolerance, q);
                                if (ok == true)
                                {
                                    // verifico se il Q è nullo messo lì apposta da XGRAPH come flag per invertire il campo di effetto del nodo
                                    if (wp.Q == 0)
                                    {
                                        for (io = 0; io <= u - 1; io++)
                                        {
                                            q[io] = 0;
                                        }
                                    }

                                    // salvo alcuni risultati del WP
                                    for (io = 0; io <= u - 1; io++)
                                    {
                                        for (i = 0; i <= idof.Count - 1; i++)
                                        {
                                            if (elementi[j].inc[io] == idof[i])
                                            {
                                                throw new ApplicationException("Well Point applicato a un nodo vincolato - Y=" + wp.Y + " Z=" + wp.Z + " Q=" + wp.Q);
                                            }
                                        }

                                        wellNodeList.Add(elementi[j].inc[io] + 1);
                                        if ((subtype == "axisym"))
                                        {
                                            wellValueList.Add((float)(-q[io] * nodi[elementi[j].inc[io]].Y));
                                        }
                                        else
                                        {
                                            wellValueList.Add(-q[io]);
                                        }
                                    }
                                    break;
                                }
                            }
                            catch (Exception)
                            {
                                // A native failure is reported with the text of
                                // xgraph_dll_error.txt when that file exists.
                                if (File.Exists("xgraph_dll_error.txt"))
                                {
                                    sr = new StreamReader("xgraph_dll_error.txt");
                                    string strErr = sr.ReadToEnd();
                                    sr.Close();                                
                                    throw new ApplicationException(strErr);
                                }
                                else
                                {
                                    throw new ApplicationException("Unexpected error in isocurve calculus");
                                }
                            }
                        }
                        // No node and no element matched, so the well is reported as outside the
                        // mesh.
                        if (ok == false)
                        {
                            throw new ApplicationException("Well Point esterno alla mesh - Y=" + wp.Y + " Z=" + wp.Z + " Q=" + wp.Q);
                        }
                    }
                }

                // Entries for the same node are summed and the list is sorted by node before
                // writing one force line each, so a node loaded by two wells, or by a well and an
                // element share, gets one total.
                if (wellp.Count > 0)
                {
                    if (wellNodeList.Count == 1)
                    {
                         sw.WriteLine("force lcas=000001 node={0:d6} dir=9 value={1:E8}", wellNodeList[0], wellValueList[0]);
                    }
                    else
                    {
                        // sommo nodi ripetuti
                        for (i = 0; i < wellNodeList.Count; i++)
                        {
                            // Example: nodes [5, 8, 5] with values [1, 2, 3] become [5, 8] with
                            // [4, 2]; both lists are edited together so they stay aligned.
                            j = i + 1;
                            while (j < wellNodeList.Count)
                            {
                                if (wellNodeList[j] == wellNodeList[i])
                                {
                                    wellValueList[i] = wellValueList[i] + wellValueList[j];
                                    wellNodeList.RemoveAt(j);
                                    wellValueList.RemoveAt(j);
                                }
                                else
                                {
                                    j = j + 1;
                                }
                            }
                        }

                        // riordino listanodi di meno a in crescenti
                        float valueTemp;
                        // Exchange sort on node number that moves each value together with its
                        // node.
                        for (i = 0; i <= wellNodeList.Count - 2; i++)
                        {
                            for (j = i + 1; j <= wellNodeList.Count - 1; j++)
                            {
                                if (wellNodeList[i] > wellNodeList[j])
                                {
                                    jj = wellNodeList[i];
                                    wellNodeList[i] = wellNodeList[j];
                                    wellNodeList[j] = jj;

                                    valueTemp = wellValueList[i];
                                    wellValueList[i] = wellValueList[j];
                                    wellValueList[j] = valueTemp;
                                }
                            }
                        }

                        for (i = 0; i <= wellNodeList.Count - 1; i++)
                        {
                            sw.WriteLine("force lcas=000001 node={0:d6} dir=9 value={1:E8}", wellNodeList[i], wellValueList[i]);
                        }
                    }
                }

                // impdis per idof su outer per assegnare tale pressione a tutto il rettangolo
                // e poi su ogni hole
                double impdisValue = 0;
                // Writes one impdis line per fixed node, with the value taken from its point or
                // from a line containing it; mid-side nodes take the mean of their two edge ends.
                for (i = 0; i <= idof.Count() - 1; i++)
                {
                    bool ok = false;
                    // Node ids at or above ninit2nodes are mid-side nodes, and their offset from
                    // ninit2nodes indexes their edge key in sorted.
                    if (idof[i] >= ninit2nodes)
                    {
                        // verificare che non sta in mezzo a un lato del contorno
                        int it = idof[i] - ninit2nodes;
                        int[] n = new int[3 - 1 + 1];
                        double[] v = new double[3 - 1 + 1];
                        bool[] a = new bool[3 - 1 + 1];
                        a[0] = false;
                        a[1] = false;
                        n[1] = (int)(sorted[it] & 0xFFFFFFFF); // estraggo il secondo nodo del lato
                        n[0] = (int)(sorted[it] >> 32); // estraggo il primo nodo del lato
                        // eventuali pressioni totali
                        for (io = 0; io <= punti.Count - 1; io++)
                        {
                            for (j = 0; j <= 1; j++)
                            {
                                if (io == n[j])
                                {
                                    if (punti[io].ExcessPressure != null)
                                    {
                                        v[j] = (double)punti[io].ExcessPressure;
                                        a[j] = true;
                                        break;
                                    }
                                    else if (punti[io].TotalPressure != null && punti[io].TotalPressure != 0)
                                    {
                                        // A total pressure becomes gammaw * (Z - zwt) + total
                                        // pressure; for example gammaw 10, Z 2, zwt 0 and total
                                        // pressure 5 give 25. An excess pressure is written as
                                        // given and takes precedence.
                                        v[j] = gammaw * (punti[io].Z - zwt) + (double)punti[io].TotalPressure;
                                        a[j] = true;
                                        break;
                                    }
                                }
                            }
                        }
                        // Ends not resolved by a point value are looked up on lines that carry a
                        // condition, and the line scan stops once both are known.
                        if (!(a[0] && a[1]))
                        {
                            // ricerco eventuali pressioni totali per un lato
                            for (io = 0; io <= linee.Count - 1; io++)
                            {
                                if (linee[io].TotalPressure != null && linee[io].TotalPressure != 0
                                     || linee[io].ExcessPressure != null)
                                {
                                    for (j = 0; j <= linee[io].points.Count - 1; j++)
                                    {
                                        for (ii = 0; ii <= 1; ii++)
                                        {
                                            if (a[ii] == false && linee[io].points[j] == n[ii])
                                            {
                                                a[ii] = true;
                                                if (linee[io].ExcessPressure != null)
                                                {
                                                    v[ii] = (double)linee[io].ExcessPressure;
                                                    break;
                                                }
                                                else if (linee[io].TotalPressure != null && linee[io].TotalPressure != 0)
                                                {
                                                    v[ii] = gammaw * (punti[linee[io].points[j]].Z - zwt) + (double)linee[io].TotalPressure;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    if (a[0] && a[1])
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        // Example: ends valued 20 and 30 give 25 at the mid-side node; a missing
                        // end value stops the run.
                        if (a[0] && a[1])
                        {
                            ok = true;
                            impdisValue = (v[0] + v[1]) / 2;
                        }
                        else
                        {
                            throw new ApplicationException("Impdis not found between nodes " + n[0] + "," + n[1]);
                        }
                    }
                    else
                    {
                        // eventuali pressioni totali sui punti
                        for (io = 0; io <= punti.Count - 1; io++)
                        {
                            // Corner nodes follow the same order: point excess pressure, then
                            // point total pressure, then the first line with a condition that
                            // contains the node.
                            if (io == idof[i])
                            {
                                if (punti[io].ExcessPressure != null)
                                {
                                    impdisValue = (double)punti[io].ExcessPressure;
                                    ok = true;
                                    break;
                                }
                                else if (punti[io].TotalPressure != null && punti[io].TotalPressure != 0)
                                {
                                    impdisValue = gammaw * (punti[io].Z - zwt) + (double)punti[io].TotalPressure;
                                    ok = true;
                                    break;
                                }
                            }
                        }
                        if (!ok)
                        {
                            // ricerco eventuali pressioni totali per un lato
                            for (io = 0; io <= linee.Count - 1; io++)
                            {
                                if (linee[io].TotalPressure != null && linee[io].TotalPressure != 0
                                     || linee[io].ExcessPressure != null)
                                {
                                    for (j = 0; j <= linee[io].points.Count - 1; j++)
                                    {
                                        if (linee[io].points[j] == idof[i])
                                        {
                                            ok = true;
                                            if (linee[io].ExcessPressure != null)
                                            {
                                                impdisValue = (double)linee[io].ExcessPressure;
                                                break;
                                            }
                                            else if (linee[io].TotalPressure != null && linee[io].TotalPressure != 0)
                                            {
                                                impdisValue = gammaw * (punti[linee[io].points[j]].Z - zwt) + (double)linee[io].TotalPressure;
                                                break;
                                            }

                                        }
                                    }
                                    if (ok)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    // A corner node with no value found writes nothing here and raises no error,
                    // unlike a mid-side node.
                    if (ok)
                    {
                        sw.WriteLine("impdis lcas=000001 node={0:d6} dir=9 value={1:E8}", idof[i] + 1, impdisValue);
                    }
                }

                // scrivo i restanti dati
                sw.WriteLine("lcas=000001 gammaw={1:E8} zwt={2:E8}", 1, gammaw, zwt);
                sw.WriteLine("master ndof=9");

                // aggiungo i materiali
                for (i = 0; i <= materiali.Count - 1; i++)
                {
                    // Material i + 1 holds the ky and kz of the i-th surface.
                    sw.WriteLine("mate={0:D6} type=perm ky={1:E8} kz={2:E8}", i + 1, materiali[i].ky, materiali[i].kz);
                }

                // aggiungo le caratteristiche di analisi
                sw.WriteLine("nlca=000001 bcas1=000001 tabl1=000001 nlfa1=1.0");

                // scrivo le coordinate
                int nvinc = 0;
                string strFormat;
                // For finite values E8 text always contains an exponent letter, so each coordinate
                // is written in G10 form, cut to 16 characters; for example 1234.567890123 becomes
                // 1234.56789.
                for (i = 0; i <= nodi.Count - 1; i++)
                {
                    strFormat = String.Format("{0:E8}", nodi[i].Y); // per evitare errori nel passaggio del valore coordinata
                    if ((strFormat.Contains("e"))|(strFormat.Contains("E")))
                    {
                        strFormat = String.Format("{0:G10}", nodi[i].Y); 
                    }
                    if (strFormat.Length > 16)
                    {
                        strFormat = strFormat.Substring(0, 16);
                    }
                    string strY = strFormat;
                    strFormat = String.Format("{0:E8}", nodi[i].Z);
                    if ((strFormat.Contains("e"))|(strFormat.Contains("E")))
                    {
                        strFormat = String.Format("{0:G10}", nodi[i].Z);
                    }
                    if (strFormat.Length > 16)
                    {
                        strFormat = strFormat.Substring(0, 16);
                    }
                    string strZ = strFormat;
                    sw.WriteLine("node={0:D6} y={1} z={2} idof={3:D1}", i + 1, strY, strZ, nodi[i].dofs);
                    // nvinc counts nodes with non-zero dofs and is checked against the number of
                    // reactions read back after the run.
                    if (nodi[i].dofs != 0)
                    {
                        nvinc += 1;
                    }
                }

                // aggiungo le tabelle
                sw.WriteLine("table=000001 type=LT" + Constants.vbCrLf + " 0.0 0.0" + Constants.vbCrLf + " 1.0 1.0");

                // eventuale blocco delle opzioni di analisi nonlineare
                if (itemax == 0)
                {
                    // Zero settings are replaced here and stored back in the fields.
                    itemax = 40;
                }
                if (tolDisp == 0)
                {
                    tolDisp = 0.001;
                }

                // With spring nodes the iteration limit is at least 100, and line searches are
                // written as off.
                if (spring.Count > 0)
                {
                    itemax = Math.Max(itemax, 100);
                }

                // A single text block with the title, iteration limit, convergence setting,
                // dispnorm and the non-linear static solve; the numbers use the current culture's
                // ToString.
                sw.WriteLine("title='Seepage analysis from paratiePlus'" + Constants.vbCrLf + "option param nitmax=" + itemax.ToString() + Constants.vbCrLf + "option param conv=d" + Constants.vbCrLf + "option param dispnorm=" + tolDisp.ToString() + Constants.vbCrLf + "option param auto_increment=no" + Constants.vbCrLf + "option param dtuser=1.0" + Constants.vbCrLf + "option solve nonlinear static analysis");

                // line searches
                if (line_searches == true && spring.Count == 0)
                {
                    sw.WriteLine("option param line_searches=yes");
                }
                else
                {
                    sw.WriteLine("option param line_searches=no");
                }

                // eventuale richiesta outputs estesi
                if (esteso)
                {
                    sw.WriteLine("option print all input" + Constants.vbCrLf + "option print kinematics" + Constants.vbCrLf + "option print all intermediate messages" + Constants.vbCrLf + "option print all nodal results" + Constants.vbCrLf + "option print all element results");
                }

                sw.Flush();
                sw.Close();

                // cancello eventuale file .fls precedente
                if (File.Exists("seepage.fls"))
                {
                    // An old result file goes to the recycle bin, so after the run the presence of
                    // seepage.fls shows this run produced one.
                    Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile("seepage.fls", Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs, Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin);
                }

                // txd to xfinest.exe
                string ProcessString;
                // xfinest.exe is expected in the assembly's own directory.
                ProcessString = appDir + "\\" + "xfinest.exe";
            
                Process myprog = new Process();

                // pwd
                string pw = "1234567890123456";
                try
                {
                    // VBByRefStr passes the string as a writable buffer, so its initial length
                    // sets the room GETPW has; whatever it writes is appended to the solver
                    // arguments after PWD=. A failure is wrapped with its full text.
                    GETPW(ref pw);
                }
                catch (Exception ex)
                {
                    throw new ApplicationException(ex.ToString());
                }

                myprog.StartInfo.FileName = ProcessString; 
                myprog.StartInfo.UseShellExecute = false; 
                // The job name seepage matches the input file name written above.
                myprog.StartInfo.Arguments = @"seepage PWD=" + pw;
                myprog.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                // Standard input and output are redirected and no window is created;
                // BeginOutputReadLine keeps draining the child's output so a full pipe does not
                // block it.
                myprog.StartInfo.RedirectStandardInput = true;
                myprog.StartInfo.RedirectStandardOutput = true;
                myprog.StartInfo.CreateNoWindow = true;
                formfin.Label1.Text = "Seepage analysis phase (XFINEST)";
                formfin.Update();

                bool finished = false;
                try
                {
                    myprog.Start();
                    myprog.BeginOutputReadLine();
                    // Waits at most 70 s. If the run has not finished, the process is stopped
                    // and the analysis is reported as not completed.
                    finished = myprog.WaitForExit(70000);
                    if (finished)
                    {
                        // After a timed wait succeeds, the parameterless WaitForExit also waits
                        // for the asynchronous output reading to finish.
                        myprog.WaitForExit();
                    }
                    else
                    {
                        myprog.Kill();
                    }
                }
                catch (Exception ex)
                {
                    throw new ApplicationException("Could not start process" + ex.ToString());
                }
                finally
                {
                    // The Process object is disposed whether the run finished, was killed or
                    // failed to start.
                    myprog.Dispose();
                }
                if (!finished)
                {
                    throw new ApplicationException("Seepage analysis (XFINEST) did not finish within 70 seconds");
                }

                formfin.Label1.Text = "Seepage postprocessing phase";
                formfin.Update();

                // A missing seepage.fls together with a journal file is treated as a failure, and
                // the whole journal text becomes the message; with neither file, processing
                // continues.
                if ((File.Exists("seepage.fls") == false) && File.Exists("seepage.jou"))
                {
                    sr = new StreamReader("seepage.jou");
                    string fullText = sr.ReadToEnd();
                    sr.Close();
                    throw new ApplicationException(fullText);
                }

                // leggo le curve di livello (se presenti)
                if (File.Exists("xgraph_dll_error.txt"))
                {
                    // A stale error file is removed, so one found after a failing call below
                    // belongs to this run.
                    Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile("xgraph_dll_error.txt", Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs, Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin);
                }
                string strJob;
                int nisoEP = 0;
                int nisoTP = 0;
                try
                {
                    strJob = "seepage";
                    // The 1-based boundary chain and the 1-based spring numbers go in, and nisoEP
                    // and nisoTP come back as curve counts.
                    GETISOCURVE(ref strJob, coo, nodi.Count, inc, u, elementi.Count, spring.ToArray(), spring.Count, cadPoints, cadPoints.Length, this.ncur, this.delf, this.deltaArrow, this.arrowAtGP, ref nisoEP, ref nisoTP);
                }
                catch (Exception)
                {
                    // All four native result groups are cleared before the failure is reported.
                    ISO_CLEAR();
                    ARROW_CLEAR();
                    PRESSURE_CLEAR();
                    ELE_PRESSURE_CLEAR();
                    if (File.Exists("xgraph_dll_error.txt"))
                    {
                        sr = new StreamReader("xgraph_dll_error.txt");
                        string strErr = sr.ReadToEnd();
                        sr.Close();
                        throw new ApplicationException(strErr);
                    }
                    else
                    {
                        throw new ApplicationException("Unexpected error in isocurve calculus");
                    }
                }

                // Curves 1 to nisoEP are excess pressure and the rest total pressure;
                // total-pressure curves with a negative level are skipped.
                int n_iso = GET_NISO();
                string strisotype;
                for (i = 1; i <= n_iso; i++)
                {
                    if (i <= nisoEP)
                    {
                        strisotype = "EXCESS PRESSURE";
                    }
                    else
                    {
                        strisotype = "TOTAL PRESSURE";
                        if (GET_ISO_VALUE(i) < 0)
                            continue;
                    }
                    int np = GET_ISO_NPOINT(i);
                    if (np > 0)
                    {
                        // The arrays are sized from the point count, and the points are read with
                        // 1-based indices.
                        float[] ny = new float[GET_ISO_NPOINT(i) - 1 + 1];
                        float[] nz = new float[GET_ISO_NPOINT(i) - 1 + 1];
                        for (j = 0; j <= ny.Count() - 1; j++)
                        {
                            ny[j] = GET_ISO_Y(i, j + 1);
                            nz[j] = GET_ISO_Z(i, j + 1);
                        }
                        risultati.isocurve.Add(new Iso(strisotype, GET_ISO_VALUE(i), ny, nz));
                    }
                }
                // Curves are cleared once copied; arrows and pressures below follow the same
                // read-then-clear order.
                ISO_CLEAR();

                // leggo le velocità (se presenti)
                int ia = GET_NARROW();
                // Each arrow gives a position and the flow components qy and qz, read with 1-based
                // indices.
                for (i = 1; i <= ia; i++)
                {
                    risultati.arrow.Add(new Arrow(
                        GET_ARROW_Y(i),
                        GET_ARROW_Z(i),
                        GET_ARROW_QY(i),
                        GET_ARROW_QZ(i)
                    ));
                }
                ARROW_CLEAR();

                // leggo le pressioni al vertice (per la funzione linpress nel preprocessore)
                Array.Resize(ref risultati.totalPressure, nodi.Count);
                // Mesh node i is read as i + 1, so the three pressure arrays line up with the node
                // order of coo.
                for (i = 0; i <= nodi.Count - 1; i++)
                {
                    risultati.totalPressure[i] = GET_TOTAL_PRESSURE(i + 1);
                }

                Array.Resize(ref risultati.totalPressureSigned, nodi.Count);
                for (i = 0; i <= nodi.Count - 1; i++)
                {
                    risultati.totalPressureSigned[i] = GET_TOTAL_PRESSURE_NOT_ZERO(i + 1);
                }

                Array.Resize(ref risultati.excessPressure, nodi.Count);
                for (i = 0; i <= nodi.Count - 1; i++)
                {
                    risultati.excessPressure[i] = GET_EXCESS_PRESSURE(i + 1);
                }

                // leggo le portate
                Array.Resize(ref risultati.nodalFlux, wellNodeList.Count + nvinc + spring.Count);
                // nodalFlux is laid out as well entries, then fixed nodes, then springs with
                // non-zero flow, and cut to size afterwards. Example: 2 well entries, 3 fixed
                // nodes and 4 springs of which one flows give 9 slots, trimmed to 6.
                Array.Resize(ref risultati.nodalFluxCooIndex, wellNodeList.Count + nvinc + spring.Count);
                // anzitutto carico le portate dei pozzi
                for (i = 0; i <= wellNodeList.Count - 1; i++)
                {
                    // Well entries hold the values written as forces, and nodalFluxCooIndex holds
                    // 0-based node indices.
                    risultati.nodalFlux[i] = wellValueList[i];
                    risultati.nodalFluxCooIndex[i] = wellNodeList[i] - 1;
                }
                // poi carico i nodi reazionati
                ii = 0;
                // Fixed nodes are found again by dofs, in node order, and their flow is read from
                // the solver results.
                for (i = 0; i <= nodi.Count - 1; i++)
                {
                    if (nodi[i].dofs != 0)
                    {
                        risultati.nodalFlux[wellNodeList.Count + ii] = GET_NODAL_FLOW(i + 1);
                        risultati.nodalFluxCooIndex[wellNodeList.Count + ii] = i;
                        ii += 1;
                    }
                }
                // The count read back is checked against nvinc from the writing of the input file.
                if (ii != nvinc)
                {
                    throw new ApplicationException("Wrong number of reaction");
                }

                // per spring/drain rileggo i valori di reazione considerando solo quelli non nulli
                jj = 0;
                for (i = 0; i <= spring.Count - 1; i++)
                {
                    // spring already holds 1-based numbers, so each goes to GET_NODAL_FLOW as is
                    // and, minus 1, into the index array.
                    double doubleV = GET_NODAL_FLOW(spring[i]);
                    if (doubleV != 0)
                    {
                        risultati.nodalFlux[wellNodeList.Count + nvinc + jj] = (float)doubleV;
                        risultati.nodalFluxCooIndex[wellNodeList.Count + nvinc + jj] = spring[i] - 1;
                        jj += 1;
                    }
                }
                // Springs with zero flow leave unused slots at the end, which this resize drops.
                if (jj < spring.Count)
                {
                    Array.Resize(ref risultati.nodalFlux, wellNodeList.Count + nvinc + jj);
                    Array.Resize(ref risultati.nodalFluxCooIndex, wellNodeList.Count + nvinc + jj);
                }

                // riordino le portate per indice di nodo
                for (i = 0; i <= risultati.nodalFlux.Count() - 2; i++)
                {
                    // Exchange sort by node index; each flow value moves with its index through a
                    // double temporary, so pairs stay matched.
                    for (j = i + 1; j <= risultati.nodalFlux.Count() - 1; j++)
                    {
                        if (risultati.nodalFluxCooIndex[j] < risultati.nodalFluxCooIndex[i])
                        {
                            jj = risultati.nodalFluxCooIndex[i];
                            double doubleV = risultati.nodalFlux[i];

                            risultati.nodalFluxCooIndex[i] = risultati.nodalFluxCooIndex[j];
                            risultati.nodalFlux[i] = risultati.nodalFlux[j];

                            risultati.nodalFluxCooIndex[j] = jj;
                            risultati.nodalFlux[j] = (float)doubleV;
                        }
                    }
                }

                // leggo le pressioni totali e le portate dei nodi che formano le curve "contour" 
                // (che di fatto rappresentano le linee singole aggiunte per rappresentare le pressioni piezometriche)

                for (i = 0; i <= linee.Count - 1; i++)
                {
                    // For every line, the pressure and flow at each of its points, now including
                    // generated boundary nodes, are gathered in line order; point ids equal node
                    // ids, hence the + 1 for the 1-based getters.
                    short[] punti_contorno = new short[linee[i].points.Count - 1 + 1];
                    float[] ptCoo_antiorario_y = new float[linee[i].points.Count - 1 + 1];
                    float[] ptCoo_antiorario_z = new float[linee[i].points.Count - 1 + 1];
                    float[] conPres = new float[linee[i].points.Count - 1 + 1];
                    float[] conFlux = new float[linee[i].points.Count - 1 + 1];
                    for (j = 0; j <= punti_contorno.Count() - 1; j++)
                    {
                        // The checked cast throws OverflowException for a point id above 32767.
                        punti_contorno[j] = checked((short)linee[i].points[j]);
                        ptCoo_antiorario_y[j] = (float)punti[linee[i].points[j]].Y;
                        ptCoo_antiorario_z[j] = (float)punti[linee[i].points[j]].Z;
                        conPres[j] = GET_TOTAL_PRESSURE(linee[i].points[j] + 1);
                        conFlux[j] = GET_NODAL_FLOW(linee[i].points[j] + 1);
                    }
                    risultati.contourPressure.Add(new ContourPressure(i, ptCoo_antiorario_y, ptCoo_antiorario_z, conPres));
                    risultati.contourFlux.Add(new ContourFlux(i, punti_contorno, ptCoo_antiorario_y, ptCoo_antiorario_z, conFlux));
                }

                // Pressure results are cleared only after the per-line profiles have been read.
                PRESSURE_CLEAR();
                ELE_PRESSURE_CLEAR();

                formfin.Close();
            }
            catch (Exception ex)
            {
                formfin.Close();
                // Exceptions from inside the try, including the ApplicationExceptions raised
                // above, are wrapped again with their full ToString.
                throw new ApplicationException(ex.ToString());
            }

            return risultati;            
        }

        /// <summary>
        ///     scambia due interi
        /// </summary>
        public void swap(ref int i1, ref int i2)
        {
            // Used by ordinaLati to move a matching line next to its neighbour.
            int s;
            s = i1;
            i1 = i2;
            i2 = s;
        }

        /// <summary>
        ///     calcola l'area della superficie a partire dall'ordinata dei vertici che la definiscono
        /// </summary>
        public double getSurfaceArea(List<Point> coo, List<int> nodes)
        {
            // Sums trapezoids between consecutive points without wrapping around, so the result is
            // a signed area only when the list ends on its first id; positive means
            // counterclockwise with Y to the right and Z up. Example: (0,0), (1,0), (1,1), (0,1),
            // (0,0) gives 0 + 0 + 1 + 0 = 1.
            double area = 0;
            for (int i = 0; i <= nodes.Count - 2; i++)
            {
                area += ((coo[nodes[i]].Y - coo[nodes[i + 1]].Y) * (coo[nodes[i]].Z + coo[nodes[i + 1]].Z)) / 2;
            }
            return area;
        }

        /// <summary>
        /// ordina i lati in modo che siano contigui per TRIANGLE
        /// </summary>
        public void ordinaLati(ref Surface sup, ref int[] lati)
        {
            int i, j;
            // ordine is true while the chain end is the last point of lati[i]. It is false when
            // lati[i] is walked backwards, making its first point the chain end.
            bool ordine = true;
            lati = sup.lines.ToArray();

            for (i = 0; i <= lati.Count() - 2; i++)
            {
                for (j = i + 1; j <= lati.Count() - 1; j++)
                {
                    // Forward case: a next line starting at the chain end keeps the direction, and
                    // one ending there flips it; the backward case mirrors this with the first
                    // point of lati[i]. Example: A [0,1], B [2,1], C [2,0] end up as A, B, C, with
                    // B walked backwards.
                    if (ordine)
                    {
                        // ordino ogni lato in senso crescente
                        if (linee[lati[i]].points.Last() == linee[lati[j]].points.Last())
                        {
                            ordine = false;
                        }
                        else if (linee[lati[i]].points.Last() != linee[lati[j]].points.First())
                        {
                            continue;
                        }
                    }
                    else if (linee[lati[i]].points.First() != linee[lati[j]].points.Last())
                    {
                        if (linee[lati[i]].points.First() != linee[lati[j]].points.First())
                        {
                            continue;
                        }
                        else
                        {
                            ordine = true;
                        }
                    }
                    // swap
                    if (!(j == i + 1))
                    {
                        // The matching line moves to position i + 1; a line that connects to
                        // nothing stays where it is.
                        swap(ref lati[j], ref lati[i + 1]);
                    }
                    break;
                }
            }
            // The ordered ids replace the surface's line list, so the caller's surface keeps this
            // order.
            sup.lines.Clear();
            sup.lines.AddRange(lati);
        }

        /// <summary>
        /// genera i nodi di contorno e li carica negli array nodi e dof
        /// data la surface che definisce il contorno
        /// (IMPORTANTE: i lati devo essere stati ordinati e contigui su quelli con bias piu' di uno!!)
        /// </summary>
        public void generaNodiContorno(ref int[] lati, ref Surface sup, ref List<int> idof, ref List<int> spring, double surface_size = 0)
        {
            int i, j, r;
            double size, m, n, l, t = 0, k = 0, y, z;
            // nodiLato gathers the point ids along one line, end points included, and becomes that
            // line's new point list.
            List<int> nodiLato = new List<int>();
            Point p;

            // genero i nodi anche di contorno
            for (j = 0; j <= lati.Count() - 1; j++)
            {
                int rif = lati[j];

                // verifico se il lato in esame ha una discretizzazione differente
                if (linee[rif].meshSize != 0)
                {
                    // The line's own meshSize wins, and -1 turns into 0, which copies the points
                    // without subdivision. Processed lines carry -1, so a line shared by two
                    // surfaces is subdivided only once.
                    size = linee[rif].meshSize;
                    if ((size == -1))
                    {
                        size = 0;
                    }
                }
                else if ((sup.meshSize > 0))
                {
                    size = sup.meshSize;
                }
                else if ((surface_size > 0))
                {
                    // size (hole) = size (outer)
                    size = surface_size;
                }
                else
                {
                    // Last fallbacks are the class meshSize and then the square root of maxarea.
                    size = meshSize;
                    if ((size == 0))
                    {
                        size = Math.Sqrt(this.maxarea);
                    }
                }

                // apprezzo i nodi sul contorno
                int[] pts = linee[rif].points.ToArray();
                if (size > 0)
                {
                    for (i = 0; i <= pts.Count() - 2; i++)
                    {
                        // lunghezza lato
                        m = punti[pts[i + 1]].Y - punti[pts[i]].Y;
                        n = punti[pts[i + 1]].Z - punti[pts[i]].Z;
                        l = Math.Sqrt(n * n + m * m);

                        // r is the number of inner nodes on the segment, and the 0.001 * size
                        // shortfall keeps an exact multiple from getting an extra node. Example:
                        // length 1 and size 0.2 give floor(0.9998 / 0.2) = 4 inner nodes, five
                        // spacings of 0.2.
                        r = checked((int)Math.Floor((l - (size * 0.001)) / size));
                        if ((linee[rif].bias == 0) | (linee[rif].bias == 1))
                        {
                            k = 1;
                        }
                        else
                        {
                            // A bias other than 0 or 1 grades the spacing geometrically: k^r
                            // equals the bias, and t is the first spacing as a fraction of the
                            // segment, set so the r + 1 spacings sum to 1. Example: bias 4 and r 2
                            // give k 2 and t 1/7, with nodes at 1/7 and 3/7 and a last spacing of
                            // 4/7.
                            k = Math.Pow(linee[rif].bias, 1.0 / r);
                            t = (1 - k) / (1 - Math.Pow(k, r + 1));
                        }

                        // Only the first segment adds its start id; each later segment begins at
                        // the previous end, already in the list.
                        if (nodiLato.Count == 0)
                        {
                            nodiLato.Add(pts[i]);
                        }
                        double v = 0;
                        for (int c = 1; c <= r; c++)
                        {
                            // aggiungo i nodi intermedi
                            if ((k != 1))
                            {
                                v += t;
                                t *= k;
                                y = punti[pts[i]].Y + m * v;
                                z = punti[pts[i]].Z + n * v;
                            }
                            else
                            {
                                // Uniform case: node c of r sits at c / (r + 1) along the segment.
                                t = (double)c / (r + 1);
                                y = punti[pts[i]].Y + m * t;
                                z = punti[pts[i]].Z + n * t;
                            }
                            p = new Point(y, z);
                            // Each new point is appended to punti, and its id, the previous count,
                            // is recorded.
                            nodiLato.Add(punti.Count);
                            punti.Add(p);
                        }
                        nodiLato.Add(pts[i + 1]);
                    }
                }
                else
                {
                    nodiLato.AddRange(pts);
                }

                // metto a tutti il rigore -1
                linee[rif].meshSize = -1;
                // elimino i punti contenuti nel lato
                linee[rif].points.Clear();
                linee[rif].points.AddRange(nodiLato); // aggiungo quelli che ho generato!

                // aggiorno la lista dei nodi
                if (linee[rif].ExcessPressure != null)
                {
                    // carico tutto il contorno
                    idof.AddRange(nodiLato);
                }
                else if (linee[rif].TotalPressure != null)
                {
                    // A non-zero total pressure fixes the nodes and a zero one makes them springs;
                    // a line condition covers every node of the line, end points included.
                    if (linee[rif].TotalPressure != 0)
                    {
                        idof.AddRange(nodiLato);
                    }
                    else
                    {
                        spring.AddRange(nodiLato);
                    }
                }
                else
                {
                    // Without a line condition, only points carrying their own condition are
                    // added, by the same rules.
                    for (i = 0; i <= nodiLato.Count - 1; i++)
                    {
                        if (punti[nodiLato[i]].ExcessPressure != null)
                        {
                            idof.Add(nodiLato[i]);
                        }
                        else if (punti[nodiLato[i]].TotalPressure != null)
                        {
                            if (punti[nodiLato[i]].TotalPressure != 0)
                            {
                                idof.Add(nodiLato[i]);
                            }
                            else
                            {
                                spring.Add(nodiLato[i]);
                            }
                        }
                    }
                }
                nodiLato.Clear();
            }
        }

        /// <summary>
        /// Sorts in place and removes adjacent equal keys, so the list ends up ascending and
        /// unique; for example [3, 1, 3, 3] becomes [1, 3].
        /// </summary>
        public void removeDuplicate(ref List<ulong> idof)
        {
            if (idof.Count > 0)
            {
                idof.Sort();
                int i = 1;

                while (i < idof.Count)
                {
                    while (idof[i] == idof[i - 1])
                    {
                        idof.RemoveAt(i);
                        if (i >= idof.Count)
                        {
                            break;
                        }
                    }
                    i += 1;
                }
            }
        }

        /// <summary>
        /// Same as the ulong form, for int ids; the sorted result is what BinarySearch on the idof
        /// and spring arrays depends on.
        /// </summary>
        public void removeDuplicate(ref List<int> idof)
        {
            if (idof.Count > 0)
            {
                idof.Sort();
                int i = 1;

                while (i < idof.Count)
                {
                    while (idof[i] == idof[i - 1])
                    {
                        idof.RemoveAt(i);
                        if (i >= idof.Count)
                        {
                            break;
                        }
                    }
                    i += 1;
                }
            }
        }

        /// <summary>
        /// Same sort and removal, but ii counts repeats of the current value, and the value goes to
        /// commonPoints when its third copy is met. Example: [2, 1, 2, 2, 1] leaves [1, 2] and adds
        /// 2 to commonPoints.
        /// </summary>
        public void removeDuplicate(ref List<int> idof, ref List<int> commonPoints)
        {
            if (idof.Count > 0)
            {
                idof.Sort();
                int i = 1; // start from second value
                int ii = 0;

                while (i < idof.Count)
                {
                    while (idof[i] == idof[i - 1])
                    {
                        ii++;
                        if (ii == 2)
                        {
                            commonPoints.Add(idof[i]);
                        }
                        idof.RemoveAt(i);
                        if (i >= idof.Count)
                        {
                            break;
                        }
                    }
                    i += 1;
                    if (i < idof.Count)
                    {
                        ii = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Appends the points of the given lines in chain order, flipping each line whose last
        /// point equals the previous chain end. The first line's start is added only when the list
        /// is empty; a closed result is oriented counterclockwise.
        /// </summary>
        public void surfaceContourPoints(ref int[] lati, ref List<int> contourPoints)
        {
            int ll = -1;

            for (int j = 0; j <= lati.Count() - 1; j++)
            {
                int ip = lati[j];
                int[] lato = linee[ip].points.ToArray();
                if (ll >= 0)
                {
                    if (lato.Last() == ll)
                    {
                        Array.Reverse(lato);
                    }
                }

                if (contourPoints.Count == 0)
                {
                    contourPoints.Add(lato[0]);
                }
                for (int i = 1; i <= lato.Count() - 1; i++)
                {
                    contourPoints.Add(lato[i]);
                }

                ll = lato.Last();
            }

            // verifico se l'outer non è degenere (in caso di degenerazione non chiude bene come superficie e restituisce area nulla)
            if (contourPoints[0] == contourPoints.Last())
            {
                // Same orientation rule as the model boundary: a negative area reverses the list
                // and a zero area shows a message.
                double area = getSurfaceArea(punti, contourPoints); // calcolo area del contorno
                if (area < 0)
                {
                    contourPoints.Reverse();
                }
                else if (area == 0)
                {
                    Interaction.MsgBox("Superficie con area nulla", MsgBoxStyle.ApplicationModal);
                }
            }
        }

        /// <summary>
        /// Packs two non-negative ids into one key with n1 in the high 32 bits, so sorting keys
        /// sorts by n1 and then n2. Example: (3, 7) gives 3 * 2^32 + 7 = 12884901895. A negative id
        /// makes the checked cast throw OverflowException.
        /// </summary>
        public ulong Int2ULong(int n1, int n2)
        {
            ulong ix1 = checked((ulong)n1);
            ulong ix2 = checked((ulong)n2);
            ulong unsign = checked((ix1 << 32) + ix2);
            return unsign;
        }

    }
}
