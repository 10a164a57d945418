/*
 * Cuts one critical slip surface into vertical slices for a given stage and gives each slice its
 * geometry, water pressures, side thrusts, strength parameters, weight, external loads and
 * reinforcement. Control runs through a fixed sequence. It first collects loads on enabled walls,
 * then finds where the surface crosses the stage top line and picks one entry/exit pair. Next it
 * discretizes the surface between that pair, adding wall positions as break points, and pairs each
 * base point with a top-line point to form raw slices. Those slices are corrected at walls,
 * rebuilt by CreateUltimateSlicesList and cleared of zero-width slices, and each survivor is then
 * filled in property by property. The method writes back to the caller through the ref flags and,
 * when dontCheckTopLineEndPoints is set, edits criticalSurface.GenericCriticalSurface in place.
 */
using ParatiePlusLocalization;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using seep;
using System.Collections.Generic;
using System;
using FormulasLibrary;
using System.Linq;
using QuaveVia.PeldeRo_Utility;
using Clipper2Lib;

namespace QuaveVia
{
    public partial class PeldeRo_Formulas
    {
        /// <summary>
        /// Builds the slices for one critical surface in one stage. It returns an empty list when
        /// the surface is rejected: fewer than two top-line crossings or a flat entry/exit pair, a
        /// generic surface passing below a wall's excavation level, an error while filling in the
        /// slice properties, or two slices sharing a reinforcement Id. It returns null when
        /// DefineSlopeStabilitySurface yields null. geogrid_enabled is only ever set to true here,
        /// never reset, so callers can accumulate it across surfaces. nTieback is passed by ref to
        /// the reinforcement routine.
        /// </summary>
        public static List<SliceProperties> CreateSlicesDiscretization(Project deepProject, Stage stage, CriticalSurface criticalSurface, Output seepageResult, List<PointXZ> isocurve0, DesignAssumption designAssumption, ref bool geogrid_enabled, ref int nTieback, bool dontCheckTopLineEndPoints = false, bool skipTiebackAndGeogrid = false)
        {
            // Holds every crossing between the slip surface and the stage top line. It is later
            // sorted and deduplicated, and from it a single entry/exit pair is chosen.
            List<PointXZ> listIntersectionOfTheCriticalSurfaceAndTopLine = new List<PointXZ> { };
            List<PointXZ> listIntersection = new List<PointXZ>();
            // Base points of the slices on the surface, in X order once sorted. listOfSlicesTop is
            // read at the same indices when the raw slices are built, so the two lists are
            // expected to line up point for point.
            List<PointXZ> listIntersection_withPertinence = new List<PointXZ>();
            List<PointXZ> listOfSlicesTop = new List<PointXZ>();
            List<SliceProperties> sliceList = new List<SliceProperties>();
            // The stage's active walls are used four times: as slice break points, to correct top
            // elevations at wall faces, for water thrust on internal wall faces, and to decide
            // which slice receives wall line loads and surcharges.
            List<Wall> activeWallList = PeldeRo_Utility.PeldeRo_Utility.GetActiveWallByStage(stage);
            List<WallLineLoad> wllActive = new List<WallLineLoad>();
            List<WallSurcharge> wsrActive = new List<WallSurcharge>();

            // Only the wall's enabled flag is checked here. Whether a load is active in this
            // particular stage is checked later through StageWallLineLoadDependentDataDictionary,
            // just before the load is applied.
            foreach (WallLineLoad wll in stage.Parent.WallLineLoadList)
            {
                if (wll.Wall.IsEnabled)
                {
                    wllActive.Add(wll);
                }
            }

            // Same filter for wall surcharges. Their per-stage activity and multiplier come later
            // from StageWallSurchargeDependentDataDictionary.
            foreach (WallSurcharge wsr in stage.Parent.WallSurchargeList)
            {
                if (wsr.Wall.IsEnabled)
                {
                    wsrActive.Add(wsr);
                }
            }

            // A circular surface that already stores both start and end points uses them as its
            // two crossings directly, so no segment-by-segment intersection with the top line is
            // needed.
            if (PeldeRo_Utility.PeldeRo_Utility.IsCriticalSurfaceCircular(criticalSurface) && criticalSurface.EndPoint != null && criticalSurface.StartPoint != null)
            {
                listIntersectionOfTheCriticalSurfaceAndTopLine.Add(criticalSurface.StartPoint);
                listIntersectionOfTheCriticalSurfaceAndTopLine.Add(criticalSurface.EndPoint);
            }
            else
            {
                // Collects the top-line points of all parts into one polyline, without repeats. A
                // vertical run of three or more points with the same X is reduced to its first and
                // last point.
                List<PointXZ> stagePointList = new List<PointXZ>();
                // count is the index of the last point added to stagePointList. equalXPoint
                // records whether that point shares its X with the point before it.
                int count = -1;
                bool equalXPoint = false;

                foreach(TopLinePart tlp in stage.TopLine.TopLineParts)
                {
                    for(int i=0; i < tlp.Points.Count;  i++)
                    {
                        // Points already in the list, by PointXZ equality, are skipped. This drops
                        // the shared endpoint where two top-line parts meet.
                        if (!stagePointList.Contains(tlp.Points[i]))
                        {
                            if(count >= 0)
                            {
                                if (tlp.Points[i].X.Value == stagePointList[count].X.Value)
                                {
                                    // Example: (0,5), (0,3), (0,1) arrive in turn. After (0,3)
                                    // equalXPoint is true, so when (0,1) arrives (0,3) is removed
                                    // and count steps back. The list ends as (0,5), (0,1), and a
                                    // vertical wall face becomes one segment.
                                    if (equalXPoint)
                                    {
                                        stagePointList.RemoveAt(count);
                                        count--;
                                    }
                                    equalXPoint = true;
                                }
                                else
                                    equalXPoint = false;
                            }
                            else
                            {
                                equalXPoint = false;
                            }
                            stagePointList.Add(tlp.Points[i]);
                            count++;
                        }
                    }
                }

                // Every consecutive pair of collected points is treated as a top-line segment and
                // intersected with the surface: as a circle when the surface is circular, or as
                // the generic polyline otherwise.
                for (int i = 0; i < stagePointList.Count - 1; i++)
                {
                    if(PeldeRo_Utility.PeldeRo_Utility.IsCriticalSurfaceCircular(criticalSurface))
                        listIntersectionOfTheCriticalSurfaceAndTopLine.AddRange(PeldeRo_Utility.PeldeRo_Utility.GetIntersectionPoints_Circle_TL(stagePointList[i], stagePointList[i + 1], criticalSurface.X.Value.Value, criticalSurface.Z.Value.Value, criticalSurface.Radius.Value.Value));
                    else
                        listIntersectionOfTheCriticalSurfaceAndTopLine.AddRange(PeldeRo_Utility.PeldeRo_Utility.GetIntersectionPoints_GeneralSurface_TL(stagePointList[i], stagePointList[i + 1], criticalSurface.GenericCriticalSurface));
                }
            }

            // Sorting before RemoveDuplicatePoint puts coincident points side by side. A crossing
            // that lands exactly on a top-line vertex is found by both adjacent segments, and this
            // collapses it to one point.
            listIntersectionOfTheCriticalSurfaceAndTopLine.Sort(PeldeRo_Utility.PeldeRo_Utility.PointComparer);

            listIntersectionOfTheCriticalSurfaceAndTopLine = PeldeRo_Utility.PeldeRo_Utility.RemoveDuplicatePoint(listIntersectionOfTheCriticalSurfaceAndTopLine);

            List<PointXZ> entryExitPoints = new List<PointXZ>();

            // With more than two crossings the surface cuts the top line several times and one
            // pair must be chosen. With two or fewer, the list is used as it is.
            if (listIntersectionOfTheCriticalSurfaceAndTopLine.Count > 2)
            {
                // Each crossing within Tolerance of the stored StartPoint adds itself and the
                // crossing after it as a candidate pair. With several matches, several pairs are
                // queued in order.
                if(criticalSurface.StartPoint != null)
                {
                    for (int i = 0; i < listIntersectionOfTheCriticalSurfaceAndTopLine.Count; i++)
                    {
                        if ((listIntersectionOfTheCriticalSurfaceAndTopLine[i] - criticalSurface.StartPoint).getR() < PelderoConstants.Tolerance)
                        {
                            entryExitPoints.Add(listIntersectionOfTheCriticalSurfaceAndTopLine[i]);
                            entryExitPoints.Add(listIntersectionOfTheCriticalSurfaceAndTopLine[i+1]);
                        }
                    }
                }

                // inizioEsterno becomes the index just after the first candidate matching
                // EndPoint, and everything from there on is removed. Example: candidates [A, B, C,
                // D] with EndPoint near B give inizioEsterno = 2, leaving [A, B]. If the match is
                // the last candidate, nothing is cut.
                int inizioEsterno = -1;
                if (criticalSurface.EndPoint != null)
                {
                    for (int i = 0; i < entryExitPoints.Count; i++)
                    {
                        if ((entryExitPoints[i] - criticalSurface.EndPoint).getR() < PelderoConstants.Tolerance)
                        {
                            if (i + 1 >= entryExitPoints.Count)
                            {
                                break;
                            }
                            inizioEsterno = i + 1;
                            break;
                        }
                    }
                    if (inizioEsterno > 0)
                    {
                        while (inizioEsterno < entryExitPoints.Count)
                        {
                            entryExitPoints.RemoveAt(inizioEsterno);
                        }
                    }
                }
                // When the stored points produced no pair, a first or last crossing at the same
                // elevation as its neighbour is dropped. Consecutive crossings are then tested,
                // and the first pair whose midpoint has the surface below the top line is taken as
                // entry and exit.
                if (entryExitPoints.Count == 0)
                {
                    if (listIntersectionOfTheCriticalSurfaceAndTopLine[0].Z.Value == listIntersectionOfTheCriticalSurfaceAndTopLine[1].Z.Value)
                        listIntersectionOfTheCriticalSurfaceAndTopLine.RemoveAt(0);
                    if (listIntersectionOfTheCriticalSurfaceAndTopLine[listIntersectionOfTheCriticalSurfaceAndTopLine.Count - 1].Z.Value ==
                        listIntersectionOfTheCriticalSurfaceAndTopLine[listIntersectionOfTheCriticalSurfaceAndTopLine.Count - 2].Z.Value)
                        listIntersectionOfTheCriticalSurfaceAndTopLine.RemoveAt(listIntersectionOfTheCriticalSurfaceAndTopLine.Count - 1);
                    for (int i = 0; i < listIntersectionOfTheCriticalSurfaceAndTopLine.Count - 1; i++)
                    {
                        // Example: crossings at x = 2 and x = 8 give a midpoint of 5. If the
                        // surface there is at z = 3 and the top line at z = 6, the surface runs
                        // underground between them, so this pair is chosen and the search stops.
                        double middlePoint_Xcoord = (listIntersectionOfTheCriticalSurfaceAndTopLine[i].X.Value.Value + listIntersectionOfTheCriticalSurfaceAndTopLine[i + 1].X.Value.Value) / 2;
                        double elevationSurface = PeldeRo_Utility.PeldeRo_Utility.GetZOnSurfaceByX(criticalSurface, middlePoint_Xcoord);
                        double elevationTopLine = PeldeRo_Utility.PeldeRo_Utility.GetZOnTopLineByX(stage.TopLine, middlePoint_Xcoord);

                        if (elevationSurface < elevationTopLine)
                        {
                            entryExitPoints.Add(listIntersectionOfTheCriticalSurfaceAndTopLine[i]);
                            entryExitPoints.Add(listIntersectionOfTheCriticalSurfaceAndTopLine[i + 1]);
                            break;
                        }
                    }
                }
            }
            else
            {
                // With two or fewer crossings the list object itself is shared, so entryExitPoints
                // and the crossing list are the same list from here on.
                entryExitPoints = listIntersectionOfTheCriticalSurfaceAndTopLine;
            }
            // By default a pair at equal elevations, or fewer than two points, is rejected with
            // an empty list.
            if (!dontCheckTopLineEndPoints)
            {
                if (entryExitPoints.Count < 2 || entryExitPoints[0].Z.Value == entryExitPoints[1].Z.Value)
                    return sliceList;
            }
            else
            {
                // In this mode the generic polyline is trimmed in place. If its first two points
                // share X, the first is removed; if its last two share X, the last is removed. The
                // caller's criticalSurface therefore changes, and the later discretization uses
                // the trimmed polyline.
                if (criticalSurface.GenericCriticalSurface[0].X.Value == criticalSurface.GenericCriticalSurface[1].X.Value)
                    criticalSurface.GenericCriticalSurface.RemoveAt(0);
                int lastIndex = criticalSurface.GenericCriticalSurface.Count - 1;
                if (criticalSurface.GenericCriticalSurface[lastIndex- 1].X.Value == criticalSurface.GenericCriticalSurface[lastIndex].X.Value)
                    criticalSurface.GenericCriticalSurface.RemoveAt(lastIndex);
            }

            if (entryExitPoints.Count >= 2)
            {
                // Ordering by X makes entryExitPoints[0] the leftmost point, which the circular
                // discretization takes as its entry.
                entryExitPoints = new List<PointXZ>(entryExitPoints.OrderBy(pXZ => pXZ.X.Value.Value));

                if (PeldeRo_Utility.PeldeRo_Utility.IsCriticalSurfaceCircular(criticalSurface))
                {
                    // The circle is discretized between the leftmost and next point, using the
                    // centre X, Z and the radius of the critical surface.
                    if(entryExitPoints.Count >= 2)
                        listIntersection_withPertinence = PeldeRo_Utility.PeldeRo_Utility.CreateSliceDiscretization(stage, entryExitPoints[0], entryExitPoints[1], criticalSurface.X.Value.Value, criticalSurface.Z.Value.Value, criticalSurface.Radius.Value.Value);
                }
                else
                {
                    // A generic surface is discretized along its whole polyline, not between the
                    // entry/exit points.
                    listIntersection_withPertinence = PeldeRo_Utility.PeldeRo_Utility.CreateSliceDiscretization(stage, criticalSurface.GenericCriticalSurface);

                    // If the last discretized point matches none of the entry/exit points and lies
                    // more than Tolerance in X from the rightmost one, it is appended.
                    // DefineSlopeStabilitySurface then also sees the end of the polyline as a
                    // candidate limit.
                    bool endLoop = true;
                    for(int i = 0; i < entryExitPoints.Count; i++)
                    {
                        if((entryExitPoints[i] - (listIntersection_withPertinence[listIntersection_withPertinence.Count - 1])).getR() < PelderoConstants.Tolerance)
                        {
                            endLoop = false;
                            break;
                        }
                    }
                    if (endLoop && Math.Abs(entryExitPoints[entryExitPoints.Count - 1].X.Value.Value- listIntersection_withPertinence[listIntersection_withPertinence.Count - 1].X.Value.Value) > PelderoConstants.Tolerance)
                        entryExitPoints.Add(listIntersection_withPertinence[listIntersection_withPertinence.Count - 1]);
                }

                // DefineSlopeStabilitySurface returns the limits the surface is bounded by from
                // here on. For a circle, its first two points become the entry and exit of the
                // final discretization.
                listIntersection = PeldeRo_Utility.PeldeRo_Utility.DefineSlopeStabilitySurface(criticalSurface, entryExitPoints, listIntersection_withPertinence, stage, dontCheckTopLineEndPoints);
            
                if (listIntersection == null)
                    return null;

                if (listIntersection.Count >= 2)
                {
                    // The surface is discretized a second time: a circle between the limits just
                    // returned, a polyline again over its full length. Wall break points are then
                    // added to this result.
                    if (PeldeRo_Utility.PeldeRo_Utility.IsCriticalSurfaceCircular(criticalSurface))
                    {
                        //trova punti che tagliano il cerchio e crea la discretizzazione delle slice, lo fa anche con i punti della main surface e aggingendo la x
                        //di modo da avere punti di discontinuità in topline e criticalSurface
                        if (listIntersection.Count >= 2)
                            listIntersection_withPertinence = PeldeRo_Utility.PeldeRo_Utility.CreateSliceDiscretization(stage, listIntersection[0], listIntersection[1], criticalSurface.X.Value.Value, criticalSurface.Z.Value.Value, criticalSurface.Radius.Value.Value);
                    }
                    else
                    {
                        listIntersection_withPertinence = PeldeRo_Utility.PeldeRo_Utility.CreateSliceDiscretization(stage, criticalSurface.GenericCriticalSurface);
                    }
                    // The first and last discretized points are captured before any wall point is
                    // added, so the test for whether a circular surface reaches a wall uses the
                    // span of the discretization alone.
                    Tuple<PointXZ, PointXZ> prima_e_ultima_listIntersection_withPertinence = new Tuple<PointXZ, PointXZ>(listIntersection_withPertinence[0], listIntersection_withPertinence[listIntersection_withPertinence.Count - 1]);

                    // Each active wall inside the span contributes a point on the surface at the
                    // wall's X. A slice boundary therefore falls exactly on every such wall, and
                    // later steps find walls by matching slice edges to wall.X within Tolerance.
                    foreach (Wall wall in activeWallList)
                    {
                        if (PeldeRo_Utility.PeldeRo_Utility.IsCriticalSurfaceCircular(criticalSurface))
                        {
                            if (IsWallInsideCriticalSurface(wall, prima_e_ultima_listIntersection_withPertinence.Item1, prima_e_ultima_listIntersection_withPertinence.Item2))
                            {
                                double xCoordinatesWall = wall.X.Value.Value;
                                // GetZMinOnCircleByX gives the lower point where the vertical line
                                // through the wall meets the circle, which is the point on the
                                // slip surface beneath the wall.
                                double result = PeldeRo_Utility.PeldeRo_Utility.GetZMinOnCircleByX(criticalSurface.X.Value.Value, criticalSurface.Z.Value.Value, criticalSurface.Radius.Value.Value, xCoordinatesWall);
                                // tlHeight is the lower of the two excavation elevations around
                                // the wall. For a circle it does not affect the result, because
                                // the wall point is added in both branches.
                                double tlHeight = Math.Min(ModelAnalyzer.GetExcavationElevationAroundWall(wall, stage).Item1.Value.Value, ModelAnalyzer.GetExcavationElevationAroundWall(wall, stage).Item2.Value.Value);
                                if(result < tlHeight)
                                    listIntersection_withPertinence.Add(new PointXZ(xCoordinatesWall, result));
                                else
                                //wall taglia la cs prima dell'inizio dello scavo, deve essere comunque inserita in lista
                                //perché i metodi di selezione li ritengono degli spuri al suo esterno
                                    listIntersection_withPertinence.Add(new PointXZ(xCoordinatesWall, result));
                            }
                        }
                        else
                        {
                            // For a generic surface, a wall counts as inside when it lies between
                            // the polyline's first and last vertex. The surface elevation at the
                            // wall is then compared with the lower excavation level.
                            if (IsWallInsideCriticalSurface(wall, criticalSurface.GenericCriticalSurface[0], criticalSurface.GenericCriticalSurface[criticalSurface.GenericCriticalSurface.Count - 1]))
                            {
                                double xCoordinatesWall = wall.X.Value.Value;
                                double result = PeldeRo_Utility.PeldeRo_Utility.GetZOnGenericSurfaceByX(criticalSurface.GenericCriticalSurface, xCoordinatesWall);
                                double tlHeight = Math.Min(ModelAnalyzer.GetExcavationElevationAroundWall(wall, stage).Item1.Value.Value, ModelAnalyzer.GetExcavationElevationAroundWall(wall, stage).Item2.Value.Value);
                                if (result <= tlHeight)
                                    listIntersection_withPertinence.Add(new PointXZ(xCoordinatesWall, result));
                                else
                                    // this is key for GA and GW do not save slip surface, which enters the wall
                                    return new List<SliceProperties>();
                            }
                        }
                    }

                    // Wall points were appended at the end, so the list is sorted again. Removing
                    // duplicates stops a wall that coincides with an existing point from producing
                    // a zero-width slice.
                    listIntersection_withPertinence.Sort(PeldeRo_Utility.PeldeRo_Utility.PointComparer);
                    listIntersection_withPertinence = PeldeRo_Utility.PeldeRo_Utility.RemoveDuplicatePoint(listIntersection_withPertinence);

                    //travasa nella nuova listIntersection_withPertinence le point che si appoggiano sulla topline (quelle non sulla critical surface)
                    //in questo caso me li serve per trovare la y della slice
                    listOfSlicesTop = PeldeRo_Utility.PeldeRo_Utility.CalculateSliceListTop(stage, listIntersection_withPertinence);
                    // Duplicate top points are removed as well. The slice loop pairs top points
                    // with base points by index, so both lists must stay the same length.
                    listOfSlicesTop = PeldeRo_Utility.PeldeRo_Utility.RemoveDuplicatePoint(listOfSlicesTop);
                }
            }

            // Each consecutive pair of base points, with the top points at the same indices, forms
            // a raw slice. If no discretization was produced, the loop does not run and the later
            // steps work on an empty list.
            for (int i = 0; i < listIntersection_withPertinence.Count - 1; i++)
            {
                double x1 = listIntersection_withPertinence[i].X.Value.Value;
                double x2 = listIntersection_withPertinence[i + 1].X.Value.Value;
                double z1 = listIntersection_withPertinence[i].Z.Value.Value;
                double z2 = listIntersection_withPertinence[i + 1].Z.Value.Value;
                double zTop1 = listOfSlicesTop[i].Z.Value.Value;
                double zTop2 = listOfSlicesTop[i + 1].Z.Value.Value;
                SliceProperties slice = new SliceProperties(x1, x2, z1, z2, zTop1, zTop2, 0, 0,
                                                            new PhysicalPressure(0));
                // A pair of base points with equal X, such as a vertical step at a wall, yields no
                // slice.
                if (slice.X_Initial_CS.Value != slice.X_Final_CS.Value)
                    sliceList.Add(slice);
            }
            // Where a slice's top-line end sits exactly at a wall X, its top elevation is replaced
            // by an excavation level at that wall. A slice starting at a wall lies on its right
            // side and takes the right level; a slice ending at a wall takes the left level.
            if(sliceList.Count == 1)
            {
                foreach (Wall wall in activeWallList)
                {
                    var tup = ModelAnalyzer.GetExcavationElevationAroundWall(wall, stage);
                    double elevationTopLineLeft = 0;
                    double elevationTopLineRight = 0;
                    // The sign of ExitCosine decides which item of
                    // GetExcavationElevationAroundWall is the left side. When positive, Item2 is
                    // the left and Item1 the right; otherwise the reverse.
                    if (wall.ExitCosine.Value > 0)
                    {
                        elevationTopLineLeft = tup.Item2.Value.Value;
                        elevationTopLineRight = tup.Item1.Value.Value;
                    }
                    else
                    {
                        elevationTopLineLeft = tup.Item1.Value.Value;
                        elevationTopLineRight = tup.Item2.Value.Value;
                    }

                    if (sliceList[0].X_Initial_TL.Value == wall.X.Value)
                    {
                        sliceList[0].Z_Initial_TL = new PhysicalLength(elevationTopLineRight);
                    }
                    if (sliceList[0].X_Final_TL.Value == wall.X.Value)
                    {
                        sliceList[0].Z_Final_TL = new PhysicalLength(elevationTopLineLeft);
                    }
                }
            }
            else
            {
                // With several slices the same wall correction is applied to every slice except
                // the last one. The loop stops at the first slice whose base has zero width.
                for (int i = 0; i < sliceList.Count - 1; i++)
                {
                    if (sliceList[i].X_Initial_CS.Value - sliceList[i].X_Final_CS.Value == 0)
                    {
                        break;
                    }
                    foreach (Wall wall in activeWallList)
                    {
                        var tup = ModelAnalyzer.GetExcavationElevationAroundWall(wall, stage);
                        double elevationTopLineLeft = 0;
                        double elevationTopLineRight = 0;
                        if (wall.ExitCosine.Value > 0)
                        {
                            elevationTopLineLeft = tup.Item2.Value.Value;
                            elevationTopLineRight = tup.Item1.Value.Value;
                        }
                        else
                        {
                            elevationTopLineLeft = tup.Item1.Value.Value;
                            elevationTopLineRight = tup.Item2.Value.Value;
                        }

                        if (sliceList[i].X_Initial_TL.Value == wall.X.Value)
                        {
                            sliceList[i].Z_Initial_TL = new PhysicalLength(elevationTopLineRight);
                        }
                        if (sliceList[i].X_Final_TL.Value == wall.X.Value)
                        {
                            sliceList[i].Z_Final_TL = new PhysicalLength(elevationTopLineLeft);
                        }
                    }
                }
            }


            // The raw slices are replaced by the result of CreateUltimateSlicesList, which also
            // receives the stratigraphy, top line and isocurve0. Copying it into a new list means
            // the removals below do not alter the list the helper returned.
            sliceList = new List<SliceProperties>(PeldeRo_Utility.PeldeRo_Utility.CreateUltimateSlicesList(stage, criticalSurface, sliceList, stage.Parent.Stratigraphy, stage.TopLine, isocurve0));
            // Slices whose base ends are equal under IsDoublesEqual are removed. A removal shifts
            // the next slice into index i, and the loop then steps past it, so the pass repeats
            // until it removes nothing; runs of adjacent zero-width slices are removed entirely.
            bool toRepeat = true;
            do
            {
                toRepeat = false;
                for (int i = 0; i < sliceList.Count; i++)
                {
                    if (FormulasLibrary.FormulasLibrary.IsDoublesEqual(sliceList[i].X_Final_CS.Value.Value, sliceList[i].X_Initial_CS.Value.Value))
                    {
                        sliceList.Remove(sliceList[i]);
                        toRepeat = true;
                    }
                }
            } while (toRepeat);

            // Any exception while filling in slice properties rejects the surface with an empty
            // list.
            try
            {
                // Active geopiles for the stage are gathered once. Each is handed to at most one
                // slice, because assigned piles are removed from this list.
                List<ParatiePlusModel.Model.ModelObject.Geopile> tempGeoPileList = PeldeRo_Utility.PeldeRo_Utility.GetAllActiveGeopileInCurrentStage(stage);
                for (int i = 0; i < sliceList.Count; i++)
                {
                    var slice = sliceList[i];
                    if (!FormulasLibrary.FormulasLibrary.IsDoublesEqual(slice.X_Final_CS.Value.Value, slice.X_Initial_CS.Value.Value))
                    {
                        // DeltaL is the base length and DeltaLTop the top length, both measured
                        // between the slice's two end points. Width is the horizontal extent, and
                        // AlfaI is the base inclination computed from the two base ends.
                        slice.DeltaL = new PhysicalLength(PeldeRo_Utility.PeldeRo_Utility.CalculateBaseLength(new PointXZ(slice.X_Initial_CS, slice.Z_Initial_CS), new PointXZ(slice.X_Final_CS, slice.Z_Final_CS)));
                        slice.DeltaLTop = FormulasLibrary.FormulasLibrary.CalculateDistanceFrom2Points(new PointXZ(slice.X_Initial_TL, slice.Z_Initial_TL), new PointXZ(slice.X_Final_TL, slice.Z_Final_TL));
                        slice.Width = new PhysicalLength(Math.Abs(slice.X_Final_CS.Value.Value - slice.X_Initial_CS.Value.Value));
                        slice.AlfaI = new PhysicalAngle(PeldeRo_Utility.PeldeRo_Utility.CalculateBaseInclination(new PointXZ(slice.X_Initial_CS, slice.Z_Initial_CS), new PointXZ(slice.X_Final_CS, slice.Z_Final_CS)));
                        // If the base is fully dry with respect to isocurve0, all four water
                        // values are set to zero and CalculateSliceWaterPressure is not called.
                        // Otherwise it is called once for the bottom and once for the top, taking
                        // Item1 as pressure and Item2 as eccentricity.
                        if (CheckIfBaseSliceIsTotallyDry(slice, isocurve0))
                        {
                            slice.BaseWaterPressure = new PhysicalPressure(0);
                            slice.BaseWaterPressureEccentricity = new PhysicalPure(0);
                            slice.SurfaceWaterPressure = new PhysicalPressure(0);
                            slice.SurfaceWaterPressureEccentricity = new PhysicalPure(0);
                        }
                        else
                        {
                            Tuple<PhysicalPressure, PhysicalPure, PhysicalPressure> tupleLoadEccentricity = CalculateSliceWaterPressure(deepProject, stage, criticalSurface, slice, seepageResult, SliceProperties.side.bottom, isocurve0);
                            slice.BaseWaterPressure = tupleLoadEccentricity.Item1;
                            slice.BaseWaterPressureEccentricity = tupleLoadEccentricity.Item2;
                            tupleLoadEccentricity = CalculateSliceWaterPressure(deepProject, stage, criticalSurface, slice, seepageResult, SliceProperties.side.top, isocurve0);
                            slice.SurfaceWaterPressure = tupleLoadEccentricity.Item1;
                            slice.SurfaceWaterPressureEccentricity = tupleLoadEccentricity.Item2;
                        }
                        // Beta is computed once the top points are final. Fx and zFx are cleared,
                        // and the dead and live thrust components are zeroed, so the addFx calls
                        // below build up from zero for this slice.
                        slice.Beta = PeldeRo_Utility.PeldeRo_Utility.CalculateBetaAngle(slice);
                        slice.Fx = null;
                        slice.zFx = null;
                        slice.FxDeadLoad = new PhysicalLoad(0);
                        slice.zFxDeadLoad = new PhysicalLength(0);
                        slice.FxLiveLoad = new PhysicalLoad(0);
                        slice.zFxLiveLoad = new PhysicalLength(0);

                        // water outside external slice
                        if (i == 0)
                        {
                            // The first slice takes water on its left face as a positive thrust,
                            // Fx = pressure × face length. Its height is Z_Initial_CS + (0.5 −
                            // Item2)·l. For example, l = 4 with Item2 = 1/6 puts it 1.33 above the
                            // base, and Item2 = 0 puts it at mid-face.
                            if (slice.getLength(SliceProperties.side.left) > 0)
                            {
                                var twl = CalculateSliceWaterPressure(deepProject, stage, criticalSurface, slice, seepageResult, SliceProperties.side.left, isocurve0);
                                double l = slice.getLength(SliceProperties.side.left);
                                double Fx = twl.Item1 * l;
                                double zFx = slice.Z_Initial_CS + (0.5 - twl.Item2.Value.Value) * l;
                                slice.addFx(Fx, zFx, false);
                            }
                        }
                        else if (i == sliceList.Count - 1)
                        {
                            // The last slice takes water on its right face. The sign is negated so
                            // the thrust points left, and it acts at Z_Final_CS + (0.5 − Item2)·l.
                            if (slice.getLength(SliceProperties.side.right) > 0)
                            {
                                var twr = CalculateSliceWaterPressure(deepProject, stage, criticalSurface, slice, seepageResult, SliceProperties.side.right, isocurve0);
                                double l = slice.getLength(SliceProperties.side.right);
                                double Fx = -twr.Item1 * l;
                                double zFx = slice.Z_Final_CS + (0.5 - twr.Item2.Value.Value) * l;
                                slice.addFx(Fx, zFx, false);
                            }
                        }

                        // Water thrust at an internal wall face is computed as a hydrostatic
                        // triangle. Item3 is the water pressure where the face meets the top line,
                        // the base of the free water above it, L = γw·h, so Fx = L²/(2γw) =
                        // γw·h²/2. The lever arm is measured from the top line, so it acts at h/3
                        // above it. γw is 10 in the default unit system, converted to the project
                        // units.
                        foreach (Wall wall in activeWallList)
                        {
                            // direction is −1 when this slice's left base edge is at the wall and
                            // +1 when its right edge is. It stays 0 when the wall is at neither
                            // edge, and then neither water thrust nor wall loads are added for
                            // that wall. The left edge is checked first.
                            double direction = 0;
                            SliceProperties.side sideToUse = SliceProperties.side.left;
                            PhysicalLength TLToUse = new PhysicalLength(0);
                            if (Math.Abs(slice.X_Initial_CS - wall.X) < PelderoConstants.Tolerance)
                            {
                                direction = -1;
                                sideToUse = SliceProperties.side.left;
                                TLToUse = slice.Z_Initial_TL;
                            }
                            else if (Math.Abs(slice.X_Final_CS - wall.X) < PelderoConstants.Tolerance)
                            {
                                direction = 1;
                                sideToUse = SliceProperties.side.right;
                                TLToUse = slice.Z_Final_TL;
                            }

                            if (direction != 0)
                            {
                                // The outer faces of the first and last slices are skipped here,
                                // because their water thrust was already added above. This also
                                // guarantees that a slice i − 1 exists whenever a left face is
                                // handled.
                                if (!(i == 0 && sideToUse == SliceProperties.side.left) && !(i == sliceList.Count - 1 && sideToUse == SliceProperties.side.right))
                                {
                                    var tw = CalculateSliceWaterPressure(deepProject, stage, criticalSurface, slice, seepageResult, sideToUse, isocurve0);
                                    // No thrust is added when Item3 is missing or not positive,
                                    // meaning no free water stands at that face.
                                    if (tw.Item3 != null && tw.Item3.Value > 0)
                                    {
                                        double L = tw.Item3.Value.Value;
                                        double gammaw = UomSystem.Convert(new PhysicalUnitWeight(10), default(UomSystemEnum), deepProject.ProjectUom).Value;
                                        // Example: γw = 10 and a water depth of 2 give L = 20.
                                        // Then Fx = 400 / 2 / 10 = 20, which equals 10·2²/2, and z
                                        // = top + 20/3/10 ≈ top + 0.67, one third of the depth.
                                        double Fx = L * L / 2 / gammaw;
                                        if (Fx > PelderoConstants.Tolerance)
                                        {
                                            Fx = direction * Fx;
                                            double z = TLToUse.Value.Value + L / 3 / gammaw;
                                            // On a left wall face, this thrust is balanced against
                                            // the whole dead-load thrust of the slice on the other
                                            // side of the wall. If the two cancel within relative
                                            // Tolerance, both are dropped. Otherwise the net
                                            // thrust is moved onto one slice only.
                                            if (sideToUse == SliceProperties.side.left)
                                            {
                                                double previousFx = sliceList[i - 1].FxDeadLoad.Value.Value;
                                                // Example: previousFx = 20 and Fx = −20 give (20 −
                                                // 20)/(−20) = 0, below Tolerance, so the previous
                                                // slice's dead thrust is cleared and nothing is
                                                // added here.
                                                if (Math.Abs((previousFx + Fx) / Fx) < PelderoConstants.Tolerance)
                                                {
                                                    sliceList[i - 1].FxDeadLoad = new PhysicalLoad(0);
                                                    sliceList[i - 1].zFxDeadLoad = new PhysicalLength(0);
                                                }
                                                else
                                                {
                                                    double previousZFx = sliceList[i - 1].zFxDeadLoad.Value.Value;
                                                    // Example: previousFx = 10 and Fx = −20. The larger
                                                    // magnitude is here, so this slice receives −20 and
                                                    // +10 and the previous slice is cleared, leaving a
                                                    // net −10 at the wall. With the magnitudes reversed,
                                                    // Fx goes to the previous slice instead.
                                                    if (Math.Abs(Fx) > Math.Abs(previousFx))
                                                    {
                                                        slice.addFx(Fx, z, false);
                                                        slice.addFx(previousFx, previousZFx, false);
                                                        sliceList[i - 1].FxDeadLoad = new PhysicalLoad(0);
                                                        sliceList[i - 1].zFxDeadLoad = new PhysicalLength(0);
                                                    }
                                                    else
                                                    {
                                                        sliceList[i - 1].addFx(Fx, z, false);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // A right-face thrust stays on this slice. When the
                                                // next slice handles its own left face at the same
                                                // wall, it meets this value as previousFx.
                                                slice.addFx(Fx, z, false);
                                            }
                                        }
                                    }
                                }
                            }
                            if (direction != 0)
                            {
                                // Wall loads go to the slice that stands higher at the wall face.
                                // On a left face this needs the slice to be first or the previous
                                // top end to be strictly lower. On a right face it needs the slice
                                // to be last or the next top start to be lower or equal, so a
                                // level top at a wall gives the loads to the slice on the left.
                                bool addSliceAndPointLoad = false;
                                double maxOrMinElevation = double.MaxValue;
                                double minOrMaxElevation = double.MinValue;
                                if (direction < 0)
                                {
                                    // The elevation window runs from the base of the face
                                    // (minOrMaxElevation) up to its top (maxOrMinElevation). For
                                    // example, with a base at 2 and a top at 6, a line load at
                                    // elevation 4 is applied.
                                    if (i == 0 || sliceList[i - 1].Z_Final_TL.Value.Value < slice.Z_Initial_TL.Value.Value)
                                    {
                                        maxOrMinElevation = slice.Z_Initial_TL.Value.Value;
                                        minOrMaxElevation = slice.Z_Initial_CS.Value.Value;
                                        addSliceAndPointLoad = true;
                                    }
                                }
                                else
                                {
                                    if (i == sliceList.Count - 1 || sliceList[i + 1].Z_Initial_TL.Value.Value <= slice.Z_Final_TL.Value.Value)
                                    {
                                        maxOrMinElevation = slice.Z_Final_TL.Value.Value;
                                        minOrMaxElevation = slice.Z_Final_CS.Value.Value;
                                        addSliceAndPointLoad = true;
                                    }
                                }


                                if (addSliceAndPointLoad)
                                {
                                    if (wllActive.Count > 0)
                                    {
                                        foreach (WallLineLoad WLL in wllActive)
                                        {
                                            // activity check
                                            if (stage.Parent.StageWallLineLoadDependentDataDictionary.ContainsKey(WLL))
                                                if (stage.Parent.StageWallLineLoadDependentDataDictionary[WLL].ContainsKey(stage))
                                                    if (stage.Parent.StageWallLineLoadDependentDataDictionary[WLL][stage].Active)
                                                    {
                                                        // The horizontal component Px, scaled by the stage
                                                        // multiplier, is added only when the load's
                                                        // elevation lies within the face window. The flag
                                                        // passed to addFx comes from IsLiveLoad.
                                                        if (WLL.Elevation.Value.Value >= minOrMaxElevation && WLL.Elevation.Value.Value <= maxOrMinElevation)
                                                            slice.addFx(WLL.Px.Value.Value * stage.Parent.StageWallLineLoadDependentDataDictionary[WLL][stage].Multiplier, WLL.Elevation.Value.Value, WLL.IsLiveLoad);

                                                        //applico da solo la forza di trascinamento da terrapieno
                                                        double Pzvalue = Math.Abs(WLL.Pz.Value.Value * stage.Parent.StageWallLineLoadDependentDataDictionary[WLL][stage].Multiplier);
                                                        if (WLL.IsLiveLoad)
                                                            slice.LivePointLoadRight = slice.LivePointLoadRight != null && slice.LivePointLoadRight.Value.HasValue ? new PhysicalLoad(Pzvalue + slice.LivePointLoadRight.Value.Value) : new PhysicalLoad(Pzvalue);
                                                        else
                                                            slice.DeadPointLoadRight = slice.DeadPointLoadRight != null && slice.DeadPointLoadRight.Value.HasValue ? new PhysicalLoad(Pzvalue + slice.DeadPointLoadRight.Value.Value) : new PhysicalLoad(Pzvalue);
                                                    }
                                        }
                                    }

                                    if (wsrActive.Count > 0)
                                    {
                                        foreach (WallSurcharge WSR in wsrActive)
                                        {
                                            // activity check
                                            if (stage.Parent.StageWallSurchargeDependentDataDictionary.ContainsKey(WSR))
                                                if (stage.Parent.StageWallSurchargeDependentDataDictionary[WSR].ContainsKey(stage))
                                                    if (stage.Parent.StageWallSurchargeDependentDataDictionary[WSR][stage].Active)
                                                    {
                                                        double Px = 0;
                                                        double elevation = 0;
                                                        // The surcharge diagram runs from LowerElevation to
                                                        // TopElevation. If it extends below the face base it
                                                        // is cut there, and the value at the cut is
                                                        // interpolated linearly. The top is taken as
                                                        // TopElevation as given.
                                                        double foundTop = WSR.TopElevation.Value.Value;
                                                        double foundTopS = WSR.SurchargeAtTopElevation.Value.Value;
                                                        double bottom;
                                                        double foundBot;
                                                        if (WSR.LowerElevation.Value.Value < minOrMaxElevation)
                                                        {
                                                            bottom = minOrMaxElevation;
                                                            // Example: q = 0 at elevation 0 and q = 10 at
                                                            // elevation 10, with the face base at 4, give
                                                            // foundBot = 0 + 10·(4 − 0)/(10 − 0) = 4, and the
                                                            // diagram runs from 4 to 10.
                                                            foundBot = WSR.SurchargeAtLowerElevation.Value.Value + ((foundTopS - WSR.SurchargeAtLowerElevation.Value.Value) * (minOrMaxElevation - WSR.LowerElevation.Value.Value)) / (foundTop - WSR.LowerElevation.Value.Value);
                                                        }
                                                        else
                                                        {
                                                            bottom = WSR.LowerElevation.Value.Value;
                                                            foundBot = WSR.SurchargeAtLowerElevation.Value.Value;
                                                        }

                                                        // When the stage data has no multiplier value, 1 is
                                                        // used. The multiplier scales both ends after the
                                                        // interpolation.
                                                        double multiplier = 1;
                                                        if (stage.Parent.StageWallSurchargeDependentDataDictionary[WSR][stage].Multiplier != null && stage.Parent.StageWallSurchargeDependentDataDictionary[WSR][stage].Multiplier.Value.HasValue)
                                                        {
                                                            multiplier = stage.Parent.StageWallSurchargeDependentDataDictionary[WSR][stage].Multiplier.Value.Value;
                                                        }
                                                        foundBot *= multiplier;
                                                        foundTopS *= multiplier;

                                                        double foundH = foundTop - bottom;
                                                        // The resultant is the trapezoid area. Its height is
                                                        // the centroid measured from the bottom, {q_b·H²/2 +
                                                        // (q_t−q_b)·(H/2)·(2H/3)}/P. For example, q_b = 0,
                                                        // q_t = 10, H = 3 gives P = 15 and a height of 2.
                                                        // The offset is then added to the cut bottom.
                                                        Px = (foundBot + foundTopS) * foundH / 2;
                                                        // delta is a tolerance relative to the larger end
                                                        // value. A resultant below delta·H/2 adds nothing,
                                                        // and ends differing by no more than delta are
                                                        // treated as uniform, putting the resultant at H/2
                                                        // above the cut bottom.
                                                        double delta = Math.Max(Math.Abs(foundBot), Math.Abs(foundTopS)) * PelderoConstants.Tolerance;
                                                        if (Math.Abs(Px) > delta * foundH / 2)
                                                        {
                                                            if (Math.Abs(foundTopS - foundBot) > delta)
                                                            {
                                                                elevation = (foundBot * (foundH * foundH) / 2 + (foundTopS - foundBot) * (foundH / 2) * (2 * foundH / 3)) / Px;
                                                            }
                                                            else
                                                            {
                                                                elevation = foundH / 2;
                                                            }
                                                            elevation += bottom;
                                                            slice.addFx(Px, elevation, WSR.IsLiveLoad);
                                                        }
                                                    }
                                        }
                                    }
                                }
                            }
                        }

                        // MiddleBottomPoint is the midpoint of the base chord. Its X selects the
                        // excavation position, which decides which set of modified soil parameters
                        // applies.
                        slice.AverageHeight = PeldeRo_Utility.PeldeRo_Utility.CalculateSliceAverageHeight(slice);
                        slice.MiddleBottomPoint = new PointXZ((slice.X_Initial_CS.Value.Value + slice.X_Final_CS.Value.Value) / 2,
                                                                        (slice.Z_Initial_CS.Value.Value + slice.Z_Final_CS.Value.Value) / 2);
                        slice.Kh = PeldeRo_Utility.PeldeRo_Utility.CalculateKh(stage);
                        slice.Kv = PeldeRo_Utility.PeldeRo_Utility.CalculateKv(stage, slice);
                        // SoilBase is the layer found by GetBaseMaterialByClipper. The strength
                        // search below compares it with each stratigraphy layer using ==.
                        slice.SoilBase = PeldeRo_Utility.PeldeRo_Utility.GetBaseMaterialByClipper(stage, slice);
                        var sliceExcavationPosition = PeldeRo_Utility.PeldeRo_Utility.GetCurrentPositionByX(stage, slice.MiddleBottomPoint.X);
                        var currentStageIndex = stage.Parent.StageList.IndexOf(stage);
                        // previousStageList holds every stage from the first up to and including
                        // the current one, in stage order.
                        var previousStageList = stage.Parent.StageList.ToList().GetRange(0, currentStageIndex + 1);

                        // For each earlier stage that has dependent soil data, dictionary entries
                        // are visited in enumeration order up to and including the one keyed by
                        // that stage. Within an entry, the j-th data item is paired with
                        // SoilLayers[j] by position, so both are expected to list layers in the
                        // same order.
                        foreach (var previousStage in previousStageList)
                        {
                            if (!(stage.Parent.StageSoilLayerStageDependentData.ContainsKey(previousStage)))
                            {
                                continue;
                            }
                            for (int k = 0; k < stage.Parent.StageSoilLayerStageDependentData.Count; k++)
                            {
                                int j = 0;
                                foreach (var soilLStagedependData in stage.Parent.StageSoilLayerStageDependentData.ElementAt(k).Value)
                                {
                                    var sublayer = stage.Parent.Stratigraphy.SoilLayers[j];
                                    // Only the data item of the layer matching SoilBase is used.
                                    // Its block ends with a break, so the remaining layers of that
                                    // entry are not visited.
                                    if (slice.SoilBase == sublayer)
                                    {
                                        slice.BaseSliceMaterialClayBehaviour = sublayer.Soil.ClayBehaviour;
                                        // Outside clay, a modified friction or cohesion value
                                        // replaces the slice value. A missing one keeps whatever
                                        // the slice already had, or else the layer's own value.
                                        // Because stages are visited in order, the latest stage
                                        // with a modification wins.
                                        if (sublayer.Soil.Behaviour != SoilBehaviourEnum.CLAY)
                                        {
                                            switch (sliceExcavationPosition)
                                            {
                                                case PeldeRo_Utility.PeldeRo_Utility.SlicePositionEnum.LEFT_DRIVE:
                                                    if (soilLStagedependData.ModifiedSoilLeftDrive != null)
                                                    {
                                                        slice.Friction = soilLStagedependData.ModifiedSoilLeftDrive.ResistanceMohrCoulombFi.Value.HasValue ? new PhysicalAngle(soilLStagedependData.ModifiedSoilLeftDrive.ResistanceMohrCoulombFi.Value.Value) : slice.Friction ?? sublayer.Soil.ResistanceMohrCoulombFi;
                                                        slice.Cohesion = soilLStagedependData.ModifiedSoilLeftDrive.ResistanceMohrCoulombC.Value.HasValue ? new PhysicalPressure(soilLStagedependData.ModifiedSoilLeftDrive.ResistanceMohrCoulombC.Value.Value) : slice.Cohesion ?? sublayer.Soil.ResistanceMohrCoulombC;
                                                    }
                                                    break;
                                                case PeldeRo_Utility.PeldeRo_Utility.SlicePositionEnum.LEFT_RESISTANCE:
                                                    if (soilLStagedependData.ModifiedSoilLeftResistant != null)
                                                    {
                                                        slice.Friction = soilLStagedependData.ModifiedSoilLeftResistant.ResistanceMohrCoulombFi.Value.HasValue ? new PhysicalAngle(soilLStagedependData.ModifiedSoilLeftResistant.ResistanceMohrCoulombFi.Value.Value) : slice.Friction ?? sublayer.Soil.ResistanceMohrCoulombFi;
                                                        slice.Cohesion = soilLStagedependData.ModifiedSoilLeftResistant.ResistanceMohrCoulombC.Value.HasValue ? new PhysicalPressure(soilLStagedependData.ModifiedSoilLeftResistant.ResistanceMohrCoulombC.Value.Value) : slice.Cohesion ?? sublayer.Soil.ResistanceMohrCoulombC;
                                                    }
                                                    break;
                                                case PeldeRo_Utility.PeldeRo_Utility.SlicePositionEnum.RIGHT_DRIVE:
                                                    if (soilLStagedependData.ModifiedSoilRightDrive != null)
                                                    {
                                                        slice.Friction = soilLStagedependData.ModifiedSoilRightDrive.ResistanceMohrCoulombFi.Value.HasValue ? new PhysicalAngle(soilLStagedependData.ModifiedSoilRightDrive.ResistanceMohrCoulombFi.Value.Value) : slice.Friction ?? sublayer.Soil.ResistanceMohrCoulombFi;
                                                        slice.Cohesion = soilLStagedependData.ModifiedSoilRightDrive.ResistanceMohrCoulombC.Value.HasValue ? new PhysicalPressure(soilLStagedependData.ModifiedSoilRightDrive.ResistanceMohrCoulombC.Value.Value) : slice.Cohesion ?? sublayer.Soil.ResistanceMohrCoulombC;
                                                    }

                                                    break;
                                                case PeldeRo_Utility.PeldeRo_Utility.SlicePositionEnum.RIGHT_RESISTANCE:
                                                    if (soilLStagedependData.ModifiedSoilRightResistant != null)
                                                    {
                                                        slice.Friction = soilLStagedependData.ModifiedSoilRightResistant.ResistanceMohrCoulombFi.Value.HasValue ? new PhysicalAngle(soilLStagedependData.ModifiedSoilRightResistant.ResistanceMohrCoulombFi.Value.Value) : slice.Friction ?? sublayer.Soil.ResistanceMohrCoulombFi;
                                                        slice.Cohesion = soilLStagedependData.ModifiedSoilRightResistant.ResistanceMohrCoulombC.Value.HasValue ? new PhysicalPressure(soilLStagedependData.ModifiedSoilRightResistant.ResistanceMohrCoulombC.Value.Value) : slice.Cohesion ?? sublayer.Soil.ResistanceMohrCoulombC;
                                                    }
                                                    break;
                                            }
                                            // Friction and cohesion are always filled here, from
                                            // the layer's Mohr–Coulomb values if no modified set
                                            // supplied them.
                                            slice.Friction = slice.Friction ?? sublayer.Soil.ResistanceMohrCoulombFi;
                                            slice.Cohesion = slice.Cohesion ?? sublayer.Soil.ResistanceMohrCoulombC;
                                        }
                                        else
                                        {
                                            // For clay soils only a changed clay
                                            // behaviour is applied. DRAINED uses the clay
                                            // Mohr–Coulomb parameters, and any other behaviour
                                            // becomes undrained with φ = 0 and c = su.
                                            bool modified = false;
                                            switch (sliceExcavationPosition)
                                            {
                                                case PeldeRo_Utility.PeldeRo_Utility.SlicePositionEnum.LEFT_DRIVE:
                                                    if (soilLStagedependData.ModifiedSoilLeftDrive != null && soilLStagedependData.ModifiedSoilLeftDrive.ClayBehaviour != sublayer.Soil.ClayBehaviour)
                                                    {
                                                        slice.BaseSliceMaterialClayBehaviour = soilLStagedependData.ModifiedSoilLeftDrive.ClayBehaviour;
                                                        modified = true;
                                                    }
                                                    break;
                                                case PeldeRo_Utility.PeldeRo_Utility.SlicePositionEnum.LEFT_RESISTANCE:
                                                    if (soilLStagedependData.ModifiedSoilLeftResistant != null && soilLStagedependData.ModifiedSoilLeftResistant.ClayBehaviour != sublayer.Soil.ClayBehaviour)
                                                    {
                                                        slice.BaseSliceMaterialClayBehaviour = soilLStagedependData.ModifiedSoilLeftResistant.ClayBehaviour;
                                                        modified = true;
                                                    }
                                                    break;
                                                case PeldeRo_Utility.PeldeRo_Utility.SlicePositionEnum.RIGHT_DRIVE:
                                                    if (soilLStagedependData.ModifiedSoilRightDrive != null && soilLStagedependData.ModifiedSoilRightDrive.ClayBehaviour != sublayer.Soil.ClayBehaviour)
                                                    {
                                                        slice.BaseSliceMaterialClayBehaviour = soilLStagedependData.ModifiedSoilRightDrive.ClayBehaviour;
                                                        modified = true;
                                                    }
                                                    break;
                                                case PeldeRo_Utility.PeldeRo_Utility.SlicePositionEnum.RIGHT_RESISTANCE:
                                                    if (soilLStagedependData.ModifiedSoilRightResistant != null && soilLStagedependData.ModifiedSoilRightResistant.ClayBehaviour != sublayer.Soil.ClayBehaviour)
                                                    {
                                                        slice.BaseSliceMaterialClayBehaviour = soilLStagedependData.ModifiedSoilRightResistant.ClayBehaviour;
                                                        modified = true;
                                                    }
                                                    break;
                                            }
                                            // When no modified clay behaviour differs from the
                                            // layer's, friction and cohesion are left as they
                                            // were, possibly set by an earlier stage.
                                            if (modified)
                                            {
                                                if (slice.BaseSliceMaterialClayBehaviour == SoilClayBehaviourEnum.DRAINED)
                                                {
                                                    slice.Friction = sublayer.Soil.ResistanceCLAYMohrCoulombFi;
                                                    slice.Cohesion = sublayer.Soil.ResistanceCLAYMohrCoulombC;
                                                }
                                                else
                                                {
                                                    var su = GetSuForVSP(sublayer, slice);
                                                    slice.Cohesion = new PhysicalPressure(su);
                                                    slice.Friction = new PhysicalAngle(0);
                                                    slice.BaseSliceMaterialClayBehaviour = SoilClayBehaviourEnum.UNDRAINED;
                                                }

                                            }
                                        }

                                        // If any modified set exists for this layer, or a strength
                                        // value is already set, the defaults below are skipped.
                                        // Otherwise the layer's defaults are applied, using the
                                        // clay behaviour copied from the layer at the start of
                                        // this block.
                                        if (soilLStagedependData.ModifiedSoilLeftDrive != null || soilLStagedependData.ModifiedSoilLeftResistant != null
                                            || soilLStagedependData.ModifiedSoilRightDrive != null || soilLStagedependData.ModifiedSoilRightResistant != null
                                            || (slice.Friction != null || slice.Cohesion != null))
                                            break;
                                        if (sublayer.Soil.Behaviour != SoilBehaviourEnum.CLAY)
                                        {
                                            slice.Friction = sublayer.Soil.ResistanceMohrCoulombFi;
                                            slice.Cohesion = sublayer.Soil.ResistanceMohrCoulombC;
                                        }
                                        else
                                        {
                                            if (slice.BaseSliceMaterialClayBehaviour == SoilClayBehaviourEnum.DRAINED)
                                            {
                                                slice.Friction = sublayer.Soil.ResistanceCLAYMohrCoulombFi;
                                                slice.Cohesion = sublayer.Soil.ResistanceCLAYMohrCoulombC;
                                            }
                                            else
                                            {
                                                var su = GetSuForVSP(sublayer, slice);
                                                slice.Cohesion = new PhysicalPressure(su);
                                                slice.Friction = new PhysicalAngle(0);
                                                slice.BaseSliceMaterialClayBehaviour = SoilClayBehaviourEnum.UNDRAINED;
                                            }

                                        }
                                        break;
                                    }
                                    j++;
                                }

                                if (stage.Parent.StageSoilLayerStageDependentData.ElementAt(k).Key == previousStage)
                                {
                                    break;
                                }
                            }
                        }
                        // This fallback runs when no stage data set either value, for example when
                        // no dependent data exists for any earlier stage. It derives strength and
                        // clay behaviour from SoilBase directly and marks non-clay soil as
                        // DRAINED.
                        if (slice.Friction == null && slice.Cohesion == null)
                        {
                            if (slice.SoilBase.Soil.Behaviour != SoilBehaviourEnum.CLAY)
                            {
                                slice.Friction = slice.SoilBase.Soil.ResistanceMohrCoulombFi;
                                slice.Cohesion = slice.SoilBase.Soil.ResistanceMohrCoulombC;
                                slice.BaseSliceMaterialClayBehaviour = SoilClayBehaviourEnum.DRAINED;
                            }
                            else
                            {
                                if (slice.SoilBase.Soil.ClayBehaviour == SoilClayBehaviourEnum.DRAINED)
                                {
                                    slice.Friction = slice.SoilBase.Soil.ResistanceCLAYMohrCoulombFi;
                                    slice.Cohesion = slice.SoilBase.Soil.ResistanceCLAYMohrCoulombC;
                                    slice.BaseSliceMaterialClayBehaviour = SoilClayBehaviourEnum.DRAINED;
                                }
                                else
                                {
                                    var su = GetSuForVSP(slice.SoilBase, slice);
                                    slice.Cohesion = new PhysicalPressure(su);
                                    slice.Friction = new PhysicalAngle(0);
                                    slice.BaseSliceMaterialClayBehaviour = SoilClayBehaviourEnum.UNDRAINED;
                                }
                            }
                        }
                        // Runs after every other strength assignment, so a rock weak plane
                        // overrides them all. Example: dip 30 with variation 5 gives a = −35 and b
                        // = −25. A base inclination of −30 lies inside that range, so the plane's
                        // friction and cohesion are used.
                        if (slice.SoilBase.Soil.Behaviour == SoilBehaviourEnum.ROCK && slice.SoilBase.Soil.ResistanceWeakPlaneExistance)
                        {
                            double a = -slice.SoilBase.Soil.ResistanceDip.Value.Value - slice.SoilBase.Soil.ResistanceDipVariation.Value.Value;
                            double b = -(slice.SoilBase.Soil.ResistanceDip.Value.Value - slice.SoilBase.Soil.ResistanceDipVariation.Value.Value);
                            if (slice.AlfaI.Value <= Math.Max(a, b) && slice.AlfaI.Value >= Math.Min(a, b))
                            {
                                slice.Friction = slice.SoilBase.Soil.ResistancePlaneFrictionAngle;
                                slice.Cohesion = slice.SoilBase.Soil.ResistancePlaneCohesion;
                            }
                        }

                        // The drawing outline is a closed polygon: base left, base right, top
                        // right, top left, and back to base left.
                        slice.ListPointForDrawing = new List<PointXZ>() {
                                                        new PointXZ(slice.X_Initial_CS, slice.Z_Initial_CS),
                                                        new PointXZ(slice.X_Final_CS, slice.Z_Final_CS),
                                                        new PointXZ(slice.X_Final_TL, slice.Z_Final_TL),
                                                        new PointXZ(slice.X_Initial_TL, slice.Z_Initial_TL),
                                                        new PointXZ(slice.X_Initial_CS, slice.Z_Initial_CS)};

                        // CalculateSliceWeight returns the weight and the centroid X and Z.
                        // CentroidHeight is the centroid's Z minus the mean elevation of the two
                        // base ends.
                        var cg = PeldeRo_Utility.PeldeRo_Utility.CalculateSliceWeight(stage, slice, stage.Parent.Stratigraphy, isocurve0);
                        slice.Weight = cg.Item1;
                        slice.Xcentroid = cg.Item2;
                        slice.Zcentroid = cg.Item3;

                        slice.CentroidHeight = new PhysicalLength(slice.Zcentroid.Value.Value - (slice.Z_Initial_CS.Value.Value + slice.Z_Final_CS.Value.Value) * 0.5);

                        bool isLive = true;
                        // The point loads on the right were accumulated from wall line loads
                        // above. Both are kept, and set to zero when missing.
                        slice.ExternalLiveSurcharge = PeldeRo_Utility.PeldeRo_Utility.CalculateExternalStripLoads(stage, slice, false, isLive);
                        slice.LivePointLoadLeft = PeldeRo_Utility.PeldeRo_Utility.CalculateExternalStripLoads(stage, slice, true, isLive);
                        if (slice.LivePointLoadRight == null || !slice.LivePointLoadRight.Value.HasValue)
                            slice.LivePointLoadRight = new PhysicalLoad(0);
                        isLive = false;
                        slice.ExternalDeadSurcharge = PeldeRo_Utility.PeldeRo_Utility.CalculateExternalStripLoads(stage, slice, false, isLive);
                        slice.DeadPointLoadLeft = PeldeRo_Utility.PeldeRo_Utility.CalculateExternalStripLoads(stage, slice, true, isLive);
                        if (slice.DeadPointLoadRight == null || !slice.DeadPointLoadRight.Value.HasValue)
                            slice.DeadPointLoadRight = new PhysicalLoad(0);

                        // Delta is set to zero for every slice.
                        slice.Delta = new PhysicalAngle(0);

                        if (!skipTiebackAndGeogrid)
                        {
                            // nTieback is forwarded by reference and may change in the callee.
                            // HasReinforcement drives the duplicate-Id check that runs once the
                            // slices are finished.
                            slice.ReinforcementList = PeldeRo_Utility.PeldeRo_Utility.CalculateReinforcementFromTiebackOrGeoElements(stage, slice, designAssumption, deepProject, seepageResult, isocurve0, criticalSurface, ref nTieback);
                            slice.HasReinforcement = slice.ReinforcementList.Count > 0;
                            // Any GEOGRID or SOIL_NAIL reinforcement sets geogrid_enabled. Once it
                            // is true the scan is skipped.
                            if (!geogrid_enabled)
                            {
                                foreach (var reinfo in slice.ReinforcementList)
                                {
                                    if (reinfo.Type == SliceReinforcementTypeEnum.GEOGRID || reinfo.Type == SliceReinforcementTypeEnum.SOIL_NAIL)
                                    {
                                        geogrid_enabled = true;
                                        break;
                                    }
                                }
                            }

                            double xloadcomponent = 0, yloadcomponent = 0;
                            // Fbx and Fbz are the sums of CurrentLoad(1) projected by each
                            // reinforcement's angle in radians. Example: one load of 100 at 30°
                            // gives Fbx ≈ 86.6 and Fbz = 50.
                            foreach (var reinfo in slice.ReinforcementList)
                            {
                                xloadcomponent += reinfo.CurrentLoad(1).Value.Value * Math.Cos(reinfo.Angle.ToRadiant());
                                yloadcomponent += reinfo.CurrentLoad(1).Value.Value * Math.Sin(reinfo.Angle.ToRadiant());
                            }
                            slice.Fbx = new PhysicalLoad(xloadcomponent);
                            slice.Fbz = new PhysicalLoad(yloadcomponent);
                        }
                        // A geopile is given to the first slice whose base span contains its X,
                        // ends included, and then removed from the list. A pile exactly on a
                        // shared boundary therefore belongs to the left slice only. Any assigned
                        // pile also sets geogrid_enabled.
                        if (!skipTiebackAndGeogrid && tempGeoPileList.Count > 0)
                        {
                            foreach (ParatiePlusModel.Model.ModelObject.Geopile gp in tempGeoPileList)
                            {
                                if (gp.X.Value.Value >= slice.X_Initial_CS.Value.Value && gp.X.Value.Value <= slice.X_Final_CS.Value.Value)
                                {
                                    slice.GeopileList.Add(gp);
                                    geogrid_enabled = true;
                                }
                            }
                            if (slice.GeopileList.Count > 0)
                                foreach (ParatiePlusModel.Model.ModelObject.Geopile gp in slice.GeopileList)
                                    tempGeoPileList.Remove(gp);
                        }
                        // Area is the trapezium bounded by the two base points and the two top
                        // points at the slice's initial and final X.
                        slice.Area = new PhysicalArea(PeldeRo_Utility.PeldeRo_Utility.CalculateTrapeziumArea(
                            slice.X_Initial_CS.Value.Value, slice.X_Final_CS.Value.Value, slice.Z_Initial_CS.Value.Value, slice.Z_Initial_TL.Value.Value, slice.Z_Final_CS.Value.Value, slice.Z_Final_TL.Value.Value));
                    }
                }
            }
            catch (Exception ex)
            {
                return new List<SliceProperties>();

            }

            // If the same reinforcement Id appears in two slices, the surface crosses it twice and
            // is rejected. The inner loop runs up to the last slice, so every pair is compared.
            for (int i = 0; i < sliceList.Count - 1; i++)
            {
                if (sliceList[i].HasReinforcement)
                {
                    for (int j = i + 1; j < sliceList.Count; j++)
                    {
                        if (sliceList[j].HasReinforcement)
                        {
                            // Every reinforcement of slice i is compared by Id with every
                            // reinforcement of slice j. The first match returns an empty list.
                            for (int n_i = 0; n_i < sliceList[i].ReinforcementList.Count; n_i++)
                            {
                                for (int n_j = 0; n_j < sliceList[j].ReinforcementList.Count; n_j++)
                                {
                                    if (sliceList[i].ReinforcementList[n_i].Id == sliceList[j].ReinforcementList[n_j].Id)
                                    {
                                        return new List<SliceProperties>();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Slices come back in the order produced by CreateUltimateSlicesList, each with its
            // properties filled in.
            return sliceList;
        }
    }
}
