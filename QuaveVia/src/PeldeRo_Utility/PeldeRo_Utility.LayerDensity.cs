/*
 * Picks the unit weight of the soil under a pair of top points for a stage, and wraps two
 * soil-analyzer intersection calls for slices and for tieback bond lengths. GetDensityLayer walks
 * the stratigraphy's layers from the last index down to the first. It handles horizontal, polyline
 * and lens layers with separate geometric tests and returns at the first layer that decides the
 * case. In every branch, the water elevation at the left point's X decides which weight is used.
 * The two intersection helpers only build a boundary point list from their inputs and pass it to
 * SoilAnalyzer together with the stage's parent stratigraphy.
 */
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using Clipper2Lib;
using ParatiePlusModel.Model;

namespace QuaveVia.PeldeRo_Utility
{
    public partial class PeldeRo_Utility
    {
        /// <summary>
        /// Returns the unit weight for the layer that holds highPointLeft, using highPointRight to
        /// settle cases where a polyline or lens boundary passes between the two points. Most
        /// branches call GetCorrectDensity with a flag that is false when the left Z is at or below
        /// the left water elevation and true otherwise. The lens branch instead reads
        /// UnitWeightGammaSat or UnitWeightGammaDry from the layer's Soil directly, using the same
        /// water test.
        /// </summary>
        public static PhysicalUnitWeight GetDensityLayer(Stage stage, Stratigraphy stratigraphy, PointXZ highPointLeft, PointXZ highPointRight)
        {
            // Stays a default PhysicalUnitWeight and is returned as such when there are several
            // layers and no branch inside the loop returns.
            PhysicalUnitWeight densityLayer = new PhysicalUnitWeight();
            // Computed once at the left point's X, so every water test below compares against the
            // left side only, even where highPointRight drives the geometry.
            double waterLevelLeft = CalculateWaterElevation(stage, highPointLeft.X.Value.Value);
            // With several layers the loop picks the layer. Otherwise the else branch at the end
            // always uses SoilLayers[0].
            if (stratigraphy.SoilLayers.Count > 1)
            {
                // i counts down from Count to 1, so the layer examined is SoilLayers[i - 1], and i
                // - 2 and i - 3 name layers with lower indexes. A layer that decides nothing lets
                // the loop move on to the next lower index.
                for (int i = stratigraphy.SoilLayers.Count; i >= 1; i--)
                {
                    //Check layer type soil
                    if (stratigraphy.SoilLayers[i - 1].SoilLayerType == SoilLayerTypeEnum.HORIZONTAL)
                    {
                        // With exactly two layers this block returns in every case, through the
                        // trailing fallback at the end of the block. The loop therefore never gets
                        // past a horizontal layer when Count is 2.
                        if (stratigraphy.SoilLayers.Count == 2)
                        {
                            // An exact match with a layer's elevation assigns the point to that
                            // layer: first SoilLayers[1], then SoilLayers[0].
                            if (highPointLeft.Z.Value.Value == stratigraphy.SoilLayers[1].HorizontalElevation.Value.Value)
                            {
                                if (highPointLeft.Z.Value.Value <= waterLevelLeft)
                                {
                                    return GetCorrectDensity(stage, stratigraphy.SoilLayers[1], highPointLeft.X, false);
                                }
                                else
                                {
                                    return GetCorrectDensity(stage, stratigraphy.SoilLayers[1], highPointLeft.X, true);
                                }
                            }
                            else if (highPointLeft.Z.Value.Value == stratigraphy.SoilLayers[0].HorizontalElevation.Value.Value)
                            {
                                if (highPointLeft.Z.Value.Value <= waterLevelLeft)
                                {
                                    return GetCorrectDensity(stage, stratigraphy.SoilLayers[0], highPointLeft.X, false);
                                }
                                else
                                {
                                    return GetCorrectDensity(stage, stratigraphy.SoilLayers[0], highPointLeft.X, true);
                                }
                            }

                            else if (highPointLeft.Z.Value.Value <= stratigraphy.SoilLayers[0].HorizontalElevation.Value.Value)
                            {
                                // Reached when the left Z lies between the two elevations (at or
                                // below layer 0 and at or above layer 1), which assigns the point
                                // to SoilLayers[0].
                                if (highPointLeft.Z.Value.Value >= stratigraphy.SoilLayers[1].HorizontalElevation.Value.Value)
                                {
                                    if (highPointLeft.Z.Value.Value <= waterLevelLeft)
                                    {
                                        // The left point is at or below the water here, yet the
                                        // flag is true when the right point is above the left
                                        // water elevation. So the right point's height can change
                                        // the weight chosen for a submerged left point.
                                        if (highPointRight.Z.Value.Value > waterLevelLeft)
                                        {
                                            return GetCorrectDensity(stage, stratigraphy.SoilLayers[0], highPointLeft.X, true);
                                        }
                                        else
                                        {
                                            return GetCorrectDensity(stage, stratigraphy.SoilLayers[0], highPointLeft.X, false);
                                        }
                                    }
                                    else
                                    {
                                        return GetCorrectDensity(stage, stratigraphy.SoilLayers[0], highPointLeft.X, true);
                                    }
                                }
                            }

                            // Any left Z not caught above, for example one above layer 0's
                            // elevation or below layer 1's, falls back to SoilLayers[1].
                            if (highPointLeft.Z.Value.Value <= waterLevelLeft)
                            {
                                return GetCorrectDensity(stage, stratigraphy.SoilLayers[1], highPointLeft.X, false);
                            }
                            else
                            {
                                return GetCorrectDensity(stage, stratigraphy.SoilLayers[1], highPointLeft.X, true);
                            }
                        }
                        // For three or more layers, an exact match with this layer's elevation
                        // picks this layer. If there is no match and i is 2 or less, the loop
                        // continues to the next layer.
                        if (highPointLeft.Z.Value.Value == stratigraphy.SoilLayers[i - 1].HorizontalElevation.Value.Value)
                        {
                            if (highPointLeft.Z.Value.Value <= waterLevelLeft)
                            {
                                return GetCorrectDensity(stage, stratigraphy.SoilLayers[i - 1], highPointLeft.X, false);
                            }
                            else
                            {
                                return GetCorrectDensity(stage, stratigraphy.SoilLayers[i - 1], highPointLeft.X, true);
                            }
                        }

                        // When i > 2 this block always returns, so a horizontal layer at index 2
                        // or higher ends the search.
                        if (i > 2)
                        {
                            // Matching the next lower index's elevation picks that layer.
                            // Otherwise a Z strictly between this layer's elevation and that one
                            // also picks SoilLayers[i - 2]. Example: elevations -10 for
                            // SoilLayers[3] and -5 for SoilLayers[2] with left Z -7 give
                            // SoilLayers[2].
                            if (highPointLeft.Z.Value.Value == stratigraphy.SoilLayers[i - 2].HorizontalElevation.Value.Value)
                            {
                                {
                                    if (highPointLeft.Z.Value.Value <= waterLevelLeft)
                                    {
                                        return GetCorrectDensity(stage, stratigraphy.SoilLayers[i - 2], highPointLeft.X, false);
                                    }
                                    else
                                    {
                                        return GetCorrectDensity(stage, stratigraphy.SoilLayers[i - 2], highPointLeft.X, true);
                                    }
                                }
                            }
                            else if (highPointLeft.Z.Value.Value > stratigraphy.SoilLayers[i - 1].HorizontalElevation.Value.Value)
                            {
                                if (highPointLeft.Z.Value.Value < stratigraphy.SoilLayers[i - 2].HorizontalElevation.Value.Value)
                                {
                                    if (highPointLeft.Z.Value.Value <= waterLevelLeft)
                                    {
                                        return GetCorrectDensity(stage, stratigraphy.SoilLayers[i - 2], highPointLeft.X, false);
                                    }
                                    else
                                    {
                                        return GetCorrectDensity(stage, stratigraphy.SoilLayers[i - 2], highPointLeft.X, true);
                                    }
                                }
                            }
                            // Anything else, such as Z -12 in the example above, goes two indexes
                            // lower, to SoilLayers[i - 3]. When i is 3, that is SoilLayers[0].
                            if (highPointLeft.Z.Value.Value <= waterLevelLeft)
                            {
                                return GetCorrectDensity(stage, stratigraphy.SoilLayers[i - 3], highPointLeft.X, false);
                            }
                            else
                            {
                                return GetCorrectDensity(stage, stratigraphy.SoilLayers[i - 3], highPointLeft.X, true);
                            }
                        }
                    }
                    else if (stratigraphy.SoilLayers[i - 1].SoilLayerType == SoilLayerTypeEnum.POLYLINE)
                    {
                        // Scans consecutive point pairs A-B of the polyline, looking for the
                        // segment whose X range contains the right point's X.
                        for (int j = 0; j < stratigraphy.SoilLayers[i - 1].Points.Count - 2; j++)
                        {
                            PointXZ A = stratigraphy.SoilLayers[i - 1].Points[j];
                            PointXZ B = stratigraphy.SoilLayers[i - 1].Points[j + 1];
                            if (B.X.Value.Value >= highPointRight.X.Value.Value && A.X.Value.Value <= highPointRight.X.Value.Value)
                            {
                                // Projects the right point's X vertically onto the segment.
                                // OnSegment then confirms that the projected point lies on A-B
                                // before any Z comparison is made.
                                PointXZ point = FormulasLibrary.FormulasLibrary.Intersect(A, B, highPointRight.X.Value.Value);
                                if (FormulasLibrary.FormulasLibrary.OnSegment(A, B, point))
                                {
                                    // The boundary passes through the right point within the
                                    // vertical tolerance. The left point's X is then projected
                                    // onto the same segment to see which side of the boundary the
                                    // left point is on.
                                    if (Math.Abs(point.Z.Value.Value - highPointRight.Z.Value.Value) < PelderoConstants.Vertical_Tolerance)
                                    {
                                        PointXZ next = new PointXZ(FormulasLibrary.FormulasLibrary.Intersect(A, B, highPointLeft.X.Value.Value));
                                        if (FormulasLibrary.FormulasLibrary.OnSegment(A, B, next))
                                        {
                                            // When the boundary at the left X is at or below the
                                            // left point, the point is taken to belong to
                                            // SoilLayers[i - 2]. When it is above, the point
                                            // belongs to this layer.
                                            if (next.Z.Value.Value <= highPointLeft.Z.Value.Value)
                                            {
                                                if (highPointLeft.Z.Value.Value <= waterLevelLeft)
                                                {
                                                    return GetCorrectDensity(stage, stratigraphy.SoilLayers[i - 2], highPointLeft.X, false);
                                                }
                                                else
                                                {
                                                    return GetCorrectDensity(stage, stratigraphy.SoilLayers[i - 2], highPointLeft.X, true);
                                                }
                                            }
                                            else
                                            {
                                                if (highPointLeft.Z.Value.Value <= waterLevelLeft)
                                                {
                                                    return GetCorrectDensity(stage, stratigraphy.SoilLayers[i - 1], highPointLeft.X, false);
                                                }
                                                else
                                                {
                                                    return GetCorrectDensity(stage, stratigraphy.SoilLayers[i - 1], highPointLeft.X, true);
                                                }
                                            }
                                        }
                                    }
                                    else if (point.Z.Value.Value > highPointRight.Z.Value.Value)
                                    {
                                        // The boundary lies above the right point at its X, so
                                        // this layer is chosen. When the boundary is below, no
                                        // case is chosen here and the scan continues with the next
                                        // segment.
                                        if (highPointLeft.Z.Value.Value <= waterLevelLeft)
                                        {
                                            return GetCorrectDensity(stage, stratigraphy.SoilLayers[i - 1], highPointLeft.X, false);
                                        }
                                        else
                                        {
                                            return GetCorrectDensity(stage, stratigraphy.SoilLayers[i - 1], highPointLeft.X, true);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    else if (stratigraphy.SoilLayers[i - 1].SoilLayerType == SoilLayerTypeEnum.LENS)
                    {
                        // A and B both refer to highPointRight. They serve only as the probe point
                        // for the edge span test and for the vertical intersection lookups below.
                        PointXZ A = highPointRight;
                        PointXZ B = highPointRight;
                        // The lens's X extent, used to decide whether the lens sits beside the two
                        // points or spans past them.
                        double minX = FindMinXOnLens(stratigraphy.SoilLayers[i - 1]);
                        double maxX = FindMaxXOnLens(stratigraphy.SoilLayers[i - 1]);

                        // Visits every edge of the closed lens, including the closing edge from
                        // the last point back to Points[0].
                        for (int j = 0; j <= stratigraphy.SoilLayers[i - 1].Points.Count - 1; j++)
                        {
                            PointXZ A1, A2;
                            if (j < stratigraphy.SoilLayers[i - 1].Points.Count - 1)
                            {
                                A1 = stratigraphy.SoilLayers[i - 1].Points[j];
                                A2 = stratigraphy.SoilLayers[i - 1].Points[j + 1];
                            }
                            else
                            {
                                A1 = stratigraphy.SoilLayers[i - 1].Points[j];
                                A2 = stratigraphy.SoilLayers[i - 1].Points[0];
                            }

                            // Orders each edge so A1 has the smaller X, which the span test A1.X <
                            // B.X <= A2.X relies on.
                            if (A2.X.Value.Value < A1.X.Value.Value)
                            {
                                var temp = A1;
                                A1 = A2;
                                A2 = temp;
                            }

                            // These four tests depend only on minX, maxX and the two points' X
                            // values, not on the edge. They therefore either stop the scan at the
                            // first edge or never fire. The scan stops when the lens lies wholly
                            // to one side, or when either end of the lens falls in the interval
                            // [left X, right X).
                            if (highPointRight.X.Value.Value < minX)
                            {
                                break;
                            }
                            if (highPointLeft.X.Value.Value > maxX)
                            {
                                break;
                            }
                            // Example: left X 2 and right X 6 with minX 4 stop here, because 4 is
                            // at least 2 and less than 6.
                            if (minX >= highPointLeft.X.Value.Value)
                            {
                                if (minX < highPointRight.X.Value.Value)
                                {
                                    break;
                                }
                            }
                            if (maxX >= highPointLeft.X.Value.Value)
                            {
                                if (maxX < highPointRight.X.Value.Value)
                                {
                                    break;
                                }
                            }
                            // After the breaks, this test holds when the lens extends past both
                            // points in X, so the right point's X is inside the lens extent.
                            if (highPointLeft.X.Value.Value < maxX)
                            {
                                if (highPointRight.X.Value.Value > minX)
                                {
                                    // Only edges that span the right point's X (A1.X < B.X <=
                                    // A2.X) are examined, so a lens crossed by that vertical line
                                    // is tested on its crossing edges one by one.
                                    if (A2.X.Value.Value >= B.X.Value.Value)
                                    {
                                        if (A1.X.Value.Value < B.X.Value.Value)
                                        {

                                            // iPoint is where this edge meets the vertical line
                                            // through the right point. minPoint is whatever
                                            // FindMinVerticalIntersectionOnLensByX gives for that
                                            // same X.
                                            PointXZ iPoint = FormulasLibrary.FormulasLibrary.Intersect(A1, A2, highPointRight.X.Value.Value);
                                            PointXZ minPoint = FindMinVerticalIntersectionOnLensByX(stratigraphy.SoilLayers[i - 1], B);


                                            // next comes from the same call with A. Because A and
                                            // B are the same point, next and minPoint are computed
                                            // from identical arguments.
                                            if (FormulasLibrary.FormulasLibrary.OnSegment(A1, A2, iPoint))
                                            {
                                                PointXZ next = new PointXZ(FindMinVerticalIntersectionOnLensByX(stratigraphy.SoilLayers[i - 1], A));
                                                // When this edge's crossing matches minPoint within
                                                // the tolerance, the edge is treated as the lens
                                                // boundary returned by that lookup. In that case the
                                                // right point's height relative to iPoint and next
                                                // selects the layer.
                                                if (Math.Abs(minPoint.Z.Value.Value - iPoint.Z.Value.Value) <= PelderoConstants.Vertical_Tolerance)
                                                {
                                                    // The right point sits on this edge. next.Z above
                                                    // A.Z selects SoilLayers[i - 2], and below selects
                                                    // this lens layer. An equal Z falls through to the
                                                    // checks that follow.
                                                    if (Math.Abs(iPoint.Z.Value.Value - B.Z.Value.Value) < PelderoConstants.Vertical_Tolerance)
                                                    {
                                                        if (next.Z.Value.Value > A.Z.Value.Value)
                                                        {
                                                            if (highPointLeft.Z.Value.Value <= waterLevelLeft)
                                                            {
                                                                // Saturated weight at or below the left water
                                                                // elevation, dry weight above it. This same pattern
                                                                // repeats in every lens return.
                                                                densityLayer = stratigraphy.SoilLayers[i - 2].Soil.UnitWeightGammaSat;

                                                                return densityLayer;
                                                            }
                                                            densityLayer = stratigraphy.SoilLayers[i - 2].Soil.UnitWeightGammaDry;
                                                            return densityLayer;
                                                        }
                                                        else if (next.Z.Value.Value < A.Z.Value.Value)
                                                        {
                                                            if (highPointLeft.Z.Value.Value <= waterLevelLeft)
                                                            {
                                                                densityLayer = stratigraphy.SoilLayers[i - 1].Soil.UnitWeightGammaSat;

                                                                return densityLayer;
                                                            }
                                                            densityLayer = stratigraphy.SoilLayers[i - 1].Soil.UnitWeightGammaDry;
                                                            return densityLayer;
                                                        }
                                                    }
                                                    else if (iPoint.Z.Value.Value > B.Z.Value.Value)
                                                    {
                                                        // The edge crosses above the right point, which
                                                        // selects SoilLayers[i - 2].
                                                        if (highPointLeft.Z.Value.Value <= waterLevelLeft)
                                                        {
                                                            densityLayer = stratigraphy.SoilLayers[i - 2].Soil.UnitWeightGammaSat;

                                                            return densityLayer;
                                                        }
                                                        densityLayer = stratigraphy.SoilLayers[i - 2].Soil.UnitWeightGammaDry;
                                                        return densityLayer;
                                                    }
                                                    // Reached when the right point is above the edge, or
                                                    // on it with next.Z equal to A.Z. Here next.Z
                                                    // matching A.Z within the tolerance, or below it,
                                                    // selects the lens layer, and above it selects
                                                    // SoilLayers[i - 2].
                                                    if (Math.Abs(next.Z.Value.Value - A.Z.Value.Value) < PelderoConstants.Vertical_Tolerance)
                                                    {
                                                        if (highPointLeft.Z.Value.Value <= waterLevelLeft)
                                                        {
                                                            densityLayer = stratigraphy.SoilLayers[i - 1].Soil.UnitWeightGammaSat;

                                                            return densityLayer;
                                                        }
                                                        densityLayer = stratigraphy.SoilLayers[i - 1].Soil.UnitWeightGammaDry;
                                                        return densityLayer;
                                                    }
                                                    if (next.Z.Value.Value > A.Z.Value.Value)
                                                    {
                                                        if (highPointLeft.Z.Value.Value <= waterLevelLeft)
                                                        {
                                                            densityLayer = stratigraphy.SoilLayers[i - 2].Soil.UnitWeightGammaSat;

                                                            return densityLayer;
                                                        }
                                                        densityLayer = stratigraphy.SoilLayers[i - 2].Soil.UnitWeightGammaDry;
                                                        return densityLayer;
                                                    }
                                                    if (next.Z.Value.Value < A.Z.Value.Value)
                                                    {
                                                        if (highPointLeft.Z.Value.Value <= waterLevelLeft)
                                                        {
                                                            densityLayer = stratigraphy.SoilLayers[i - 1].Soil.UnitWeightGammaSat;

                                                            return densityLayer;
                                                        }
                                                        densityLayer = stratigraphy.SoilLayers[i - 1].Soil.UnitWeightGammaDry;
                                                        return densityLayer;
                                                    }
                                                }
                                                else
                                                {
                                                    // The edge is not the one minPoint names. minPoint
                                                    // above the right point selects SoilLayers[i - 2].
                                                    // minPoint below it defers to the next versus A
                                                    // comparison. An exact tie selects nothing, and the
                                                    // scan moves to the next edge.
                                                    if (minPoint.Z.Value.Value > highPointRight.Z.Value.Value)
                                                    {
                                                        if (highPointLeft.Z.Value.Value <= waterLevelLeft)
                                                        {
                                                            densityLayer = stratigraphy.SoilLayers[i - 2].Soil.UnitWeightGammaSat;

                                                            return densityLayer;
                                                        }
                                                        densityLayer = stratigraphy.SoilLayers[i - 2].Soil.UnitWeightGammaDry;
                                                        return densityLayer;
                                                    }
                                                    else if (minPoint.Z.Value.Value < highPointRight.Z.Value.Value)
                                                    {
                                                        // Only a match within the tolerance selects the lens
                                                        // layer here. next above or below A both select
                                                        // SoilLayers[i - 2].
                                                        if (Math.Abs(next.Z.Value.Value - A.Z.Value.Value) < PelderoConstants.Vertical_Tolerance)
                                                        {
                                                            if (highPointLeft.Z.Value.Value <= waterLevelLeft)
                                                            {
                                                                densityLayer = stratigraphy.SoilLayers[i - 1].Soil.UnitWeightGammaSat;

                                                                return densityLayer;
                                                            }
                                                            densityLayer = stratigraphy.SoilLayers[i - 1].Soil.UnitWeightGammaDry;
                                                            return densityLayer;
                                                        }
                                                        else if (next.Z.Value.Value > A.Z.Value.Value)
                                                        {
                                                            if (highPointLeft.Z.Value.Value <= waterLevelLeft)
                                                            {
                                                                densityLayer = stratigraphy.SoilLayers[i - 2].Soil.UnitWeightGammaSat;

                                                                return densityLayer;
                                                            }
                                                            densityLayer = stratigraphy.SoilLayers[i - 2].Soil.UnitWeightGammaDry;
                                                            return densityLayer;
                                                        }
                                                        else if (next.Z.Value.Value < A.Z.Value.Value)
                                                        {
                                                            if (highPointLeft.Z.Value.Value <= waterLevelLeft)
                                                            {
                                                                densityLayer = stratigraphy.SoilLayers[i - 2].Soil.UnitWeightGammaSat;

                                                                return densityLayer;
                                                            }
                                                            densityLayer = stratigraphy.SoilLayers[i - 2].Soil.UnitWeightGammaDry;
                                                            return densityLayer;
                                                        }
                                                    }

                                                }

                                            }

                                        }
                                    }
                                }
                            }
                        }
                    }

                }
            }
            else
            {
                // Single-layer stratigraphy: SoilLayers[0] is used, with the same water test on
                // the left point as the loop applies.
                if (highPointLeft.Z.Value.Value <= waterLevelLeft)
                {
                    densityLayer = GetCorrectDensity(stage, stratigraphy.SoilLayers[0], highPointLeft.X, false);
                }
                else
                {
                    densityLayer = GetCorrectDensity(stage, stratigraphy.SoilLayers[0], highPointLeft.X, true);
                }
            }

            // Reached from the single-layer branch with its computed weight, or with the default
            // value when the loop found no deciding layer.
            return densityLayer;
        }

        /// <summary>
        /// Returns the Clipper2 PathsD that SoilAnalyzer computes for the overlap of the given
        /// layer with the slice quadrilateral at this stage. Any exception from that call makes the
        /// result null, so callers must handle null.
        /// </summary>
        public static PathsD NewGetPolygonIntersectionSoilLayerSlice(Stage stage, SoilLayer soilLayer, SliceProperties slice)
        {
            // Corners go initial to final along the CS edge, then final back to initial along the
            // TL edge. This walks the quadrilateral's perimeter, so consecutive points form its
            // sides rather than crossing diagonals.
            List<PointXZ> sliceBoundries = new List<PointXZ> { new PointXZ(slice.X_Initial_CS, slice.Z_Initial_CS), new PointXZ(slice.X_Final_CS, slice.Z_Final_CS), new PointXZ(slice.X_Final_TL, slice.Z_Final_TL), new PointXZ(slice.X_Initial_TL, slice.Z_Initial_TL) };
            PathsD intersection = null;

            // An exception is caught and discarded, leaving intersection at its initial null.
            try
            {
                // The stratigraphy is taken from stage.Parent rather than passed in, so the stage
                // must have a parent whose Stratigraphy contains soilLayer. The true argument is
                // passed unchanged.
                intersection = ParatiePlusModelAnalyzer.SoilAnalyzer.GetIntersectionSoilLayerSlice(stage, soilLayer,
                      stage.Parent.Stratigraphy, true, sliceBoundries);
            }
            catch (Exception)
            {

            }
            // Either SoilAnalyzer's result or null after a caught exception.
            return intersection;
        }

        /// <summary>
        /// Returns the PathsD that SoilAnalyzer computes for the tieback bond segment from
        /// startBond to endBond within the given layer. Unlike the slice version, exceptions are
        /// not caught here and reach the caller.
        /// </summary>
        public static PathsD NewGetPolygonIntersectionSoilLayerTiebackBondLength(TieBack tieback, Stage stage, SoilLayer soilLayer, PointXZ startBond, PointXZ endBond)
        {

            // Two points only: the bond is passed as a segment, not a polygon. Each point is built
            // anew from the X and Z of the bond ends.
            List<PointXZ> sliceBoundries1 = new List<PointXZ> { new PointXZ(startBond.X, startBond.Z), new PointXZ(endBond.X, endBond.Z) };

            // The stratigraphy again comes from stage.Parent, and the same true flag is passed as
            // in the slice version.
            return ParatiePlusModelAnalyzer.SoilAnalyzer.GetIntersectionSoilLayerTiebackBondLength(tieback, stage, soilLayer,
            stage.Parent.Stratigraphy, true, sliceBoundries1);
        }
    }
}
