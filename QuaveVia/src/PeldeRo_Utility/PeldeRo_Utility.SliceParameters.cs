/*
 * Derives per-slice quantities for a slice-based slope analysis from a SliceProperties record,
 * whose top-line (TL) and base (CS) end coordinates give the base inclination, the mean height and
 * a centroid-based vertical distance. Seismic coefficients come from the owning section's options
 * and can be non-zero only for the last stage in its StageList. GetCurrentPositionByX sorts an x
 * coordinate into one of four drive or resistance zones relative to the enabled walls, and both
 * CalculateKv and GetCorrectDensity call it; GetCorrectDensity uses the zone to pick
 * stage-modified unit weights for a layer. The helpers are static and hold no state; they only
 * read the Stage, its Parent section and the slice.
 */
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModel.Model;
using FormulasLibrary;

namespace QuaveVia.PeldeRo_Utility
{
    public partial class PeldeRo_Utility
    {
        /// <summary>
        /// Returns the inclination, in degrees, of the line joining the slice's initial and final
        /// top-line points, computed with Math.Atan2 so all directions are covered: rightward lines
        /// give angles in (-90, 90), leftward ones angles near ±180, and a zero dx gives ±90, or 0
        /// when dy is also zero.
        /// </summary>
        public static PhysicalAngle CalculateBetaAngle(SliceProperties slice)
        {
            // Horizontal and vertical extent of the top line, final end minus initial end; the
            // sign of each decides the quadrant Atan2 returns.
            var dx = (double)slice.X_Final_TL.Value - (double)slice.X_Initial_TL.Value;
            var dy = (double)slice.Z_Final_TL.Value - (double)slice.Z_Initial_TL.Value;
            // The guard keeps dy / dx from dividing by zero; a vertical top line keeps its dy and
            // yields ±90 degrees.
            if (dx != 0)
            {
                // Slopes whose ratio is under PelderoConstants.Vertical_Tolerance are treated as
                // flat; for example dx = 2 and dy = 0.001 give a ratio of 0.0005, and if that is
                // below the tolerance dy becomes zero.
                if (Math.Abs(dy / dx) < PelderoConstants.Vertical_Tolerance)
                {
                    // With dy forced to zero, Atan2 returns exactly 0 for dx > 0 and π (180
                    // degrees) for dx < 0, so small inclinations vanish from the result.
                    dy = 0;
                }
            }

            PhysicalAngle betaAngle;
            // Atan2 works in radians; the value is wrapped in a PhysicalAngle, converted by
            // ConvertAngleFromRadiantToDegree and wrapped again, so the caller receives degrees.
            betaAngle = new PhysicalAngle(ConvertAngleFromRadiantToDegree(new PhysicalAngle(Math.Atan2(dy, dx))));
            return betaAngle;
        }

        /// <summary>
        /// Mean vertical thickness of the slice: the average of the two top-line elevations minus
        /// the average of the two base elevations. Example: a top at 10 and 12 gives 11, a base at
        /// 4 and 6 gives 5, so the height is 6. No absolute value is taken, so a base above the top
        /// yields a negative length.
        /// </summary>
        public static PhysicalLength CalculateSliceAverageHeight(SliceProperties slice)
        {
            var averageTop = ((double)slice.Z_Initial_TL.Value + (double)slice.Z_Final_TL.Value) / 2;
            var averageBottom = ((double)slice.Z_Initial_CS.Value + (double)slice.Z_Final_CS.Value) / 2;
            var averageThickness = averageTop - averageBottom;
            return new PhysicalLength(averageThickness);
        }

