using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using System;
using System.Collections.Generic;

namespace ParatiePlus.Service.Engine
{
    public partial class FiltrationService : IFiltrationService
    {
        /// <summary>
        /// For a well point, excess pressure is set on edges along all four sides of the box.
        /// Otherwise it is set only on the two vertical sides up to waterLevel and on the bottom
        /// side. Every match writes the same value, so an edge that matches twice gets the same
        /// result.
        /// </summary>
        private void SetWellPointConditionOnLine(SeepageLine line, WellPoint wellPoint, double minX, double maxX, double minZ, double maxZ, double zwt, double waterLevel)
        {
            if (wellPoint.IsWellPoint)
            {
                if (SeepageUtil.IsLineInBoundaries(line, minX, minX, minZ, maxZ))
                    line.ExcessPressure = CalculateExcessPressure(zwt, waterLevel);
                if (SeepageUtil.IsLineInBoundaries(line, maxX, maxX, minZ, maxZ))
                    line.ExcessPressure = CalculateExcessPressure(zwt, waterLevel);
                if (SeepageUtil.IsLineInBoundaries(line, minX, maxX, minZ, minZ))
                    line.ExcessPressure = CalculateExcessPressure(zwt, waterLevel);
                if (SeepageUtil.IsLineInBoundaries(line, minX, maxX, maxZ, maxZ))
                    line.ExcessPressure = CalculateExcessPressure(zwt, waterLevel);
            }
            else
            {
                if (SeepageUtil.IsLineInBoundaries(line, minX, minX, minZ, waterLevel))
                    line.ExcessPressure = CalculateExcessPressure(zwt, waterLevel);
                if (SeepageUtil.IsLineInBoundaries(line, maxX, maxX, minZ, waterLevel))
                    line.ExcessPressure = CalculateExcessPressure(zwt, waterLevel);
                if (SeepageUtil.IsLineInBoundaries(line, minX, maxX, minZ, minZ))
                    line.ExcessPressure = CalculateExcessPressure(zwt, waterLevel);
            }
        }

