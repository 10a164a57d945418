/*
 * Works out how much a geopile adds to the stability of one slice, and returns a tuple holding a
 * crossing flag, a solver message, a limit load, a moment term (always returned as 0), a check
 * elevation and the per-depth pile diagrams. When the pile crosses the slice base, or a tie-back
 * is given, it builds per-depth limit pressures on the upslope and downslope sides. These come
 * from earth-pressure coefficients, effective and total vertical stresses, cohesion and pore
 * pressures, chosen by the sign of DIR. It then takes one of two routes. When both soil levels are
 * equal, there is no tie-back and the polimipile algorithm is not requested, it calls
 * Geopile_utils.UltimateLoad. Otherwise it runs the polimipiles solver, optionally after
 * polimipilesChecks. Every table and intermediate result is echoed to the console and, on request,
 * to a numbered text file next to the project file.
 */
#pragma warning disable CS0168
#pragma warning disable CS0169
#pragma warning disable CS0219
#pragma warning disable CS0649
#pragma warning disable CS1591

using log4net;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using seep;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ParatiePlusLocalization;

namespace QuaveVia
{
    /// <summary>
    /// Class containing all static methods to calculate the problem's formulas and cover all logics.
    /// </summary>
    public partial class PeldeRo_Formulas
    {
        /// <summary>
        /// Shared logger for the partial class; in this method it only traces the version check
        /// that sets enable26 just before polimipiles runs.
        /// </summary>
        private static readonly log4net.ILog logger = LogManager.GetLogger(typeof(PeldeRo_Formulas));

