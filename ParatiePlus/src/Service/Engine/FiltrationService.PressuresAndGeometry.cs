/*
 * Computes the hydrostatic and seepage pressure profile on one side of a wall from seepage contour
 * pressures, extracts zero-pressure water lines, and builds a FLAC .dat export. The export path
 * meshes every stage, unions the stage polygons with Clipper2, cuts them by walls, slabs,
 * surcharges, water and lens layers, then turns them into regions with soils assigned, points and
 * lines, and script text. Most helpers read the current design section from ServiceLocator. The
 * steps in GeometryForFlac must run in their written order, because each one refines the polygon
 * list left by the step before.
 */
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using ParatiePlus.Service;
using ParatiePlus.Service.Engine;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using ParatiePlusLocalization;
using SeepageAnalysis.Output;
using SeepageAnalysis;
using Microsoft.Win32;
using Clipper2Lib;
using FillRule = Clipper2Lib.FillRule;
using static ParatiePlusModelAnalyzer.ModelAnalyzerConstants;

namespace ParatiePlus.Service.Engine
{
    public partial class FiltrationService : IFiltrationService
    {
        /// Determine the hydrostatic and seepage pressures acting on one side of the wall and return them as a list of points
        /// with the associated value of pressure.
        /// 
        /// Steps:
        ///     1. Get all filtration properties
        ///     2. Get the water tables on each side of the wall
        ///     3. Get the polygon that contains the wall -> the one calculated by the SoilAnalyzer that takes into account all influences -> see the GetWallBoundingPolygon method
        ///     4. Loop over all the contour pressures
        ///     5. Intercept the ones that are either on the left or right of the polygon
        ///     6. Add the points that constitute those contours to the list to be returned
        ///     7. If a lake condition applies, connect the highest contour point to the water head; without contour points,
        ///        connect the excavation elevation to the water head
        ///     
        /// return the list of wall points with the value of the hydrostatic and seepage pressure acting on it.
        public List<PointZP> GetPressuresOnWall(Wall wall, Stage stage, bool isLeftSide)
        {
            // I ensure this method will only be called when we are certain that seepage analysis results are available
            if (!AreValidAnalysisResultsPresent(stage))
            {
                // Returns null rather than an empty list, so callers must handle null both here
                // and when the bounding polygon is missing.
                return null;
            }

            FiltrationProperty filtrationProperty = stage.Water.FiltrationProperty;
            bool isLakeProperty = false;

            // Three heads are read because a two-wall section has a middle zone between the walls,
            // and that zone has its own head and its own horizontal-condition flag.
            double leftWaterHead = GetZwtLeft(stage.Water);     // comes from stage - water - filtration
            double middleWaterHead = GetZwtMiddle(stage.Water);
            double rightWaterHead = GetZwtRight(stage.Water);

            // Stablish specific water head for each wall side
            double specificTempWaterHead = 0;
            // With both walls enabled, the side of a wall that faces the other wall uses the
            // middle head. For example, the right side of the left wall and the left side of the
            // right wall both use middleWaterHead. The outer sides use the left or right head.
            if (stage.Parent.WallLeft != null && stage.Parent.WallLeft.IsEnabled && stage.Parent.WallRight != null && stage.Parent.WallRight.IsEnabled)
            {
                if (wall.WallPlacement == WallPlacementEnum.LEFT && isLeftSide == true)
                {
                    specificTempWaterHead = leftWaterHead;
                    // The lake case applies when the horizontal condition for that zone is set or
                    // HasFullLake reports a full lake; either one turns on the extra points added
                    // after the contour loop.
                    isLakeProperty = filtrationProperty.UseLeftHorizontalCondition || HasFullLake(stage, wall, isLeftSide);
                }
                else if (wall.WallPlacement == WallPlacementEnum.LEFT && isLeftSide == false)
                {
                    specificTempWaterHead = middleWaterHead;
                    isLakeProperty = filtrationProperty.UseMiddleHorizontalCondition || HasFullLake(stage, wall, isLeftSide);
                }

                else if (wall.WallPlacement == WallPlacementEnum.RIGHT && isLeftSide == true)
                {
                    specificTempWaterHead = middleWaterHead;
                    isLakeProperty = filtrationProperty.UseMiddleHorizontalCondition || HasFullLake(stage, wall, isLeftSide);
                }

                else
                {
                    specificTempWaterHead = rightWaterHead;
                    isLakeProperty = filtrationProperty.UseRightHorizontalCondition || HasFullLake(stage, wall, isLeftSide);
                }
            }
            else
            {
                // With a single enabled wall there is no middle zone, so only the requested side
                // chooses between the left and right heads.
                if (isLeftSide)
                {
                    specificTempWaterHead = leftWaterHead;
                    isLakeProperty = filtrationProperty.UseLeftHorizontalCondition || HasFullLake(stage, wall, isLeftSide);
                }
                else
                {
                    specificTempWaterHead = rightWaterHead;
                    isLakeProperty = filtrationProperty.UseRightHorizontalCondition || HasFullLake(stage, wall, isLeftSide);
                }
            }

            List<PointZP> points = new List<PointZP>();
            List<PointXZ> polygon = SoilAnalyzer.GetWallBoundingPolygon(stage, wall);
            if (polygon == null) // didn't get polygon for some reason
            {
                return null;
            }

            // Other variables
            double minZ = double.MaxValue;
            // Only minX and maxX are used below. They are the polygon's outer vertical edges,
            // where the contours for the left and right sides are expected.
            double minX = double.MaxValue;
            double maxZ = double.MinValue;
            double maxX = double.MinValue;
            
            foreach (PointXZ point in polygon)
            {
                if (point.X.Value.Value < minX)
                {
                    minX = point.X.Value.Value;
                }

                if (point.X.Value.Value > maxX)
                {
                    maxX = point.X.Value.Value;
                }

                if (point.Z.Value.Value < minZ)
                {
                    minZ = point.Z.Value.Value;
                }

                if (point.Z.Value.Value > maxZ)
                {
                    maxZ = point.Z.Value.Value;
                }
            }

            double? maxIsoCurveZ = null;

            foreach (ContourPressure contour in GetContourPressures(stage))
            {
                // && binds tighter than ||, so a contour is taken when it lies on minX for the
                // left side or on maxX for the right side. A contour on the other edge is ignored.
                if (IsLineOnX(minX, contour.Points) && isLeftSide || IsLineOnX(maxX, contour.Points) && !isLeftSide)
                {
                    foreach (PressurePoint p in contour.Points)
                    {
                        // The X coordinate is dropped: a wall point keeps only its elevation and
                        // pressure, so contour points from different contours can mix in one list
                        // that is sorted later.
                        PointZP wallPoint = new PointZP(p.Point.Z, p.Pressure);
                        points.Add(wallPoint);

                        // Tracks the highest elevation reached by any selected contour point; it
                        // stays null when no contour touched this side.
                        if (!maxIsoCurveZ.HasValue || wallPoint.Z.Value.Value > maxIsoCurveZ.Value)
                        {
                            maxIsoCurveZ = wallPoint.Z.Value.Value;
                        }
                    }
                }
            }

            // Finish line in the same elevation as the last isocurve point -> also updates if it's influenced by water is necessary
            if (isLakeProperty == true)
            {
                // When contours exist but stop below the water head, a zero-pressure point at the
                // head closes the profile. For example, with a top contour at Z=5 and a head of 8,
                // the point (8, 0) is added.
                if (maxIsoCurveZ.HasValue)
                {
                    if (maxIsoCurveZ.Value < specificTempWaterHead)
                    {
                        PointZP lakePoint = new PointZP(specificTempWaterHead, 0);
                        points.Add(lakePoint);
                    }
                }
                else
                {
                    // Without any contour points the profile is built from the excavation level
                    // around the wall instead.
                    Tuple<PhysicalLength, PhysicalLength> tuple = ModelAnalyzer.GetExcavationElevationAroundWall(wall, stage);
                    // The tuple is (downhill, uphill); with an exit cosine of 1 the right side is
                    // downhill.
                    double ZMaxExcavationLeft = wall.ExitCosine.Value.Value == 1 ? tuple.Item2.Value.Value : tuple.Item1.Value.Value;
                    // The test is an exact equality on 1, so any other exit cosine, including
                    // values near 1, takes the swapped assignment.
                    double ZMaxExcavationRight = wall.ExitCosine.Value.Value == 1 ? tuple.Item1.Value.Value : tuple.Item2.Value.Value;

                    // The left excavation elevation is used for the left side and the right one
                    // for the right side.
                    double excavationElevation = isLeftSide ? ZMaxExcavationLeft : ZMaxExcavationRight;
                    // Points are added only when the excavation lies below the head. For
                    // excavation 3 and head 8 this adds (3, -CalculateExcessPressure(8, 3)) and
                    // (8, 0); with the excavation at or above the head nothing is added.
                    if (excavationElevation < specificTempWaterHead)
                    {
                        double excessPressure = CalculateExcessPressure(specificTempWaterHead, excavationElevation) * -1;

                        PointZP excavationPoint = new PointZP(excavationElevation, excessPressure);
                        PointZP lakePoint = new PointZP(specificTempWaterHead, 0);

                        points.Add(excavationPoint);
                        points.Add(lakePoint);
                    }
                }
            }

            // Points were added contour by contour and then with the lake points, so
            // PressureSorter fixes the final order before the list is returned.
            points.Sort(PressureSorter);
            return points;
        }