        /// <summary>
        /// Treats the slice as a trapezoid whose parallel sides are its initial and final vertical
        /// edges, locates its centroid, and returns the vertical distance from that centroid to the
        /// mean base elevation rather than a horizontal position. When the intersection helper
        /// returns null, the default-constructed PhysicalLength is returned instead.
        /// </summary>
        public static PhysicalLength CalculateCentroidOfSlice(SliceProperties slice)
        {
            PhysicalLength centroidHorizontalPosition;
            // b and c are the shorter and longer edge heights, each the absolute difference
            // between top-line and base elevation at one end, so the formula below does not depend
            // on which edge is taller or on the sign of the differences.
            var b = Math.Min(Math.Abs((double)(slice.Z_Final_TL.Value - slice.Z_Final_CS.Value)), Math.Abs((double)(slice.Z_Initial_TL.Value - slice.Z_Initial_CS.Value)));
            var c = Math.Max(Math.Abs((double)(slice.Z_Final_TL.Value - slice.Z_Final_CS.Value)), Math.Abs((double)(slice.Z_Initial_TL.Value - slice.Z_Initial_CS.Value)));
            // Trapezoid centroid distance measured from the longer side: width / 3 * (c + 2b) / (b
            // + c), with the width taken from the top-line x coordinates. Example: width 3, b = 1,
            // c = 2 gives 1 * 4 / 3 ≈ 1.33, nearer the longer edge than the midpoint 1.5; equal
            // heights give exactly half the width. When b and c are both zero the division is 0 /
            // 0 and yields NaN.
            var centroidalHorizontalDistance = Math.Abs((double)(slice.X_Final_TL.Value - slice.X_Initial_TL.Value)) / 3 * (c + 2 * b) / (b + c);

            // Measures from the longer side: the final edge when it is the longer one, otherwise
            // the initial edge. When both heights are equal, c matches the final side, so the
            // distance is taken from X_Final_CS.
            if (c == Math.Abs((double)(slice.Z_Final_TL.Value - slice.Z_Final_CS.Value)))
            {
                centroidHorizontalPosition = new PhysicalLength((double)slice.X_Final_CS.Value - centroidalHorizontalDistance);
            }
            else
            {
                // The subtraction above and this addition both place the point between the two
                // edges when X_Final_CS is greater than X_Initial_CS.
                centroidHorizontalPosition = new PhysicalLength((double)slice.X_Initial_CS.Value + centroidalHorizontalDistance);
            }

            var line1pnt1 = new PointXZ(slice.X_Initial_CS.Value, ((double)slice.Z_Initial_TL.Value + (double)slice.Z_Initial_CS.Value) / 2);
            var line1pnt2 = new PointXZ(slice.X_Final_CS.Value, ((double)slice.Z_Final_TL.Value + (double)slice.Z_Final_CS.Value) / 2);
            var line2pnt1 = new PointXZ(centroidHorizontalPosition.Value, Math.Min((double)slice.Z_Initial_CS.Value, (double)slice.Z_Final_CS.Value));
            var line2pnt2 = new PointXZ(centroidHorizontalPosition.Value, Math.Max((double)slice.Z_Initial_TL.Value, (double)slice.Z_Final_TL.Value));
            // The intersection may come back null, in which case the returned length keeps its
            // default value.
            var intersection = FormulasLibrary.FormulasLibrary.IntersectTwoLines(line1pnt1, line1pnt2, line2pnt1, line2pnt2);
            PhysicalLength centerOfMassVerticalDistance = new PhysicalLength();
            if (intersection is not null)
            {
                // Absolute vertical gap between the intersection and the average of the two base
                // elevations. Example, with top and base x equal: base 0 and top 2 at x = 0, base
                // 0 and top 4 at x = 3 give a mid-line from (0, 1) to (3, 2); the centroid x is 3
                // - 1.33 = 1.67, where the mid-line is at about 1.56, so the result is about 1.56.
                centerOfMassVerticalDistance = new PhysicalLength(Math.Abs((double)intersection.Z.Value - (((double)slice.Z_Initial_CS.Value + (double)slice.Z_Final_CS.Value) / 2)));
            }
            return centerOfMassVerticalDistance;
        }
        /// <summary>
        /// Horizontal seismic coefficient kh = Beta * the maximum horizontal soil acceleration,
        /// applied only to the last stage of the parent section. Each missing or disabled input
        /// leaves kh at 0: an earlier stage, seismic loads switched off, a null or empty base
        /// acceleration coefficient, or a null or empty Beta.
        /// </summary>
        public static double CalculateKh(Stage stage)
        {
            var kh = 0.0;
            // StageList must not be empty, since Enumerable.Last throws on an empty sequence.
            if (stage == stage.Parent.StageList.Last())
            {
                // BaseAccelerationCoefficient is only checked for null and for holding a value;
                // the acceleration itself comes from
                // CalculateMaxHorizontalUnitAccelerationForSoil.
                if (stage.Parent.SeismicOptions.IncludeSeismicLoads && stage.Parent.SeismicOptions.BaseAccelerationCoefficient != null)
                {
                    if (stage.Parent.SeismicOptions.BaseAccelerationCoefficient.Value.HasValue && stage.SlopeStabilityAnalysisProperty.Beta != null)
                    {
                        if (stage.SlopeStabilityAnalysisProperty.Beta.Value.HasValue)
                        {
                            var beta = (double)stage.SlopeStabilityAnalysisProperty.Beta.Value;
                            var ahmax = (double)stage.Parent.SeismicOptions.CalculateMaxHorizontalUnitAccelerationForSoil();
                            // Example: Beta 0.38 and a maximum horizontal acceleration of 0.2 give
                            // kh = 0.076.
                            kh = beta * ahmax;
                        }
                    }
                }
            }
            return kh;
        }

