/*
 * Builds 2D polygons in the X–Z plane for one stage of a design section and uses Clipper2 to
 * intersect soil-layer polygons with narrow probe shapes, with PointXZ.Z mapped onto Clipper's y.
 * Wall rectangles come from the stage's active wall elements, optionally raised to the Zcut quota.
 * Dry zones are rectangles above a water line on one side of a wall. Elevation ranges at a wall or
 * at an x come from intersecting a thin vertical strip with the polygons from
 * GetPolygonsForSoilLayer. Slice and tieback-bond intersections do the same with a given polygon
 * or a thin band around the bond, whose areas give bond lengths per layer.
 */
using System;
using System.Collections.Generic;
using Clipper2Lib;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using static FormulasLibrary.FormulasLibrary;


namespace ParatiePlusModelAnalyzer
{
    /// <summary>
    /// This class allows analizing the soil model.
    /// </summary>
    public static partial class SoilAnalyzer
    {
        #region Wall polygons

        /// <summary>
        /// This method gets bounding polygon for wall.
        /// </summary>
        /// <param name="stage">The stage.</param>
        /// <param name="wall">The wall.</param>
        /// <returns>The points of the polygon of the wall.</returns>
        public static List<PointXZ> GetWallBoundingPolygon(Stage stage, Wall wall)
        {
            // Returned corners go left-top, right-top, right-bottom, left-bottom; GetWallPolygon
            // reads them back by index, so the order and the count of four matter.
            List<PointXZ> pLst = new List<PointXZ>();

            // Starts at MaxValue and only decreases, ending as the lowest ZMin among contributing
            // elements.
            double zTopMax = double.MaxValue;
            // Starts at MinValue and only increases, ending as the highest Z among contributing
            // elements.
            double zBottomMax = double.MinValue;
            double wallWidth = 0;

            var ds = stage.Parent;
            // Stays true unless at least one active element of this wall has a positive height
            // after the Zcut adjustment; this decides the null return.
            bool emptyWall = true;

            // The Zcut quota is used only when the stage has dependent data, Zcut is active and
            // its quota carries a value; otherwise isZcutActive stays false and no clipping
            // happens.
            double topQuotaZCut = double.MinValue;
            bool isZcutActive = false;

            if (ds.AnalysisProperty.StageAnalysisPropertyDependentData != null && ds.AnalysisProperty.StageAnalysisPropertyDependentData.ContainsKey(stage))
            {
                var dependantData = ds.AnalysisProperty.StageAnalysisPropertyDependentData[stage];
                if (dependantData.Zcut.Active && dependantData.Zcut.Quota != null)
                {
                    if (dependantData.Zcut.Quota.Value != null)
                    {
                        topQuotaZCut = dependantData.Zcut.Quota.Value.Value;
                        isZcutActive = true;
                    }
                }
            }
            // Reused per element: index 0 holds the element's Z, index 1 its ZMin.
            var bottoms = new double[2];
            foreach (var strEl in ds.StructuralElementList)
            {
                if (strEl is WallElement wEl)
                {
                    // Only elements that belong to this wall (matched by Id) and are marked active
                    // for this stage contribute.
                    if (wEl.Wall.Id == wall.Id && ds.StageWallElementDependentDataDictionary[wEl][stage].Active == true)
                    {
                        // The width follows the widest section among those met so far.
                        if (ModelAnalyzer.CalculateWallSectionWidth(wEl.Section).Value.Value > wallWidth)
                        {
                            wallWidth = ModelAnalyzer.CalculateWallSectionWidth(wEl.Section).Value.Value;
                        }

                        // Read before the Zcut check, so both elevations can be raised to the cut
                        // quota.
                        bottoms[0] = wEl.Z.Value.Value;
                        bottoms[1] = wEl.ZMin.Value.Value;

                        // Raising both ends to the cut quota trims the part of the element below
                        // the cut. Example: Z=5, ZMin=-10, cut=-3 gives -3..5; Z=-4, ZMin=-10,
                        // cut=-3 gives -3..-3, which has zero height and is skipped.
                        if (isZcutActive)
                        {
                            for (int i = 0; i < 2; i++)
                            {
                                bottoms[i] = Math.Max(bottoms[i], topQuotaZCut);
                            }
                        }

                        // Elements with zero or negative height after clipping leave the extents
                        // unchanged, although their section width was already counted above.
                        if (bottoms[0] - bottoms[1] > 0)
                        {
                            zBottomMax = Math.Max(zBottomMax, bottoms[0]);
                            zTopMax = Math.Min(zTopMax, bottoms[1]);
                            emptyWall = false;
                        }
                    }
                }
                else if (strEl is CombinedWallElement cEl)
                {
                    // Same handling as for WallElement, but the active flag comes from the
                    // combined-element dependent data.
                    if (cEl.Wall.Id == wall.Id && ds.StageCombinedWallElementDependentDataDictionary[cEl][stage].Active == true)
                    {
                        if (ModelAnalyzer.CalculateWallSectionWidth(cEl.Section).Value.Value > wallWidth)
                        {
                            wallWidth = ModelAnalyzer.CalculateWallSectionWidth(cEl.Section).Value.Value;
                        }

                        bottoms[0] = cEl.Z.Value.Value;
                        bottoms[1] = cEl.ZMin.Value.Value;

                        if (isZcutActive)
                        {
                            for (int i = 0; i < 2; i++)
                            {
                                bottoms[i] = Math.Max(bottoms[i], topQuotaZCut);
                            }
                        }

                        if (bottoms[0] - bottoms[1] > 0)
                        {
                            zBottomMax = Math.Max(zBottomMax, bottoms[0]);
                            zTopMax = Math.Min(zTopMax, bottoms[1]);
                            emptyWall = false;
                        }
                    }
                }
            }

            // No contributing element means no rectangle; callers receive null rather than a
            // degenerate polygon.
            if (emptyWall)
            {
                return null;
            }

            // Keeps a minimum width of 0.02 so the rectangle never collapses; for example a 0.015
            // wide section is widened to 0.02, centred on wall.X.
            if (wallWidth * 0.5 < 0.01)
                wallWidth = 0.02;

            pLst.Add(new PointXZ(x: wall.X.Value.Value - wallWidth * 0.5, z: zTopMax));
            pLst.Add(new PointXZ(x: wall.X.Value.Value + wallWidth * 0.5, z: zTopMax));
            pLst.Add(new PointXZ(x: wall.X.Value.Value + wallWidth * 0.5, z: zBottomMax));
            pLst.Add(new PointXZ(x: wall.X.Value.Value - wallWidth * 0.5, z: zBottomMax));

            return pLst;
        }

