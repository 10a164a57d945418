/*
 * Samples a vertical line through a pile's x between two elevations, one point per layer step, and
 * gives each point its strength parameters. It also gives each point vertical stress and pore
 * pressure from thin slices on both sides, and equivalent ground slope angles for active and
 * passive wedges on each side. The resulting GeopileDataOnVertical is either passed in to, or
 * built by, the coefficient routine, which turns it into factored active, passive and at-rest
 * coefficients including seismic effects. A separate routine finds the governing lateral ultimate
 * load from two pressure profiles by Newton iteration over two switch depths and builds shear,
 * moment and pressure diagrams. Smaller helpers map error codes to messages, derive section width
 * and thickness, and find the tieback owned by a geopile.
 */
using System;
using System.Collections.Generic;

using FormulasLibrary;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using static QuaveVia.PeldeRo_Utility.PeldeRo_Utility;

namespace QuaveVia
{
    /// <summary>
    /// Holds only static helpers plus a nested result type, so no state is shared between calls;
    /// diagnostic tables go to the console.
    /// </summary>
    public class Geopile_utils
    {
        /// <summary>
        /// Maps a piles error code to its localized text: codes 0 to 10 and 20 to 26 have entries,
        /// and anything else, including 11 to 19 and negatives, yields an empty string.
        /// </summary>
        public static string DralelixPilesMsg(int errcode)
        {
            string ret = "";
            switch (errcode)
            {
                case 0:
                    ret = DralelixPilesRes.Error0;
                    break;
                case 1:
                    ret = DralelixPilesRes.Error1;
                    break;
                case 2:
                    ret = DralelixPilesRes.Error2;
                    break;
                case 3:
                    ret = DralelixPilesRes.Error3;
                    break;
                case 4:
                    ret = DralelixPilesRes.Error4;
                    break;
                case 5:
                    ret = DralelixPilesRes.Error5;
                    break;
                case 6:
                    ret = DralelixPilesRes.Error6;
                    break;
                case 7:
                    ret = DralelixPilesRes.Error7;
                    break;
                case 8:
                    ret = DralelixPilesRes.Error8;
                    break;
                case 9:
                    ret = DralelixPilesRes.Error9;
                    break;
                case 10:
                    ret = DralelixPilesRes.Error10;
                    break;
                case 20:
                    ret = DralelixPilesRes.Error20;
                    break;
                case 21:
                    ret = DralelixPilesRes.Error21;
                    break;
                case 22:
                    ret = DralelixPilesRes.Error22;
                    break;
                case 23:
                    ret = DralelixPilesRes.Error23;
                    break;
                case 24:
                    ret = DralelixPilesRes.Error24;
                    break;
                case 25:
                    ret = DralelixPilesRes.Error25;
                    break;
                case 26:
                    ret = DralelixPilesRes.Error26;
                    break;
                default:
                    ret = "";
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Builds the per-elevation data on the vertical at x. It samples elevations per layer,
        /// sorts them top-down and merges near-duplicates, then for each point computes strength,
        /// side vertical stress and pore pressure, and finally the active and passive equivalent
        /// slope angles on each side from the ground profile.
        /// </summary>
        public static GeopileDataOnVertical GetActiveAndPassiveBetaForGivenX(Project project, DesignSection designSection, DesignAssumption da, Stage stage, seep.Output output, List<PointXZ> isocurve0,
                                                                    PhysicalLength x, PhysicalLength zmin, PhysicalLength zmax)
        {
            GeopileDataOnVertical ret = new GeopileDataOnVertical(da, stage, x);
            // Pairs each sampled elevation with its layer; a null layer marks the top point
            // appended when no sample reaches zmax.
            List<Tuple<PhysicalLength, SoilLayer>> elevations = new List<Tuple<PhysicalLength, SoilLayer>>();

            // Tolerance is a hundred-thousandth of the range, e.g. zmax − zmin = 20 gives 0.0002;
            // it decides end-point inclusion and duplicate merging, so it scales with the pile
            // length instead of being fixed.
            var uomPrecision = Math.Abs(zmax - zmin) / 100000;

            // Sampling step is capped at 0.5 m in project units, so a mesh setting of 1.0 m still
            // samples every 0.5 m.
            var dz = Math.Min(designSection.AnalysisProperty.DeltaMesh.Value.Value, UomSystem.Convert(new PhysicalLength(0.5), UomSystemEnum.M_KN_S_K, project.ProjectUom).Value);
            // 0.01 m in project units; used below as the width of the thin side slices, not as a
            // vertical tolerance.
            var dzTolerance = UomSystem.Convert(new PhysicalLength(0.01), UomSystemEnum.M_KN_S_K, project.ProjectUom).Value;

            //Extract elevations form element soil list
            foreach (var soil in designSection.Stratigraphy.SoilLayers)
            {
                // Each returned tuple is read as the two end elevations of a stretch of this layer
                // on the vertical; a null result adds nothing for the layer.
                var minMaxZ = SoilAnalyzer.GetElevationsForHorizontalSoilAtX(stage, soil, designSection.Stratigraphy, x, true, zmin, zmax);
                if (minMaxZ != null)
                {
                    double[] uBoundLBoundZ = new double[2];
                    foreach (var uLzXCoordinate in minMaxZ)
                    {
                        // The ends are ordered into top and bottom so the walk runs downward
                        // whatever order the tuple has.
                        uBoundLBoundZ[0] = Math.Max(uLzXCoordinate.Item1, uLzXCoordinate.Item2);
                        uBoundLBoundZ[1] = Math.Min(uLzXCoordinate.Item1, uLzXCoordinate.Item2);
                        var currZ = uBoundLBoundZ[0];
                        bool lastStep = false;
                        // Walks down by dz and, on the first overshoot, clamps to the bottom so
                        // the layer base is sampled; e.g. top 10, bottom 8.8, dz 0.5 gives 10,
                        // 9.5, 9.0, 8.8 and stops at 8.3. When a step lands exactly on the bottom,
                        // as with bottom 9.0, that elevation is added twice and left for the
                        // duplicate pass.
                        while (currZ >= uBoundLBoundZ[1])
                        {
                            // Keeps points strictly inside the range or within the tolerance of
                            // either end, so samples beyond the pile are dropped while the end
                            // points survive rounding.
                            if ((currZ > zmin && currZ < zmax) || Math.Abs(currZ - zmin) <= uomPrecision || Math.Abs(currZ - zmax) <= uomPrecision)
                                elevations.Add(new Tuple<PhysicalLength, SoilLayer>(new PhysicalLength(currZ), soil));
                            currZ -= dz;
                            if (!lastStep && currZ < uBoundLBoundZ[1])
                            {
                                currZ = Math.Max(currZ, uBoundLBoundZ[1]);
                                lastStep = true;
                            }
                        }
                    }
                }
            }

            // Checks whether any sample reaches zmax; if none does, zmax is appended with a null
            // layer so the top of the range is present, and that point later gets zero friction
            // and cohesion.
            int nl = 0;
            foreach (var z in elevations)
            {
                if (z.Item1.Value.Value >= zmax.Value.Value)
                {
                    nl++;
                    break;
                }
            }
            if (nl <= 0)
            {
                elevations.Add(new Tuple<PhysicalLength, SoilLayer>(new PhysicalLength(zmax.Value), null));
            }

            // Descending elevation: the list runs from top to bottom from here on.
            elevations.Sort((xa, ya) => ya.Item1.Value.Value.CompareTo(xa.Item1.Value.Value));

            //eliminate duplicates
            bool done = false;
            // Each pass compares every elevation with the one before it and removes the first
            // whose gap is within the tolerance, then restarts; the first entry is compared with
            // itself plus dz and is kept. When two layers share a boundary, which entry survives
            // depends on List.Sort, which is not stable.
            do
            {
                var ZZ = elevations[0].Item1.Value.Value;
                var ZZold = ZZ + dz;
                done = false;
                foreach (Tuple<PhysicalLength, SoilLayer> elev in elevations)
                {
                    ZZ = elev.Item1.Value.Value;
                    if (Math.Abs(ZZ - ZZold) <= Math.Abs(uomPrecision))
                    {
                        // Removing from the list invalidates the foreach enumerator, hence the
                        // immediate break and the outer do-while that starts a fresh pass.
                        elevations.Remove(elev);
                        done = true;
                        break;
                    }
                    ZZold = ZZ;
                }

            } while (done);

            //boundary conditions
            var xz = x.Value.Value;
            // The vertical's own x is the reference for the thin slices taken on either side.
            double myTopAtX = xz;

            var myTopLine = ModelAnalyzer.GetTopLineElevationOnX(x.Value.Value, stage);

            // Item1 and Item2 are used as the ground elevation just left and just right of x,
            // which can differ where the top line steps at the pile.
            var myTopLineS = ModelAnalyzer.GetTopLineElevationSOnX(x.Value.Value, stage);
            double myZsoilLeft = myTopLineS.Item1.Z.Value.Value;
            double myZsoilRight = myTopLineS.Item2.Z.Value.Value;

            foreach (Tuple<PhysicalLength, SoilLayer> elevInfo in elevations)
            {
                BetaDataAtZeta bdaz = new BetaDataAtZeta();
                var z = elevInfo.Item1.Value.Value;
                bdaz.Z = new PhysicalLength(z);
                // Drained clay takes its clay Mohr-Coulomb pair, undrained clay takes zero
                // friction with cohesion equal to the undrained strength at this point, any other
                // soil its general Mohr-Coulomb pair, and the null top point gets zero for both.
                if (elevInfo.Item2 != null)
                {
                    if (elevInfo.Item2.Soil.Behaviour == SoilBehaviourEnum.CLAY)
                    {
                        if (elevInfo.Item2.Soil.ClayBehaviour == SoilClayBehaviourEnum.DRAINED)
                        {
                            bdaz.Phi = new PhysicalAngle(elevInfo.Item2.Soil.ResistanceCLAYMohrCoulombFi.Value);
                            bdaz.Cohesion = new PhysicalPressure(elevInfo.Item2.Soil.ResistanceCLAYMohrCoulombC.Value);
                        }
                        else
                        {
                            bdaz.Phi = new PhysicalAngle(0);

                            var su = PeldeRo_Formulas.GetSuAtXZ(elevInfo.Item2, new PointXZ(x.Value.Value, z));

                            bdaz.Cohesion = new PhysicalPressure(su);
                        }
                    }
                    else
                    {
                        bdaz.Phi = new PhysicalAngle(elevInfo.Item2.Soil.ResistanceMohrCoulombFi.Value);
                        bdaz.Cohesion = new PhysicalPressure(elevInfo.Item2.Soil.ResistanceMohrCoulombC.Value);
                    }
                }
                else
                {
                    bdaz.Phi = new PhysicalAngle(0);
                    bdaz.Cohesion = new PhysicalPressure(0);
                }

                //se c'è strato muovo su strato giusto, altrimenti inizializzo a 0.
                bdaz.ActiveBetaLeftSide = new PhysicalAngle(0);
                // All four angles start at zero and stay zero where the outcrop pass skips this
                // point, which happens when the point is not below the ground at x on that side.
                bdaz.ActiveBetaRightSide = new PhysicalAngle(0);
                bdaz.PassiveBetaLeftSide = new PhysicalAngle(0);
                bdaz.PassiveBetaRightSide = new PhysicalAngle(0);
                bdaz.Soil = elevInfo.Item2;

                // The left slice spans x − dx to x, its top taken from the ground at x − dx and
                // the left ground at x, each raised to at least z so a point above ground gives a
                // zero-height slice rather than a negative one.
                var dx = dzTolerance;
                var myTopLineElevationOnX = ModelAnalyzer.GetTopLineElevationOnX(myTopAtX - dx, stage);
                double myZsoilL = myTopLineElevationOnX.Z.Value.Value;
                myZsoilL = Math.Max(myZsoilL, z);

                var myZL = myZsoilLeft;
                myZL = Math.Max(myZL, z);

                var sliceprop = new SliceProperties(myTopAtX - dx, myTopAtX, z, z, myZsoilL, myZL, 0, 0, new PhysicalPressure(0));
                // The returned tuple is read as weight, x centroid and z centroid, and the slice
                // is updated with them before the water pressure calls use it.
                var tp = QuaveVia.PeldeRo_Utility.PeldeRo_Utility.CalculateSliceWeight(stage, sliceprop, stage.Parent.Stratigraphy, isocurve0);
                var weight = tp.Item1;
                sliceprop.Weight = weight;
                sliceprop.Xcentroid = tp.Item2;
                sliceprop.Zcentroid = tp.Item3;

                // Water pressure is taken at both the bottom and the top side of the slice; only
                // Item1 of each result is used.
                var arrayLTrh = PeldeRo_Formulas.CalculateSliceWaterPressure(project, stage, null, sliceprop, output, SliceProperties.side.bottom, isocurve0);
                var arrayRTrh = PeldeRo_Formulas.CalculateSliceWaterPressure(project, stage, null, sliceprop, output, SliceProperties.side.top, isocurve0);

                // dx times the mean height above z is the slice area; e.g. dx 0.01 with tops 12.0
                // and 12.02 at z 10 gives 0.0201. When it is zero or less the point is at or above
                // ground, and the bottom pressure replaces the top one.
                var ctanbeta = dx * ((myZsoilL + myZL) / 2 - z);
                double liftPressureCapOnRightTan = (double)arrayRTrh.Item1;

                if (ctanbeta <= 0)
                    liftPressureCapOnRightTan = (double)arrayLTrh.Item1;

                // Vertical stress is weight per unit width plus the chosen water pressure, while
                // the side's pore pressure is the bottom value.
                bdaz.SOIL_SIGMAV_LeftSide = new PhysicalPressure(weight / dx + liftPressureCapOnRightTan);
                bdaz.Pore_LeftSide = new PhysicalPressure((double)arrayLTrh.Item1);

                // The right slice mirrors the left: it spans x to x + dx with tops at the right
                // ground at x and the ground at x + dx, each raised to at least z; the variable is
                // reused for that outer ground.
                myZsoilL = ModelAnalyzer.GetTopLineElevationOnX(myTopAtX + dx, stage).Z.Value.Value;
                myZsoilL = Math.Max(myZsoilL, z);

                var myZR = myZsoilRight;
                myZR = Math.Max(myZR, z);
                sliceprop = new SliceProperties(myTopAtX, myTopAtX + dx, z, z, myZR, myZsoilL, 0, 0, new PhysicalPressure(0));
                tp = QuaveVia.PeldeRo_Utility.PeldeRo_Utility.CalculateSliceWeight(stage, sliceprop, stage.Parent.Stratigraphy, isocurve0);
                weight = tp.Item1;
                sliceprop.Weight = weight;
                sliceprop.Xcentroid = tp.Item2;
                sliceprop.Zcentroid = tp.Item3;

                arrayLTrh = PeldeRo_Formulas.CalculateSliceWaterPressure(project, stage, null, sliceprop, output, SliceProperties.side.bottom, isocurve0);
                arrayRTrh = PeldeRo_Formulas.CalculateSliceWaterPressure(project, stage, null, sliceprop, output, SliceProperties.side.top, isocurve0);
                ctanbeta = dx * ((myZsoilL + myZR) / 2 - z);
                double liftPressureCapOnLeftTan = (double)arrayRTrh.Item1;

                if (ctanbeta <= 0)
                    liftPressureCapOnLeftTan = (double)arrayLTrh.Item1;

                bdaz.SOIL_SIGMAV_RightSide = new PhysicalPressure(weight / dx + liftPressureCapOnLeftTan);
                bdaz.Pore_RightSide = new PhysicalPressure((double)arrayLTrh.Item1);

                // One entry per sampled elevation, in the same top-down order as the list.
                ret.BetaData.Add(bdaz);
            }

            //CALCOLO PER OUTCROP
            double zz = 0;
            // The first pass handles the left side, stepping outward with istep −1, the second the
            // right with +1; each builds a profile of horizontal distance from x against ground
            // elevation, starting at distance 0 with the ground at x on that side.
            for (int i1 = 0; i1 < 2; i1++)
            {
                int istep = -1 + 2 * i1;
                double zstrt = i1 > 0 ? myZsoilRight : myZsoilLeft;
                List<PointXZ> myoutcrop = new List<PointXZ>();
                myoutcrop.Add(new PointXZ(0, zstrt));
                for (int i2 = 0; i2 < stage.TopLine.TopLineParts.Count; i2++)
                {
                    // Parts and points are walked in reverse on the left side, so when the top
                    // line runs in increasing x the distances still come out increasing; points on
                    // the far side of x give negative distances and are skipped.
                    int i = istep > 0 ? i2 : stage.TopLine.TopLineParts.Count - 1 - i2;
                    var topLinePart = stage.TopLine.TopLineParts[i];
                    for (int i3 = 0; i3 < topLinePart.Points.Count; i3++)
                    {
                        int j = istep > 0 ? i3 : topLinePart.Points.Count - 1 - i3;
                        var SmoothArray_temp = topLinePart.Points[j];
                        var x1 = SmoothArray_temp.X.Value.Value;
                        var dx1 = (x1 - x.Value.Value) * istep;
                        if (dx1 >= 0)
                        {
                            zz = SmoothArray_temp.Z.Value.Value;
                            myoutcrop.Add(new PointXZ(dx1, zz));
                        }
                    }
                }
                // A far point at 1E+20 extends the last ground level horizontally, so the area
                // walk below finds a crossing even when the ground stays above the wedge plane
                // over the whole top line.
                myoutcrop.Add(new PointXZ(1E+20, zz));
                if (myoutcrop.Count > 0)
                {
                    for (int i2 = 0; i2 < ret.BetaData.Count; i2++)
                    {
                        // Depth is measured from the ground at x on this side; points at or above
                        // it keep zero angles.
                        var zsoil = ret.BetaData[i2].Z.Value.Value;
                        var dzSoil = zstrt - zsoil;
                        var phi0 = ret.BetaData[i2].Phi.Value.Value;
                        // PM −1 is the active wedge and +1 the passive one; the plane from the
                        // point leans 45 ∓ phi/2 degrees from the vertical and asb is its tangent,
                        // e.g. phi 30 gives 30 degrees and 0.577 active, 60 degrees and 1.732
                        // passive.
                        for (double PM = -1; PM < 2; PM += 2)
                        {
                            var bb = (45 + PM * phi0 / 2) * Math.PI / 180;
                            var sbb = Math.Sin(bb);
                            var ssb = Math.Cos(bb);
                            var asb = sbb / ssb;
                            if (dzSoil > 0)
                            {
                                // s2 accumulates the wedge area between the vertical, the ground
                                // and the plane as triangles from the base point to each pair of
                                // consecutive profile points, with heights measured above z.
                                var s2 = 0d;
                                var xx0 = myoutcrop[0].X.Value.Value;
                                var zz0 = dzSoil;
                                double xk, zk;
                                for (int k = 1; k < myoutcrop.Count; k++)
                                {
                                    xk = myoutcrop[k].X.Value.Value;
                                    zk = myoutcrop[k].Z.Value.Value - zsoil;
                                    // A vertical step in the profile adds no triangle and only
                                    // moves the previous point.
                                    if (Math.Abs(xk - xx0) > 0)
                                    {
                                        // A profile point counts whole while it is at or above z
                                        // and no farther out than the plane at its height;
                                        // otherwise the segment is cut where it meets the plane,
                                        // its last triangle added, and the walk ends.
                                        if (xk <= zk * asb && zk >= 0)
                                        {
                                            s2 += (xk * zz0 - zk * xx0) * (1d / 2d);
                                        }
                                        else
                                        {
                                            var dv = xk - xx0;
                                            var xn = xk;
                                            if (dv != 0)
                                            {
                                                // ab is the segment's slope, and xn solves zz0 +
                                                // ab·(x − xx0) = x / asb, the crossing of ground and
                                                // plane.
                                                var ab = (zk - zz0) / dv;
                                                xn = (zz0 - ab * xx0) * asb / (1 - ab * asb);
                                            }

                                            zk = xn / asb;
                                            s2 += (xn * zz0 - zk * xx0) * (1d / 2d);
                                            break;
                                        }
                                    }
                                    xx0 = xk;
                                    zz0 = zk;
                                }

                                // The tangent of the result is H²/(2·s2) − 1/asb with H the depth.
                                // Flat ground gives s2 = H²·asb/2 and an angle of zero; e.g. H 2
                                // and asb 0.577 give s2 1.155 and 1.732 − 1.732 = 0. For ground
                                // rising away at angle b the area is H²/(2(1/asb − tan b)) and the
                                // result is −b.
                                var beta = Math.Atan((dzSoil * dzSoil / 2) / s2 - 1.0 / asb) * 180 / Math.PI;
                                if (i1 == 0)
                                {
                                    if (PM < 0)
                                    {
                                        ret.BetaData[i2].ActiveBetaLeftSide = new PhysicalAngle(beta);
                                    }
                                    else
                                    {
                                        ret.BetaData[i2].PassiveBetaLeftSide = new PhysicalAngle(beta);
                                    }
                                }
                                else
                                {
                                    if (PM < 0)
                                    {
                                        ret.BetaData[i2].ActiveBetaRightSide = new PhysicalAngle(beta);
                                    }
                                    else
                                    {
                                        ret.BetaData[i2].PassiveBetaRightSide = new PhysicalAngle(beta);
                                    }
                                }
                            }
                        }
                    }
                    // The profile is stored per side, including its start point and the far point.
                    if (i1 == 0)
                    {
                        ret.Left_outcrop.AddRange(myoutcrop);
                    }
                    else
                    {
                        ret.Right_outcrop.AddRange(myoutcrop);
                    }
                }
            }

            // Ground elevations at x on each side are stored with the result.
            ret.Left_Zsoil = new PhysicalLength(myZsoilLeft);
            ret.Right_Zsoil = new PhysicalLength(myZsoilRight);

            // Diagnostic dump; the effective overburden stresses printed are read from the
            // result's properties and are not assigned in this method.
            System.Console.WriteLine("BETA DATA for X=" + ret.Y.Value.ToString());
            System.Console.WriteLine("              Zsoil Left =" + ret.Left_Zsoil.Value.ToString() + " Right =" + ret.Right_Zsoil.Value.ToString());

            foreach (var d in ret.BetaData)
            {
                var lay = "null";
                if (d.Soil != null)
                {
                    lay = d.Soil.Soil.Name;
                }

                System.Console.WriteLine(" Z " + d.Z.Value.ToString() + " LAYER " + lay + " left Ka beta " + Math.Round(d.ActiveBetaLeftSide.Value.Value, 5) + " left Kp beta " + Math.Round(d.PassiveBetaLeftSide.Value.Value, 5) +
                    " right Ka beta " + Math.Round(d.ActiveBetaRightSide.Value.Value, 5) + " right Kp beta " + Math.Round(d.PassiveBetaRightSide.Value.Value, 5) +
                    " L_sigma-v " + Math.Round(d.SOIL_SIGMAV_LeftSide.Value.Value, 5) +
                    " L_pore " + Math.Round(d.Pore_LeftSide.Value.Value, 5) +
                    " L_effective overburden stress  " + Math.Round(d.Esigmav_LeftSide.Value.Value, 5) +
                    " R_sigma-v " + Math.Round(d.SOIL_SIGMAV_RightSide.Value.Value, 5) +
                    " R_pore " + Math.Round(d.Pore_RightSide.Value.Value, 5) +
                    " R_effective overburden stress  " + Math.Round(d.Esigmav_RightSide.Value.Value, 5));
            }

            return ret;
        }

        /// <summary>
        /// Per-elevation coefficients and strength for one vertical; the constructor zeroes
        /// everything, so a point without soil reads as zero on both sides.
        /// </summary>
        public class GeopileSoilParameters
        {
            public GeopileSoilParameters()
            {
                ka_left = 0;
                kp_left = 0;
                ka_right = 0;
                kp_right = 0;
                k0_left = 0;
                k0_right = 0;
                zeta = new PhysicalLength(0);
                cohesion = new PhysicalPressure(0);
                phi = new PhysicalAngle(0);
            }
            public double ka_left { get; set; }
            public double kp_left { get; set; }
            public double ka_right { get; set; }
            public double kp_right { get; set; }
            public double k0_left { get; set; }
            public double k0_right { get; set; }

            public PhysicalLength zeta { get; set; }
            public PhysicalPressure cohesion { get; set; }
            public PhysicalAngle phi { get; set; }
        }

        /// <summary>
        /// Returns one entry per beta-data point, in the same top-down order. Each entry holds
        /// friction, cohesion and interface angle factored by the design assumption and FS, active
        /// and passive coefficients per side, and at-rest ones. Passing bdataC reuses beta data
        /// already computed; otherwise it is built for the pile's x between its bottom and top
        /// elevations.
        /// </summary>
        public static List<GeopileSoilParameters> CalculateKaKpAndCohesionArrayForGeopile(double FS, Geopile geopile, Project project, DesignSection designSection, DesignAssumption da, Stage stage, seep.Output output, List<PointXZ> isocurve0, GeopileDataOnVertical bdataC = null)
        {
            List<GeopileSoilParameters> ret = new List<GeopileSoilParameters>();

            GeopileDataOnVertical bdata;

            if (bdataC == null)
                bdata = GetActiveAndPassiveBetaForGivenX(project, designSection, da, stage, output, isocurve0, geopile.X, geopile.BottomElevation, geopile.TopElevation);
            else
                bdata = bdataC;

            var kaleft = 0d;
            var kpleft = 0d;
            var karight = 0d;
            var kpright = 0d;
            var cp = 0d;

            // 10 kN/m³ in project units, subtracted from the saturated unit weight in the seismic
            // term below.
            var zmed = UomSystem.Convert(new PhysicalUnitWeight(10), UomSystemEnum.M_KN_S_K, project.ProjectUom).Value;

            var k0left = 0d;
            var k0right = 0d;

            double Sh0 = 0, Kh = 0;
            double thetaSeismic = 0;
            // Kh is the base acceleration coefficient times the stage factor, Kv is the vertical
            // option times Kh, and Sh0 = Kh/(1 + Kv); e.g. 0.2, 1.0 and 0.5 give Kh 0.2, Kv 0.1
            // and Sh0 0.1818. Without seismic loads the angle passed to the coefficient functions
            // stays zero.
            if (stage.Parent.SeismicOptions.IncludeSeismicLoads)
            {
                Kh = stage.Parent.SeismicOptions.BaseAccelerationCoefficient.Value.Value * stage.SlopeStabilityAnalysisProperty.Beta.Value.Value; //Bedrock
                double Kv = (double)stage.Parent.SeismicOptions.VerticalAccelerationDownhill.Value.Value * Kh;

                Sh0 = Kh / (1.0 + Kv);
            }

            foreach (var beta in bdata.BetaData)
            {
                double phi0;

                if (beta.Soil != null)
                {
                    // Friction is factored before use; every coefficient below uses this factored
                    // value in degrees.
                    var phi = beta.Phi.Value;
                    PhysicalAngle _phi = new PhysicalAngle(DesignAssumptionUtils.ApplyDesignAssumptionToFrictionAngle(phi.Value, da, FS));
                    phi0 = _phi.Value.Value;

                    double fi0_interfaccia;
                    // Without an interface angle the wall friction passed on is zero.
                    if (beta.Delta != null && beta.Delta.Value != null)
                    {
                        PhysicalAngle _fi0_interfaccia = new PhysicalAngle(DesignAssumptionUtils.ApplyDesignAssumptionToFrictionAngle(beta.Delta.Value.Value, da, FS));
                        fi0_interfaccia = _fi0_interfaccia.Value.Value;
                    }
                    else
                    {
                        fi0_interfaccia = 0;
                    }

                    var deltateta = fi0_interfaccia;
                    // This fixed 90 is passed unchanged to every active coefficient call.
                    var pi = 90.0;
                    // Undrained clay recomputes the undrained strength at the pile x and this z
                    // rather than reading the stored cohesion; both branches then factor the
                    // value.
                    if (beta.Soil.Soil.Behaviour == SoilBehaviourEnum.CLAY && beta.Soil.Soil.ClayBehaviour == SoilClayBehaviourEnum.UNDRAINED)
                    {
                        cp = (double)new PhysicalPressure(DesignAssumptionUtils.ApplyDesignAssumptionToUndrainedShearStrength(PeldeRo_Formulas.GetSuAtXZ(beta.Soil, new PointXZ(geopile.X.Value.Value, beta.Z.Value.Value)), da, FS));
                    }
                    else
                    {
                        cp = (double)new PhysicalPressure(DesignAssumptionUtils.ApplyDesignAssumptionToEffectiveCohesion(beta.Cohesion.Value.Value, da, FS));
                    }

                    double av = 1;

                    // The seismic angle is atan(Sh0·av). av stays 1 where the left pore pressure
                    // is zero; otherwise it is the saturated unit weight, or the dry one for
                    // water-pervious soil, over the saturated one minus 10. E.g. 20 kN/m³
                    // saturated gives av 2 and atan(0.3636) ≈ 19.98 degrees.
                    if (stage.Parent.SeismicOptions.IncludeSeismicLoads)
                    {
                        if (beta.Pore_LeftSide.Value != 0)
                        {
                            var depth = beta.Soil.Soil.UnitWeightGammaSat.Value.Value;

                            if (stage.Parent.SeismicOptions.IsWaterPerviousSoil)
                                depth = beta.Soil.Soil.UnitWeightGammaDry.Value.Value;

                            var soilSP = depth / (beta.Soil.Soil.UnitWeightGammaSat.Value.Value - zmed);
                            av = soilSP;
                        }

                        thetaSeismic = Math.Atan(Sh0 * av) * 180 / Math.PI;

                    }

                    // At-rest coefficient is (1 − sin phi)(1 + sin b) with b the negated active
                    // angle of that side; e.g. phi 30 on flat ground gives 0.5.
                    var mstanPHI = 1 - Math.Sin(phi0 * Math.PI / 180);

                    // Stored angles are negated before use; given the sign of the area formula,
                    // ground rising away from the pile enters the coefficient functions as a
                    // positive slope.
                    var betap1 = beta.PassiveBetaLeftSide.Value.Value;

                    var betap1av = new PhysicalAngle(-betap1);
                    kpleft = FormulasLibrary.FormulasLibrary.CalculateKpLancellottaInDegrees(phi0, betap1av.Value.Value, deltateta, thetaSeismic, false);
                    var betap2 = beta.PassiveBetaRightSide.Value.Value;
                    var betap2av = new PhysicalAngle(-betap2);
                    kpright = FormulasLibrary.FormulasLibrary.CalculateKpLancellottaInDegrees(phi0, betap2av.Value.Value, deltateta, thetaSeismic, false);
                    var beta1 = beta.ActiveBetaLeftSide.Value.Value;
                    var betaav = new PhysicalAngle(-beta1);
                    kaleft = FormulasLibrary.FormulasLibrary.CalculateKaMononobeOkabeInDegrees(phi0, betaav.Value.Value, deltateta, pi, thetaSeismic);
                    k0left = mstanPHI * (1 + Math.Sin(betaav.Value.Value * Math.PI / 180));
                    var beta2 = beta.ActiveBetaRightSide.Value.Value;
                    var betaav1 = new PhysicalAngle(-beta2);
                    karight = FormulasLibrary.FormulasLibrary.CalculateKaMononobeOkabeInDegrees(phi0, betaav1.Value.Value, deltateta, pi, thetaSeismic);
                    k0right = mstanPHI * (1 + Math.Sin(betaav1.Value.Value * Math.PI / 180));

                    //Se si sono infiltrazioni ricalcolo pesi di SP e Kp,ka
                    if (stage.Parent.SeismicOptions.IncludeSeismicLoads)
                    {
                        if (beta.Pore_LeftSide.Value > 0)
                        {
                            double Kav = 0;
                            foreach (var apair in bdata.BetaData)
                            {
                                if (apair.Pore_LeftSide.Value <= 0)
                                {
                                    Kav = apair.Esigmav_LeftSide.Value.Value;
                                }
                            }

                            if (beta.Esigmav_LeftSide.Value > 0)
                            {
                                var Kaf = beta.Esigmav_LeftSide.Value.Value;

                                var delta = Kaf - Kav;
                                if (delta > 0)
                                {
                                    var kpleft1 = FormulasLibrary.FormulasLibrary.CalculateKpLancellottaInDegrees(phi0, -beta.PassiveBetaLeftSide.Value.Value, deltateta, Math.Atan(Sh0) * 180 / Math.PI, false);
                                    var kpright1 = FormulasLibrary.FormulasLibrary.CalculateKpLancellottaInDegrees(phi0, -beta.PassiveBetaRightSide.Value.Value, deltateta, Math.Atan(Sh0) * 180 / Math.PI, false);
                                    var kaleft2 = FormulasLibrary.FormulasLibrary.CalculateKaMononobeOkabeInDegrees(phi0, -beta.ActiveBetaLeftSide.Value.Value, deltateta, pi, Math.Atan(Sh0) * 180 / Math.PI);
                                    var karight2 = FormulasLibrary.FormulasLibrary.CalculateKaMononobeOkabeInDegrees(phi0, -beta.ActiveBetaRightSide.Value.Value, deltateta, pi, Math.Atan(Sh0) * 180 / Math.PI);

                                    if (Kav > 0)
                                    {
                                        kpleft = (kpleft1 * Kav + kpleft * delta) / Kaf;
                                        kpright = (kpright1 * Kav + kpright * delta) / Kaf;
                                        kaleft = (kaleft2 * Kav + kaleft * delta) / Kaf;
                                        karight = (karight2 * Kav + karight * delta) / Kaf;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // A point without soil, such as the appended top point, gets all zeros.
                    cp = 0;
                    phi0 = 0;
                    kaleft = 0;
                    kpleft = 0;
                    karight = 0;
                    kpright = 0;
                    k0left = 0;
                    k0right = 0;
                }

                GeopileSoilParameters gsp = new GeopileSoilParameters();
                gsp.zeta = new PhysicalLength(new PhysicalLength(beta.Z.Value.Value).Value);
                gsp.cohesion = new PhysicalPressure(cp);
                gsp.phi = new PhysicalAngle(phi0);
                gsp.ka_left = kaleft;
                gsp.kp_left = kpleft;
                gsp.ka_right = karight;
                gsp.kp_right = kpright;
                gsp.k0_left = k0left;
                gsp.k0_right = k0right;
                ret.Add(gsp);
            }

            return ret;
        }

        /// <summary>
        /// A null geopile returns null; otherwise the stage's parent serves as the design section,
        /// with the pile's x, bottom and top elevations.
        /// </summary>
        public static GeopileDataOnVertical CalculateBetaDataForGeopile(Geopile geopile, Project project, DesignAssumption da, Stage stage, seep.Output output, List<PointXZ> isocurve0)
        {
            if (geopile != null)
                return GetActiveAndPassiveBetaForGivenX(project, stage.Parent, da, stage, output, isocurve0, geopile.X, geopile.BottomElevation, geopile.TopElevation);

            return null;
        }

        /// <summary>
        /// UltimateLoad
        /// Bi-linear interpolation of pressures to calculate the ultimate load with its coordinate on load side
        /// </summary>
        /// <param name="project_uom">project uom</param>
        /// <param name="zc">location of intersection of react line with pressures</param>
        /// <param name="z">stations</param>
        /// <param name="pdown">pressures downstream, should be positive when acting against +z direction</param>
        /// <param name="pup">pressures upstream, should be positive when acting against -z direction</param>
        /// <param name="my">load for fixed moment case</param>
        /// <returns>
        /// case, ultimate load, moment, stations, shears, moments, pressures, reaction elevations
        /// </returns>
        public static Tuple<string, double, double, double[], double[], double[], double[], Tuple<double[]>> UltimateLoad(UomSystemEnum project_uom, double zc, double[] z, double[] pdown, double[] pup, double my)
        {
            string fmt = "{0,10:###0.00000}";
            string str;
            string ga;
            // Six slots in fixed order A, C, B, B1, BY, B2: vplo holds each case's load, pplo its
            // moment, zreact its two switch depths, nit its iteration count.
            double[] vplo = new double[6];
            double[] pplo = new double[6];
            int[] nit = new int[6];
            bool[] valid = new bool[6];
            double pomass; //ultimate payload
            double pmmass;
            double[] z1, z2, ph;
            double[] rl = new double[2];
            double[,] zreact = new double[2, 6];
            string[] typ = new string[6];

            double el, elt, elinit, zTemp, zBTemp, zdplace, zrlload, vTemp, vSum, mSum;
            int nz, nzn;
            string side;

            //convert unit of measure 

            double vtol = UomSystem.Convert(new PhysicalForcePerUnit(0.01), UomSystemEnum.M_KN_S_K, project_uom).Value;
            // Force and moment residual tolerances, 0.01 in kN-based units converted to the
            // project system.
            double mtol = UomSystem.Convert(new PhysicalForce(0.01), UomSystemEnum.M_KN_S_K, project_uom).Value;
            double zr = 0;

            nz = z.Length;

            // el is the pile length and elt the depth of the load point below the first station;
            // e.g. stations 10 down to 0 with zc 4 give el 10 and elt 6.
            elinit = z[0];
            el = elinit - z[nz - 1];
            elt = elinit - zc;

            // Reaction elevations default to one pile length below the toe; only B1, B2 and BY
            // overwrite them.
            rl[0] = elinit - 2 * el;
            rl[1] = elinit - 2 * el;

            // Stations become depths below the first one in place, so the caller's array changes;
            // they are turned back only inside the branch for a selected case.
            for (int i = 0; i < nz; i++)
            {
                z[i] = elinit - z[i];
            }

            zTemp = elt;
            zBTemp = el;
            side = "A";

            // Cases A and C need no solving: A integrates downstream pressure from the load point
            // to the toe, C upstream pressure from the top to the load point, with the load point
            // passed as the moment reference.
            for (int ia = 0; ia < 2; ia++)
            {
                Tuple<double, double> PPinegrate;
                if (side == "A")
                    PPinegrate = FormulasLibrary.FormulasLibrary.PPintegrate(z, pdown, zTemp, zBTemp, elt);
                else
                    PPinegrate = FormulasLibrary.FormulasLibrary.PPintegrate(z, pup, zTemp, zBTemp, elt);

                vplo[ia] = PPinegrate.Item1;
                pplo[ia] = PPinegrate.Item2;
                typ[ia] = side;
                nit[ia] = 1;
                valid[ia] = true;
                zTemp = 0;
                zBTemp = elt;
                side = "C";
            }

            var tlist = new List<string>();
            tlist.Add("B");
            tlist.Add("B1");
            tlist.Add("BY");
            tlist.Add("B2");

            double mTemp;
            double PPinterpolated, v1, v0, m1, m0 = 0, det = 0;
            double v0Old = 0, v1Old = 0, m0Old = 0, m1Old = 0;
            int itry;

            nzn = 1;
            // Each remaining case solves for two switch depths, zTemp above the load point and
            // zBTemp below it, starting at their midpoints, so the force and moment about the top
            // vanish. B has pressure on four stretches; B1 drops the downstream stretch above
            // zTemp and B2 the upstream one below zBTemp, each replaced by the fixed moment; BY
            // drops both and subtracts it twice.
            foreach (string t in tlist)
            {
                vTemp = 1000 * vtol;
                mTemp = 1000 * mtol;

                str = "CASE " + t + "\n         Z1        Z2        dZ1        dZ2         q1         q2        ITE        j11        j12        j21        j22\n--------------------------------------------------------------------------------------------------------------------------";

                itry = 0;
                nzn++;
                // nzn runs from 2 to 5 here, after A and C; each case starts invalid with negative
                // infinity results until it converges.
                typ[nzn] = t;
                vplo[nzn] = double.NegativeInfinity;
                pplo[nzn] = double.NegativeInfinity;
                valid[nzn] = false;

                zTemp = elt / 2;
                zBTemp = (elt + el) / 2;
                Tuple<double, double> iTemp = new Tuple<double, double>(0, 0);

                do
                {
                    vSum = 0;
                    mSum = 0;
                    //Reaction
                    if (t == "B1" || t == "BY") mSum = mSum - my;      // External Fixed Moment applied on passive side
                    if (t == "B2" || t == "BY") mSum = mSum - my;      // External Fixed Moment applied on active side

                    //Upstream
                    if ((t == "B") || (t == "B2"))
                    {
                        iTemp = FormulasLibrary.FormulasLibrary.PPintegrate(z, pdown, 0, zTemp, 0);
                        vSum = vSum + iTemp.Item1;
                        mSum = mSum + iTemp.Item2;
                    }

                    //Upstream
                    iTemp = FormulasLibrary.FormulasLibrary.PPintegrate(z, pup, zTemp, elt, 0);
                    vSum = vSum - iTemp.Item1;
                    mSum = mSum - iTemp.Item2;

                    //Downstream
                    iTemp = FormulasLibrary.FormulasLibrary.PPintegrate(z, pdown, elt, zBTemp, 0);
                    vSum = vSum + iTemp.Item1;
                    mSum = mSum + iTemp.Item2;

                    //Downstream
                    if ((t == "B") || (t == "B1"))
                    {
                        iTemp = FormulasLibrary.FormulasLibrary.PPintegrate(z, pup, zBTemp, el, 0);
                        vSum = vSum - iTemp.Item1;
                        mSum = mSum - iTemp.Item2;
                    }

                    //Coefficients
                    PPinterpolated = FormulasLibrary.FormulasLibrary.PPinterpolated(z, pup, zTemp);           //dP/dz at pile element elevation on the R
                    // The derivative of each integral with respect to its moving limit is the
                    // pressure there, so v0 sums the pressures meeting at zTemp and m0 multiplies
                    // them by that depth; v1 and m1 do the same at zBTemp.
                    v0 = PPinterpolated;
                    m0 = PPinterpolated * zTemp;
                    if ((t == "B") || (t == "B2"))
                    {
                        PPinterpolated = FormulasLibrary.FormulasLibrary.PPinterpolated(z, pdown, zTemp);           //dP/dz at pile element elevation on the L
                        v0 = v0 + PPinterpolated;
                        m0 = m0 + PPinterpolated * zTemp;
                    }
                    PPinterpolated = FormulasLibrary.FormulasLibrary.PPinterpolated(z, pdown, zBTemp);           //dP/dz at pile element elevation on the R
                    v1 = PPinterpolated;
                    m1 = PPinterpolated * zBTemp;
                    if ((t == "B") || (t == "B1"))
                    {
                        PPinterpolated = FormulasLibrary.FormulasLibrary.PPinterpolated(z, pup, zBTemp);          //dP/dz at pile element elevation on the L
                        v1 = v1 + PPinterpolated;
                        m1 = m1 + PPinterpolated * zBTemp;
                    }

                    // If the Jacobian is singular, the previous step's coefficients are reused. When
                    // there are none (first iteration, pressure zero at a guess), both guesses move
                    // halfway to the bottom of their range and the step is retried.
                    det = v0 * m1 - v1 * m0;   //Determinant
                    if (det == 0)
                    {
                        v0 = v0Old;
                        v1 = v1Old;
                        m0 = m0Old;
                        m1 = m1Old;
                        det = v0 * m1 - v1 * m0;
                    }
                    if (det == 0)
                    {
                        zTemp = (zTemp + elt) / 2;
                        zBTemp = (zBTemp + el) / 2;
                        itry++;
                        continue;
                    }

                    // Newton step by Cramer's rule on [v0 v1; m0 m1]·d = [vSum; mSum]; both depths
                    // move by their share of the step.
                    zdplace = (m1 * vSum - v1 * mSum) / det;           //Displacement step
                    zrlload = (-m0 * vSum + v0 * mSum) / det;           //Reaction Load step
                    zTemp = zTemp - zdplace;
                    zBTemp = zBTemp - zrlload;
                    v0Old = v0;
                    v1Old = v1;
                    m0Old = m0;
                    m1Old = m1;

                    // Convergence is judged on the residuals computed before this step, and the
                    // loop makes at most 101 passes, singular retries included. vTemp and mTemp
                    // start at 1000 times the tolerance, so a case with no completed step stays
                    // unconverged.
                    vTemp = Math.Abs(vSum);
                    mTemp = Math.Abs(mSum);

                    itry++;
                    if (!(vTemp > vtol) && !(mTemp > mtol)) break;
                } while (itry <= 100);
                nit[nzn] = itry;

                // A converged case records its load as the downstream force from the load point to
                // zBTemp, less the upstream force below zBTemp for B and B1, with moments about
                // the load point; B2 and BY subtract the fixed moment instead.
                if ((vTemp <= vtol) && (mTemp <= mtol))
                {
                    valid[nzn] = true;
                    iTemp = FormulasLibrary.FormulasLibrary.PPintegrate(z, pdown, elt, zBTemp, elt);
                    vplo[nzn] = iTemp.Item1;
                    pplo[nzn] = iTemp.Item2;
                    zreact[0, nzn] = zTemp;
                    zreact[1, nzn] = zBTemp;
                    if ((t == "B") || (t == "B1"))
                    {
                        iTemp = FormulasLibrary.FormulasLibrary.PPintegrate(z, pup, zBTemp, el, elt);
                        vplo[nzn] = vplo[nzn] - iTemp.Item1;
                        pplo[nzn] = pplo[nzn] - iTemp.Item2;
                    }
                    else
                    {
                        pplo[nzn] = pplo[nzn] - my;
                    }
                }
            }

            //Output best result
            str = "CASE         Z1         Z2          V          M       NITE\n-----------------------------------------------------------";
            for (int i = 0; i < 6; i++)
            {
                ga = typ[i].PadRight(5);
                if (str != "")
                {
                    System.Console.WriteLine(str);
                    str = "";
                }
                System.Console.WriteLine(ga + " " + String.Format(fmt, zreact[0, i]) + " " + String.Format(fmt, zreact[1, i]) + " " + String.Format(fmt, vplo[i]) + " " + String.Format(fmt, pplo[i])
                        + " " + String.Format("{0,10:#########0}", nit[i]) + " ");
            }
            // Any case whose moment exceeds the given moment in magnitude is dropped; with my = 0,
            // every case with a non-zero moment is dropped.
            for (int i = 0; i < 6; i++)
            {
                if (Math.Abs(pplo[i]) > Math.Abs(my))
                {
                    valid[i] = false;
                }
            }

            pmmass = 0;
            pomass = double.MaxValue;

            ga = "Not_Found";
            double z1ff = 0;
            double z2ff = 0;
            int nitff = 0;
            int selected = -1;
            int nvalid = 0;

            // The governing case is the valid one with the smallest load; on ties the later slot
            // wins because of the <= test. With none valid, Not_Found is returned with zero load
            // and moment.
            for (int i = 0; i < 6; i++)
            {
                if (valid[i])
                {
                    nvalid++;
                    if (vplo[i] <= pomass)
                    {
                        pomass = vplo[i];
                        pmmass = pplo[i];
                        ga = typ[i];
                        z1ff = zreact[0, i];
                        z2ff = zreact[1, i];
                        nitff = nit[i];
                        selected = i;
                    }
                }
            }
            if (nvalid <= 0)
            {
                pomass = 0;
                pmmass = 0;
            }
            System.Console.WriteLine(ga.PadRight(5) + " " + String.Format(fmt, z1ff) + " " + String.Format(fmt, z2ff) + " " + String.Format(fmt, pomass) + " " + String.Format(fmt, pmmass)
                + " " + String.Format("{0,10:#########0}", nitff) + " <---selected");

            // Diagrams default to zeros and stay so when nothing is selected; z2 holds shear and
            // z1 moment, matching the returned order of stations, shears, moments and pressures.
            z1 = new double[nz];
            z2 = new double[nz];
            ph = new double[nz];
            if (selected >= 0)
            {
                zr = zreact[0, selected];
                zrlload = zreact[1, selected];
                for (int i = 0; i < nz; i++)
                {
                    zTemp = z[i];
                    z1[i] = 0;
                    z2[i] = 0;
                    ph[i] = 0;

                    // Case A: only stations at or below the load point carry the negated shear and
                    // moment of downstream pressure from the station to the toe.
                    if (ga == "A")
                    {
                        if (zTemp >= elt)
                        {
                            var integ = FormulasLibrary.FormulasLibrary.PPintegrate(z, pdown, zTemp, el, zTemp);
                            z2[i] = -integ.Item1;
                            z1[i] = -integ.Item2;
                            ph[i] = -pdown[i];
                        }
                    }
                    else if (ga == "B" || ga == "B1" || ga == "BY" || ga == "B2")
                    {
                        // B cases build each station's shear and moment by adding the stretches
                        // above it, with the station as moment reference; ph keeps the pressure of
                        // the last stretch the station lies in, upstream pressures negated.
                        if ((ga == "B") || (ga == "B2"))
                        {
                            //Downstream
                            var integ1 = FormulasLibrary.FormulasLibrary.PPintegrate(z, pdown, 0, Math.Min(zTemp, zr), zTemp);
                            z2[i] = integ1.Item1;
                            z1[i] = integ1.Item2;
                            ph[i] = pdown[i];
                        }
                        else if (zTemp >= zr)
                        {
                            z2[i] = 0;              //Rigth - OK
                            z1[i] = -my;
                        }

                        //Upstream
                        if (zTemp > zr)
                        {
                            var integ2 = FormulasLibrary.FormulasLibrary.PPintegrate(z, pup, zr, Math.Min(zTemp, elt), zTemp);
                            z2[i] = z2[i] - integ2.Item1;         //OK!1
                            z1[i] = z1[i] - integ2.Item2;
                            ph[i] = -pup[i];
                        }
                        if (zTemp > elt)
                        {
                            var integ3 = FormulasLibrary.FormulasLibrary.PPintegrate(z, pdown, elt, Math.Min(zTemp, zrlload), zTemp);
                            z2[i] = z2[i] + integ3.Item1; //OK!2
                            z1[i] = z1[i] + integ3.Item2;
                            ph[i] = pdown[i];
                        }
                        if (zTemp > zrlload)
                        {
                            if (ga == "B" || ga == "B1")
                            {
                                var integ4 = FormulasLibrary.FormulasLibrary.PPintegrate(z, pup, zrlload, Math.Min(zTemp, el), zTemp);
                                z2[i] = z2[i] - integ4.Item1; //OK!3
                                z1[i] = z1[i] - integ4.Item2;
                                ph[i] = -pup[i];
                            }
                            else
                            {
                                z2[i] = 0;
                                z1[i] = 0;
                                ph[i] = 0;
                            }
                        }

                        // Reaction elevations come from the switch depths that the fixed moment
                        // replaces, turned back from depths into elevations.
                        if (ga == "B1")
                        {
                            rl[0] = elinit - zr;
                        }
                        else if (ga == "B2")
                        {
                            rl[0] = elinit - zrlload;
                        }
                        else if (ga == "BY")
                        {
                            rl[0] = elinit - zr;
                            rl[1] = elinit - zrlload;
                        }
                    }
                    else if (ga == "C")
                    {
                        // Case C: stations at or above the load point carry the negated upstream
                        // shear and moment from the top down to the station.
                        if (zTemp <= elt)
                        {
                            var integ5 = FormulasLibrary.FormulasLibrary.PPintegrate(z, pup, 0, zTemp, zTemp);
                            z2[i] = -integ5.Item1;
                            z1[i] = -integ5.Item2;
                            ph[i] = -pup[i];
                        }
                    } 
                }
                // Depths are turned back into elevations, restoring the caller's array before it
                // is returned.
                for (int i = 0; i < nz; i++)
                {
                    z[i] = elinit - z[i];
                }

                str = "         Z          V         M         p\n-----------------------------------------";
                for (int i = 0; i < nz; i++)
                {
                    if (str != "")
                    {
                        System.Console.WriteLine(str);
                        str = "";
                    }
                    System.Console.WriteLine(String.Format(fmt, z[i]) + " " + String.Format(fmt, z2[i]) + " " + String.Format(fmt, z1[i]) + " " + String.Format(fmt, ph[i]));
                }
            }

            // Returns case name, load, moment, stations, shears, moments, pressures and the
            // reaction elevations wrapped in a one-item tuple.
            return new Tuple<string, double, double, double[], double[], double[], double[], Tuple<double[]>>(ga, pomass, pmmass, z, z2, z1, ph, new Tuple<double[]>(rl));
        }

        /// <summary>
        /// Returns width, thickness, whether to show equivalent flexural values, and a section
        /// name. Width is the diameter for tangent and secant piles, the thickness for solid
        /// sections, front thickness plus web length for T shapes, and equivalent area per unit for
        /// sheet piles. A null section or other type gives width 0 and an empty name.
        /// </summary>
        public static Tuple<PhysicalLength, PhysicalLength, bool, string> GeopileSectionProperties(GeneralSection s, PhysicalLength espacing)
        {
            double scale;
            PhysicalLength width, thick;
            string sname;
            bool showEquiFlex, isPile;

            // Uses the current environment's unit system, not a project's, to express 1 m.
            var UOM = ParatiePlusModel.Model.Environment.CurrentUomSystem;
            PhysicalLength width_ = new PhysicalLength(1);
            width_ = new PhysicalLength(UomSystem.Convert(width_, UomSystemEnum.M_KN_S_K, UOM).Value);
            scale = width_.Value.Value;

            width = new PhysicalLength(0);
            thick = new PhysicalLength(espacing.Value.Value);
            sname = "";
            isPile = false;
            showEquiFlex = false;
            if (s != null)
            {
                if (s.SectionType == WallSectionTypeEnum.SOLID_OR_PILES)
                {
                    switch (s.ConcreteSectionType)
                    {
                        case ConcreteSectionTypeEnum.Tangent:
                        case ConcreteSectionTypeEnum.Secant:
                            width = new PhysicalLength(s.ConcreteDiameter.Value.Value);
                            sname = GeopilePropertyRes.Pile;
                            break;
                        case ConcreteSectionTypeEnum.Solid:
                            width = new PhysicalLength(s.ConcreteThickness.Value.Value);
                            sname = GeopilePropertyRes.Solid;
                            isPile = true;
                            break;
                        case ConcreteSectionTypeEnum.Tshape:
                            width = new PhysicalLength(s.ConcreteFrontThickness.Value.Value + s.ConcreteWebLength.Value.Value);
                            sname = GeopilePropertyRes.Tshape;
                            isPile = true;
                            break;
                    }
                }
                else if (s.SectionType == WallSectionTypeEnum.SHEETPILES)
                {
                    width = new PhysicalLength(FormulasLibrary.FormulasLibrary.CalculateSectionEquivalentAreaPerUnit(s));
                    sname = GeopilePropertyRes.Sheetpile;
                    isPile = true;
                }
            }

            // Solid, T and sheet-pile sections take a thickness of 1 m and show equivalent
            // flexural values; others keep the given spacing.
            if (isPile)
            {
                thick = new PhysicalLength(scale);
                showEquiFlex = true;
            }

            return new Tuple<PhysicalLength, PhysicalLength, bool, string>(width, thick, showEquiFlex, sname);
        }

        /// <summary>
        /// Searches the parent design section's structural elements for tiebacks owned by this
        /// geopile, matched by Id; returns null when there is none.
        /// </summary>
        public static TieBack GetAttachedTieback(Geopile g, Stage stage)
        {
            TieBack tb = null;
            int count = 0;
            foreach (var se in stage.Parent.StructuralElementList)
            {
                if (se is TieBack && (se as TieBack).GeopileOwner != null && (se as TieBack).GeopileOwner.Id == g.Id)
                {
                    count++;
                    // Only the first match is kept; counting goes on so that extra links can be
                    // detected.
                    if (count <= 1)
                        tb = se as TieBack;
                }
            }
            // More than one linked tieback shows a modal Windows Forms error box and then throws,
            // so the call blocks until the box is dismissed.
            if (count > 1)
            {
                System.Windows.Forms.MessageBox.Show($"There are {count} tiebacks linked to geopile <{g.Name}>", "Warning", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                throw new Exception($"There are {count} tiebacks linked to geopile <{g.Name}>");
            }
            return tb;
        }
    }
}
