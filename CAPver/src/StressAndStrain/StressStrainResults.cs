/*
 * Gathers the stress and strain computed at points of a section and turns them into checks and
 * printouts. Set(material, strain, stress) only updates per-family extrema and exceedance flags,
 * which ToString, StrainExceeded and the fallback branch of PrintMax read. The other Set overloads
 * store every point in stressStrainMaterials and register each new material type in materialType,
 * growing safIndex and materialAllowable in step. Check rates each stored point against its
 * material's allowable stress, and PrintMax reports the governing point per type, running Check
 * first if nothing has been rated. Z and SetAxesIntercept locate the neutral axis from u.
 */
using CAPver.Geometry;
using CAPver.Materials;
using System;
using System.Collections.Generic;
using System.Text;
using CustomExtensions;

namespace CAPver.StressAndStrain
{
    public class StressStrainResults
    {
        #region properties
        /// <summary>
        /// Families met so far, set by the extrema Set overload and by Check; they choose which
        /// blocks ToString and the fallback branch of PrintMax print. Masonry has no such flag and
        /// ToString never prints it.
        /// </summary>
        private bool concrete;
        private bool steel;
        private bool strand;
        private bool frp;

        /// <summary>
        /// Reference strain of the last FRP material passed to Set; each FRP call overwrites it,
        /// and FrpStrainExceeded is judged against it.
        /// </summary>
        public double Eps0 { get; set; }

        /// <summary>
        /// Largest FRP strain and stress seen, starting from 0, so only positive values are ever
        /// stored.
        /// </summary>
        public double FrpStrain { get; set; }

        public double FrpStress { get; set; }

        public double MasonryStrain { get; set; }

        public double MasonryStress { get; set; }

        /// <summary>
        /// Compression is negative (see Concrete.Stress), so these return the minimum, the most
        /// compressive value recorded.
        /// </summary>
        public double ConcreteStrain { get { return ConcreteStrainMin; } }

        public double ConcreteStress { get { return ConcreteStressMin; } }

        public double ConcreteStrainMax { get; set; }

        public double ConcreteStressMax { get; set; }

        public double ConcreteStrainMin { get; set; }

        public double ConcreteStressMin { get; set; }

        public double SteelStrainMax { get; set; }

        public double SteelStressMax { get; set; }

        public double SteelStrainMin { get; set; }

        public double SteelStressMin { get; set; }

        public double StrandStrainMax { get; set; }

        public double StrandStressMax { get; set; }

        public double StrandStrainMin { get; set; }

        public double StrandStressMin { get; set; }

        // tengo traccia di quej materiali presentano una deformazione che eccede quella massima associata, anche nel caso in cui si presenti nel medesimo frame su un altro punto
        // la flag viene settata qualora lo STRAIN sia diverso da zero mentre lo STRESS sia zero erano è stata convergenza esattamente a quel valore
        // è commutativa tra i sotto-frame
        public bool MasonryStrainExceeded { get; set; }

        public bool ConcreteStrainExceeded { get; set; }

        public bool SteelStrainExceeded { get; set; }

        public bool StrandStrainExceeded { get; set; }

        public bool FrpStrainExceeded { get; set; }
        #endregion

        /// <summary>
        /// Deformation state (eps, chiy) read by Z; while it is null, Z returns double.MaxValue.
        /// </summary>
        public U u { get; set; }

        /// <summary>
        /// Neutral-axis intercept, null until SetAxesIntercept runs; ToString and PrintMax print it
        /// only when it is set.
        /// </summary>
        public double? ZZ { get; set; }

        /// <summary>
        /// Every point given to the per-point Set overloads, in call order; the indexes in safIndex
        /// point into this list.
        /// </summary>
        public List<StressStrainMaterial> stressStrainMaterials { get; set; }

        /// <summary>
        /// Distinct material types in order of first appearance. A type's index here is also its
        /// index in safIndex and materialAllowable, so the three lists must always grow together.
        /// </summary>
        public List<Type> materialType { get; set; }

