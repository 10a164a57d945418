/*
 * Static geometry and lookup helpers that relate a wall to the ground profile and to the analysis
 * soil layers of its design section. The profile helpers take a top line part and extend it
 * sideways to four times the section width. The side is picked by the sign of the wall's
 * ExitCosine and an uphill flag. They then either clip the extended shape against a polygon with
 * Clipper2 or intersect a straight line from the wall with its segments. The layer helpers choose
 * the left or right analysis stratigraphy from the wall placement, keep layers flagged Used, and
 * turn consecutive elevations into bottom and top ranges. The excavation lookup caps an excavation
 * elevation at the highest element of the wall and finds the soil layer whose range on the wall
 * contains it.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;
using System;
using System.Linq;
using Clipper2Lib;

namespace ParatiePlusModelAnalyzer
{
    public static partial class SoilAnalyzer
    {

        /// <summary>
        /// Returns true when some area of the polygon built from the top line part is left after
        /// subtracting betaPolygon, and false only when betaPolygon covers all of it. The polygon
        /// follows the profile raised by the Clipper2 tolerance, then comes back along a horizontal
        /// line one tolerance below the first or last profile point, reaching out to minus or plus
        /// maxConsideretWidth.
        /// </summary>
        public static bool BetaPolygonIntersectTopLinePolygon(DesignSection designSection, TopLinePart topLinePart, PathD betaPolygon, Wall wall, bool uphill)
        {
            PathD largePolygon = new PathD();
            // Horizontal reach used in place of infinity: four times the section width, so XMin 0
            // and XMax 10 give 40, placed at -40 or +40.
            double maxConsideretWidth = 4 * (designSection.XMax.Value.Value - designSection.XMin.Value.Value);

            // Raising the profile and lowering the closing line by this tolerance gives the
            // polygon non-zero height even where the profile is flat and the closing line would
            // otherwise lie on it.
            var delta = ModelAnalyzerConstants.ToleranceForClipper2;

            foreach (PointXZ point in topLinePart.Points)
            {
                largePolygon.Add(new PointD(point.X.Value.Value, point.Z.Value.Value + delta));
            }
            // Same test that prepends a far point in GetIntersectionPointBetaLineTopLine; an
            // ExitCosine of exactly zero falls to the else branch here.
            if ((uphill && wall.ExitCosine.Value.Value > 0) || (!uphill && wall.ExitCosine.Value.Value < 0))
            {
                // Close towards negative x at the first point's elevation: down from the last
                // point, then out to -maxConsideretWidth; the closing edge of the path returns to
                // the first profile point.
                largePolygon.Add(new PointD(topLinePart.Points[topLinePart.Points.Count - 1].X.Value.Value, topLinePart.Points[0].Z.Value.Value - delta));
                largePolygon.Add(new PointD(-maxConsideretWidth, topLinePart.Points[0].Z.Value.Value - delta));
            }
            else
            {
                // Close towards positive x at the last point's elevation instead: out to
                // +maxConsideretWidth, then back to the first point's x.
                largePolygon.Add(new PointD(maxConsideretWidth, topLinePart.Points[topLinePart.Points.Count - 1].Z.Value.Value - delta));
                largePolygon.Add(new PointD(topLinePart.Points[0].X.Value.Value, topLinePart.Points[topLinePart.Points.Count - 1].Z.Value.Value - delta));
            }

            PathsD solutionPolygons = new PathsD();

            var subj = new PathsD();
            subj.Add(largePolygon);

            var clip = new PathsD();
            clip.Add(betaPolygon);

            // NonZero filling at the configured precision; the result holds each piece of the
            // profile polygon lying outside betaPolygon.
            solutionPolygons = Clipper.Difference(subj, clip, FillRule.NonZero, ModelAnalyzerConstants.PrecisionForClipper2);  //Critica l'esclusione del clipping topline precedente rispetto al  betapolygon

            // Any remaining piece counts, however small.
            if (solutionPolygons.Count > 0)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Intersects the line z = coeffAngBetaLine·(x − wall X) + bottomAnalysisSoilLayer, which
        /// passes through the wall at the layer bottom, with the segments of the top line part
        /// extended by a far point. Segments are scanned forward or backward depending on
        /// ExitCosine and uphill, and the first segment whose intersection passes its range test
        /// gives the result.
        /// </summary>
        public static PointXZ GetIntersectionPointBetaLineTopLine(DesignSection designSection, TopLinePart topLinePart, Wall wall, double bottomAnalysisSoilLayer, double coeffAngBetaLine, bool uphill)
        {
            List<PointXZ> topLinePoints = new List<PointXZ>();
            double maxConsideretWidth = 4 * (designSection.XMax.Value.Value - designSection.XMin.Value.Value);
            double wallX = wall.X.Value.Value;
            double analysisSoilLayerBottom = bottomAnalysisSoilLayer;

            // Stays null only when the extended profile has fewer than two points, for example a
            // single-point part with ExitCosine exactly zero, because then no segment is tested.
            PointXZ intersectionPoint = null;
            // Prepend a far point at the first elevation so the scan also covers a flat
            // continuation of the ground before the first point.
            if ((uphill && wall.ExitCosine.Value.Value > 0) || (!uphill && wall.ExitCosine.Value.Value < 0))
            {
                topLinePoints.Add(new PointXZ(-maxConsideretWidth, topLinePart.Points[0].Z.Value.Value));
            }
            foreach (PointXZ point in topLinePart.Points)
            {
                topLinePoints.Add(point);
            }
            // The complementary condition appends a far point on the positive side; with
            // ExitCosine exactly zero neither point is added and the backward scan below is used.
            if ((uphill && wall.ExitCosine.Value.Value < 0) || (!uphill && wall.ExitCosine.Value.Value > 0))
            {
                topLinePoints.Add(new PointXZ(maxConsideretWidth, topLinePart.Points[topLinePart.Points.Count - 1].Z.Value.Value));
            }


            // Forward scan from the first segment; the else branch scans backward from the last
            // one.
            if ((uphill && wall.ExitCosine.Value.Value < 0) || (!uphill && wall.ExitCosine.Value.Value > 0))//Cerco il primo punto in cui la taglio
            {
                for (int i = 0; i < topLinePoints.Count - 1; i++)
                {
                    bool flag = true;
                    // Vertical segment: evaluate the line at that x and accept unless the result
                    // is above both or below both endpoints, so a hit exactly on an endpoint
                    // counts.
                    if (topLinePoints[i + 1].X.Value.Value == topLinePoints[i].X.Value.Value)
                    {
                        double x = topLinePoints[i].X.Value.Value;
                        double z = coeffAngBetaLine * (x - wall.X.Value.Value) + bottomAnalysisSoilLayer;
                        intersectionPoint = new PointXZ(x, z);
                        if ((intersectionPoint.Z.Value.Value < topLinePoints[i].Z.Value.Value && intersectionPoint.Z.Value.Value < topLinePoints[i + 1].Z.Value.Value) ||
                            (intersectionPoint.Z.Value.Value > topLinePoints[i].Z.Value.Value && intersectionPoint.Z.Value.Value > topLinePoints[i + 1].Z.Value.Value))
                        {
                            flag = false;
                        }
                    }
                    else
                    {
                        //per il rasante
                        double coeffAngTopLinePart = (topLinePoints[i + 1].Z.Value.Value - topLinePoints[i].Z.Value.Value) / (topLinePoints[i + 1].X.Value.Value - topLinePoints[i].X.Value.Value);
                        // Slope and intercept of the segment's line, z = coeffAngTopLinePart·x +
                        // originOrdinateTopLinePart.
                        double originOrdinateTopLinePart = topLinePoints[i].Z.Value.Value - coeffAngTopLinePart * topLinePoints[i].X.Value.Value;

                        //il punto di intersezione con la retta tra i due punti del rasante va trovato a partire dall'intersezione tra il rasante e il prolungamento della piastra nella direzione di uscita dalla paratia
                        double x = (analysisSoilLayerBottom - coeffAngBetaLine * wallX - originOrdinateTopLinePart) / (coeffAngTopLinePart - coeffAngBetaLine);
                        // The x above comes from equating the two lines: k(x − wallX) + bottom =
                        // m·x + q gives x = (bottom − k·wallX − q)/(m − k). Example: wall at x 0,
                        // bottom −5, k 1 and a flat segment from (2,0) to (8,0) give x = −5/−1 = 5
                        // and the point (5,0), which the horizontal test accepts.
                        double z = coeffAngTopLinePart * x + originOrdinateTopLinePart;
                        intersectionPoint = new PointXZ(x, z);
                        // Horizontal segment: only x can tell whether the point lies on it, so
                        // reject when x is beyond both endpoints.
                        if (topLinePoints[i + 1].Z.Value.Value == topLinePoints[i].Z.Value.Value)
                        {
                            if ((intersectionPoint.X.Value.Value < topLinePoints[i].X.Value.Value && intersectionPoint.X.Value.Value < topLinePoints[i + 1].X.Value.Value) ||
                                (intersectionPoint.X.Value.Value > topLinePoints[i].X.Value.Value && intersectionPoint.X.Value.Value > topLinePoints[i + 1].X.Value.Value))
                            {
                                flag = false;
                            }
                        }
                        else if (coeffAngTopLinePart < 0)
                        {
                            // Falling segment: the point lies on the segment's line, so being left
                            // of point i with a higher z, or right of point i+1 with a lower z,
                            // means it is outside the segment when the points run in increasing x.
                            if ((intersectionPoint.X.Value.Value < topLinePoints[i].X.Value.Value && intersectionPoint.Z.Value.Value > topLinePoints[i].Z.Value.Value) ||
                                (intersectionPoint.X.Value.Value > topLinePoints[i + 1].X.Value.Value && intersectionPoint.Z.Value.Value < topLinePoints[i + 1].Z.Value.Value))
                            {
                                flag = false;
                            }
                        }
                        else
                        {
                            // Rising segment: the same outside test with the z comparisons
                            // reversed.
                            if ((intersectionPoint.X.Value.Value < topLinePoints[i].X.Value.Value && intersectionPoint.Z.Value.Value < topLinePoints[i].Z.Value.Value) ||
                                (intersectionPoint.X.Value.Value > topLinePoints[i + 1].X.Value.Value && intersectionPoint.Z.Value.Value > topLinePoints[i + 1].Z.Value.Value))
                            {
                                flag = false;
                            }
                        }
                    }
                    // Stop at the first accepted segment; if none is accepted the loop ends with
                    // intersectionPoint holding the candidate from the last segment tested, so a
                    // non-null result does not by itself mean a segment was hit.
                    if (flag)
                    {
                        break;
                    }
                }
            }
            else
            {
                // Backward scan: the same tests on the segment from point i−1 to point i, starting
                // with the last segment, so the hit nearest the end of the extended profile is
                // found first.
                for (int i = topLinePoints.Count - 1; i > 0; i--)
                {
                    bool flag = true;
                    if (topLinePoints[i - 1].X.Value.Value == topLinePoints[i].X.Value.Value)
                    {
                        double x = topLinePoints[i].X.Value.Value;
                        double z = coeffAngBetaLine * (x - wall.X.Value.Value) + bottomAnalysisSoilLayer;
                        intersectionPoint = new PointXZ(x, z);
                        if ((intersectionPoint.Z.Value.Value < topLinePoints[i - 1].Z.Value.Value && intersectionPoint.Z.Value.Value < topLinePoints[i].Z.Value.Value) ||
                            (intersectionPoint.Z.Value.Value > topLinePoints[i - 1].Z.Value.Value && intersectionPoint.Z.Value.Value > topLinePoints[i].Z.Value.Value))
                        {
                            flag = false;
                        }
                    }
                    else
                    {
                        //per il rasante
                        double coeffAngTopLinePart = (topLinePoints[i - 1].Z.Value.Value - topLinePoints[i].Z.Value.Value) / (topLinePoints[i - 1].X.Value.Value - topLinePoints[i].X.Value.Value);
                        // The slope matches the forward scan; the intercept is taken from point i,
                        // which lies on the same line.
                        double originOrdinateTopLinePart = topLinePoints[i].Z.Value.Value - coeffAngTopLinePart * topLinePoints[i].X.Value.Value;

                        //il punto di intersezione con la retta tra i due punti del rasante va trovato a partire dall'intersezione tra il rasante e il prolungamento della piastra nella direzione di uscita dalla paratia
                        double x = (analysisSoilLayerBottom - coeffAngBetaLine * wallX - originOrdinateTopLinePart) / (coeffAngTopLinePart - coeffAngBetaLine);
                        double z = coeffAngTopLinePart * x + originOrdinateTopLinePart;
                        intersectionPoint = new PointXZ(x, z);
                        // Same horizontal, falling and rising range tests as the forward scan,
                        // with i−1 as the left point and i as the right one.
                        if (topLinePoints[i - 1].Z.Value.Value == topLinePoints[i].Z.Value.Value)
                        {
                            if ((intersectionPoint.X.Value.Value < topLinePoints[i - 1].X.Value.Value && intersectionPoint.X.Value.Value < topLinePoints[i].X.Value.Value) ||
                                (intersectionPoint.X.Value.Value > topLinePoints[i - 1].X.Value.Value && intersectionPoint.X.Value.Value > topLinePoints[i].X.Value.Value))
                            {
                                flag = false;
                            }
                        }
                        else if (coeffAngTopLinePart < 0)
                        {
                            if ((intersectionPoint.X.Value.Value < topLinePoints[i - 1].X.Value.Value && intersectionPoint.Z.Value.Value > topLinePoints[i - 1].Z.Value.Value) ||
                                (intersectionPoint.X.Value.Value > topLinePoints[i].X.Value.Value && intersectionPoint.Z.Value.Value < topLinePoints[i].Z.Value.Value))
                            {
                                flag = false;
                            }
                        }
                        else
                        {
                            if ((intersectionPoint.X.Value.Value < topLinePoints[i - 1].X.Value.Value && intersectionPoint.Z.Value.Value < topLinePoints[i - 1].Z.Value.Value) ||
                                (intersectionPoint.X.Value.Value > topLinePoints[i].X.Value.Value && intersectionPoint.Z.Value.Value > topLinePoints[i].Z.Value.Value))
                            {
                                flag = false;
                            }
                        }
                    }
                    // As in the forward scan, a loop with no accepted segment leaves the last
                    // candidate, here from the first segment.
                    if (flag)
                    {
                        break;
                    }
                }
            }
            return intersectionPoint;
        }


        /// <summary>
        /// Returns the first path, in collection order, that has a vertex whose x equals the wall's
        /// X exactly, or null if none does; a vertex offset from the wall by rounding is not
        /// matched.
        /// </summary>
        public static PathD GetSolutionPolygonNearWall(PathsD solutionPolygons, Wall wall)
        {
            foreach (var path in solutionPolygons)
            {
                for (int i = 0; i < path.Count; i++)
                {
                    if (path[i].x == wall.X.Value.Value)
                    {
                        return path;
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Pairs each used analysis layer of the wall's side with its range as (layer, bottom,
        /// top), the bottom being the next used layer's elevation and the last layer reaching down
        /// to the section's ZMin. Example: used elevations 0, −3, −7 with ZMin −20 give (L0, −3,
        /// 0), (L1, −7, −3), (L2, −20, −7).
        /// </summary>
        public static List<Tuple<AnalysisSoilLayer, double, double>> GetAnalysisSoilLayersOnWalls(DesignSection designSection, Wall wall)
        {
            var analysisSoilLayers = new List<Tuple<AnalysisSoilLayer, double, double>>();
            double localZMin = designSection.ZMin.Value.Value;
            List<AnalysisSoilLayer> analysisStratigraphy = [];

            // Any placement other than LEFT reads the right-wall list.
            if (wall.WallPlacement == WallPlacementEnum.LEFT)
            {
                foreach (AnalysisSoilLayer analysisSoilLayer in designSection.AnalysisStratigraphy.LeftWallAnalysisLayers)
                {
                    if (analysisSoilLayer.Used)
                    {
                        analysisStratigraphy.Add(analysisSoilLayer);
                    }
                }
            }
            else
            {
                foreach (AnalysisSoilLayer analysisSoilLayer in designSection.AnalysisStratigraphy.RightWallAnalysisLayers)
                {
                    if (analysisSoilLayer.Used)
                    {
                        analysisStratigraphy.Add(analysisSoilLayer);
                    }
                }
            }

            // Unused layers were dropped above, so the depth of a skipped layer is absorbed into
            // the range of the used layer before it.
            for (var i = 0; i < analysisStratigraphy.Count - 1; i++)
            {
                var topElev = analysisStratigraphy[i].Elevation.Value.Value;
                var botElev = analysisStratigraphy[i + 1].Elevation.Value.Value;
                var rangeZ = Tuple.Create(analysisStratigraphy[i], botElev, topElev);
                analysisSoilLayers.Add(rangeZ);
            }

            // At least one used layer is required: with none, Count − 1 is −1 and the indexer
            // throws.
            var topElevLast = analysisStratigraphy[analysisStratigraphy.Count - 1].Elevation.Value.Value;
            var botElevLast = localZMin;
            var rangeZLast = Tuple.Create(analysisStratigraphy[analysisStratigraphy.Count - 1], botElevLast, topElevLast);
            analysisSoilLayers.Add(rangeZLast);

            return analysisSoilLayers;
        }


        /// <summary>
        /// Returns the used analysis layers of an enabled wall's side, dropping any used layer
        /// whose elevation equals or is within minDiff of the next used one; a null or disabled
        /// wall gives an empty list.
        /// </summary>
        public static List<AnalysisSoilLayer> GetUsedAnalysisSoilLayersForWall(DesignSection designSection, Wall wall, Project project)
        {
            //Faccio l''intero della curva come iniziale soluzione alla mancata corrispondenza tra il valore di quota del fondo dello scavo e quello del livello di analisi
            var minDiff = UomSystem.Convert(new PhysicalLength(0.01), UomSystemEnum.M_KN_S_K, project.ProjectUom);
            // minDiff is the length 0.01 in the M_KN_S_K system converted into the project's unit
            // system, then read as a plain double for the comparisons below.
            minDiff = new PhysicalLength((double)minDiff).Value;
            double minDiffValue = (double)minDiff;

            List<AnalysisSoilLayer> displayedAnalysisStratigraphy = new List<AnalysisSoilLayer>();
            if (wall is not null && wall.IsEnabled == true)
            {
                AnalysisSoilLayer previousAnalysisSoilLayer = null; //prima layer di analisi usato
                // Same side choice as GetAnalysisSoilLayersOnWalls: anything not LEFT reads the
                // right-wall list.
                var analysisStratigraphy = wall.WallPlacement == WallPlacementEnum.LEFT ? designSection.AnalysisStratigraphy.LeftWallAnalysisLayers : designSection.AnalysisStratigraphy.RightWallAnalysisLayers;
                foreach (AnalysisSoilLayer analysisSoilLayer in analysisStratigraphy)
                {
                    if (analysisSoilLayer.Used == true)
                    {
                        // Only the previous used layer is compared, so close layers chain:
                        // elevations 0, −0.008 and −0.016 each lie within 0.01 of their neighbour,
                        // the first two are removed in turn, and only −0.016 is kept.
                        if (previousAnalysisSoilLayer is not null && (previousAnalysisSoilLayer.Elevation == analysisSoilLayer.Elevation || Math.Abs((double)previousAnalysisSoilLayer.Elevation.Value - (double)analysisSoilLayer.Elevation.Value) <= minDiffValue))
                        //in caso ci sia già un layer di analisi stampato ad una distanza minore di soluzioni minDiffValue lo elimino
                        {
                            // Of each close pair the later-listed layer is kept and the earlier
                            // one, already added, is taken out.
                            displayedAnalysisStratigraphy.Remove(previousAnalysisSoilLayer); //la rimuovo dalla lista
                        }
                        displayedAnalysisStratigraphy.Add(analysisSoilLayer);
                        previousAnalysisSoilLayer = analysisSoilLayer;
                    }
                }
            }
            return displayedAnalysisStratigraphy;
        }


        /// <summary>
        /// Finds the first used layer in the list with the same SoilLayer Id and exactly the same
        /// elevation value, or null; it can return analysisSoilLayer itself when that layer is in
        /// the list and used.
        /// </summary>
        public static AnalysisSoilLayer GetSimilarAnalysisSoilLayer(AnalysisSoilLayer analysisSoilLayer, List<AnalysisSoilLayer> analysisSoilLayerList)
        {
            foreach (AnalysisSoilLayer candidateLayer in analysisSoilLayerList)
            {
                if (candidateLayer.Used)
                {
                    if (analysisSoilLayer.SoilLayer.Id == candidateLayer.SoilLayer.Id)
                    {
                        if (analysisSoilLayer.Elevation.Value.Value == candidateLayer.Elevation.Value.Value)
                        {
                            return candidateLayer;
                        }
                    }
                }
            }
            return null;
        }


        //restituisce i limiti superiore e inferiore dell' AnalysisSoilLayer
        public static Tuple<double, double> GetAnalysisSoilLayerExtension(DesignSection designSection, Wall wall, int indexAnalysisSoilLayer)
        {
            // The tuple is ordered (bottom, top). indexAnalysisSoilLayer indexes the whole side
            // list, unused layers included; null comes back when the wall or stratigraphy is null,
            // the index is past the end, or the layer at it is unused.
            bool isWallLeftSide = true;
            List<AnalysisSoilLayer> analysisStratigraphy = new List<AnalysisSoilLayer>();
            AnalysisSoilLayer nextActiveAnalysisSoilLayer = null;

            if (wall != null)
            {
                if (wall.WallPlacement == WallPlacementEnum.RIGHT)
                {
                    isWallLeftSide = false;
                }
                if (designSection.AnalysisStratigraphy != null)
                {
                    // If the chosen side's list is null, analysisStratigraphy stays empty and the
                    // bound check below leads to null.
                    if (isWallLeftSide == true && designSection.AnalysisStratigraphy.LeftWallAnalysisLayers != null)
                    {
                        analysisStratigraphy = designSection.AnalysisStratigraphy.LeftWallAnalysisLayers;
                    }
                    else if (isWallLeftSide == false && designSection.AnalysisStratigraphy.RightWallAnalysisLayers != null)
                    {
                        analysisStratigraphy = designSection.AnalysisStratigraphy.RightWallAnalysisLayers;
                    }

                    if (indexAnalysisSoilLayer < analysisStratigraphy.Count && analysisStratigraphy[indexAnalysisSoilLayer].Used)
                    {
                        AnalysisSoilLayer analysisSoilLayer = analysisStratigraphy[indexAnalysisSoilLayer];
                        // The bottom is the elevation of the next used layer after the index,
                        // skipping unused ones: index 1 with layer 2 unused and layer 3 used at −9
                        // gives bottom −9.
                        if (indexAnalysisSoilLayer + 1 < analysisStratigraphy.Count)
                        {
                            for (int i = indexAnalysisSoilLayer + 1; i < analysisStratigraphy.Count; i++)
                            {
                                if (analysisStratigraphy[i].Used == true)
                                {
                                    nextActiveAnalysisSoilLayer = analysisStratigraphy[i];
                                    break;
                                }
                            }
                        }
                        double zTop = analysisSoilLayer.Elevation.Value.Value;
                        double zBottom;
                        if (nextActiveAnalysisSoilLayer != null)
                        {
                            zBottom = nextActiveAnalysisSoilLayer.Elevation.Value.Value;
                        }
                        else
                        {
                            // With no used layer below, the bottom falls back to Item1 of
                            // ModelAnalyzer.GetWallExtension for this wall.
                            zBottom = ModelAnalyzer.GetWallExtension(wall, designSection).Item1.Value.Value;
                        }
                        return new Tuple<double, double>(zBottom, zTop);
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Finds the soil layer on the given side of the wall that contains the stage's excavation
        /// elevation. Side 1 with non-negative ExitCosine reads Item2 of the excavation elevations
        /// around the wall; side 1 with negative ExitCosine, and any other side value, read Item1.
        /// </summary>
        public static SoilLayer GetTopExcavationLayerOnWallByStageAndSide(Wall wall, Stage stage, int side)
        {
            DesignSection designSection = stage.Parent;
            List<SoilLayer> soilLayerList = designSection.Stratigraphy.SoilLayers;
            bool isExiting = side == 1 && wall.ExitCosine.Value.Value >= 0;

            Tuple<PhysicalLength, PhysicalLength> excavationElevations = ModelAnalyzer.GetExcavationElevationAroundWall(wall, stage);
            double excavationPoint = isExiting ? excavationElevations.Item2.Value.Value : excavationElevations.Item1.Value.Value;
            // The cap starts at the section's ZMin and rises to the highest Z among this wall's
            // WallElement items, so the excavation point is never taken above the highest of them.
            double capUpperLastWalls = stage.Parent.ZMin.Value.Value;

            var wallList = stage.Parent.StructuralElementList.FindAll(element => element is WallElement && ((WallElement)element).Wall == wall);
            foreach (var element in wallList)
            {
                if (((WallElement)element).Z.Value.Value >= capUpperLastWalls)
                {
                    capUpperLastWalls = ((WallElement)element).Z.Value.Value;
                }
            }

            // With no elements for this wall the cap stays at ZMin, so any excavation elevation
            // above ZMin is pulled down to ZMin.
            if (excavationPoint > capUpperLastWalls)
            {
                excavationPoint = capUpperLastWalls;
            }

            // Layers are tried in stratigraphy order and the first one with a matching range wins,
            // so a point on the boundary of two ranges goes to the earlier layer.
            foreach (SoilLayer soilLayer in soilLayerList)
            {
                var elevationSoilList = GetElevationsForSoilOnWall(stage, soilLayer, stage.Parent.Stratigraphy, wall, side);

                if (elevationSoilList != null)
                {
                    foreach (var elevationSoil in elevationSoilList)
                    {
                        var upperSoilElevation = elevationSoil.Item1;
                        var lowerSoilElevation = elevationSoil.Item2;

                        // Matches when Item1 ≤ excavationPoint ≤ Item2, both ends inclusive, so a
                        // range matches only when its first value is the smaller one.
                        if (excavationPoint <= lowerSoilElevation && excavationPoint >= upperSoilElevation)
                        {
                            return soilLayer;
                        }
                    }
                }
            }
            // Reached when no layer returns a range containing the capped point.
            return null;
        }


        public static SoilLayer GetTopExcavationLayerOnWallByStageAndSide(Wall wall, Stage stage, bool isDriveSide)
        {
            // Side 1 is used for the drive side when ExitCosine is non-negative, and for the other
            // side when ExitCosine is negative. In every other case side 2 is used.
            int side = isDriveSide == (wall.ExitCosine.Value.Value >= 0) ? 1 : 2;
            // The int overload reads Item2 only for side 1 with non-negative ExitCosine, so
            // through this mapping Item2 is used exactly for the drive side when ExitCosine is
            // non-negative.
            return GetTopExcavationLayerOnWallByStageAndSide(wall, stage, side);
        }

    }
}
