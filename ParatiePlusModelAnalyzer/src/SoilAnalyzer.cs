/*
 * Works out where soil meets the walls of a design section and builds soil-layer polygons with
 * Clipper2. GetPolygonsForSoilLayer takes a layer's raw polygon and can first trim it to one side
 * of a wall. It then removes the layers returned by GetNextSoils and keeps only what lies under
 * the stage top line. GetPolygonForSoilLayerMinusWall builds on that result: it subtracts the wall
 * bodies, selected well-point entries and dry zones, then turns Clipper points back into PointXZ.
 * The other members give layer elevations at an x, wall-side soil ranges, yes/no soil checks or a
 * minimum friction angle. All members are static and keep no state; they read the stage, its
 * parent design section and its stratigraphy.
 */
using Clipper2Lib;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModelAnalyzer
{
    public static partial class SoilAnalyzer
    {
        /// <summary>
        /// Gets the soil definition on walls by analyzing the design section. Considers if the top line is level and walls are limited by design section.
        /// </summary>
        /// <param name="designSection"></param>
        /// <returns>List of Tuple of Wall, double zMax (elevation on top of wall), double zMin (elevation at bottom of wall), int side (1 left, 2 right).</returns>
        public static List<Tuple<Wall, double, double, int>> GetSoilDefinitionOnWalls(DesignSection designSection)
        {
            // Receives two tuples per enabled wall, one for each side, so the list has zero, two
            // or four entries.
            List<Tuple<Wall, double, double, int>> result = new List<Tuple<Wall, double, double, int>>();
            // These elevations stay at zero when there is no stage or the first stage's top line
            // has no part of the matching type.
            double topLineZLeft = 0, topLineZRight = 0;
            double wallTopZLeft = 0, wallTopZRight = 0;
            if (designSection.StageList.Count > 0)
            {
                // Only the first stage's top line is read. A LEFT part gives the elevation of its
                // last point and a RIGHT part that of its first point. Any other part type sets
                // wallTopZLeft from its first point and wallTopZRight from its last. If several
                // parts share a type, the last one read wins.
                foreach (var subPart in designSection.StageList[0].TopLine.TopLineParts)
                {
                    if (subPart.TopLinePartType == TopLinePartTypeEnum.LEFT)
                    {
                        topLineZLeft = subPart.Points[subPart.Points.Count - 1].Z.Value.Value;
                    }
                    else if (subPart.TopLinePartType == TopLinePartTypeEnum.RIGHT)
                    {
                        topLineZRight = subPart.Points[0].Z.Value.Value;
                    }
                    else
                    {
                        wallTopZRight = subPart.Points[subPart.Points.Count - 1].Z.Value.Value;
                        wallTopZLeft = subPart.Points[0].Z.Value.Value;
                    }
                }
            }
            List<Wall> wallList = new List<Wall>();
            if (designSection.WallLeft != null && designSection.WallLeft.IsEnabled)
            {
                wallList.Add(designSection.WallLeft);
                // Item1 is used as the wall's top elevation and Item2 as its bottom elevation.
                Tuple<PhysicalLength, PhysicalLength> wallExtension = ModelAnalyzer.GetWallExtension(designSection.WallLeft, designSection);
                // Both ends are capped by the ground level on that side. Example: a wall from 0 to
                // -10 with topLineZLeft = -2 gives zMax = -2 and zMin = -10. If the ground lies
                // below the wall bottom, both values fall to the ground level and the range is
                // empty.
                var zMax = Math.Min(topLineZLeft, wallExtension.Item1.Value.Value);
                var zMin = Math.Min(topLineZLeft, wallExtension.Item2.Value.Value);
                var tuple = Tuple.Create(designSection.WallLeft, zMax, zMin, 1);
                result.Add(tuple);

                // On the left wall's right side the ground is the RIGHT top-line part when the
                // left wall stands alone. When both walls exist, it is the first point of the part
                // between them.
                double wallBottom = topLineZRight;
                if (designSection.WallRight != null && designSection.WallRight.IsEnabled)
                {
                    wallBottom = wallTopZLeft;
                }
                zMax = Math.Min(wallBottom, wallExtension.Item1.Value.Value);
                zMin = Math.Min(wallBottom, wallExtension.Item2.Value.Value);
                tuple = Tuple.Create(designSection.WallLeft, zMax, zMin, 2);
                result.Add(tuple);
            }
            if (designSection.WallRight != null && designSection.WallRight.IsEnabled)
            {
                wallList.Add(designSection.WallRight);
                Tuple<PhysicalLength, PhysicalLength> wallExtension = ModelAnalyzer.GetWallExtension(designSection.WallRight, designSection);
                var zMax = Math.Min(topLineZRight, wallExtension.Item1.Value.Value);
                var zMin = Math.Min(topLineZRight, wallExtension.Item2.Value.Value);
                var tuple = Tuple.Create(designSection.WallRight, zMax, zMin, 2);
                result.Add(tuple);

                // Mirrors the left-wall case: with a single right wall its left side uses the LEFT
                // top-line part, and with both walls it uses the last point of the part between
                // them.
                var wallTopZ = topLineZLeft;
                if (designSection.WallLeft != null && designSection.WallLeft.IsEnabled)
                {
                    wallTopZ = wallTopZRight;
                }
                zMax = Math.Min(wallTopZ, wallExtension.Item1.Value.Value);
                zMin = Math.Min(wallTopZ, wallExtension.Item2.Value.Value);
                tuple = Tuple.Create(designSection.WallRight, zMax, zMin, 1);
                result.Add(tuple);
            }

            return result;
        }

        /// <summary>
        /// Returns null when the stratigraphy has no layers. Otherwise it returns the smallest
        /// angle over every layer; on a tie the first value found is kept.
        /// </summary>
        public static PhysicalAngle GetMinFrictionAngleOnWallOnUphillSide(Wall wall, Stage stage, DesignAssumption designAssumption)
        {
            PhysicalAngle result = null;
            foreach (SoilLayer soilLayer in stage.Parent.Stratigraphy.SoilLayers)
            {
                // Clay layers use the critical-state uphill friction angle; every other behaviour
                // uses the ordinary uphill friction angle.
                var frictionAngle = soilLayer.Soil.Behaviour == SoilBehaviourEnum.CLAY ? SoilAnalyzer.GetUphillClayFrictionAngleAtCriticalStateOnWallForStage(stage, wall, soilLayer, designAssumption) : SoilAnalyzer.GetUphillFrictionAngleOnWallForStage(stage, wall, soilLayer, designAssumption);
                if (result == null)
                {
                    result = new PhysicalAngle(frictionAngle);
                }
                else
                {
                    if (frictionAngle < result.Value.Value)
                    {
                        result = new PhysicalAngle(frictionAngle);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the initial default elevations for soil on wall.
        /// </summary>
        public static List<Tuple<double, double>> GetDefaultElevationsForSoilOnWall(Stage stage, SoilLayer soilLayer, Stratigraphy stratigraphy, Wall wall)
        {
            // Delegates with all three boolean flags off and side -1. GetElevationsForSoilOnWall
            // passes all three as true together with the caller's side.
            return GetElevationsForHorizontalSoilOnWall(stage, soilLayer, stratigraphy, wall, false, false, false, -1);
        }

        /// <summary>
        /// Gets the elevations for soil on wall by considering that layers are horizontal.
        /// </summary>
        /// <param name="side">1 left, 2, right</param>
        /// <returns>List of Tuple of zMax and zMin elevations of soil layer top and bottom on wall.</returns>
        public static List<Tuple<double, double>> GetElevationsForSoilOnWall(Stage stage, SoilLayer soilLayer, Stratigraphy stratigraphy, Wall wall, int side = -1)
        {
            return GetElevationsForHorizontalSoilOnWall(stage, soilLayer, stratigraphy, wall, true, true, true, side);
        }

        /// <returns>if from these soilLayers upon elevation zMax if exists in any of these exact x or else null</returns>
        public static double? GetLayerElevationOnX(SoilLayer soilLayer, double x)
        {
            // Stays null for a polyline layer when no segment spans x.
            double? zSoilOnWall = null;
            // Starts at double.MinValue so the first segment covering x always replaces it.
            double zMax = double.MinValue;
            if (soilLayer.SoilLayerType == SoilLayerTypeEnum.HORIZONTAL)
            {
                // A horizontal layer has the same elevation at every x, so x is not used.
                return soilLayer.HorizontalElevation.Value.Value;
            }
            else if (soilLayer.SoilLayerType == SoilLayerTypeEnum.POLYLINE)
            {
                Int32 numberOfSubLinesAtX = 0;

                // Every segment whose x range includes x, ends included, contributes, and the
                // highest elevation wins. So when two segments meet at a vertex at x, or the
                // polyline folds back over x, the topmost value is returned.
                for (Int32 i = 0; i < soilLayer.Points.Count - 1; i++)
                {
                    PointXZ subPointXZLeft = soilLayer.Points[i];
                    PointXZ subPointXZRight = soilLayer.Points[i + 1];
                    double minX = Math.Min(subPointXZLeft.X.Value.Value, subPointXZRight.X.Value.Value);
                    double maxX = Math.Max(subPointXZLeft.X.Value.Value, subPointXZRight.X.Value.Value);
                    double xDiff = subPointXZRight.X.Value.Value - subPointXZLeft.X.Value.Value;
                    if ((x >= minX) && (x <= maxX))
                    {
                        // A vertical segment has no single elevation at x, and interpolating would
                        // divide by zero, so its higher end is taken.
                        if (Math.Abs(xDiff) == 0)
                        {
                            zMax = Math.Max(zMax, Math.Max(subPointXZLeft.Z.Value.Value, subPointXZRight.Z.Value.Value));
                        }
                        else
                        {
                            // Linear interpolation along the segment. Example: points (0,10) and
                            // (4,6) at x = 1 give 10 + 1·(6−10)/4 = 9. Because xDiff is signed,
                            // the order of the points does not matter.
                            zMax = Math.Max(zMax, subPointXZLeft.Z.Value.Value + ((x - subPointXZLeft.X.Value.Value) * (subPointXZRight.Z.Value.Value - subPointXZLeft.Z.Value.Value) / xDiff));
                        }

                        numberOfSubLinesAtX++;
                    }
                }

                if (numberOfSubLinesAtX > 0)
                {
                    zSoilOnWall = zMax;
                }

                return zSoilOnWall;
            }
            else if (soilLayer.SoilLayerType == SoilLayerTypeEnum.POLYLINE)
            {
                for (Int32 i = 0; i < soilLayer.Points.Count - 1; i++)
                {
                    PointXZ subPointXZLeft = soilLayer.Points[i];
                    PointXZ subPointXZRight = soilLayer.Points[i + 1];

                    if (subPointXZLeft.X.Value.Value <= x)
                    {
                        if (subPointXZRight.X.Value.Value >= x)
                        {
                            if (subPointXZLeft.Z.Value.Value == subPointXZRight.Z.Value.Value)
                            {
                                zSoilOnWall = subPointXZLeft.Z.Value.Value;
                                break;
                            }
                            else if (subPointXZLeft.X.Value.Value == x)
                            {
                                zSoilOnWall = subPointXZLeft.Z.Value.Value;
                                break;
                            }
                            else if (subPointXZRight.X.Value.Value == x)
                            {
                                zSoilOnWall = subPointXZRight.Z.Value.Value;
                                break;
                            }
                           
                            double zAt = ZOnLine(subPointXZLeft, subPointXZRight, x);
                            zSoilOnWall = zAt;
                            break;
                        }
                    }
                }
            }

            return zSoilOnWall;
        }


        /// <summary>
        /// Get polygon of soil minus wall (could have arch, etc)
        /// </summary>
        /// <param name="wall">considered wall</param>
        /// <param name="leftSide">considered side of wall</param>
        /// <returns>first list is outer bound, further lists are holes in the soil</returns>
        public static List<List<PointXZ>> GetPolygonForSoilLayerMinusWall(Stage stage, SoilLayer soilLayer, Wall wall, bool leftSide, bool removeWellpointsToo = false)
        {
            // Calls the full overload with dry-zone removal off and walls taken into account.
            return GetPolygonForSoilLayerMinusWall(stage, soilLayer, wall, leftSide, removeWellpointsToo, false, false);
        }


        /// <summary>
        /// Subtracts the bodies of both enabled walls, whatever wall is passed. The wall argument
        /// and leftSide only choose the region in which the layer is first trimmed.
        /// </summary>
        public static List<List<PointXZ>> GetPolygonForSoilLayerMinusWall(Stage stage, SoilLayer soilLayer, Wall wall, bool leftSide, bool removeWellpointsToo, bool removeDryZone = false, bool ignoreWall = false)
        {
            DesignSection designSection = stage.Parent;
            // This result is already limited to the chosen side of the wall and to the area under
            // the top line. It is null when nothing of the layer remains there.
            PathsD polygonsForSoilLayer = GetPolygonsForSoilLayer(stage, soilLayer, designSection.Stratigraphy, true, wall, leftSide);
            PathsD result = new PathsD();

            if (polygonsForSoilLayer == null)
            {
                return null;
            }

            PathsD differenceClip = new PathsD();
            PathD wallPolygonLeft = null;
            PathD wallPolygonRight = null;
            // With ignoreWall set, no wall polygon is built, so the layer goes on unchanged apart
            // from the optional well-point and dry-zone steps.
            if (!ignoreWall)
            {
                if (designSection.WallLeft != null && designSection.WallLeft.IsEnabled)
                {
                    wallPolygonLeft = GetWallPolygon(stage, designSection.WallLeft);
                }
                if (designSection.WallRight != null && designSection.WallRight.IsEnabled)
                {
                    wallPolygonRight = GetWallPolygon(stage, designSection.WallRight);
                }
            }

            // When no wall is subtracted, Clipper is not called and the polygons pass through as
            // they are.
            if ((wallPolygonLeft == null) && (wallPolygonRight == null))
            {
                result = polygonsForSoilLayer;
            }
            else
            {
                if (wallPolygonLeft != null)
                {
                    differenceClip.Add(wallPolygonLeft);
                }
                if (wallPolygonRight != null)
                {
                    differenceClip.Add(wallPolygonRight);
                }

                // A wall can lie fully inside the soil, so the difference may contain holes as
                // well as outer bounds.
                result = Clipper.Difference(polygonsForSoilLayer, differenceClip, FillRule.NonZero, ModelAnalyzerConstants.PrecisionForClipper2);

                if (result == null)
                {
                    return null;
                }
            }

            if (removeWellpointsToo)
            {
                if (stage.Water != null)
                {
                    if (stage.Water.WellPointList != null)
                    {
                        foreach (var point in stage.Water.WellPointList)
                        {
                            // Only enabled entries whose IsWellPoint flag is false are cut out.
                            // Each one is subtracted in turn from the running result.
                            if (point.IsEnabled && !point.IsWellPoint)
                            {
                                differenceClip = new PathsD { GetWellPointPolygon(point) };
                                result = Clipper.Difference(result, differenceClip, FillRule.NonZero, ModelAnalyzerConstants.PrecisionForClipper2);
                                if (result == null)
                                {
                                    return null;
                                }
                            }
                        }
                    }
                }
            }

            PathsD finalResults = new PathsD();
            // Dry zones are removed only when the caller asks for it and the stage has a
            // filtration property. Each polygon is clipped separately and all the pieces are
            // gathered into finalResults.
            if (stage.Water != null && stage.Water.FiltrationProperty != null && removeDryZone)
            {
                foreach (var one in result)
                {
                    // Take out the dry zone
                    PathsD toClip = new PathsD();
                    toClip.Add(one);
                    var drySubtractions = new PathsD();
                    PathD dry;
                    if (stage.Water.FiltrationProperty.UseLeftHorizontalCondition)
                    {
                        // The left condition uses the left wall and falls back to the right wall
                        // when the left one is missing or disabled. It passes true as the third
                        // argument of GetDryZone.
                        Wall selectedWall = designSection.WallLeft == null || !designSection.WallLeft.IsEnabled
                            ? designSection.WallRight
                            : designSection.WallLeft;
                        dry = SoilAnalyzer.GetDryZone(stage, selectedWall, true);
                        drySubtractions.Add(dry);
                    }


                    if (stage.Water.FiltrationProperty.UseRightHorizontalCondition)
                    {
                        // The right condition mirrors the left one: it uses the right wall, falls
                        // back to the left wall, and passes false.
                        Wall selectedWall = designSection.WallRight == null || !designSection.WallRight.IsEnabled
                            ? designSection.WallLeft
                            : designSection.WallRight;
                        dry = SoilAnalyzer.GetDryZone(stage, selectedWall, false);
                        drySubtractions.Add(dry);
                    }

                    // The middle condition applies only when both walls are enabled. It subtracts
                    // the zone from the left wall with false and the zone from the right wall with
                    // true.
                    if (designSection.WallLeft != null && designSection.WallLeft.IsEnabled && designSection.WallRight != null &&
                        designSection.WallRight.IsEnabled && stage.Water.FiltrationProperty.UseMiddleHorizontalCondition)
                    {
                        PathD leftDry = SoilAnalyzer.GetDryZone(stage, designSection.WallLeft, false);
                        PathD rightDry = SoilAnalyzer.GetDryZone(stage, designSection.WallRight, true);
                        drySubtractions.Add(leftDry);
                        drySubtractions.Add(rightDry);
                    }


                    PathsD finalResult = new PathsD();
                    // Every dry zone collected for this polygon is subtracted in a single Clipper
                    // call.
                    finalResult = Clipper.Difference(toClip, drySubtractions, FillRule.NonZero, ModelAnalyzerConstants.PrecisionForClipper2);
                    if (finalResult != null)
                    {
                        finalResults.AddRange(finalResult);
                    }
                }

                result = finalResults;
            }

            // Clipper's y coordinate becomes the Z of each PointXZ, so paths keep Clipper's order
            // of outer bounds and holes.
            var resultOfPolygon = new List<List<PointXZ>>();
            foreach (var subResult in result)
            {
                List<PointXZ> list = new List<PointXZ>();
                foreach (var p in subResult)
                {
                    list.Add(new PointXZ(p.x, p.y));
                }
                resultOfPolygon.Add(list);
            }

            return resultOfPolygon;
        }

        /// <summary>
        /// Builds a rectangle spanning the full height of the section, from ZMax down to ZMin.
        /// Across, it runs from the wall to the section edge on the chosen side. Between two walls
        /// it stops at their midpoint instead. Example: walls at x = 0 and x = 10, left wall,
        /// leftSide false gives x from 0 to 5.
        /// </summary>
        private static PathD GetRegionOfInterest(Stage stage, Wall wall, bool leftSide)
        {
            DesignSection designSection = stage.Parent;

            double xMax, xMin;
            if (wall.WallPlacement == WallPlacementEnum.LEFT)
            {
                xMin = designSection.XMin.Value.Value;
                if ((designSection.WallRight != null) && (designSection.WallRight.IsEnabled))
                {
                    // With two enabled walls, the left wall's region stops halfway between them,
                    // so each wall claims only its own half of the excavation.
                    xMax = designSection.WallLeft.X.Value.Value + (designSection.WallRight.X.Value.Value - designSection.WallLeft.X.Value.Value) * 0.50;
                }
                else
                {
                    xMax = designSection.XMax.Value.Value;
                }
            }
            else
            {
                xMax = designSection.XMax.Value.Value;
                if ((designSection.WallLeft != null) && (designSection.WallLeft.IsEnabled))
                {
                    xMin = designSection.WallLeft.X.Value.Value + (designSection.WallRight.X.Value.Value - designSection.WallLeft.X.Value.Value) * 0.50;
                }
                else
                {
                    xMin = designSection.XMin.Value.Value;
                }
            }
            double zMax = designSection.ZMax.Value.Value;
            double zMin = designSection.ZMin.Value.Value;

            // The side flag then pins one edge to the wall's x. The other edge stays at the
            // section boundary or at the midpoint between walls.
            if (leftSide)
            {
                xMax = wall.X.Value.Value;
            }
            else
            {
                xMin = wall.X.Value.Value;
            }

            // Vertices run top-left, bottom-left, bottom-right, top-right.
            PathD result = new PathD();
            result.Add(new PointD(xMin, zMax));
            result.Add(new PointD(xMin, zMin));
            result.Add(new PointD(xMax, zMin));
            result.Add(new PointD(xMax, zMax));

            return result;
        }

        /// <summary>
        /// Are there soils on one side of the wall?
        /// </summary>
        /// <param name="uphill">which side of wall uphill or downhill</param>
        public static bool IsSoilOnOneSideOfWall(Wall wall, AnalysisSoilLayer analysisSoilLayer, bool uphill = true)
        {
            // Layers that are not polylines are treated as present on both sides.
            if (analysisSoilLayer.SoilLayer.SoilLayerType != SoilLayerTypeEnum.POLYLINE)
            {
                return true;
            }

            bool haveSoilOnLeft = false;
            bool haveSoilOnRight = false;

            foreach (var p in analysisSoilLayer.SoilLayer.Points)
            {
                // Points lying exactly at the wall's x count for neither side.
                if (p.X < wall.X)
                {
                    haveSoilOnLeft = true;
                }
                else if (p.X > wall.X)
                {
                    haveSoilOnRight = true;
                }
                if (haveSoilOnLeft && haveSoilOnRight)
                {
                    break;
                }
            }

            // A layer with points on both sides always qualifies. Otherwise the sign of ExitCosine
            // picks the uphill side: left when positive, right when zero or negative. With uphill
            // false, a one-sided layer and a layer with no points both return false.
            if (haveSoilOnLeft && haveSoilOnRight)
            {
                return true;
            }
            else
            {
                if ((double)wall.ExitCosine > 0) // + exit cosine means exit is to the right and entry is to the left
                {
                    if (uphill && haveSoilOnLeft)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }

                }
                else
                {
                    if (uphill && haveSoilOnRight)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }

                }
            }
        }

        public static bool IsSoilPervious(Stage stage)
        {
            // Only reads the seismic option flag of the stage's design section; nothing about the
            // soils themselves is examined.
            return stage.Parent.SeismicOptions.IsWaterPerviousSoil;
        }

        /// <summary>
        /// Checks the various soil definitions to check IsDrained bool to see is there a clay beihaviour and it is drained
        /// </summary>
        public static bool HasDrainedClay(Project project)
        {
            // Stops at the first match. Modified soils are looked at only for layers whose base
            // soil is clay with a behaviour other than drained.
            foreach (DesignSection designSection in project.DesignSectionList)
            {
                foreach (SoilLayer soilLayer in designSection.Stratigraphy.SoilLayers)
                {
                    if (soilLayer.Soil.Behaviour == SoilBehaviourEnum.CLAY)
                    {
                        if (soilLayer.Soil.ClayBehaviour == SoilClayBehaviourEnum.DRAINED)
                        {
                            return true;
                        }
                        else
                        {
                            // The layer's position in SoilLayers is used to pick the matching
                            // entry from each dependent-data list. So these lists are expected to
                            // follow the same layer order.
                            int index = designSection.Stratigraphy.SoilLayers.IndexOf(soilLayer);
                            foreach (var data in designSection.StageSoilLayerStageDependentData)
                            {
                                SoilLayerStageDependentData dependentLayer = data.Value.ElementAt(index);
                                // Any of the four modified soils, left or right and drive or
                                // resistant, that is set and drained makes the project count as
                                // having drained clay.
                                if (dependentLayer.ModifiedSoilLeftDrive != null && dependentLayer.ModifiedSoilLeftDrive.ClayBehaviour == SoilClayBehaviourEnum.DRAINED ||
                                    dependentLayer.ModifiedSoilLeftResistant != null && dependentLayer.ModifiedSoilLeftResistant.ClayBehaviour == SoilClayBehaviourEnum.DRAINED ||
                                    dependentLayer.ModifiedSoilRightDrive != null && dependentLayer.ModifiedSoilRightDrive.ClayBehaviour == SoilClayBehaviourEnum.DRAINED ||
                                    dependentLayer.ModifiedSoilRightResistant != null && dependentLayer.ModifiedSoilRightResistant.ClayBehaviour == SoilClayBehaviourEnum.DRAINED)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns null whenever a step leaves nothing: outside the wall region, fully covered by
        /// later layers, or entirely above the top line.
        /// </summary>
        public static PathsD GetPolygonsForSoilLayer(Stage stage, SoilLayer soilLayer, Stratigraphy stratigraphy, bool considerTopLine = true, Wall wall = null, bool leftSide = false)
        {
            DesignSection designSection = stage.Parent;

            PathsD result = new PathsD();
            // This is the layer's whole polygon across the section, before any trimming.
            PathD polygonForSoilLayer = GetPolygonForSoilLayer(soilLayer, designSection);
            result.Add(polygonForSoilLayer);

            if (wall != null)
            {
                PathsD roi = new PathsD();
                roi.Add(GetRegionOfInterest(stage, wall, leftSide));

                // This intersection uses the metre precision constant, while the other Clipper
                // calls here use PrecisionForClipper2.
                result = Clipper.Intersect(result, roi, FillRule.NonZero, ModelAnalyzerConstants.PrecisionForClipper2inMeter);

                if (result.Count == 0)
                {
                    return null;
                }
            }


            //get polygon difference stuff
            var nextSoils = GetNextSoils(soilLayer, stratigraphy);
            PathsD resultWithoutNextSoil = new PathsD();
            if (nextSoils.Count > 0)
            {
                var differenceWithNextLayer = new PathsD();
                foreach (var pD1 in result)
                {
                    differenceWithNextLayer.Add(pD1);
                }
                //do not consider top line for next soil
                foreach (var nextSoil in nextSoils)
                {
                    PathD nextSoilPolygonForSoilLayer = GetPolygonForSoilLayer(nextSoil, designSection);
                    var pDToSubtract = new PathsD();
                    pDToSubtract.Add(nextSoilPolygonForSoilLayer);
                    // Later layers are subtracted one after another, so the part of this layer
                    // they overlap is dropped and each point of ground belongs to one layer only.
                    differenceWithNextLayer = Clipper.Difference(differenceWithNextLayer, pDToSubtract, FillRule.NonZero, ModelAnalyzerConstants.PrecisionForClipper2);
                }
                if (differenceWithNextLayer.Count == 0)
                {
                    return null;
                }
                resultWithoutNextSoil = differenceWithNextLayer;
            }
            else
            {
                //Create a copy, because let's still have one more Clipper op for later below
                foreach (var pD1 in result)
                {
                    resultWithoutNextSoil.Add(pD1);
                }
            }

            PathsD differenceAfterResultOfNextSoil = new PathsD();
            if (considerTopLine)
            {
                //consider only the polygon below the top line
                PathsD pD = new PathsD();
                // The top line is taken from the given stage, so the same layer can give different
                // polygons from one stage to the next.
                pD.Add(GetPolygonForEntireTopLine(stage));
                differenceAfterResultOfNextSoil = Clipper.Intersect(resultWithoutNextSoil, pD, FillRule.NonZero, ModelAnalyzerConstants.PrecisionForClipper2);
                if (differenceAfterResultOfNextSoil.Count == 0)
                {
                    return null;
                }
                return differenceAfterResultOfNextSoil;
            }
            else
            {
                return resultWithoutNextSoil;
            }
        }


        /// <summary>
        /// Builds a rectangle from the bottom to the top elevation, centred on the entry's x. A
        /// width under 0.02 is raised to 0.02, so the half-width is never below 0.01. Example:
        /// width 0.01 has half-width 0.005 &lt; 0.01 and becomes x ± 0.01. Vertices run
        /// bottom-left, bottom-right, top-right, top-left.
        /// </summary>
        public static List<PointXZ> GetWellPointBoundingPolygon(WellPoint wellPoint)
        {
            List<PointXZ> result = new List<PointXZ>();
            var z1 = wellPoint.BottomElevation.Value.Value;
            var z2 = wellPoint.TopElevation.Value.Value;
            var width = wellPoint.Width.Value.Value;
            if ((width * 0.50) < 0.01)
            {
                width = 0.02;
            }

            result.Add(new PointXZ(wellPoint.X.Value.Value - width * 0.50, z1));
            result.Add(new PointXZ(wellPoint.X.Value.Value + width * 0.50, z1));
            result.Add(new PointXZ(wellPoint.X.Value.Value + width * 0.50, z2));
            result.Add(new PointXZ(wellPoint.X.Value.Value - width * 0.50, z2));

            return result;
        }

    }
}
