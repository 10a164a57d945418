/*
 * Assigns seepage boundary conditions to the lines of seepage regions for one stage, using
 * water-table levels read from the stage's water line parts. GetZwtLeft, GetZwtRight and
 * GetZwtMiddle each return the highest elevation among the parts of one side. The Set... methods
 * use those levels to decide, line by line, whether to write an excess pressure or a zero total
 * pressure onto each SeepageLine. SetSideBoundaryCondition handles the section's outer vertical
 * edges, SetDriveResistBoundaryCondition handles the top line on each side of the walls, and
 * SetWellPointsBoundaryCondition applies every qualifying well point to every contour line.
 * GetIntersectionsBetweenLinearWaterAndTopLine separately finds where the per-side levels cross
 * the top line.
 */
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;

namespace ParatiePlus.Service.Engine;

/// <summary>
/// Class FiltrationService.
/// Implement the <see cref="IFiltrationService" />
/// </summary>
/// <seealso cref="IFiltrationService" />
public partial class FiltrationService : IFiltrationService
{
    #region Input data retrieval

    /// <summary>
    /// Returns the points where the horizontal water level of each top line part's side crosses
    /// that part. LEFT parts use zwtLeft, RIGHT parts use zwtRight, and all other parts use
    /// zwtMiddle. Each pair of consecutive points is tested on its own, so a polyline that crosses
    /// the level several times yields several points.
    /// </summary>
    private static List<PointXZ> GetIntersectionsBetweenLinearWaterAndTopLine(
        Stage stage)
    {
        List<PointXZ> intersections = [];
        Water currentWater = stage.Water;
        TopLine topline = stage.TopLine;

        // Each level is double.MinValue when the water has no line part of that side, so no
        // segment of that side can cross it.
        double zwtLeft = GetZwtLeft(stage.Water);
        double zwtRight = GetZwtRight(stage.Water);
        double zwtMiddle = GetZwtMiddle(stage.Water);

        // For any water type other than LINEAR the loop is skipped and an empty list is returned.
        if (currentWater.WaterType == WaterTypeEnum.LINEAR)
        {
            foreach (TopLinePart topLinePart in topline.TopLineParts)
            {
                if (topLinePart.TopLinePartType == TopLinePartTypeEnum.LEFT)
                {
                    // Walks consecutive point pairs; a part with fewer than two points contributes
                    // nothing.
                    for (int i = 0; i < topLinePart.Points.Count - 1; i++)
                    {
                        PointXZ currentTopLinePoint = topLinePart.Points[i];
                        PointXZ nextTopLinePoint = topLinePart.Points[i + 1];

                        // Builds a horizontal probe at the left level spanning the pair's
                        // abscissas, to be intersected with the top line segment.
                        PointXZ hLeft = new(currentTopLinePoint.X.Value!.Value, zwtLeft);
                        PointXZ hRight = new(nextTopLinePoint.X.Value!.Value, zwtLeft);

                        // When both abscissas compare equal, the segment is vertical and the probe
                        // has no length. In that case the probe point itself is kept if it lies on
                        // the segment, and no crossing test is done.
                        if (hLeft.X == hRight.X)
                        {
                            if (GeometryUtil.onSegment(currentTopLinePoint, nextTopLinePoint, hLeft))
                            {
                                intersections.Add(hLeft);
                            }

                            continue;
                        }

                        // Flat segments are skipped even when they lie exactly on the level,
                        // because a horizontal line has no single crossing with them.
                        if (currentTopLinePoint.Z.Value!.Value == nextTopLinePoint.Z.Value!.Value)
                        {
                            continue;
                        }

                        // Skips the segment unless it strictly crosses the level in either
                        // direction. Example: with zwtLeft 3, Z going 5 to 1 or 1 to 5 passes, but
                        // 3 to 1 is skipped because an endpoint sitting on the level is not a
                        // strict crossing.
                        if (!(currentTopLinePoint.Z.Value!.Value > zwtLeft &&
                              nextTopLinePoint.Z.Value!.Value < zwtLeft) &&
                            (!(currentTopLinePoint.Z.Value!.Value < zwtLeft) ||
                             !(nextTopLinePoint.Z.Value!.Value > zwtLeft)))
                        {
                            continue;
                        }

                        // Intersezione tra segmento orizzontale e segmento cad
                        PointXZ? intersectionPoint =
                            GeometryUtil.IntersectTwoSegments(hLeft, hRight, currentTopLinePoint, nextTopLinePoint);

                        // The intersection helper may return null; only real points are collected.
                        if (intersectionPoint is not null)
                        {
                            intersections.Add(intersectionPoint);
                        }
                    }

                }
                else if (topLinePart.TopLinePartType == TopLinePartTypeEnum.RIGHT)
                {
                    // Same procedure as the LEFT branch, but using the right-side level.
                    for (int i = 0; i < topLinePart.Points.Count - 1; i++)
                    {
                        PointXZ currentTopLinePoint = topLinePart.Points[i];
                        PointXZ nextTopLinePoint = topLinePart.Points[i + 1];

                        PointXZ hLeft = new(currentTopLinePoint.X.Value!.Value, zwtRight);
                        PointXZ hRight = new(nextTopLinePoint.X.Value!.Value, zwtRight);

                        if (hLeft.X == hRight.X)
                        {
                            if (GeometryUtil.onSegment(currentTopLinePoint, nextTopLinePoint, hLeft))
                            {
                                intersections.Add(hLeft);
                            }

                            continue;
                        }

                        if (currentTopLinePoint.Z.Value!.Value == nextTopLinePoint.Z.Value!.Value)
                        {
                            continue;
                        }

                        if (!(currentTopLinePoint.Z.Value!.Value > zwtRight &&
                              nextTopLinePoint.Z.Value!.Value < zwtRight) &&
                            (!(currentTopLinePoint.Z.Value!.Value < zwtRight) ||
                             !(nextTopLinePoint.Z.Value!.Value > zwtRight)))
                        {
                            continue;
                        }

                        // Intersezione tra segmento orizzontale e segmento cad
                        PointXZ? intersectionPoint =
                            GeometryUtil.IntersectTwoSegments(hLeft, hRight, currentTopLinePoint, nextTopLinePoint);

                        if (intersectionPoint is not null)
                        {
                            intersections.Add(intersectionPoint);
                        }
                    }


                }
                else
                {
                    // Middle-type parts use zwtMiddle and, unlike the side branches, have no
                    // separate handling for segments whose abscissas are equal.
                    for (int i = 0; i < topLinePart.Points.Count - 1; i++)
                    {
                        PointXZ currentTopLinePoint = topLinePart.Points[i];
                        PointXZ nextTopLinePoint = topLinePart.Points[i + 1];

                        PointXZ hLeft = new(currentTopLinePoint.X.Value!.Value, zwtMiddle);
                        PointXZ hRight = new(nextTopLinePoint.X.Value!.Value, zwtMiddle);

                        if (currentTopLinePoint.Z.Value!.Value == nextTopLinePoint.Z.Value!.Value)
                        {
                            continue;
                        }

                        if (!(currentTopLinePoint.Z.Value!.Value > zwtMiddle &&
                              nextTopLinePoint.Z.Value!.Value < zwtMiddle) &&
                            (!(currentTopLinePoint.Z.Value!.Value < zwtMiddle) ||
                             !(nextTopLinePoint.Z.Value!.Value > zwtMiddle)))
                        {
                            continue;
                        }

                        // Intersezione tra segmento orizzontale e segmento cad
                        PointXZ? intersectionPoint =
                            GeometryUtil.IntersectTwoSegments(hLeft, hRight, currentTopLinePoint, nextTopLinePoint);

                        if (intersectionPoint is not null)
                        {
                            intersections.Add(intersectionPoint);
                        }
                    }
                }
            }
        }

        return intersections;
    }

