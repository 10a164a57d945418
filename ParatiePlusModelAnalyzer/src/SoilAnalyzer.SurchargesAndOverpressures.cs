/*
 * Derives geometric and seismic loads on the walls of a design section. The slope routine uses
 * Clipper2 to keep the part of the uphill top-line polygon above the excavation level. It clips
 * that part to each soil layer's region and slices the result into vertical strips of the
 * surcharge mesh width starting at the wall, recording an average height for each strip and layer.
 * The Westergaard routine builds water intervals on one side of a wall, splits them into fixed
 * vertical steps and evaluates the overpressure at both ends of each step. The maximum routine
 * runs it on both sides of each enabled wall and keeps the largest magnitude, and a lookup of the
 * DeltaPhiLeftDrive value with a per-stage override completes the set.
 */
using System;
using Clipper2Lib;
using FormulasLibrary;
using log4net.Repository.Hierarchy;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModel.Model;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ParatiePlusModelAnalyzer
{
    public static partial class SoilAnalyzer
    {
        /// <summary>
        /// <para>
        /// Calcola in quali strisce a diversa pendenza e diverso sovraccarico e pendenza si trova un dato muro.
        /// </para>
        /// Restituisce una lista dei vari sovraccarchi che gravano sul muro
        /// </summary>
        /// <param name="wall"></param>
        /// <param name="stage"></param>
        /// <returns></returns>
        public static SlopeSurchargeContributionStrip GetSlopeSurchargeContributionOnWall(Wall wall, Stage stage)
        {
            // The section bounds are read once and serve as outer limits for every clipping
            // rectangle built below, so all shapes stay within the section's extent.
            DesignSection ds = stage.Parent;
            PhysicalLength ds_xMin = ds.XMin;
            PhysicalLength ds_xMax = ds.XMax;
            PhysicalLength ds_zMax = ds.ZMax;
            PhysicalLength ds_zMin = ds.ZMin;

            // Returned with no items when nothing of the polygon lies above the excavation level,
            // or when no layer or strip overlaps it.
            SlopeSurchargeContributionStrip strip = new SlopeSurchargeContributionStrip();

            //Trova la quota massima attorno al muro in considerazione
            PhysicalLength maxElevation = ModelAnalyzer.GetExcavationElevationAroundWall(wall, stage).Item2;

            //Restituisce la spezzata superiore che sta a monte della paratia. In alcuni casi può essere la stessa spezzata che sta a valle
            TopLinePart topLinePart = ModelAnalyzer.GetTopLinePartForWallOnUphillSide(stage, wall);
            //Trasforma la spezzata in un poligono chiuso che racchiude il vuoto. Inizia da sx (monte o valle) e come se fosse in senso orario
            PathD poly = GetPolygonForTopLinePart(topLinePart, ds);

            PhysicalLength topLinePartXMin = topLinePart.Points[0].X;
            PhysicalLength topLinePartXMax = topLinePart.Points[topLinePart.Points.Count - 1].X;

            // Rectangle spanning the whole section width from maxElevation down to the section
            // bottom; subtracting it from the top-line polygon leaves only the part above
            // maxElevation. Example: with maxElevation 5, a polygon reaching up to 8 keeps just
            // its 5-to-8 slice.
            PathD rectUp = new PathD()
            {
                new PointD(ds_xMin.Value!.Value, maxElevation.Value!.Value),
                new PointD(ds_xMax.Value!.Value, maxElevation.Value!.Value),
                new PointD(ds_xMax.Value!.Value, ds_zMin.Value!.Value),
                new PointD(ds_xMin.Value!.Value, ds_zMin.Value!.Value)
            };

            PathsD res = new PathsD();

            PathsD toDiff = new PathsD()
            {
                poly
            };

            PathsD fromDiff = new PathsD()
            {
                rectUp
            };

            //res è l'intersezione a sx tra l'esterno della spezzata e metà rettangolo
            res = Clipper.Difference(toDiff, fromDiff, FillRule.NonZero, ModelAnalyzerConstants.PrecisionForClipper2);

            // An empty difference means the uphill profile never rises above the excavation level,
            // so there is no slope contribution at all.
            if (res.Count == 0)
            {
                return strip;
            }

            var soilLayers = ds.Stratigraphy.SoilLayers;
            bool isHorizontal = ds.Stratigraphy.HorizontalLayers;

            // Each pass isolates the region owned by one layer, clips it to res and slices it into
            // strips; rectUp, toDiff and fromDiff are reused as scratch paths and emptied first.
            for (int i = 0; i < soilLayers.Count; i++)
            {
                PathsD buff = new PathsD();
                rectUp.Clear();
                toDiff.Clear();
                fromDiff.Clear();
                var soilLayer = soilLayers[i];

                // With horizontal layers, each layer is the band between its own elevation and the
                // next layer's. Example: elevations 0 and -4 give the band from 0 down to -4.
                if (isHorizontal)
                {
                    rectUp.Add(new PointD(ds_xMin.Value!.Value, soilLayer.HorizontalElevation.Value!.Value));
                    rectUp.Add(new PointD(ds_xMax.Value!.Value, soilLayer.HorizontalElevation.Value!.Value));

                    // The last layer has no lower neighbour, so its band is closed at the section
                    // bottom.
                    if (i == soilLayers.Count - 1)
                    {
                        rectUp.Add(new PointD(ds_xMax.Value!.Value, ds_zMin.Value!.Value));
                        rectUp.Add(new PointD(ds_xMin.Value!.Value, ds_zMin.Value!.Value));
                    }
                    else
                    {
                        var nextSoilLayer = soilLayers[i + 1];
                        rectUp.Add(new PointD(ds_xMax.Value!.Value, nextSoilLayer.HorizontalElevation.Value!.Value));
                        rectUp.Add(new PointD(ds_xMin.Value!.Value, nextSoilLayer.HorizontalElevation.Value!.Value));
                    }

                    // buff holds rectUp itself rather than a copy; this works because rectUp is
                    // not touched again until the next pass clears it.
                    buff.Add(rectUp);
                }
                else
                {
                    // Otherwise the layer's own outline is used, and a POLYLINE-type layer's
                    // points are closed through the section's bottom-right and bottom-left corners
                    // to take in the whole area beneath them.
                    foreach (var point in soilLayer.Points)
                    {
                        rectUp.Add(new PointD(point.X.Value!.Value, point.Z.Value!.Value));
                    }

                    if (soilLayer.SoilLayerType == SoilLayerTypeEnum.POLYLINE)
                    {
                        rectUp.Add(new PointD(ds_xMax.Value!.Value, ds_zMin.Value!.Value));
                        rectUp.Add(new PointD(ds_xMin.Value!.Value, ds_zMin.Value!.Value));
                    }

                    // A copy is needed here because rectUp is cleared right after and refilled
                    // with the outlines of the following layers.
                    buff.Add(new PathD(rectUp));
                    rectUp.Clear();
                    // Subtracting the outline of every later layer leaves only the part not
                    // claimed by layers further down the list. Example: the area below z 0 minus a
                    // later area below z -3 leaves the band from 0 to -3.
                    for (int j = i + 1; j < soilLayers.Count; j++)
                    {
                        var soilLayerNew = soilLayers[j];
                        toDiff.Clear();
                        fromDiff.Clear();
                        rectUp.Clear();
                        foreach (var point in soilLayerNew.Points)
                        {
                            rectUp.Add(new PointD(point.X.Value!.Value, point.Z.Value!.Value));
                        }

                        if (soilLayerNew.SoilLayerType == SoilLayerTypeEnum.POLYLINE)
                        {
                            rectUp.Add(new PointD(ds_xMax.Value!.Value, ds_zMin.Value!.Value));
                            rectUp.Add(new PointD(ds_xMin.Value!.Value, ds_zMin.Value!.Value));
                        }

                        toDiff.AddRange(buff);
                        fromDiff.Add(rectUp);

                        buff = Clipper.Difference(toDiff, fromDiff, FillRule.NonZero, ModelAnalyzerConstants.PrecisionForClipper2);
                    }
                }

                // A layer whose region vanished after the subtractions contributes nothing.
                if (buff.Count == 0)
                {
                    continue;
                }
                PathsD resToIntersect = new PathsD();
                toDiff.Clear();
                fromDiff.Clear();
                foreach (var item in buff)
                {
                    toDiff.Add(item);
                }
                foreach (var item in res)
                {
                    fromDiff.Add(item);
                }

                // Keeps only the part of res that lies inside this layer's region.
                resToIntersect = Clipper.Intersect(toDiff, fromDiff, FillRule.NonZero, ModelAnalyzerConstants.PrecisionForClipper2);
                if (resToIntersect.Count == 0)
                {
                    continue;
                }

                //Dividere in strisce di larghezza DeltaMeshSurcharge. wall.X è sicuramente interno alla parte uphill

                //Calcola quante strisce servono attorno alla paratia per dare la possibilità di calcolare i carichi su essa
                int totSteps = (int)Math.Floor((topLinePartXMax.Value!.Value - topLinePartXMin.Value!.Value) / ds.AnalysisProperty.DeltaMeshSurcharge.Value!.Value);
                // totSteps is the floored number of DeltaMeshSurcharge widths in the top-line
                // part's X span (e.g. span 5 to 20 with width 0.5 gives 30). direction sends the
                // strips from the wall towards increasing X when topLinePartXMax lies beyond
                // wall.X, and towards decreasing X otherwise.
                int direction = (topLinePartXMax.Value!.Value > wall.X.Value!.Value) ? +1 : -1;

                PathsD stripIntersection = new PathsD();

                for (int j = 0; j <= totSteps - 1; j++)
                {
                    toDiff.Clear();
                    fromDiff.Clear();

                    PathD stepRect = new PathD();

                    // Strip j covers the j-th width away from wall.X, and xMin is always the
                    // smaller abscissa. Example: wall.X 10 and width 0.5 give [10, 10.5] for j 0
                    // with direction +1, and [9.5, 10] with direction -1.
                    double xMin = (direction > 0) ? wall.X.Value!.Value + direction * (ds.AnalysisProperty.DeltaMeshSurcharge.Value!.Value * j) : wall.X.Value!.Value + direction * (ds.AnalysisProperty.DeltaMeshSurcharge.Value!.Value * (j + 1));
                    double xMax = (direction > 0) ? wall.X.Value!.Value + direction * (ds.AnalysisProperty.DeltaMeshSurcharge.Value!.Value * (j + 1)) : wall.X.Value!.Value + direction * (ds.AnalysisProperty.DeltaMeshSurcharge.Value!.Value * j);

                    // The strip spans the full section height, so the intersection limits only X.
                    stepRect.Add(new PointD(xMin, ds_zMax.Value!.Value));
                    stepRect.Add(new PointD(xMax, ds_zMax.Value!.Value));
                    stepRect.Add(new PointD(xMax, ds_zMin.Value!.Value));
                    stepRect.Add(new PointD(xMin, ds_zMin.Value!.Value));

                    toDiff.AddRange(resToIntersect);
                    fromDiff.Add(stepRect);

                    // The same resToIntersect is clipped by each strip in turn; strips that miss
                    // it add no item.
                    stripIntersection = Clipper.Intersect(toDiff, fromDiff, FillRule.NonZero, ModelAnalyzerConstants.PrecisionForClipper2);
                    if (stripIntersection.Count != 0)
                    {
                        // deltaX is always one mesh width; the averaging helper receives the
                        // clipped shapes and this width, and its result becomes Quota.
                        double deltaX = xMax - xMin;
                        double avg = GetAverageHeightFromIntersectionPoints(stripIntersection, deltaX);
                        SlopeSurchargeContributionItem item = new SlopeSurchargeContributionItem()
                        {
                            StartX = new PhysicalLength(xMin),
                            EndX = new PhysicalLength(xMax),
                            Quota = new PhysicalLength(avg)
                        };
                        // Each item lists only the current layer, so the same X range can appear
                        // once for every layer that reaches it.
                        item.SoilLayerList.Add(soilLayer);
                        strip.ContributionItems.Add(item);
                    }
                }
            }
            // Items are grouped by layer in list order, and within a layer they are ordered by
            // distance from the wall.
            return strip;
        }

        /// <summary>
        /// Pressure is the layer's dry unit weight times the given height, e.g. 18 × 2 = 36 in the
        /// model's units.
        /// </summary>
        public static PhysicalPressure GetPressureFromSoil(PhysicalLength width, PhysicalLength height, SoilLayer soilLayer)
        {
            return new PhysicalPressure(soilLayer.Soil.UnitWeightGammaDry.Value!.Value * height.Value!.Value);
        }

        /// <summary>
        /// Returns linear overpressure segments along the wall on the drive or resist side, or an
        /// empty list when any water or excavation elevation is missing.
        /// </summary>
        public static List<WallSurcharge> CreateWestergaardOverpressuresIntervalsForWall(Project project, Stage stage, Wall wall, bool isDriveSide)
        {
            List<WallSurcharge> wallSurcharges = new List<WallSurcharge>();

            DesignSection ds = stage.Parent;

            // Item2 of the water and excavation tuples is used for the drive side and Item1 for
            // the resist side; Item1 of the wall extension is taken as the wall bottom.
            var waterElevations = ModelAnalyzer.GetWaterElevationAroundWall(stage, wall);
            var excavationElevations = ModelAnalyzer.GetExcavationElevationAroundWall(wall, stage);
            var wallExtension = ModelAnalyzer.GetWallExtension(wall, ds);

            // Wgap makes the resist side measure its water from the excavation level.
            bool isWgapTransientCondition = ds.AnalysisProperty.Wgap;

            // All four elevations must be present, even though only one side's values are used
            // afterwards.
            if (waterElevations != null && waterElevations.Item1 != null && waterElevations.Item2 != null && excavationElevations != null && excavationElevations.Item1 != null && excavationElevations.Item2 != null)
            {
                double waterElevation = isDriveSide ? waterElevations.Item2!.Value!.Value : waterElevations.Item1!.Value!.Value;
                double excavationElevation = isDriveSide ? excavationElevations.Item2!.Value!.Value : excavationElevations.Item1!.Value!.Value;
                double bottomWallElevation = wallExtension.Item1!.Value!.Value;

                List<Tuple<double, double>> waterIntervals = new List<Tuple<double, double>>();

                //Se c'è un liner non devo considerare l'acqua come una linea ma come spot. Mi serve il livello iniziale su entrambi i lati e il livello di fondo paratia
                //Caso di waterLevel lato opposto inferiore
                bool isLiner = false;
                // A lining counts only when the lined side matches the wall's placement.
                if (wall.WallPlacement == WallPlacementEnum.LEFT && stage.Water.LiningLeftWall) isLiner = true;
                if (wall.WallPlacement == WallPlacementEnum.RIGHT && stage.Water.LiningRightWall) isLiner = true;
                // On pervious soil the water column runs down to the wall bottom, and on the
                // resist side it starts at the excavation level when the wall is lined or Wgap is
                // set.
                if(ds.SeismicOptions.IsWaterPerviousSoil)
                {
                    if (!isLiner)
                    {
                        if (isDriveSide)
                        {
                            waterIntervals.Add(Tuple.Create(waterElevation, bottomWallElevation));
                        }
                        else
                        {
                            //Modifico waterElevation visto che se glie due livelli sono gli stessi poi quando calcolo wsForce non la cambio in caso di liner. Forzando la condizione di linea
                            waterElevation = isWgapTransientCondition ? excavationElevation : waterElevation;
                            // Replacing waterElevation here keeps it equal to the interval top for
                            // the formula calls below.
                            waterIntervals.Add(Tuple.Create(waterElevation, bottomWallElevation));
                        }
                    }
                    else
                    {
                        if (isDriveSide)
                        {
                            waterIntervals.Add(Tuple.Create(waterElevation, bottomWallElevation));
                        }
                        else
                        {
                            // For a lined wall the resist interval starts at the excavation level;
                            // waterElevation itself is moved inside the step loop.
                            waterIntervals.Add(Tuple.Create(excavationElevation, bottomWallElevation));
                        }
                    }
                }
                else
                {
                    // On impervious soil only water above the excavation counts, from the water
                    // level down to the excavation; the resist side is skipped when the wall is
                    // lined or Wgap is set.
                    if (waterElevation > excavationElevation) //Se stiamo sollevando l'acqua sovrappressione

                    {
                        if (isDriveSide || (!isLiner && !isWgapTransientCondition))
                        {
                            waterIntervals.Add(Tuple.Create(waterElevation, excavationElevation));
                        }
                    }
                }
                

                // Each interval is walked downward in steps of WestergaardVerticalStep.
                foreach (var item in waterIntervals)
                {
                    double elevationStep = item.Item1;
                    // Stepping never goes below the wall bottom, even when the interval ends
                    // lower.
                    double minElevation = Math.Max(item.Item2, bottomWallElevation); 

                    while (elevationStep > minElevation)
                    {
                        // On a lined or Wgap resist side the free surface is moved to the
                        // excavation level, so depths are counted from there.
                        if(!isDriveSide && (isLiner || isWgapTransientCondition))
                        {
                            waterElevation = excavationElevation;
                        }

                        // Overpressure at the step top and bottom, passing the depth below the
                        // water surface, the surface elevation and the interval's lower end.
                        double surcharge = FormulasLibrary.FormulasLibrary.CalculateWestergaard(project.ProjectUom, waterElevation - elevationStep, waterElevation, item.Item2, ds.SeismicOptions);
                        // The last segment is shortened to end at minElevation. Example: an
                        // interval from 10 to 7 with step 1.4 gives segments 10–8.6, 8.6–7.2 and
                        // 7.2–7.
                        double nextMinElevation = Math.Max(elevationStep - ds.SeismicOptions.WestergaardVerticalStep.Value!.Value, minElevation);
                        double surchargeNext = FormulasLibrary.FormulasLibrary.CalculateWestergaard(project.ProjectUom, waterElevation - nextMinElevation, waterElevation, item.Item2, ds.SeismicOptions);

                        // The sign of ExitCosine orients both values, and a zero cosine yields
                        // zero pressures.
                        int sign = Math.Sign(wall.ExitCosine.Value!.Value);
                        surcharge *= sign;
                        surchargeNext *= sign;

                        WallSurcharge sur = new WallSurcharge
                        {
                            TopElevation = new PhysicalLength(elevationStep),
                            SurchargeAtTopElevation = new PhysicalPressure(surcharge),
                            LowerElevation = new PhysicalLength(nextMinElevation),
                            SurchargeAtLowerElevation = new PhysicalPressure(surchargeNext)
                        };
                        wallSurcharges.Add(sur);

                        // After a shortened last segment, the next top falls at or below
                        // minElevation, so the loop ends.
                        elevationStep -= ds.SeismicOptions.WestergaardVerticalStep.Value!.Value;
                    }
                }               
            }
            return wallSurcharges;
        }



        /// <summary>
        /// Preleva il sovraccarico massimo sulla paratia di monte o a valle per farci poi una verifica
        /// </summary>
        /// <param name="project"></param>
        /// <param name="stage"></param>
        /// <returns></returns>
        public static double GetMaximumWestergaardOverpressure(Project project, Stage stage)
        {
            // Starts at zero, so 0 is returned when no wall is enabled or no segment is produced.
            DesignSection ds = stage.Parent;
            double overpressure = 0;
            List<WallSurcharge> buffLeftDrive = new List<WallSurcharge>();
            List<WallSurcharge> buffLeftResist = new List<WallSurcharge>();

            // The left wall is evaluated on both sides; a missing or disabled wall leaves both
            // lists empty.
            if (ds.WallLeft != null && ds.WallLeft.IsEnabled)
            {
                buffLeftDrive = CreateWestergaardOverpressuresIntervalsForWall(project, stage, ds.WallLeft, true);
                buffLeftResist = CreateWestergaardOverpressuresIntervalsForWall(project, stage, ds.WallLeft, false);
            }

            // Both ends of each segment are compared by absolute value, since their signs follow
            // the wall's orientation.
            foreach (var item in buffLeftDrive)
            {
                if (Math.Abs(item.SurchargeAtTopElevation.Value!.Value) > overpressure)
                {
                    overpressure = Math.Abs(item.SurchargeAtTopElevation.Value!.Value);
                }

                if (Math.Abs(item.SurchargeAtLowerElevation.Value!.Value) > overpressure)
                {
                    overpressure = Math.Abs(item.SurchargeAtLowerElevation.Value!.Value);
                }
            }

            foreach (var item in buffLeftResist)
            {
                if (Math.Abs(item.SurchargeAtTopElevation.Value!.Value) > overpressure)
                {
                    overpressure = Math.Abs(item.SurchargeAtTopElevation.Value!.Value);
                }

                if (Math.Abs(item.SurchargeAtLowerElevation.Value!.Value) > overpressure)
                {
                    overpressure = Math.Abs(item.SurchargeAtLowerElevation.Value!.Value);
                }
            }

            // The lists are reset so that a missing right wall does not scan the left values
            // again; the same variables then hold the right wall's results.
            buffLeftDrive = new List<WallSurcharge>();
            buffLeftResist = new List<WallSurcharge>();

            if (ds.WallRight != null && ds.WallRight.IsEnabled)
            {
                buffLeftDrive = CreateWestergaardOverpressuresIntervalsForWall(project, stage, ds.WallRight, true);
                buffLeftResist = CreateWestergaardOverpressuresIntervalsForWall(project, stage, ds.WallRight, false);
            }

            foreach (var item in buffLeftDrive)
            {
                if (Math.Abs(item.SurchargeAtTopElevation.Value!.Value) > overpressure)
                {
                    overpressure = Math.Abs(item.SurchargeAtTopElevation.Value!.Value);
                }

                if (Math.Abs(item.SurchargeAtLowerElevation.Value!.Value) > overpressure)
                {
                    overpressure = Math.Abs(item.SurchargeAtLowerElevation.Value!.Value);
                }
            }

            foreach (var item in buffLeftResist)
            {
                if (Math.Abs(item.SurchargeAtTopElevation.Value!.Value) > overpressure)
                {
                    overpressure = Math.Abs(item.SurchargeAtTopElevation.Value!.Value);
                }

                if (Math.Abs(item.SurchargeAtLowerElevation.Value!.Value) > overpressure)
                {
                    overpressure = Math.Abs(item.SurchargeAtLowerElevation.Value!.Value);
                }
            }

            // The largest magnitude over both walls and both sides, in the units returned by
            // CalculateWestergaard.
            return overpressure;
        }
        
        /// <summary>
        /// Returns the section-level DeltaPhiLeftDrive, replaced by the stage's own value when the
        /// stage has an entry with a non-null value, or 0 when neither is set.
        /// </summary>
        public static PhysicalPure GetDeltaPhiLeftDriveOnStage(Stage stage)
        {
            DesignSection ds = stage.Parent;

            PhysicalPure deltaPhi = new PhysicalPure(0);
            if (ds.AnalysisProperty.DeltaPhiLeftDrive != null)
            {
                if (ds.AnalysisProperty.DeltaPhiLeftDrive.Value != null)
                {
                    deltaPhi = new PhysicalPure(ds.AnalysisProperty.DeltaPhiLeftDrive.Value);
                }
            }
            // The stage entry is checked after the section default, so a stage value takes
            // precedence.
            if (ds.AnalysisProperty.StageAnalysisPropertyDependentData.ContainsKey(stage))
            {
                if (ds.AnalysisProperty.StageAnalysisPropertyDependentData[stage].DeltaPhiLeftDrive != null)
                {
                    if (ds.AnalysisProperty.StageAnalysisPropertyDependentData[stage].DeltaPhiLeftDrive.Value != null)
                    {
                        deltaPhi = new PhysicalPure(ds.AnalysisProperty.StageAnalysisPropertyDependentData[stage].DeltaPhiLeftDrive.Value);
                    }
                }
            }
            return deltaPhi;
        }
    }
}
