/*
 * Builds seepage geometry from closed point contours in the XZ plane and tests seepage lines
 * against the top line and a bounding box. GetSeepageLines and GetContour turn each contour into a
 * closed ring of SeepageLine segments. GetSeepageSurfaces groups contours into surfaces, using the
 * Clipper2 difference in Surface1ContainsSurface2 to decide which contours become inner contours.
 * IsLineOnTopLine first merges collinear top line points with GetNotAlignedPointsFromTopLinePart,
 * then tests the line against the remaining segments.
 */
using System.Collections.Generic;
using Clipper2Lib;
using FormulasLibrary;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModelAnalyzer;

namespace ParatiePlus.Util
{
    public class SeepageUtil
    {
        /// <summary>
        /// Returns one list per input contour at the same index, so positions match pointsList.
        /// Example: points A, B, C give lines A-B, B-C and the closing C-A.
        /// </summary>
        public static List<List<SeepageLine>> GetSeepageLines(List<List<PointXZ>> pointsList)
        {
            List<List<SeepageLine>> seepageLines = new List<List<SeepageLine>>();
            int id = 0;

            foreach (List<PointXZ> contour in pointsList)
            {
                seepageLines.Add(new List<SeepageLine>());

                // A contour of two points or fewer gets an empty list but still takes its index,
                // keeping the later lists aligned.
                if (contour.Count > 2)
                {
                    for (int i = 0; i < contour.Count - 1; i++)
                    {
                        // seepage line(i, i + 1) contour
                        // can close either in clockwise or counter clockwise order

                        SeepagePoint p1 = new SeepagePoint(contour[i]);
                        SeepagePoint p2 = new SeepagePoint(contour[i + 1]);
                        SeepageLine line = new SeepageLine { P1 = p1, P2 = p2 };

                        seepageLines[id].Add(line);
                    }

                    // seepage line(n, 1) contour
                    // can close either in clockwise or counter clockwise order

                    SeepagePoint pn = new SeepagePoint(contour[contour.Count - 1]);
                    // The closing segment joins the last point back to the first, so the ring is
                    // closed whichever way the points run.
                    SeepagePoint p1n = new SeepagePoint(contour[0]);
                    SeepageLine linen = new SeepageLine { P1 = pn, P2 = p1n };

                    seepageLines[id].Add(linen);
                }

                id++;
            }
            return seepageLines;
        }

        /// <summary>
        /// Works in input order: a contour not yet claimed becomes the external contour of a new
        /// surface and claims every later unclaimed contour for which Surface1ContainsSurface2(i,
        /// j) is true, adding it as an inner contour. Claimed contours are skipped as outer
        /// candidates, and each contour is only tested against later ones. Example: two identical
        /// contours give one surface whose inner list holds the second.
        /// </summary>
        public static List<SeepageSurface> GetSeepageSurfaces(List<List<PointXZ>> pointsList)
        {
            List<SeepageSurface> surfaceList = new List<SeepageSurface>();
            List<int> hasAssignedAsInnerPart = new List<int>();

            for (int i = 0; i < pointsList.Count; i++)
            {
                if (!hasAssignedAsInnerPart.Contains(i))
                {
                    SeepageSurface surface = new SeepageSurface();
                    surface.ExternalContour = GetContour(pointsList[i]);

                    for (int j = i + 1; j < pointsList.Count; j++)
                    {
                        if (!hasAssignedAsInnerPart.Contains(j))
                        {
                            // Check if surface i contains surface j
                            List<PointXZ> firstContour = pointsList[i];
                            List<PointXZ> secondContour = pointsList[j];
                            bool surface1_contains_surface2 = Surface1ContainsSurface2(firstContour, secondContour);

                            // Assign as inner
                            if (surface1_contains_surface2)
                            {
                                hasAssignedAsInnerPart.Add(j);
                                surface.InnerContour.Add(GetContour(pointsList[j]));
                            }
                        }
                    }
                    surfaceList.Add(surface);
                }
            }
            return surfaceList;
        }