        /// <summary>
        /// Per type, the governing stress/allowable ratio and the index of its point in
        /// stressStrainMaterials; (0, 0) means not yet rated, and PrintMax relies on this to decide
        /// whether to run Check.
        /// </summary>
        public List<(double maxSaf, int index)> safIndex { get; set; }

        /// <summary>
        /// Per type, the allowable stress that gave the governing ratio, stored by Check for
        /// printing.
        /// </summary>
        public List<double> materialAllowable { get; set; }

        /// <summary>
        /// Minimum trackers start at double.MaxValue and maximum trackers at double.MinValue, so
        /// the first value passed to Set replaces both; FRP and masonry start at 0 instead.
        /// </summary>
        public StressStrainResults()
        {
            concrete = steel = strand = frp = false;
            MasonryStrainExceeded = ConcreteStrainExceeded = SteelStrainExceeded = StrandStrainExceeded = FrpStrainExceeded = false;
            Eps0 = 0;
            FrpStrain = FrpStress = 0;
            ConcreteStrainMin = ConcreteStressMin = double.MaxValue;
            ConcreteStrainMax = ConcreteStressMax = double.MinValue;
            MasonryStrain = MasonryStress = 0;
            SteelStrainMax = SteelStressMax = double.MinValue;
            SteelStrainMin = SteelStressMin = double.MaxValue;
            StrandStrainMax = StrandStressMax = double.MinValue;
            StrandStrainMin = StrandStressMin = double.MaxValue;

            materialType = new List<Type>();
            safIndex = new List<(double maxSaf, int index)>();
            materialAllowable = new List<double>();
            stressStrainMaterials = new List<StressStrainMaterial>();
        }

        /// <summary>
        /// Stores Z(0), which is -eps / chiy; call it after u is assigned, otherwise ZZ becomes
        /// double.MaxValue.
        /// </summary>
        public void SetAxesIntercept() { ZZ = Z(0); }

        /// <summary>
        /// Returns z plus the root t of eps + chiy·t = 0. Example: eps = 0.002 and chiy = -1E-5
        /// give Z(0) = 0 - 0.002 / -1E-5 = 200.
        /// </summary>
        public double Z(double z)
        {
            if (u == null)
            {
                return double.MaxValue;
            }

            else if (u.chiy == 0)
            {
                // With zero curvature there is no root: a positive uniform strain gives
                // double.MinValue, a negative one double.MaxValue, and zero strain returns z
                // unchanged.
                return u.eps > 0 ? double.MinValue : (u.eps < 0 ? double.MaxValue : z);
            }

            else
            {
                return z - u.eps / u.chiy;
            }
        }

