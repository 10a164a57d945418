/*
 * Gives the filtration service its geometric lookups and its reactions to application events.
 * Seepage lines and points are found by coordinate with a tolerance, and enabled wellpoints are
 * located relative to an X position. From these, each side of the section gets an X bound for the
 * lake, and a check decides whether the water rises above the whole ground profile beside a wall.
 * EventsRegistration hooks up handlers that rebuild stage meshes or drop per-stage valid-result
 * flags. SetResultOnStage stores one stage's seepage results in the per-stage dictionaries and
 * only then marks that stage as valid.
 */
namespace ParatiePlus.Service.Engine;

using System;
using System.Collections.Generic;
using ParatiePlus.Event;
using System.Windows;
using System.Text.Json;
using System.Windows.Controls;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using ParatiePlusModelAnalyzer;
using CommunityToolkit.Mvvm.Messaging;
using SeepageAnalysis.Output;
using FormulasLibrary;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Linq;
using log4net;
using System.Runtime.CompilerServices;

public partial class FiltrationService : IFiltrationService
{
    /// <summary>
    /// One log4net logger per type, shared by every instance of the service.
    /// </summary>
    private static readonly ILog Logger  = LogManager.GetLogger(typeof(FiltrationService));

    /// <summary>
    /// Returns the position of the line between p1 and p2 from the list of lines.
    /// lines cannot be null otherwise an exception is raised.
    /// Returns -1 if the line is not found.
    /// Example:
    /// Input: (0,0) (3,0); (3,0) (5,0); (0,0) (5,0)
    /// Output: 0 (is the first line), or 1 (is the second line), or -1 (line not found)
    /// </summary>
    private int GetLinePositionByPoints(List<SeepageLine> lines, PointXZ p1, PointXZ p2, bool collapseEdge = true)
    {
        // When collapseEdge is false no search is done and the method returns -1 at once.
        if (collapseEdge)
        {
            int position = 0;
            foreach (SeepageLine line in lines)
            {
                // A line matches when both endpoints agree within the AreNumberSimilar tolerance,
                // either in the same order or reversed. For example, querying (5,0)-(3,0) against
                // [(0,0)-(3,0), (3,0)-(5,0)] fails both checks on the first line, so position
                // becomes 1, and the reversed check succeeds on the second line, returning 1.
                if (!(FormulasLibrary.AreNumberSimilar(p1.X.Value.Value, line.P1.X.Value.Value) &&
                    FormulasLibrary.AreNumberSimilar(p1.Z.Value.Value, line.P1.Z.Value.Value) &&
                    FormulasLibrary.AreNumberSimilar(p2.X.Value.Value, line.P2.X.Value.Value) &&
                    FormulasLibrary.AreNumberSimilar(p2.Z.Value.Value, line.P2.Z.Value.Value)))

                {
                    if (!(FormulasLibrary.AreNumberSimilar(p1.X.Value.Value, line.P2.X.Value.Value) &&
                        FormulasLibrary.AreNumberSimilar(p1.Z.Value.Value, line.P2.Z.Value.Value) &&
                        FormulasLibrary.AreNumberSimilar(p2.X.Value.Value, line.P1.X.Value.Value) &&
                        FormulasLibrary.AreNumberSimilar(p2.Z.Value.Value, line.P1.Z.Value.Value)))
                    {
                        // Only lines that fail both orientations advance the index, so the
                        // returned position is the index of the first matching line in the list.
                        position = position + 1;
                        continue;
                    }

                }


                return position;
            }
        }

        return -1;
    }

    /// <summary>
    /// Returns the index of the first point whose GeometryUtil.dist2Punti value to (x, z) is
    /// strictly below FormulasLibrary.Tolerance, or -1 if no point is that close. When several
    /// points lie within tolerance, the one earliest in the list wins.
    /// </summary>
    private int GetPointPositionByCoordinate(List<SeepagePoint> points, double x, double z)
    {
        int position = 0;
        PointXZ targetPoint = new PointXZ(x, z);
        double smallerSide = FormulasLibrary.Tolerance;
        foreach (var point in points)
        {
            if (GeometryUtil.dist2Punti(point, targetPoint) < smallerSide)
            {
                // We found the point
                return position;
            }

            position++;
        }

        return -1;
    }