    /// <summary>
    /// Highest elevation among LEFT water line parts, or double.MinValue if there are none.
    /// Example: LEFT parts at 4.0 and 6.5 give 6.5.
    /// </summary>
    private static double GetZwtLeft(Water water)
    {
        double maxWaterPLaneElevationValue = double.MinValue;
        foreach (WaterLinePart waterLinePart in water.WaterLineParts)
        {
            if (waterLinePart.WaterLinePartType == WaterLinePartTypeEnum.LEFT)
            {
                if (waterLinePart.Elevation.Value!.Value > maxWaterPLaneElevationValue)
                {
                    maxWaterPLaneElevationValue = waterLinePart.Elevation.Value!.Value;
                }
            }
        }

        return maxWaterPLaneElevationValue;
    }

    /// <summary>
    /// Highest elevation among RIGHT water line parts, or double.MinValue if there are none.
    /// </summary>
    private static double GetZwtRight(Water water)
    {
        double maxWaterPLaneElevationValue = double.MinValue;
        foreach (WaterLinePart waterLinePart in water.WaterLineParts)
        {
            if (waterLinePart.WaterLinePartType == WaterLinePartTypeEnum.RIGHT)
            {
                if (waterLinePart.Elevation.Value!.Value > maxWaterPLaneElevationValue)
                {
                    maxWaterPLaneElevationValue = waterLinePart.Elevation.Value!.Value;
                }
            }
        }

        return maxWaterPLaneElevationValue;
    }