        /// <summary>
        /// Returns true when clipping the second contour's area away from the first's leaves no
        /// path, i.e. no area of the first lies outside the second; any leftover path gives false.
        /// Identical contours therefore give true.
        /// </summary>
        public static bool Surface1ContainsSurface2(List<PointXZ> firstContour, List<PointXZ> secondContour)
        {
            PathD path1 = GetPointList(firstContour);
            PathD path2 = GetPointList(secondContour);

            PathsD clipResult = new PathsD();
            PathsD path1list = new PathsD();
            path1list.Add(path1);

            PathsD path2list = new PathsD();
            path2list.Add(path2);

            // The non-zero fill rule decides what counts as inside, and Clipper2 rounds
            // coordinates to ModelAnalyzerConstants.PrecisionForClipper2 decimal places before
            // clipping.
            clipResult = Clipper.Difference(path1list, path2list, Clipper2Lib.FillRule.NonZero, ModelAnalyzerConstants.PrecisionForClipper2);

            if (clipResult != null && clipResult.Count > 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Maps each point's X and Z to the path's X and Y in the same order, so Clipper works in
        /// the XZ plane.
        /// </summary>
        private static PathD GetPointList(List<PointXZ> contour)
        {
            PathD path = new PathD();

            foreach (PointXZ point in contour)
            {
                PointD pointD = new PointD(point.X, point.Z);
                path.Add(pointD);
            }

            return path;
        }

        /// <summary>
        /// Builds one closed ring the same way GetSeepageLines does; fewer than three points give
        /// an empty list.
        /// </summary>
        private static List<SeepageLine> GetContour(List<PointXZ> points)
        {
            List<SeepageLine> contour = new List<SeepageLine>();

            if (points.Count > 2)
            {
                for (int i = 0; i < points.Count - 1; i++)
                {
                    // seepage line(i, i + 1) contour
                    // can close either in clockwise or counter clockwise order

                    SeepagePoint p1 = new SeepagePoint(points[i]);
                    SeepagePoint p2 = new SeepagePoint(points[i + 1]);
                    SeepageLine line = new SeepageLine { P1 = p1, P2 = p2 };

                    contour.Add(line);
                }

                // seepage line(n, 1) contour
                // can close either in clockwise or counter clockwise order

                SeepagePoint pn = new SeepagePoint(points[points.Count - 1]);
                SeepagePoint p1n = new SeepagePoint(points[0]);
                SeepageLine linen = new SeepageLine { P1 = pn, P2 = p1n };

                contour.Add(linen);
            }

            return contour;
        }


        /// <summary>
        /// Passes the regions to the filtration service with true as its last argument; the two
        /// lists are passed by ref, so the service may fill or replace them.
        /// </summary>
        public static void GetPointsAndLinesLists(List<SeepageRegion> regions, ref List<SeepagePoint> resultPoints,
            ref List<SeepageLine> resultLine)
        {
            ServiceLocator.FiltrationService.GetPointsAndLinesLists(regions, ref resultPoints, ref resultLine, true);
        }

        /// <summary>
        /// Returns true as soon as GeometryUtil.onSegment accepts both ends of the line for one and
        /// the same merged segment of any top line part; ends accepted only by different segments
        /// give false.
        /// </summary>
        public static bool IsLineOnTopLine(SeepageLine line, TopLine topLine)
        {
            double tol = FormulasLibrary.FormulasLibrary.Tolerance;
            PointXZ p1 = line.P1;
            PointXZ p2 = line.P2;

            foreach (TopLinePart part in topLine.TopLineParts)
            {
                List<PointXZ> pointsList = GetNotAlignedPointsFromTopLinePart(part);
                for (int i = 0; i < pointsList.Count - 1; i++)
                {
                    PointXZ pi = pointsList[i];
                    PointXZ pj = pointsList[i + 1];
                    if (GeometryUtil.onSegment(pi, pj, p1, false) && GeometryUtil.onSegment(pi, pj, p2, false))
                        return true;
                }
            }
            return false;
        }
        public static List<PointXZ> GetNotAlignedPointsFromTopLinePart(TopLinePart topLinePart)
            {
            // Works on a copy, so the top line part's own point list is left unchanged.
            List<PointXZ> points = new List<PointXZ>(topLinePart.Points);

            //remove all the aligned points except the first and last one
            bool isFinished = false;
            while (!isFinished)
            {

                bool anyRemoved = false;
                // Each pass removes at most one middle point, the first whose two adjacent
                // coeffAng values differ by less than 0.001, then restarts; the loop ends after a
                // pass that removes nothing. The first and last points are never removed. Example:
                // values 0.5 and 0.5004 differ by 0.0004, so the middle point is dropped.
                for (int i = 0; i < points.Count - 2; i++)
                {
                    PointXZ pi = points[i];
                    PointXZ pij = points[i + 1];
                    PointXZ pj = points[i + 2];
                    double coeffAng1 = GeometryUtil.coeffAng(pi, pij);
                    double coeffAng2 = GeometryUtil.coeffAng(pij, pj);
                    if (System.Math.Abs(coeffAng1 - coeffAng2) < 0.001)
                    {
                        anyRemoved = true;
                        points.RemoveAt(i + 1);
                        break;
                    }
                }
                if (!anyRemoved)
                {
                    isFinished = true;
                }
            }

            return points;
        }

        /// <summary>
        /// Checks both ends, with X against minY..maxY and Z against minZ..maxZ, each range widened
        /// by 0.0005 on both sides; any end outside gives false. Example: with maxY 10, an end at X
        /// 10.0004 passes but one at 10.0006 fails.
        /// </summary>
        public static bool IsLineInBoundaries(SeepageLine line, double minY, double maxY, double minZ, double maxZ)
        {
            double tol = 0.0005;
            if (line.P1.X.Value.Value < minY - tol || line.P1.X.Value.Value > maxY + tol)
            {
                return false;
            }

            if (line.P1.Z.Value.Value < minZ - tol || line.P1.Z.Value.Value > maxZ + tol)
            {
                return false;
            }

            if (line.P2.X.Value.Value < minY - tol || line.P2.X.Value.Value > maxY + tol)
            {
                return false;
            }

            if (line.P2.Z.Value.Value < minZ - tol || line.P2.Z.Value.Value > maxZ + tol)
            {
                return false;
            }

            return true;
        }
    }
}