        /// <summary>
        /// Vertical seismic coefficient for a slice, taken from the stage's Kv under the same
        /// last-stage rule as CalculateKh; any failed condition returns 0.
        /// </summary>
        public static double CalculateKv(Stage stage, SliceProperties slice)
        {
            var kv = 0.0;
            // The slice is classified by its final base x. This call runs before the stage checks,
            // so GetCurrentPositionByX reads the section's walls for every stage.
            var position = GetCurrentPositionByX(stage, slice.X_Final_CS);
            if (stage == stage.Parent.StageList.Last())
            {
                // Besides IncludeSeismicLoads, both vertical acceleration entries and the stage's
                // Kv must be non-null before Kv is read.
                if (stage.Parent.SeismicOptions.IncludeSeismicLoads && stage.Parent.SeismicOptions.VerticalAccelerationUphill != null && stage.Parent.SeismicOptions.VerticalAccelerationDownhill != null && stage.SlopeStabilityAnalysisProperty.Kv != null)
                {
                    if (stage.SlopeStabilityAnalysisProperty.Kv.Value.HasValue)
                    {
                        // Each of the four zones assigns the same stage Kv, so the zone only
                        // matters in that a value outside the four listed ones leaves kv at 0.
                        switch (position)
                        {
                            case SlicePositionEnum.LEFT_DRIVE:
                                kv = (double)stage.SlopeStabilityAnalysisProperty.Kv.Value;
                                break;
                            case SlicePositionEnum.RIGHT_DRIVE:
                                kv = (double)stage.SlopeStabilityAnalysisProperty.Kv.Value;
                                break;
                            case SlicePositionEnum.LEFT_RESISTANCE:
                                kv = (double)stage.SlopeStabilityAnalysisProperty.Kv.Value;
                                break;
                            case SlicePositionEnum.RIGHT_RESISTANCE:
                                kv = (double)stage.SlopeStabilityAnalysisProperty.Kv.Value;
                                break;
                        }

                    }
                }
            }
            return kv;
        }

        /// <summary>
        /// Water elevation at horizontal coordinate x for the stage's water definition. Any water
        /// type other than LINEAR or CUSTOM returns 0, and so does any x outside the custom
        /// polyline.
        /// </summary>
        public static double CalculateWaterElevation(Stage stage, double x)
        {
            var water = stage.Water;
            var cellWaterElev = 0.0;

            if (water.WaterType == WaterTypeEnum.LINEAR)
            {
                // For a linear water table the loop overwrites cellWaterElev on each part, so the
                // result is the last part's elevation whatever x is; an empty part list leaves 0.
                foreach (var waterLinePart in stage.Water.WaterLineParts)
                {
                    cellWaterElev = waterLinePart.Elevation.Value.Value;
                }
            }

            if (water.WaterType == WaterTypeEnum.CUSTOM)
            {
                // Walks consecutive point pairs; with fewer than two points the loop does not run
                // and 0 is returned.
                for (int i = 0; i < water.WaterLinePoints.Count - 1; i++)
                {
                    var wleft = water.WaterLinePoints[i];
                    var wright = water.WaterLinePoints[i + 1];
                    // Bounds are inclusive and the loop breaks on the first match, so an x equal
                    // to a shared vertex uses the segment on its left: for points at x 0, 10 and
                    // 20, x = 10 is evaluated on the 0–10 segment. A segment only matches when its
                    // first point has the smaller x, so the points are expected in increasing x
                    // order.
                    if (x >= wleft.X.Value.Value && x <= wright.X.Value.Value)
                    {
                        // FormulasLibrary.Intersect gives the point of the segment at x; its Z
                        // value becomes the elevation.
                        cellWaterElev = FormulasLibrary.FormulasLibrary.Intersect(wleft, wright, x).Z.Value.Value;
                        break;
                    }
                }
            }

            return cellWaterElev;
        }