    /// <summary>
    /// Returns true if the design section, at a specific X position, has a wellpoint before.
    /// </summary>
    private bool HasWellPointBefore(Water water, double x)
    {
        // A null wellpoint list is treated as having no wellpoints, so the result is false.
        if (water.WellPointList != null)
        {
            for (int u = 0; u < water.WellPointList.Count; u++)
            {
                WellPoint wellPoint = water.WellPointList[u];
                // Disabled wellpoints are ignored, and the comparison is strict, so a wellpoint
                // exactly at x does not count as being before it.
                if (wellPoint.IsEnabled)
                {
                    if (wellPoint.X.Value.Value < x)
                    {
                        // We found a wellpoint
                        return true;
                    }
                }
            }
        }

        // No wellpoints found
        return false;
    }

    /// <summary>
    /// Mirrors HasWellPointBefore: returns true only for an enabled wellpoint strictly to the right
    /// of x, and false for a null list.
    /// </summary>
    private bool HasWellPointAfter(Water water, double x)
    {
        if (water.WellPointList != null)
        {
            for (int u = 0; u < water.WellPointList.Count; u++)
            {
                WellPoint wellPoint = water.WellPointList[u];
                if (wellPoint.IsEnabled)
                {
                    if (wellPoint.X.Value.Value > x)
                    {
                        // We found a wellpoint
                        return true;
                    }
                }
            }
        }

        // No wellpoints found
        return false;
    }

    /// <summary>
    /// True only for an enabled wellpoint strictly between x1 and x2. Wellpoints on either bound do
    /// not count, and when x1 &gt;= x2 the result is always false.
    /// </summary>
    private bool HasWellPointInside(Water water, double x1, double x2)
    {
        if (water.WellPointList != null)
        {
            for (int u = 0; u < water.WellPointList.Count; u++)
            {
                WellPoint wellPoint = water.WellPointList[u];
                if (wellPoint.IsEnabled)
                {
                    if (wellPoint.X.Value.Value > x1)
                    {
                        if (wellPoint.X.Value.Value < x2)
                        {
                            // We found a wellpoint
                            return true;
                        }
                    }
                }
            }
        }

        // No wellpoints found
        return false;
    }

    /// <summary>
    /// Returns the X where the lake on the left side ends, or null when no bound applies. The left
    /// wall is used if it exists and is enabled, otherwise the right wall. Example: with XMin 0,
    /// wall at 10, intersections at 4 and 12, ground at XMin at elevation 3 and water at 5, only 4
    /// survives the filter. Because 3 &lt; 5 and no enabled wellpoint lies left of 4, the result is
    /// 4.
    /// </summary>
    private double? GetMaximumCoordinateForLakeInVariableFreaticLeft(Stage stage, double waterLevel)
    {
        DesignSection ds = stage.Parent;
        double minX = ds.XMin.Value.Value;
        double? maxX = null;
        List<PointXZ> intersections = GetIntersectionsBetweenLinearWaterAndTopLine(stage);
        PointXZ? intersectionMinX = ParatiePlusModelAnalyzer.ModelAnalyzer.GetTopLineElevationOnX(minX, stage);
        Wall wall = ds.WallLeft != null && ds.WallLeft.IsEnabled ? ds.WallLeft : ds.WallRight;

        // Only water/top-line intersections between the section start and the wall, bounds
        // included, are considered.
        intersections = intersections.Where(o => o.X >= minX && o.X <= wall.X).ToList();
        // When intersections exist but any later check fails, the result is null: the else branch
        // is not used as a fallback.
        if (intersections.Count > 0 && intersectionMinX != null)
        {
            // RULE 3, 6 AND 8
            // An intersection exists, in the boundaries of the design section
            PointXZ firstValidIntersection = intersections[0];

            // The first remaining intersection must lie strictly inside the range, so an
            // intersection exactly on XMin or on the wall gives null.
            if (firstValidIntersection.X.Value.Value > minX && firstValidIntersection.X.Value.Value < wall.X.Value.Value)
            {
                double minQuota = intersectionMinX.Z.Value.Value;
                // The ground at the section start must be below the water level, otherwise there
                // is no lake reaching from that edge.
                if (minQuota < waterLevel)
                {
                    // An enabled wellpoint left of the intersection cancels the bound.
                    if (!this.HasWellPointBefore(stage.Water, firstValidIntersection.X.Value.Value))
                    {
                        maxX = firstValidIntersection.X.Value;
                    }
                }
            }
        }
        else
        {
            // RULE 2, 5 AND 7

            // There is no intersection between the linear water and the toplinePart2, but the intersection could be only partially resolved (2 cases: 0, 1, more than 1)
            bool collapseEdge = true;
            // With no usable intersection, every point of each LEFT top-line part is checked. A
            // single point above the water level leaves the result null. If none is above, the
            // lake reaches the wall and the wall X is returned.
            foreach (TopLinePart tlp in stage.TopLine.TopLineParts)
            {
                if (tlp.TopLinePartType == TopLinePartTypeEnum.LEFT)
                {
                    foreach (var point in tlp.Points)
                    {
                        if (point.Z > waterLevel)
                        {
                            // The point is above the level of the linear water, so the linear water extends without being interrupted
                            collapseEdge = false;
                            // This break only leaves the current part's point loop, but
                            // collapseEdge stays false for every remaining part.
                            break;
                        }
                    }
                }
            }

            if (collapseEdge)
            {
                maxX = wall.X;
            }
        }

        return maxX;
    }