        /// <summary>
        /// Calculates the geopile contribution to the stability of a pile
        /// </summary>
        private static Tuple<bool, string, double, double, double, Tuple<double[], double[], double[], double[], double[], double[,]>> Geopilecontribution(
               ref string msg,
             int majorversion,   string projectfile,
             double FS, double DIR,
             Geopile geopile,   TieBack tb,
             double tload,
             SliceProperties slice,   Project project,   DesignAssumption da,   Stage stage,   Output seepageResult,   List<PointXZ> isocurve0,
                        bool usepolimipilealg,   bool addwaterpressurestogeopiles,   bool createtxtinfoforgeopiles,
               GeopileDataOnVertical gdata = null   )
        {
            // When this is false the whole computation is skipped, and the tuple returns zero
            // loads, an empty message, null diagrams and the untouched two-slot Ty_un.
            bool geopiled = Crossingbase(geopile, slice) || (tb != null);
            bool geopilefp = false;
            // Iteration cap and relative tolerance handed to polimipilesChecks and polimipiles;
            // toll is later scaled by the pile diameter into pileToll.
            int nMaxit = 100;
            double toll = 0.001;
            int npore = 0;
            // A pressure of 0.001 in the M_KN_S_K system is converted to the current unit system,
            // and serves as the lower bound of toll_pore.
            double pressuretoll = UomSystem.Convert(new PhysicalPressure(0.001), UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem).Value;
            pressuretoll = (new PhysicalPressure(pressuretoll)).Value.Value; //exported back to system
            // One length unit in the current system; it is the fallback diameter when the section
            // has no positive concrete diameter.
            double unit_length = UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem).Value;
            unit_length = (new PhysicalLength(unit_length)).Value.Value;
            // Unit weight of 10 in M_KN_S_K, converted; toll_pore is 0.2 * unit_weight * Hsx, so
            // Hsx = 0.5 gives 1.0 (or pressuretoll if that is larger).
            double unit_weight = UomSystem.Convert(new PhysicalUnitWeight(10), UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem).Value;
            unit_weight = (new PhysicalUnitWeight(unit_weight)).Value.Value;
            double pup = 0;
            double pdown = 0;
            double checkvalue = 0;
            double[] zCp = null;
            double[] mpile = null;
            double[] vpile = null;
            double[] ppile = null;
            // Two-slot default; the UltimateLoad branch copies tzcp into it (which only fits if
            // tzcp has at most two items), while the polimipiles branch replaces it with an nMAX_T
            // array.
            double[] Ty_un = new double[2];
            double[,] allpilevalues = null;
            string message = "";
            // Both strings are used after polimipiles runs: fastMsg is swapped for real newlines
            // in msg, and separator marks where the check messages end.
            string fastMsg = DralelixPilesRes.polimipilesNEWLINE;
            string separator = DralelixPilesRes.polimipilesINITIALSEPARATOR;
            // Base file name "polimipiles" placed in the folder that holds the project file;
            // ".txt" and an optional counter are appended below.
            var directory = System.IO.Directory.GetParent(projectfile).FullName + "\\polimipiles";
            var datafile = directory;
            int index = 0;
            StreamWriter sw = null;
            if (createtxtinfoforgeopiles)
            {
                // Finds the first free name: polimipiles.txt, then polimipiles0.txt,
                // polimipiles1.txt and so on, so earlier logs are never overwritten.
                while (File.Exists(datafile + ".txt") && index < Int32.MaxValue)
                {
                    datafile = directory + (index++);
                }
                sw = new StreamWriter(datafile + ".txt");
            }
            if (geopiled)
            {
                if (gdata == null)
                {
                    // A caller can pass precomputed beta data to reuse it; otherwise it is built
                    // here for the pile's X and its bottom and top elevations.
                    gdata = Geopile_utils.GetActiveAndPassiveBetaForGivenX(project, stage.Parent, da, stage, seepageResult, isocurve0, geopile.X, geopile.BottomElevation, geopile.TopElevation);
                }
                // One entry per depth, with Ka, Kp, K0 for each side plus cohesion and elevation;
                // its count must match gdata.BetaData (checked below).
                var geosoilparam = Geopile_utils.CalculateKaKpAndCohesionArrayForGeopile(FS, geopile, project, stage.Parent, da, stage, seepageResult, isocurve0, gdata);
                // Exact floating equality of the two soil surfaces with no tie-back selects the
                // UltimateLoad route.
                if (gdata.Left_Zsoil.Value.Value == gdata.Right_Zsoil.Value.Value && tb == null)
                {
                    geopilefp = true;
                }
                // Requesting the polimipile algorithm always overrides the choice above and forces
                // the polimipiles route.
                if (usepolimipilealg)
                {
                    geopilefp = false;
                }
                // Major versions below 22 only support the UltimateLoad route; anything else is
                // rejected here.
                if (majorversion < 22 && !geopilefp)
                {
                    throw new Exception(DralelixPilesRes.ExcNotYet);
                }
                int nZ = geosoilparam.Count;
                ppile = new double[nZ];
                mpile = new double[nZ];
                vpile = new double[nZ];
                // Elevation returned by Crossingzeta; it splits theta (9 or 4) in the
                // large-spacing formulas, is the Zmecc input of polimipiles and is the reference
                // for checkvalue on the UltimateLoad route.
                double zeta0 = Crossingzeta(geopile, slice);
                if (geosoilparam.Count != gdata.BetaData.Count)
                {
                    throw new Exception("coding error in beta data");
                }
                zCp = new double[nZ];
                double[] fp_monte = new double[nZ];
                double[] fp_valle = new double[nZ];
                double[] fa_monte = new double[nZ];
                double[] fa_valle = new double[nZ];
                double[] f0_monte = new double[nZ];
                double[] g_monte = new double[nZ];
                double[] g_valle = new double[nZ];
                double[] h_monte = new double[nZ];
                double[] h_valle = new double[nZ];
                (PhysicalLength dimensionparallel, PhysicalLength dimensionperp, bool specialtriangular, string nameofdim) = Geopile_utils.GeopileSectionProperties(geopile.Section, geopile.HorizontalSpacing);
                double Hsx = dimensionparallel.Value.Value;
                double ds = dimensionperp.Value.Value;
                // Ratio of the parallel section dimension to the perpendicular one; it scales
                // every large-spacing pressure, e.g. Hsx = 0.6 and ds = 1.8 give 1/3.
                double my = Hsx / ds;
                // Spacing counts as large when ds is at least three times Hsx, e.g. 0.6 and 1.8
                // qualify; triangular sections never do.
                bool largespacing = ds >= 3 * Hsx;
                double toll_pore = Math.Max(pressuretoll, Math.Abs(unit_weight * Hsx * 0.2));
                if (specialtriangular)
                {
                    largespacing = false;
                }
                // With different soil levels on the two sides, large spacing is not supported and
                // throws.
                if (gdata.Left_Zsoil.Value.Value != gdata.Right_Zsoil.Value.Value)
                {
                    if (largespacing)
                    {
                        throw new Exception(DralelixPilesRes.ExcCannotBeDistant);
                    }
                }
                // Pile capacity per unit of perpendicular dimension; it is the yield value passed
                // to both solvers and to getMyAtZ.
                double pileyield = (geopile.PileCapacity.Value.Value) / ds;
                string formatint = "{0,10:######0.00}";
                // Fixed width of ten with up to five decimals, used for every numeric column of
                // the tables.
                formatint = "{0,10:###0.00000}";
                string formatdouble = "{0,10:G6}";
                // Printed once before the first row; the loop then blanks HEADER so later rows
                // print without it.
                string HEADER = "         Z     Eff_Up   Eff_Down       u_up      u_dn        KaUp       KpUp     KaDown     KpDown       Cohe          My\n-------------------------------------------------------------------------------------------------------------------------";
                if (createtxtinfoforgeopiles)
                {
                    sw.WriteLine("GEOPILE <" + geopile.Name + ">");
                    sw.WriteLine(HEADER);
                }
                double[] fakemp = null;
                double[] fakepz = null;
                int nfp = 0;
                // When MpList is null or empty, fakepz and fakemp stay null and nfp stays 0 for
                // getMyAtZ and the solvers.
                if (geopile.MpList != null)
                {
                    if (geopile.MpList.Count > 0)
                    {
                        nfp = geopile.MpList.Count;
                        fakemp = new double[nfp];
                        fakepz = new double[nfp];
                        for (int ipmp = 0; ipmp < nfp; ipmp++)
                        {
                            // The plastic moment is divided by ds. The moment is
                            // the smaller of the positive value and the negated negative value;
                            // for example, MpPositive = 200 and MpNegative = -150 give 150 / ds.
                            fakepz[ipmp] = geopile.MpList[ipmp].Z.Value.Value;
                            fakemp[ipmp] = Math.Min(geopile.MpList[ipmp].MpPositive.Value.Value, -geopile.MpList[ipmp].MpNegative.Value.Value) / ds;
                        }
                    }
                }
                // Each pass fills row i of the upslope (monte) and downslope (valle) pressure
                // arrays from the matching geosoilparam and BetaData entries.
                for (int i = 0; i < gdata.BetaData.Count; i++)
                {
                    double Zg = geosoilparam[i].zeta.Value.Value;
                    // Set only for clay with undrained behaviour; it selects the branches that use
                    // cohesion with total vertical stress (or theta * c) instead of the K-factor
                    // formulas.
                    bool claynocohesion = false;
                    if (gdata.BetaData[i].Soil != null)
                    {
                        if (gdata.BetaData[i].Soil.Soil.Behaviour == SoilBehaviourEnum.CLAY)
                        {
                            if (gdata.BetaData[i].Soil.Soil.ClayBehaviour == SoilClayBehaviourEnum.UNDRAINED)
                            {
                                claynocohesion = true;
                            }
                        }
                    }
                    double c = geosoilparam[i].cohesion.Value.Value;
                    double levelpassive, levelactive;
                    // The sign of DIR decides which side is which: for DIR > 0 the left side is
                    // passive (valle) and the right is active (monte), and every pair below swaps
                    // with it.
                    levelpassive = DIR > 0 ? gdata.Left_Zsoil.Value.Value : gdata.Right_Zsoil.Value.Value;
                    levelactive = DIR > 0 ? gdata.Right_Zsoil.Value.Value : gdata.Left_Zsoil.Value.Value;
                    double kplevel = DIR > 0 ? geosoilparam[i].kp_right : geosoilparam[i].kp_left;
                    double kplevelp = DIR > 0 ? geosoilparam[i].kp_left : geosoilparam[i].kp_right;
                    double kalevel = DIR > 0 ? geosoilparam[i].ka_right : geosoilparam[i].ka_left;
                    double kalevelp = DIR > 0 ? geosoilparam[i].ka_left : geosoilparam[i].ka_right;
                    double k0level = DIR > 0 ? geosoilparam[i].k0_right : geosoilparam[i].k0_left;
                    double ev, evp, ehv, ehvp, eppup, epp;
                    // ev and evp are effective vertical stresses on the monte and valle sides; ehv
                    // and ehvp are the total soil vertical stresses used by the undrained-clay
                    // branch.
                    ev = DIR > 0 ? gdata.BetaData[i].Esigmav_RightSide.Value.Value : gdata.BetaData[i].Esigmav_LeftSide.Value.Value;
                    ehv = DIR > 0 ? gdata.BetaData[i].SOIL_SIGMAV_RightSide.Value.Value : gdata.BetaData[i].SOIL_SIGMAV_LeftSide.Value.Value;
                    evp = DIR > 0 ? gdata.BetaData[i].Esigmav_LeftSide.Value.Value : gdata.BetaData[i].Esigmav_RightSide.Value.Value;
                    ehvp = DIR > 0 ? gdata.BetaData[i].SOIL_SIGMAV_LeftSide.Value.Value : gdata.BetaData[i].SOIL_SIGMAV_RightSide.Value.Value;
                    eppup = 0;
                    epp = 0;
                    // Factor of 1 adds pore pressures to the limit pressures; it becomes 0 when
                    // water pressures are not added.
                    double totalpoutside = 1;
                    eppup = DIR > 0 ? gdata.BetaData[i].Pore_RightSide.Value.Value : gdata.BetaData[i].Pore_LeftSide.Value.Value;
                    epp = DIR > 0 ? gdata.BetaData[i].Pore_LeftSide.Value.Value : gdata.BetaData[i].Pore_RightSide.Value.Value;
                    if (!addwaterpressurestogeopiles)
                    {
                        // With water pressures excluded, each depth whose two sides differ in pore
                        // pressure by more than toll_pore is counted, and any such depth aborts
                        // the run after the loop.
                        if (Math.Abs(eppup - epp) > toll_pore)
                        {
                            npore++;
                        }
                        totalpoutside = 0;
                    }
                    zCp[i] = geosoilparam[i].zeta.Value.Value;
                    if (largespacing)
                    {
                        // Large-spacing pressures use theta = 9 below zeta0 and 4 at or above it;
                        // e.g. my = 0.5, c = 20, theta = 9 gives 90 for undrained clay. This
                        // branch leaves the fa, h and f0 arrays at zero.
                        double theta = 9;
                        if (zCp[i] >= zeta0) { theta = 4; }
                        if (claynocohesion)
                        {
                            double aM = my * (theta * c);
                            fp_valle[i] = aM;
                            fp_monte[i] = aM;
                            g_valle[i] = aM;
                            g_monte[i] = aM;
                        }
                        else
                        {
                            fp_valle[i] = my * (3 * kplevelp * evp + theta * c);
                            fp_monte[i] = my * (3 * kplevel * ev + theta * c);
                            g_valle[i] = my * (3 * kplevelp * evp + theta * c);
                            g_monte[i] = my * (3 * kplevel * ev + theta * c);
                        }
                    }
                    else
                    {
                        if (claynocohesion)
                        {
                            // At or below the soil level on that side, the limits are total stress
                            // plus or minus 2c (active floored at 0); above it, both limits fall
                            // back to that side's pore pressure.
                            if (zCp[i] <= levelpassive)
                            {
                                fp_valle[i] = ehvp + 2 * c;
                                fa_valle[i] = Math.Max(0, ehvp - 2 * c);
                            }
                            else { fp_valle[i] = epp; fa_valle[i] = epp; }
                            if (zCp[i] <= levelactive)
                            {
                                fp_monte[i] = ehv + 2 * c;
                                fa_monte[i] = Math.Max(0, ehv - 2 * c);
                            }
                            else
                            {
                                fp_monte[i] = eppup; fa_monte[i] = eppup;
                            }
                            g_valle[i] = fp_valle[i];
                            g_monte[i] = fp_monte[i];
                            h_valle[i] = fa_valle[i];
                            h_monte[i] = fa_monte[i];
                        }
                        else
                        {
                            // g and h carry no absolute pore pressure (h only the pore difference
                            // between sides), while fp and fa add the full pore pressure of their
                            // side. Example: kp = 3, ev = 50, c = 10, pore = 20 gives g = 184.64
                            // and fp = 204.64.
                            if (zCp[i] <= levelpassive)
                            {
                                g_valle[i] = kplevelp * evp + 2 * c * Math.Sqrt(kplevelp);
                                h_valle[i] = Math.Max(0, kalevelp * evp - 2 * c * Math.Sqrt(kalevelp)) + totalpoutside * (epp - eppup);
                                fp_valle[i] = kplevelp * evp + 2 * c * Math.Sqrt(kplevelp) + totalpoutside * epp;
                                fa_valle[i] = Math.Max(0, kalevelp * evp - 2 * c * Math.Sqrt(kalevelp)) + totalpoutside * epp;
                            }
                            else
                            {
                                // Above the soil level there is no soil resistance, so only the
                                // pore terms (zero when totalpoutside is 0) remain.
                                g_valle[i] = 0;
                                h_valle[i] = 0 + totalpoutside * (epp - eppup);
                                fp_valle[i] = 0 + totalpoutside * epp;
                                fa_valle[i] = 0 + totalpoutside * epp;
                            }
                            if (zCp[i] <= levelactive)
                            {
                                g_monte[i] = kplevel * ev + 2 * c * Math.Sqrt(kplevel);
                                h_monte[i] = Math.Max(0, kalevel * ev - 2 * c * Math.Sqrt(kalevel)) + totalpoutside * (eppup - epp);
                                fp_monte[i] = kplevel * ev + 2 * c * Math.Sqrt(kplevel) + totalpoutside * eppup;
                                fa_monte[i] = Math.Max(0, kalevel * ev - 2 * c * Math.Sqrt(kalevel)) + totalpoutside * eppup;
                            }
                            else
                            {
                                g_monte[i] = 0;
                                h_monte[i] = 0 + totalpoutside * (eppup - epp);
                                fp_monte[i] = 0 + totalpoutside * eppup;
                                fa_monte[i] = 0 + totalpoutside * eppup;
                            }
                        }
                        // On the UltimateLoad route each passive limit is reduced by the opposite
                        // side's active limit; only g_valle is resynced, and g_monte keeps its
                        // earlier value.
                        if (geopilefp)
                        {
                            fp_valle[i] = fp_valle[i] - fa_monte[i];
                            fp_monte[i] = fp_monte[i] - fa_valle[i];
                            g_valle[i] = fp_valle[i];
                        }
                        // At-rest pressure on the monte side (K0 times effective stress plus pore
                        // pressure), printed as f0 and passed to polimipiles.
                        f0_monte[i] = k0level * ev + eppup; // using Ko
                    }
                    if (HEADER != "")
                    {
                        System.Console.WriteLine(HEADER);
                        HEADER = "";
                    }
                    // Value shown in the My column, taken from the plastic-moment profile at this
                    // depth with pileyield also supplied.
                    double myAtZ = getMyAtZ(zCp[i], fakepz, fakemp, nfp, pileyield);
                    string output = string.Format(formatint, geosoilparam[i].zeta.Value.Value) + " " +
                                    string.Format(formatint, ev) + " " +
                                    string.Format(formatint, evp) + " " +
                                    string.Format(formatint, eppup) + " " +
                                    string.Format(formatint, epp) + " " +
                                    string.Format(formatint, kalevel) + " " +
                                    string.Format(formatint, kplevel) + " " +
                                    string.Format(formatint, kalevelp) + " " +
                                    string.Format(formatint, kplevelp) + " " +
                                    string.Format(formatint, c) + " " +
                                    string.Format(formatdouble, myAtZ);
                    Console.WriteLine(output);
                    if (createtxtinfoforgeopiles)
                    {
                        sw.WriteLine(output);
                    }
                }
                // Raised after the loop, so the console and file already list every depth before
                // the run stops.
                if (npore > 0 && !addwaterpressurestogeopiles)
                {
                    throw new Exception(DralelixPilesRes.ExcSeveralPore + " " + npore.ToString());
                }
                double maxeffyield = 1;
                // Efficiency capped at 1, defaulting to 1 when none is set; it scales the limit
                // load of either route.
                double effyield = Math.Min(maxeffyield, geopile.Efficiency?.Value ?? 1);
                if (geopilefp)
                {
                    // Returns the limit load, the limit moment and the shear, moment and pressure
                    // diagrams for the pressure profiles built above.
                    var (tmessage, tlimitload, tlimitmoment, _, tvpile, tmpile, tppile, tzcp) = Geopile_utils.UltimateLoad(project.ProjectUom, zeta0, zCp, fp_valle, fp_monte, pileyield);
                    pup = effyield * tlimitload;
                    pdown = effyield * tlimitmoment;
                    message = tmessage;
                    // A message containing NOT_FOUND (any case) means the solver failed, and this
                    // is reported as no convergence.
                    if (message.ToUpper().Contains("NOT_FOUND"))
                    {
                        throw new Exception(DralelixPilesRes.ExcNoConvergence);
                    }
                    msg = "";
                    // Check elevation = zeta0 minus moment/load, e.g. zeta0 = 10, load 200, moment
                    // 400 gives 8; it is left at zeta0 when the load is zero.
                    checkvalue = zeta0;
                    if (Math.Abs(pup) > 0)
                    {
                        checkvalue -= pdown / pup;
                    }
                    // The returned moment term is zeroed, as on the other route; the moment only
                    // enters through checkvalue.
                    pdown = 0;
                    // The arrays were sized to the number of depths, so the solver's diagrams must
                    // not be longer than that.
                    tvpile.CopyTo(vpile, 0);
                    tmpile.CopyTo(mpile, 0);
                    tppile.CopyTo(ppile, 0);
                    if (Ty_un != null)
                    {
                        tzcp.CopyTo(Ty_un, 0);
                    }
                }
                else
                {
                    double A = 0, ZA = 0;
                    int nMAX_T = 4;
                    double[] ZCp = new double[nMAX_T];
                    StringBuilder resultmessage = new StringBuilder(1024);
                    var Code = new int[2];
                    // Zsomm is the higher soil level capped at the pile top. Example: levels 5 and
                    // 3, top 4, bottom -6 give Zsomm = 4, L = 10 and Hs = 4 - 3 = 1.
                    double Zsomm = Math.Max(gdata.Left_Zsoil.Value.Value, gdata.Right_Zsoil.Value.Value);
                    Zsomm = Math.Min(Zsomm, geopile.TopElevation.Value.Value);
                    double L = Zsomm - geopile.BottomElevation.Value.Value;
                    if (L <= 0)
                    {
                        throw new Exception("Illegal Geopile Length = 0 ");
                    }
                    double Hs = Zsomm - Math.Min(gdata.Left_Zsoil.Value.Value, gdata.Right_Zsoil.Value.Value);
                    double Zp = geopile.Section.ConcreteDiameter.Value.Value;
                    // A non-positive concrete diameter is replaced by one length unit, so Zp and
                    // pileToll stay positive.
                    if (Zp <= 0) { Zp = unit_length; }
                    double Zmecc = zeta0;
                    int nz = gdata.BetaData.Count;
                    HEADER = "         Z        pup        aup      pdown      adown         f0\n-----------------------------------------------------------------";
                    formatint = "{0,10:###0.00000}";
                    for (int i = 0; i < nz; i++)
                    {
                        if (HEADER != "")
                        {
                            System.Console.WriteLine(HEADER);
                            if (createtxtinfoforgeopiles)
                            {
                                sw.WriteLine(HEADER);
                            }
                            HEADER = "";
                        }
                        string row = string.Format(formatint, zCp[i]) + " " +
                                     string.Format(formatint, fp_monte[i]) + " " +
                                     string.Format(formatint, fa_monte[i]) + " " +
                                     string.Format(formatint, fp_valle[i]) + " " +
                                     string.Format(formatint, fa_valle[i]) + " " +
                                     string.Format(formatint, f0_monte[i]) + " ";
                        System.Console.WriteLine(row);
                        if (createtxtinfoforgeopiles)
                        {
                            sw.WriteLine(row);
                        }
                    }
                    // Each of the four slots starts at Zsomm + L (14 in the example) before
                    // polimipiles receives and updates the array.
                    for (int kk = 0; kk < ZCp.Length; kk++)
                    {
                        ZCp[kk] = Zsomm + L;
                    }
                    // Arrays have five slots, but nT = 1, so only the first load and height are
                    // used.
                    double[] Ht = new double[5];  ///Max 5 anchors
                    double[] Ty_un_temp = new double[5];
                    double[] Ty_min = new double[5];
                    int nT = 1;
                    // A non-zero load needs the tie-back: its horizontal part is |cos(angle)|
                    // times the load at tb.Z, e.g. 100 at 30 degrees gives 86.6. With no load, 0
                    // is placed at Zsomm.
                    if (Math.Abs(tload) > 0)
                    {
                        double loadfactor = Math.Abs(Math.Cos(tb.Angle.Value.Value * Math.PI / 180));
                        Ht[0] = tb.Z.Value.Value;
                        Ty_un_temp[0] = tload * loadfactor; ///the formulas use horizontal loadings
                    }
                    else
                    {
                        Ht[0] = Zsomm;
                        Ty_un_temp[0] = 0;
                    }
                    double[] T0 = new double[nT];
                    int nZ_Z = 5;
                    double[] Z_Z = new double[nZ_Z];
                    // Zp is already positive here, so the tolerance is diameter times 0.001, e.g.
                    // 0.8 gives 0.0008.
                    double pileToll = (Zp > 0 ? Zp : unit_length) * toll;
                    bool enable26 = true;
                    Int32[] Message = new Int32[8];
                    double vres_up = 0;
                    // Only a caller message of "unknown" (any case) runs the preliminary checks.
                    // Each non-zero code becomes a text line followed by separator, which later
                    // marks where that block ends.
                    if (msg.ToLower() == "unknown")
                    {
                        polimipilesChecks(Zsomm, Hs, L, pileyield, fakepz, fakemp, nfp, nz,
                                           zCp, g_monte, h_monte, g_valle, h_valle, Ht, Ty_un_temp, nT, pileToll, nMaxit,
                                           ref enable26, Message, Ty_min, ref vres_up);
                        msg = "";
                        for (int iM = 0; iM < 8; iM++)
                        {
                            if (Message[iM] > 0)
                            {
                                msg = msg + "Code " + Message[iM].ToString() + ": " + Geopile_utils.DralelixPilesMsg(Message[iM]) + "\n";
                                msg = msg + separator;
                            }
                        }
                    }
                    logger.Debug("before EnableForVersionAtLeast(26)");
                    // Overwrites whatever polimipilesChecks wrote into enable26, so polimipiles
                    // always gets the version-based flag.
                    enable26 = PeldeRo_Utility.PeldeRo_Utility.EnableForVersionAtLeast(26, -1);
                    logger.Debug($"after EnableForVersionAtLeast(26) = {enable26}");
                    // Main solver: fills A, ZA, T0, Z_Z, ZCp and the three diagrams, and resets
                    // the counts nZ_Z, nMAX_T and nZ plus the result text and the two Code values.
                    polimipiles(Zsomm, Hs, L, pileyield, fakepz, fakemp, nfp, Zmecc, nz, zCp, fp_monte, fa_monte, fp_valle, fa_valle, f0_monte,
                                         Ht, Ty_un_temp, nT, pileToll, nMaxit, ref A, ref ZA, T0, Z_Z, ref nZ_Z, ZCp, ref nMAX_T,
                                         vpile, mpile, ppile, ref nZ, resultmessage, resultmessage.Capacity, Code, enable26);
                    pup = effyield * A;
                    // The moment term is computed and then zeroed, so only pup and checkvalue = ZA
                    // carry the solver result.
                    pdown = effyield * A * ZA;
                    pdown = 0;
                    message = resultmessage.ToString();
                    checkvalue = ZA;
                    string inputinfo = "Zsomm=" + Zsomm.ToString() + "\tHs =" + Hs.ToString() + "\tL =" + L.ToString() + "\tmy =" + pileyield.ToString() + "\tZmecc =" + Zmecc.ToString() + "\tHt[0] =" + Ht[0].ToString() + "\tTy_un[0] =" + Ty_un_temp[0].ToString();
                    Console.WriteLine(inputinfo);
                    if (createtxtinfoforgeopiles)
                    {
                        sw.WriteLine(inputinfo);
                    }
                    // Row 0 holds the load heights and row 1 the T0 value the solver returns for
                    // each load.
                    allpilevalues = new double[2, nT];
                    // Resized to the count polimipiles reports, then filled from ZCp below.
                    Ty_un = new double[nMAX_T];
                    for (int jT = 0; jT < nT; jT++)
                    {
                        Console.WriteLine("T0[" + jT.ToString() + "]=" + T0[jT].ToString());
                        if (createtxtinfoforgeopiles)
                        {
                            sw.WriteLine("T0[" + jT.ToString() + "]=" + T0[jT].ToString());
                        }
                        allpilevalues[0, jT] = Ht[jT];
                        allpilevalues[1, jT] = T0[jT];
                    }
                    for (int iZZ = 0; iZZ < nZ_Z; iZZ++)
                    {
                        Console.WriteLine("Z_Z[" + iZZ.ToString() + "]=" + Z_Z[iZZ].ToString());
                        if (createtxtinfoforgeopiles)
                        {
                            sw.WriteLine("Z_Z[" + iZZ.ToString() + "]=" + Z_Z[iZZ].ToString());
                        }
                    }
                    for (int iCp = 0; iCp < nMAX_T; iCp++)
                    {
                        Console.WriteLine("ZCp[" + iCp.ToString() + "]=" + ZCp[iCp].ToString());
                        if (createtxtinfoforgeopiles)
                        {
                            sw.WriteLine("ZCp[" + iCp.ToString() + "]=" + ZCp[iCp].ToString());
                        }
                        Ty_un[iCp] = ZCp[iCp];
                    }
                    // Keeps msg only up to its first separator, so only the check block survives,
                    // e.g. "Code 3: ...<sep>more" becomes "Code 3: ...<sep>\n". Without a
                    // separator everything is cleared.
                    if (msg.Contains(separator))
                    {
                        int index1 = msg.IndexOf(separator);
                        if (index1 >= 0)
                        {
                            msg = (msg.Substring(0, index1)) + separator + "\n";
                        }
                    }
                    else
                    {
                        msg = "";
                    }
                    // Adds a line for each of the solver's two codes that is positive.
                    for (int ij = 0; ij <= 1; ij++)
                    {
                        if (Code[ij] > 0)
                        {
                            msg = msg + "Code " + Code[ij].ToString() + ": " + Geopile_utils.DralelixPilesMsg(Code[ij]) + "\n";
                        }
                    }
                    if (msg.Length > 0)
                    {
                        msg = msg.Replace(fastMsg, "\n");
                    }
                    string resultinfo = "A=" + A.ToString() + "\tZA =" + ZA.ToString() + "\nMessaggio    = " + Code[0].ToString() + " " + Code[1].ToString();
                    Console.WriteLine(resultinfo);
                    if (createtxtinfoforgeopiles)
                    {
                        sw.WriteLine(resultinfo);
                        sw.WriteLine(msg);
                    }
                    // Base shear is A minus the summed T0. Its height balances moments: (A*ZA -
                    // sum of T0*Ht) / Vbase, e.g. A = 300, ZA = 5, T0 = 100 at 8 gives 200 and
                    // 3.5.
                    double Hog = 0;
                    double Vbase = 0;
                    double Hog_Lever = 0;
                    for (int iT = 0; iT < nT; iT++)
                    {
                        Hog += T0[iT];
                    }
                    Vbase = (A - Hog);
                    Hog_Lever = 0;
                    if (Math.Abs(Vbase) > 0)
                    {
                        Hog_Lever = A * ZA;
                        for (int iT = 0; iT < nT; iT++)
                        {
                            Hog_Lever -= T0[iT] * Ht[iT];
                        }
                        Hog_Lever = Hog_Lever / Vbase;
                    }
                    Console.WriteLine("SHEAR AT BASE=" + Vbase.ToString() + "\tZshear =" + Hog_Lever.ToString());
                    if (createtxtinfoforgeopiles)
                    {
                        sw.WriteLine("SHEAR AT BASE=" + Vbase.ToString() + "\tZshear =" + Hog_Lever.ToString());
                    }
                    // nZ was reset by polimipiles, so the diagram table lists only the rows the
                    // solver reports.
                    if (nZ > 0)
                    {
                        HEADER = "         Z      ppile      vpile      mpile\n-------------------------------------------";
                        formatint = "{0,10:###0.00000}";
                        for (int i = 0; i < nZ; i++)
                        {
                            if (HEADER != "")
                            {
                                System.Console.WriteLine(HEADER);
                                if (createtxtinfoforgeopiles)
                                {
                                    sw.WriteLine(HEADER);
                                }
                                HEADER = "";
                            }
                            string row = string.Format(formatint, zCp[i]) + " " +
                                         string.Format(formatint, ppile[i]) + " " +
                                         string.Format(formatint, vpile[i]) + " " +
                                         string.Format(formatint, mpile[i]) + " ";
                            System.Console.WriteLine(row);
                            if (createtxtinfoforgeopiles)
                            {
                                sw.WriteLine(row);
                            }
                        }
                    }
                }
            }
            // The writer is closed only on this normal path; after an exception the file is not
            // closed here.
            if (createtxtinfoforgeopiles)
            {
                sw.Close();
            }
            // The outer values are the crossing flag, solver text, efficiency-scaled load, 0 and
            // the check elevation. The inner tuple holds elevations, moment, shear, pressure,
            // Ty_un and the height/T0 table, which is null unless the polimipiles route ran.
            return new Tuple<bool, string, double, double, double, Tuple<double[], double[], double[], double[], double[], double[,]>>(
                geopiled, message, pup, pdown, checkvalue,
                new Tuple<double[], double[], double[], double[], double[], double[,]>(zCp, mpile, vpile, ppile, Ty_un, allpilevalues));
        }

        public partial class GeopileBeta
        {
            /// <summary>
            /// Leaves Geopile at its default value.
            /// </summary>
            public GeopileBeta() { }

            /// <summary>
            /// Stores the given pile in Geopile.
            /// </summary>
            public GeopileBeta(Geopile member)
            {
                Geopile = member;
            }
        }
    }
}
