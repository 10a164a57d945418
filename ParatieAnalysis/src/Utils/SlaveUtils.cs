/*
 * Finds items attached to slave nodes that do not sit on slave-connected wall elements of their
 * wall, and reports them. CheckSlaveViolations walks the structural elements, wall line loads and
 * wall surcharges of a design section. Items acting at one elevation are tested with
 * NoOfWallElementsOnSlaveDofs, and surcharges are tested over a range with
 * ContinuouslySlaveDofCovering. Both helpers use each wall element's vertical span between Z and
 * ZMin, and the range test merges those spans in IsSegmentFullyCovered.
 */
using ParatiePlusLocalization;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ParatieAnalysis.Utils
{
    public static class SlaveUtils
    {
        /// <summary>
        /// A closed interval whose ends are stored in ascending order, whatever order the
        /// constructor gets them in.
        /// </summary>
        private class SlaveSegment
        {
            public double X1 { get; set; }
            public double X2 { get; set; }

            public SlaveSegment(double x1, double x2)
            {
                X1 = System.Math.Min(x1, x2);
                X2 = System.Math.Max(x1, x2);
            }

        }

        /// <summary>
        /// Returns the count of offenders and a report made of a localized header, a blank line,
        /// and one "Name (type TypeName)" line per offender. With no offenders the count is 0 and
        /// only the header remains.
        /// </summary>
        public static (int numberOfViolations, string violationInformation) CheckSlaveViolations(DesignSection designSection)
        {
            var numberOfViolations = 0;
            var sb = new StringBuilder();
            sb.AppendLine(GlobalRes.Message_BadlyPlacedOnSlaveDOFS);
            sb.AppendLine(" ");
            foreach (var structuralEl in designSection.StructuralElementList)
            {
                // Tiebacks, springs and rakers need at least one slave-connected element of their
                // own wall spanning their Z.
                if (structuralEl is TieBack || structuralEl is Spring || structuralEl is Raker)
                {
                    if (structuralEl.IsConnectedToSlaveNode &&
                        NoOfWallElementsOnSlaveDofs(structuralEl.Wall, designSection, structuralEl.Z) == 0)
                    {
                        sb.AppendLine($"{structuralEl.Name} (type {structuralEl.GetType().Name})");
                        numberOfViolations += 1;
                    }
                }
                else if (structuralEl is Strut || structuralEl is Slab)
                {
                    // Struts and slabs fail when any non-null wall of the section lacks a covering
                    // element at their Z. For example, with two walls and only the left one
                    // covered, wallCnt is 2 and coveredWalls is 1, so the item is reported.
                    if (structuralEl.IsConnectedToSlaveNode)
                    {
                        var wallCnt = 0;
                        var coveredWalls = 0;
                        foreach (var wall in GetAllWalls(designSection))
                        {
                            if (wall != null)
                            {
                                ++wallCnt;
                                if (NoOfWallElementsOnSlaveDofs(wall, designSection, structuralEl.Z) > 0)
                                    ++coveredWalls;
                            }
                        }
                        if (coveredWalls < wallCnt)
                        {
                            sb.AppendLine($"{structuralEl.Name} (type {structuralEl.GetType().Name})");
                            numberOfViolations += 1;
                        }
                    }
                }
            }
            // Line loads are checked like tiebacks, at their Elevation on their own wall.
            foreach (var wallLoad in designSection.WallLineLoadList)
            {
                if (wallLoad.IsConnectedToSlaveNode &&
                    NoOfWallElementsOnSlaveDofs(wallLoad.Wall, designSection, wallLoad.Elevation) == 0)
                {
                    sb.AppendLine($"{wallLoad.Name} (type {wallLoad.GetType().Name})");
                    numberOfViolations += 1;

                }
            }
            // A surcharge needs the whole span from LowerElevation to Elevation covered without
            // gaps. One with no wall also fails, since the helper returns false for it.
            foreach (var wallSurcharge in designSection.WallSurchargeList)
            {
                if (wallSurcharge.IsConnectedToSlaveNode && 
                    !ContinuouslySlaveDofCovering(wallSurcharge.Wall,
                                                  designSection,
                                                  wallSurcharge.LowerElevation,
                                                  wallSurcharge.Elevation))
                {
                    sb.AppendLine($"{wallSurcharge.Name} (type {wallSurcharge.GetType().Name})");
                    numberOfViolations += 1;
                }
            }
            return (numberOfViolations, sb.ToString());
        }

        /// <summary>
        /// Counts the slave-connected wall and combined wall elements of the wall, matched by Id,
        /// whose span between Z and ZMin contains zeta, ends included. A null zeta, or one without
        /// a value, counts every such element, and a null wall gives 0.
        /// </summary>
        public static int NoOfWallElementsOnSlaveDofs(Wall wall,
                                                      DesignSection designSection,
                                                      PhysicalLength zeta = null)
        {
            var noOfCoveringElements = 0;
            if (wall != null)
            {
                foreach (var structuralEl in designSection.StructuralElementList)
                {
                    if ((structuralEl is WallElement || structuralEl is CombinedWallElement) && structuralEl.IsConnectedToSlaveNode && 
                        structuralEl.Wall.Id == wall.Id)
                    {
                        if (zeta != null)
                        {
                            if (zeta.Value.HasValue)
                            {
                                var zCoord = zeta.Value.Value;
                                var zElCenter = structuralEl.Z.Value.Value;
                                var zElMin = 0.0;
                                if (structuralEl is WallElement)
                                    zElMin = (structuralEl as WallElement).ZMin.Value.Value;
                                else if(structuralEl is CombinedWallElement)
                                    zElMin = (structuralEl as CombinedWallElement).ZMin.Value.Value;
                                // Ordering Z and ZMin makes the test work whichever is higher. For
                                // example, Z 5 and ZMin 2 cover 2 to 5, so zeta 3 counts and zeta
                                // 6 does not.
                                var zElDown = System.Math.Min(zElCenter, zElMin);
                                var zElUp = System.Math.Max(zElCenter, zElMin);
                                if (zCoord >= zElDown && zCoord <= zElUp)
                                    ++noOfCoveringElements;
                            }
                            else
                                ++noOfCoveringElements;
                        }
                        else
                            ++noOfCoveringElements;
                    }
                }
            }
            return noOfCoveringElements;
        }

        /// <summary>
        /// Returns the walls that are set, left first. It returns null instead of an empty list
        /// when the section is null or has neither wall.
        /// </summary>
        public static List<Wall> GetAllWalls(DesignSection ds)
        {
            List<Wall> list = null;
            if (ds != null)
            {
                if (ds.WallLeft != null)
                {
                    if (list == null)
                        list = new List<Wall>();
                    list.Add(ds.WallLeft);
                }
                if (ds.WallRight != null)
                {
                    if (list == null)
                        list = new List<Wall>();
                    list.Add(ds.WallRight);
                }
            }
            return list;
        }

        /// <summary>
        /// True only when the wall's slave-connected elements cover the whole range between the two
        /// elevations. A null wall, or a wall without such elements, gives false.
        /// </summary>
        public static bool ContinuouslySlaveDofCovering(Wall wall, DesignSection designSection, PhysicalLength zleft, PhysicalLength zright)
        {
            if (wall != null)
            {
                var segments = new List<SlaveSegment>();
                foreach (var structuralEl in designSection.StructuralElementList)
                {
                    if ((structuralEl is WallElement || structuralEl is CombinedWallElement) && structuralEl.IsConnectedToSlaveNode &&
                        structuralEl.Wall.Id == wall.Id)
                    {
                        var zElCenter = structuralEl.Z.Value.Value;
                        var zElMin = 0.0;
                        if (structuralEl is WallElement)
                            zElMin = (structuralEl as WallElement).ZMin.Value.Value;
                        else if (structuralEl is CombinedWallElement)
                            zElMin = (structuralEl as CombinedWallElement).ZMin.Value.Value;
                        var zElDown = System.Math.Min(zElCenter, zElMin);
                        var zElUp = System.Math.Max(zElCenter, zElMin);
                        segments.Add(new SlaveSegment(zElDown, zElUp));
                    }
                }
                if (segments.Count > 0)
                    return IsSegmentFullyCovered(zleft.Value.Value, zright.Value.Value, segments);
            }
            return false;
        }

        /// <summary>
        /// Sweeps the segments by lower end, pushing the covered point forward while each next
        /// segment starts at or below it. The bounds are swapped first, so either order works.
        /// </summary>
        private static bool IsSegmentFullyCovered(double xLeft, double xRight, List<SlaveSegment> segments)
        {
            if (xLeft > xRight)
            {
                double swap = xLeft;
                xLeft = xRight;
                xRight = swap;
            }

            if (segments == null || segments.Count == 0)
                return false;

            var sorted = segments.OrderBy(s => s.X1).ToList();

            double covered = xLeft;

            foreach (var seg in sorted)
            {
                // Segments wholly below the covered point add nothing.
                if (seg.X2 < covered)
                    continue;

                // A segment starting above the covered point leaves a gap that no later segment
                // can fill, because later ones start even higher.
                if (seg.X1 > covered)
                    return false;

                // For the range 2 to 10 with [0,5], [4,8] and [8,12], covered becomes 5, then 8,
                // then 12, and the method returns true. With [9,12] in place of [8,12], 9 is above
                // 8 and the result is false.
                covered = System.Math.Max(covered, seg.X2);

                if (covered >= xRight)
                    return true;
            }
            return false;
        }
    }
}
