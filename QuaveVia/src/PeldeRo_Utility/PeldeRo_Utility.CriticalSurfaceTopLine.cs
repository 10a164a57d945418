/*
 * Geometry helpers that fit slope-stability critical surfaces to a stage's top line, which is the
 * ground profile held as parts of ordered points. DefineSlopeStabilitySurface picks two boundary
 * points from an intersection list according to where the ground lies at a slice point. In grid
 * search it may then test depth through IsCriticalSurfaceTooThick, which samples top-line points
 * between the boundaries via FindTopLinePointsInCorrectIntervals and GetZOnTopLineByX and measures
 * each against the circle, before asking IsCriticalSurfaceAdmittable. Other helpers detect
 * vertical top-line steps, snap a point onto the top line, build the top-of-slice list that
 * matches bottom slice points, and read a surface's Z at an X for circular or polyline surfaces.
 * All methods are static and keep no state; CalculateSliceListTop is the one that changes an
 * argument, by inserting into the bottom slice list.
 */
using System;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using FormulasLibrary;
using System.Collections.Generic;
using static System.Math;
using static FormulasLibrary.FormulasLibrary;
using Clipper2Lib;

namespace QuaveVia.PeldeRo_Utility
{
    public partial class PeldeRo_Utility
    {
        // Convert angle from radian to degree
        public static double ConvertAngleFromRadiantToDegree(PhysicalAngle angleDegree)
        {
            // Equality is exact, so only a value whose conversion gives exactly 180 becomes 0;
            // other values pass through as radians times 180 over pi, e.g. PI/4 gives 45.
            if(angleDegree.Value.Value * 180 / PI == 180d)
            {
                // A straight angle is therefore reported as 0 degrees.
                return 0d;
            }

            return angleDegree.Value.Value * 180 / PI;
        }

