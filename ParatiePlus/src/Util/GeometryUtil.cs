/*
 * Geometry helpers for points in the X/Z plane: line slope and intercept, point-to-line and
 * point-to-segment distances, segment intersection, projection onto a line, rotation, polygon
 * intersection through Clipper2, and checks on point lists. Most line math goes through coeffAng
 * and termNoto, which describe a line as z = m·x + q. For two points with the same X they divide
 * by zero and give infinite or NaN values, so callers either test Vertical first or let those
 * values fail later range checks. distPSeg relies on calcProjection, which relies on calcAlfa and
 * distPRetta, and then on onSegment. distPSeg briefly rewrites the caller's endpoints, and
 * RemoveDuplicatePoint edits the list it is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ParatiePlusModel.Model;
using ParatiePlusModelAnalyzer;
using Clipper2Lib;
using log4net;
using QuaveVia;

namespace ParatiePlus.Util
{
    /// <summary>
    /// Stateless static helpers; the only fields are a logger and a public tolerance that any
    /// caller can change for all readers.
    /// </summary>
    public class GeometryUtil
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(GeometryUtil));

        public static double Tolerance = 0.0005;

        /// <summary>
        /// Evaluates the infinite line through p1 and p2 at abscissa x, so x outside the segment
        /// still gives a point. Example: p1 (0,0), p2 (2,4) gives m = 2 and q = 0, so x = 1 returns
        /// (1,2).
        /// </summary>
        public static PointXZ Intersect(PointXZ p1, PointXZ p2, double x)
        {
            if (p1.X.Value == p2.X.Value)
            {
                if (p1.X.Value == x)
                    return new PointXZ(p1.X.Value, p1.Z.Value);
                // A vertical line has no single Z at any other x, so Z is set to double.MaxValue
                // for callers to test.
                return new PointXZ(p1.X.Value, double.MaxValue);
            }
            else
            {
                double m = coeffAng(p1, p2);
                double q = termNoto(p1, m);
                double z = m * x + q;
                return new PointXZ(x, z);
            }
        }

        /// <summary>
        /// Converts both polygon lists to Clipper2 paths (X to x, Z to y), intersects them and maps
        /// the result back the same way. The result can hold any number of polygons, including none
        /// when the regions do not overlap.
        /// </summary>
        public static List<PolygonXZ> Intersect(List<PolygonXZ> polygonsA, List<PolygonXZ> polygonsB)
        {
            PathsD polygonsCPDa = new PathsD(polygonsA.Count);
            for (int i = 0; i < polygonsA.Count; i++)
            {
                polygonsCPDa.Add(new PathD(polygonsA[i].Points.Count));
                for (int j = 0; j < polygonsA[i].Points.Count; j++)
                {
                    polygonsCPDa[i].Add(new PointD((double)polygonsA[i].Points[j].X, (double)polygonsA[i].Points[j].Z));
                }
            }

            PathsD polygonsCPDb = new PathsD(polygonsB.Count);
            for (int i = 0; i < polygonsB.Count; i++)
            {
                polygonsCPDb.Add(new PathD(polygonsB[i].Points.Count));
                for (int j = 0; j < polygonsB[i].Points.Count; j++)
                {
                    polygonsCPDb[i].Add(new PointD((double)polygonsB[i].Points[j].X, (double)polygonsB[i].Points[j].Z));
                }
            }

            PathsD intersect = new PathsD();

            // With NonZero, the polygons within one list act as the union of their areas before
            // the intersection is taken; the precision constant sets how many decimals Clipper2
            // keeps.
            intersect = Clipper2Lib.Clipper.Intersect(polygonsCPDa, polygonsCPDb, Clipper2Lib.FillRule.NonZero, ModelAnalyzerConstants.PrecisionForClipper2);

            List<PolygonXZ> result = new List<PolygonXZ>();
            for (int i = 0; i < intersect.Count; i++)
            {
                result.Add(new PolygonXZ());
                for (int j = 0; j < intersect[i].Count; j++)
                {
                    // Clipper2's y goes back into Z, matching the mapping used on input.
                    result[i].Points.Add(new PointXZ(intersect[i][j].x, intersect[i][j].y));
                }
            }

            return result;
        }

        /// <summary>
        /// Returns 0 when either point or any coordinate is null or empty, so a result of 0 can
        /// also mean coincident points. Example: (0,0) and (3,4) give 5.
        /// </summary>
        public static double PointXZDistance(PointXZ point1, PointXZ point2)
        {
            if (point1 == null || point2 == null || point1.X == null || point2.X == null || point1.Z == null || point2.Z == null || point1.X.Value.HasValue == false || point2.X.Value.HasValue == false || point1.Z.Value.HasValue == false || point2.Z.Value.HasValue == false)
                return 0;

            return Math.Sqrt(Math.Pow(point1.X.Value.Value - point2.X.Value.Value, 2) + Math.Pow(point1.Z.Value.Value - point2.Z.Value.Value, 2));
        }

        #region Intersezioni
        /// <summary>
        /// Returns the crossing point of two segments, or null. It solves the two line equations, x
        /// = (qSS − qFS)/(mFS − mSS), and then checks the point against each segment's box.
        /// Example: (0,0)-(2,2) and (0,2)-(2,0) give m 1 and −1, q 0 and 2, so x = 1, z = 1, which
        /// lies inside both, giving (1,1). For parallel non-vertical segments the division gives an
        /// infinite or NaN x, which fails the box checks and returns null.
        /// </summary>
        public static PointXZ IntersectTwoSegments(PointXZ startPfirstSegment, PointXZ endPfirstSegment, PointXZ startPsecondSegment, PointXZ endPsecondSegment)
        {
            PointXZ intersection;
            double xIntersection;
            double zIntersection;

            double minX;
            double maxX;
            double minZ;
            double maxZ;

            //primo segmento
            bool insideFS = true;
            double mFS = coeffAng(startPfirstSegment, endPfirstSegment);
            double qFS = termNoto(startPfirstSegment, mFS);

            //secondo segmento
            bool insideSS = true;
            double mSS = coeffAng(startPsecondSegment, endPsecondSegment);
            double qSS = termNoto(startPsecondSegment, mSS);

            // If either segment is vertical its slope is infinite or NaN, so this first result is
            // replaced just below.
            xIntersection = ((qSS - qFS) / (mFS - mSS));
            zIntersection = mFS * xIntersection + qFS;
            if (Vertical(startPfirstSegment, endPfirstSegment))
            {
                xIntersection = startPfirstSegment.X.Value.Value;
                zIntersection = mSS * xIntersection + qSS;
            }
            else if (Vertical(startPsecondSegment, endPsecondSegment))
            {
                // If both segments are vertical, the first branch applies and mSS is infinite, so
                // z is not finite and the box tests reject it.
                xIntersection = startPsecondSegment.X.Value.Value;
                zIntersection = mFS * xIntersection + qFS;
            }

            //range di x e z del primo segmento
            if (startPfirstSegment.X.Value.Value < endPfirstSegment.X.Value.Value)
            {
                minX = startPfirstSegment.X.Value.Value;
                maxX = endPfirstSegment.X.Value.Value;
            }
            else
            {
                minX = endPfirstSegment.X.Value.Value;
                maxX = startPfirstSegment.X.Value.Value;
            }
            if (startPfirstSegment.Z.Value.Value < endPfirstSegment.Z.Value.Value)
            {
                minZ = startPfirstSegment.Z.Value.Value;
                maxZ = endPfirstSegment.Z.Value.Value;
            }
            else
            {
                minZ = endPfirstSegment.Z.Value.Value;
                maxZ = startPfirstSegment.Z.Value.Value;
            }

            //verifica che interseca all'interno del primo segmento
            if (Vertical(startPfirstSegment, endPfirstSegment) || ((((mFS * xIntersection) + qFS) > zIntersection - 0.01) && (((mFS * xIntersection) + qFS) < zIntersection + 0.01)))
            {
                // The box bounds are inclusive, so two segments that only touch at an endpoint
                // still count as intersecting. The 0.01 line test just above only matters when a
                // non-vertical segment is paired with a vertical one.
                if (xIntersection >= minX && xIntersection <= maxX && zIntersection >= minZ && zIntersection <= maxZ)
                {
                    insideFS = true;
                }
                else
                {
                    insideFS = false;
                }
            }
            else
            {
                insideFS = false;
            }

            //range di x e z del secondo segmento
            if (startPsecondSegment.X.Value.Value < endPsecondSegment.X.Value.Value)
            {
                minX = startPsecondSegment.X.Value.Value;
                maxX = endPsecondSegment.X.Value.Value;
            }
            else
            {
                minX = endPsecondSegment.X.Value.Value;
                maxX = startPsecondSegment.X.Value.Value;
            }
            if (startPsecondSegment.Z.Value.Value < endPsecondSegment.Z.Value.Value)
            {
                minZ = startPsecondSegment.Z.Value.Value;
                maxZ = endPsecondSegment.Z.Value.Value;
            }
            else
            {
                minZ = endPsecondSegment.Z.Value.Value;
                maxZ = startPsecondSegment.Z.Value.Value;
            }

            //verifica che interseca all'interno del secondo segmento
            if (Vertical(startPsecondSegment, endPsecondSegment) || ((((mSS * xIntersection) + qSS) > zIntersection - 0.01) && (((mSS * xIntersection) + qSS) < zIntersection + 0.01)))
            {
                // The same inclusive box test, applied to the second segment's range, which has
                // just replaced the first segment's bounds.
                if (xIntersection >= minX && xIntersection <= maxX && zIntersection >= minZ && zIntersection <= maxZ)
                {
                    insideSS = true;
                }
                else
                {
                    insideSS = false;
                }
            }
            else
            {
                insideSS = false;
            }


            //se intersecano all'interno dei segmenti restituisce il punto di intersezione altrimenti ritorna null
            if (insideFS && insideSS)
            {
                // Only reached when both segments accept the point.
                intersection = new PointXZ(xIntersection, zIntersection);
            }
            else
            {
                intersection = null;
            }

            return intersection;
        }
        #endregion

        #region Geometria Algebrica
        /// <summary>
        /// Slope Δz/Δx. Example: (1,1) and (3,5) give 2. When the X values are equal, double
        /// division returns ±Infinity or NaN and throws no exception.
        /// </summary>
        public static double coeffAng(PointXZ first, PointXZ second)
        {
            return (second.Z.Value.Value - first.Z.Value.Value) / (second.X.Value.Value - first.X.Value.Value);
        }

        /// <summary>
        /// Z-intercept q = z − m·x. Example: point (1,1) with m = 2 gives −1.
        /// </summary>
        public static double termNoto(PointXZ point, double coeff)
        {
            return point.Z.Value.Value - coeff * point.X.Value.Value;
        }

        /// <summary>
        /// Exact equality with no tolerance; Horizontal below works the same way on Z.
        /// </summary>
        public static bool Vertical(PointXZ first, PointXZ second)
        {
            if (first.X.Value.Value == second.X.Value.Value)
                return true;
            return false;
        }

        public static bool Horizontal(PointXZ first, PointXZ second)
        {
            if (first.Z.Value.Value == second.Z.Value.Value)
                return true;
            return false;
        }

        /// <summary>
        /// Euclidean distance, built from the absolute differences of X and Z.
        /// </summary>
        public static double dist2Punti(PointXZ first, PointXZ second)
        {
            double a, b;

            if (first.X.Value.Value > second.X.Value.Value)
                a = first.X.Value.Value - second.X.Value.Value;
            else
                a = second.X.Value.Value - first.X.Value.Value;

            if (first.Z.Value.Value > second.Z.Value.Value)
                b = first.Z.Value.Value - second.Z.Value.Value;
            else
                b = second.Z.Value.Value - first.Z.Value.Value;

            return Math.Sqrt(a * a + b * b);
        }

        /// <summary>
        /// Signed distance from the point to the line through first and second. It is positive when
        /// the point lies above the line. Example: line (0,0)-(1,1) and point (0,1) give (1 − 0 −
        /// 0)/√2 ≈ 0.707. The result is undefined for vertical lines.
        /// </summary>
        public static double distPRetta(PointXZ first, PointXZ second, PointXZ pointXZ)
        {
            double m = coeffAng(first, second);
            double q = termNoto(first, m);
            return (pointXZ.Z.Value.Value - m * pointXZ.X.Value.Value - q) / Math.Sqrt(1 + m * m);
        }

        /// <summary>
        /// Returns Atan2(Δx, Δz), except that for a negative slope the sign of Δz is flipped.
        /// Example: (0,0)-(1,1) and (0,0)-(1,−1) both give π/4.
        /// </summary>
        public static double calcAlfa(PointXZ first, PointXZ second)
        {
            double n, m;
            if (GeometryUtil.coeffAng(first, second) < 0)
            {
                n = second.X.Value.Value - first.X.Value.Value;
                m = first.Z.Value.Value - second.Z.Value.Value;
            }
            else
            {
                n = second.X.Value.Value - first.X.Value.Value;
                m = second.Z.Value.Value - first.Z.Value.Value;
            }

            return Math.Atan2(n, m);
        }

        /// <summary>
        /// Finds the foot of the perpendicular by moving the point a distance h along the direction
        /// from calcAlfa, in both senses. It keeps the candidate whose direction from first has a
        /// slope closest to the line's own slope.
        /// </summary>
        public static PointXZ calcProjection(PointXZ first, PointXZ second, PointXZ pointXZ)
        {
            double angRotSeno = calcAlfa(first, second);
            double h = distPRetta(first, second, pointXZ);
            double hCos, hSin;
            double mSecond, mProjection, mproj;
            PointXZ projection;
            PointXZ oppositeProjection;
            projection = new PointXZ(pointXZ);
            // Example: line (0,0)-(2,2) and point (0,2) give alpha π/4 and h = √2, so hCos = hSin
            // = 1. The two candidates are (−1,3) (slope −3) and (1,1) (slope 1), and (1,1) wins.
            hCos = h * Math.Cos(angRotSeno);
            hSin = h * Math.Sin(angRotSeno);
            mSecond = GeometryUtil.coeffAng(first, second);
            // The signs used to form the first candidate depend on the sign of the slope; in both
            // branches the second candidate is its mirror about the point.
            if (mSecond < 0)
            {
                projection.X.Value = projection.X.Value.Value + hCos;
                projection.Z.Value = projection.Z.Value.Value + hSin;
                mProjection = Math.Abs(mSecond - GeometryUtil.coeffAng(first, projection));
                mproj = mProjection;
                oppositeProjection = new PointXZ(pointXZ);
                oppositeProjection.X.Value = oppositeProjection.X.Value.Value - hCos;
                oppositeProjection.Z.Value = oppositeProjection.Z.Value.Value - hSin;
                mProjection = Math.Abs(mSecond - GeometryUtil.coeffAng(first, oppositeProjection));
                // A strict comparison, so on a tie the first candidate is kept.
                if (mProjection < mproj)
                {
                    mproj = mProjection;
                    projection.X.Value = oppositeProjection.X.Value.Value;
                    projection.Z.Value = oppositeProjection.Z.Value.Value;
                }
            }
            else
            {
                projection.X.Value = pointXZ.X.Value.Value - hCos;
                projection.Z.Value = pointXZ.Z.Value.Value + hSin;
                mProjection = Math.Abs(mSecond - GeometryUtil.coeffAng(first, projection));
                mproj = mProjection;
                oppositeProjection = new PointXZ(pointXZ);
                oppositeProjection.X.Value = pointXZ.X.Value.Value + hCos;
                oppositeProjection.Z.Value = pointXZ.Z.Value.Value - hSin;
                mProjection = Math.Abs(mSecond - GeometryUtil.coeffAng(first, oppositeProjection));
                if (mProjection < mproj)
                {
                    mproj = mProjection;
                    projection.X.Value = oppositeProjection.X.Value.Value;
                    projection.Z.Value = oppositeProjection.Z.Value.Value;
                }
            }
            return projection;
        }


        /// <summary>
        /// A point within the similarity check of either endpoint counts as on the segment. A
        /// zero-length segment otherwise contains nothing.
        /// </summary>
        public static bool onSegment(PointXZ first, PointXZ second, PointXZ pointXZ, bool seepage=false)
        {
            if (FormulasLibrary.FormulasLibrary.ArePointsSimilar(pointXZ, first) || FormulasLibrary.FormulasLibrary.ArePointsSimilar(pointXZ, second))
            {
                return true;
            }
            // The result of (first − second).getR() is used as the segment length; it is the
            // divisor for the distance from the line.
            double length = (first - second).getR();
            if (length == 0)    
            {
                return false;
            }
            
            // The value ProdottoVettoriale returns, taken as an absolute value and divided by the
            // length, is used as the point's distance from the line.
            double dist = Math.Abs(QuaveVia.PeldeRo_Utility.PeldeRo_Utility.ProdottoVettoriale(pointXZ, first, second)) / length;
            double tolerance = QuaveVia.PelderoConstants.Vertical_Tolerance;
            // The point must also be no farther than the segment length from either endpoint,
            // which keeps it between them. Example: segment (0,0)-(4,0) and point (5,0) fail,
            // because the distance to first is 5 > 4.
            if (seepage) tolerance = FormulasLibrary.FormulasLibrary.Tolerance;
            if (dist < tolerance && (first-pointXZ).getR() <= length && (second-pointXZ).getR()<=length)
                return true;

            return false;
        }

        /// <summary>
        /// Distance from a point to a segment, in three cases: vertical, horizontal, and general.
        /// The general case uses the perpendicular distance when the projection falls on the
        /// segment, and otherwise the nearer endpoint.
        /// </summary>
        public static double distPSeg(PointXZ first, PointXZ second, PointXZ pointXZ)
        {   
            double m, q;
            double dist = 0;
            bool inverted = false;
            // Caso 1
            if (Vertical(first,second))
            {
                // Makes first the upper endpoint by writing the values into the caller's own point
                // objects; the swap is undone before returning.
                if (second.Z.Value.Value > first.Z.Value.Value)
                {
                    PointXZ temp = new PointXZ(first);
                    first.Z.Value = second.Z.Value.Value;
                    first.X.Value = second.X.Value.Value;

                    second.Z.Value = temp.Z.Value.Value;
                    second.X.Value = temp.X.Value.Value;
                    inverted = true;
                }
                // Between the endpoints' Z values the nearest point lies level with the point, so
                // the distance is just the X offset.
                if (pointXZ.Z.Value.Value >= second.Z.Value.Value)
                {
                    if (pointXZ.Z.Value.Value <= first.Z.Value.Value)
                    {
                        dist = Math.Abs((pointXZ.X.Value.Value) - first.X.Value.Value);
                    }
                }
                // Above the top endpoint the nearest point is first, below the bottom one it is
                // second. A point level with an endpoint takes the horizontal offset.
                if (pointXZ.Z.Value.Value > first.Z.Value.Value)
                {
                    if (pointXZ.Z.Value.Value > second.Z.Value.Value)
                    {
                        dist = GeometryUtil.dist2Punti(pointXZ, first);
                    }
                }
                if (pointXZ.Z.Value.Value < first.Z.Value.Value)
                {
                    if (pointXZ.Z.Value.Value < second.Z.Value.Value)
                    {
                        dist = GeometryUtil.dist2Punti(pointXZ, second);
                    }
                }
                // Restores the caller's endpoints, which must be done before any return in this
                // branch.
                if (inverted)
                {
                    PointXZ temp = new PointXZ(first);
                    first.Z.Value = second.Z.Value.Value;
                    first.X.Value = second.X.Value.Value;

                    second.Z.Value = temp.Z.Value.Value;
                    second.X.Value = temp.X.Value.Value;
                }
                return dist;
            }
            //Caso 2
             else if (Horizontal(first, second))
            {
                // Reorders the endpoints by recursing, so first is the left endpoint; unlike the
                // vertical case, no objects are changed.
                if (first.X.Value.Value > second.X.Value.Value)
                    return distPSeg(second, first, pointXZ);
                // Example: segment (0,0)-(4,0) and point (6,3): X is beyond second, so the result
                // is the distance to (4,0), √13 ≈ 3.606.
                if (pointXZ.X.Value.Value >= first.X.Value.Value)
                {
                    if (pointXZ.X.Value.Value <= second.X.Value.Value)
                    {
                        dist = Math.Abs((pointXZ.Z.Value.Value) - first.Z.Value.Value);
                    }
                }
                if (pointXZ.X.Value.Value > first.X.Value.Value)
                {
                    if (pointXZ.X.Value.Value > second.X.Value.Value)
                    {
                        dist = GeometryUtil.dist2Punti(pointXZ, second);
                    }
                }
                if (pointXZ.X.Value.Value < first.X.Value.Value)
                {
                    if (pointXZ.X.Value.Value < second.X.Value.Value)
                    {
                        dist = GeometryUtil.dist2Punti(pointXZ, first);
                    }
                }

                return dist;
            }
            //Caso generale
            else
            {
                // onSegment here uses the default tolerance, not the seepage one.
                PointXZ projection = new PointXZ();
                projection = calcProjection(first, second, pointXZ);
                if (onSegment(first, second, projection))
                {   
                    m = GeometryUtil.coeffAng(first, second);
                    q = GeometryUtil.termNoto(first, m);
                    dist = Math.Abs(pointXZ.Z.Value.Value - m * pointXZ.X.Value.Value - q) / Math.Sqrt(1 + m * m);
                    // The perpendicular distance is capped by the endpoint distances, so it never
                    // exceeds the nearer endpoint.
                    if (GeometryUtil.dist2Punti(pointXZ, first) < dist)
                    {
                        dist = GeometryUtil.dist2Punti(pointXZ, first);
                    }
                    if (GeometryUtil.dist2Punti(pointXZ, second) < dist)
                    {
                        dist = GeometryUtil.dist2Punti(pointXZ, second);
                    }
                }
                else
                {
                    // The projection is off the segment, so the nearer endpoint gives the
                    // distance.
                    dist = GeometryUtil.dist2Punti(pointXZ, first);
                    if (GeometryUtil.dist2Punti(pointXZ, second) < dist)
                    {
                        dist = GeometryUtil.dist2Punti(pointXZ, second);
                    }
                }
                return dist;
            }
        }

        /// <summary>
        /// Point-slope form of the line at x. Example: (0,1)-(2,5) with x = 1 gives 1 + 2·1 = 3.
        /// Vertical lines give non-finite results.
        /// </summary>
        public static double ZOnLine(PointXZ first, PointXZ second, double x)
        {
            double m = coeffAng(first, second);
            return first.Z.Value.Value + m * (x - first.X.Value.Value);
        }

        /// <summary>
        /// Rotates counterclockwise by theta radians about center, with Y standing for Z. Example:
        /// (1,0) about the origin by π/2 gives about (0,1).
        /// </summary>
        public static System.Windows.Point RotatePoint(System.Windows.Point point, double theta, System.Windows.Point center)
        {
            double xRotated =
                Math.Cos(theta) * (point.X - center.X) - Math.Sin(theta) * (point.Y - center.Y) + center.X;
            double zRotated =
                Math.Sin(theta) * (point.X - center.X) + Math.Cos(theta) * (point.Y - center.Y) + center.Y;
            return new System.Windows.Point(xRotated, zRotated);
        }

        /// <summary>
        /// The same rotation as RotatePoint, applied to PointXZ values.
        /// </summary>
        public static PointXZ RotatePointXZ(PointXZ point, double theta, PointXZ center)
        {
            double xRotated =
                Math.Cos(theta) * (point.X.Value.Value - center.X.Value.Value) - Math.Sin(theta) * (point.Z.Value.Value - center.Z.Value.Value) + center.X.Value.Value;
            double zRotated =
                Math.Sin(theta) * (point.X.Value.Value - center.X.Value.Value) + Math.Cos(theta) * (point.Z.Value.Value - center.Z.Value.Value) + center.Z.Value.Value;

            return new PointXZ(xRotated, zRotated);
        }

        /// <summary>
        /// Lines are compared by the X span from their first to their last point, so points must
        /// run in increasing X. The end points of the earlier line are tested against the
        /// later line's span, and the start of the later line against the earlier line's span.
        /// Each line needs at least one point.
        /// </summary>
        public static bool AreLinesOverlapping(List<List<PointXZ>> lines)
        {
            // Compares each pair i < j once; an empty list or a single line returns false.
            for (int i = 0; i < lines.Count - 1; i++)
            {
                for (int j = i + 1; j < lines.Count; j++)
                {
                    List<PointXZ> linea = lines[i];
                    List<PointXZ> seconda = lines[j];
                    bool intersect = false;
                    // Bounds are inclusive, so lines spanning X 0–2 and 2–5 count as overlapping.
                    if(linea[0].X>=seconda[0].X && linea[0].X<=seconda[seconda.Count-1].X)
                    {
                        intersect = true;
                    }
                    if (linea[linea.Count - 1].X >= seconda[0].X && linea[linea.Count-1].X <= seconda[seconda.Count - 1].X)
                    {
                        intersect = true;
                    }
                    if (seconda[0].X >= linea[0].X && seconda[0].X <= linea[linea.Count - 1].X)
                    {
                        intersect = true;
                    }
                    if (intersect)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Treats the points as closed when the first and last are within 0.0001. A single point is
        /// therefore closed, and an empty list throws.
        /// </summary>
        public static bool IsLens(List<PointXZ> points)
        {
            if (dist2Punti(points[0], points[points.Count-1]) < 0.0001)
                return true;
            return false;
        }
        #endregion
        /// <summary>
        /// Sine of the direction from p1 to p2. Example: (0,0) to (3,4) gives 0.8, and GetCosTheta
        /// below gives 0.6.
        /// </summary>
        public static double GetSinTheta(PointXZ p1, PointXZ p2)
        {
            return (p2.Z - p1.Z) / Math.Sqrt(Math.Pow(p2.X - p1.X, 2) + Math.Pow(p2.Z - p1.Z, 2));
        }
        public static double GetCosTheta(PointXZ p1, PointXZ p2)
        {
            return (p2.X - p1.X) / Math.Sqrt(Math.Pow(p2.X - p1.X, 2) + Math.Pow(p2.Z - p1.Z, 2));
        }
        /// <summary>
        /// Removes consecutive duplicates in place and returns the same list. Only adjacent points
        /// are compared, so A, B, A keeps all three.
        /// </summary>
        public static List<PointXZ> RemoveDuplicatePoint(List<PointXZ> list)
        {
            if (list == null || list.Count < 2)
                return list;
            int i = 0;
            do
            {
                // i does not advance after a removal, so a run such as A, A, A collapses to one
                // point.
                if (QuaveVia.PeldeRo_Utility.PeldeRo_Utility.PointComparer(list[i], list[i + 1])==0)
                {
                    list.RemoveAt(i + 1);
                }
                else
                    i++;

            } while ((i + 1 < list.Count));
            return list;
        }
    }
}