    /// <summary>
    /// Get the minimum X-coordinate representing the boundary belonging to a Variable Freatic Level model, on the right side.
    /// The method does not work for other models! It only works for VFreaticRight.
    /// </summary>
    private double? GetMinimumCoordinateForLakeInVariableFreaticRight(Stage stage, double waterLevel)
    {
        DesignSection ds = stage.Parent;
        double maxX = ds.XMax.Value.Value;
        double? minX = null;
        List<PointXZ> intersections = GetIntersectionsBetweenLinearWaterAndTopLine(stage);
        PointXZ? intersectionMaxX = ParatiePlusModelAnalyzer.ModelAnalyzer.GetTopLineElevationOnX(maxX, stage);
        // The right wall is preferred if present and enabled, otherwise the left wall is used.
        Wall wall = ds.WallRight != null && ds.WallRight.IsEnabled ? ds.WallRight : ds.WallLeft;

        // The range runs from the wall to XMax inclusive. The last intersection is taken, being
        // the one nearest the right edge in the order the intersection list provides.
        intersections = intersections.Where(o => o.X >= wall.X && o.X <= maxX).ToList();
        if (intersections.Count > 0 && intersectionMaxX != null)
        {
            // RULE 3, 6 AND 8
            // An intersection exists, in the boundaries of the design section
            PointXZ lastValidIntersection = intersections[intersections.Count - 1];

            if (lastValidIntersection.X.Value.Value < maxX)
            {
                if (lastValidIntersection.X.Value.Value > wall.X.Value.Value)
                {
                    // The elevation compared here is the top line at XMax, the right-hand edge of
                    // the section.
                    double minQuota = intersectionMaxX.Z.Value.Value;
                    if (minQuota < waterLevel)
                    {
                        // An enabled wellpoint to the right of the intersection cancels the bound,
                        // mirroring the left-side check.
                        if (!this.HasWellPointAfter(stage.Water, lastValidIntersection.X.Value.Value))
                        {
                            minX = lastValidIntersection.X.Value;
                        }
                    }
                }
            }
        }
        else
        {
            // RULE 2, 5 AND 7

            // There is no intersection between the linear water and the toplinePart2, but the intersection could be only partially resolved (2 cases: 0, 1, more than 1)
            bool collapseEdge = true;
            // Same fallback as the left side, but only RIGHT top-line parts are checked, and the
            // bound collapses onto the wall X.
            foreach (TopLinePart tlp in stage.TopLine.TopLineParts)
            {
                if (tlp.TopLinePartType == TopLinePartTypeEnum.RIGHT)
                {
                    foreach (var point in tlp.Points)
                    {
                        if (point.Z > waterLevel)
                        {
                            // The point is above the level of the linear water, so the linear water extends without being interrupted
                            collapseEdge = false;
                            break;
                        }
                    }
                }
            }

            if (collapseEdge)
            {
                minX = wall.X;
            }
        }

        return minX;
    }