        /// this method returns the water line isocurves
        public List<IsoCurve> GetWaterLineCurves(Stage stage)
        {
            List<IsoCurve> temp = new List<IsoCurve>();

            // A water line is a total-pressure isocurve whose pressure is exactly 0; the double
            // comparison is exact, so a curve with a tiny nonzero value is left out.
            foreach (IsoCurve curve in GetIsoCurvesByType(stage, IsoCurveTypeEnum.TOTAL_PRESSURE))
            {
                if (curve.Pressure.Value.Value == 0)
                {
                    temp.Add(curve);
                }
            }

            return temp;
        }

        /// <summary>
        /// Returns an empty string when it stops on a warning, on an error or on a cancelled
        /// dialog, the axisymmetric warning text for axisymmetric sections, and otherwise the
        /// generated script text.
        /// </summary>
        public string GeometryForFlac(Flac2DInterfacePropertiesTO flac2DInterfacePropertiesTO)
        {
            DesignSection designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();

            // A section that has any clay soil layer is refused before the user is asked for a
            // file.
            if (designSection.Stratigraphy.SoilLayers.Where(x=>x.Soil.Behaviour.Equals(SoilBehaviourEnum.CLAY)).Count()>0)
            {
                MessageBox.Show(Flac2DRes.WarningSoilClay, SurchargesPropertyRes.Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
                return string.Empty;
            }

            int numSlaveNodes = 0;
            // Counts structural elements connected to a slave node; one such element is enough to
            // abort the export.
            foreach (BaseStructuralElement baseStructuralElement in designSection.StructuralElementList)
            {
                if (baseStructuralElement.IsConnectedToSlaveNode)
                {
                    ++numSlaveNodes;
                }
            }
            if (numSlaveNodes > 0)
            {
                MessageBox.Show(Flac2DRes.ErrorSlaveNodes, SurchargesPropertyRes.Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
                return string.Empty;
            }

            SaveFileDialog saveFileDialog = new SaveFileDialog
            {
                Title = "Esporta .dat",
                Filter = "dat file (*.dat)|*.dat",
            };

            // ShowDialog returns a nullable bool, and GetValueOrDefault maps both cancel and null
            // to false, so either one ends the export with an empty string.
            if (!saveFileDialog.ShowDialog().GetValueOrDefault())
            {
                return string.Empty;
            }

            // The chosen path is stored before the axisymmetric check, so the transfer object
            // already holds it when that warning is returned.
            flac2DInterfacePropertiesTO.DataFilePathName = saveFileDialog.FileName;
            #region boolean flags
            // These flags are passed to CreateMesh for every stage; forFlac is also passed to
            // FormatSeepageMesh, GetRegionsFromPathsD and SplitLinesByInnerPoints further on.
            bool followSoilLayers = true;
            bool useExitCosine = true;
            bool changeMeshPerStage = false;
            bool forFlac = false;
            #endregion
            if (designSection.Axisymm)
            {
                return Flac2DRes.WarningDSAxisymmetric;
            }

            // As get as mesh from each stage
            List<SeepageMesh> seepageMeshes = new List<SeepageMesh>();
            Project project = ServiceLocator.MainModelService.GetProject();
            foreach (Stage stage in designSection.StageList)
            {
                // One mesh per stage, in StageList order; the later per-stage lookups index
                // pathsDs in that same order.
                seepageMeshes.Add(CreateMesh(project, stage, followSoilLayers, useExitCosine, changeMeshPerStage, forFlac));
            }

            StringBuilder title = new StringBuilder();
            seepageMeshes = FormatSeepageMesh(seepageMeshes, forFlac);

            // Clipper2 (polygons union):

            // get all polygons from flac data and do a union of all
            List<PathsD> pathsDs = GetPathsDFromMeshes(seepageMeshes);
            PathsD unionPaths = new PathsD();
            FillRule fillRule = FillRule.NonZero;
            // pathsDs[0] seeds the union, so at least one stage is required; an empty list throws
            // here.
            unionPaths = new PathsD(pathsDs[0]);
            for (int stageIndex = 1; stageIndex < pathsDs.Count; ++stageIndex)
            {
                // Each stage's polygons are merged into the running union with the NonZero fill
                // rule and the shared Clipper2 precision. With three stages this runs twice: stage
                // 0 with stage 1, then that result with stage 2.
                unionPaths = new PathsD(Clipper.Union(unionPaths, pathsDs[stageIndex], fillRule, ModelAnalyzerConstants.PrecisionForClipper2));
            }

            // Attention!
            // it's necessary check if there are duplicateds paths on unionPaths and remove then how check the comments on the function GetUniqueSurfaces
            unionPaths = GetUniqueSurfaces(pathsDs, unionPaths, fillRule);

            // divide the unionPaths with elements: cover, curtains, slabs, surchargs and water
            unionPaths = DividePolygonsByElements(unionPaths, fillRule);

            // Water boundaries cut the polygons only when IncludeWater allows it, after all
            // structural elements have done so.
            if (IncludeWater())
            {
                unionPaths = DividePolygonsByWater(designSection, unionPaths, fillRule);
            }

            // filter the polygons with dry clay
            if (designSection.Stratigraphy.SoilLayers.Where(x=>x.SoilLayerType.Equals(SoilLayerTypeEnum.LENS)).Count()>0)
            {
                unionPaths = FilterPolygons(unionPaths, fillRule);
            }

            // Slab attachment is read from the polygons before they become regions, so it refers
            // to the surfaces as they are at this point.
            int[] indexOfSurfacesSlabAttachedTo = GetIndexOfSurfacesSlabAttachedTo(unionPaths, designSection);

            List<SeepageRegion> regions = GetRegionsFromPathsD(unionPaths, null, forFlac);

            // necessary check if all clipper polygons were transformed in regions
            if(regions.Count != unionPaths.Count)
            {
                GenerateClipperSVG(GetClosedPolygons(unionPaths), "meshWithOpenSurfaces.svg", flac2DInterfacePropertiesTO);

                GetOpenSurfaceMsgForLog(ref title, unionPaths.Count - regions.Count);

                MessageBox.Show(title.ToString(), GlobalRes.Error, MessageBoxButton.OK, MessageBoxImage.Warning);

                return string.Empty;
            }

            // Later steps work on the geometry as rebuilt from the regions, not on the raw Clipper
            // output.
            unionPaths = GetPathsDFromRegions(regions);

            // identify and filter the duplicated polygons with clay dry
            if(designSection.Stratigraphy.SoilLayers.Where(x=> x.SoilLayerType.Equals(SoilLayerTypeEnum.LENS)).Count()>0)
            {
                // The count is kept so regions are rebuilt only when duplicate removal actually
                // dropped a polygon.
                int oldUnionPaths = unionPaths.Count();

                unionPaths = EliminateDuplicatePolygons(unionPaths, fillRule);

                if(oldUnionPaths != unionPaths.Count())
                {
                    regions = GetRegionsFromPathsD(unionPaths, null, forFlac);
                    unionPaths = GetPathsDFromRegions(regions);
                }
            }

            // get the status of surfaceS for each stage -> true if the surface belongs to the stage else false
            List<int[]> surfaceStatusForStage = GetSurfaceStatusPerStage(pathsDs, unionPaths, fillRule);

            // attach the soils on the surfaces from designSection
            Dictionary<int, Tuple<int, int>> soilsAttached = GetIndexesForSoilLayer(pathsDs, unionPaths, surfaceStatusForStage);
            // Soil indexes found per surface are written into the regions, using the stage meshes
            // as the source of the soils.
            AssignSoilFromDictionary(ref regions, soilsAttached, seepageMeshes);

            // tranforming regions in all points and lines list
            List<SeepagePoint> mergedSeepagePoints = new List<SeepagePoint>();
            List<SeepageLine> mergedSeepageLines = new List<SeepageLine>();

            // The order matters: points from structural elements and surface surcharges are
            // inserted before redundant lines are removed and lines are split at inner points, so
            // the split sees every inserted point.
            InsertPointsBaseElements(ref regions, designSection);
            
            CheckAndInsertSurfaceSurchargerPoints(ref regions, designSection);

            RemoveUnnecessaryLines(ref regions);
            SplitLinesByInnerPoints(ref regions, forFlac);

            // Flattens the regions into one shared list of points and one of lines, which is the
            // form GenerateScriptForFlac expects.
            GetPointsAndLinesLists(regions, ref mergedSeepagePoints, ref mergedSeepageLines, true);

            // generate the .dat
            title.Append(GenerateScriptForFlac(flac2DInterfacePropertiesTO, regions, mergedSeepagePoints, mergedSeepageLines, surfaceStatusForStage, indexOfSurfacesSlabAttachedTo));

            // On this path the builder was never written to before the append, so it holds only
            // the script.
            return title.ToString();
        }

        /// <summary>
        /// Runs two passes over the original list and returns a new list. Forward, each polygon
        /// except the last clips the polygons after it; backward, each polygon except the first
        /// clips the ones before it. With A, B, C the pairs are A against B and C, B against C, C
        /// against A and B, then B against A.
        /// </summary>
        private PathsD FilterPolygons(PathsD polygons, FillRule fillRule)
        {
            PathsD unionPaths = new PathsD(polygons);

            for (int index = 0; index < polygons.Count - 1; ++index)
            {
                PathsD droppedPath = new PathsD();
                PathsD newUnion = new PathsD();
                
                PathsD selectedPath = new PathsD();
                selectedPath.Add(polygons.ElementAt(index));

                PathsD pathsToCheck = new PathsD();

                foreach (PathD polygon in polygons.Skip(index + 1))
                {
                    pathsToCheck.Add(polygon);
                }

                // Clipper2 Operations to remove polygons attached to other polygons, then remove these polygons attached to from
                // unionPaths. At the end, always append addition list.

                // Avoid doing an intersection of the polygon with your own path
                DividePolygonsByClipPolygon(pathsToCheck, ref newUnion, ref droppedPath, selectedPath, fillRule);

                // Pieces reported as dropped are taken out of the result and the new pieces are
                // appended, while later iterations still read the unchanged input list.
                foreach (PathD drop in droppedPath)
                {
                    unionPaths.Remove(drop);
                }

                unionPaths.AddRange(newUnion);
            }

            // The backward pass makes later polygons clip earlier ones as well, so the result does
            // not depend on which of two overlapping polygons came first.
            for (int index = polygons.Count - 1; index > 0; --index)
            {
                PathsD droppedPath = new PathsD();
                PathsD newUnion = new PathsD();

                PathsD selectedPath = new PathsD();
                selectedPath.Add(polygons.ElementAt(index));

                PathsD pathsToCheck = new PathsD();

                foreach (PathD polygon in polygons.Take(index))
                {
                    pathsToCheck.Add(polygon);
                }

                // Clipper2 Operations to remove polygons attached to other polygons, then remove these polygons attached to from
                // unionPaths. At the end, always append addition list.

                // avoid doing an intersection of the polygon with your own path
                DividePolygonsByClipPolygon(pathsToCheck, ref newUnion, ref droppedPath, selectedPath, fillRule);

                foreach (PathD drop in droppedPath)
                {
                    unionPaths.Remove(drop);
                }

                unionPaths.AddRange(newUnion);
            }

            // necessary check if the result return overlaps between the polygons
            unionPaths = EliminateUnnecessaryPolygons(unionPaths, fillRule);

            return unionPaths;
        }

        /// <summary>
        /// Polygons with a negative signed area are skipped. Each remaining polygon is checked
        /// against the polygons kept so far, and only the first kept polygon for which
        /// ComparePolygons succeeds is considered.
        /// </summary>
        private PathsD EliminateUnnecessaryPolygons(PathsD polygons, FillRule fillRule)
        {
            PathsD polygonsList = new PathsD();

            foreach (PathD selectedPolygon in polygons)
            {
                // invalid polygon because the coords
                if(Clipper.Area(selectedPolygon) < 0)
                {
                    continue;
                }

                bool hasIntersection = false;
                bool removePolygon = false;

                PathD polygonToRemove = new PathD();

                foreach(PathD resultPolygon in polygonsList)
                {
                    PathD greaterPath = new PathD();
                    
                    double areaResultPolygon = Math.Abs(Clipper.Area(resultPolygon));
                    double areaCurrentPolygon = Math.Abs(Clipper.Area(selectedPolygon));
                    
                    // When areas are equal, the kept polygon is put in polygonToRemove, but the
                    // larger-or-equal branch below still applies, so no kept polygon is removed in
                    // that case.
                    if (areaCurrentPolygon > areaResultPolygon)
                    {
                        greaterPath = new PathD(resultPolygon);
                        polygonToRemove = new PathD(selectedPolygon);
                    }
                    else
                    {
                        greaterPath = new PathD(selectedPolygon);
                        polygonToRemove = resultPolygon;
                    }   

                    // For example, if a kept polygon of area 10 matches a current one of area 4,
                    // the kept one is removed and the current one added. If the current one has
                    // area 10 and the kept one 4, the current one is dropped only when it shares
                    // at least one exact vertex with the kept one.
                    if (ComparePolygons(polygonToRemove, greaterPath)){
                        if (areaCurrentPolygon >= areaResultPolygon)
                        {
                            foreach (PointD point in selectedPolygon)
                            {
                                if (resultPolygon.Where(resultPoint => resultPoint.Equals(point)).Count() > 0)
                                {
                                    hasIntersection = true;
                                }
                            }

                            break;
                        }
                        
                        removePolygon = true;
                        break;
                    }
                }

                // A polygon that matched nothing, or matched without a shared vertex, is always
                // added.
                if (!hasIntersection)
                {
                    if (removePolygon)
                    {
                        polygonsList.Remove(polygonToRemove);
                    }

                    polygonsList.Add(selectedPolygon);
                }
            }
            
            return polygonsList;
        }
        /// <summary>
        /// Keeps the first of any group of duplicates. Two polygons count as duplicates when they
        /// have the same vertex count, ComparePolygons succeeds and their absolute areas are
        /// exactly equal; polygons with a negative signed area are skipped.
        /// </summary>
        private PathsD EliminateDuplicatePolygons(PathsD polygons, FillRule fillRule)
        {
            PathsD polygonsList = new PathsD();

            foreach (PathD selectedPolygon in polygons)
            {
                // invalid polygon because the coords
                if(Clipper.Area(selectedPolygon) < 0)
                {
                    continue;
                }

                bool removePolygon = false;

                foreach(PathD resultPolygon in polygonsList)
                {
                    if (selectedPolygon.Count.Equals(resultPolygon.Count))
                    {
                        double areaResultPolygon = Math.Abs(Clipper.Area(resultPolygon));
                        double areaCurrentPolygon = Math.Abs(Clipper.Area(selectedPolygon));

                        if (ComparePolygons(selectedPolygon, resultPolygon) && areaResultPolygon.Equals(areaCurrentPolygon))
                        {
                            removePolygon = true;
                            break;
                        }

                    }
                }

                if (!removePolygon)
                {
                    polygonsList.Add(selectedPolygon);
                }
            }
            
            return polygonsList;
        }

        /// <summary>
        /// Each cut runs only when its elements exist, in the order walls, slabs, surface
        /// surcharges, then per-stage surcharges; each step receives the output of the step before.
        /// </summary>
        private PathsD DividePolygonsByElements(PathsD polygons, FillRule fillRule)
        {
            DesignSection designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();

            if (ServiceLocator.WallElementService.GetAllWallElementsByDesignSection(designSection).Count > 0)
            {
                polygons = DividePolygonsByWalls(designSection, polygons, fillRule);
            }

            if (designSection.StructuralElementList.OfType<Slab>().Any())
            {
                polygons = DividePolygonsBySlabs(designSection, polygons, fillRule);
            }

            if (designSection.SurfaceSurchargeList.Count > 0)
            {
                polygons = DividePolygonsBySurfaceSurchargers(designSection, polygons, fillRule);
            }

            // Surcharges are stage-dependent, so this cut runs when any single stage includes
            // them.
            if (designSection.StageList.Any(x => x.Surcharges.IncludeSurcharges))
            {
                polygons = DividePolygonsBySurchargers(designSection, polygons, fillRule);
            }

            return polygons;
        }

        /// <summary>
        /// Updates the passed list in place through Remove and AddRange, so the caller's list
        /// object also changes; stages without surcharges are skipped.
        /// </summary>
        private PathsD DividePolygonsBySurchargers(DesignSection designSection, PathsD polygons, FillRule fillRule)
        {
            foreach (Stage stage in designSection.StageList)
            {
                if (!stage.Surcharges.IncludeSurcharges)
                {
                    continue;
                }

                PathsD droppedPath = new PathsD();
                PathsD newUnion = new PathsD();
                PathsD surchargePolygons = GetPolygonsForSurchargePerStage(stage);

                DividePolygonsByClipPolygon(polygons, ref newUnion, ref droppedPath, surchargePolygons, fillRule);

                foreach (PathD drop in droppedPath)
                {
                    polygons.Remove(drop);
                }

                polygons.AddRange(newUnion);
            }

            return polygons;
        }

        /// <summary>
        /// Combines the left-wall and right-wall surcharge rectangles for the stage; with neither
        /// wall enabled the result is empty.
        /// </summary>
        private PathsD GetPolygonsForSurchargePerStage(Stage stage)
        {
            DesignSection designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();

            bool isLeftWallEnabled = designSection.WallLeft != null && designSection.WallLeft.IsEnabled;
            bool isRightWallEnabled = designSection.WallRight != null && designSection.WallRight.IsEnabled;

            PathsD surchargePolygons = new PathsD();

            if (isLeftWallEnabled)
            {
                surchargePolygons.AddRange(GetLeftSurchargePolygons(stage.Surcharges));
            }

            if (isRightWallEnabled)
            {
                surchargePolygons.AddRange(GetRightSurchargePolygons(stage.Surcharges));
            }

            return surchargePolygons;
        }

        /// <summary>
        /// Requires WallLeft to be set, which GetPolygonsForSurchargePerStage checks before
        /// calling.
        /// </summary>
        private PathsD GetLeftSurchargePolygons(Surcharges surcharges)
        {
            PathsD surchargePolygons = new PathsD();
            DesignSection designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();

            bool isRightWallEnabled = designSection.WallRight != null && designSection.WallRight.IsEnabled;

            double xMin = (double)designSection.XMin;
            double xWall = (double)designSection.WallLeft.X;
            // With two walls the left wall's zone ends halfway to the right wall. For walls at X=0
            // and X=20, xLimit is 10; with one wall it is XMax.
            double xLimit = isRightWallEnabled
                ? (designSection.WallLeft.X.Value.Value + designSection.WallRight.X.Value.Value) / 2
                : (double)designSection.XMax;

            // the uphill side depends on the direction of the exit cosine
            bool isUphillOnLeft = (double)designSection.WallLeft.ExitCosine > 0;

            // For xMin=-30, a wall at 0, xLimit=10 and a positive exit cosine, the uphill strip
            // spans -30..0 and the downhill strip spans 0..10. A zero or negative cosine swaps the
            // two strips.
            double uphillStartX = isUphillOnLeft ? xMin : xWall;
            double uphillEndX = isUphillOnLeft ? xWall : xLimit;
            double downhillStartX = isUphillOnLeft ? xWall : xMin;
            double downhillEndX = isUphillOnLeft ? xLimit : xWall;

            PathD uphillPolygon = new PathD();
            // Each rectangle runs from ZMin up to the surcharge elevation, with its vertices
            // listed end-bottom, end-top, start-top, start-bottom.
            uphillPolygon.Add(new PointD(uphillEndX, (double)designSection.ZMin));
            uphillPolygon.Add(new PointD(uphillEndX, (double)surcharges.UphillElevationLeft));
            uphillPolygon.Add(new PointD(uphillStartX, (double)surcharges.UphillElevationLeft));
            uphillPolygon.Add(new PointD(uphillStartX, (double)designSection.ZMin));
            surchargePolygons.Add(uphillPolygon);

            PathD downhillPolygon = new PathD();
            downhillPolygon.Add(new PointD(downhillEndX, (double)designSection.ZMin));
            downhillPolygon.Add(new PointD(downhillEndX, (double)surcharges.DownhillElevationLeft));
            downhillPolygon.Add(new PointD(downhillStartX, (double)surcharges.DownhillElevationLeft));
            downhillPolygon.Add(new PointD(downhillStartX, (double)designSection.ZMin));
            surchargePolygons.Add(downhillPolygon);

            return surchargePolygons;
        }
    }
}
