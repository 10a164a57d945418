/*
 * Splits polygons into pieces that never straddle a stage polygon. It then records which pieces
 * each stage covers and copies soil layers from stage meshes onto the matching seepage regions. It
 * also converts between line-segment contours and Clipper2 paths, splits paths that revisit a
 * vertex, and can draw the pieces to an SVG. Calls must run in this order: GetUniqueSurfaces, then
 * GetSurfaceStatusPerStage, then GetIndexesForSoilLayer, then AssignSoilFromDictionary, each
 * taking the previous result. No fields are shared; state passes only through parameters, and
 * every Clipper call uses ModelAnalyzerConstants.PrecisionForClipper2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;
using Clipper2Lib;
using FillRule = Clipper2Lib.FillRule;
using FormulasLibrary;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModelAnalyzer;

namespace ParatiePlus.Service.Engine
{
 
    public partial class FiltrationService : IFiltrationService
    {
        #region AssignSoilFromDictionary

        /// <summary>
        /// Assing Soil from dictionary to Seepage Regions
        /// </summary>
        /// <param name="regions"><see cref="List<SeepageRegion>"/> regions</param>
        /// <param name="polygonsSoilLocationIndex"><see cref="Dictionary<int, Tuple<int, int>>"/> polygonsSoilLocationIndex</param>
        /// <param name="meshes"><see cref="List<SeepageMesh>"/> meshes</param>
        private void AssignSoilFromDictionary(
            ref List<SeepageRegion> regions, 
            Dictionary<int, Tuple<int, int>> polygonsSoilLocationIndex,
            List<SeepageMesh> meshes)
        {
            // Each key indexes regions, so regions must be in the order of the unique surfaces.
            // Item1 selects the mesh and Item2 a surface inside it. GetIndexesForSoilLayer fills
            // Item1 with a stage index, so meshes must be listed in stage order. Regions without a
            // key keep their current layer.
            foreach (var item in polygonsSoilLocationIndex)
            {
                regions[item.Key].SoilLayer = meshes.ElementAt(item.Value.Item1).Surfaces.ElementAt(item.Value.Item2).SoilLayer;
            }
        }

        #endregion



        #region GetFilteredRegionLst

        /// <summary>
        /// Filter seepage regions for empty surfaces
        /// </summary>
        /// <param name="regions"><see cref="List<SeepageRegion>"/> regions</param>
        /// <returns></returns>
        private List<SeepageRegion> GetFilteredRegionLst(List<SeepageRegion> regions)
        {
            List<SeepageRegion> regionsFiltered = new List<SeepageRegion>();

            foreach (var region in regions)
            {
                foreach (var surface in region.Surfaces)
                {
                    // A contour with two entries or fewer cannot bound an area, so such a surface
                    // does not qualify its region.
                    if (surface.ExternalContour.Count > 2)                        
                    {
                        regionsFiltered.Add(region);
                    }
                }
            }

            return regionsFiltered;
        }

        #endregion



        #region GetUniqueSurfaces

        /// <summary>
        /// Get unique surfaces for all stages
        /// </summary>
        /// <param name="stagesPolygons"><see cref="List<PathsD>"/> stagesPolygons </param>
        /// <param name="polygons"><see cref="PathsD"/> polygons</param>
        /// <param name="fillRule"><see cref="FillRule"/> fillRule</param>
        /// <returns></returns>
        private Clipper2Lib.PathsD GetUniqueSurfaces(List<PathsD> stagesPolygons, PathsD polygons, FillRule fillRule)
        {
            // workPolygons collects the pieces of one polygon, veryWorkPolygons the pieces of all
            // polygons in the current stage, and tempPaths wraps operands for each Clipper call.
            PathsD workPolygons = new PathsD();
            PathsD veryWorkPolygons = new PathsD();
            PathsD tempPaths = new PathsD();
            PathsD workSurface = new PathsD();
            PathsD newPolygons = new PathsD();

            // Each stage refines the current set. Every polygon is split into its parts inside
            // each stage polygon plus the part outside all of them. Example: a 10×10 square and a
            // stage holding its lower 10×5 half give two 10×5 pieces; a next stage holding the
            // left half gives four 5×5 pieces.
            for (int n = 0; n < stagesPolygons.Count; n++)
            {
                veryWorkPolygons.Clear();
                foreach (var polygon in polygons)
                {
                    workPolygons.Clear();
                    workSurface.Clear();
                    workSurface.Add(polygon);
                    
                    foreach (var stagePolygon in stagesPolygons[n])
                    {
                        tempPaths.Clear();
                        tempPaths.Add(stagePolygon);

                        // Intersecting with one stage polygon at a time keeps the pieces from
                        // different stage polygons as separate paths instead of letting the fill
                        // rule merge them.
                        newPolygons = Clipper.Intersect(tempPaths, workSurface, fillRule, ModelAnalyzerConstants.PrecisionForClipper2);

                        if (newPolygons.Count > 0)
                        {
                            foreach (var newPolygon in newPolygons)
                            {
                                workPolygons.Add(newPolygon);
                            }
                        }
                    }

                    if (workPolygons.Count > 0)
                    {
                        tempPaths.Clear();
                        tempPaths.AddRange(workPolygons);
                 
                        // Subtracting every collected piece from the whole polygon leaves the part
                        // no stage polygon covers. It runs before that remainder is appended, so
                        // tempPaths holds only intersections.
                        newPolygons = Clipper.Difference(workSurface, tempPaths, fillRule, ModelAnalyzerConstants.PrecisionForClipper2);
                        if (newPolygons.Count > 0)
                        {
                            foreach (var newPolygon in newPolygons)
                            {
                                workPolygons.Add(newPolygon);
                            }
                        }
                    }
                    else
                    {
                        // No stage polygon overlaps it, so the polygon passes to the next stage
                        // unchanged.
                        workPolygons.Add(polygon);
                    }

                    if (workPolygons.Count > 0)
                    {
                        veryWorkPolygons.AddRange(workPolygons);
                    }
                }
    
                // A copy is needed because veryWorkPolygons is cleared when the next stage starts,
                // and sharing the list would empty polygons. With no stages, polygons stays the
                // caller's list, and the removal below changes it.
                polygons = new PathsD(veryWorkPolygons);
            }

            // Eliminate surfaces containing coincident dots
            List<int> indexesLst = new List<int>();
            foreach (var polygon in polygons)
            {
                for (int i = 0; i < polygon.Count; i++)
                {      
                    // Comparing vertex i with i+1 finds repeated vertices, and comparing with i+2
                    // finds an out-and-back spike such as A,B,A. Indices wrap, so for a two-vertex
                    // path i+2 is i itself and one- or two-vertex paths are always dropped. An
                    // empty path is never checked.
                    if (FormulasLibrary.FormulasLibrary.AreNumberSimilar(polygon[i].x, polygon[(i + 1) % polygon.Count].x) && FormulasLibrary.FormulasLibrary.AreNumberSimilar(polygon[i].y, polygon[(i + 1) % polygon.Count].y)
                        || FormulasLibrary.FormulasLibrary.AreNumberSimilar(polygon[i].x, polygon[(i + 2) % polygon.Count].x) && FormulasLibrary.FormulasLibrary.AreNumberSimilar(polygon[i].y, polygon[(i + 2) % polygon.Count].y))
                    {
                        // Inserting at the front keeps the list descending, so each RemoveAt below
                        // leaves the still-pending lower indexes in place. Example: flagged paths
                        // 1 and 4 become [4,1].
                        indexesLst.Insert(0, polygons.IndexOf(polygon));                       
                        break;
                    }
                }
            }
            
            foreach (var index in indexesLst)
            {
                polygons.RemoveAt(index);
            }


            polygons = EliminateDuplicatePolygons(polygons, fillRule);

            return polygons;
        }

        /// <summary>
        /// Get Clipper2.PathsD from SeepageRegions external contours
        /// </summary>
        /// <param name="externalContour"><see cref="List<SeepageLine>"/> externalContour</param>
        /// <returns></returns>
        private PathsD GetPathsDFromExtCont(List<SeepageLine> externalContour)
        {
            PathsD polygons = new PathsD();

            // Fewer than three segments cannot close an area, so an empty set is returned.
            if (externalContour.Count < 3)
            {
                return polygons;
            }
            
            // flag list of added lines
            bool[] addedEdges = new bool[externalContour.Count];
           
            // if all edges are added, finish loop 
            do
            {
                // Each call consumes one chain of connected edges and flags them. The loop repeats
                // while any flag is false, so a contour of two disjoint loops yields two paths.
                polygons.Add(new PathD(GetPathDFromExtCont(ref addedEdges, externalContour)));
            } while (addedEdges.Where(x => !x).Count() != 0);

            // A path that passes through the same vertex twice is split into loops that each close
            // at that vertex.
            if (CheckIfExistComplexPolygon(polygons))
            {
                return GetSimplePolygons(polygons);
            }
            
            return polygons;
        }

        /// <summary>
        /// Get Clipper2.PathD from SeepageRegions external contours
        /// </summary>
        /// <param name="addedEdges"><see cref="Array of bool"/> addedEdge</param>
        /// <param name="externalContour"><see cref="List<SeepageLine>"/> externalContour</param>
        /// <returns></returns>
        private PathD GetPathDFromExtCont(ref bool[] addedEdges, List<SeepageLine> externalContour)
        {
            PathD polygon = new PathD();

            // get unadded edge 
            int unaddedSegmentIndex = addedEdges.ToList().IndexOf(addedEdges.First(x => !x));
            // The caller loops only while an unflagged edge exists, so First succeeds and IndexOf
            // of that false value is the first unflagged index. Its two endpoints seed the chain.
            List<PointXZ> polygonPoints = new List<PointXZ>() { externalContour[unaddedSegmentIndex].P1, externalContour[unaddedSegmentIndex].P2 };
            addedEdges[unaddedSegmentIndex] = true;

            // search next links
            for (int i = 0; i < externalContour.Count; i++)
            {
                // The scan runs once in list order. An edge joins when it shares an endpoint with
                // the last or second-to-last chain point, and its other endpoint is appended.
                // Edges not matched in this pass stay unflagged and seed a later call.
                if (!addedEdges[i])
                {
                    // find if exists next edge where P1 or P2 point are the same with P1 or P2 of added edge
                    if (externalContour[i].P1 == polygonPoints[polygonPoints.Count - 1]
                        || externalContour[i].P2 == polygonPoints[polygonPoints.Count - 1]
                        || externalContour[i].P1 == polygonPoints[polygonPoints.Count - 2]
                        || externalContour[i].P2 == polygonPoints[polygonPoints.Count - 2])
                    {
                        // mark edge as added
                        addedEdges[i] = true;

                        // check with points are the same
                        if (externalContour[i].P1 == polygonPoints[polygonPoints.Count - 1]
                            || externalContour[i].P1 == polygonPoints[polygonPoints.Count - 2])
                        {
                            // The shared endpoint is P1, so the chain continues with P2; otherwise
                            // it continues with P1.
                            polygonPoints.Add(externalContour[i].P2);
                        }
                        else
                        {
                            polygonPoints.Add(externalContour[i].P1);
                        }
                    }
                }
            }

            foreach (var point in polygonPoints)
            {
                // A closed chain ends by repeating its first point, so only the first Count−1
                // points are kept. Example: edges AB, BC, CD, DA give A,B,C,D,A and the path
                // A,B,C,D. Each point's X,Z become x,y.
                if (polygon.Count != polygonPoints.Count - 1)
                {
                    polygon.Add(new PointD((double)point.X, (double)point.Z));
                }
            }

            return polygon;
        }

        /// <summary>
        /// Get SeepageLAst from Clipper2.PathD
        /// </summary>
        /// <param name="surface"><see cref="PathD"/> surfaces</param>
        /// <returns></returns>
        private List<SeepageLine> GetExtContFromPathD(PathD surface)
        {
            List<SeepageLine> extendCont = new List<SeepageLine>();
            
            // Vertex j links to vertex j+1, and the last wraps to the first, so n vertices give n
            // lines. Example: a triangle gives three lines; an empty path gives an empty list.
            for (int j = 0; j < surface.Count; j++)
            {
                SeepageLine extendLine = new SeepageLine() { P1 = new SeepagePoint(surface[j].x, surface[j].y) };
                if (j == surface.Count - 1)
                {
                    extendLine.P2 = new SeepagePoint(surface[0].x, surface[0].y);
                }
                else
                {
                    extendLine.P2 = new SeepagePoint(surface[j + 1].x, surface[j + 1].y);
                }
                extendCont.Add(extendLine);
            }
            return extendCont;
        }

        /// <summary>
        /// Get for each stage the indexes of the unique surfaces present in that stage
        /// </summary>
        /// <param name="allSurfacesAllStages"><see cref="List<PathsD>"/> allSurfacesAllStages</param>
        /// <param name="allUniqueSurfaces"><see cref="PathsD"/> allUniqueSurfaces</param>
        /// <param name="fillRule"><see cref="FillRule"/> fillRule</param>
        /// <returns></returns>
        public List<int[]> GetSurfaceStatusPerStage(List<PathsD> allSurfacesAllStages, PathsD allUniqueSurfaces, FillRule fillRule)
        {
            List<int[]> statusLst = new List<int[]>();

            // The result holds one array per stage, in stage order, of indexes into
            // allUniqueSurfaces. Example: [[0,1],[1,2]] means piece 1 lies in both stages.
            foreach (var surfacesOneStage in allSurfacesAllStages)
            {               
                List<int> indexes = new List<int>();
               
                foreach (var uniquePolygon in allUniqueSurfaces)
                {
                    PathsD correctPolygon = new PathsD();

                    PathsD uniquePolygonPaths = new PathsD() { uniquePolygon };
                    // A piece belongs to a stage when its intersection with all of that stage's
                    // surfaces, combined by fillRule, is not empty.
                    if (Clipper.Intersect(surfacesOneStage, uniquePolygonPaths, fillRule, ModelAnalyzerConstants.PrecisionForClipper2).Count > 0)
                    {
                         indexes.Add(allUniqueSurfaces.IndexOf(uniquePolygon));
                    }
                }

                statusLst.Add(indexes.ToArray());
            }

            return statusLst;
        }

        /// <summary>
        /// Get dictionary to assign layer with index from list of all surface for all stages
        /// where index of dictionary is index from allUniqueSurfaces - value item1 index from allSurfacesAllStages and item2 index from SeepageMesh
        /// </summary>
        /// <param name="allSurfacesAllStages"><see cref="List<PathsD>"/> allSurfacesAllStages</param>
        /// <param name="allUniqueSurfaces"><see cref="PathsD"/> allUniqueSurfaces</param>
        /// <param name="statusLst"><see cref="List<int[]>"/> statusLst</param>
        /// <returns></returns>
        public Dictionary<int, Tuple<int, int>> GetIndexesForSoilLayer(List<PathsD> allSurfacesAllStages, PathsD allUniqueSurfaces, List<int[]> statusLst)
        {
            Dictionary<int, Tuple<int, int>> polygonsSoilLocationIndex = new Dictionary<int, Tuple<int, int>>();
           
            foreach (var list in statusLst)
            {
              
                foreach (var number in list)
                {
                    
                    // The first stage listing a piece decides where its soil comes from, and later
                    // stages skip it.
                    if (!polygonsSoilLocationIndex.ContainsKey(number))
                    {
                        List<int> indexesOfStage = new List<int>();
                        // statusLst.IndexOf(list) is the stage index, so statusLst must be aligned
                        // with allSurfacesAllStages, as GetSurfaceStatusPerStage produces it.
                        foreach (var polygon in allSurfacesAllStages.ElementAt(statusLst.IndexOf(list)))
                        {
                            int index = allSurfacesAllStages.ElementAt(statusLst.IndexOf(list)).IndexOf(polygon);
                            if (ComparePolygons(polygon, allUniqueSurfaces.ElementAt(number)))
                            {
                                indexesOfStage.Add(index);
                            }
                        }
                           
                        // When several stage surfaces cover the piece, the highest index is used.
                        // If none covers at least 99% of it, Max on the empty list throws
                        // InvalidOperationException.
                        polygonsSoilLocationIndex.Add(number, Tuple.Create(statusLst.IndexOf(list), indexesOfStage.Max()));
                    }
                  
                }
            }

            return polygonsSoilLocationIndex;
        }

        /// <summary>
        /// Compare of two polygons
        /// </summary>
        /// <param name="subjectPolygon"><see cref="PathD"/> subject polygon</param>
        /// <param name="clipPolygon"><see cref="PathD"/> clip polygon</param>
        /// <returns></returns>
        public bool ComparePolygons(PathD subjectPolygon, PathD clipPolygon)
        {
            PathsD emptyPolygon = new PathsD();

            PathsD subjectPolygons = new PathsD() { subjectPolygon };

            PathsD clipPolygons = new PathsD() { clipPolygon };

            // NonZero is used here regardless of the fill rule the callers use elsewhere.
            emptyPolygon = Clipper.Intersect(subjectPolygons, clipPolygons, FillRule.NonZero, ModelAnalyzerConstants.PrecisionForClipper2);
          
            // The test is one-sided: it holds when the overlap exceeds 99% of the clip polygon's
            // area, even if the subject is much larger. Example: clip area 100 with overlap 99.5
            // gives true; overlap 98 gives false.
            if (emptyPolygon.Count > 0 && Clipper.Area(emptyPolygon) > Clipper.Area(clipPolygons) * 0.99)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Check if exit complex polygon. Example with 2 identical point 
        /// </summary>
        /// <param name="polygons"></param>
        /// <returns></returns>
        private bool CheckIfExistComplexPolygon(PathsD polygons)
        {
            foreach (var polygon in polygons)
            {
                // Grouping uses PointD's own equality. Any group larger than one means some vertex
                // occurs twice.
                if (polygon.GroupBy(x => x).Where(g => g.Count() > 1).Select(y => new CountedElement<PointD, int>(y.Key, y.Count())).ToList().Count > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Get simple polygons from complex
        /// </summary>
        /// <param name="polygons"><see cref="PathsD"/></param>
        /// <returns></returns>
        private PathsD GetSimplePolygons(PathsD polygons)
        {
            PathsD simplePolygons = new PathsD();
            
            foreach (var polygon in polygons)
            {
                List<CountedElement<PointD, int>> duplicates = polygon.GroupBy(x => x).Where(g => g.Count() > 1).Select(y => new CountedElement<PointD, int>(y.Key, y.Count())).ToList();
               
                // if no duplicates no complex polygon, but single
                if (duplicates.Count == 0)
                {
                    simplePolygons.Add(polygon);
                    continue;
                }
              
                List<PointD> doublePoints = new List<PointD>();
               
                // A vertex seen k times adds k−1 entries, one per extra loop closing there.
                // Example: three occurrences add two entries.
                foreach (var item in duplicates)
                {
                    for (int i = 1; i < item.Counter; i++)
                    {
                        doublePoints.Add(item.Element);
                    }
                }

                List<Tuple<int,int>> indexes = GetIndexesOfSimplePolygons(polygon, ref doublePoints);

                PathD remainingPolygon = new PathD(polygon);

                foreach (var item in indexes)
                {
                    // Ranges are already shifted for earlier cuts, so each is taken from
                    // remainingPolygon as it stands now. The end index is exclusive, so the shared
                    // vertex stays in the remainder. Example: A,B,C,A,D,E gives (0,3), cutting
                    // A,B,C and leaving A,D,E.
                    PathD sPolygon = new PathD(remainingPolygon.GetRange(item.Item1, item.Item2 - item.Item1));
                    simplePolygons.Add(sPolygon);
                    remainingPolygon.RemoveRange(item.Item1, item.Item2 - item.Item1);
                }
               
                simplePolygons.Add(remainingPolygon);
            }

            return simplePolygons;
        }

        /// <summary>
        /// Get Indeces from Polygon for simple polygons pare with duplicates dots
        /// </summary>
        /// <param name="polygon"><see cref="PathD"/></param>
        /// <param name="doublePoints"><see cref="List<PointD>"/></param>
        /// <returns></returns>
        private List<Tuple<int, int>> GetIndexesOfSimplePolygons(PathD polygon, ref List<PointD> doublePoints)
        {
            List<Tuple<int, int>> indexes = new List<Tuple<int, int>>();
            List<PointD> addedPointsD = new List<PointD>();
            
            // addedPointsD and indexes grow together, so position i in one matches position i in
            // the other.
            for (int i = 0; i < doublePoints.Count; i++)
            {
                PointD secondPointD = new PointD(doublePoints.ElementAt(i));
                Tuple<int, int> indexDouble = GetStartEndIndex(secondPointD, addedPointsD, polygon, indexes);

                for (int j = i + 1; j < doublePoints.Count; j++)
                {
                    if (secondPointD != doublePoints.ElementAt(j))
                    {
                        Tuple<int, int> indexJ = GetStartEndIndex(doublePoints.ElementAt(j), addedPointsD, polygon, indexes);
                        // If another repeated point's first occurrence lies inside the current
                        // pair, the two swap so the inner loop is cut first. Example: A at (0,6)
                        // and C at (2,4) swap, and C's pair is recorded first.
                        if (indexDouble.Item1 < indexJ.Item1 && indexJ.Item1 < indexDouble.Item2)
                        {
                            doublePoints[i] = new PointD(doublePoints.ElementAt(j));
                            doublePoints[j] = new PointD(secondPointD);
                            secondPointD = new PointD(doublePoints.ElementAt(i));
                            indexDouble = indexJ;
                        }
                    }
                }

                addedPointsD.Add(secondPointD);
                indexes.Add(Tuple.Create(indexDouble.Item1, indexDouble.Item2));
            }

            // Each range is rewritten against the path left after all earlier ranges were cut out.
            // cut is the length removed by range j.
            for (int i = 0; i < indexes.Count; i++)
            {
                for (int j = 0; j < i; j++)
                {
                    int cut = indexes[j].Item2 - indexes[j].Item1;
                    // A range after an earlier cut shifts back by that cut's length.
                    if (indexes[i].Item1 > indexes[j].Item1 && indexes[i].Item1 > indexes[j].Item2)
                    {
                        indexes[i] = Tuple.Create(indexes[i].Item1 - cut, indexes[i].Item2 - cut);
                    }
                    else if (indexes[i].Item1 < indexes[j].Item1 && indexes[i].Item2 > indexes[j].Item2)
                    {
                        // A range enclosing an earlier cut keeps its start and loses that length
                        // from its end. Example: after (2,4) is cut, (0,6) becomes (0,4).
                        indexes[i] = Tuple.Create(indexes[i].Item1, indexes[i].Item2 - cut);
                    }
                }
            }
            return indexes;
        }

        /// <summary>
        /// Get start and end index for doublePoints in polygoon
        /// </summary>
        /// <param name="pointD"><see cref="PointD"/></param>
        /// <param name="doublePoints"><see cref="List<PointD>"/></param>
        /// <param name="polygon"><see cref="PathD"/></param>
        /// <param name="indexes"><see cref="List<Tuple<int, int>>"/></param>
        /// <returns></returns>
        private Tuple<int, int> GetStartEndIndex(PointD pointD, List<PointD> doublePoints, PathD polygon, List<Tuple<int, int>> indexes)
        {
            int startIndex = 0;

            // The list passed as doublePoints is the list of points already handled. A point
            // handled before searches from the end of its last recorded pair, so its next loop is
            // found. Example: P at 1, 4 and 7 gives (1,4), then (4,7).
            if (doublePoints.Where(x => x == pointD).Count() > 0)
            {
                for (int i = 0; i < doublePoints.Count; i++)
                {
                    if (doublePoints.ElementAt(i) == pointD)
                    {
                        startIndex = indexes.ElementAt(i).Item2;
                    }
                }
            }

            // The pair is the first occurrence at or after startIndex and the next occurrence
            // after it.
            int index = polygon.IndexOf(pointD, startIndex);

            return Tuple.Create(index, polygon.IndexOf(pointD, index + 1));
        }
        #endregion



        #region GenerateClipperSVG . New image for checking 

        /// <summary>
        /// Generate SVG from Clipper
        /// </summary>
        /// <param name="closedPolygons"><see cref="PathsD"/> closedPolygons</param>
        private void GenerateClipperSVG(PathsD closedPolygons, string fileName, ParatiePlus.TransferObject.Flac2DInterfacePropertiesTO flac2DInterfacePropertiesTO)
        {
            // Paths are filled with EvenOdd and labelled in Verdana.
            SvgWriter svg = new SvgWriter(FillRule.EvenOdd, "Verdana", 9, 0xFF000000);
           
            // Fill colours are packed ARGB values, used in turn and restarted after the last one.
            List<uint> colors = new List<uint>{
                0xFF0000FF, 0xFF008000, 0xFFFF0000, 0xFFFFFF00, 0xFF00FF00, 0xFF000080, 0xFF800000, 0xFF00FFFF, 0xFFFF00FF, uint.MaxValue
                 , 0xFF808080, 0xFF808000, 0xFFFF00FF, 0xFF800080, 0xFF008080, 0xFF90EE90
            };
  
            uint penColor = 0xFF000000;
            int brushColorIndex = 0;
            int sizeRegionText = 6;
            int imageSize = 500;
            int regionIndex=0;
            int colorIndex = 0;
            // The bounding box of all vertices sets the scale and the origin for the labels.
            double maxX = double.MinValue,
                minX = double.MaxValue,
                maxZ = double.MinValue,
                minZ = double.MaxValue;
           
            foreach (var polygon in closedPolygons)
            {
                for (int p = 0; p < polygon.Count; p++)
                {
                    if (maxX < polygon[p].x)
                    {
                        maxX = polygon[p].x;
                    }
                    if (maxZ < polygon[p].y)
                    {
                        maxZ = polygon[p].y;
                    }
                    if (minX > polygon[p].x)
                    {
                        minX = polygon[p].x;
                    }
                    if (minZ > polygon[p].y)
                    {
                        minZ = polygon[p].y;
                    }
                }
            }

            // The larger extent maps to 500 units, so the drawing keeps its aspect ratio.
            double scale = imageSize / Math.Max(maxX - minX, maxZ - minZ);

            foreach (PathD polygon in closedPolygons)
            {
                // Add closed path
                svg.AddClosedPath(polygon, colors.ElementAt(colorIndex++), penColor, 0.2, false, true);

                // The loop below applies the shoelace formula. xTrangle sums the signed area,
                // while A and yTrangle sum the area-weighted terms whose ratios to it give the
                // centroid.
                double xTrangle = 0d;
                double yTrangle = 0d;
                double A = 0d;
                double Xz = 0d;
                double Yz = 0d;
                double area = 0d;
               
                for (int k = 0; k < polygon.Count; k++)
                {
                    if (k == polygon.Count - 1)
                    {
                        area = (polygon[k].x * polygon[0].y - polygon[k].y * polygon[0].x) / 2.0;
                        Xz = area * (polygon[k].x + polygon[0].x) / 3.0;
                        Yz = area * (polygon[k].y + polygon[0].y) / 3.0;
                    }
                    else
                    {
                        area = (polygon[k].x * polygon[k + 1].y - polygon[k].y * polygon[k + 1].x) / 2.0;
                        Xz = area * (polygon[k].x + polygon[k + 1].x) / 3.0;
                        Yz = area * (polygon[k].y + polygon[k + 1].y) / 3.0;
                    }
                    xTrangle = xTrangle + area;
                    A = A + Xz;
                    yTrangle = yTrangle + Yz;
                }

                double xC = A / xTrangle;
                // The label position is shifted so minX maps to 0, and Z is flipped against maxZ
                // because SVG y grows downward. Both are then scaled.
                xC = A / xTrangle - minX;
                double yC = yTrangle / xTrangle;
                yC = maxZ - yC;

                xC = xC * scale;
                yC = yC * scale;

                regionIndex++;

                // Labels are numbered from 1 in the order of closedPolygons.
                svg.AddText(regionIndex.ToString(), (int)xC, (int)yC, sizeRegionText, 0xFF000000);

                // colorIndex was already advanced when the path was added, so it resets only after
                // the last colour has been used.
                if (colorIndex == colors.Count) colorIndex = 0;
            }
         
            // The file is written under the path GetFilePath builds from the data file path and
            // fileName.
            string filePath = GetFilePath(flac2DInterfacePropertiesTO.DataFilePathName, fileName);

            svg.SaveToFile(filePath, imageSize, imageSize, brushColorIndex);
        }

        #endregion

        /// <summary>
        /// Close polygons by repeating the first dot at the end
        /// </summary>
        /// <param name="openPolygons"><see cref="PathsD"/> openPolygons</param>
        /// <returns></returns>
        private PathsD GetClosedPolygons(PathsD openPolygons)
        {
            PathsD closedPolygons = new PathsD();
            
            foreach (var polygon in openPolygons)
            {
                PathD fixPolygon = new PathD();
                // Each path is copied and its first vertex appended. Example: A,B,C becomes
                // A,B,C,A. An empty path stays empty.
                for (int j = 0; j < polygon.Count; j++)
                {
                    fixPolygon.Add(polygon[j]);
                    if (j == polygon.Count - 1)
                    {
                        fixPolygon.Add(polygon[0]);
                    }
                }
                closedPolygons.Add(fixPolygon);
            }
            
            return closedPolygons;
        }

        /// <summary>
        /// A polygon vertex and the number of times it occurs in the polygon.
        /// </summary>
        private class CountedElement<TElement, TCounter>
        {
            /// <summary>
            /// Both values are fixed at construction. GetSimplePolygons reads Counter as the number
            /// of occurrences of Element and lists that many minus one.
            /// </summary>
            public CountedElement(TElement element, TCounter counter)
            {
                Element = element;
                Counter = counter;
            }

            public TElement Element { get; }

            public TCounter Counter { get; }
        }
    }
}
