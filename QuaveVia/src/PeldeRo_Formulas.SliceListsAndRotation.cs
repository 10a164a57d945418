/*
 * Builds the slice geometry and helper values used by a slope-stability calculation, with every
 * method static and no shared state. CalculateSliceListBottom finds the points where slice
 * boundaries meet the critical surface, which is either a polyline or a circle.
 * CalculateSliceListTop takes that result and returns the matching points on the stage top line.
 * CentreOfRotation derives a rotation centre from the first and last slice bases, and
 * CheckCurrentCriticalSurface sorts a solver result into VALID, POOR_TOLERANCE or NOT_VALID. The
 * remaining helpers give a pore-water resultant and its eccentricity, rotate a point, and
 * interpolate the phreatic height at a given X.
 */
using log4net;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuaveVia
{
    public partial class PeldeRo_Formulas
    {
        /// <summary>
        /// Calculate the list of points on the bottom line for each slice (applied at formulation of Bishop, Fellenius)
        /// </summary>
        /// <param name="stage">Current Stage</param>
        /// <param name="criticalSurface">Current Critical Surface</param>
        public static List<PointXZ> CalculateSliceListBottom(Stage stage, CriticalSurface criticalSurface, List<double> xPointList)
        {
            var point1 = new PointXZ();
            
            var point2 = new PointXZ();
            

            List<PointXZ> sliceListBottom = new List<PointXZ>();

            // Polyline branch: each abscissa in xPointList is looked up against the segments of
            // GenericCriticalSurface in order.
            if (!QuaveVia.PeldeRo_Utility.PeldeRo_Utility.IsCriticalSurfaceCircular(criticalSurface))
            {
                for (int i = 0; i < xPointList.Count; i++)
                {
                    for (int j = 0; j < criticalSurface.GenericCriticalSurface.Count - 1; j++)
                    {
                        point1 = criticalSurface.GenericCriticalSurface[j];
                        point2 = criticalSurface.GenericCriticalSurface[j + 1];

                        // Intersect gives the point of the segment's line at abscissa
                        // xPointList[i]; OnSegment and IsZOverTheLine must both accept it before
                        // it is kept.
                        bool onSegment = FormulasLibrary.FormulasLibrary.OnSegment(
                            point1, point2, FormulasLibrary.FormulasLibrary.Intersect(point1, point2, xPointList[i]));

                        bool overTheLine = PeldeRo_Utility.PeldeRo_Utility.IsZOverTheLine(
                            point1, point2, FormulasLibrary.FormulasLibrary.Intersect(point1, point2, xPointList[i]));

                        if (onSegment && overTheLine)
                        {
                            sliceListBottom.Add(FormulasLibrary.FormulasLibrary.Intersect(point1, point2, xPointList[i]));
                            // Only the first qualifying segment counts, so each x yields at most
                            // one bottom point. An x with no qualifying segment adds nothing, so
                            // the result can be shorter than xPointList.
                            break;
                        }
                    }
                }
            }
            else
            {
                // Circular branch: xPointList must hold at least one value, because its first and
                // last entries become the end points, with Z taken from GetZMinOnCircleByX on the
                // circle.
                PointXZ point_min = new PointXZ(
                    xPointList[0], PeldeRo_Utility.PeldeRo_Utility.GetZMinOnCircleByX(criticalSurface.X.Value.Value, criticalSurface.Z.Value.Value, criticalSurface.Radius.Value.Value, xPointList[0])
                );
                PointXZ point_max = new PointXZ(
                    xPointList[xPointList.Count - 1], PeldeRo_Utility.PeldeRo_Utility.GetZMinOnCircleByX(criticalSurface.X.Value.Value, criticalSurface.Z.Value.Value, criticalSurface.Radius.Value.Value, xPointList[xPointList.Count - 1])
                );

                foreach (TopLinePart part in stage.TopLine.TopLineParts)
                {
                    for (int i = 0; i < part.Points.Count - 1; i++)
                    {
                        var point_i = part.Points[i];
                        var point_j = part.Points[i + 1];

                        // An end point whose X lies under a horizontal top-line segment takes that
                        // segment's Z. For example, with segment (0,5)-(10,5) and point_min at
                        // x=0, the end point becomes (0,5). point_min uses a half-open interval
                        // and point_max a closed one, so x=10 snaps point_max here but not
                        // point_min. A later matching segment overrides an earlier one.
                        if (point_min.X.Value.Value >= point_i.X.Value.Value && point_min.X.Value.Value < point_j.X.Value.Value)
                        {
                            if (point_i.Z.Value.Value == point_j.Z.Value.Value)
                            {
                                point_min = new PointXZ(point_min.X.Value.Value, point_i.Z.Value.Value);
                            }
                        }
                        if (point_max.X.Value.Value >= point_i.X.Value.Value && point_max.X.Value.Value <= point_j.X.Value.Value)
                        {
                            if (point_i.Z.Value.Value == point_j.Z.Value.Value)
                            {
                                point_max = new PointXZ(point_max.X.Value.Value, point_i.Z.Value.Value);
                            }
                        }
                    }
                }
                // The slices between the possibly snapped end points are produced by
                // CreateSliceDiscretization on the same circle.
                sliceListBottom = new List<PointXZ>(PeldeRo_Utility.PeldeRo_Utility.CreateSliceDiscretization(stage,  point_min, point_max, criticalSurface.X.Value.Value, criticalSurface.Z.Value.Value, criticalSurface.Radius.Value.Value));
            }

            sliceListBottom.Sort(PeldeRo_Utility.PeldeRo_Utility.PointComparer);  // Garanzia di ordinamento per X crescente
            return sliceListBottom;                                   // List<PointXZ> verso bpoint (punti sulla superficie di scivolamento)


        }
        /// <param name="stage">Current Stage</param>
        /// <param name="SliceListBottom">Points on bottom line previously calculated</param>
        public static List<PointXZ> CalculateSliceListTop(Stage stage, List<PointXZ> SliceListBottom)
        {
            // The input should be the sorted output of CalculateSliceListBottom; the utility
            // builds the top points from it.
            List<PointXZ> SliceListTop = QuaveVia.PeldeRo_Utility.PeldeRo_Utility.CalculateSliceListTop(stage, SliceListBottom);
            SliceListTop.Sort(PeldeRo_Utility.PeldeRo_Utility.PointComparer);  // Garanzia di ordinamento per X crescente
            return SliceListTop;     // List<PointXZ> verso tpoint (punti sulla topline)
        }
        /// <summary>
        /// Returns 0 when DIR·cos(alpha) is positive and 1 otherwise. For example, DIR=1 with
        /// alpha=120° gives 1, and DIR=0 always gives 1.
        /// </summary>
        public static double Geoelementfactor(double DIR, PhysicalAngle alpha)
        {
            return DIR * Math.Cos(alpha.ToRadiant()) > 0 ? 0 : 1;
        }
        /// <summary>
        /// Returns a candidate centre and the CoeffAng of the chord joining the first slice's
        /// initial base point to the last slice's final base point. slicePropertiesList must not be
        /// empty.
        /// </summary>
        private static Tuple<PointXZ, double> CentreOfRotation(List<SliceProperties> slicePropertiesList)
        {
            PointXZ C_np;
            
            PointXZ PointXZ1 = new PointXZ(slicePropertiesList[0].X_Initial_CS, slicePropertiesList[0].Z_Initial_CS);
            PointXZ PointXZ2 = new PointXZ(slicePropertiesList[slicePropertiesList.Count - 1].X_Final_CS, slicePropertiesList[slicePropertiesList.Count - 1].Z_Final_CS);
            PointXZ C_SegmentoDiRotazione;
            double c_AngRot;


            c_AngRot = FormulasLibrary.FormulasLibrary.CoeffAng(PointXZ1, PointXZ2);
            C_SegmentoDiRotazione = PointXZ2 - PointXZ1;
            // ratio is the getR of the chord vector and later sets how far the fallback centre
            // lies from the chord midpoint.
            var ratio = C_SegmentoDiRotazione.getR();
            // The same variable is reused as the chord midpoint. The line through it with slope
            // C_AngNor and intercept C_TerminiNoto is used in both intersections below.
            C_SegmentoDiRotazione = (PointXZ1 + PointXZ2)/2;
            var C_AngNor = FormulasLibrary.FormulasLibrary.CoeffAngNormale(PointXZ1, PointXZ2);
            var C_TerminiNoto = FormulasLibrary.FormulasLibrary.TermNoto(C_SegmentoDiRotazione, C_AngNor);

            // First candidate: a second line with CoeffAngNormale slope, passed through the
            // midpoint of the first slice's base.
            PointXZ2 = new PointXZ(slicePropertiesList[0].X_Final_CS, slicePropertiesList[0].Z_Final_CS);
            PointXZ PointXZ_punto_medio_destra = (PointXZ1 + PointXZ2) / 2;
            double C_AngNor_destro = FormulasLibrary.FormulasLibrary.CoeffAngNormale(PointXZ1, PointXZ2);
            var C_TerminiNoto_destro = FormulasLibrary.FormulasLibrary.TermNoto(PointXZ_punto_medio_destra, C_AngNor_destro);

            PointXZ Centro = new PointXZ();
            double dist_Destro = Double.MaxValue;
            // Lines whose slopes differ by less than PeldeRo_Tolerance are not intersected, and
            // their distance stays at Double.MaxValue to mark "no candidate".
            if (Math.Abs(C_AngNor - C_AngNor_destro) >= FormulasLibrary.FormulasLibrary.PeldeRo_Tolerance)
            {
                Centro = FormulasLibrary.FormulasLibrary.IntersectTwoLines(C_AngNor, C_TerminiNoto, C_AngNor_destro, C_TerminiNoto_destro);
                dist_Destro = FormulasLibrary.FormulasLibrary.CalculateDistanceFrom2Points(Centro, C_SegmentoDiRotazione).Value.Value;
            }
            // Second candidate: the same construction on the last slice's base. PointXZ1 is
            // replaced by a new object here, so the later writes to it do not touch the chord's
            // start point.
            PointXZ1 = new PointXZ(slicePropertiesList[slicePropertiesList.Count - 1].X_Initial_CS, slicePropertiesList[slicePropertiesList.Count - 1].Z_Initial_CS);
            PointXZ2 = new PointXZ(slicePropertiesList[slicePropertiesList.Count - 1].X_Final_CS, slicePropertiesList[slicePropertiesList.Count - 1].Z_Final_CS);
            PointXZ_punto_medio_destra = (PointXZ1 + PointXZ2) / 2;
            C_AngNor_destro = FormulasLibrary.FormulasLibrary.CoeffAngNormale(PointXZ1, PointXZ2);
            C_TerminiNoto_destro = FormulasLibrary.FormulasLibrary.TermNoto(PointXZ_punto_medio_destra, C_AngNor_destro);

            PointXZ Centro1 = new PointXZ();
            double dist_Sinistro = Double.MaxValue;
            if (Math.Abs(C_AngNor - C_AngNor_destro) >= FormulasLibrary.FormulasLibrary.PeldeRo_Tolerance)
            {
                Centro1 = FormulasLibrary.FormulasLibrary.IntersectTwoLines(C_AngNor, C_TerminiNoto, C_AngNor_destro, C_TerminiNoto_destro);
                dist_Sinistro = FormulasLibrary.FormulasLibrary.CalculateDistanceFrom2Points(Centro1, C_SegmentoDiRotazione).Value.Value;
            }

            // Fallback when neither candidate exists: the centre is placed at the chord midpoint
            // plus an offset as long as the chord.
            if (dist_Destro == Double.MaxValue && dist_Sinistro == Double.MaxValue)
            {
                // A C_AngNor of Double.MaxValue puts the offset straight along +Z.
                if (C_AngNor == Double.MaxValue)
                {
                    PointXZ1.X.Value = 0;
                    PointXZ1.Z.Value = 1;
                    C_np = C_SegmentoDiRotazione + PointXZ1 * Math.Abs(ratio);
                }
                else if (C_AngNor == 0)
                {
                    PointXZ1.X.Value = 1;
                    PointXZ1.Z.Value = 0;
                    C_np = C_SegmentoDiRotazione + PointXZ1 * ratio;
                }
                else
                {
                    // The direction (1, C_AngNor) is scaled to length ratio, and its sign is
                    // chosen so the Z offset is positive. For example, slope 2 with ratio 5 gives
                    // +(2.236, 4.472), and slope −2 gives (−2.236, 4.472).
                    PointXZ1.X.Value = 1;
                    PointXZ1.Z.Value = C_AngNor;

                    PointXZ1 = PointXZ1 * ratio / PointXZ1.getR();
                    if (C_AngNor > 0)
                    {
                        C_np = C_SegmentoDiRotazione + PointXZ1;
                    }
                    else
                    {
                        C_np = C_SegmentoDiRotazione - PointXZ1;
                    }
                }
                return new Tuple<PointXZ, double>(C_np, c_AngRot);
            }
            // The candidate closer to the chord midpoint wins, and a tie goes to Centro1. If only
            // one candidate exists, the other's MaxValue distance makes it lose.
            if (dist_Destro < dist_Sinistro)
            {
                return new Tuple<PointXZ, double>(Centro, c_AngRot);
            }
            else
            {
                return new Tuple<PointXZ, double>(Centro1, c_AngRot);
            }
        }


        /// <summary>
        /// Checks run in order and the first failing check decides the class. A missing result,
        /// missing or non-finite FS or Lambda, or an empty slice list is NOT_VALID.
        /// </summary>
        public static SlopeStabilityCriticalSurfaceClassification CheckCurrentCriticalSurface(Stage stage, SlopeStabilityResults criticalSurface)
        {
            if (criticalSurface == null)
                return SlopeStabilityCriticalSurfaceClassification.NOT_VALID;
            if (criticalSurface.Lambda == null || !criticalSurface.Lambda.Value.HasValue || criticalSurface.FS == null || !criticalSurface.FS.Value.HasValue)
                return SlopeStabilityCriticalSurfaceClassification.NOT_VALID;

            // Under GEOMETRIC_CONSTRAINT, a surface that crosses an active wall is rejected before
            // its numbers are checked.
            if (stage.SlopeStabilityAnalysisProperty.WallContributions == SlopeStabilityWallContributionTypeEnum.GEOMETRIC_CONSTRAINT &&
                CheckIntersectionBetweenWallAndCriticalSurface(stage, criticalSurface))
                return SlopeStabilityCriticalSurfaceClassification.NOT_VALID;


            if (criticalSurface.FS == null || !criticalSurface.FS.Value.HasValue || criticalSurface.Lambda == null || !criticalSurface.Lambda.Value.HasValue)
                return SlopeStabilityCriticalSurfaceClassification.NOT_VALID;

            if (double.IsNaN(criticalSurface.FS.Value.Value) || double.IsInfinity(criticalSurface.FS.Value.Value) ||
                    double.IsNaN(criticalSurface.Lambda.Value.Value) || double.IsInfinity(criticalSurface.Lambda.Value.Value) ||
                    criticalSurface.SlicePropertiesList.Count == 0)
                return SlopeStabilityCriticalSurfaceClassification.NOT_VALID;

            // MaxIterationsNumber is cast to double and then truncated to int. Reaching that count
            // yields POOR_TOLERANCE when the achieved tolerance is within
            // FS_Engineering_tolerance, and NOT_VALID otherwise. This check comes before the
            // negative-FS test, so a negative FS can still come back as POOR_TOLERANCE.
            if (criticalSurface.IterationsNumber >= (int)(double)stage.SlopeStabilityAnalysisProperty.MaxIterationsNumber.Value)
            {
                if (Math.Abs(criticalSurface.Achieved_tolerance.Value.Value) <= PelderoConstants.FS_Engineering_tolerance)
                    return SlopeStabilityCriticalSurfaceClassification.POOR_TOLERANCE;
                else
                    return SlopeStabilityCriticalSurfaceClassification.NOT_VALID;
            }

            if (criticalSurface.FS.Value.Value < 0)
                return SlopeStabilityCriticalSurfaceClassification.NOT_VALID;

            return SlopeStabilityCriticalSurfaceClassification.VALID;
        }
        /// <summary>
        /// Packs the result's centre, radius and segments into a CriticalSurface and hands it to
        /// the three-argument overload with the slice list.
        /// </summary>
        public static bool CheckIntersectionBetweenWallAndCriticalSurface(Stage stage, SlopeStabilityResults criticalSurface)
        {
            CriticalSurface criticalSurface1 = new CriticalSurface
            {
                X = criticalSurface.CriticalSurface.Item1,
                Z = criticalSurface.CriticalSurface.Item2,
                Radius = criticalSurface.CriticalSurface.Item3,
                GenericCriticalSurface = criticalSurface.CriticalSurfaceSegments
            };
            return CheckIntersectionBetweenWallAndCriticalSurface(stage, criticalSurface.SlicePropertiesList, criticalSurface1);
        }
        /// <summary>
        /// Uses en-US culture so the decimal separator is always a point, whatever the thread
        /// culture is: 1.5 gives "1.5".
        /// </summary>
        public static string FormatDouble(double d)
        {
            return d.ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-us"));
        }
        /// <summary>
        /// Gives the resultant offset of a trapezoidal load from mid-length, as a fraction of
        /// length, positive toward the p1 end. For example, p1=3 and p2=1 give 2/6/4 ≈ 0.083. A
        /// near-zero sum returns 0 so there is no division by it.
        /// </summary>
        public static double GetEccentricity(double p1, double p2)
        {
            if (Math.Abs(p1 + p2) < PelderoConstants.Tolerance)
                return 0;
            return (p1 - p2) / 6 / (p1 + p2);
        }
        /// <summary>
        /// waterHead holds the heads at the two ends and needs at least two entries. The result is
        /// the mean head over the length of only the positive part, plus its offset from mid-length
        /// in the GetEccentricity convention. When both heads are ≤ 0 the result is (0,0).
        /// </summary>
        public static Tuple<double, double> GetWaterHeadForPressure(double[] waterHead)
        {
            double water = 0;
            double m = 0;
            if (!(waterHead[0] <= 0) || !(waterHead[1] <= 0))
            {
                // Same sign, or one head zero: the result is a plain trapezoid.
                if (waterHead[0] * waterHead[1] >= 0)
                {
                    water = (waterHead[0] + waterHead[1]) / 2;
                    m = GetEccentricity(waterHead[0], waterHead[1]);
                }
                else
                {
                    // For a sign change, water_ratio is the fraction of the length from the
                    // waterHead[0] end to the zero crossing.
                    double water_ratio = waterHead[0] / (waterHead[0] - waterHead[1]);
                    if (waterHead[0] > 0)
                    {
                        // A positive triangle on the waterHead[0] side: h0=2 and h1=−2 give ratio
                        // 0.5, water 0.5 and m = 0.5 − 0.5/3 ≈ 0.333.
                        water = waterHead[0] * water_ratio / 2;
                        m = 0.5 - water_ratio / 3;
                    }
                    else
                    {
                        // A positive triangle on the waterHead[1] side: h0=−1 and h1=3 give ratio
                        // 0.25, water 1.125 and m = −(1+0.5)/6 = −0.25.
                        water = waterHead[1] * (1 - water_ratio) / 2;
                        m = -(1 + 2 * water_ratio) / 6;
                    }
                }
            }
            return new Tuple<double, double>(water, m);
        }
        /// <summary>
        /// Rotates p about the origin by alpha, turning X toward Z: (1,0) rotated by 90° gives
        /// about (0,1).
        /// </summary>
        public static PointXZ Rotate(PhysicalAngle alpha, PointXZ p)
        {
            double angola = alpha.ToRadiant();
            double cos = Math.Cos(angola);
            double sin = Math.Sin(angola);

            return new PointXZ(p.X * cos - p.Z * sin, p.X * sin + p.Z * cos);
        }
        /// <summary>
        /// isocurve0 must be sorted by ascending X and hold at least two points. Outside its X
        /// range the nearest end point's Z is returned unchanged, with no extrapolation.
        /// </summary>
        public static double GetZfreatica(List<PointXZ> isocurve0, Stage stage, SliceProperties slice, SliceProperties.side side, double x, bool considerWall = true)
        {
            int i;
            double z;
            double deltaX;
            {
                int point1Index = 0;
                int point2Index = isocurve0.Count - 1;
                if (isocurve0[point1Index].X - x >= 0)
                    return (double)isocurve0[point1Index].Z;
                if (isocurve0[point2Index].X - x <= 0)
                    return (double)isocurve0[point2Index].Z;
                i = point2Index;

                // Bisection keeps X at point1Index below x and X at point2Index above x. An exact
                // match stops early with i on the matching point. Otherwise i is the last index
                // probed, which is at least 1, so i−1 is always a valid index.
                while (point2Index - point1Index > 1)
                {
                    i = (point2Index + point1Index) / 2;
                    var deltaInternal = isocurve0[i].X - x;
                    if (deltaInternal < 0)
                    {
                        point1Index = i;
                    }
                    else if (deltaInternal > 0)
                    {
                        point2Index = i;
                    }
                    else
                        break;
                }
            }

            // Only the first active wall inside [X[i−1], X[i]] is checked. Instead of
            // interpolating across it, the Z of the point on the wall side of x or of the slice's
            // final X is taken, so the phreatic line steps at the wall.
            if (considerWall)
            {
                foreach (Wall wall in PeldeRo_Utility.PeldeRo_Utility.GetActiveWallByStage(stage))
                {
                    if (wall.X >= isocurve0[i - 1].X && wall.X <= isocurve0[i].X)
                    {
                        switch (side)
                        {
                            case SliceProperties.side.left:
                                if (x - wall.X > 0 || slice.X_Final_CS - wall.X > 0)
                                    return (double)isocurve0[i].Z;
                                break;
                            case SliceProperties.side.right:
                                if (x - wall.X < 0 || slice.X_Final_CS - wall.X < 0)
                                    return (double)isocurve0[i - 1].Z;
                                break;
                            default:
                                if (x - wall.X > 0 || slice.X_Final_CS - wall.X > 0)
                                    return (double)isocurve0[i].Z;
                                else
                                    return (double)isocurve0[i - 1].Z;
                        }
                        // When the side's condition does not return, this leaves the wall loop and
                        // falls through to linear interpolation.
                        break;
                    }
                }
            }

            // Linear interpolation: points (0,10) and (4,6) with x=1 give 10 + 1·(−4)/4 = 9.
            // Points sharing one X return Z[i], which avoids a division by zero.
            deltaX = isocurve0[i].X - isocurve0[i - 1].X;
            {
                if (deltaX == 0)
                    z = (double)isocurve0[i].Z;
                else
                    z = isocurve0[i - 1].Z + (x - isocurve0[i - 1].X) * (isocurve0[i].Z - isocurve0[i - 1].Z) / deltaX;
            }
            return z;
        }
    }

}
