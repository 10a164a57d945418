/*
 * Produces two things for a design section: the text of an export log that lists what was written,
 * and the seepage mesh for one stage. The log combines counts passed in by the caller with counts
 * it reads itself: wall-attached structural elements grouped by type, generated surcharges and
 * warnings. The mesh is built by cutting each soil layer into regions on each side of each enabled
 * wall. That one region list then goes, by ref, through a fixed chain of steps that add water and
 * wall geometry, split lines, merge shared points and lines, and set boundary conditions. Seepage
 * pressures are gathered per stage for both sides of each enabled wall, and small static helpers
 * handle polygon width, excess pore pressure and a vertical-line test.
 */
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using SeepageAnalysis;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ParatiePlus.Service.Engine
{
    public partial class FiltrationService : IFiltrationService
    {
        /// <summary>
        /// Builds the log text: a title, the generated file name, five caller-supplied counts with
        /// singular or plural nouns, one line per wall-attached structural-element type, the
        /// surcharge block and the warnings. Only the element counts and the loads are read here,
        /// from the current design section and the project.
        /// </summary>
        private string GetResultsFlacForLog(string fileName,
            int countPoints, int countEdges, int countPolygons, int countSoil, int countStages,
            List<string> warningsScriptForFlac)
        {
            // The elements are copied into a separate list so walers can be dropped from the count
            // without touching the design section's own StructuralElementList.
            List<BaseStructuralElement> structuralElements = new List<BaseStructuralElement>();
            foreach (BaseStructuralElement se in ServiceLocator.MainModelService.GetCurrentDesignSection().StructuralElementList)
            {
                structuralElements.Add(se);
            }
            // Elements to drop are collected first and removed after the loop, because removing
            // from structuralElements while foreach enumerates it would throw.
            var structuralElementRemove = new List<BaseStructuralElement>();
            foreach(var e in structuralElements)
            {
                // Only walers can be dropped; every other element type stays. A waler with no host
                // element is dropped, and one with a host is kept unless the host reports that it
                // has no waler.
                if(e is Waler)
                {
                    var waler = e as Waler;
                    if (waler.StructuralElement == null)
                    {
                        structuralElementRemove.Add(e);
                    }
                    else
                    {
                        var se= waler.StructuralElement;
                        Type sourceType = se.GetType();
                        var seTemp = Convert.ChangeType(se, sourceType);
                        // The is-tests dispatch on the runtime type of the host element; a host of
                        // any type other than Strut, TieBack, Raker or Spring keeps the waler.
                        if (seTemp is Strut)
                        {
                            // A strut can carry two walers, so this waler counts only if it is
                            // referenced on a side whose flag is set: Waler with HasLeftWaler, or
                            // SecondWaler with HasRightWaler. For example, a strut with
                            // HasLeftWaler true whose Waler is another object, and HasRightWaler
                            // false, gives 0 and the waler is dropped.
                            int isWaler = 0;
                            if((seTemp as Strut).HasLeftWaler && (seTemp as Strut).Waler==waler)
                                isWaler++;
                            if ((seTemp as Strut).HasRightWaler && (seTemp as Strut).SecondWaler == waler)
                                isWaler++;
                            if (isWaler <= 0)
                                structuralElementRemove.Add(e);
                        }
                        else if (seTemp is TieBack) {
                            if (!(seTemp as TieBack).HasWaler)
                                structuralElementRemove.Add(e);
                        }
                        else if(seTemp is Raker)
                        {
                            if (!(seTemp as Raker).HasWaler)
                                structuralElementRemove.Add(e);
                        }
                        else if(seTemp is Spring)
                        {
                            if (!(seTemp as Spring).HasWaler)
                                structuralElementRemove.Add(e);
                        }
                    }
                }
            }
            if(structuralElementRemove.Count > 0)
            {
                foreach(var x in structuralElementRemove)
                    structuralElements.Remove(x);
            }
            // Counts the remaining elements that have a Wall, grouped by the text after the last
            // dot of the full type name. For example, two Strut objects and one Waler give
            // {"Strut": 2, "Waler": 1}; an element with a null Wall is not counted at all.
            var result = structuralElements.Where(x => x.Wall != null).GroupBy(x => x.GetType().ToString().Split('.').Last()).ToDictionary(x => x.Key, x => x.ToList().Count);

            StringBuilder builder = new StringBuilder();
            builder.AppendLine($"               {Flac2DRes.LogFileTitle}              ");
            builder.AppendLine("");
            builder.AppendLine($"{string.Format(Flac2DRes.LogFileGenerated, fileName)}");
            // The singular noun is used only for exactly one; zero and every larger count take the
            // plural.
            builder.AppendLine($"- {countPoints} { (countPoints == 1 ? Flac2DRes.PointSingular : Flac2DRes.PointPlural)}");
            builder.AppendLine($"- {countEdges} { (countEdges == 1 ? Flac2DRes.EdgeSingular : Flac2DRes.EdgePlural)}");
            builder.AppendLine($"- {countPolygons} { (countPolygons == 1 ? Flac2DRes.ClosedPolySingular : Flac2DRes.ClosedPolyPlural)}");
            builder.AppendLine($"- {countSoil} { (countSoil == 1 ? Flac2DRes.SoilTypeSingular : Flac2DRes.SoilTypePlural)}");
            builder.AppendLine($"- {countStages} { (countStages == 1 ? Flac2DRes.StageSingular : Flac2DRes.StagePlural)}");

            foreach (var item in result)
            {
                // A type name not handled by GetLocalizationString yields an empty string, so its
                // line holds only the dash.
                var localizationText = GetLocalizationString(item);
                builder.AppendLine($"- {localizationText}");
            }
            AddLoadsToLogFile(ref builder);

            // The separator and the warnings are written only when the list holds more than one
            // entry.
            if (warningsScriptForFlac.Count > 1)
            {
                builder.AppendLine("----------------------------------------------------");
                foreach (var warning in warningsScriptForFlac)
                {
                    builder.AppendLine(warning);
                }
            }


            return builder.ToString();
        }

        /// <summary>
        /// Writes nothing when no load is active. Otherwise it writes a separator and then one line
        /// for each kind with at least one generated load, in this order: concentrated surface
        /// surcharges, distributed surface surcharges, other surcharges.
        /// </summary>
        private void AddLoadsToLogFile(ref StringBuilder builder)
        {
            if (!CheckIfThereIsAnyActiveLoadInProject())
                return;

            builder.AppendLine("----------------------------------------------------");
            int nrLoads = 0;
            // nrLoads is assigned inside each condition, so the value tested is the same value the
            // line reports.
            if((nrLoads = GetNumberOfGeneratedSurfaceSurcharges(isConcentrated: true)) > 0)
            {
                builder.AppendLine($"- {GetSurchargeStringForBuilder(nrLoads, Flac2DRes.SurfaceSurchargeConcentratedSingular, Flac2DRes.SurfaceSurchargeConcentratedPlural)}");
            }
            if((nrLoads = GetNumberOfGeneratedSurfaceSurcharges(isConcentrated: false)) > 0)
            {
                builder.AppendLine($"- {GetSurchargeStringForBuilder(nrLoads, Flac2DRes.SurfaceSurchargeDistributedSingular, Flac2DRes.SurfaceSurchargeDistributedPlural)}");
            }
            if((nrLoads = GetNumberOfGeneratedSurcharges()) > 0)
            {
                builder.AppendLine($"- {GetSurchargeStringForBuilder(nrLoads, Flac2DRes.SurchargesSingular, Flac2DRes.SurchargesPlural)}");
            }

        }

        /// <summary>
        /// For exactly one load the singular phrase is returned as it stands, without the count.
        /// Otherwise the plural phrase is used as a format string that receives the count, e.g. 3
        /// loads give string.Format(phrasePlural, 3).
        /// </summary>
        private string GetSurchargeStringForBuilder(int nrLoads, string phraseSingular, string phrasePlural)
        {
            return nrLoads == 1 ? phraseSingular : string.Format(phrasePlural, nrLoads);
        }

        /// <summary>
        /// Maps a type name and its count to a localized "count noun" text. The keys must match the
        /// names produced by the grouping in GetResultsFlacForLog; any other name returns an empty
        /// string.
        /// </summary>
        private string GetLocalizationString(KeyValuePair<string, int> keyValue)
        {
            var itemName = keyValue.Key;
            switch (itemName)
            {
                case "WallElement":
                    return $"{keyValue.Value} {(keyValue.Value == 1 ? Flac2DRes.WallSingular : Flac2DRes.WallPlural)}";
                case "TieBack":
                    return $"{keyValue.Value} {(keyValue.Value == 1 ? Flac2DRes.TiebackSingular : Flac2DRes.TiebackPlural)}";
                case "Spring":
                    return $"{keyValue.Value} {(keyValue.Value == 1 ? Flac2DRes.SpringSingular : Flac2DRes.SpringPlural)}";
                case "Strut":
                    return $"{keyValue.Value} {(keyValue.Value == 1 ? Flac2DRes.StrutSingular : Flac2DRes.StrutPlural)}";
                case "Slab":
                    return $"{keyValue.Value} {(keyValue.Value == 1 ? Flac2DRes.SlabSingular : Flac2DRes.SlabPlural)}";
                case "Raker":
                    return $"{keyValue.Value} {(keyValue.Value == 1 ? Flac2DRes.RakerSingular : Flac2DRes.RakerPlural)}";
                case "FixedSupport":
                    return $"{keyValue.Value} {(keyValue.Value == 1 ? Flac2DRes.FixedSupportSingular : Flac2DRes.FixedSupportPlural)}";
                case "Waler":
                    return $"{keyValue.Value} {(keyValue.Value == 1 ? Flac2DRes.WalerSingular : Flac2DRes.WalerPlural)}";
                default:
                    return string.Empty;
            }
        }

        //esportazione mesh verso file di input del seepage
        public SeepageMesh CreateMesh(Project project, Stage stage, bool ignoreWall = false, bool ignoreWater = false, bool ignoreDryZone = true, bool collapseEdge = true)
        {
            // Only Surfaces and Wellpoints reach the returned mesh. The points and lines lists
            // matter for GetPointsAndLinesLists' side effect of merging shared vertices and edges
            // inside the regions.
            List<SeepageRegion> surfaces = new List<SeepageRegion>();
            List<SeepagePoint> points = new List<SeepagePoint>();
            List<SeepageLine> lines = new List<SeepageLine>();
            List<WellPoint> wellpoints = new List<WellPoint>();
            var designSection = stage.Parent;
            FiltrationProperty filtration = stage.Water.FiltrationProperty;
            var xMin = designSection.XMin.Value.Value;
            var xMax = designSection.XMax.Value.Value;
            var zwtLeft = GetZwtLeft(stage.Water);
            var zwtRight = GetZwtRight(stage.Water);
            var zwt = Math.Max(zwtLeft, zwtRight);
            // considerWater is passed to every polygon call and is never changed here. The
            // ignoreWater parameter only controls the later integration steps.
            bool considerWater = true;
            //eseguo il ciclo con i 2 muri presenti, e li salvo nella lista
            //considero che non ci possano essere terreni uncini
            bool ignoreDryzone = false;
            foreach (var layer in designSection.Stratigraphy.SoilLayers)
            {
                // Two similarly named flags are in play. The parameter ignoreDryZone enables the
                // dry-zone checks at all; the local ignoreDryzone is the per-side result handed to
                // SoilAnalyzer, and it is reset for each layer.
                ignoreDryzone = false;
                //calcolo delle zone sx e dx di ciascun terreno
                if (designSection.WallLeft != null && designSection.WallLeft.IsEnabled)
                {
                    //sul muro sx controllo se c'è presenza di un layer wellpoints prima del muro, solo a sinistra
                    if (filtration.UseLeftHorizontalCondition && !this.HasWellPointBefore(stage.Water, designSection.WallLeft.X.Value.Value) && ignoreDryZone == true)
                        ignoreDryzone = true;
                    // The left side of the left wall skips its dry zone only when three things
                    // hold: the parameter allows it, the left horizontal condition is on, and no
                    // well point lies before the wall's X. The bool argument picks the side of the
                    // wall and matches the LeftSide flag stored on the region, so two enabled
                    // walls give up to four regions per layer.
                    var tempPoints = SoilAnalyzer.GetPolygonForSoilLayerMinusWall(stage, layer, designSection.WallLeft, true, considerWater, ignoreDryzone, ignoreWall);

                    //esporto solo se dentro a questa regione c'è qualkche cosa
                    if (tempPoints != null && tempPoints.Count > 0)
                    {
                        var surfaceFromPolygon = SeepageUtil.GetSeepageSurfaces(tempPoints);
                        surfaces.Add(new SeepageRegion { Wall = designSection.WallLeft, SoilLayer = layer, LeftSide = true, Surfaces = surfaceFromPolygon });
                    }


                    // The flag is reset so the result for the left side does not carry into the
                    // right-side polygon of the same wall.
                    ignoreDryzone = false;
                    //sul muro sx controllo se c'è presenza di un layer wellpoints dopo il muro, solo a destra
                    if (ignoreDryZone)
                        if (filtration.UseMiddleHorizontalCondition && designSection.WallRight != null && designSection.WallRight.IsEnabled && 
                            !this.HasWellPointInside(stage.Water, designSection.WallLeft.X.Value.Value, designSection.WallRight.X.Value.Value) ||
                            (filtration.UseRightHorizontalCondition && (designSection.WallRight== null || (designSection.WallRight!= null && !designSection.WallRight.IsEnabled)) && !this.HasWellPointAfter(stage.Water, designSection.WallLeft.X.Value.Value))
                            )
                            ignoreDryzone = true;
                    // This side skips its dry zone when the parameter allows it and one of two
                    // cases holds. Either the middle condition is on with an enabled right wall
                    // and no well point between the walls, or the right condition is on with no
                    // enabled right wall and no well point after the left wall. Because && binds
                    // tighter than ||, the first four tests form one branch.
                    tempPoints = SoilAnalyzer.GetPolygonForSoilLayerMinusWall(stage, layer, designSection.WallLeft, false, considerWater, ignoreDryzone,ignoreWall);

                    if (tempPoints != null && tempPoints.Count > 0)
                    {
                        var surfaceFromPolygon = SeepageUtil.GetSeepageSurfaces(tempPoints);
                        surfaces.Add(new SeepageRegion { Wall = designSection.WallLeft, SoilLayer = layer, LeftSide = false, Surfaces = surfaceFromPolygon });
                    }

                }
                // The left side of the right wall mirrors the previous case. It uses the middle
                // condition with an enabled left wall and no well point between the walls, or the
                // left condition with no enabled left wall and no well point before the right
                // wall.
                if (designSection.WallRight != null && designSection.WallRight.IsEnabled)
                {
                    //sul muro dx controllo se c'è presenza di un layer wellpoints prima del muro, solo a sinistra
                    if (ignoreDryZone)
                        if (filtration.UseMiddleHorizontalCondition && designSection.WallLeft != null && designSection.WallLeft.IsEnabled &&
                            !this.HasWellPointInside(stage.Water, designSection.WallLeft.X.Value.Value, designSection.WallRight.X.Value.Value)
                            || (filtration.UseLeftHorizontalCondition && (designSection.WallLeft == null || (designSection.WallLeft != null && !designSection.WallLeft.IsEnabled))  && !this.HasWellPointBefore(stage.Water, designSection.WallRight.X.Value.Value))
                            )
                            ignoreDryzone = true;
                    var tempPoints = SoilAnalyzer.GetPolygonForSoilLayerMinusWall(stage, layer, designSection.WallRight, true, considerWater, ignoreDryzone, ignoreWall);
                    if (tempPoints != null && tempPoints.Count > 0)
                    {
                        var surfaceFromPolygon = SeepageUtil.GetSeepageSurfaces(tempPoints);
                        surfaces.Add(new SeepageRegion { Wall = designSection.WallRight, SoilLayer = layer, LeftSide = true, Surfaces = surfaceFromPolygon });
                    }
                    // The flag is reset before the right side of the right wall, which looks only
                    // at the right horizontal condition and at well points after that wall.
                    ignoreDryzone = false;
                    //sul muro dx controllo se c'è presenza di un layer wellpoints dopo il muro, solo a destra

                    if (ignoreDryZone )
                        if (filtration.UseRightHorizontalCondition)
                            if (!this.HasWellPointAfter(stage.Water, designSection.WallRight.X.Value.Value))
                                ignoreDryzone = true;

                    tempPoints = SoilAnalyzer.GetPolygonForSoilLayerMinusWall(stage, layer, designSection.WallRight, false, considerWater, ignoreDryzone, ignoreWall);

                    if (tempPoints != null)
                    {
                        var surfaceFromPolygon = SeepageUtil.GetSeepageSurfaces(tempPoints);
                        surfaces.Add(new SeepageRegion { Wall = designSection.WallRight, SoilLayer = layer, LeftSide = false, Surfaces = surfaceFromPolygon });
                    }

                }

            }


            // The water steps change the regions before RemoveUnnecessaryLines runs, and they are
            // skipped entirely when ignoreWater is set.
            if (!ignoreWater)
            {
                IntegrateListWithWellPointsWaterLevels(ref surfaces, stage);
                IntegrateListWithWaterLine(ref surfaces, stage);
                IntegrateListWithWellPointWaterLevelOnSlopeSide(ref surfaces, stage);
            }
            RemoveUnnecessaryLines(ref surfaces);

            if (!ignoreWall)
            {
                this.IntegrateListWithWallPoints(ref surfaces, stage);
            }
            // Splitting follows every step that adds geometry and precedes merging, so the merge
            // in GetPointsAndLinesLists sees the final set of segments.
            this.SplitLinesByInnerPoints(ref surfaces, collapseEdge);

            // Merging rewrites the contours in surfaces so that adjacent regions share point and
            // line instances. The boundary-condition steps after it work on those shared lines.
            this.GetPointsAndLinesLists(surfaces, ref points, ref lines, collapseEdge);
            this.SetSideBoundaryCondition(ref surfaces, stage);
            this.SetDriveResistBoundaryCondition(ref surfaces, stage);
            if (!ignoreWater)
            {
                this.SetWellPointsBoundaryCondition(ref surfaces, stage);
            }
            if (!ignoreWater)
            {
                // Well points are read only when water is considered; otherwise the empty list
                // created at the start goes into the mesh.
                wellpoints = GetWellpointNoTrench(stage);
            }

            SeepageMesh result = new SeepageMesh();
            result.Surfaces = surfaces;
            result.Wellpoints = wellpoints;
            DumpMesh(result);

            return result;

        }
        /// <summary>
        /// Pools vertices and edges across all regions. Each endpoint is replaced by an earlier
        /// point with matching coordinates, and each contour entry by an earlier matching line, so
        /// regions that touch along an edge reference the same SeepagePoint and SeepageLine
        /// objects. Both ref lists are replaced with new lists, so anything the caller put in them
        /// is discarded.
        /// </summary>
        public void GetPointsAndLinesLists(List<SeepageRegion> regions,
            ref List<SeepagePoint> resultPoints, ref List<SeepageLine> resultLine, bool collapseEdge = true)
        {
            resultPoints = new List<SeepagePoint>();
            resultLine = new List<SeepageLine>();
            foreach (var region in regions)
            {
                foreach (var surface in region.Surfaces)
                {
                    for (int i = 0; i < surface.ExternalContour.Count; i++)
                    {
                        var line = surface.ExternalContour[i];
                        // A result of -1 means no earlier point has these coordinates. Endpoints
                        // are pooled before the line lookup, so the line is compared using the
                        // pooled points.
                        int position = GetPointPositionByCoordinate(resultPoints, line.P1.X.Value.Value, line.P1.Z.Value.Value);
                        //asseconda se è stato aggiunto alla lista o meno è il riferimento in punto
                        if (position == -1)
                        {
                            //in questo caso non c'è un punto simile aggiungo quello nuovo
                            resultPoints.Add(line.P1);
                        }
                        else
                        {
                            //punto esistente assegno quello
                            line.P1 = resultPoints[position];
                        }

                        position = GetPointPositionByCoordinate(resultPoints, line.P2.X.Value.Value, line.P2.Z.Value.Value);
                        //asseconda se è stato aggiunto alla lista o meno è il riferimento in punto
                        if (position == -1)
                        {
                            //in questo caso non c'è un punto simile aggiungo quello nuovo
                            resultPoints.Add(line.P2);
                        }
                        else
                        {
                            //punto esistente assegno quello
                            line.P2 = resultPoints[position];
                        }
                        // For example, regions A and B both have an edge (0,0)-(5,0). A adds both
                        // points and the line. For B, both points resolve to A's instances, the
                        // line is found, and B's contour entry is replaced by A's line, leaving
                        // one line in resultLine. collapseEdge is passed on to the line
                        // comparison.
                        int pos = GetLinePositionByPoints(resultLine, line.P1, line.P2, collapseEdge);
                        if (pos == -1)
                        {
                            resultLine.Add(line);
                        }
                        else
                        {
                            surface.ExternalContour[i] = resultLine[pos];
                        }
                    }

                    // Holes are pooled the same way and into the same lists, so a hole edge that
                    // coincides with an outer edge is merged too.
                    foreach (var surfaceInner in surface.InnerContour)
                    {
                        for (int i = 0; i < surfaceInner.Count; i++)
                        {
                            var line = surfaceInner[i];
                            int position = GetPointPositionByCoordinate(resultPoints, line.P1.X.Value.Value, line.P1.Z.Value.Value);
                            //asseconda se è stato aggiunto alla lista o meno è il riferimento in punto
                            if (position == -1)
                            {
                                //in questo caso non c'è un punto simile aggiungo quello nuovo
                                resultPoints.Add(line.P1);
                            }
                            else
                            {
                                //punto esistente assegno quello
                                line.P1 = resultPoints[position];
                            }

                            position = GetPointPositionByCoordinate(resultPoints, line.P2.X.Value.Value, line.P2.Z.Value.Value);
                            //asseconda se è stato aggiunto alla lista o meno è il riferimento in punto
                            if (position == -1)
                            {
                                //in questo caso non c'è un punto simile aggiungo quello nuovo
                                resultPoints.Add(line.P2);
                            }
                            else
                            {
                                //punto esistente assegno quello
                                line.P2 = resultPoints[position];
                            }
                            int pos = GetLinePositionByPoints(resultLine, line.P1, line.P2, collapseEdge);
                            if (pos == -1)
                            {
                                resultLine.Add(line);
                            }
                            else
                            {
                                surfaceInner[i] = resultLine[pos];
                            }

                        }



                    }

                }

            }
            // Indexes are assigned after all merging, in order of first appearance, so they run
            // from 0 to Count-1 without gaps.
            for (int i = 0; i < resultPoints.Count; i++)
            {
                resultPoints[i].Index = i;
            }
            for (int i = 0; i < resultLine.Count; i++)
            {
                resultLine[i].Index = i;
            }



        }

        #region FlacStuff
        /// <summary>
        /// Ritorna l'oggetto che contiene le pressioni in ogni stage sul muro di sinistra e destra
        /// </summary>
        /// <returns></returns>
        public SeepagePressures GetSeepagePressures(DesignSection designSection)
        {
            // Disabled walls are treated as absent. For each stage, each present wall gets two
            // entries, one per side, so two enabled walls give four entries per stage; with no
            // enabled wall the object is returned empty.
            var pressures = new SeepagePressures();

            var leftWall = (designSection.WallLeft != null && designSection.WallLeft.IsEnabled) ? designSection.WallLeft : null;
            var rightWall = (designSection.WallRight != null && designSection.WallRight.IsEnabled) ? designSection.WallRight : null;

            foreach (var stage in designSection.StageList)
            {
                //se presenti eseguo i ricavo le pressioni e il ciclo per il muro a sx
                if (leftWall != null)
                {
                    pressures.AddPressures(stage, leftWall, true, GetPressuresOnWall(leftWall, stage, isLeftSide: true));
                    pressures.AddPressures(stage, leftWall, false, GetPressuresOnWall(leftWall, stage, isLeftSide: false));
                }

                //se presenti eseguo i ricavo le pressioni e il ciclo per il muro a dx
                if (rightWall != null)
                {
                    pressures.AddPressures(stage, rightWall, true, GetPressuresOnWall(rightWall, stage, isLeftSide: true));
                    pressures.AddPressures(stage, rightWall, false, GetPressuresOnWall(rightWall, stage, isLeftSide: false));
                }
            }
            return pressures;

        }
        #endregion


        #region private methods
        /// <summary>
        /// Returns the largest absolute X difference between consecutive vertices, including the
        /// closing edge from last to first; this is not the bounding-box width. For
        /// (0,0),(4,0),(4,3),(1,3) the differences are 4, 0, 3 and 1, giving 4. The list needs at
        /// least one point, and a single point gives 0.
        /// </summary>
        private static double GetWidthFromPolygon(List<PointXZ> polygon)
        {
            double maxDiffX = 0;


            for (int i = 0; i < polygon.Count - 1; i++)
            {
                var pt1 = polygon[i];
                var pt2 = polygon[i + 1];

                double diff = Math.Abs(pt1.X.Value.Value - pt2.X.Value.Value);
                if (diff > maxDiffX)
                {
                    maxDiffX = diff;
                }
            }

            var ptLast = polygon[polygon.Count - 1];
            var ptZero = polygon[0];

            var diffLast = Math.Abs(ptLast.X.Value.Value - ptZero.X.Value.Value);
            if (diffLast > maxDiffX)
            {
                maxDiffX = diffLast;
            }

            return maxDiffX;
        }

        /// <summary>
        /// The result is (actualLevel - zwt) times a unit weight of 10 given in the M_KN_S_K system
        /// and converted to the project's unit system. For zwt 2 and actualLevel 5 the difference
        /// is 3, and in that system the result is 30. A level below zwt gives a negative value, and
        /// equal levels give 0.
        /// </summary>
        private static double CalculateExcessPressure(double zwt, double actualLevel)
        {
            double excessPore = 0;



            if (zwt != actualLevel)
            {
                excessPore = -(zwt - actualLevel);
            }

            var unitWeightMultiplier = UomSystem.Convert(new PhysicalUnitWeight(10),
                UomSystemEnum.M_KN_S_K, ServiceLocator.MainModelService.GetProject().ProjectUom);

            return excessPore * unitWeightMultiplier.Value;


        }

        /// <summary>
        /// Returns true only if every point's X is close to x according to AreNumberSimilar. It
        /// returns false at the first point that is not, and an empty list gives true.
        /// </summary>
        private static bool IsLineOnX(double x, List<SeepageAnalysis.Output.PressurePoint> pressurePoints)
        {
            foreach (var elem in pressurePoints)
            {
                if (!FormulasLibrary.FormulasLibrary.AreNumberSimilar(elem.Point.X.Value.Value, x))
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

    }
}