        /// <summary>
        /// Sorts x into one of four zones around the section's enabled walls; the sign of each
        /// wall's ExitCosine decides on which side of that wall the resistance zone lies. Three
        /// configurations are tried in turn: only the left wall enabled, only the right wall
        /// enabled, and both enabled. When neither wall is enabled, or no branch returns, the
        /// result is LEFT_DRIVE.
        /// </summary>
        public static SlicePositionEnum GetCurrentPositionByX(Stage stage, PhysicalLength position)
        {
            var designSection = stage.Parent;

            // Left wall alone: with a positive ExitCosine the side x > wall X is LEFT_RESISTANCE,
            // and with zero or negative ExitCosine the side x < wall X is. A position exactly at
            // the wall X is LEFT_DRIVE in both cases.
            if (designSection.WallLeft is not null && designSection.WallLeft.IsEnabled)
            {
                if (designSection.WallRight is null || !designSection.WallRight.IsEnabled)
                {
                    if ((double)designSection.WallLeft.ExitCosine.Value > 0)
                    {
                        if ((double)position.Value > (double)designSection.WallLeft.X.Value)
                        {
                            return SlicePositionEnum.LEFT_RESISTANCE;
                        }
                        else
                        {
                            return SlicePositionEnum.LEFT_DRIVE;
                        }
                    }
                    else
                    {
                        if ((double)position.Value < (double)designSection.WallLeft.X.Value)
                        {
                            return SlicePositionEnum.LEFT_RESISTANCE;
                        }
                        else
                        {
                            return SlicePositionEnum.LEFT_DRIVE;
                        }
                    }

                }
            }

            // Right wall alone mirrors the left-wall rule with the RIGHT_ zones. When both walls
            // are enabled, the inner checks of this block and the one above both fail and control
            // moves on.
            if (designSection.WallRight is not null && designSection.WallRight.IsEnabled)
            {
                if (designSection.WallLeft is null || !designSection.WallLeft.IsEnabled)
                {
                    if ((double)designSection.WallRight.ExitCosine.Value > 0)
                    {
                        if ((double)position.Value > (double)designSection.WallRight.X.Value)
                        {
                            return SlicePositionEnum.RIGHT_RESISTANCE;
                        }
                        else
                        {
                            return SlicePositionEnum.RIGHT_DRIVE;
                        }
                    }
                    else
                    {
                        if ((double)position.Value < (double)designSection.WallRight.X.Value)
                        {
                            return SlicePositionEnum.RIGHT_RESISTANCE;
                        }
                        else
                        {
                            return SlicePositionEnum.RIGHT_DRIVE;
                        }
                    }

                }
            }

            // Both walls enabled: the midpoint of the two wall x values splits the section into a
            // left and a right half, and the four ExitCosine sign combinations assign zones
            // differently. A wall with ExitCosine exactly zero matches none of the combinations,
            // and the method falls through to LEFT_DRIVE.
            if (designSection.WallLeft is not null && designSection.WallRight is not null && designSection.WallLeft.IsEnabled && designSection.WallRight.IsEnabled)
            {

                if ((double)designSection.WallLeft.ExitCosine.Value > 0)
                {
                    if ((double)designSection.WallRight.ExitCosine.Value > 0)
                    {

                        // Both cosines positive. Example with the left wall at 0 and the right
                        // wall at 10 (midpoint 5): x = 12 is RIGHT_RESISTANCE, 7 is RIGHT_DRIVE, 3
                        // is LEFT_RESISTANCE and -2 is LEFT_DRIVE. The comparisons are strict, so
                        // x exactly at 0, 5 or 10 passes none of the earlier tests and lands in
                        // the final else as LEFT_DRIVE.
                        if ((double)position.Value > (double)designSection.WallRight.X.Value)
                        {
                            return SlicePositionEnum.RIGHT_RESISTANCE;
                        }
                        else if ((double)position.Value > ((double)designSection.WallRight.X.Value + (double)designSection.WallLeft.X.Value) / 2 && (double)position.Value < (double)designSection.WallRight.X.Value)
                        {
                            return SlicePositionEnum.RIGHT_DRIVE;
                        }
                        else if ((double)position.Value > (double)designSection.WallLeft.X.Value && (double)position.Value < ((double)designSection.WallRight.X.Value + (double)designSection.WallLeft.X.Value) / 2)
                        {
                            return SlicePositionEnum.LEFT_RESISTANCE;
                        }
                        else
                        {
                            return SlicePositionEnum.LEFT_DRIVE;
                        }
                    }
                }
                if ((double)designSection.WallLeft.ExitCosine.Value > 0)
                {
                    if ((double)designSection.WallRight.ExitCosine.Value < 0)
                    {

                        // Left positive, right negative: each half between the walls is the
                        // resistance zone of its own wall, x below the left wall is LEFT_DRIVE,
                        // and everything else is RIGHT_DRIVE, including x beyond the right wall
                        // and points exactly on a wall or on the midpoint.
                        if ((double)position.Value > (double)designSection.WallLeft.X.Value && (double)position.Value < ((double)designSection.WallRight.X.Value + (double)designSection.WallLeft.X.Value) / 2)
                        {
                            return SlicePositionEnum.LEFT_RESISTANCE;
                        }
                        else if ((double)position.Value > ((double)designSection.WallRight.X.Value + (double)designSection.WallLeft.X.Value) / 2 && (double)position.Value < (double)designSection.WallRight.X.Value)
                        {
                            return SlicePositionEnum.RIGHT_RESISTANCE;
                        }
                        else if ((double)position.Value < (double)designSection.WallLeft.X.Value)
                        {
                            return SlicePositionEnum.LEFT_DRIVE;
                        }
                        else
                        {
                            return SlicePositionEnum.RIGHT_DRIVE;
                        }
                    }
                }
                if ((double)designSection.WallLeft.ExitCosine.Value < 0)
                {
                    if ((double)designSection.WallRight.ExitCosine.Value > 0)
                    {

                        // Left negative, right positive: the two outer sides are resistance zones,
                        // x between the left wall and the midpoint is LEFT_DRIVE, and the rest is
                        // RIGHT_DRIVE, including the exact midpoint and both wall positions.
                        if ((double)position.Value > (double)designSection.WallRight.X.Value)
                        {
                            return SlicePositionEnum.RIGHT_RESISTANCE;
                        }
                        else if ((double)position.Value < (double)designSection.WallLeft.X.Value)
                        {
                            return SlicePositionEnum.LEFT_RESISTANCE;
                        }
                        else if ((double)position.Value > (double)designSection.WallLeft.X.Value && (double)position.Value < ((double)designSection.WallRight.X.Value + (double)designSection.WallLeft.X.Value) / 2)
                        {
                            return SlicePositionEnum.LEFT_DRIVE;
                        }
                        else
                        {
                            return SlicePositionEnum.RIGHT_DRIVE;
                        }
                    }
                }
                if ((double)designSection.WallLeft.ExitCosine.Value < 0)
                {
                    if ((double)designSection.WallRight.ExitCosine.Value < 0)
                    {

                        // Both negative: x below the left wall is LEFT_RESISTANCE, the left half
                        // is LEFT_DRIVE and the right half is RIGHT_RESISTANCE. Any x beyond the
                        // right wall, or exactly on a wall or on the midpoint, is RIGHT_DRIVE.
                        if ((double)position.Value < (double)designSection.WallLeft.X.Value)
                        {
                            return SlicePositionEnum.LEFT_RESISTANCE;
                        }
                        else if ((double)position.Value > (double)designSection.WallLeft.X.Value && (double)position.Value < ((double)designSection.WallRight.X.Value + (double)designSection.WallLeft.X.Value) / 2)
                        {
                            return SlicePositionEnum.LEFT_DRIVE;
                        }
                        else if ((double)position.Value > ((double)designSection.WallRight.X.Value + (double)designSection.WallLeft.X.Value) / 2 && (double)position.Value < (double)designSection.WallRight.X.Value)
                        {
                            return SlicePositionEnum.RIGHT_RESISTANCE;
                        }
                        else
                        {
                            return SlicePositionEnum.RIGHT_DRIVE;
                        }
                    }
                }
            }

            // Reached when no wall is enabled, or when both are enabled but an ExitCosine is
            // exactly zero.
            return SlicePositionEnum.LEFT_DRIVE;
        }