    /// <summary>
    /// Returns the nearest wellpoint on the left.
    /// </summary>
    private WellPoint? GetNearestWellpointOnLeft(Wall wall, Stage stage)
    {
        // Finds the wellpoint with the largest X that is strictly between the lower bound and the
        // wall.
        DesignSection ds = stage.Parent;
        Water water = stage.Water;
        WellPoint? nearest = null;

        double xMin = ds.XMin.Value.Value;
        // Normally the search starts at the section's XMin. When both walls are enabled and the
        // given wall is the right one, the search starts at the left wall, which keeps it between
        // the two walls.
        if (ds.WallLeft != null && ds.WallLeft.IsEnabled)
        {
            if (ds.WallRight != null && ds.WallRight.IsEnabled)
            {
                if (wall.WallPlacement == WallPlacementEnum.RIGHT)
                {
                    xMin = ds.WallLeft.X.Value.Value;
                }
            }
        }

        if (water != null && water.WellPointList != null)
        {
            foreach (WellPoint wellPoint in water.WellPointList)
            {
                if (wellPoint.X.Value.Value < wall.X.Value.Value)
                {
                    if (wellPoint.X.Value.Value > xMin)
                    {
                        if (nearest != null)
                        {
                            // Ties keep the wellpoint found first, because an equal X is skipped.
                            // Example: wall at 10 and wellpoints at 2, 6 and 11 give the one at 6.
                            if (!(wellPoint.X.Value.Value > nearest.X.Value.Value))
                            {
                                continue;
                            }
                        }

                        nearest = wellPoint;
                    }
                }
            }
        }

        return nearest;
    }

    /// <summary>
    /// Mirrors GetNearestWellpointOnLeft. It returns the wellpoint with the smallest X strictly
    /// between the wall and the upper bound. That bound is the right wall when both walls are
    /// enabled and the given wall is the left one, and XMax otherwise.
    /// </summary>
    private WellPoint? GetNearestWellpointOnRight(Wall wall, Stage stage)
    {
        DesignSection ds = stage.Parent;
        Water water = stage.Water;
        WellPoint? nearest = null;

        double xMax = ds.XMax.Value.Value;
        if (ds.WallLeft != null && ds.WallLeft.IsEnabled)
        {
            if (ds.WallRight != null && ds.WallRight.IsEnabled)
            {
                if (wall.WallPlacement == WallPlacementEnum.LEFT)
                {
                    xMax = ds.WallRight.X.Value.Value;
                }
            }
        }

        if (water != null && water.WellPointList != null)
        {
            foreach (WellPoint wellPoint in water.WellPointList)
            {
                if (wellPoint.X.Value.Value > wall.X.Value.Value)
                {
                    if (wellPoint.X.Value.Value < xMax)
                    {
                        if (nearest != null)
                        {
                            if (!(wellPoint.X.Value.Value < nearest.X.Value.Value))
                            {
                                continue;
                            }
                        }

                        nearest = wellPoint;
                    }
                }
            }
        }

        return nearest;
    }

