/*
 * Edits the ground-surface top line of a design section's stages and cuts soil layers against it.
 * CutLayers closes each soil layer into a polygon inside the section box (XMin to XMax, down to
 * ZMin). It builds the region under a stage's top line with CalculateTopLinePolygon and stores
 * their intersection, from CalculateIntersectionLine, in that stage's per-layer data.
 * AddPointToTopLinePart and RemovePointFromTopLinePart edit one part's point list and announce the
 * change as a MODIFY event through the WeakReferenceMessenger. When a wall changes,
 * RecalculateTopLineAfterWallOperation splits each affected stage's flattened top line at the
 * enabled wall positions into LEFT/MIDDLE/RIGHT or LEFT/RIGHT parts, cleans them with
 * NormalizeTopLine and then repopulates slope-dependent data.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ParatiePlus.Event;
using ParatiePlusModel.Model.PhysicalQuantities;
using CommunityToolkit.Mvvm.Messaging;

namespace ParatiePlus.Service.Core.Impl
{
    /// <summary>
    /// Provides alla the methods important for model creation
    /// </summary>
    public partial class MainModelService : IMainModelService
    {
        /// <summary>
        /// This method returns the PointXZ intersection with the abscissa
        /// </summary>
        /// <param name="allPoints"></param>
        /// <param name="x"></param>
        /// <returns></returns>
        public PointXZ FindIntersection(List<PointXZ> allPoints, Double x)
        {
            PointXZ P1 = new PointXZ();
            PointXZ P2 = new PointXZ();
            Boolean flag = false;

            // Scans consecutive pairs and keeps the first segment whose X range contains x, ends
            // included, so with points at X 0, 5, 5, 10 and x = 5 the segment 0–5 is taken. The
            // scan can only find the bracketing segment when the points run in increasing X.
            for (int i = 0; i < allPoints.Count - 1; i++)
            {
                if (x >= allPoints[i].X.Value.Value)
                {
                    if (x <= allPoints[i + 1].X.Value.Value)
                    {
                        flag = true;
                        P1 = new PointXZ(allPoints[i]);
                        P2 = new PointXZ(allPoints[i + 1]);
                        break;
                    }
                }
            }
            if (flag)
            {
                // GeometryUtil.Intersect gets copies of the bracketing end points and the abscissa
                // x.
                return GeometryUtil.Intersect(P1, P2, x);
            }
            else
            {
                // Outside the covered range, the Z of the nearer end is held flat. For points at X
                // 0 and 10, x = -3 returns (-3, first Z) and x = 12 returns (12, last Z). An empty
                // list fails here on allPoints[0].
                if (x < allPoints[0].X.Value.Value)
                {
                    return new PointXZ(x, allPoints[0].Z.Value.Value);
                }
                else
                {
                    return new PointXZ(x, allPoints[allPoints.Count - 1].Z.Value.Value);
                }
            }
        }
        /// <summary>
        /// Returns a fixed step of 0.2 given in the M_KN_S_K system, converted into the project's
        /// unit system so callers can compare it with project values directly.
        /// </summary>
        public PhysicalLength GetExcavationStep()
        {
            return new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.2), UomSystemEnum.M_KN_S_K, _project.ProjectUom));
        }

        /// <summary>
        /// For each soil layer index i, builds a closed layer polygon, makes sure every stage has
        /// dependent data at index i, and stores this stage's cut profile there. POLYLINE layers
        /// are reshaped in place in the stratigraphy, so the edits persist beyond this call.
        /// </summary>
        public void CutLayers(Stage stage)
        {
            for (int i = 0; i < stage.Parent.Stratigraphy.SoilLayers.Count; i++)
            {
                PolygonXZ myLayer = new PolygonXZ();
                // Horizontal stratigraphy gives a rectangle spanning the section width from the
                // layer elevation down to ZMin, listed top-left, top-right, bottom-right,
                // bottom-left.
                if (stage.Parent.Stratigraphy.HorizontalLayers)
                {
                    myLayer.Points.Add(new PointXZ(stage.Parent.XMin, stage.Parent.Stratigraphy.SoilLayers[i].HorizontalElevation));
                    myLayer.Points.Add(new PointXZ(stage.Parent.XMax, stage.Parent.Stratigraphy.SoilLayers[i].HorizontalElevation));
                    myLayer.Points.Add(new PointXZ(stage.Parent.XMax, stage.Parent.ZMin));
                    myLayer.Points.Add(new PointXZ(stage.Parent.XMin, stage.Parent.ZMin));
                }
                else if (stage.Parent.Stratigraphy.SoilLayers[i].SoilLayerType == SoilLayerTypeEnum.POLYLINE)
                {//forzo le estremità del layer all'x del designsection
                    // A POLYLINE layer is read as top points from left to right followed by two
                    // bottom corners: Count-2 is bottom-right and Count-1 is bottom-left. At least
                    // three points are needed for the Count-3 index below.
                    if (stage.Parent.Stratigraphy.SoilLayers[i].Points[0].X.Value.Value > stage.Parent.XMin.Value.Value)
                    { //aggiungo sempre 1 punto all'inizio
                        stage.Parent.Stratigraphy.SoilLayers[i].Points.Insert(0, new PointXZ(stage.Parent.XMin.Value.Value, stage.Parent.Stratigraphy.SoilLayers[i].Points[0].Z.Value.Value));
                    }
                    // The bottom-left corner is moved onto XMin when it lies to the right of it.
                    // Being a corner, it is moved and no point is added.
                    if (stage.Parent.Stratigraphy.SoilLayers[i].Points[stage.Parent.Stratigraphy.SoilLayers[i].Points.Count - 1].X.Value.Value > stage.Parent.XMin.Value.Value)
                    {//sposto il punto finale per x allo x della designsection !!!!(non aggiungo un nuovo punto) 
                        stage.Parent.Stratigraphy.SoilLayers[i].Points[stage.Parent.Stratigraphy.SoilLayers[i].Points.Count - 1].X.Value = stage.Parent.XMin.Value.Value;
                    }
                    // Count-3 is the last top point. For points [A, B, C, D] with B.X < XMax, a
                    // point (XMax, B.Z) is inserted at index 2, before the bottom corners, so the
                    // top continues flat to XMax. Count is read before the insert, so both indexes
                    // refer to the old list.
                    if (stage.Parent.Stratigraphy.SoilLayers[i].Points[stage.Parent.Stratigraphy.SoilLayers[i].Points.Count - 3].X.Value.Value < stage.Parent.XMax.Value.Value)
                    {// aggiungo un punto per x nel penultimo segmento 
                        stage.Parent.Stratigraphy.SoilLayers[i].Points.Insert(stage.Parent.Stratigraphy.SoilLayers[i].Points.Count - 2, new PointXZ(stage.Parent.XMax.Value.Value, stage.Parent.Stratigraphy.SoilLayers[i].Points[stage.Parent.Stratigraphy.SoilLayers[i].Points.Count - 3].Z.Value.Value));
                    }
                    // After a possible insert, Count-2 is again the bottom-right corner, now
                    // pushed right to XMax when short of it.
                    if (stage.Parent.Stratigraphy.SoilLayers[i].Points[stage.Parent.Stratigraphy.SoilLayers[i].Points.Count - 2].X.Value.Value < stage.Parent.XMax.Value.Value)
                    {//sposto il punto finale per x allo x della designsection!!!!(non aggiungo un nuovo punto) 
                        stage.Parent.Stratigraphy.SoilLayers[i].Points[stage.Parent.Stratigraphy.SoilLayers[i].Points.Count - 2].X.Value = stage.Parent.XMax.Value.Value;
                    }
                    //forzo le estremità del layer alla designsection
                    if (stage.Parent.Stratigraphy.SoilLayers[i].Points[stage.Parent.Stratigraphy.SoilLayers[i].Points.Count - 2].Z.Value.Value > stage.Parent.ZMin.Value.Value)
                    {//sposto il punto a z della designsection!!!!(non aggiungo un nuovo punto) 
                        // Bottom corners above the section floor are lowered to ZMin so that the
                        // layer reaches the bottom of the box.
                        stage.Parent.Stratigraphy.SoilLayers[i].Points[stage.Parent.Stratigraphy.SoilLayers[i].Points.Count - 2].Z.Value = stage.Parent.ZMin.Value.Value;
                    }
                    if (stage.Parent.Stratigraphy.SoilLayers[i].Points[stage.Parent.Stratigraphy.SoilLayers[i].Points.Count - 1].Z.Value.Value > stage.Parent.ZMin.Value.Value)
                    {//sposto il punto a z della designsection!!!!(non aggiungo un nuovo punto) 
                        stage.Parent.Stratigraphy.SoilLayers[i].Points[stage.Parent.Stratigraphy.SoilLayers[i].Points.Count - 1].Z.Value = stage.Parent.ZMin.Value.Value;
                    }
                }

                // Non-horizontal layers are copied point by point. Layer types other than POLYLINE
                // are taken as they are, without reshaping.
                if (!stage.Parent.Stratigraphy.HorizontalLayers)
                {
                    for (int j = 0; j < stage.Parent.Stratigraphy.SoilLayers[i].Points.Count; j++)
                    {
                        myLayer.Points.Add(new PointXZ(stage.Parent.Stratigraphy.SoilLayers[i].Points[j]));
                    }
                }
                // Only the current stage gets a new list here. The loop below indexes every stage
                // in StageList and needs each of them to be a key already.
                if (!stage.Parent.StageSoilLayerStageDependentData.ContainsKey(stage))
                {
                    stage.Parent.StageSoilLayerStageDependentData.Add(stage, new List<SoilLayerStageDependentData>());
                }
                // Pads each stage's list by one entry with a fresh Guid when it is shorter than
                // i+1. Layers are visited in order, so the lists stay aligned with the layer
                // indexes.
                foreach (Stage drivenStage in stage.Parent.StageList)
                {
                    if (stage.Parent.StageSoilLayerStageDependentData[drivenStage].Count <= i)
                    {
                        stage.Parent.StageSoilLayerStageDependentData[drivenStage].Add(new SoilLayerStageDependentData(GuidGenerator.GenerateNewGuid()));
                    }
                }
                // The top line polygon is rebuilt for every layer. The stored profiles are the
                // pieces of the layer lying under this stage's ground surface.
                stage.Parent.StageSoilLayerStageDependentData[stage][i].PolygonalProfiles = CalculateIntersectionLine(myLayer, CalculateTopLinePolygon(stage.TopLine, stage.Parent));
            }
        }
        /// <summary>
        /// Joins all top line parts in order into one outline and closes it along the section
        /// floor, first bottom-right and then bottom-left. The result is the region under the
        /// ground line. AddRange puts the part's own point instances into the polygon.
        /// </summary>
        public static PolygonXZ CalculateTopLinePolygon(TopLine topLine, DesignSection ds)
        {
            PolygonXZ topLinePolygon = new PolygonXZ();
            for (int i = 0; i < topLine.TopLineParts.Count; i++)
            {
                topLinePolygon.Points.AddRange(topLine.TopLineParts[i].Points);
            }
            topLinePolygon.Points.Add(new PointXZ(ds.XMax, ds.ZMin));
            topLinePolygon.Points.Add(new PointXZ(ds.XMin, ds.ZMin));
            return topLinePolygon;
        }
        /// <summary>
        /// Wraps each polygon in a one-element list for GeometryUtil.Intersect. The result is a
        /// list because the overlap can split into several polygons or be empty.
        /// </summary>
        public List<PolygonXZ> CalculateIntersectionLine(PolygonXZ layerPolygon, PolygonXZ topLine)
        {
            List<PolygonXZ> outerLayers = new List<PolygonXZ>();
            List<PolygonXZ> topLineList = new List<PolygonXZ>();
            outerLayers.Add(layerPolygon);
            topLineList.Add(topLine);
            return GeometryUtil.Intersect(outerLayers, topLineList);
        }
        /// <summary>
        /// Inserts pointXZ into the segment it lies closest to. Unless force is set, the point is
        /// first snapped onto that segment and rejected when its snapped position falls outside the
        /// segment. Needs at least two points.
        /// </summary>
        public void AddPointToTopLinePart(TopLinePart topLinePart, PointXZ pointXZ, bool force = false)
        {
            Boolean isInside = true;
            int position = 1;
            double dist;

            // p1 and p2 are copies, so the later updates of their coordinates never change the
            // part's own points.
            PointXZ p1 = new PointXZ(topLinePart.Points[0]);
            PointXZ p2 = new PointXZ(topLinePart.Points[1]);
            dist = GeometryUtil.distPSeg(p1, p2, pointXZ);
            position = 1;
            // Segment k runs from point k to point k+1, and position is k+1, the index that puts
            // the new point between its ends. The comparison is strict, so on a tie the earlier
            // segment wins.
            for (int i = 1; i < (topLinePart.Points.Count - 1); i++)
            {
                double newdist = GeometryUtil.distPSeg(topLinePart.Points[i], topLinePart.Points[i + 1], pointXZ);
                if (newdist < dist)
                {
                    dist = newdist;
                    position = i + 1;
                    p1.X.Value = topLinePart.Points[i].X.Value.Value;
                    p1.Z.Value = topLinePart.Points[i].Z.Value.Value;
                    p2.X.Value = topLinePart.Points[i + 1].X.Value.Value;
                    p2.Z.Value = topLinePart.Points[i + 1].Z.Value.Value;
                }
            }
            if (!force)
            {
                // Vertical segment: the Z must lie between the two ends, whichever end is higher,
                // and X is snapped to the segment's X.
                if (GeometryUtil.Vertical(p1, p2))
                {
                    if (p1.Z.Value.Value > p2.Z.Value.Value)
                    {
                        if (pointXZ.Z.Value.Value > p1.Z.Value.Value || pointXZ.Z.Value.Value < p2.Z.Value.Value)
                        {
                            isInside = false;
                        }
                    }
                    if (p2.Z.Value.Value > p1.Z.Value.Value)
                    {
                        if (pointXZ.Z.Value.Value > p2.Z.Value.Value || pointXZ.Z.Value.Value < p1.Z.Value.Value)
                        {
                            isInside = false;
                        }
                    }
                    pointXZ.X.Value = p1.X.Value.Value;
                }
                else if (GeometryUtil.Horizontal(p1, p2))
                {
                    // Horizontal segment: the X range test takes p1 as the left end, so it relies
                    // on the points running left to right. Z is snapped to the segment.
                    if (pointXZ.X.Value.Value < p1.X.Value.Value || pointXZ.X.Value.Value > p2.X.Value.Value)
                    {
                        isInside = false;
                    }
                    pointXZ.Z.Value = p1.Z.Value.Value;
                }
                else
                {
                    // Sloped segment: the point moves to its projection on the segment's line and
                    // is rejected when that projection falls off the segment.
                    PointXZ newPoint = new PointXZ();
                    newPoint = GeometryUtil.calcProjection(p1, p2, pointXZ);
                    if (!GeometryUtil.onSegment(p1, p2, newPoint))
                    {
                        isInside = false;
                    }
                    // pointXZ is modified in place even when it is later rejected, so the caller's
                    // instance keeps the snapped coordinates.
                    pointXZ.X.Value = newPoint.X.Value.Value;
                    pointXZ.Z.Value = newPoint.Z.Value.Value;
                }
            }
            if (isInside)
            {
                // The MODIFY event is only sent when a point was actually inserted. Listeners get
                // the whole part, not just the new point.
                topLinePart.Points.Insert(position, pointXZ);
                logger.Debug("EVENT SND - TopLinePart - MODIFY");
                ParatiePlus.Event.Event<TopLinePart> myEvent = new ParatiePlus.Event.Event<TopLinePart>(EventType.MODIFY, topLinePart);

                CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.Send(myEvent);
            }
        }
        public void RemovePointFromTopLinePart(TopLinePart topLinePart, PointXZ pointXZ)
        {
            // List.Remove drops the first point equal to pointXZ. The event below is sent whether
            // or not anything was removed.
            topLinePart.Points.Remove(pointXZ);
            logger.Debug("EVENT SND - TopLinePart - MODIFY");
            ParatiePlus.Event.Event<TopLinePart> myEvent = new ParatiePlus.Event.Event<TopLinePart>(EventType.MODIFY, topLinePart);

            CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.Send(myEvent);
        }
        #region RecalculateTopLine
        /// <summary>
        /// Recalculate TopLine x designsection with or without walls: all topline are resized at wall position
        /// </summary>
        /// <param name="wall"></param>
        public void RecalculateTopLineAfterWallOperation(Wall wall)
        {
            //cerco design section
            if (_project != null && _project.DesignSectionList != null && wall != null)
            {
                // Every design section with this wall on either side has all its stage top lines
                // rebuilt. Stages with no top line or no parts are skipped.
                foreach (DesignSection ds in _project.DesignSectionList)
                {
                    if (wall.Equals(ds.WallLeft) || wall.Equals(ds.WallRight))
                    {
                        //recalculate all topline
                        foreach (Stage stage in ds.StageList)
                        {
                            if (stage.TopLine != null && stage.TopLine.TopLineParts != null)
                            {
                                // Passes both of the section's walls, not only the changed one, so
                                // the split uses the current state of each side.
                                RecalculateTopLineAfterWallOperation(ds, ds.WallLeft, ds.WallRight, stage.TopLine);
                            }
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Chooses the cut abscissas from the enabled walls. With two walls the line is cut at both
        /// X values into three parts. With one wall it is cut at that X, and the end is
        /// Double.MaxValue. With no enabled wall the top line is left untouched.
        /// </summary>
        public void RecalculateTopLineAfterWallOperation(DesignSection designSection, Wall wallLeft, Wall wallRight, TopLine topLine)
        {
            Boolean isTemporary = false;
            PhysicalLength begin = null;
            PhysicalLength end = null;
            if (wallLeft != null && wallLeft.IsEnabled)
            {
                if (wallRight != null && wallRight.IsEnabled)
                {
                    begin = wallLeft.X;
                    end = wallRight.X;
                    isTemporary = true;
                }
                else
                {
                    begin = wallLeft.X;
                    end = new PhysicalLength(Double.MaxValue);
                    isTemporary = false;
                }
            }
            else
            {
                if (wallRight != null && wallRight.IsEnabled)
                {
                    begin = wallRight.X;
                    end = new PhysicalLength(Double.MaxValue);
                    isTemporary = false;
                }
                else
                {
                    //if not temporary wall available is not necessary to recalculate toplines
                    return;
                }
            }
            //flat topline parts
            List<PointXZ> allPoints = new List<PointXZ>();
            foreach (TopLinePart topLinePart in topLine.TopLineParts)
            {
                allPoints.AddRange(topLinePart.Points);
            }
            TopLinePart before = new TopLinePart();
            TopLinePart after = new TopLinePart();
            TopLinePart full = new TopLinePart();
            before.Points = new List<PointXZ>();
            after.Points = new List<PointXZ>();
            full.Points = new List<PointXZ>();
            Boolean enterBefore = false;
            Boolean enterAfter = false;
            // When the line already starts right of begin, the before part stays empty. When it
            // starts right of end, the after part is skipped as well.
            if (allPoints[0].X.Value.Value > begin.Value.Value)
            {
                enterBefore = true;
            }
            if (allPoints[0].X.Value.Value > end.Value.Value)
            {
                enterAfter = true;
            }
            // Points go through three phases: before begin, between begin and end, then after end.
            // For points at X 0, 10, 20 with begin 5 and end 15, before gets 0 and a point at 5,
            // after gets that point at 5, 10 and a point at 15, and full gets that point at 15 and
            // 20. Each part is a separate list.
            foreach (PointXZ p in allPoints)
            {
                if (!enterBefore)
                {
                    if (p.X.Value.Value < begin.Value.Value)
                    {/*until found begin add point*/
                        before.Points.Add(p);
                    }
                    else
                    {
                        // A point exactly on begin closes before and opens after. A copy goes into
                        // after, so the two parts share no instance.
                        if (p.X.Value.Value == begin.Value.Value)
                        {
                            before.Points.Add(p);
                            PointXZ p1 = new PointXZ(p);
                            after.Points.Add(p1);
                            enterBefore = true;/*from now starts the part of cutted part*/
                        }
                        else if (p.X.Value.Value > begin.Value.Value)
                        {
                            /*new point as projection on begin*/
                            PointXZ p1 = new PointXZ(begin.Value.Value, GeometryUtil.ZOnLine(before.Points[before.Points.Count - 1], p, begin.Value.Value));
                            before.Points.Add(p1);
                            PointXZ p2 = new PointXZ(p1);
                            after.Points.Add(p2);
                            after.Points.Add(p);
                            enterBefore = true;
                        }

                    }
                }
                else
                {
                    if (!enterAfter)
                    {
                        // Further points at X equal to begin, such as a vertical step at the wall,
                        // stay in the middle part.
                        if (p.X.Value.Value == begin.Value.Value)
                        {
                            after.Points.Add(p);
                        }
                        else
                        {
                            if (p.X.Value.Value < end.Value.Value)
                            {
                                after.Points.Add(p);
                            }
                            else
                            {
                                if (p.X.Value.Value == end.Value.Value)
                                {
                                    after.Points.Add(p);
                                    PointXZ p1 = new PointXZ(p);
                                    full.Points.Add(p1);
                                    enterAfter = true;
                                }
                                else
                                {
                                    if (p.X.Value.Value > end.Value.Value)
                                    {
                                        /*new point as projection on characteristic line*/
                                        PointXZ p1 = new PointXZ(end.Value.Value, GeometryUtil.ZOnLine(after.Points[after.Points.Count - 1], p, end.Value.Value));
                                        after.Points.Add(p1);
                                        PointXZ p2 = new PointXZ(p1);
                                        full.Points.Add(p2);
                                        full.Points.Add(p);
                                        enterAfter = true;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        full.Points.Add(p);
                    }
                }
            }
            // Each part is cleaned before it is stored. The original point list of the top line is
            // discarded when TopLineParts is replaced.
            NormalizeTopLine(before);
            NormalizeTopLine(after);
            NormalizeTopLine(full);
            topLine.TopLineParts = new List<TopLinePart>();
            // Every part gets a fresh Guid on each rebuild, so identifiers from earlier parts do
            // not carry over.
            if (isTemporary)
            {
                before.Id = GuidGenerator.GenerateNewGuid();
                after.Id = GuidGenerator.GenerateNewGuid();
                full.Id = GuidGenerator.GenerateNewGuid();
                before.TopLinePartType = TopLinePartTypeEnum.LEFT;
                after.TopLinePartType = TopLinePartTypeEnum.MIDDLE;
                full.TopLinePartType = TopLinePartTypeEnum.RIGHT;
                topLine.TopLineParts.Add(before);
                topLine.TopLineParts.Add(after);
                topLine.TopLineParts.Add(full);
            }
            else
            {
                before.Id = GuidGenerator.GenerateNewGuid();
                after.Id = GuidGenerator.GenerateNewGuid();
                before.TopLinePartType = TopLinePartTypeEnum.LEFT;
                after.TopLinePartType = TopLinePartTypeEnum.RIGHT;
                topLine.TopLineParts.Add(before);
                topLine.TopLineParts.Add(after);
            }
            //recalculate all slope dependent data
            PopulateSlopeDependentData(designSection);
            foreach (TopLinePart tlp in topLine.TopLineParts)
            {
                foreach (PointXZ point in tlp.Points)
                {
                    logger.Debug("AFTER - TOPLINEPART " + tlp.TopLinePartType.ToString() + " x:" + point.X.Value.Value.ToString() + " z:" + point.Z.Value.Value.ToString());
                }
            }

        }
        /// <summary>
        /// remove 0 and duplicated points clock wise in order to normalize toplineparts
        /// </summary>
        /// <param name="topLinePart"></param>
        private void NormalizeTopLine(TopLinePart topLinePart)
        {
            // Null, missing or empty point lists are left as they are. Otherwise Points is
            // replaced by a new list.
            if (topLinePart != null && topLinePart.Points != null && topLinePart.Points.Count > 0)
            {
                List<PointXZ> newPoints = new List<PointXZ>();
                newPoints.Add(new PointXZ(topLinePart.Points[0]));
                // Each point is compared with its predecessor in the original list, so a run of
                // identical points collapses to one.
                for (int i = 1; i < topLinePart.Points.Count; i++)
                {
                    if (topLinePart.Points[i - 1].X.Value.Value == topLinePart.Points[i].X.Value.Value)
                    {
                        if (topLinePart.Points[i - 1].Z.Value.Value == topLinePart.Points[i].Z.Value.Value)
                        {
                            continue; /*doppione skippato*/
                        }
                    }
                    newPoints.Add(topLinePart.Points[i]);
                }
                // Middle points lying exactly on the line through their neighbours are dropped.
                // The test uses exact zero distance, so points only nearly in line are kept.
                for (int i = 1; i < newPoints.Count - 1; i++)
                {
                    if (GeometryUtil.distPRetta(newPoints[i - 1], newPoints[i + 1], newPoints[i]) == 0)
                    {
                        newPoints.RemoveAt(i);
                    }
                }
                // A leading pair with the same X forms a vertical start, as left by a cut at a
                // wall, and its first point is dropped. The check below does the same for a
                // vertical end.
                if (newPoints.Count > 1)
                {
                    if (newPoints[0].X.Value == newPoints[1].X.Value.Value)
                    {
                        newPoints.RemoveAt(0);
                    }
                }
                if (newPoints.Count > 1)
                {
                    if (newPoints[newPoints.Count - 2].X.Value == newPoints[newPoints.Count - 1].X.Value.Value)
                    {
                        newPoints.RemoveAt(newPoints.Count - 1);
                    }
                }
                topLinePart.Points = newPoints;
            }
        }
        #endregion
    }
}