        /// <summary>
        /// Unit weight of soilLayer at position, dry when isDry and saturated otherwise, preferring
        /// the stage-modified soil for the zone that GetCurrentPositionByX assigns. Without
        /// stage-dependent data for the section or this stage, or without a modified soil for the
        /// zone, the layer's own soil weight is returned. A modified soil whose chosen weight holds
        /// no value also falls back to the layer's soil.
        /// </summary>
        public static PhysicalUnitWeight GetCorrectDensity(Stage stage, SoilLayer soilLayer, PhysicalLength position, bool isDry)
        {
            var xPosition = GetCurrentPositionByX(stage, position);

            PhysicalUnitWeight modifiedSoil = new PhysicalUnitWeight();
            if (stage.Parent.StageSoilLayerStageDependentData is not null)
            {
                if (stage.Parent.StageSoilLayerStageDependentData.ContainsKey(stage))
                {
                    // i pairs each stage-dependent entry with the stratigraphy layer at the same
                    // index. The list for this stage must follow the order of
                    // Stratigraphy.SoilLayers and must not hold more entries than it, and layers
                    // beyond the entry count are never matched.
                    var i = 0;

                    foreach (var soilLayerStageDependentData in stage.Parent.StageSoilLayerStageDependentData[stage])
                    {
                        var layer = stage.Parent.Stratigraphy.SoilLayers[i];

                        // The first entry whose paired layer equals soilLayer decides the result;
                        // each zone case inside returns, so later entries are not examined.
                        if (soilLayer == layer)
                        {
                            switch (xPosition)
                            {
                                // Each zone case reads its own modified soil (LeftDrive,
                                // LeftResistant, RightDrive or RightResistant) with the same dry
                                // or saturated choice and the same fallbacks.
                                case SlicePositionEnum.LEFT_DRIVE:
                                    if (soilLayerStageDependentData.ModifiedSoilLeftDrive is not null)
                                    {
                                        if (isDry)
                                        {
                                            // The modified weight is used only when its value is
                                            // present; otherwise the paired layer's base soil
                                            // supplies the weight.
                                            if (soilLayerStageDependentData.ModifiedSoilLeftDrive.UnitWeightGammaDry.Value.HasValue)
                                            {
                                                return soilLayerStageDependentData.ModifiedSoilLeftDrive.UnitWeightGammaDry;
                                            }
                                            else
                                            {
                                                return layer.Soil.UnitWeightGammaDry;
                                            }
                                        }
                                        else
                                        {
                                            if (soilLayerStageDependentData.ModifiedSoilLeftDrive.UnitWeightGammaSat.Value.HasValue)
                                            {
                                                return soilLayerStageDependentData.ModifiedSoilLeftDrive.UnitWeightGammaSat;
                                            }
                                            else
                                            {
                                                return layer.Soil.UnitWeightGammaSat;
                                            }
                                        }

                                    }
                                    else
                                    {
                                        if (isDry)
                                        {
                                            return soilLayer.Soil.UnitWeightGammaDry;
                                        }
                                        else
                                        {
                                            return soilLayer.Soil.UnitWeightGammaSat;
                                        }
                                    }
                                    break;

                                case SlicePositionEnum.LEFT_RESISTANCE:
                                    if (soilLayerStageDependentData.ModifiedSoilLeftResistant is not null)
                                    {
                                        if (isDry)
                                        {
                                            if (soilLayerStageDependentData.ModifiedSoilLeftResistant.UnitWeightGammaDry.Value.HasValue)
                                            {
                                                return soilLayerStageDependentData.ModifiedSoilLeftResistant.UnitWeightGammaDry;
                                            }
                                            else
                                            {
                                                return layer.Soil.UnitWeightGammaDry;
                                            }
                                        }
                                        else
                                        {
                                            if (soilLayerStageDependentData.ModifiedSoilLeftResistant.UnitWeightGammaSat.Value.HasValue)
                                            {
                                                return soilLayerStageDependentData.ModifiedSoilLeftResistant.UnitWeightGammaSat;
                                            }
                                            else
                                            {
                                                return layer.Soil.UnitWeightGammaSat;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (isDry)
                                        {
                                            return soilLayer.Soil.UnitWeightGammaDry;
                                        }
                                        else
                                        {
                                            return soilLayer.Soil.UnitWeightGammaSat;
                                        }
                                    }
                                    break;

                                case SlicePositionEnum.RIGHT_DRIVE:
                                    if (soilLayerStageDependentData.ModifiedSoilRightDrive is not null)
                                    {
                                        if (isDry)
                                        {
                                            if (soilLayerStageDependentData.ModifiedSoilRightDrive.UnitWeightGammaDry.Value.HasValue)
                                            {
                                                return soilLayerStageDependentData.ModifiedSoilRightDrive.UnitWeightGammaDry;
                                            }
                                            else
                                            {
                                                return layer.Soil.UnitWeightGammaDry;
                                            }
                                        }
                                        else
                                        {
                                            if (soilLayerStageDependentData.ModifiedSoilRightDrive.UnitWeightGammaSat.Value.HasValue)
                                            {
                                                return soilLayerStageDependentData.ModifiedSoilRightDrive.UnitWeightGammaSat;
                                            }
                                            else
                                            {
                                                return layer.Soil.UnitWeightGammaSat;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (isDry)
                                        {
                                            return soilLayer.Soil.UnitWeightGammaDry;
                                        }
                                        else
                                        {
                                            return soilLayer.Soil.UnitWeightGammaSat;
                                        }
                                    }
                                    break;

                                case SlicePositionEnum.RIGHT_RESISTANCE:
                                    if (soilLayerStageDependentData.ModifiedSoilRightResistant is not null)
                                    {
                                        if (isDry)
                                        {
                                            if (soilLayerStageDependentData.ModifiedSoilRightResistant.UnitWeightGammaDry.Value.HasValue)
                                            {
                                                return soilLayerStageDependentData.ModifiedSoilRightResistant.UnitWeightGammaDry;
                                            }
                                            else
                                            {
                                                return layer.Soil.UnitWeightGammaDry;
                                            }
                                        }
                                        else
                                        {
                                            if (soilLayerStageDependentData.ModifiedSoilRightResistant.UnitWeightGammaSat.Value.HasValue)
                                            {
                                                return soilLayerStageDependentData.ModifiedSoilRightResistant.UnitWeightGammaSat;
                                            }
                                            else
                                            {
                                                return layer.Soil.UnitWeightGammaSat;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (isDry)
                                        {
                                            return soilLayer.Soil.UnitWeightGammaDry;
                                        }
                                        else
                                        {
                                            return soilLayer.Soil.UnitWeightGammaSat;
                                        }
                                    }
                                    break;
                                // A zone outside the four listed ones returns nothing here, and
                                // the loop moves on to the next entry.
                                default:
                                    break;
                            }
                        }

                        // i advances for every entry, matched or not, to keep the pairing with
                        // SoilLayers in step.
                        i++;
                    }
                }
                else
                {
                    // This stage has no stage-dependent entry, so the layer's unmodified weight is
                    // used.
                    if (isDry)
                    {
                        return soilLayer.Soil.UnitWeightGammaDry;
                    }
                    else
                    {
                        return soilLayer.Soil.UnitWeightGammaSat;
                    }
                }
            }
            else
            {
                // The section has no stage-dependent data at all, so the same fallback applies.
                if (isDry)
                {
                    return soilLayer.Soil.UnitWeightGammaDry;
                }
                else
                {
                    return soilLayer.Soil.UnitWeightGammaSat;
                }
            }
            // Reached when the loop ends without returning; the default-constructed weight is
            // returned.
            return modifiedSoil;
        }

    }
}