    /// <summary>
    /// The result is true when the water level on the requested side of the wall is strictly above
    /// the highest point of the ground profile on that side.
    /// </summary>
    private bool HasFullLake(Stage stage, Wall wall, bool isLeftSide)
    {
        double zwtLeft = GetZwtLeft(stage.Water);
        double zwtMiddle = GetZwtMiddle(stage.Water);
        double zwtRight = GetZwtRight(stage.Water);
        _ = ParatiePlusModelAnalyzer.ModelAnalyzer.GetWallExtension(wall, stage.Parent).Item2.Value.Value;
        // A positive ExitCosine keeps the uphill and downhill parts as named. Zero or a negative
        // value swaps them, so "uphill" here always means the part compared for the left side.
        TopLinePart topLinePartUphill = wall.ExitCosine > 0 ? ParatiePlusModelAnalyzer.ModelAnalyzer.GetTopLinePartForWallOnUphillSide(stage, wall) : ParatiePlusModelAnalyzer.ModelAnalyzer.GetTopLinePartForWallOnDownhillSide(stage, wall);
        TopLinePart topLinePartDownhill = wall.ExitCosine > 0 ? ParatiePlusModelAnalyzer.ModelAnalyzer.GetTopLinePartForWallOnDownhillSide(stage, wall) : ParatiePlusModelAnalyzer.ModelAnalyzer.GetTopLinePartForWallOnUphillSide(stage, wall);
        double maxQuotaUphill = GetMaxQuotaOnToplinePart(topLinePartUphill);
        double maxQuotaDownhill = GetMaxQuotaOnToplinePart(topLinePartDownhill);
        bool fullLake = false;

        // With two enabled walls, the level between them (zwtMiddle) applies to the inner side of
        // each wall, and zwtLeft or zwtRight applies to the outer sides.
        if (stage.Parent.WallLeft != null && stage.Parent.WallLeft.IsEnabled && stage.Parent.WallRight != null && stage.Parent.WallRight.IsEnabled)
        {
            if (wall.WallPlacement == WallPlacementEnum.LEFT && isLeftSide)
            {
                // LEFT side, left wall
                if (zwtLeft > maxQuotaUphill)
                {
                    fullLake = true;
                }
            }
            else if (wall.WallPlacement == WallPlacementEnum.LEFT && !isLeftSide)
            {
                // RIGHT side, left wall
                if (zwtMiddle > maxQuotaDownhill)
                {
                    fullLake = true;
                }
            }
            else if (wall.WallPlacement == WallPlacementEnum.RIGHT && isLeftSide)
            {
                // LEFT side, right wall
                if (zwtMiddle > maxQuotaUphill)
                {
                    fullLake = true;
                }
            }
            else
            {
                // RIGHT side, right wall
                if (zwtRight > maxQuotaDownhill)
                {
                    fullLake = true;
                }
            }
        }
        else
        {
            // With a single wall, the left side uses zwtLeft and the right side uses zwtRight.
            if (isLeftSide)
            {
                // LEFT side
                if (zwtLeft > maxQuotaUphill)
                {
                    fullLake = true;
                }
            }
            else
            {
                // RIGHT side
                if (zwtRight > maxQuotaDownhill)
                {
                    fullLake = true;
                }
            }
        }

        return fullLake;
    }

    private double GetMaxQuotaOnToplinePart(TopLinePart topLinePart)
    {
        // Starting from double.MinValue means an empty part returns double.MinValue, so
        // HasFullLake reports a full lake for any water level on that side.
        double result = double.MinValue;
        foreach (var point in topLinePart.Points)
        {
            result = Math.Max(result, point.Z.Value.Value);
        }

        return result;
    }

    /// <summary>
    /// WeakReferenceMessenger keeps only weak references to this recipient. Registering the same
    /// recipient for the same message type a second time throws, so this method must run only once
    /// per instance.
    /// </summary>
    private void EventsRegistration()
    {
        WeakReferenceMessenger.Default.Register<Event<DesignSection>>(this, DesignSectionEventHandler);
        WeakReferenceMessenger.Default.Register<Event<ParatiePlusModel.Model.ModelObject.Project>>(this, ProjectEventHandler);
        WeakReferenceMessenger.Default.Register<Event<Stage>>(this, StageEventHandler);
        WeakReferenceMessenger.Default.Register<Event<UserRequestTO>>(this, UserEventHandler);
    }

    private void DesignSectionEventHandler(object recipient, Event<DesignSection> e)
    {
        DesignSection target = e.Target;

        switch (e.Type)
        {
            // Any change to a design section rebuilds the filtration mesh of each of its stages.
            // The valid-result flags are left unchanged by this step.
            case EventType.MODIFY:
                ParatiePlusModel.Model.ModelObject.Project project = ServiceLocator.MainModelService.GetProject();
                foreach (var stage in target.StageList)
                {
                    stage.Water.Mesh = this.CreateMesh(project, stage, false, false, true, true);
                }

                break;
            case EventType.DELETE:
                // When a design section is deleted, the valid-result flag of each of its stages is
                // removed. Stages without a flag are skipped.
                foreach (var stage in target.StageList)
                {
                    if (this.validAnalysisResultsPresentByStage.ContainsKey(stage.Id))
                    {
                        this.validAnalysisResultsPresentByStage.Remove(stage.Id);
                    }
                }

                break;
        }
    }

    private void StageEventHandler(object recipient, Event<Stage> e)
    {
        // Only stage deletion is handled: it drops the stage's valid-result flag. Every other
        // event type is ignored.
        if (e.Type == EventType.DELETE)
        {
            if (this.validAnalysisResultsPresentByStage.ContainsKey(e.Target.Id))
            {
                this.validAnalysisResultsPresentByStage.Remove(e.Target.Id);
            }
        }
    }