        /// <summary>
        /// This method gets bounding polygon for wall.
        /// </summary>
        /// <param name="stage">The stage.</param>
        /// <param name="wall">The wall.</param>
        /// <returns>The points of the polygon of the wall.</returns>
        public static PathD GetWallPolygon(Stage stage, Wall wall)
        {
            // Null from the bounding polygon is passed straight through; otherwise the four
            // corners are copied in order with Z becoming Clipper's y.
            List<PointXZ> points = GetWallBoundingPolygon(stage, wall);
            if (points == null)
            {
                return null;
            }

            PathD wallPol = new PathD();
            wallPol.Add(new PointD(x: points[0].X.Value.Value, y: points[0].Z.Value.Value));
            wallPol.Add(new PointD(x: points[1].X.Value.Value, y: points[1].Z.Value.Value));
            wallPol.Add(new PointD(x: points[2].X.Value.Value, y: points[2].Z.Value.Value));
            wallPol.Add(new PointD(x: points[3].X.Value.Value, y: points[3].Z.Value.Value));

            return wallPol;
        }

        #endregion // Wall polygons

        #region Well-Point Polygons

        /// <summary>
        /// This method gets bounding polygon for well-point.
        /// </summary>
        /// <param name="wellPoint">The well-point.</param>
        /// <returns>The polygon for the well-point.</returns>
        public static PathD GetWellPointPolygon(WellPoint wellPoint)
        {
            // Copies the first four bounding points in order into a Clipper path, Z becoming y;
            // the bounding polygon is expected to hold at least four points.
            PathD wellPointPol = new PathD();
            List<PointXZ> wellPointBoundingPolygon = GetWellPointBoundingPolygon(wellPoint);
            wellPointPol.Add(new PointD(x: wellPointBoundingPolygon[0].X.Value.Value, y: wellPointBoundingPolygon[0].Z.Value.Value));
            wellPointPol.Add(new PointD(x: wellPointBoundingPolygon[1].X.Value.Value, y: wellPointBoundingPolygon[1].Z.Value.Value));
            wellPointPol.Add(new PointD(x: wellPointBoundingPolygon[2].X.Value.Value, y: wellPointBoundingPolygon[2].Z.Value.Value));
            wellPointPol.Add(new PointD(x: wellPointBoundingPolygon[3].X.Value.Value, y: wellPointBoundingPolygon[3].Z.Value.Value));
            return wellPointPol;
        }

