/*
 * Provides stateless geometry helpers: checks on mesh lines, whose point indices are looked up in
 * a point collection and compared by Y and Z, and straight-line math on PointXZ using X and Z.
 * UtilIntersect builds on the slope and intercept helpers, and UtilOnSegment uses the infinite
 * slope returned for equal X to spot vertical segments.
 */
using System;
using ParatiePlusModel.Model;
using seep;
using SeepageAnalysis.Utils;
using static System.Math;

namespace SeepageAnalysis.Utils
{
    /// <summary>
    /// Utility functions of Seepage Analysis Library
    /// </summary>
    public static class SeepageUtils
    {
        /// <summary>
        /// True when every point has exactly the same Y as the first; the comparison is exact, so
        /// rounding differences count as not vertical.
        /// </summary>
        public static bool IsLineVertical(Line line, Points points) {
            double i = points[line.points[0]].Y;
            foreach (int p in line.points) {
                if(points[p].Y != i) return false;
            }
            return true;
        }
        public static bool IsLineHorizontal(Line line, Points points)
        {
            double i = points[line.points[0]].Z;
            foreach (int p in line.points)
            {
                if (points[p].Z != i) return false;
            }
            return true;
        }
        /// <summary>
        /// Bounds are inclusive; any point outside either range returns false, and a line with no
        /// points passes.
        /// </summary>
        public static bool IsLineInBoundaries(Line line, Points points, double minY, double maxY, double minZ, double maxZ)
        {
            foreach (int p in line.points)
            {
                if (points[p].Y < minY || points[p].Y > maxY) return false;
                if (points[p].Z < minZ || points[p].Z > maxZ) return false;
            }
            return true;
        }
        /* Coefficiente angolare della retta passante per i punti */
        public static double UtilCoeffAng(PointXZ first, PointXZ second)
        {
            // Equal X gives positive or negative infinity by the sign of dz; coincident points
            // give NaN.
            return (second.Z.Value.Value - first.Z.Value.Value) / (second.X.Value.Value - first.X.Value.Value);
        }
        /* Termine noto della retta passante per i punti */
        public static double UtilTermNoto(PointXZ point, double coeff)
        {
            return point.Z.Value.Value - coeff * point.X.Value.Value;
        }
        /* Metodo per calcolare il punto che appartiene al segmento con ascissa x */
        public static PointXZ UtilIntersect(PointXZ p1, PointXZ p2, double x)
        {
            // Evaluates the line through p1 and p2 at x, even outside the segment: p1 (0,1), p2
            // (2,5), x = 1 gives a = 2, b = 1, z = 3.
            double a = UtilCoeffAng(p1, p2);
            double b = UtilTermNoto(p1, a);
            double z = a * x + b;
            return new PointXZ(x, z);
        }
        /* Metodo per verificare se il punto appartiene al segmento */
        public static bool UtilOnSegment(PointXZ first, PointXZ second, PointXZ pointXZ)
        {
            bool ret = true;
            double x1 = first.X.Value.Value;
            double x2 = second.X.Value.Value;
            double x = pointXZ.X.Value.Value;
            double z1 = first.Z.Value.Value;
            double z2 = second.Z.Value.Value;
            double z = pointXZ.Z.Value.Value;
            double c1 = UtilCoeffAng(first, second);
            double c2 = UtilCoeffAng(first, pointXZ);
            
            // Negative infinity means equal X with second below first, so z must lie between z2
            // and z1 at exactly that X; the positive branch mirrors this.
            if (Double.IsNegativeInfinity(c1))
            {
                if (z < z2 || z > z1 || x != x1)
                {
                    ret = false;
                }
            }
            else if (Double.IsPositiveInfinity(c1))
            {
                if (z < z1 || z > z2 || x != x1)
                {
                    ret = false;
                }
            }
            else if (c1 < 0)
            {
                // Here the slope is negative, which puts the left endpoint at the upper end. This
                // range check works whichever endpoint has the smaller X.
                if ((x < Min(x1, x2) && z > Max(z1, z2)) || (x > Max(x1, x2) && z < Min(z1, z2)))
                {
                    ret = false;
                }
                else if (((c1 / c2) < 0.998 || (c1 / c2) > 1.002))
                {
                    // In this branch and the rising one, a point equal to first makes c2 NaN, so
                    // neither comparison holds and the point is accepted.
                    ret = false;
                }
            }
            else if (c1 > 0)
            {
                // The ratio test below needs the slope from first to the point within 0.2% of c1:
                // with first (0,0) and second (2,4), c1 = 2; (1,2.002) gives 0.999 and passes,
                // while (1,2.01) gives 0.995 and fails.
                if ((x < Min(x1, x2) && z < Min(z1, z2)) || (x > Max(x1, x2) && z > Max(z1, z2)))
                {
                    ret = false;
                }
                else if (((c1 / c2) < 0.998 || (c1 / c2) > 1.002))
                {
                    ret = false;
                }
            }
            else
            {
                // Reached for a horizontal segment and also when first and second coincide (c1 is
                // NaN), in which case only that same point passes.
                if (x < Min(x1, x2) || x > Max(x1, x2) || z != z1)
                {
                    ret = false;
                }
            }
            
            return ret;
        }
        /* Metodo per calcolare l'intersezione tra il segmento [startFirst, endFirst] e il segmento [startSecond, endSecond] */
        public static PointXZ Intersection(PointXZ startFirst, PointXZ endFirst, PointXZ startSecond, PointXZ endSecond)
        {
            double x1 = startFirst.X.Value.Value;
            double x2 = endFirst.X.Value.Value;
            double x3 = startSecond.X.Value.Value;
            double x4 = endSecond.X.Value.Value;
            double y1 = startFirst.Z.Value.Value;
            double y2 = endFirst.Z.Value.Value;
            double y3 = startSecond.Z.Value.Value;
            double y4 = endSecond.Z.Value.Value;
            double denomT = (y4 - y3) * (x2 - x1) - (x4 - x3) * (y2 - y1);
            // A zero denominator means the segments are parallel or collinear; null is returned
            // even if they overlap.
            if (denomT == 0) return null;
            double numT = (x4 - x3) * (y1 - y3) - (y4 - y3) * (x1 - x3);
            double numU = (x2 - x1) * (y1 - y3) - (y2 - y1) * (x1 - x3);
            // With a nonzero denominator this means t = u = 0, where both segments start at the
            // same point; null is returned, not that point.
            if (numT == 0 && numU == 0) return null;
            double t = numT / denomT;
            double u = numU / denomT;
            // Ends are inclusive. For (0,0)-(2,2) against (0,2)-(2,0), denomT = -8 and numT = numU
            // = -4, so t = u = 0.5, giving (1,1).
            if (!(0 <= t && t <= 1) || !(0 <= u && u <= 1)) return null;
            double x = x1 + t * (x2 - x1);
            double y = y1 + t * (y2 - y1);
            return new PointXZ(x, y);
        }
    }
}