    private void ProjectEventHandler(object recipient, Event<ParatiePlusModel.Model.ModelObject.Project> e)
    {
        switch (e.Type)
        {
            // Any modification or deletion of the project discards the valid-result flags of every
            // stage.
            case EventType.MODIFY:
            case EventType.DELETE:
                this.validAnalysisResultsPresentByStage.Clear();
                break;
        }
    }

    private void UserEventHandler(object recipient, Event<UserRequestTO> e)
    {
        if (e.Type == EventType.MODIFY && e.Target is UserRequestTO rto)
        {
            switch (rto.UserRequestType)
            {
                // A change of units invalidates the stored analysis results.
                case UserRequestTypeEnum.UOM_CHANGE:
                    this.InvalidateAnalysisResults(true);
                    break;
                case UserRequestTypeEnum.SHOW_BOUNDARY_CONDITIONS:
                    // CurrentStage is dereferenced directly, so it must be set whenever this
                    // request arrives.
                    Stage stage = ServiceLocator.ApplicationService.CurrentStage;
                    if (stage.Water != null && stage.Water.UseFiltrationAnalysis)
                    {
                        ParatiePlusModel.Model.ModelObject.Project project = ServiceLocator.MainModelService.GetProject();
                        // A mesh is built only when none exists, so that boundary conditions can
                        // be displayed before any analysis is run. An existing mesh is kept.
                        if (stage.Water.Mesh == null)
                        {
                            // It means we have neither a valid mesh nor any analysis results
                            stage.Water.Mesh = this.CreateMesh(project, stage, false, false, true, true);
                        }
                    }

                    break;
            }
        }
    }

    /// <summary>
    /// Adds or updates the per-stage flag. The flag is keyed by the stage Id, while the result
    /// dictionaries are keyed by the Stage object.
    /// </summary>
    private void SetValidAnalysisResultsPresent(Stage stage, bool present)
    {
        if (!this.validAnalysisResultsPresentByStage.ContainsKey(stage.Id))
        {
            this.validAnalysisResultsPresentByStage.Add(stage.Id, present);
        }
        else
        {
            this.validAnalysisResultsPresentByStage[stage.Id] = present;
        }
    }

    private void SetResultOnStage(Stage stage, SeepageResult result, seep.Output output)
    {
        // The empty placeholder lists are replaced on the next line with the result's own lists.
        // The same pattern repeats for isocurves and arrows.
        if (!this.contourPressuresByStage.ContainsKey(stage))
        {
            this.contourPressuresByStage.Add(stage, new List<ContourPressure>());
        }

        this.contourPressuresByStage[stage] = result.ContourPressures;

        if (!this.isocurvesByStage.ContainsKey(stage))
        {
            this.isocurvesByStage.Add(stage, new List<IsoCurve>());
        }

        this.isocurvesByStage[stage] = result.IsoCurves;

        if (!this.arrowsByStage.ContainsKey(stage))
        {
            this.arrowsByStage.Add(stage, new List<Arrow>());
        }

        this.arrowsByStage[stage] = result.Arrows;

        // Mesh and solver output use indexer assignment, which adds or replaces the entry.
        this.meshByStage[stage] = result.Mesh;

        this.seepOutputByStage[stage] = output;

        // The stage is flagged as having valid results only after all of its result entries have
        // been stored.
        this.SetValidAnalysisResultsPresent(stage, true);
    }

    /// <summary>
    /// Comparison for sorting by ascending Z: a point at Z 2 sorts before one at Z 5, and equal Z
    /// gives 0, so their relative order is not fixed by the sort.
    /// </summary>
    private int PressureSorter(PointZP p1, PointZP p2)
    {
        if (p1.Z.Value.Value < p2.Z.Value.Value)
        {
            return -1;
        }
        else if (p1.Z.Value.Value > p2.Z.Value.Value)
        {
            return 1;
        }

        return 0;
    }

    private void DumpMesh(SeepageMesh mesh)
    {
    }

    /// <summary>
    /// Reports the SingleRun flag of this service.
    /// </summary>
    public bool IsSingleRun()
    {
        return this.SingleRun;
    }
}