        /// <summary>
        /// Prints only the extrema kept by the extrema Set overload, one block per flagged family;
        /// the per-point lists are not used.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new();
            if (frp)
            {
                // Puts a line break between blocks without one before the first.
                if (sb.Length > 0) { sb.Append(Environment.NewLine); }
                // Strains are shown in per mille through PerMille, stresses with two decimals.
                sb.Append("frp     stress     = " + FrpStress.ToString("F2") + Environment.NewLine +
                          "frp     strain     = " + FrpStrain.PerMille() + Environment.NewLine +
                          "frp     eps0       = " + Eps0.PerMille());
            }
            if (concrete)
            {
                if (sb.Length > 0) { sb.Append(Environment.NewLine); }
                sb.Append("concrete stress max = " + ConcreteStressMax.ToString("F2") + Environment.NewLine +
                          "concrete strain max = " + ConcreteStrainMax.PerMille() + Environment.NewLine +
                          "concrete stress min = " + ConcreteStressMin.ToString("F2") + Environment.NewLine +
                          "concrete strain min = " + ConcreteStrainMin.PerMille());
            }
            if (steel)
            {
                if (sb.Length > 0) { sb.Append(Environment.NewLine); }
                sb.Append("steel   stress max = " + SteelStressMax.ToString("F2") + Environment.NewLine +
                          "steel   strain max = " + SteelStrainMax.PerMille() + Environment.NewLine +
                          "steel   stress min = " + SteelStressMin.ToString("F2") + Environment.NewLine +
                          "steel   strain min = " + SteelStrainMin.PerMille());
            }
            if (strand)
            {
                if (sb.Length > 0) { sb.Append(Environment.NewLine); }
                sb.Append("strand  stress max = " + StrandStressMax.ToString("F2") + Environment.NewLine +
                          "strand  strain max = " + StrandStrainMax.PerMille() + Environment.NewLine +
                          "strand  stress min = " + StrandStressMin.ToString("F2") + Environment.NewLine +
                          "strand  strain min = " + StrandStrainMin.PerMille());
            }
            if (ZZ != null)
            {
                sb.Append(Environment.NewLine + "Neutral axis intercept Z = " + ZZ);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Optionally writes one console line per raised flag; the result is true when any flag is
        /// set, whether or not anything is printed.
        /// </summary>
        public bool StrainExceeded(bool print = true)
        {
            if (print)
            {
                if (FrpStrainExceeded)
                {
                    Console.WriteLine("Frp     strain exceeded");
                }
                if (MasonryStrainExceeded)
                {
                    Console.WriteLine("Masonry strain exceeded");
                }
                if (ConcreteStrainExceeded)
                {
                    Console.WriteLine("Concrete strain exceeded");
                }
                if (SteelStrainExceeded)
                {
                    Console.WriteLine("Steel strain exceeded");
                }
                if (StrandStrainExceeded)
                {
                    Console.WriteLine("Strand strain exceeded");
                }
            }
            return ConcreteStrainExceeded || SteelStrainExceeded || StrandStrainExceeded || MasonryStrainExceeded || FrpStrainExceeded;
        }

        /// <summary>
        /// Updates the running extrema and exceedance flags for one value. Types are compared
        /// exactly, so an instance of a class derived from one of these four matches no branch and
        /// is ignored. Material laws such as Concrete.Stress return zero stress beyond the ultimate
        /// strain, so a nonzero strain paired with zero stress is read as exceedance.
        /// </summary>
        public void Set(Material material, double strain, double stress)
        {
            if (material.GetType() == typeof(Concrete))
            {
                concrete = true;

                if (strain < ConcreteStrainMin)
                {
                    ConcreteStrainMin = strain;
                }

                if (stress < ConcreteStressMin)
                {
                    ConcreteStressMin = stress;
                }

                // Concrete.Stress returns zero for any non-negative strain, so only a negative
                // strain with zero stress marks exceedance.
                if (strain < 0 && stress == 0)
                {
                    ConcreteStrainExceeded = true;
                }

                if (strain > ConcreteStrainMax)
                {
                    ConcreteStrainMax = strain;
                }

                if (stress > ConcreteStressMax)
                {
                    ConcreteStressMax = stress;
                }
            }
            else if (material.GetType() == typeof(SteelForStrand))
            {
                strand = true;

                if (strain < StrandStrainMin)
                {
                    StrandStrainMin = strain;
                }

                if (strain > StrandStrainMax)
                {
                    StrandStrainMax = strain;
                }

                if (stress < StrandStressMin)
                {
                    StrandStressMin = stress;
                }

                if (stress > StrandStressMax)
                {
                    StrandStressMax = stress;
                }

                // Only tensile strand strain is checked for exceedance.
                if (strain > 0 && stress == 0)
                {
                    StrandStrainExceeded = true;
                }
            }
            else if (material.GetType() == typeof(Steel))
            {
                steel = true;

                if (strain < SteelStrainMin)
                {
                    SteelStrainMin = strain;
                }

                if (strain > SteelStrainMax)
                {
                    SteelStrainMax = strain;
                }

                if (stress < SteelStressMin)
                {
                    SteelStressMin = stress;
                }

                if (stress > SteelStressMax)
                {
                    SteelStressMax = stress;
                }

                // Steel is checked for exceedance at both signs of strain.
                if (strain != 0 && stress == 0)
                {
                    SteelStrainExceeded = true;
                }
            }
            else if (material.GetType() == typeof(Frp))
            {
                frp = true;

                // Read before the comparison below, so the threshold is that of the FRP material
                // in this call.
                Eps0 = (material as Frp).eps0;

                // Example: strains 0.004 then 0.002 leave FrpStrain at 0.004; a negative strain
                // never replaces the starting 0.
                if (strain > FrpStrain)
                {
                    FrpStrain = strain;
                }

                if (stress > FrpStress)
                {
                    FrpStress = stress;
                }

                // Exceedance needs strain above Eps0 together with zero stress.
                if (strain > Eps0 && stress == 0)
                {
                    FrpStrainExceeded = true;
                }
            }
        }

        /// <summary>
        /// Stores a point for a later Check; unlike the extrema overload it updates no min/max and
        /// no exceedance flag. A new type gets a (0, 0) rating slot and a zero allowable at the
        /// same index.
        /// </summary>
        public void Set(Material material, double strain, double stress, double y, double z)
        {
            if (!materialType.Contains(material.GetType()))
            {
                materialType.Add(material.GetType());
                safIndex.Add((0, 0));
                materialAllowable.Add(0);
            }

            stressStrainMaterials.Add(new StressStrainMaterial(y, z, stress, strain, material));
        }

        /// <summary>
        /// Registers every new type first, then appends the same objects, not copies, so later
        /// changes to them show in stressStrainMaterials.
        /// </summary>
        public void Set(List<StressStrainMaterial> list)
        {
            foreach (var item in list)
            {
                var typeI = item.material.GetType();
                if (!materialType.Contains(typeI))
                {
                    materialType.Add(typeI);
                    safIndex.Add((0, 0));
                    materialAllowable.Add(0);
                }
            }
            stressStrainMaterials.AddRange(list);
        }

        /// <summary>
        /// Single-point form of the list overload; the object is stored as given.
        /// </summary>
        public void Set(StressStrainMaterial ssm)
        {
            var typeI = ssm.material.GetType();
            if (!materialType.Contains(typeI))
            {
                materialType.Add(typeI);
                safIndex.Add((0, 0));
                materialAllowable.Add(0);
            }
            stressStrainMaterials.Add(ssm);
        }

        /// <summary>
        /// Point form of the coordinate overload, passing point.Y and point.Z.
        /// </summary>
        public void Set(Material material, double strain, double stress, Point point)
        {
            Set(material, strain, stress, point.Y, point.Z);
        }

        /// <summary>
        /// Rates every stored point against the allowable stress of its material and keeps, per
        /// registered type, the governing ratio and its point index. The outer match compares types
        /// exactly, while the chain below uses is, which also matches derived types, so branch
        /// order decides where a subclass lands. Ratings are not reset first, so a second call
        /// compares against earlier results.
        /// </summary>
        public void Check()
        {
            double maxAllowable = 0;
            for (int iss = 0; iss < stressStrainMaterials.Count; iss++)
            {
                StressStrainMaterial ss = stressStrainMaterials[iss];
                for (int im = 0; im < materialType.Count; im++)
                {
                    if (ss.material.GetType() == materialType[im])
                    {
                        if (ss.material is Concrete)
                        {
                            concrete = true;
                            Concrete mat = ss.material as Concrete;
                            // Reading fck may derive it lazily in Concrete, which throws when
                            // neither Rck, fcd nor fcm is assigned.
                            if (mat.fck == 0)
                            {
                                throw new Exception("CONCRETE fck == 0 not allowed for SLE check");
                            }
                            if (mat.eta == 0)
                            {
                                throw new Exception("CONCRETE eta == 0 not allowed for SLE check");
                            }
                            // Negative because concrete compression stress is negative, so the
                            // ratio is positive under compression. Example: fck = 30 and eta = 0.6
                            // give -18; a stress of -12 gives a ratio of 0.667.
                            maxAllowable = -mat.fck * mat.eta;
                        }
                        else if (ss.material is SteelForStrand)
                        {
                            strand = true;
                            SteelForStrand mat = ss.material as SteelForStrand;
                            if (mat.fyk == 0)
                            {
                                throw new Exception("STEELFORSTRAND fyk == 0 not allowed for SLE check");
                            }
                            if (mat.eta == 0)
                            {
                                throw new Exception("STEELFORSTRAND eta == 0 not allowed for SLE check");
                            }
                            maxAllowable = mat.fyk * mat.eta;

                        }
                        else if (ss.material is Steel)
                        {
                            steel = true;
                            Steel mat = ss.material as Steel;
                            if (mat.fyk == 0)
                            {
                                throw new Exception("STEEL fyk == 0 not allowed for SLE check");
                            }
                            if (mat.eta == 0)
                            {
                                throw new Exception("STEEL eta == 0 not allowed for SLE check");
                            }
                            maxAllowable = mat.fyk * mat.eta;
                        }
                        else if (ss.material is Frp)
                        {
                            Frp mat = ss.material as Frp;
                            if (mat.epsFk == 0)
                            {
                                throw new Exception("FRP epsFk == 0 not allowed for SLE check");
                            }
                            if (mat.etaL == 0)
                            {
                                throw new Exception("FRP etaL == 0 not allowed for SLE check");
                            }
                            if (mat.etaA == 0)
                            {
                                throw new Exception("FRP etaA == 0 not allowed for SLE check");
                            }
                            frp = true;
                            // FRP allowable stress is the modulus Ef times the limiting strain
                            // epsFk, scaled by etaL and etaA.
                            maxAllowable = mat.Ef * mat.epsFk * mat.etaL * mat.etaA;
                        }
                        else
                        {
                            // Any other material type stops the check with an exception.
                            throw new Exception("StressStrainResults.Check(): material " + materialType[im].ToString() + " not coded");
                        }

                        // Ratio of actual to allowable stress; above 1 the point exceeds its
                        // allowable.
                        var saf = ss.stress / maxAllowable;
                        // A stored ratio of zero counts as unrated and is replaced; otherwise a
                        // larger ratio wins, and while the stored ratio is negative a smaller one
                        // also replaces it. Example: stored 0.5 and new 0.667 store 0.667 with
                        // index iss.
                        if (safIndex[im].maxSaf == 0 || saf > safIndex[im].maxSaf || (safIndex[im].maxSaf < 0 && saf < safIndex[im].maxSaf))
                        {
                            safIndex[im] = (saf, iss);
                            materialAllowable[im] = maxAllowable;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds, optionally prints, and returns a report. When no type has a nonzero rating it
        /// runs Check first; with registered types it reports each type's governing point,
        /// otherwise it falls back to the extrema from the extrema Set overload.
        /// </summary>
        public string PrintMax(bool print = true)
        {
            bool noCheck = true;
            foreach (var item in safIndex)
            {
                if (item.maxSaf != 0)
                {
                    noCheck = false;
                    break;
                }
            }
            if (noCheck)
            {
                Check();
            }
            StringBuilder sb = new();
            // The leading blank lines make sb non-empty, so every block below is preceded by a
            // line break.
            sb.Append("\n\n");

            if (materialType.Count > 0)
            {
                for (int i = 0; i < materialType.Count; i++)
                {
                    // Types other than these four print nothing here.
                    if (materialType[i] == typeof(Frp))
                    {
                        if (sb.Length > 0) { sb.Append(Environment.NewLine); }
                        // safIndex[i].index picks the governing point; for a type never rated it
                        // is still 0, the first stored point.
                        sb.Append("frp     stress     = " + stressStrainMaterials[safIndex[i].index].stress.ToString("F2") + Environment.NewLine +
                                  "frp     allowable  = " + materialAllowable[i].ToString("F2") + Environment.NewLine +
                                  "frp     strain     = " + stressStrainMaterials[safIndex[i].index].strain.PerMille());
                    }
                    else if (materialType[i] == typeof(Concrete))
                    {
                        if (sb.Length > 0) { sb.Append(Environment.NewLine); }
                        sb.Append("concrete stress     = " + stressStrainMaterials[safIndex[i].index].stress.ToString("F2") + Environment.NewLine +
                                  "concrete allowable  = " + materialAllowable[i].ToString("F2") + Environment.NewLine +
                                  "concrete strain     = " + stressStrainMaterials[safIndex[i].index].strain.PerMille());
                    }
                    else if (materialType[i] == typeof(SteelForStrand))
                    {
                        if (sb.Length > 0) { sb.Append(Environment.NewLine); }
                        sb.Append("strand  stress max = " + stressStrainMaterials[safIndex[i].index].stress.ToString("F2") + Environment.NewLine +
                                  "starnd  allowable  = " + materialAllowable[i].ToString("F2") + Environment.NewLine +
                                  "strand  strain max = " + stressStrainMaterials[safIndex[i].index].strain.PerMille()) ;
                    }
                    else if (materialType[i] == typeof(Steel))
                    {
                        if (sb.Length > 0) { sb.Append(Environment.NewLine); }
                        sb.Append("steel   stress max = " + stressStrainMaterials[safIndex[i].index].stress.ToString("F2") + Environment.NewLine +
                                  "steel   allowable  = " + materialAllowable[i].ToString("F2") + Environment.NewLine +
                                  "steel   strain max = " + stressStrainMaterials[safIndex[i].index].strain.PerMille());
                    }
                }
            }
            else
            {
                // With no registered types, the extrema from the extrema Set overload are printed,
                // as in ToString.
                if (frp)
                {
                    if (sb.Length > 0) { sb.Append(Environment.NewLine); }
                    sb.Append("frp     stress     = " + FrpStress.ToString("F2") + Environment.NewLine +
                              "frp     strain     = " + FrpStrain.PerMille() + Environment.NewLine +
                              "frp     eps0       = " + Eps0.PerMille());
                }
                if (concrete)
                {
                    if (sb.Length > 0) { sb.Append(Environment.NewLine); }
                    sb.Append("concrete stress max = " + ConcreteStressMax.ToString("F2") + Environment.NewLine +
                              "concrete strain max = " + ConcreteStrainMax.PerMille() + Environment.NewLine +
                              "concrete stress min = " + ConcreteStressMin.ToString("F2") + Environment.NewLine +
                              "concrete strain min = " + ConcreteStrainMin.PerMille());
                }
                if (steel)
                {
                    if (sb.Length > 0) { sb.Append(Environment.NewLine); }
                    sb.Append("steel   stress max = " + SteelStressMax.ToString("F2") + Environment.NewLine +
                              "steel   strain max = " + SteelStrainMax.PerMille() + Environment.NewLine +
                              "steel   stress min = " + SteelStressMin.ToString("F2") + Environment.NewLine +
                              "steel   strain min = " + SteelStrainMin.PerMille());
                }
                if (strand)
                {
                    if (sb.Length > 0) { sb.Append(Environment.NewLine); }
                    sb.Append("strand  stress max = " + StrandStressMax.ToString("F2") + Environment.NewLine +
                              "strand  strain max = " + StrandStrainMax.PerMille() + Environment.NewLine +
                              "strand  stress min = " + StrandStressMin.ToString("F2") + Environment.NewLine +
                              "strand  strain min = " + StrandStrainMin.PerMille());
                }
            }

            if (ZZ != null)
            {
                sb.Append(Environment.NewLine + "Neutral axis intercept Z = " + ZZ);
            }
            // A final newline ends the report; the same string is printed and returned.
            sb.Append('\n');

            if (print)
            {
                Console.WriteLine(sb.ToString());
            }

            return sb.ToString();
        }
    }
}
