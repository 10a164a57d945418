/*
 * Splits the slip-surface slices at every point along their bases where ground or water conditions
 * change, so that no resulting slice straddles a change. It first collects dividing points on the
 * slice bases. These are crossings with soil layer boundaries, crossings of the base with the
 * water line (a linear level, a custom polyline, or the zero isocurve when filtration analysis is
 * on), and base projections of where the water line crosses slice tops, of top-line points and of
 * strip points. After sorting, each input slice is cut at the points inside its X range. Each cut
 * takes its top elevation from the top line, or from the points returned by
 * InsertTopLinePointsInSlice where the top line has a vertical step. Finally every resulting slice
 * gets left and right shape function values based on its position within the whole surface span.
 */
using log4net;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections.Generic;
using System.Linq;
using FormulasLibrary;
using Stage = ParatiePlusModel.Model.ModelObject.Stage;

namespace QuaveVia.PeldeRo_Utility
{
    public partial class PeldeRo_Utility
    {
        /// <summary>
        /// Creates a list of slices for the ultimate analysis of slope stability using the PeldeRo method.
        /// </summary>
        /// <param name="stage">The stage in which the analysis is performed.</param>
        /// <param name="criticalSurface">The critical surface to be analyzed.</param>
        /// <param name="uncheckedList">The initial list of slices, unchecked for subdivisions.</param>
        /// <param name="currentStratigraphy">The current stratigraphy of the ground.</param>
        /// <param name="topLine">The top line of the stage.</param>
        /// <returns>A list of slices properly divided to be considered during the analysis.</returns>
        public static List<SliceProperties> CreateUltimateSlicesList(
            Stage stage,
            CriticalSurface criticalSurface,
            List<SliceProperties> uncheckedList,
            Stratigraphy currentStratigraphy,
            TopLine topLine,
            List<PointXZ> isocurve0)
        {
            // Equality used for the duplicate checks from the water stage onward; the soil-layer
            // loop calls Contains without it and so relies on the default equality of PointXZ.
            var pointComparer = new PointEqualityComparer();
            // Final output, filled slice by slice in the order of uncheckedList, with each parent
            // slice replaced by its sub-slices.
            var resultList = new List<SliceProperties>();
            // Holder for the point computed on a horizontal layer crossing.
            var point = new PointXZ();
            // Dividing points on the slice bases, gathered by every stage below; it may
            // deliberately hold two points with the same X where the top line has a vertical step.
            var uniqueIntersectionPoints = new List<PointXZ>();
            // Per-slice parallel lists: entry n of the top list is the top point directly above
            // base point n. Both are cleared for each input slice.
            var uniqueFinalBasePoint = new List<PointXZ>();
            var uniqueFinalTopPoint = new List<PointXZ>();
            // Sub-slices of the slice currently being split, copied into resultList once that
            // slice is done.
            var tempResultList = new List<SliceProperties>();

            // Same object as stage.Water, which the filtration test below reads directly.
            var water = stage.Water;

        // Verify all the soilLayer that intersect every single slice of the provided slices list
        for (int i = 0; i < uncheckedList.Count; i++)
            {
                // Each slice base is treated as the straight segment p1-p2 between its initial and
                // final critical-surface points. All the .Value.Value reads expect these
                // coordinates to be set.
                var slice = uncheckedList[i];
                var p1 = new PointXZ(slice.X_Initial_CS.Value.Value, slice.Z_Initial_CS.Value.Value);
                var p2 = new PointXZ(slice.X_Final_CS.Value.Value, slice.Z_Final_CS.Value.Value);

                // Every layer is tested against every slice, so each layer boundary contributes at
                // most one point per base segment, or one per layer segment for polylines and
                // lenses.
                foreach (var layer in currentStratigraphy.SoilLayers)
                {
                    // A horizontal layer cuts the base only if its elevation lies strictly between
                    // the two base end elevations, so a layer exactly at an end elevation adds
                    // nothing.
                    if (layer.SoilLayerType == SoilLayerTypeEnum.HORIZONTAL)
                    {
                        if (layer.HorizontalElevation.Value.Value < Math.Max(slice.Z_Initial_CS.Value.Value, slice.Z_Final_CS.Value.Value)
                            && layer.HorizontalElevation.Value.Value > Math.Min(slice.Z_Initial_CS.Value.Value, slice.Z_Final_CS.Value.Value))
                        {
                            // CoeffAng and TermNoto describe the base as z = coefAng * x +
                            // termineNoto, which the inversion below solves for x.
                            double coefAng = FormulasLibrary.FormulasLibrary.CoeffAng(p1, p2);

                            // Guards the division by the slope below.
                            if (Math.Abs(coefAng) > 0)
                            {
                                double termineNoto = FormulasLibrary.FormulasLibrary.TermNoto(p1, coefAng);

                                // Example: a base from (0,0) to (4,-2) has slope -0.5 and
                                // intercept 0; a layer at -1 gives x = (-1 - 0) / -0.5 = 2, so the
                                // point is (2,-1).
                                point = new PointXZ((layer.HorizontalElevation.Value.Value - termineNoto) / coefAng, layer.HorizontalElevation.Value.Value);
                                // Unlike the polyline branch, this point is added without a
                                // distance or duplicate test.
                                uniqueIntersectionPoints.Add(point);
                            }
                        }
                    }   //verifico solo per piani orizzontali
                    else
                    {
                        // Base line coefficients are computed once per layer and shared by every
                        // layer segment in the polyline and lens branches.
                        double coefAng = FormulasLibrary.FormulasLibrary.CoeffAng(p1, p2);
                        double termineNoto = FormulasLibrary.FormulasLibrary.TermNoto(p1, coefAng);

                        // Check tutte le intersezioni poligonali e irregolari
                        if (layer.SoilLayerType == SoilLayerTypeEnum.POLYLINE)
                        {
                            // Polyline layers are open: segment j joins point j to point j+1.
                            // Because j stops at Count-2, the wrap to index 0 on the next line is
                            // never chosen here.
                            for (int j = 0; j < layer.Points.Count - 1; j++)
                            {
                                PointXZ? pIntersection = null;
                                int k = j + 1 > layer.Points.Count - 1 ? 0 : j + 1;

                                // A non-vertical layer segment is intersected line-to-line with
                                // the base. A vertical one (equal X) is intersected by evaluating
                                // the base at that X through Intersect.
                                if (layer.Points[j].X.Value.Value != layer.Points[k].X.Value.Value)
                                {
                                    double coefAngLayer = FormulasLibrary.FormulasLibrary.CoeffAng(layer.Points[j], layer.Points[k]);
                                    double termineNotoLayer = FormulasLibrary.FormulasLibrary.TermNoto(layer.Points[j], coefAngLayer);

                                    pIntersection = FormulasLibrary.FormulasLibrary.IntersectTwoLines(coefAng, termineNoto, coefAngLayer, termineNotoLayer);
                                }
                                else
                                    pIntersection = FormulasLibrary.FormulasLibrary.Intersect(p1, p2, layer.Points[j].X.Value.Value);

                                // A crossing is kept only if it meets all of these tests. Its X
                                // must be strictly inside both the base and the layer segment X
                                // ranges. It must be at least PelderoConstants.Tolerance from both
                                // base endpoints, so that no near-zero-width slice is created. It
                                // must lie on both segments, and it must not already be present.
                                if (pIntersection != null)
                                {
                                    if (pIntersection.X.Value.Value > Math.Min(p1.X.Value.Value, p2.X.Value.Value)
                                        && pIntersection.X.Value.Value < Math.Max(p1.X.Value.Value, p2.X.Value.Value)
                                        && pIntersection.X.Value.Value > Math.Min(layer.Points[j].X.Value.Value, layer.Points[k].X.Value.Value)
                                        && pIntersection.X.Value.Value < Math.Max(layer.Points[j].X.Value.Value, layer.Points[k].X.Value.Value)
                                        && pIntersection.X.Value.Value > Math.Min(layer.Points[j].X.Value.Value, layer.Points[k].X.Value.Value)
                                        && pIntersection.X.Value.Value < Math.Max(layer.Points[j].X.Value.Value, layer.Points[k].X.Value.Value)
                                        && (pIntersection - p2).getR() >= PelderoConstants.Tolerance
                                        && (pIntersection - p1).getR() >= PelderoConstants.Tolerance
                                        && FormulasLibrary.FormulasLibrary.OnSegment(p1, p2, pIntersection)
                                        && FormulasLibrary.FormulasLibrary.OnSegment(layer.Points[j], layer.Points[k], pIntersection)
                                        && !uniqueIntersectionPoints.Contains(pIntersection))
                                    {
                                        // Kept crossings later become cut positions for whichever
                                        // input slice contains their X.
                                        uniqueIntersectionPoints.Add(pIntersection);
                                    }
                                        
                                }
                            }
                        }
                        else if (layer.SoilLayerType == SoilLayerTypeEnum.LENS)
                        {
                            // Lens layers are closed: when j is the last index, t wraps to 0, so
                            // the segment from the last point back to the first is also tested.
                            for (int j = 0; j < layer.Points.Count; j++)
                            {
                                PointXZ? pIntersection = null;
                                // Same wrap rule as the polyline branch, but here it is actually
                                // reached.
                                int t = j + 1 > layer.Points.Count - 1 ? 0 : j + 1;

                                // Vertical lens edges are handled through Intersect at the edge X,
                                // as in the polyline case.
                                if (layer.Points[j].X.Value.Value != layer.Points[t].X.Value.Value)
                                {
                                    double coefAngLayer = FormulasLibrary.FormulasLibrary.CoeffAng(layer.Points[j], layer.Points[t]);
                                    double termineNotoLayer = FormulasLibrary.FormulasLibrary.TermNoto(layer.Points[j], coefAngLayer);
                                    pIntersection = FormulasLibrary.FormulasLibrary.IntersectTwoLines(coefAng, termineNoto, coefAngLayer, termineNotoLayer);
                                }
                                else
                                    pIntersection = FormulasLibrary.FormulasLibrary.Intersect(p1, p2, layer.Points[j].X.Value.Value);

                                // Lens crossings are accepted on the X-range and endpoint-distance
                                // tests alone, without the OnSegment and duplicate tests used for
                                // polylines.
                                if (pIntersection != null)
                                {
                                    if (pIntersection.X.Value.Value > Math.Min(p1.X.Value.Value, p2.X.Value.Value)
                                        && pIntersection.X.Value.Value < Math.Max(p1.X.Value.Value, p2.X.Value.Value)
                                        && pIntersection.X.Value.Value > Math.Min(layer.Points[j].X.Value.Value, layer.Points[t].X.Value.Value)
                                        && pIntersection.X.Value.Value < Math.Max(layer.Points[j].X.Value.Value, layer.Points[t].X.Value.Value)
                                        && pIntersection.X.Value.Value > Math.Min(layer.Points[j].X.Value.Value, layer.Points[t].X.Value.Value)
                                        && pIntersection.X.Value.Value < Math.Max(layer.Points[j].X.Value.Value, layer.Points[t].X.Value.Value)
                                        && (pIntersection - p2).getR() >= PelderoConstants.Tolerance
                                        && (pIntersection - p1).getR() >= PelderoConstants.Tolerance)
                                    {
                                        // Added directly to the shared dividing-point list.
                                        uniqueIntersectionPoints.Add(pIntersection);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            //Add additional Dividing Point For TL
            if (!stage.Water.UseFiltrationAnalysis)
            {
                // Without filtration analysis, the water comes from the stage definition, either
                // as linear parts or as a custom point list.
                if (water.WaterType == WaterTypeEnum.LINEAR)
                {
                    //Per ogni WaterPart cerchiamo una intersezione con la CS, altrimenti non serve dividere le fette
                    foreach (WaterLinePart part in stage.Water.WaterLineParts)
                    {
                        // Each linear part is modelled as a horizontal line at the part elevation
                        // spanning the model from XMin to XMax, so both points always share one Z.
                        var pWater1 = new PointXZ(stage.Parent.XMin.Value.Value, part.Elevation.Value.Value);

                        var pWater2 = new PointXZ(stage.Parent.XMax.Value.Value, part.Elevation.Value.Value);

                        // For a circular surface, chords between the initial base points of
                        // consecutive slices stand in for the arc. Only pairs i and i+1 are used,
                        // so the final point of the last slice is never a chord end.
                        if (IsCriticalSurfaceCircular(criticalSurface))
                        {
                            for (int i = 0; i < uncheckedList.Count - 1; i++)
                            {
                                //ci prendiamo due punti di ogni slice così da capire se intersecano o meno la CS circolare
                                var p1 = new PointXZ(uncheckedList[i].X_Initial_CS.Value.Value, uncheckedList[i].Z_Initial_CS.Value.Value);
                                // Chord end is the next slice's initial point, which for
                                // contiguous slices is this slice's final point.
                                var p2 = new PointXZ(uncheckedList[i+1].X_Initial_CS.Value.Value, uncheckedList[i+1].Z_Initial_CS.Value.Value);
                                //intersezione fette-wl
                                PointXZ? result = FormulasLibrary.FormulasLibrary.IntersectTwoLines(FormulasLibrary.FormulasLibrary.CoeffAng(p1, p2), FormulasLibrary.FormulasLibrary.TermNoto(p1, FormulasLibrary.FormulasLibrary.CoeffAng(p1, p2)), FormulasLibrary.FormulasLibrary.CoeffAng(pWater1, pWater2), FormulasLibrary.FormulasLibrary.TermNoto(pWater1, FormulasLibrary.FormulasLibrary.CoeffAng(pWater1, pWater2)));
                                //devono intersecare le fette della CS
                                if (result != null && result.X.Value.Value > p1.X.Value.Value && result.X.Value.Value < p2.X.Value.Value && !uniqueIntersectionPoints.Contains(result, pointComparer))
                                {
                                    // Accepted only when strictly between the chord ends in X and
                                    // not already present under pointComparer.
                                    uniqueIntersectionPoints.Add(result);
                                }
                            }
                        }
                        else
                        {
                            // For a non-circular surface, the surface polyline segments are
                            // intersected directly instead of slice chords.
                            for (int i = 0; i < criticalSurface.GenericCriticalSurface.Count - 1; i++)
                            {
                                var cs1 = criticalSurface.GenericCriticalSurface[i];
                                var cs2 = criticalSurface.GenericCriticalSurface[i + 1];
                                // The parameterless point stands for 'no result'; the null checks
                                // further down reject it if nothing replaces it.
                                PointXZ result = new PointXZ();

                                //effettuo un controllo in caso le quote su z dei due punti siano uguali (senza prendere l'X
                                if (cs1.Z.Value.Value != cs2.Z.Value.Value)
                                {
                                    // A sloping surface segment is intersected line-to-line with
                                    // the horizontal water line.
                                    result = FormulasLibrary.FormulasLibrary.IntersectTwoLines(FormulasLibrary.FormulasLibrary.CoeffAng(cs1, cs2), FormulasLibrary.FormulasLibrary.TermNoto(cs1, FormulasLibrary.FormulasLibrary.CoeffAng(cs1, cs2)), FormulasLibrary.FormulasLibrary.CoeffAng(pWater1, pWater2), FormulasLibrary.FormulasLibrary.TermNoto(pWater1, FormulasLibrary.FormulasLibrary.CoeffAng(pWater1, pWater2)));
                                }
                                else
                                {
                                    // A flat surface segment cannot be intersected line-to-line
                                    // with the flat water line. Its midpoint is used instead, at
                                    // the segment's own elevation. Example: from (0,-2) to (4,-2),
                                    // the candidate is (2,-2).
                                    var cs = (cs1.X.Value.Value + cs2.X.Value.Value) / 2;

                                    result = new PointXZ(cs, cs1.Z.Value.Value);

                                    // This holds for every linear part because both water points
                                    // share the part elevation. If the flat segment lies at a
                                    // different height from the water, the segment is skipped. In
                                    // the example above, water at -2 keeps (2,-2) and water at -1
                                    // skips it.
                                    if (pWater1.Z.Value.Value == pWater2.Z.Value.Value)
                                    {
                                        if (result.Z.Value.Value != pWater1.Z.Value.Value)
                                        {
                                            result = new PointXZ();
                                            continue;
                                        }
                                    }
                                }
                                // A point is eligible only when cs1.X < x < cs2.X, so this test
                                // relies on the surface points running in increasing X.
                                bool isPointEligible = false;
                                // Rejects a result whose coordinates were never set.
                                if (result.X != null && result.X.Value != null && result.Z != null && result.Z.Value != null)
                                {
                                    if (result.X.Value.Value > cs1.X.Value.Value && result.X.Value.Value < cs2.X.Value.Value)
                                    {
                                        isPointEligible = true;
                                    }
                                    if (isPointEligible && !uniqueIntersectionPoints.Contains(result, pointComparer))
                                    {
                                        uniqueIntersectionPoints.Add(result);
                                    }
                                }
                            }
                        }
                    }
                }
                else if (water.WaterType == WaterTypeEnum.CUSTOM)
                {

                    //Per ogni WaterPart cerchiamo una intersezione con la CS, altrimenti non serve dividere le fette
                    for (int i = 0; i < water.WaterLinePoints.Count - 1; i++)
                    {
                        // A custom water line is a polyline; each consecutive pair of points is
                        // one water segment.
                        var wPart1 = water.WaterLinePoints[i];
                        var wPart2 = water.WaterLinePoints[i + 1];
                        // Skips a pair that compares equal, since it gives no segment to
                        // intersect.
                        if (wPart1 != wPart2)
                        {
                            if (IsCriticalSurfaceCircular(criticalSurface))
                            {
                                // Same chord approach as the linear case.
                                for (int j = 0; j < uncheckedList.Count - 1; j++)
                                {
                                    //ci prendiamo due punti di ogni slice così da capire se intersecano o meno la CS circolare
                                    var p1 = new PointXZ(uncheckedList[j].X_Initial_CS.Value.Value, uncheckedList[j].Z_Initial_CS.Value.Value);
                                    var p2 = new PointXZ(uncheckedList[j + 1].X_Initial_CS.Value.Value, uncheckedList[j + 1].Z_Initial_CS.Value.Value);
                                    //intersezione fette-wl
                                    PointXZ? result = FormulasLibrary.FormulasLibrary.IntersectTwoLines(FormulasLibrary.FormulasLibrary.CoeffAng(p1, p2), FormulasLibrary.FormulasLibrary.TermNoto(p1, FormulasLibrary.FormulasLibrary.CoeffAng(p1, p2)), FormulasLibrary.FormulasLibrary.CoeffAng(wPart1, wPart2), FormulasLibrary.FormulasLibrary.TermNoto(wPart1, FormulasLibrary.FormulasLibrary.CoeffAng(wPart1, wPart2)));
                                    //devono intersecare le fette della CS
                                    if (FormulasLibrary.FormulasLibrary.OnSegment(p1, p2, result) && FormulasLibrary.FormulasLibrary.OnSegment(wPart1, wPart2, result) && !uniqueIntersectionPoints.Contains(result, pointComparer))
                                    {
                                        // A custom water segment is finite, so unlike a linear
                                        // part the crossing must also lie on the water segment,
                                        // not only on the chord.
                                        uniqueIntersectionPoints.Add(result);
                                    }
                                }
                            }
                            else
                            {
                                for (int j = 0; j < criticalSurface.GenericCriticalSurface.Count - 1; j++)
                                {
                                    var cs1 = criticalSurface.GenericCriticalSurface[j];
                                    var cs2 = criticalSurface.GenericCriticalSurface[j + 1];
                                    // Starts as the parameterless 'no result' point;
                                    // IsValidPointXZ below rejects it if neither branch sets a
                                    // real point.
                                    PointXZ? result = new PointXZ();

                                    //effettuo un controllo in caso le quote su z dei due punti siano uguali (senza prendere l'X
                                    if (wPart1.Z.Value.Value != wPart2.Z.Value.Value)
                                    {
                                        result = FormulasLibrary.FormulasLibrary.IntersectTwoLines(FormulasLibrary.FormulasLibrary.CoeffAng(cs1, cs2), FormulasLibrary.FormulasLibrary.TermNoto(cs1, FormulasLibrary.FormulasLibrary.CoeffAng(cs1, cs2)), FormulasLibrary.FormulasLibrary.CoeffAng(wPart1, wPart2), FormulasLibrary.FormulasLibrary.TermNoto(wPart1, FormulasLibrary.FormulasLibrary.CoeffAng(wPart1, wPart2)));
                                    }
                                    else
                                    {
                                        // A horizontal water segment: solve the surface line for
                                        // the X where it reaches the water elevation.
                                        var coeffAng = FormulasLibrary.FormulasLibrary.CoeffAng(cs1, cs2);
                                        var termNoto = FormulasLibrary.FormulasLibrary.TermNoto(cs1, coeffAng);

                                       // Example: cs1 (0,0), cs2 (4,-4) give slope -1 and
                                       // intercept 0; water at -1 gives x = (-1 - 0) / -1 = 1.
                                       var calculatedX = (wPart1.Z.Value.Value - termNoto) / coeffAng;

                                       var tempResult = new PointXZ(calculatedX, wPart1.Z.Value.Value);
                                        // The solved point is used only if it lies on the surface
                                        // segment; otherwise result stays unset.
                                        if (FormulasLibrary.FormulasLibrary.OnSegment(cs1, cs2, tempResult))
                                        {
                                            result = tempResult;
                                        }
                                    }
                                    // Validity, strict X range of the surface segment, and
                                    // duplicate test under pointComparer.
                                    if (IsValidPointXZ(result) && result.X.Value.Value > cs1.X.Value.Value && result.X.Value.Value < cs2.X.Value.Value && !uniqueIntersectionPoints.Contains(result, pointComparer))
                                    {
                                        uniqueIntersectionPoints.Add(result);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // With filtration analysis, the zero isocurve replaces the stage water line as the
                // polyline crossed against the surface.
                var WaterPart1 = isocurve0;
                    //Per ogni WaterPart cerchiamo una intersezione con la CS, altrimenti non serve dividere le fette
                    for (int i = 0; i < WaterPart1.Count - 1; i++)
                    {
                        var wPart1 = WaterPart1[i];
                        var wPart2 = WaterPart1[i + 1];
                            // The circular-versus-generic choice is made per isocurve segment.
                            if (IsCriticalSurfaceCircular(criticalSurface))
                            {
                                // Chords between consecutive slice initial points, as in the
                                // non-filtration cases.
                                for (int j = 0; j < uncheckedList.Count - 1; j++)
                                {
                                    //ci prendiamo due punti di ogni slice così da capire se intersecano o meno la CS circolare
                                    var p1 = new PointXZ(uncheckedList[j].X_Initial_CS, uncheckedList[j].Z_Initial_CS);
                                    var p2 = new PointXZ(uncheckedList[j + 1].X_Initial_CS, uncheckedList[j + 1].Z_Initial_CS);
                                    //intersezione fette-wl
                                    PointXZ? result = FormulasLibrary.FormulasLibrary.IntersectTwoLines(p1, p2, wPart1, wPart2);
                                    //devono intersecare le fette della CS
                                    if (result != null && FormulasLibrary.FormulasLibrary.OnSegment(p1, p2, result) && FormulasLibrary.FormulasLibrary.OnSegment(wPart1, wPart2, result) && !uniqueIntersectionPoints.Contains(result, pointComparer))
                                    {
                                        uniqueIntersectionPoints.Add(result);
                                    }
                                }
                            }
                            else
                            {
                                // Each surface segment is paired with the current isocurve
                                // segment.
                                for (int j = 0; j < criticalSurface.GenericCriticalSurface.Count - 1; j++)
                                {
                                    var cs1 = criticalSurface.GenericCriticalSurface[j];
                                    var cs2 = criticalSurface.GenericCriticalSurface[j + 1];
                                    // GetInternalIntersectionPoint produces the candidate, and
                                    // only validity and duplicate tests are applied here.
                                    PointXZ? result = GetInternalIntersectionPoint(cs1, cs2, wPart1, wPart2);

                                    // Kept candidates join the same dividing-point list as the
                                    // soil-layer crossings.
                                    if (IsValidPointXZ(result) && !uniqueIntersectionPoints.Contains(result, pointComparer))
                                    {
                                        uniqueIntersectionPoints.Add(result);
                                    }
                                }
                            }
                    }
                }

            //Trovo le intersezioni con il confine di ciascuno slice
            List<PointXZ> uniqueWaterInterSectionPoint = new List<PointXZ>();
            // Second water pass: crossings of the water line with the slice tops. It runs only
            // without filtration analysis, so the isocurve never produces top crossings.
            if (!water.UseFiltrationAnalysis)
            {
                // Linear case, one horizontal water line per part, built the same way as in the
                // first pass.
                if (water.WaterType == WaterTypeEnum.LINEAR)
                {
                    //un punto di partenza per ogni WaterPart
                    foreach (WaterLinePart part in stage.Water.WaterLineParts)
                    {
                        // Same horizontal model line as above.
                        var pWater1 = new PointXZ(stage.Parent.XMin.Value.Value, part.Elevation.Value.Value);

                        var pWater2 = new PointXZ(stage.Parent.XMax.Value.Value, part.Elevation.Value.Value);


                        // Each slice's top-line segment, from initial to final TL point, is tested
                        // in turn.
                        for (int i = 0; i < uncheckedList.Count; i++)
                        {
                            //ci prendiamo due punti di ogni slice così da capire se intersecano o meno la WL
                            //utilizziamo solo la porzione della fetta intersecata dal TL
                            var p1 = new PointXZ(uncheckedList[i].X_Initial_TL, uncheckedList[i].Z_Initial_TL);
                            var p2 = new PointXZ(uncheckedList[i].X_Final_TL, uncheckedList[i].Z_Final_TL);

                            // The top segment and the water line are compared by slope, and equal
                            // slopes are skipped.
                            var coeffWTSlice = FormulasLibrary.FormulasLibrary.CoeffAng(p1, p2);
                            var coeffWaterPart = FormulasLibrary.FormulasLibrary.CoeffAng(pWater1, pWater2);

                            var termNotoSlice = FormulasLibrary.FormulasLibrary.TermNoto(p1, FormulasLibrary.FormulasLibrary.CoeffAng(p1, p2));
                            var termNotoWaterPart = FormulasLibrary.FormulasLibrary.TermNoto(pWater1, FormulasLibrary.FormulasLibrary.CoeffAng(pWater1, pWater2));

                            // Equal slopes mean parallel lines with no single crossing; with
                            // horizontal water, this skips every flat slice top.
                            if (coeffWTSlice != coeffWaterPart)
                            {

                                //intersezione fette-wl
                                PointXZ result = FormulasLibrary.FormulasLibrary.IntersectTwoLines(coeffWTSlice, termNotoSlice, coeffWaterPart, termNotoWaterPart);
                                // The crossing must be at least Tolerance from both top endpoints
                                // and strictly between them in X, which also assumes initial X <
                                // final X.
                                if ((result - p1).getR() >= PelderoConstants.Tolerance && (result - p2).getR() >= PelderoConstants.Tolerance
                                    && result.X.Value.Value > p1.X.Value.Value && result.X.Value.Value < p2.X.Value.Value && !uniqueWaterInterSectionPoint.Contains(result, pointComparer))
                                {
                                    // These points are on the top, not the base; they are
                                    // projected down after both branches.
                                    uniqueWaterInterSectionPoint.Add(result);
                                }

                            }
                                
                            
                        }
                    }
                }
                else if (water.WaterType == WaterTypeEnum.CUSTOM)
                {
                    //un punto di partenza per ogni WaterPart
                    for (int i = 0; i < water.WaterLinePoints.Count - 1; i++)
                    {
                        // Custom water: one segment per consecutive pair of water points.
                        var wPart1 = water.WaterLinePoints[i];
                        var wPart2 = water.WaterLinePoints[i + 1];
                        // Equal consecutive points are skipped, as in the first pass.
                        if (wPart1 != wPart2)
                        {

                            // Every slice top is tested against the current water segment.
                            for (int j = 0; j < uncheckedList.Count; j++)
                            {
                                //ci prendiamo due punti di ogni slice così da capire se intersecano o meno la WL
                                //utilizziamo solo la porzione della fetta intersecata dal TL
                                var p1 = new PointXZ(uncheckedList[j].X_Initial_TL.Value.Value, uncheckedList[j].Z_Initial_TL.Value.Value);
                                var p2 = new PointXZ(uncheckedList[j].X_Final_TL.Value.Value, uncheckedList[j].Z_Final_TL.Value.Value);
                                // Parallel top and water segments are skipped to avoid a
                                // degenerate intersection.
                                if (FormulasLibrary.FormulasLibrary.CoeffAng(p1, p2) != FormulasLibrary.FormulasLibrary.CoeffAng(wPart1, wPart2))
                                {
                                    //intersezione fette-wl
                                    PointXZ result = FormulasLibrary.FormulasLibrary.IntersectTwoLines(FormulasLibrary.FormulasLibrary.CoeffAng(p1, p2), FormulasLibrary.FormulasLibrary.TermNoto(p1, FormulasLibrary.FormulasLibrary.CoeffAng(p1, p2)), FormulasLibrary.FormulasLibrary.CoeffAng(wPart1, wPart2), FormulasLibrary.FormulasLibrary.TermNoto(wPart1, FormulasLibrary.FormulasLibrary.CoeffAng(wPart1, wPart2)));
                                    // Same endpoint-distance and strict X tests as the linear
                                    // case. There is no OnSegment test on the water segment, so a
                                    // crossing of its extension also counts.
                                    if ((result - p1).getR() >= PelderoConstants.Tolerance && (result - p2).getR() >= PelderoConstants.Tolerance
                                        && result.X.Value.Value > p1.X.Value.Value && result.X.Value.Value < p2.X.Value.Value && !uniqueWaterInterSectionPoint.Contains(result, pointComparer))
                                    {
                                        // Stored as a top crossing for projection below.
                                        uniqueWaterInterSectionPoint.Add(result);
                                    }
                                }

                            }
                        }
                    }
                }
            }

            // Each top crossing is projected vertically onto the slice base. A cut there separates
            // the part of the slice above water from the part below.
            foreach (PointXZ waterInterSectionPoint in uniqueWaterInterSectionPoint)
            {
                // Returns the base point at that X, not just a Z value.
                var zFromBottomSlice = GetZOnBottomSliceByX(waterInterSectionPoint.X.Value.Value, uncheckedList);
                if (!uniqueIntersectionPoints.Contains(zFromBottomSlice, pointComparer))
                {
                    // Added only if no equal point is already present.
                    uniqueIntersectionPoints.Add(zFromBottomSlice);
                }
            }

            //Aggiungo i punti del TL in caso fossero dentro la CS
            var wlIntersectionPointToRemove = InsertTopLinePointsInSlice(stage, uncheckedList);

            //Verifico che i punti precedentemente inseriti non siano presenti sulla verticale delle paratie
            for (int i = 0; i < wlIntersectionPointToRemove.Count; i++)
            {
                // Each point returned by InsertTopLinePointsInSlice lies on the top line. It is
                // projected onto the base so the slice can be cut under it.
                var waterInterSectionPoint = wlIntersectionPointToRemove[i];
                var zFromBottomSlice = GetZOnBottomSliceByX(waterInterSectionPoint.X.Value.Value, uncheckedList);

                // Points whose projection falls exactly on the X of an active wall are not used as
                // cuts; the comparison is exact double equality.
                bool isOnWall = false;
                foreach (var wall in GetActiveWallByStage(stage))
                {
                    if (zFromBottomSlice.X.Value.Value == wall.X.Value.Value)
                    {
                        isOnWall = true;
                        break;
                    }
                }
                if (!isOnWall)
                {
                    // Normally added only if new. In the else branch, a point that matches an
                    // existing one is still added when the previous returned point has the same X.
                    // This gives two base points at one X to mark a vertical step in the top line.
                    if (!uniqueIntersectionPoints.Contains(zFromBottomSlice, pointComparer))
                    {
                        uniqueIntersectionPoints.Add(zFromBottomSlice);
                    }
                    else if (i > 0 && wlIntersectionPointToRemove[i - 1].X.Value.Value == waterInterSectionPoint.X.Value.Value)
                    {
                        // The deliberate duplicate; the splitting loop detects it by comparing
                        // neighbouring X values.
                        uniqueIntersectionPoints.Add(zFromBottomSlice);
                    }
                }
            }

            //Aggiungo i punti delle strip in caso fossero dentro la CS
            var stripIntersectionPointToRemove = InsertStripPointsInSlice(stage, uncheckedList);

            // Strip points are projected and added like top crossings, without the wall test.
            foreach (var stripIntersectionPoint in stripIntersectionPointToRemove)
            {
                // Projection onto the base at the strip point X.
                var zFromBottomSlice = GetZOnBottomSliceByX(stripIntersectionPoint.X.Value.Value, uncheckedList);
                if (!uniqueIntersectionPoints.Contains(zFromBottomSlice, pointComparer))
                {
                    // Duplicate test under pointComparer, as for the other projected points.
                    uniqueIntersectionPoints.Add(zFromBottomSlice);
                }
            }

            //Ordiniamo la lista dei punti d'intersezione per X crescenti
            uniqueIntersectionPoints.Sort(PointComparer);

            // Splitting loop. It relies on the dividing points being sorted by X, because it
            // compares neighbours and builds sub-slices from consecutive points.
            for (int i = 0; i < uncheckedList.Count; i++)
            {
                // Per-slice state is reset so points from the previous slice do not leak in.
                tempResultList.Clear();
                uniqueFinalBasePoint.Clear();
                uniqueFinalTopPoint.Clear();

                // Index into wlIntersectionPointToRemove for the step currently being handled; -1
                // means no step is open.
                int indice = -1;

                SliceProperties currentSlice = uncheckedList[i];

                for (int j = 0; j < uniqueIntersectionPoints.Count; j++)
                {
                    // A point exactly on the slice's left edge is kept with the slice's own
                    // initial top elevation.
                    if (uniqueIntersectionPoints[j].X.Value.Value == uncheckedList[i].X_Initial_CS.Value.Value)
                    {
                        uniqueFinalBasePoint.Add(uniqueIntersectionPoints[j]);
                        uniqueFinalTopPoint.Add(new PointXZ(uniqueIntersectionPoints[j].X.Value.Value, uncheckedList[i].Z_Initial_TL.Value.Value));
                    }
                    else if ((uniqueIntersectionPoints[j].X.Value.Value > uncheckedList[i].X_Initial_CS.Value.Value) && (uniqueIntersectionPoints[j].X.Value.Value < uncheckedList[i].X_Final_CS.Value.Value))
                    {
                        // Two consecutive points with the same X mark a top-line step; the j <
                        // Count-1 guard keeps j+1 in range.
                        if (j < uniqueIntersectionPoints.Count - 1 && uniqueIntersectionPoints[j].X.Value.Value == uniqueIntersectionPoints[j + 1].X.Value.Value)
                        {
                            // Finds the first top-line point with this X; its Z is the top on the
                            // left side of the step.
                            for (int k = 0; k < wlIntersectionPointToRemove.Count; k++)
                            {
                                if (wlIntersectionPointToRemove[k].X.Value.Value == uniqueIntersectionPoints[j].X.Value.Value)
                                {
                                    indice = k;
                                    break;
                                }
                            }

                            if (indice < 0)
                            {
                                // An equal-X pair not coming from the top line drops its first
                                // copy here. The second copy then goes through the normal path.
                                continue;
                            }

                            // First copy of the pair, with the left-side top Z.
                            uniqueFinalBasePoint.Add(uniqueIntersectionPoints[j]);
                            uniqueFinalTopPoint.Add(new PointXZ(uniqueIntersectionPoints[j].X.Value.Value, wlIntersectionPointToRemove[indice].Z.Value.Value));
                            continue;
                        }

                        // Normal interior point, or the second copy of a step pair.
                        uniqueFinalBasePoint.Add(uniqueIntersectionPoints[j]);
                        PointXZ? _tempPoint;
                        // With a step open, the second copy takes the Z of the next top-line
                        // entry, the right side of the step. This relies on the two entries being
                        // adjacent, as the insertion rule above guarantees.
                        if (indice >= 0)
                        {
                            // The index is cleared so later points use the top line again.
                            _tempPoint = new PointXZ(uniqueIntersectionPoints[j].X.Value.Value, wlIntersectionPointToRemove[indice + 1].Z.Value.Value);
                            indice = -1;
                        }
                        else
                            _tempPoint = new PointXZ(uniqueIntersectionPoints[j].X.Value.Value, GetZOnTopLineByX(topLine, uniqueIntersectionPoints[j].X.Value.Value));
                        // For a plain interior point, the top Z comes from GetZOnTopLineByX at the
                        // point's X.
                        uniqueFinalTopPoint.Add(_tempPoint);
                    }
                }

                // A slice with no dividing points is passed through unchanged, as the same object.
                if (uniqueFinalBasePoint.Count > 0)
                {
                    for (int j = 0; j < uniqueFinalBasePoint.Count; j++)
                    {
                        // First sub-slice: from the parent's initial edge to the first dividing
                        // point.
                        if (j == 0)
                        {
                            PointXZ finalBasePoint = uniqueFinalBasePoint[j];
                            PointXZ finalTopPoint = uniqueFinalTopPoint[j];
                            // Only these six fields are set on a new sub-slice; other properties,
                            // including the TL X coordinates, are not copied from the parent here.
                            SliceProperties slice = new SliceProperties()
                            {
                                X_Initial_CS = currentSlice.X_Initial_CS,
                                Z_Initial_CS = currentSlice.Z_Initial_CS,
                                Z_Initial_TL = currentSlice.Z_Initial_TL,
                                X_Final_CS = finalBasePoint.X,
                                Z_Final_CS = finalBasePoint.Z,
                                Z_Final_TL = finalTopPoint.Z
                            };
                            tempResultList.Add(slice);
                        }
                        else
                        {
                            
                            // Equal X with the previous point means a step; no zero-width slice is
                            // built. Example with base points [a, b, b, c] and tops [ta, tb1, tb2,
                            // tc]: j=1 builds a→b ending at tb1, j=2 is skipped, and j=3 builds
                            // b→c starting at tb2.
                            if (uniqueFinalBasePoint[j - 1].X.Value.Value != uniqueFinalBasePoint[j].X.Value.Value)
                            {
                                PointXZ initialBasePoint = uniqueFinalBasePoint[j - 1];
                                PointXZ initialTopPoint = uniqueFinalTopPoint[j - 1];
                                PointXZ finalBasePoint = uniqueFinalBasePoint[j];
                                PointXZ finalTopPoint = uniqueFinalTopPoint[j];
                                // Middle sub-slice between two consecutive dividing points, with
                                // top elevations taken from the parallel list.
                                SliceProperties slice = new SliceProperties()
                                {   
                                    X_Initial_CS = initialBasePoint.X,
                                    Z_Initial_CS = initialBasePoint.Z,
                                    Z_Initial_TL = initialTopPoint.Z,
                                    X_Final_CS = finalBasePoint.X,
                                    Z_Final_CS = finalBasePoint.Z,
                                    Z_Final_TL = finalTopPoint.Z
                                };
                                tempResultList.Add(slice);
                            }
                        }

                        // Closing sub-slice from the last dividing point to the parent's final
                        // edge. With a single point, both the j == 0 and this block run, giving
                        // two sub-slices.
                        if (j == uniqueFinalBasePoint.Count - 1)
                        {
                            PointXZ initialBasePoint = uniqueFinalBasePoint[j];
                            PointXZ initialTopPoint = uniqueFinalTopPoint[j];
                            SliceProperties slice = new SliceProperties()
                            {
                                X_Initial_CS = initialBasePoint.X,
                                Z_Initial_CS = initialBasePoint.Z,
                                Z_Initial_TL = initialTopPoint.Z,
                                X_Final_CS = currentSlice.X_Final_CS,
                                Z_Final_CS = currentSlice.Z_Final_CS,
                                Z_Final_TL = currentSlice.Z_Final_TL
                            };
                            tempResultList.Add(slice);
                        }
                    }

                    // Sub-slices keep the order of their dividing points.
                    for (int j = 0; j < tempResultList.Count; j++)
                    {
                        resultList.Add(tempResultList[j]);
                    }
                }
                else
                {
                    // Unsplit slices keep their position in the output order.
                    resultList.Add(uncheckedList[i]);
                }
            }

            //Calcolo dei valori della funzione di forma
            for (int i = 0; i < resultList.Count; i++)
            {
                // Shape functions are filled in on the finished list, after all splitting.
                SliceProperties slice = resultList[i];

                // The span runs from the first slice's start to the last slice's end; it is the
                // same on every iteration.
                double cumulativeWidthBeginning = resultList[0].X_Initial_CS.Value.Value;
                double cumulativeWidthEnd = resultList[resultList.Count - 1].X_Final_CS.Value.Value;

                // Left value from the slice's initial X and right value from its final X, both
                // relative to that span, together with the stage's slope stability settings.
                slice.ShapeFunctionLeft = PeldeRo_Formulas.CalculateShapeFunctionLeft(cumulativeWidthBeginning, cumulativeWidthEnd, resultList[i].X_Initial_CS.Value.Value, stage.SlopeStabilityAnalysisProperty);
                slice.ShapeFunctionRight = PeldeRo_Formulas.CalculateShapeFunctionRight(cumulativeWidthBeginning, cumulativeWidthEnd, resultList[i].X_Final_CS.Value.Value, stage.SlopeStabilityAnalysisProperty);
            }

            // An empty uncheckedList yields an empty result, since every loop above is bounded by
            // list counts.
            return resultList;
        }

    }
}