        private void SetWaterPointCondition(ref List<SeepageRegion> regions, Stage stage, double x, double zwtSide, double zwt)
        {
            double excessPrsSide = CalculateExcessPressure(zwt, zwtSide);

            foreach (SeepageRegion region in regions)
            {
                foreach (SeepageSurface surface in region.Surfaces)
                {
                    foreach (SeepageLine line in surface.ExternalContour)
                    {
                        // Only P1 of each edge is compared, using the library's tolerant
                        // comparison instead of exact equality.
                        if (FormulasLibrary.FormulasLibrary.AreNumberSimilar((line.P1.X).Value.Value, x))
                        {
                            if (FormulasLibrary.FormulasLibrary.AreNumberSimilar((line.P1.Z).Value.Value, zwtSide))
                            {
                                line.P1.ExcessPressure = new PhysicalPressure(CalculateExcessPressure(zwt, zwtSide));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only enabled entries that are not well points add two points at their water elevation.
        /// Their points are inserted into every surface's outer contour.
        /// </summary>
        private void IntegrateListWithWellPointsWaterLevels(ref List<SeepageRegion> regions, Stage stage)
        {
            Water water = stage.Water;
            // With no water defined in the stage, the contours are left unchanged.
            if (water != null)
            {
                foreach (SeepageRegion region in regions)
                {
                    Soil soil = region.SoilLayer.Soil;
                    foreach (SeepageSurface surface in region.Surfaces)
                    {
                        List<SeepageLine> polygon = surface.ExternalContour;
                        foreach (WellPoint wellPoint in water.WellPointList)
                        {
                            if (wellPoint.IsEnabled && !wellPoint.IsWellPoint)
                            {
                                List<SeepageLine> polygonFinal = UpdatedPointsList(polygon, wellPoint);
                                // A longer list means at least one edge was split. Otherwise the
                                // current contour is kept and the next well point works on it.
                                if (polygonFinal.Count > polygon.Count)
                                {
                                    surface.ExternalContour = polygonFinal;
                                    polygon = polygonFinal;
                                }
                            }
                        }
                    }
                }
            }
        }

        private void IntegrateListWithWellPointWaterLevelOnSlopeSide(ref List<SeepageRegion> regions, Stage stage)
        {
            DesignSection designSection = stage.Parent;

            List<PointXZ> pointsToAdd = new List<PointXZ>();

            if (designSection.WallLeft != null && designSection.WallLeft.IsEnabled)
            {
                WellPoint wellPoint = GetNearestWellpointOnLeft(designSection.WallLeft, stage);
                if (wellPoint != null)
                {
                    foreach (TopLinePart topLinePart in stage.TopLine.TopLineParts)
                    {
                        List<PointXZ> points = topLinePart.Points;
                        foreach (PointXZ pointOfIntersection in GetIntersectionOnZ(points, (wellPoint.WaterElevation).Value.Value, stage))
                        {
                            // Only intersections lying strictly between the well point and the
                            // wall in X are kept.
                            if (pointOfIntersection.X > wellPoint.X && pointOfIntersection.X < designSection.WallLeft.X)
                                pointsToAdd.Add(pointOfIntersection);
                        }
                    }
                }
                wellPoint = GetNearestWellpointOnRight(designSection.WallLeft, stage);
                if (wellPoint != null)
                {
                    foreach (TopLinePart topLinePart in stage.TopLine.TopLineParts)
                    {
                        List<PointXZ> points = topLinePart.Points;
                        foreach (PointXZ pointOfIntersection in GetIntersectionOnZ(points, (wellPoint.WaterElevation).Value.Value, stage))
                        {
                            if (pointOfIntersection.X < wellPoint.X && pointOfIntersection.X > designSection.WallLeft.X)
                                pointsToAdd.Add(pointOfIntersection);
                        }
                    }
                }
            }
            if (designSection.WallRight != null && designSection.WallRight.IsEnabled)
            {
                WellPoint wellPoint = GetNearestWellpointOnLeft(designSection.WallRight, stage);
                if (wellPoint != null)
                {
                    foreach (TopLinePart topLinePart in stage.TopLine.TopLineParts)
                    {
                        List<PointXZ> points = topLinePart.Points;
                        foreach (PointXZ pointOfIntersection in GetIntersectionOnZ(points, (wellPoint.WaterElevation).Value.Value, stage))
                        {
                            if (pointOfIntersection.X > wellPoint.X && pointOfIntersection.X < designSection.WallRight.X)
                                pointsToAdd.Add(pointOfIntersection);
                        }
                    }
                }
                wellPoint = GetNearestWellpointOnRight(designSection.WallRight, stage);
                if (wellPoint != null)
                {
                    foreach (TopLinePart topLinePart in stage.TopLine.TopLineParts)
                    {
                        List<PointXZ> points = topLinePart.Points;
                        foreach (PointXZ pointOfIntersection in GetIntersectionOnZ(points, (wellPoint.WaterElevation).Value.Value, stage))
                        {
                            if (pointOfIntersection.X < wellPoint.X && pointOfIntersection.X > designSection.WallRight.X)
                                pointsToAdd.Add(pointOfIntersection);
                        }
                    }
                }
            }

            // All collected points are inserted together after every wall and well point has been
            // processed.
            IntegratePoints(ref regions, pointsToAdd);
        }

        /// <summary>
        /// Returns an empty list, never null, when the stage has no water or no well point list.
        /// </summary>
        private List<WellPoint> GetWellpointNoTrench(Stage stage)
        {
            List<WellPoint> wellPoints = new List<WellPoint>();
            if (stage.Water != null && stage.Water.WellPointList != null)
            {
                foreach (WellPoint point in stage.Water.WellPointList)
                {
                    if (point.IsEnabled && point.IsWellPoint)
                    {
                        wellPoints.Add(point);
                    }
                }
            }
            return wellPoints;
        }

        /// <summary>
        /// Intersects the polyline with a horizontal segment at height z that spans the section
        /// from XMin to XMax. A polyline with fewer than two points gives an empty result.
        /// </summary>
        private List<PointXZ> GetIntersectionOnZ(List<PointXZ> points, double z, Stage stage)
        {
            List<PointXZ> pointsOfIntersection = new List<PointXZ>();

            double xMin = stage.Parent.XMin.Value.Value;
            double xMax = stage.Parent.XMax.Value.Value;

            PointXZ startPoint = new PointXZ(xMin, z);
            PointXZ endPoint = new PointXZ(xMax, z);

            for (int i = 0; i < points.Count - 1; i++)
            {
                PointXZ seg1P1 = points[i];
                PointXZ seg1P2 = points[i + 1];

                // Segments that do not meet the horizontal line contribute no point.
                PointXZ intersection = GeometryUtil.IntersectTwoSegments(seg1P1, seg1P2, startPoint, endPoint);

                if (intersection != null)
                {
                    pointsOfIntersection.Add(intersection);
                }
            }
            return pointsOfIntersection;
        }

        private void IntegrateListWithWaterLine(ref List<SeepageRegion> regions, Stage stage)
        {
            DesignSection designSection = stage.Parent;
            Water water = stage.Water;

            // Takes the left wall if it is enabled, otherwise the right wall, which may be null.
            Wall wall = designSection.WallLeft != null && designSection.WallLeft.IsEnabled ? designSection.WallLeft : designSection.WallRight;
            // Holds the right wall only when a wall was already chosen and the right wall is
            // enabled. When only the right wall is enabled, both variables hold that same wall.
            Wall wall1 = wall != null && designSection.WallRight != null && designSection.WallRight.IsEnabled ? designSection.WallRight : null;

            List<PointXZ> pointsToAdd = new List<PointXZ>();

            if (water.WaterType == WaterTypeEnum.LINEAR)
            {
                // For linear water, points come from where the water line crosses the top line,
                // plus the section edge and the wall face for each part.
                pointsToAdd = GetIntersectionsBetweenLinearWaterAndTopLine(stage);
                foreach (WaterLinePart waterLinePart in water.WaterLineParts)
                {
                    if (waterLinePart.WaterLinePartType == WaterLinePartTypeEnum.LEFT)
                    {
                        double xMin = designSection.XMin.Value.Value;
                        pointsToAdd.Add(new PointXZ(xMin, waterLinePart.Elevation.Value.Value));
                        List<PointXZ> polygon = SoilAnalyzer.GetWallBoundingPolygon(stage, wall);
                        if (polygon != null)
                        {
                            double polygonWidth = GetWidthFromPolygon(polygon);
                            // The wall face sits half the bounding width from the wall axis. For
                            // example, an axis at 10 with a width of 0.6 puts the face at 9.7.
                            double xmin = wall.X.Value.Value - polygonWidth / 2;
                            pointsToAdd.Add(new PointXZ(xmin, waterLinePart.Elevation.Value.Value));
                        }
                    }
                    else if (waterLinePart.WaterLinePartType == WaterLinePartTypeEnum.RIGHT)
                    {
                        double xMax = designSection.XMax.Value.Value;
                        pointsToAdd.Add(new PointXZ(xMax, waterLinePart.Elevation.Value.Value));
                        // The right-hand part uses the right wall when there is one, otherwise the
                        // single chosen wall.
                        Wall wall_ = wall1 != null ? wall1 : wall;
                        List<PointXZ> polygon = SoilAnalyzer.GetWallBoundingPolygon(stage, wall_);
                        if (polygon != null)
                        {
                            double polygonWidth = GetWidthFromPolygon(polygon);
                            // Mirror of the left side. An axis at 10 with a width of 0.6 gives
                            // 10.3.
                            double xmax = wall_.X.Value.Value + polygonWidth / 2;
                            pointsToAdd.Add(new PointXZ(xmax, waterLinePart.Elevation.Value.Value));
                        }
                    }
                }
            }

            this.IntegratePoints(ref regions, pointsToAdd);
        }

        /// <summary>
        /// The corners of each enabled wall's bounding polygon are inserted so contour edges break
        /// at the wall outline.
        /// </summary>
        private void IntegrateListWithWallPoints(ref List<SeepageRegion> regions, Stage stage)
        {
            DesignSection designSection = stage.Parent;

            List<PointXZ> pointsToAdd = new List<PointXZ>();

            if (designSection.WallLeft != null && designSection.WallLeft.IsEnabled)
            {
                List<PointXZ> polygon = SoilAnalyzer.GetWallBoundingPolygon(stage, designSection.WallLeft);
                if (polygon != null)
                {
                    pointsToAdd.AddRange(polygon);
                }
            }
            if (designSection.WallRight != null && designSection.WallRight.IsEnabled)
            {
                List<PointXZ> polygon = SoilAnalyzer.GetWallBoundingPolygon(stage, designSection.WallRight);
                if (polygon != null)
                {
                    pointsToAdd.AddRange(polygon);
                }
            }

            IntegratePoints(ref regions, pointsToAdd);
        }

        private void IntegratePoints(ref List<SeepageRegion> regions, List<PointXZ> pointToIntegrate)
        {
            foreach (SeepageRegion region in regions)
            {
                Soil soil = region.SoilLayer.Soil;
                foreach (SeepageSurface surface in region.Surfaces)
                {
                    List<SeepageLine> polygon = surface.ExternalContour;
                    foreach (PointXZ p in pointToIntegrate)
                    {
                        List<SeepageLine> polygonFinal = UpdatePoints(polygon, p);
                        // The contour is only replaced when the point actually split an edge. The
                        // next point is then inserted into the updated contour.
                        if (polygonFinal.Count > polygon.Count)
                        {
                            surface.ExternalContour = polygonFinal;
                            polygon = polygonFinal;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes edges whose two ends are closer than the library tolerance, from the outer
        /// contour and from every inner contour.
        /// </summary>
        private void RemoveUnnecessaryLines(ref List<SeepageRegion> regions)
        {
            double tolerance = FormulasLibrary.FormulasLibrary.Tolerance;

            foreach (SeepageRegion region in regions)
            {
                foreach (SeepageSurface surface in region.Surfaces)
                {
                    // Indices are collected first and removed afterwards, so the loop never walks
                    // a list that is shrinking.
                    List<int> indexToRemove = new List<int>();
                    for (int i = 0; i < surface.ExternalContour.Count; i++)
                    {
                        if (GeometryUtil.dist2Punti(surface.ExternalContour[i].P1, surface.ExternalContour[i].P2) < tolerance)
                        {
                            indexToRemove.Add(i);
                        }
                    }
                    // Indices are sorted from highest to lowest so each RemoveAt leaves the
                    // indices still to remove unchanged. For example, removing 2 before 5 would
                    // shift the edge at 5 down to 4.
                    indexToRemove.Sort(delegate (int a, int b)
                    {
                        return -1 * a.CompareTo(b);
                    });
                    foreach (int i in indexToRemove)
                    {
                        surface.ExternalContour.RemoveAt(i);
                    }
                    for (int j = 0; j < surface.InnerContour.Count; j++)
                    {
                        // A fresh index list is used for each inner contour.
                        indexToRemove = new List<int>();
                        for (int i = 0; i < surface.InnerContour[j].Count; i++)
                        {
                            if (GeometryUtil.dist2Punti(surface.InnerContour[j][i].P1, surface.InnerContour[j][i].P2) < tolerance)
                            {
                                indexToRemove.Add(i);
                            }
                        }
                        indexToRemove.Sort(delegate (int a, int b)
                        {
                            return -1 * a.CompareTo(b);
                        });
                        foreach (int i in indexToRemove)
                        {
                            surface.InnerContour[j].RemoveAt(i);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every point gathered from all regions is inserted into each edge it lies on, so
        /// neighbouring regions end up sharing the same vertices.
        /// </summary>
        private void SplitLinesByInnerPoints(ref List<SeepageRegion> regions, bool collapseEdge = true)
        {
            List<SeepagePoint> points = new List<SeepagePoint>();
            List<SeepageLine> lines = new List<SeepageLine>();
            GetPointsAndLinesLists(regions, ref points, ref lines, collapseEdge);
            foreach (SeepageRegion region in regions)
            {
                foreach (SeepageSurface surface in region.Surfaces)
                {
                    List<SeepageLine> polygon = surface.ExternalContour;
                    List<SeepagePoint> pointsToAddInExternalContour = new List<SeepagePoint>();
                    foreach (SeepageLine external in polygon)
                    {
                        foreach (SeepagePoint point in points)
                        {
                            if (GeometryUtil.onSegment(external.P1, external.P2, point, true))
                            {
                                // Edge ends are matched by exact equality here, not by tolerance.
                                // Points that nearly match an end are left for UpdatePoints, which
                                // applies the tolerance.
                                if ((external.P1.X).Value.Value == (point.X).Value.Value && (external.P1.Z).Value.Value == (point.Z).Value.Value)
                                {
                                    continue;
                                }
                                if ((external.P2.X).Value.Value == (point.X).Value.Value && (external.P2.Z).Value.Value == (point.Z).Value.Value)
                                {
                                    continue;
                                }
                                pointsToAddInExternalContour.Add(point);
                            }
                        }
                    }
                    // Points are inserted one after another, each into the contour produced by the
                    // previous insertion.
                    foreach (SeepagePoint point in pointsToAddInExternalContour)
                    {
                        surface.ExternalContour = UpdatePoints(polygon, point);
                        polygon = surface.ExternalContour;
                    }
                    // Removes edges that now appear twice after the splits.
                    surface.ExternalContour = CheckLineTwice(surface.ExternalContour);

                    for (int i = 0; i < surface.InnerContour.Count; i++)
                    {
                        List<SeepageLine> polyline = surface.InnerContour[i];
                        pointsToAddInExternalContour = new List<SeepagePoint>();
                        foreach (SeepageLine inner in polyline)
                        {
                            foreach (SeepagePoint point in points)
                            {
                                if (GeometryUtil.onSegment(inner.P1, inner.P2, point, true))
                                {
                                    if ((inner.P1.X).Value.Value == (point.X).Value.Value && (inner.P1.Z).Value.Value == (point.Z).Value.Value)
                                    {
                                        continue;
                                    }
                                    if ((inner.P2.X).Value.Value == (point.X).Value.Value && (inner.P2.Z).Value.Value == (point.Z).Value.Value)
                                    {
                                        continue;
                                    }
                                    pointsToAddInExternalContour.Add(point);
                                }
                            }
                        }
                        foreach (SeepagePoint point in pointsToAddInExternalContour)
                        {
                            surface.InnerContour[i] = UpdatePoints(polyline, point);
                            polyline = surface.InnerContour[i];
                        }
                        surface.InnerContour[i] = CheckLineTwice(surface.InnerContour[i]);
                    }
                }
            }
        }

        private List<SeepageLine> UpdatedPointsList(List<SeepageLine> polygon, WellPoint wellPoint)
        {
            List<SeepageLine> polygonUpdated = new List<SeepageLine>();

            // The half-width is never less than 0.02, so the two inserted points are at least 0.04
            // apart. For example, a width of 1.0 gives points at and X+0.5, and a width of 0
            // gives and X+0.02.
            double width = Math.Max((wellPoint.Width).Value.Value * 0.5, 0.02);

            PointXZ p1 = new PointXZ((wellPoint.X).Value.Value - width, (wellPoint.WaterElevation).Value.Value);
            PointXZ p2 = new PointXZ((wellPoint.X).Value.Value + width, (wellPoint.WaterElevation).Value.Value);

            // The second point is inserted into the contour that already contains the first point.
            polygonUpdated = UpdatePoints(polygon, p1);
            polygonUpdated = UpdatePoints(polygonUpdated, p2);

            return polygonUpdated;
        }

        /// <summary>
        /// Splits every contour edge the point lies on into two edges that meet at the point. All
        /// other edges keep their place, so the contour order is kept.
        /// </summary>
        private List<SeepageLine> UpdatePoints(List<SeepageLine> polygon, PointXZ point)
        {
            double tolerance = FormulasLibrary.FormulasLibrary.Tolerance;
            List<SeepageLine> polygonCounterClockWise = new List<SeepageLine>();
            for (int i = 0; i < polygon.Count; i++)
            {
                SeepageLine point1 = polygon[i];
                if (GeometryUtil.onSegment(point1.P1, point1.P2, point, true))
                {
                    // A point within tolerance of an edge end is not inserted, because that would
                    // leave a near-zero edge. The original edge is kept as it is.
                    if (GeometryUtil.dist2Punti(point1.P1, point) > tolerance && (GeometryUtil.dist2Punti(point1.P2, point) > tolerance))
                    {
                        SeepageLine segment01 = new SeepageLine();
                        segment01.P1 = point1.P1;
                        // Each half gets its own new SeepagePoint built from the same coordinates.
                        segment01.P2 = new SeepagePoint(point);
                        polygonCounterClockWise.Add(segment01);
                        SeepageLine segment02 = new SeepageLine();
                        segment02.P1 = new SeepagePoint(point);
                        segment02.P2 = point1.P2;
                        polygonCounterClockWise.Add(segment02);
                    }
                    else
                    {
                        polygonCounterClockWise.Add(point1);
                    }
                }
                else
                {
                    polygonCounterClockWise.Add(point1);
                }
            }

            // Splitting can produce an edge that already exists on the contour. Such duplicates
            // are cleared before the list is returned.
            return CheckLineTwice(polygonCounterClockWise);
        }

        /// <summary>
        /// Finds edges that occur twice, in either direction, and drops both copies instead of
        /// keeping one. The list passed in is changed in place and is also the list returned.
        /// </summary>
        private List<SeepageLine> CheckLineTwice(List<SeepageLine> result)
        {
            List<SeepageLine> linesToRemove = new List<SeepageLine>();

            for (int i = 0; i < result.Count - 1; i++)
            {
                SeepageLine segment1 = result[i];
                if (!linesToRemove.Contains(segment1))
                {
                    for (int j = i + 1; j < result.Count; j++)
                    {
                        SeepageLine segment2 = result[j];
                        if ((FormulasLibrary.FormulasLibrary.ArePointsSimilar(segment1.P1, segment2.P1) &&
                            FormulasLibrary.FormulasLibrary.ArePointsSimilar(segment1.P2, segment2.P2)) ||
                            (FormulasLibrary.FormulasLibrary.ArePointsSimilar(segment1.P1, segment2.P2) &&
                            FormulasLibrary.FormulasLibrary.ArePointsSimilar(segment1.P2, segment2.P1)))
                        {
                            // Both edges of a pair are marked. An edge marked here is skipped as a
                            // first partner later, so one edge is not paired a second time from
                            // its own side.
                            linesToRemove.Add(segment1);
                            linesToRemove.Add(segment2);
                        }
                    }
                }
            }
            foreach (SeepageLine segment in linesToRemove)
            {
                // Remove takes out the first edge equal to the given one. Marked edges are removed
                // one at a time.
                result.Remove(segment);
            }
            return result;
        }
    }
}
