/*
 * Rebuilds a stage's top line so that it covers only the X range from minX to maxX, splitting it
 * at the wall positions of the stage's parent. The existing parts are first sorted into three
 * point lists by part type: left, middle and everything else. The method then picks a case from
 * how the range lies relative to one enabled wall or two. Each output part is made from its source
 * list: a cut point at its start, the source vertices between, and a cut point at its end. The new
 * line keeps the old line's Id, and each part's points are passed through
 * GeometryUtil.RemoveDuplicatePoint before it replaces stage.TopLine.
 */
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelChecker;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class MainModelService : IMainModelService
    {
        /// <summary>
        /// Cut the top line based on X limits
        /// </summary>
        public void CutTopLine(Stage stage, PhysicalLength minX, PhysicalLength maxX, PhysicalLength minZ, PhysicalLength maxZ)
        {
            logger.Debug("CutTopLine()");
            // Ids stay 0 unless a matching part is found below or a new GUID is generated for a
            // default flat segment.
            int idLeft = 0, idSurface = 0, idRight = 0;
            List<PointXZ> points = new List<PointXZ>();
            List<PointXZ> pointsLeft = new List<PointXZ>();
            List<PointXZ> pointsSurface = new List<PointXZ>();
            List<PointXZ> pointsRight = new List<PointXZ>();

            // Each part is sorted only by its TopLinePartType, and points are appended in part
            // order. If two parts share a type, their points are joined into one list and only the
            // last part's Id is kept.
            foreach (TopLinePart part in stage.TopLine.TopLineParts)
            {
                points.AddRange(part.Points);
                if (part.TopLinePartType == TopLinePartTypeEnum.LEFT)
                {
                    idLeft = part.Id;
                    pointsLeft.AddRange(part.Points);
                }
                else if (part.TopLinePartType == TopLinePartTypeEnum.MIDDLE)
                {
                    // MIDDLE parts go into the idRight/pointsRight pair. That pair is used only
                    // for the span between two walls.
                    idRight = part.Id;
                    pointsRight.AddRange(part.Points);
                }
                else
                {
                    // Any type other than LEFT or MIDDLE, including RIGHT, goes into the surface
                    // list. Parts built from it are emitted as RIGHT.
                    idSurface = part.Id;
                    pointsSurface.AddRange(part.Points);
                }
            }

            // A fresh TopLine with the same Id is filled with new parts. The parts of the current
            // line are only read, never edited.
            var clonedTopLine = new TopLine(stage.TopLine.Id);
            clonedTopLine.TopLineParts = new List<TopLinePart>();

            PointXZ pointXZMin;
            PointXZ pointXZMax;

            // One-wall branch, taken when either wall is missing or disabled. The single usable
            // wall splits the range into a left side and a surface side.
            if (stage.Parent.WallLeft == null || stage.Parent.WallRight == null || !stage.Parent.WallLeft.IsEnabled || !stage.Parent.WallRight.IsEnabled)
            {
                // If the left wall is missing or disabled, the right wall's X is used; otherwise
                // the left wall's X is used.
                double WallX = stage.Parent.WallLeft == null || !stage.Parent.WallLeft.IsEnabled ? stage.Parent.WallRight.X.Value.Value : stage.Parent.WallLeft.X.Value.Value;

                // With no surface points, a flat segment at Z = 0 is made between the wall and
                // maxX. Min/Max orders its ends, e.g. WallX 0 and maxX 25 give (0,0) to (25,0).
                if (pointsSurface.Count == 0)
                {

                    pointsSurface.Add(new PointXZ(Math.Min(WallX, maxX.Value.Value), 0));
                    pointsSurface.Add(new PointXZ(Math.Max(WallX, maxX.Value.Value), 0));
                    idSurface = GuidGenerator.GenerateNewGuid();
                }

                // Same default for the left side, using minX. For example, WallX 0 and minX -15
                // give (-15,0) to (0,0).
                if (pointsLeft.Count == 0)
                {
                    pointsLeft.Add(new PointXZ(Math.Min(WallX, minX.Value.Value), 0));
                    pointsLeft.Add(new PointXZ(Math.Max(WallX, minX.Value.Value), 0));
                    idLeft = GuidGenerator.GenerateNewGuid();
                }

                // The whole range lies at or right of the wall, so one RIGHT part is cut from the
                // surface points.
                if (minX.Value.Value >= WallX)
                {
                    // When minX equals WallX exactly, the part takes idLeft while still being
                    // typed RIGHT. Any minX above the wall gives idSurface.
                    TopLinePart cTolieft = new TopLinePart(minX.Value.Value > WallX ? idSurface : idLeft);
                    cTolieft.Points = new List<PointXZ>();
                    pointXZMin = new PointXZ(FindIntersection(pointsSurface, minX.Value.Value));
                    pointXZMax = new PointXZ(FindIntersection(pointsSurface, maxX.Value.Value));
                    cTolieft.Points.Add(pointXZMin);
                    // Only vertices strictly inside the cut points are kept, so a vertex exactly
                    // at minX or maxX is not added next to its cut point.
                    foreach (PointXZ pnt in pointsSurface)
                    {
                        if (pnt.X.Value.Value > pointXZMin.X.Value.Value && pnt.X.Value.Value < pointXZMax.X.Value.Value)
                        {
                            cTolieft.Points.Add(pnt);
                        }
                    }
                    cTolieft.Points.Add(pointXZMax);
                    cTolieft.TopLinePartType = TopLinePartTypeEnum.RIGHT;
                    clonedTopLine.TopLineParts.Add(cTolieft);
                }
                else if (maxX.Value.Value <= WallX)
                {
                    // Here minX is below WallX, because the branch above failed, so the
                    // conditional always picks idLeft.
                    TopLinePart cTolieft = new TopLinePart(minX.Value.Value > WallX ? idSurface : idLeft);
                    cTolieft.Points = new List<PointXZ>();
                    pointXZMin = new PointXZ(FindIntersection(pointsLeft, minX.Value.Value));
                    pointXZMax = new PointXZ(FindIntersection(pointsLeft, maxX.Value.Value));
                    cTolieft.Points.Add(pointXZMin);
                    foreach (PointXZ pnt in pointsLeft)
                    {
                        if (pnt.X.Value.Value > pointXZMin.X.Value.Value && pnt.X.Value.Value < pointXZMax.X.Value.Value)
                        {
                            cTolieft.Points.Add(pnt);
                        }
                    }
                    cTolieft.Points.Add(pointXZMax);
                    cTolieft.TopLinePartType = TopLinePartTypeEnum.LEFT;
                    clonedTopLine.TopLineParts.Add(cTolieft);
                }
                else
                {
                    // The range straddles the wall. A LEFT part runs from minX to the wall, and a
                    // RIGHT part below runs from the wall to maxX. Example: wall at 0, minX -15,
                    // maxX 25 give -15..0 and 0..25.
                    TopLinePart newTopLinePart0 = new TopLinePart(idLeft);
                    newTopLinePart0.TopLinePartType = TopLinePartTypeEnum.LEFT;
                    newTopLinePart0.Points = new List<PointXZ>();
                    pointXZMin = new PointXZ(FindIntersection(pointsLeft, minX.Value.Value));
                    // The left part ends at the cut point at WallX, which is also where the
                    // surface part starts below. The two parts therefore meet at the wall.
                    pointXZMax = new PointXZ(FindIntersection(pointsLeft, WallX));
                    newTopLinePart0.Points.Add(pointXZMin);
                    foreach (var pnt in pointsLeft)
                    {
                        // This filter is inclusive, unlike the single-part branches above. A
                        // vertex lying on a cut X may repeat its cut point until the duplicate
                        // removal at the end.
                        if (pnt.X.Value.Value >= pointXZMin.X.Value.Value && pnt.X.Value.Value <= pointXZMax.X.Value.Value)
                        {
                            newTopLinePart0.Points.Add(pnt);
                        }
                    }
                    newTopLinePart0.Points.Add(pointXZMax);
                    clonedTopLine.TopLineParts.Add(newTopLinePart0);

                    {
                        TopLinePart cTolieft = new TopLinePart(idSurface);
                        cTolieft.TopLinePartType = TopLinePartTypeEnum.RIGHT;
                        cTolieft.Points = new List<PointXZ>();
                        // The surface part starts from the cut at WallX, computed on the surface
                        // points, not on the left points.
                        pointXZMin = new PointXZ(FindIntersection(pointsSurface, WallX));
                        pointXZMax = new PointXZ(FindIntersection(pointsSurface, maxX.Value.Value));
                        cTolieft.Points.Add(pointXZMin);
                        foreach (PointXZ pnt in pointsSurface)
                        {
                            if (pnt.X.Value.Value >= pointXZMin.X.Value.Value && pnt.X.Value.Value <= pointXZMax.X.Value.Value)
                            {
                                cTolieft.Points.Add(pnt);
                            }
                        }
                        cTolieft.Points.Add(pointXZMax);
                        clonedTopLine.TopLineParts.Add(cTolieft);
                    }
                }
            }
            else
            {
                // Two-wall branch. Left points cover up to the left wall, middle points cover the
                // span between the walls, and surface points cover from the right wall onward.
                double _WallLeftX = stage.Parent.WallLeft.X.Value.Value;
                double _WallRightX = stage.Parent.WallRight.X.Value.Value;

                // The default left segment runs from minX to the left wall at Z = 0. It is not
                // ordered with Min/Max, unlike the one-wall defaults.
                if (pointsLeft.Count == 0)
                {
                    pointsLeft.Add(new PointXZ(minX.Value.Value, 0));
                    pointsLeft.Add(new PointXZ(_WallLeftX, 0));
                    idLeft = GuidGenerator.GenerateNewGuid();
                }

                // The default surface segment runs from the right wall to maxX at Z = 0.
                if (pointsSurface.Count == 0)
                {
                    pointsSurface.Add(new PointXZ(_WallRightX, 0));
                    pointsSurface.Add(new PointXZ(maxX.Value.Value, 0));
                    idSurface = GuidGenerator.GenerateNewGuid();
                }

                // The default middle segment spans exactly between the two walls at Z = 0.
                if (pointsRight.Count == 0)
                {
                    pointsRight.Add(new PointXZ(_WallLeftX, 0));
                    pointsRight.Add(new PointXZ(_WallRightX, 0));
                    idRight = GuidGenerator.GenerateNewGuid();
                }

                // The range falls entirely in one zone: right of the right wall, left of the left
                // wall, or between the walls. Each case yields one part, typed and given the Id of
                // that zone.
                if (minX.Value.Value >= _WallRightX || maxX.Value.Value <= _WallLeftX || (minX.Value.Value >= _WallLeftX && maxX.Value.Value <= _WallRightX))
                {
                    // This part is created without an Id in the constructor. Its Id is assigned
                    // inside the zone test below.
                    TopLinePart singleTopLinePart = new TopLinePart();
                    List<PointXZ> pointsSingle = new List<PointXZ>();
                    if (minX.Value.Value >= _WallRightX)
                    {
                        singleTopLinePart.TopLinePartType = TopLinePartTypeEnum.RIGHT;
                        singleTopLinePart.Id = idSurface;
                        pointsSingle.AddRange(pointsSurface);
                    }
                    else if (maxX.Value.Value <= _WallLeftX)
                    {
                        singleTopLinePart.TopLinePartType = TopLinePartTypeEnum.LEFT;
                        singleTopLinePart.Id = idLeft;
                        pointsSingle.AddRange(pointsLeft);
                    }
                    else
                    {
                        singleTopLinePart.TopLinePartType = TopLinePartTypeEnum.MIDDLE;
                        singleTopLinePart.Id = idRight;
                        pointsSingle.AddRange(pointsRight);
                    }
                    singleTopLinePart.Points = new List<PointXZ>();
                    // Both cuts are taken on the chosen zone's list. For example, walls at 0 and
                    // 10 with minX 2 and maxX 6 cut the middle points at 2 and 6.
                    pointXZMin = new PointXZ(FindIntersection(pointsSingle, minX.Value.Value));
                    pointXZMax = new PointXZ(FindIntersection(pointsSingle, maxX.Value.Value));
                    singleTopLinePart.Points.Add(pointXZMin);
                    foreach (var pnt in pointsSingle)
                    {
                        if (pnt.X.Value.Value >= pointXZMin.X.Value.Value && pnt.X.Value.Value <= pointXZMax.X.Value.Value)
                        {
                            singleTopLinePart.Points.Add(pnt);
                        }
                    }
                    singleTopLinePart.Points.Add(pointXZMax);
                    clonedTopLine.TopLineParts.Add(singleTopLinePart);
                }
                else if (minX.Value.Value <= _WallLeftX && maxX.Value.Value >= _WallRightX)
                {
                    // A LEFT part is skipped when minX sits exactly on the left wall, since it
                    // would have zero length.
                    if (minX.Value.Value != _WallLeftX)
                    {
                        TopLinePart newTopLinePart0 = new TopLinePart(idLeft);
                        newTopLinePart0.Points = new List<PointXZ>();
                        pointXZMin = new PointXZ(FindIntersection(pointsLeft, minX.Value.Value));
                        pointXZMax = new PointXZ(FindIntersection(pointsLeft, _WallLeftX));
                        newTopLinePart0.Points.Add(pointXZMin);
                        foreach (var pnt in pointsLeft)
                        {
                            if (pnt.X.Value.Value >= pointXZMin.X.Value.Value && pnt.X.Value.Value <= pointXZMax.X.Value.Value)
                            {
                                newTopLinePart0.Points.Add(pnt);
                            }
                        }
                        newTopLinePart0.Points.Add(pointXZMax);
                        newTopLinePart0.TopLinePartType = TopLinePartTypeEnum.LEFT;
                        clonedTopLine.TopLineParts.Add(newTopLinePart0);
                    }

                    {
                        // The middle part is always emitted in this case. Its cuts are taken at
                        // both wall positions on the middle points.
                        TopLinePart newTopLinePart = new TopLinePart(idRight);
                        newTopLinePart.Points = new List<PointXZ>();
                        pointXZMin = new PointXZ(FindIntersection(pointsRight, _WallLeftX));
                        pointXZMax = new PointXZ(FindIntersection(pointsRight, _WallRightX));
                        newTopLinePart.Points.Add(pointXZMin);
                        foreach (var pnt in pointsRight)
                        {
                            if (pnt.X.Value.Value >= pointXZMin.X.Value.Value && pnt.X.Value.Value <= pointXZMax.X.Value.Value)
                            {
                                newTopLinePart.Points.Add(pnt);
                            }
                        }
                        newTopLinePart.Points.Add(pointXZMax);
                        newTopLinePart.TopLinePartType = TopLinePartTypeEnum.MIDDLE;
                        clonedTopLine.TopLineParts.Add(newTopLinePart);

                        // A RIGHT part is skipped when maxX sits exactly on the right wall. Parts
                        // are added in left-to-right order.
                        if (maxX.Value.Value != _WallRightX)
                        {
                            TopLinePart newTopLinePart0 = new TopLinePart(idSurface);
                            newTopLinePart0.Points = new List<PointXZ>();
                            pointXZMin = new PointXZ(FindIntersection(pointsSurface, _WallRightX));
                            pointXZMax = new PointXZ(FindIntersection(pointsSurface, maxX.Value.Value));
                            newTopLinePart0.Points.Add(pointXZMin);
                            foreach (var pnt in pointsSurface)
                            {
                                if (pnt.X.Value.Value >= pointXZMin.X.Value.Value && pnt.X.Value.Value <= pointXZMax.X.Value.Value)
                                {
                                    newTopLinePart0.Points.Add(pnt);
                                }
                            }
                            newTopLinePart0.Points.Add(pointXZMax);
                            newTopLinePart0.TopLinePartType = TopLinePartTypeEnum.RIGHT;
                            clonedTopLine.TopLineParts.Add(newTopLinePart0);
                        }
                    }
                }
                else if (minX.Value.Value <= _WallRightX && minX.Value.Value >= _WallLeftX)
                {
                    // Reached with minX between the walls and maxX beyond the right wall. The
                    // MIDDLE part runs from minX to the right wall, and the RIGHT part from the
                    // right wall to maxX.
                    if (minX.Value.Value != _WallRightX)
                    {
                        TopLinePart newTopLinePart = new TopLinePart(idRight);
                        newTopLinePart.Points = new List<PointXZ>();
                        pointXZMin = new PointXZ(FindIntersection(pointsRight, minX.Value.Value));
                        pointXZMax = new PointXZ(FindIntersection(pointsRight, _WallRightX));
                        newTopLinePart.Points.Add(pointXZMin);
                        foreach (var pnt in pointsRight)
                        {
                            if (pnt.X.Value.Value >= pointXZMin.X.Value.Value && pnt.X.Value.Value <= pointXZMax.X.Value.Value)
                            {
                                newTopLinePart.Points.Add(pnt);
                            }
                        }
                        newTopLinePart.Points.Add(pointXZMax);
                        newTopLinePart.TopLinePartType = TopLinePartTypeEnum.MIDDLE;
                        clonedTopLine.TopLineParts.Add(newTopLinePart);
                    }

                    {
                        // The surface part is emitted unconditionally here. Its cuts are at the
                        // right wall and at maxX.
                        TopLinePart newTopLinePart0 = new TopLinePart(idSurface);
                        newTopLinePart0.Points = new List<PointXZ>();
                        pointXZMin = new PointXZ(FindIntersection(pointsSurface, _WallRightX));
                        pointXZMax = new PointXZ(FindIntersection(pointsSurface, maxX.Value.Value));
                        newTopLinePart0.Points.Add(pointXZMin);
                        foreach (var pnt in pointsSurface)
                        {
                            if (pnt.X.Value.Value >= pointXZMin.X.Value.Value && pnt.X.Value.Value <= pointXZMax.X.Value.Value)
                            {
                                newTopLinePart0.Points.Add(pnt);
                            }
                        }
                        newTopLinePart0.Points.Add(pointXZMax);
                        newTopLinePart0.TopLinePartType = TopLinePartTypeEnum.RIGHT;
                        clonedTopLine.TopLineParts.Add(newTopLinePart0);
                    }
                }
                else if (maxX.Value.Value <= _WallRightX && maxX.Value.Value >= _WallLeftX)
                {
                    // Reached with minX left of the left wall and maxX between the walls. Example:
                    // walls 0 and 10 with range -20..4 give LEFT -20..0 and MIDDLE 0..4.
                    TopLinePart newTopLinePart0 = new TopLinePart(idLeft);
                    newTopLinePart0.Points = new List<PointXZ>();
                    pointXZMin = new PointXZ(FindIntersection(pointsLeft, minX.Value.Value));
                    pointXZMax = new PointXZ(FindIntersection(pointsLeft, _WallLeftX));
                    newTopLinePart0.Points.Add(pointXZMin);
                    foreach (var pnt in pointsLeft)
                    {
                        if (pnt.X.Value.Value >= pointXZMin.X.Value.Value && pnt.X.Value.Value <= pointXZMax.X.Value.Value)
                        {
                            newTopLinePart0.Points.Add(pnt);
                        }
                    }
                    newTopLinePart0.TopLinePartType = TopLinePartTypeEnum.LEFT;
                    // The end cut is appended after the part type is set, unlike the other
                    // branches; the resulting point order is the same.
                    newTopLinePart0.Points.Add(pointXZMax);
                    clonedTopLine.TopLineParts.Add(newTopLinePart0);

                    // The middle part is added only when maxX differs from the left wall. It is
                    // cut on the middle points from the left wall to maxX.
                    if (maxX.Value.Value != _WallLeftX)
                    {
                        TopLinePart newTopLinePart = new TopLinePart(idRight);
                        newTopLinePart.Points = new List<PointXZ>();
                        pointXZMin = new PointXZ(FindIntersection(pointsRight, _WallLeftX));
                        pointXZMax = new PointXZ(FindIntersection(pointsRight, maxX.Value.Value));
                        newTopLinePart.Points.Add(pointXZMin);
                        foreach (var pnt in pointsRight)
                        {
                            if (pnt.X.Value.Value >= pointXZMin.X.Value.Value && pnt.X.Value.Value <= pointXZMax.X.Value.Value)
                            {
                                newTopLinePart.Points.Add(pnt);
                            }
                        }
                        newTopLinePart.Points.Add(pointXZMax);
                        newTopLinePart.TopLinePartType = TopLinePartTypeEnum.MIDDLE;
                        clonedTopLine.TopLineParts.Add(newTopLinePart);
                    }
                }
            }

            // Every new part goes through RemoveDuplicatePoint. The cut points and the inclusive
            // vertex filters can place two equal points next to each other.
            foreach (var topLinePart in clonedTopLine.TopLineParts)
            {
                topLinePart.Points = GeometryUtil.RemoveDuplicatePoint(topLinePart.Points);
            }

            // The stage's top line is swapped for the rebuilt one in one assignment, so the old
            // parts are no longer referenced through the stage.
            stage.TopLine = clonedTopLine;
        }

    }
}