        /// <summary>
        /// Calculate the intersection between the given critical surface and the structure body surface. It is used in the stability Stage
        /// </summary>
        /// <param name="criticalSurface">It is the given critical surface</param>
        /// <param name="IntersectionList">It is the list of intersection points</param>
        /// <param name="SliceList">It is the list of slice points</param>
        /// <param name="Stage">It is the current Stage</param>
        /// <param name="dontCheckTopLineEndPoints">If true, the thickness check of the critical surface is skipped</param>
        public static List<PointXZ> DefineSlopeStabilitySurface(CriticalSurface criticalSurface, List<PointXZ> IntersectionList, List<PointXZ> SliceList, Stage Stage, bool dontCheckTopLineEndPoints)
        {
            // The ground height is read at the X of SliceList[1]. If the ground there is at or
            // above SliceList[1], IntersectionList[0] and [1] become the boundaries; otherwise [1]
            // and [2] do. With fewer than two slice points, or when no segment holds the crossing,
            // nothing is added and the surface is rejected with null.
            List<PointXZ> criticalsurface = new List<PointXZ>();
            // Start ends the segment loop of the part where boundaries were found; the loop over
            // parts then moves on to the next part.
            bool Start = false;
            if (SliceList.Count >= 2)
                foreach (var item in Stage.TopLine.TopLineParts)
                {
                    // Each pair of consecutive points in a part is one segment, so a part with a
                    // single point adds no segments.
                    for (int i = 0; i < item.Points.Count - 1; i++)
                    {

                        PointXZ a = item.Points[i];
                        PointXZ b = item.Points[i + 1];
                        PointXZ crossing = new PointXZ();
                        // The Z values are compared exactly. On a horizontal segment the slice
                        // point itself is used as the crossing, so the Z test below passes and
                        // IntersectionList[0] and [1] are taken whenever OnSegment accepts it.
                        if (a.Z.Value.Value == b.Z.Value.Value)
                        {
                            crossing = SliceList[1];
                        }
                        else
                        {
                            // The crossing is the ground point that Intersect gives on segment a-b
                            // at the X of SliceList[1].
                            crossing = Intersect(a, b, SliceList[1].X.Value.Value);
                        }

                        if (IsValidPointXZ(crossing))
                        {
                            // A crossing that lies outside the segment adds nothing; the scan goes
                            // on to the next segment.
                            if (OnSegment(a, b, crossing))
                            {

                                // Example: with the ground at Z 12 and SliceList[1] at Z 10, the
                                // first two intersections are the boundaries; with the ground at Z
                                // 8, the second and third are used, which needs at least three
                                // intersections.
                                if (crossing.Z.Value.Value >=
                                    SliceList[1].Z.Value.Value)
                                {
                                    criticalsurface.Add(IntersectionList[0]);
                                    criticalsurface.Add(IntersectionList[1]);
                                    Start = true;
                                }
                                else
                                {
                                    // With only two intersections and the ground below the slice
                                    // point, nothing is added and Start stays false, so the scan
                                    // continues.
                                    if (IntersectionList.Count >= 3)
                                    {
                                        criticalsurface.Add(IntersectionList[1]);
                                        criticalsurface.Add(IntersectionList[2]);
                                        Start = true;
                                    }
                                }
                            }
                            // This test sits inside the validity check, so an invalid crossing
                            // never ends the scan.
                            if (Start)
                            {
                                break;
                            }
                        }
                    }
                }

            // Fewer than two boundaries means the top line never bracketed the slice point.
            if (criticalsurface.Count < 2)
                return null;

            // The thickness retry runs only for the grid search, and only when the end-point
            // check is not skipped. When the first boundaries fail it, IntersectionList[1] and [2]
            // are tried instead. Admissibility is then checked against these new boundaries.
            if (Stage.SlopeStabilityAnalysisProperty.CriticalSurfaceMethod == CriticalSurfaceMethodTypeEnum.ITERATIVE_SEARCH_GRID && !dontCheckTopLineEndPoints && IsCriticalSurfaceTooThick(Stage, criticalsurface, criticalSurface))
            {
                // The retry needs a third intersection; without it the surface is rejected
                // outright.
                if (IntersectionList.Count >= 3)
                {


                    criticalsurface = new List<PointXZ>() { IntersectionList[1], IntersectionList[2] };

                    // The retry pair is returned only if it passes both the depth test and the
                    // admissibility test. For a circular surface, admissibility throws rather than
                    // returning false, so a failure here propagates as an exception.
                    if (!IsCriticalSurfaceTooThick(Stage, criticalsurface, criticalSurface) && IsCriticalSurfaceAdmittable(Stage, criticalSurface, IntersectionList[1], IntersectionList[2]))
                    {
                        return criticalsurface;
                    }

                    return null;

                }


                return null;
            }
            else
            {
                // This reads the first two boundary points that the top line scan added.
                if (IsCriticalSurfaceAdmittable(Stage, criticalSurface, criticalsurface[0], criticalsurface[1]))
                {
                    // The returned list holds the two boundary points, plus any points that later
                    // top-line parts added during the scan.
                    return criticalsurface;
                }
                return null;

            }


        }


        // Check if segment of critical surface is too thick, that is if its maximum thickness is smaller than Dmin
        public static bool IsCriticalSurfaceTooThick(Stage stage, List<PointXZ> correctBoundary, CriticalSurface criticalSurface)
        {
            // Dmin is the least depth that the surface must reach below the ground somewhere
            // between its boundaries.
            double dmin = stage.SlopeStabilityAnalysisProperty.DminForMinRadiusGrid.Value.Value;
            // This list is never empty: when no top-line point falls between the boundaries, a
            // midpoint sample is supplied.
            var tlPointsInCorrectBoundaries = FindTopLinePointsInCorrectIntervals(correctBoundary, stage);
            // It starts at double.MinValue so that even a negative depth, meaning the ground point
            // lies outside the circle, becomes the maximum.
            double maxThickness = double.MinValue;
            foreach (var item in tlPointsInCorrectBoundaries)
            {
                // Example: radius 10, centre (0,0), ground point at distance 8 from the centre
                // gives depth 2; with Dmin 3 that depth is too small.
                var h = CalculateDistanceFromTopLineToCriticalSurface(stage, criticalSurface, item);
                if (h >= maxThickness)
                {
                    maxThickness = h;
                }
            }

            // The result is true when the deepest sample stays below Dmin, i.e. the sliding mass
            // is too shallow; a surface whose depth reaches Dmin gives false.
            if (maxThickness < dmin)
            {
                return true;
            }

            return false;
        }