    /// <summary>
    /// Highest elevation among MIDDLE, MIDDLE_LEFT and MIDDLE_RIGHT parts, which are all treated as
    /// one group, or double.MinValue if there are none.
    /// </summary>
    private static double GetZwtMiddle(Water water)
    {
        double maxWaterPLaneElevationValue = double.MinValue;
        foreach (WaterLinePart waterLinePart in water.WaterLineParts)
        {
            if (waterLinePart.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE || waterLinePart.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE_LEFT || waterLinePart.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE_RIGHT)
            {
                if (waterLinePart.Elevation.Value!.Value > maxWaterPLaneElevationValue)
                {
                    maxWaterPLaneElevationValue = waterLinePart.Elevation.Value!.Value;
                }
            }
        }

        return maxWaterPLaneElevationValue;
    }

    #endregion

    #region Input data preparation

    /// <summary>
    /// Sets an excess pressure on vertical external-contour lines that lie on the section's left or
    /// right edge at or below that side's water level, for each side whose edge condition is
    /// HYDROSTATIC.
    /// </summary>
    private void SetSideBoundaryCondition(
    ref List<SeepageRegion> regions,
    Stage stage)
    {
        FiltrationProperty filtrationProperty = stage.Water.FiltrationProperty;
        DesignSection section = stage.Parent;
        PhysicalLength xMin = section.XMin!;
        PhysicalLength xMax = section.XMax!;
        PhysicalLength zwtLeft = new(GetZwtLeft(stage.Water));
        PhysicalLength zwtRight = new(GetZwtRight(stage.Water));
        // The higher of the two side levels is the reference passed with each side level to
        // CalculateExcessPressure.
        PhysicalLength zwtHigh = new(Math.Max((double)zwtLeft, (double)zwtRight));
        double tolerance = FormulasLibrary.FormulasLibrary.Tolerance;
        // Without a filtration property no line is changed.
        if (filtrationProperty is not null)

        {
            foreach (SeepageRegion region in regions)
            {
                List<SeepageSurface> surfaces = region.Surfaces;
                for (int i = 0; i < surfaces.Count; i++)
                {
                    // Only external contours are examined here; inner contours keep whatever they
                    // had.
                    List<SeepageLine> seepageLines = surfaces[i].ExternalContour;
                    for (int k = 0; k < seepageLines.Count; k++)
                    {
                        SeepageLine current_SeepageLine = seepageLines[k];

                        if (filtrationProperty.LeftBoundaryCondition == EdgeBoundaryConditionEnum.HYDROSTATIC)
                        {
                            // A line qualifies when it is vertical within the library's similarity
                            // test and both endpoints are no higher than zwtLeft plus the
                            // tolerance.
                            if (FormulasLibrary.FormulasLibrary.AreNumberSimilar(
                                    (double)current_SeepageLine.P1.X,
                                    (double)current_SeepageLine.P2.X)
                                && (double)current_SeepageLine.P1.Z <= (double)zwtLeft + tolerance
                                && (double)current_SeepageLine.P2.Z <= (double)zwtLeft + tolerance)
                            {
                                // The vertical line must also sit at the section's minimum
                                // abscissa, so vertical lines inside the domain are left alone.
                                if (FormulasLibrary.FormulasLibrary.AreNumberSimilar(
                                        (double)current_SeepageLine.P1.X,
                                        (double)xMin))
                                {
                                    // Example: zwtLeft 8 and zwtRight 10 give zwtHigh 10, so
                                    // left-edge lines get CalculateExcessPressure(10, 8).
                                    current_SeepageLine.ExcessPressure =
                                        CalculateExcessPressure((double)zwtHigh, (double)zwtLeft);
                                }
                            }
                        }

                        // Checked independently of the left side, so the right rule also runs when
                        // the left one did not match.
                        if (filtrationProperty.RightBoundaryCondition == EdgeBoundaryConditionEnum.HYDROSTATIC)
                        {
                            if (FormulasLibrary.FormulasLibrary.AreNumberSimilar(
                                    (double)current_SeepageLine.P1.X,
                                    (double)current_SeepageLine.P2.X)
                                && (double)current_SeepageLine.P1.Z <= (double)zwtRight + tolerance
                                && (double)current_SeepageLine.P2.Z <= (double)zwtRight + tolerance)
                            {
                                if (FormulasLibrary.FormulasLibrary.AreNumberSimilar(
                                        (double)current_SeepageLine.P1.X,
                                        (double)xMax))
                                {
                                    // Right-edge lines use the right level against the same
                                    // zwtHigh reference.
                                    current_SeepageLine.ExcessPressure =
                                        CalculateExcessPressure((double)zwtHigh, (double)zwtRight);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies top-of-ground conditions on both sides of the walls. First each region is classed as
    /// left, middle or right and given that side's water level. Then each of its contour lines gets
    /// either an excess pressure or a zero total pressure, depending on whether the line lies on
    /// the top line, whether the side's horizontal condition is active, and where the line sits
    /// relative to the level.
    /// </summary>
    private void SetDriveResistBoundaryCondition(ref List<SeepageRegion> regions, Stage stage)
    {
        FiltrationProperty filtrationProperty = stage.Water.FiltrationProperty;
        DesignSection section = stage.Parent;
        TopLine topLine = stage.TopLine;
        // The left wall is WallLeft when it exists and is enabled, otherwise WallRight. With only
        // one usable wall, that wall becomes the reference.
        Wall leftWall = (section.WallLeft is not null && section.WallLeft.IsEnabled
            ? section.WallLeft
            : section.WallRight)!;
        // A right wall exists only when WallRight is enabled and distinct from the wall already
        // picked as left, so rightWall is null for single-wall sections.
        Wall? rightWall = leftWall != section.WallRight && section.WallRight is not null &&
                          section.WallRight.IsEnabled
            ? section.WallRight
            : null;
        double xMin = (double)section.XMin!;
        double xMax = (double)section.XMax!;
        double zMin = (double)section.ZMin!;
        double zMax = (double)section.ZMax!;
        PhysicalLength zwtLeft = new(GetZwtLeft(stage.Water));
        PhysicalLength zwtRight = new(GetZwtRight(stage.Water));
        PhysicalLength zwtMiddle = new(GetZwtMiddle(stage.Water));
        PhysicalLength zwtHigh = new(Math.Max((double)zwtLeft, (double)zwtRight));

        // xRightWall stays null for single-wall sections; the right-side support test below
        // branches on that.
        double? xLeftWall = leftWall.X.Value;
        double? xRightWall = rightWall is null ? null : rightWall.X.Value;

        // In caso di parete con riva in destra valutare se si verifica una condizione di singolarita' nel punto piu' a sinistra del CAD che e' a quota zwtRight
        PhysicalLength minimumXForLakeInVariableFreaticRight =
            new(GetMinimumCoordinateForLakeInVariableFreaticRight(stage, (double)zwtRight));

        // In caso di parete con riva in sinistra valutare se si verifica una condizione di singolarita' nel punto piu' a destra del CAD che e' a quota zwtLeft
        PhysicalLength maximumXForLakeInVariableFreaticLeft =
            new(GetMaximumCoordinateForLakeInVariableFreaticLeft(stage, (double)zwtLeft));

        foreach (SeepageRegion currentRegion in regions)
        {
            Wall wallOfCurrentRegion = currentRegion.Wall;
            bool leftSide = currentRegion.LeftSide;
            double regionZwtReference = (double)zwtHigh;
            bool leftRegion = false;
            bool rightRegion = false;
            bool middleRegion = false;

            // Regions of the reference wall are left on their left side, middle on their right
            // side if a second wall exists, and right otherwise. Regions of the other wall are
            // middle on their left side and right on their right side. Each case replaces the
            // zwtHigh default with its own level.
            if (wallOfCurrentRegion.Id == leftWall.Id)
            {
                if (leftSide)
                {
                    regionZwtReference = (double)zwtLeft;
                    leftRegion = true;
                }
                else if (rightWall is not null)
                {
                    regionZwtReference = (double)zwtMiddle;
                    middleRegion = true;
                }
                else
                {
                    regionZwtReference = (double)zwtRight;
                    rightRegion = true;
                }
            }
            else
            {
                if (leftSide)

                {
                    regionZwtReference = (double)zwtMiddle;
                    middleRegion = true;
                }
                else
                {
                    regionZwtReference = (double)zwtRight;
                    rightRegion = true;
                }
            }

            foreach (SeepageSurface seepageSurface in currentRegion.Surfaces)
            {
                // Both the external contour and every inner contour are processed the same way.
                List<List<SeepageLine>> seepageLines = new() { seepageSurface.ExternalContour };
                seepageLines.AddRange(seepageSurface.InnerContour);

                foreach (List<SeepageLine> currentSeepageLines in seepageLines)
                {
                    foreach (SeepageLine currentSeepageLine in currentSeepageLines)
                    {
                        bool isLineInFittizia = SeepageUtil.IsLineOnTopLine(currentSeepageLine, topLine);
                        // The side's horizontal condition applies only when its flag is on and no
                        // well point lies on that side. That means before the left wall, between
                        // the walls, or after the last wall, which is the left wall when there is
                        // no right wall. Only the term for the region's own side can be true.
                        bool isSupportConditionUsed =
                            filtrationProperty.UseLeftHorizontalCondition && leftRegion &&
                            !HasWellPointBefore(stage.Water, xLeftWall!.Value) ||
                            filtrationProperty.UseMiddleHorizontalCondition && middleRegion &&
                            !HasWellPointInside(stage.Water, xLeftWall!.Value, xRightWall!.Value) ||
                            filtrationProperty.UseRightHorizontalCondition && rightRegion &&
                            (!xRightWall.HasValue && !HasWellPointAfter(stage.Water, xLeftWall!.Value) ||
                             xRightWall.HasValue && !HasWellPointAfter(stage.Water, xRightWall.Value));

                        // True when both endpoints are at the region's reference level within the
                        // library's similarity test.
                        bool isHorizontalLine = FormulasLibrary.FormulasLibrary.AreNumberSimilar(
                            currentSeepageLine.P1.Z.Value!.Value,
                            regionZwtReference)
                                                && FormulasLibrary.FormulasLibrary.AreNumberSimilar(
                                                    currentSeepageLine.P2.Z.Value!.Value,
                                                    regionZwtReference);
                        bool isVerticalLine =
                            FormulasLibrary.FormulasLibrary.AreNumberSimilar(
                                currentSeepageLine.P1.X.Value!.Value,
                                currentSeepageLine.P2.X.Value!.Value);

                        // Lines are touched only if they lie on the top line or the support
                        // condition applies. Off the top line, only non-vertical lines lying at
                        // the reference level go on. All lines that do reach the non-support
                        // branches lie on the top line.
                        if (isLineInFittizia || isSupportConditionUsed)
                        {
                            if (!isVerticalLine || isLineInFittizia)
                            {
                                if (isHorizontalLine || isLineInFittizia)
                                {
                                    if (isSupportConditionUsed)
                                    {
                                        // A top-line line entirely at or below the level is
                                        // treated as submerged and gets the excess pressure.
                                        if (isLineInFittizia && (double)currentSeepageLine.P1.Z <=
                                            regionZwtReference &&
                                            (double)currentSeepageLine.P2.Z <= regionZwtReference)
                                        {
                                            currentSeepageLine.ExcessPressure =
                                                CalculateExcessPressure((double)zwtHigh, regionZwtReference);
                                        }
                                        else if (isHorizontalLine)
                                        {
                                            // A line lying at the reference level also gets the
                                            // excess pressure.
                                            currentSeepageLine.ExcessPressure =
                                                CalculateExcessPressure((double)zwtHigh, regionZwtReference);
                                        }
                                        else if ((double)currentSeepageLine.P1.Z >= regionZwtReference &&
                                                 (double)currentSeepageLine.P2.Z >= regionZwtReference)
                                        {
                                            // A top-line line entirely above the level gets zero
                                            // total pressure only if its side's zero-pressure flag
                                            // is set; otherwise it is left unchanged.
                                            if (filtrationProperty.ZeroPressureOnTopLeft && leftRegion ||
                                                filtrationProperty.ZeroPressureOnTopMiddle && middleRegion ||
                                                filtrationProperty.ZeroPressureOnTopRight && rightRegion)
                                            {
                                                currentSeepageLine.TotalPressure = 0.0;
                                            }
                                        }
                                        else
                                        {
                                            // Reached by top-line lines that straddle the level,
                                            // which are also given the excess pressure.
                                            currentSeepageLine.ExcessPressure =
                                                CalculateExcessPressure((double)zwtHigh, regionZwtReference);
                                        }
                                    }
                                    else if (leftRegion)
                                    {
                                        // Lines on the left up to the last abscissa flooded by the water table
                                        if (maximumXForLakeInVariableFreaticLeft.Value.HasValue &&
                                            currentSeepageLine.P1.X <= maximumXForLakeInVariableFreaticLeft &&
                                            currentSeepageLine.P2.X <= maximumXForLakeInVariableFreaticLeft)
                                        {
                                            // Inside the flooded abscissa range, lines at or below
                                            // the left level get the excess pressure.
                                            if ((double)currentSeepageLine.P1.Z <= regionZwtReference &&
                                                (double)currentSeepageLine.P2.Z <= regionZwtReference)
                                            {
                                                // Uses exact comparison: only a line with both
                                                // endpoints exactly at the level is skipped.
                                                // Example: level 6, Z from 4 to 6 gets the pressure,
                                                // while Z from 6 to 6 does not.
                                                if ((double)currentSeepageLine.P1.Z != regionZwtReference ||
                                                    (double)currentSeepageLine.P2.Z != regionZwtReference)
                                                {
                                                    currentSeepageLine.ExcessPressure =
                                                        CalculateExcessPressure((double)zwtHigh, regionZwtReference);
                                                }
                                            }
                                            else if ((double)currentSeepageLine.P1.Z >= regionZwtReference &&
                                                     (double)currentSeepageLine.P2.Z >= regionZwtReference &&
                                                     (isVerticalLine ||
                                                      filtrationProperty.ZeroPressureOnTopLeft && leftRegion ||
                                                      filtrationProperty.ZeroPressureOnTopMiddle && middleRegion ||
                                                      filtrationProperty.ZeroPressureOnTopRight && rightRegion))
                                            {
                                                // Lines above the level get zero total pressure when
                                                // vertical or when the zero-pressure flag applies.
                                                // Since only leftRegion is set here, only
                                                // ZeroPressureOnTopLeft can take effect. Lines
                                                // straddling the level are left unchanged.
                                                currentSeepageLine.TotalPressure = 0.0;
                                            }
                                        }
                                        else if (filtrationProperty.ZeroPressureOnTopLeft && leftRegion ||
                                                 filtrationProperty.ZeroPressureOnTopMiddle && middleRegion ||
                                                 filtrationProperty.ZeroPressureOnTopRight && rightRegion)
                                        {
                                            // Lines beyond the flooded range, or all left lines
                                            // when no maximum abscissa exists, get zero total
                                            // pressure only under the left zero-pressure flag.
                                            currentSeepageLine.TotalPressure = 0.0;
                                        }
                                    }
                                    else if (rightRegion)
                                    {
                                        // Lines on the right from the first abscissa flooded by the water table
                                        if (minimumXForLakeInVariableFreaticRight.Value.HasValue &&
                                            currentSeepageLine.P1.X >= minimumXForLakeInVariableFreaticRight &&
                                            currentSeepageLine.P2.X >= minimumXForLakeInVariableFreaticRight)
                                        {
                                            // Mirror of the left case: the flooded range starts at
                                            // the minimum abscissa and extends rightwards, and the
                                            // level is the right-side one.
                                            if ((double)currentSeepageLine.P1.Z <= regionZwtReference &&
                                                (double)currentSeepageLine.P2.Z <= regionZwtReference)
                                            {
                                                if ((double)currentSeepageLine.P1.Z != regionZwtReference ||
                                                    (double)currentSeepageLine.P2.Z != regionZwtReference)
                                                {
                                                    currentSeepageLine.ExcessPressure =
                                                        CalculateExcessPressure((double)zwtHigh, regionZwtReference);
                                                }
                                            }
                                            else if ((double)currentSeepageLine.P1.Z >= regionZwtReference &&
                                                     (double)currentSeepageLine.P2.Z >= regionZwtReference &&
                                                     (isVerticalLine ||
                                                      filtrationProperty.ZeroPressureOnTopLeft && leftRegion ||
                                                      filtrationProperty.ZeroPressureOnTopMiddle && middleRegion ||
                                                      filtrationProperty.ZeroPressureOnTopRight && rightRegion))
                                            {
                                                currentSeepageLine.TotalPressure = 0.0;
                                            }
                                        }
                                        else if (filtrationProperty.ZeroPressureOnTopLeft && leftRegion ||
                                                 filtrationProperty.ZeroPressureOnTopMiddle && middleRegion ||
                                                 filtrationProperty.ZeroPressureOnTopRight && rightRegion)
                                        {
                                            // Outside the right flooded range, zero total pressure
                                            // depends only on ZeroPressureOnTopRight.
                                            currentSeepageLine.TotalPressure = 0.0;
                                        }
                                    }
                                    else if (middleRegion && filtrationProperty.ZeroPressureOnTopMiddle)
                                    {
                                        // Middle regions without the support condition only ever
                                        // receive zero total pressure, and only under their own
                                        // flag.
                                        currentSeepageLine.TotalPressure = 0.0;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies each enabled well point whose IsWellPoint is false to every line of every region.
    /// Both external and inner contours are passed to SetWellPointConditionOnLine, together with
    /// the point's abscissa span, its elevations and the higher side level.
    /// </summary>
    private void SetWellPointsBoundaryCondition(
    ref List<SeepageRegion> regions,
    Stage stage)
    {
        double zwtLeft = GetZwtLeft(stage.Water);

        double zwtRight = GetZwtRight(stage.Water);

        double zwtMiddle = GetZwtMiddle(stage.Water);

        // The higher of the left and right levels is the water reference passed to every line.
        double maxZwt = Math.Max(zwtLeft, zwtRight);

        Water? water = stage.Water;

        // With no water or no well point list, no line is changed.
        if (water is not null && water.WellPointList is not null)
        {
            foreach (WellPoint wellPoint in water.WellPointList)
            {
                if (wellPoint.IsEnabled && (wellPoint.IsWellPoint is false))
                {
                    double xWellPoint = (double)wellPoint.X!;
                    // Widths are floored at 0.02. Example: width 0 becomes 0.02, giving an
                    // abscissa span of X − 0.01 to X + 0.01.
                    double wellPointWidth = Math.Max((double)wellPoint.Width!, 0.02);

                    // The span is centred on the well point's abscissa, half the width on each
                    // side.
                    double minWellPointX = xWellPoint - wellPointWidth * 0.5;
                    double maxWellPointX = xWellPoint + wellPointWidth * 0.5;
                    double wellPointBaseElevation = (double)wellPoint.BottomElevation!;
                    double wellPointWaterElevation = (double)wellPoint.WaterElevation!;
                    double wellPointTopElevation = (double)wellPoint.TopElevation!;

                    foreach (SeepageRegion currentRegion in regions)
                    {
                        foreach (SeepageSurface currentSurface in currentRegion.Surfaces)
                        {
                            foreach (SeepageLine currentLine in currentSurface.ExternalContour)
                            {
                                // The same well point data is applied to every external contour
                                // line, whatever region it belongs to.
                                SetWellPointConditionOnLine(
                                    currentLine,
                                    wellPoint,
                                    minWellPointX,
                                    maxWellPointX,
                                    wellPointBaseElevation,
                                    wellPointTopElevation,
                                    maxZwt,
                                    wellPointWaterElevation);
                            }

                            // Inner contour lines get the same treatment as external ones.
                            foreach (List<SeepageLine> currentInternalContour in currentSurface.InnerContour)
                            {
                                foreach (SeepageLine currentLine in currentInternalContour)
                                {
                                    SetWellPointConditionOnLine(
                                        currentLine,
                                        wellPoint,
                                        minWellPointX,
                                        maxWellPointX,
                                        wellPointBaseElevation,
                                        wellPointTopElevation,
                                        maxZwt,
                                        wellPointWaterElevation);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    #endregion
}