        #endregion // Well-Point Polygons

        #region Dry zone

        /// <summary>
        /// This method gets the dry zone for the wall.
        /// </summary>
        /// <param name="stage">The stage.</param>
        /// <param name="wall">The wall.</param>
        /// <param name="leftSide">Flag that indicates if the left side of the wall is being considered.</param>
        /// <returns>The points of the polygon of the drzy zone of the wall.</returns>
        public static PathD GetDryZone(Stage stage, Wall wall, bool leftSide)
        {
            // The x range starts as the whole section and is then cut at the wall on the requested
            // side.
            double xMin = stage.Parent.XMin.Value.Value;
            double xMax = stage.Parent.XMax.Value.Value;
            Water water = stage.Water;
            // Two enabled walls change which water line and which x range apply to the side
            // between the walls.
            bool isExcavationWithTwoWalls = stage.Parent.WallLeft != null && stage.Parent.WallLeft.IsEnabled &&
                                            stage.Parent.WallRight != null && stage.Parent.WallRight.IsEnabled;

            if (leftSide)
            {
                xMax = wall.X.Value.Value;
            }
            else
            {
                xMin = wall.X.Value.Value;
            }

            double zTopMax = stage.Parent.ZMax.Value.Value;

            double quotaMin = double.MaxValue;

            bool considerInternalPhreaticLevel = false;
            bool considerWaterLevel = false;
            bool considerExcavation = false;

            // Case table: with two walls, the outer side of either wall and the inner side of each
            // wall use different water parts; with one wall the left side uses the LEFT part and
            // the right side the RIGHT part.
            if (isExcavationWithTwoWalls)
            {
                if (wall.WallPlacement == WallPlacementEnum.LEFT)
                {
                    if (leftSide)
                    {
                        considerInternalPhreaticLevel = true;
                    }
                    else
                    {
                        considerWaterLevel = true;
                        // The inner side of the left wall stops halfway to the right wall.
                        // Example: walls at x=0 and x=10 give the range 0..5.
                        xMax = stage.Parent.WallLeft.X.Value.Value + (stage.Parent.WallRight.X.Value.Value - stage.Parent.WallLeft.X.Value.Value) * 0.5;
                    }
                }
                else
                {
                    if (leftSide)
                    {
                        considerWaterLevel = true;
                        // The inner side of the right wall starts halfway from the left wall, so
                        // the two inner zones meet at the midpoint without overlapping.
                        xMin = stage.Parent.WallLeft.X.Value.Value + (stage.Parent.WallRight.X.Value.Value - stage.Parent.WallLeft.X.Value.Value) * 0.5;
                    }
                    else
                    {
                        considerExcavation = true;
                    }
                }
            }
            else
            {
                if (leftSide)
                {
                    considerInternalPhreaticLevel = true;
                }
                else
                {
                    considerExcavation = true;
                }
            }

            // LEFT and RIGHT parts overwrite quotaMin, so the last matching part wins; MIDDLE,
            // MIDDLE_LEFT and MIDDLE_RIGHT parts keep the lowest elevation among them.
            foreach (WaterLinePart waterLinePart in water.WaterLineParts)
            {
                if ((waterLinePart.WaterLinePartType == WaterLinePartTypeEnum.LEFT & considerInternalPhreaticLevel) == true)
                {
                    quotaMin = waterLinePart.Elevation.Value.Value;
                }
                else if ((waterLinePart.WaterLinePartType == WaterLinePartTypeEnum.RIGHT & considerExcavation) == true)
                {
                    quotaMin = waterLinePart.Elevation.Value.Value;
                }
                else if ((waterLinePart.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE_LEFT ||
                        waterLinePart.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE_RIGHT ||
                        waterLinePart.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE) &
                        considerWaterLevel == true)
                {
                    quotaMin = Math.Min(quotaMin, waterLinePart.Elevation.Value.Value);
                }
            }

            // The rectangle runs from the selected water elevation up to the section's ZMax; when
            // no water part matched, an empty path is returned instead of null.
            var dryZonePoligon = new PathD();
            if (quotaMin < double.MaxValue)
            {
                dryZonePoligon.Add(new PointD(x: xMin, y: quotaMin));
                dryZonePoligon.Add(new PointD(x: xMax, y: quotaMin));
                dryZonePoligon.Add(new PointD(x: xMax, y: zTopMax));
                dryZonePoligon.Add(new PointD(x: xMin, y: zTopMax));
            }

            return dryZonePoligon;
        }