        public static bool IsCriticalSurfaceAdmittable(Stage stage, CriticalSurface cs, PointXZ pointLeft, PointXZ pointRight)
        {
            // Only circular surfaces are tested; every other surface is admitted.
            if (IsCriticalSurfaceCircular(cs))
            {
                var r = cs.Radius.Value.Value;
                var xc = cs.X.Value.Value;
                var zc = cs.Z.Value.Value;
                // The circle's two ends are taken at the height of its centre, at X minus and plus
                // the radius.
                var csStartPoint = new PointXZ(xc - r, zc);
                var csEndPoint = new PointXZ(xc + r, zc);

                // Both circle ends must be at or above the Z of their boundary points. Only Z is
                // compared; the boundaries' X values play no part.
                if (csStartPoint.Z.Value.Value >= pointLeft.Z.Value.Value)
                {
                    if (csEndPoint.Z.Value.Value >= pointRight.Z.Value.Value)
                    {
                        return true;
                    }
                }

                // A failing circle raises an exception instead of returning false.
                throw new Exception("Start point or end point not admissible");
            }

            return true;

        }

        public static double CalculateDistanceFromTopLineToCriticalSurface(Stage stage, CriticalSurface criticalSurface, PointXZ point)
        {

            // Any missing centre coordinate or radius, as on a polyline surface, makes the result
            // 0.
            if (criticalSurface.X != null)
            {

                if (criticalSurface.X.Value.HasValue && criticalSurface.Z != null)
                {
                    if (criticalSurface.Z.Value.HasValue && criticalSurface.Radius != null)
                    {
                        if (criticalSurface.Radius.Value.HasValue)
                        {
                            // The result is the radius minus the distance from the centre, so it
                            // is positive inside the circle. Example: centre (5,20), radius 10,
                            // point (5,14) gives 10 minus 6, which is 4.
                            return criticalSurface.Radius.Value.Value -
                               Sqrt(Pow(criticalSurface.X.Value.Value - point.X.Value.Value, 2) +
                               Pow(criticalSurface.Z.Value.Value - point.Z.Value.Value, 2));
                        }
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Finds the points of the topline which lie in the interval
        /// between the critical surface boundaries
        /// </summary>
        /// <param name="list">Critical surface boundaries</param>
        /// <param name="stage">Current stage</param>
        public static List<PointXZ> FindTopLinePointsInCorrectIntervals(List<PointXZ> list, Stage stage)
        {
            var output = new List<PointXZ>();
            foreach (var item in stage.TopLine.TopLineParts)
            {
                foreach (var point in item.Points)
                {
                    // The X range is inclusive at both ends and assumes list[0] is the left
                    // boundary; if list[0].X exceeds list[1].X, no point passes and the midpoint
                    // fallback is used.
                    if (point.X.Value.Value <= list[1].X.Value.Value)
                    {
                        if (point.X.Value.Value >= list[0].X.Value.Value)
                        {
                            // Contains keeps a point shared by two parts, such as a join, from
                            // being sampled twice.
                            if (!output.Contains(point))
                            {
                                output.Add(point);
                            }
                        }
                    }
                }
            }

            if (output.Count == 0)
            {
                // Example: boundaries at X 2 and 8 give a single sample at X 5, with its Z read
                // from the top line.
                var midX = (list[1].X.Value.Value + list[0].X.Value.Value) / 2;
                var midZ = GetZOnTopLineByX(stage.TopLine, midX);
                output.Add(new PointXZ(midX, midZ));
            }

            return output;
        }

        public static double GetZOnTopLineByX(TopLine topLine, double x)
        {
            double z = 0;
            foreach (var item in topLine.TopLineParts)
            {
                // A part is skipped when x lies outside the X span of its first and last points,
                // which works whichever way the part runs.
                if (x < Math.Min(item.Points[0].X.Value.Value, item.Points[item.Points.Count - 1].X.Value.Value))
                {
                    continue;
                }

                if (x > Math.Max(item.Points[0].X.Value.Value, item.Points[item.Points.Count - 1].X.Value.Value))
                {
                    continue;
                }

                // The first segment whose X span holds x gives the result, so at a shared vertex
                // the earlier segment wins.
                for (int i = 0; i < item.Points.Count - 1; i++)
                {
                    if (x < Math.Min(item.Points[i].X.Value.Value, item.Points[i + 1].X.Value.Value))
                    {
                        continue;
                    }

                    if (x > Math.Max(item.Points[i].X.Value.Value, item.Points[i + 1].X.Value.Value))
                    {
                        continue;
                    }

                    var point = Intersect(item.Points[i], item.Points[i + 1], x);
                    return point.Z.Value.Value;
                }
            }
            // When no part covers x, 0 is returned rather than an error.
            return z;
        }


        public static bool TiebackOnVerticalTopLine(Stage stage, double x)
        {
            var tl = stage.TopLine;
            // pointPrev carries the last point of a part so that a vertical step formed at the
            // join with the next part's first point is found too.
            PointXZ pointPrev = null;
            foreach (var item in tl.TopLineParts)
            {
                if (pointPrev != null)
                {
                    // A join counts as vertical when both points share X exactly but differ in Z,
                    // and it matches only when that X equals x exactly.
                    if (pointPrev.X.Value.Value == item.Points[0].X.Value.Value && pointPrev.Z.Value.Value != item.Points[0].Z.Value.Value)
                    {
                        if (pointPrev.X.Value.Value == x)
                        {
                            return true;
                        }
                    }

                    // The carried point is cleared once it has been checked, so each join is
                    // tested once.
                    pointPrev = null;
                }

                for (int i = 0; i < item.Points.Count - 1; i++)
                {
                    // A vertical step inside a part is found the same way: two consecutive points
                    // with equal X and different Z.
                    if (item.Points[i].X.Value.Value == item.Points[i + 1].X.Value.Value && item.Points[i].Z.Value.Value != item.Points[i + 1].Z.Value.Value)
                    {
                        if (item.Points[i].X.Value.Value == x)
                        {
                            return true;
                        }
                        else
                        {
                            continue;
                        }
                    }

                    // The last point is carried on the final segment's pass; a part with one point
                    // has no pass, so it carries nothing.
                    if (i + 1 == item.Points.Count - 1)
                    {
                        pointPrev = item.Points[item.Points.Count - 1];
                    }
                }
            }

            return false;
        }
        public static bool DragPointIntersectVerticalTopLine(Stage stage, PointXZ start, PointXZ end)
        {
            var tl = stage.TopLine;
            // The scan mirrors TiebackOnVerticalTopLine, testing the segment start-end against
            // each vertical step instead of a single X.
            PointXZ pointPrev = null;
            foreach (var item in tl.TopLineParts)
            {
                if (pointPrev != null)
                {
                    if (pointPrev.X.Value.Value == item.Points[0].X.Value.Value && pointPrev.Z.Value.Value != item.Points[0].Z.Value.Value)
                    {
                        // A result from GetInternalIntersectionPoint whose X is not null counts as
                        // a crossing of the drag segment with this join.
                        var intIsInternal = GetInternalIntersectionPoint(pointPrev, item.Points[0], start, end);
                        if (intIsInternal.X != null)
                        {
                            return true;
                        }
                    }

                    pointPrev = null;
                }

                for (int i = 0; i < item.Points.Count - 1; i++)
                {
                    if (item.Points[i].X.Value.Value == item.Points[i + 1].X.Value.Value && item.Points[i].Z.Value.Value != item.Points[i + 1].Z.Value.Value)
                    {
                        // The same crossing test is applied to each vertical step inside a part.
                        var intIsInternal = GetInternalIntersectionPoint(item.Points[i], item.Points[i + 1], start, end);
                        if (intIsInternal.X != null)
                        {
                            return true;
                        }
                    }

                    if (i + 1 == item.Points.Count - 1)
                    {
                        pointPrev = item.Points[item.Points.Count - 1];
                    }
                }
            }

            return false;
        }

        public static PointXZ GetPointOnTopLineByPoint(TopLine topLine, PointXZ tpPoint)
        {

            bool intersectFound = false;
            // If no segment brackets the point, the projection stays a default PointXZ.
            PointXZ projIntersection = new PointXZ();
            foreach (TopLinePart topLinePart in topLine.TopLineParts)
            {
                for (int i = 0; i < topLinePart.Points.Count - 1; i++)
                {
                    var point1 = topLinePart.Points[i];
                    var point2 = topLinePart.Points[i + 1];

                    // A segment matches only when its first point is left of or at the point's X
                    // and its second is right of or at it, so a segment drawn right to left never
                    // matches here.
                    if (tpPoint.X >= point1.X && tpPoint.X <= point2.X)
                    {
                        // The projection is the top-line point straight above or below the given
                        // point, at its X.
                        projIntersection = Intersect(point1, point2, tpPoint.X.Value.Value);
                        intersectFound = true;
                        break;
                    }
                }

                if (intersectFound)
                {
                    break;
                }
            }

            PointXZ vertIntersection;
            vertIntersection = new PointXZ();
            // The join between the first two parts is a vertical step; a second candidate on that
            // step is chosen by Z.
            if (topLine.TopLineParts.Count >= 2)
            {
                PointXZ breakPointLeft = topLine.TopLineParts[0].Points[topLine.TopLineParts[0].Points.Count - 1];
                PointXZ breakPointRight = topLine.TopLineParts[1].Points[0];

                double leftDiff = tpPoint.Z - breakPointLeft.Z;
                double rightDiff = tpPoint.Z - breakPointRight.Z;

                // Within tolerance of a break point's Z, that break point itself is taken.
                if (Abs(leftDiff) < PelderoConstants.Tolerance)
                {
                    vertIntersection = breakPointLeft;
                }
                else if (Abs(rightDiff) < PelderoConstants.Tolerance)
                {
                    vertIntersection = breakPointRight;
                }
                else if (leftDiff * rightDiff < 0)
                {
                    vertIntersection = new PointXZ(breakPointLeft.X.Value.Value, tpPoint.Z.Value.Value);
                }
                else if (Abs(leftDiff) < Abs(rightDiff))
                {
                    vertIntersection = breakPointLeft;
                }
                else
                {
                    vertIntersection = breakPointRight;
                }
            }

            PointXZ vertIntersection1;
            vertIntersection1 = vertIntersection;
            // A third part gives a second join, tested by the same rules.
            if (topLine.TopLineParts.Count >= 3)
            {
                PointXZ breakPointLeft = topLine.TopLineParts[1].Points[topLine.TopLineParts[1].Points.Count - 1];
                PointXZ breakPointRight = topLine.TopLineParts[2].Points[0];

                double leftDiff = tpPoint.Z - breakPointLeft.Z;
                double rightDiff = tpPoint.Z - breakPointRight.Z;

                if (Abs(leftDiff) < PelderoConstants.Tolerance)
                {
                    vertIntersection1 = breakPointLeft;
                }
                else if (Abs(rightDiff) < PelderoConstants.Tolerance)
                {
                    vertIntersection1 = breakPointRight;
                }
                else if (leftDiff * rightDiff < 0)
                {
                    vertIntersection1 = new PointXZ(breakPointLeft.X.Value.Value, tpPoint.Z.Value.Value);
                }
                else if (Abs(leftDiff) < Abs(rightDiff))
                {
                    vertIntersection1 = breakPointLeft;
                }
                else
                {
                    vertIntersection1 = breakPointRight;
                }
            }

            // The nearer of the two join candidates is kept, measured by getR of the difference.
            if ((vertIntersection1 - tpPoint).getR() < (vertIntersection - tpPoint).getR())
            {
                vertIntersection = vertIntersection1;
            }

            // The vertical projection is returned only if it is strictly nearer than the join
            // candidate; a tie goes to the join.
            if ((projIntersection - tpPoint).getR() < (vertIntersection - tpPoint).getR())
            {
                return projIntersection;
            }
            else
            {
                return vertIntersection;
            }
        }

        /// <summary>
        /// Calculate the SliceListTop
        /// </summary>
        /// <param name="stage">It is the current stage</param>
        /// <param name="sliceListBottom">It is the current SliceListBottom</param>
        public static List<PointXZ> CalculateSliceListTop(Stage stage, List<PointXZ> sliceListBottom)
        {
            List<PointXZ> intersectionListTop = new List<PointXZ>();
            // Each bottom slice point is projected vertically onto every non-vertical top-line
            // segment, so one X can yield several top points.
            for (int i = 0; i < sliceListBottom.Count; i++)
            {
                bool normalIntercepted = false;
                foreach (var item in stage.TopLine.TopLineParts)
                {
                    for (int j = 0; j < item.Points.Count - 1; j++)
                    {

                        PointXZ a = item.Points[j];
                        PointXZ b = item.Points[j + 1];
                        PointXZ point;
                        if (a.X.Value.Value != b.X.Value.Value)
                        {
                            point = Intersect(a, b, sliceListBottom[i].X.Value.Value);
                            if (OnSegment(a, b, point))
                            {
                                intersectionListTop.Add(new PointXZ(point));
                                // A hit on an inner segment of a part ends the search over parts
                                // for this slice point; hits on a part's first or last segment,
                                // near its joins, let later parts add more.
                                if (j != 0 && j != item.Points.Count - 2)
                                {
                                    normalIntercepted = true;
                                }
                            }
                        }
                    }
                    if (normalIntercepted)
                    {
                        break;
                    }
                }
            }

            for (int i = 0; i < intersectionListTop.Count - 1; i++)
            {
                // Near-coincident neighbours, within tolerance, are thinned: the second is removed
                // when the bottom point at that X is followed by a different X, i.e. the bottom
                // has no vertical pair there.
                if ((intersectionListTop[i] - intersectionListTop[i + 1]).getR()
                    < PelderoConstants.Tolerance)
                {
                    for (int j = 0; j < sliceListBottom.Count - 1; j++)
                    {
                        if (sliceListBottom[j].X.Value.Value == intersectionListTop[i].X.Value.Value)
                        {
                            if (sliceListBottom[j].X.Value.Value != sliceListBottom[j + 1].X.Value.Value)
                            {
                                intersectionListTop.RemoveAt(i + 1);
                                break;
                            }
                        }
                    }
                }
            }

            // At least two top points are needed here, because index 1 is read before any check.
            int counter = 1;
            do
            {
                if (intersectionListTop[counter].X.Value.Value == intersectionListTop[counter - 1].X.Value.Value)
                {
                    // Only at the first or last pair are two top points with the same X merged,
                    // keeping the higher Z; counter is not advanced, so the new pair at that
                    // position is checked again.
                    if (counter == 1 || counter == intersectionListTop.Count - 1)
                    {
                        if (intersectionListTop[counter].Z > intersectionListTop[counter - 1].Z)
                        {
                            intersectionListTop.RemoveAt(counter - 1);
                        }
                        else
                        {
                            intersectionListTop.RemoveAt(counter);
                        }
                        continue;
                    }
                }

                counter++;
            }
            while (counter < intersectionListTop.Count);


            // When top points still outnumber bottom points, each inner vertical pair on top gets
            // a matching repeat of the bottom point, which is inserted into the caller's list.
            if (intersectionListTop.Count > sliceListBottom.Count)
            {
                for (int i = 1; i < intersectionListTop.Count - 2; i++)
                {
                    if (intersectionListTop[i].X.Value.Value == intersectionListTop[i + 1].X.Value.Value)
                    {
                        if (sliceListBottom[i].X.Value.Value != sliceListBottom[i + 1].X.Value.Value)
                        {
                            sliceListBottom.Insert(i + 1, sliceListBottom[i]);
                        }
                    }
                }
            }

            // The ends are snapped to the bottom ends when they lie within tolerance, so the first
            // and last slices close exactly on the surface.
            if ((intersectionListTop[intersectionListTop.Count - 1] - sliceListBottom[sliceListBottom.Count - 1]).getR()
            < PelderoConstants.Tolerance)
            {
                intersectionListTop[intersectionListTop.Count - 1] = sliceListBottom[sliceListBottom.Count - 1];
            }
            if ((intersectionListTop[0] - sliceListBottom[0]).getR()
                < PelderoConstants.Tolerance)
            {
                intersectionListTop[0] = sliceListBottom[0];
            }


            return intersectionListTop;

        }

        public static double GetZMinOnCircleByX(double xc, double zc, double r, double x)
        {
            // Only the lower half of the circle is used, which is where a slip surface lies under
            // its centre.
            double xDiff = Abs(x - xc);

            if (xDiff > r)
            {
                // An X outside the circle's span has no point on it.
                throw new NotSupportedException("GetZMinOnCircleByX called with invalid X value");
            }

            // Example: centre (0,0), radius 5 and x 3 give -4.
            return zc - Sqrt(r * r - xDiff * xDiff);
        }

        public static double GetZOnGenericSurfaceByX(List<PointXZ> genericSurface, double x)
        {
            // An X outside every segment gets the higher of the two end Zs.
            double z = Max(genericSurface[0].Z.Value.Value, genericSurface[genericSurface.Count - 1].Z.Value.Value);

            // The loop does not stop at a match, so when x sits on a shared vertex the later
            // segment sets the result.
            for (int i = 0; i < genericSurface.Count - 1; i++)
            {
                // The X bounds assume the points run left to right.
                if (x > genericSurface[i + 1].X.Value.Value)
                {
                    continue;
                }

                if (x < genericSurface[i].X.Value.Value)
                {
                    continue;
                }

                var coeffAng = CoeffAng(genericSurface[i], genericSurface[i + 1]);
                var termNoto = TermNoto(genericSurface[i], coeffAng);
                // Z is read from the segment's line as coeffAng times x plus termNoto.
                z = coeffAng * x + termNoto;
            }

            return z;
        }

        public static double GetZOnSurfaceByX(CriticalSurface surface, double x)
        {
            // An empty point list marks a circular surface, read from its centre and radius;
            // otherwise the polyline is used.
            if (surface.GenericCriticalSurface.Count == 0)
            {
                return GetZMinOnCircleByX(surface.X.Value.Value, surface.Z.Value.Value, surface.Radius.Value.Value, x);
            }
            else
            {
                return GetZOnGenericSurfaceByX(surface.GenericCriticalSurface, x);
            }
        }

    }
}