        #endregion // Dry zone

        /// <summary>
        /// This method gets the range of elevations for the soil layer in points in the design section with x = x value of the wall (or equal to a very little different value that wall->X)
        /// </summary>
        /// <param name="stage">The stage.</param>
        /// <param name="soilLayer">The soil layer.</param>
        /// <returns>List of ranges.</returns>
        public static List<Tuple<double, double>> GetElevationsForHorizontalSoilOnWall(Stage stage, SoilLayer soilLayer, Stratigraphy stratigraphy, Wall wall, bool considerTopLine, bool limitToWallHeight = true, bool limitToWallBottom = false, int side = -1)
        {
            // Ranges are the z extents of the pieces cut from the soil-layer polygons by a strip
            // of width 2×tolerance centred on wall.X.
            var designSection = stage.Parent;
            double tolerance = ModelAnalyzerConstants.ToleranceForClipper2;
            PathsD polLst = GetPolygonsForSoilLayer(stage, soilLayer, stratigraphy, considerTopLine);

            if (polLst == null)
                return null;

            // Vertices lying exactly on wall.X are moved by tolerance; the move changes the paths
            // in polLst in place before they go into the intersection.
            if (polLst.Count > 0)
            {
                // If wall.X and soil polygon are almost coincident this sometimes causes problems with the Clipper2 method used to calculate the intersection polygons. So we move de wall a very little distance.
                foreach (var pol in polLst)
                {
                    bool toTheRightSide = false;
                    // With side -1 the direction is chosen per polygon: if any vertex has x below
                    // wall.X, coincident vertices move to larger x, otherwise to smaller x. side 1
                    // forces larger x; any other value forces smaller x.
                    if (side == -1)
                    {
                        for (int i = 0; i < pol.Count; i++)
                        {
                            if (pol[i].x < wall.X.Value.Value)
                            {
                                toTheRightSide = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        toTheRightSide = side == 1;
                    }

                    for (int i = 0; i < pol.Count; i++)
                    {
                        // Only exact equality with wall.X triggers the move; vertices that are
                        // merely close are left where they are.
                        if (pol[i].x == wall.X.Value.Value)
                        {
                            PointD point;

                            if (toTheRightSide)
                                point = new PointD(pol[i].x + tolerance, pol[i].y);
                            else
                                point = new PointD(pol[i].x - tolerance, pol[i].y);

                            // Replacing the vertex at the same index keeps the path's vertex order
                            // and count unchanged.
                            pol.RemoveAt(i);
                            pol.Insert(i, point);
                        }
                    }
                }
            }

            var intersectPolLst = new PathsD();

            // The strip spans the wall's own vertical extension by default;
            // limitToWallHeight=false lifts its top to the section's ZMax while its bottom stays
            // at the wall's lower end.
            var (zMinWall, zMaxWall) = ModelAnalyzer.GetWallExtension(wall, designSection);

            double zMinSelection = zMinWall.Value.Value;
            double zMaxSelection = zMaxWall.Value.Value;

            PathsD selPoligonLst = new PathsD();

            if (!limitToWallHeight)
                zMaxSelection = designSection.ZMax.Value.Value;

            PathD selPoligon = new PathD();
            selPoligon.Add(new PointD(x: wall.X.Value.Value - tolerance, y: zMinSelection));
            selPoligon.Add(new PointD(x: wall.X.Value.Value + tolerance, y: zMinSelection));
            selPoligon.Add(new PointD(x: wall.X.Value.Value + tolerance, y: zMaxSelection));
            selPoligon.Add(new PointD(x: wall.X.Value.Value - tolerance, y: zMaxSelection));
            selPoligonLst.Add(selPoligon);


            var intersectLst = new PathsD();
            // NonZero fill with the shared Clipper2 precision; each separate piece of layer inside
            // the strip becomes its own output path.
            intersectLst = Clipper2Lib.Clipper.Intersect(selPoligonLst, polLst, FillRule.NonZero, ModelAnalyzerConstants.PrecisionForClipper2);
            if (intersectLst.Count > 0)
                intersectPolLst.AddRange(intersectLst);

            // No overlap between the strip and the layer yields null, the same as a missing layer
            // polygon list.
            if (intersectPolLst.Count == 0)
                return null;

            List<Tuple<double, double>> rangesLst = new List<Tuple<double, double>>();
            // One (min, max) tuple per intersection piece, so a layer crossed twice by the strip
            // gives two ranges.
            foreach (var pol in intersectPolLst)
            {
                var minMax = GetMinMaxQuotaForPolygon(pol);
                rangesLst.Add(minMax);
            }

            return rangesLst;
        }

        /// <summary>
        /// Variant of the wall version for an arbitrary x coordinate: no vertices are moved, and
        /// the strip's z range comes from zmin and zmax when they carry values, otherwise from the
        /// section's ZMin and ZMax.
        /// </summary>
        public static List<Tuple<double, double>> GetElevationsForHorizontalSoilAtX(Stage stage, SoilLayer soilLayer, Stratigraphy stratigraphy, PhysicalLength coo, bool considerTopLine, PhysicalLength zmin = null, PhysicalLength zmax = null)
        {
            var designSection = stage.Parent;
            PathsD polLst = GetPolygonsForSoilLayer(stage, soilLayer, stratigraphy, considerTopLine);

            if (polLst == null)
                return null;

            var intersectPolLst = new PathsD();

            // A null PhysicalLength or one with a null Value both fall back to the section limit.
            double zMinSelection = zmin != null && zmin.Value != null ? zmin.Value.Value : designSection.ZMin.Value.Value;
            double zMaxSelection = zmax != null && zmax.Value != null ? zmax.Value.Value : designSection.ZMax.Value.Value;

            PathsD selPoligonLst = new PathsD();

            double tolerance = ModelAnalyzerConstants.ToleranceForClipper2;

            PathD selPoligon = new PathD();
            selPoligon.Add(new PointD(x: coo.Value.Value - tolerance, y: zMinSelection));
            selPoligon.Add(new PointD(x: coo.Value.Value + tolerance, y: zMinSelection));
            selPoligon.Add(new PointD(x: coo.Value.Value + tolerance, y: zMaxSelection));
            selPoligon.Add(new PointD(x: coo.Value.Value - tolerance, y: zMaxSelection));
            selPoligonLst.Add(selPoligon);

            var intersectLst = new PathsD();
            // Returns null when nothing intersects; otherwise one range tuple per intersected
            // piece, computed by GetMinMaxQuotaForPolygon.
            intersectLst = Clipper2Lib.Clipper.Intersect(selPoligonLst, polLst, FillRule.NonZero, ModelAnalyzerConstants.PrecisionForClipper2);
            if (intersectLst.Count > 0)
                intersectPolLst.AddRange(intersectLst);

            if (intersectPolLst.Count == 0)
                return null;

            List<Tuple<double, double>> rangesLst = new List<Tuple<double, double>>();
            foreach (var pol in intersectPolLst)
            {
                var minMax = GetMinMaxQuotaForPolygon(pol);
                rangesLst.Add(minMax);
            }

            return rangesLst;
        }

        #region Slice

        /// <summary>
        /// Intersects the soil layer with the polygon formed by slicePoints in the given order;
        /// returns the intersection paths, or null when either the layer polygons are missing or
        /// nothing overlaps.
        /// </summary>
        public static PathsD GetIntersectionSoilLayerSlice(Stage stage, SoilLayer soilLayer, Stratigraphy stratigraphy, bool considerTopLine, List<PointXZ> slicePoints)
        {
            PathsD soilPolygonLst = GetPolygonsForSoilLayer(stage, soilLayer, stratigraphy, considerTopLine);

            if (soilPolygonLst == null)
                return null;


            PathsD intersectPolLst = new PathsD();

            PathD slicePolygon = new PathD();

            // The slice points are taken as one closed path, Z becoming y; their winding and
            // self-intersections are resolved by the NonZero fill rule in the intersection.
            foreach (var slicePoint in slicePoints)
            {
                slicePolygon.Add(new PointD(slicePoint.X.Value.Value, slicePoint.Z.Value.Value));
            }

            PathsD intersectLst = new PathsD();
            PathsD polLst = new PathsD();
            polLst.Add(slicePolygon);
            intersectLst = Clipper2Lib.Clipper.Intersect(polLst, soilPolygonLst, FillRule.NonZero, ModelAnalyzerConstants.PrecisionForClipper2);
            if (intersectLst.Count > 0)
                intersectPolLst.AddRange(intersectLst);

            if (intersectPolLst.Count == 0)
                return null;

            return intersectLst;
        }

        #endregion // Slice

        /// <summary>
        /// This method calculates the lenght of a bond for each soil layer.
        /// </summary>
        /// <param name="tieback">The tieback.</param>
        /// <param name="stage">The stage.</param>
        /// <param name="stratigraphy">The stratigraphy.</param>
        /// <param name="pStartBond">The bond start point.</param>
        /// <param name="pEndBond">The bond end point.</param>
        /// <returns>List of bond lenghts associated to these soil layers.</returns>
        public static List<Tuple<PhysicalLength, SoilLayer>> NewCreateListForBondLength(TieBack tieback, Stage stage, Stratigraphy stratigraphy, PointXZ pStartBond, PointXZ pEndBond)
        {
            // Approximates, per soil layer, the bond length lying inside it from the area of the
            // thin band intersections.
            List<Tuple<PhysicalLength, SoilLayer>> bondLengthBySoilLayerLst = new List<Tuple<PhysicalLength, SoilLayer>>();
            var bondPoints = new List<PointXZ>() { pStartBond, pEndBond };

            // Layers are enumerated from the section's own stratigraphy, while the stratigraphy
            // argument is the one passed on to the polygon construction.
            foreach (var soil in stage.Parent.Stratigraphy.SoilLayers)
            {
                var intersectPolLst = GetIntersectionSoilLayerTiebackBondLength(tieback, stage, soil, stratigraphy, true, bondPoints);
                if (intersectPolLst != null && intersectPolLst.Count > 0)
                {
                    foreach (PathD intersectPol in intersectPolLst)
                    {
                        double polArea = Clipper.Area(intersectPol);
                        // The band around the bond is 2×0.01 = 0.02 wide, so area divided by that
                        // width approximates the length inside the layer; for example a piece of
                        // area 0.03 gives 1.5. Each piece adds its own tuple, so one layer may
                        // appear more than once.
                        double bondLength = polArea / (0.02); //Approximation. 
                        bondLengthBySoilLayerLst.Add(new Tuple<PhysicalLength, SoilLayer>(new PhysicalLength(bondLength), soil));
                    }
                }
            }

            return bondLengthBySoilLayerLst;
        }

        #region Bonds

        /// <summary>
        /// Builds a rectangle 0.02 wide around the segment from bondPoints[0] to bondPoints[1] and
        /// intersects it with the layer polygons; only the first two points are used.
        /// </summary>
        public static PathsD GetIntersectionSoilLayerTiebackBondLength(TieBack tieback, Stage stage, SoilLayer soilLayer, Stratigraphy stratigraphy, bool considerTopLine, List<PointXZ> bondPoints)
        {
            PathsD soilPolygonLst = GetPolygonsForSoilLayer(stage, soilLayer, stratigraphy, considerTopLine);

            if (soilPolygonLst == null)
                return null;

            PathD bondPolygon = new PathD();
            double dirx = bondPoints[1].X.Value.Value - bondPoints[0].X.Value.Value;
            double dirz = bondPoints[1].Z.Value.Value - bondPoints[0].Z.Value.Value;

            // A zero-length bond has no direction, so no band can be built and the method returns
            // null.
            double dirlength = Math.Sqrt(dirx * dirx + dirz * dirz);
            double radius = 0.01;

            double x0, z0;
            if (dirlength > 0)
            {
                dirx /= dirlength;
                dirz /= dirlength;
                // The offset (radius·dirz, −radius·dirx) is perpendicular to the bond with length
                // radius, putting each edge of the band at 0.01 from the segment.
                x0 = radius * dirz;
                z0 = -radius * dirx;

                int idxP = 0;
                int inc = 1;
                // First pass adds start+offset then end+offset; second pass negates the offset and
                // walks back, adding end−offset then start−offset. Example: (0,0) to (4,0) gives
                // (0,−0.01), (4,−0.01), (4,0.01), (0,0.01).
                for (int i = 0; i < 2; i++)
                {
                    for (int j = 0; j < 2; j++)
                    {
                        bondPolygon.Add(new PointD(x: bondPoints[idxP].X.Value.Value + x0, y: bondPoints[idxP].Z.Value.Value + z0));
                        idxP += inc;
                    }
                    x0 = -x0;
                    z0 = -z0;
                    inc = -1;
                    idxP = 1;
                }

                PathsD intersectLst = new PathsD();

                PathsD intersectPolLst = new PathsD();
                PathsD bondPolLst = new PathsD();
                bondPolLst.Add(bondPolygon);
                // NonZero fill with the shared precision; the pieces returned are those parts of
                // the band lying inside the layer, and their areas feed the bond-length estimate.
                intersectLst = Clipper2Lib.Clipper.Intersect(bondPolLst, soilPolygonLst, FillRule.NonZero, ModelAnalyzerConstants.PrecisionForClipper2);
                if (intersectLst.Count > 0)
                    intersectPolLst.AddRange(intersectLst);

                if (intersectPolLst.Count > 0)
                    return intersectPolLst;
                else
                    return null;
            }
            return null;
        }

        #endregion // Bonds
    }
}
