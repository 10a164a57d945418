/*
 * Lays out soil nail lines for a geogrid against a stage's ground top line, collects the distinct
 * materials used by a design section's structural elements, and measures the ground slope on
 * either side of a wall. Soil nail layout takes ground points from GetTopLineElevationOnX and
 * GetTopLineIntervalPolygonInStage in the same partial class. All slope helpers end in
 * GetSlopeAngleForWallOnUphillOrDownhillSide, which reads the top line part returned by
 * GetTopLinePartForWallOnUphillOrDownhillSide. The degree variant converts that radian result.
 * Every method is static and keeps no state between calls.
 */
using System;
using ParatiePlusModel.Model.ModelObject;
using Clipper2Lib;
using FormulasLibrary;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;
using log4net;
using ParatiePlusLocalization;
using System.Collections.Generic;
using System.Linq;

namespace ParatiePlusModelAnalyzer
{
    public static partial class ModelAnalyzer
    {

        /// <summary>
        /// Returns each nail as a (start, end) pair. Starts sit on the stage's top line, and each
        /// end lies geogrid.Length away along the geogrid angle, which points downward for positive
        /// angles.
        /// </summary>
        public static List<Tuple<PointXZ, PointXZ>> GetSoilNailsPositionsForGeogrid(ParatiePlusModel.Model.ModelObject.Geogrid geogrid, ParatiePlusModel.Model.ModelObject.Stage stage)
        {
            List<Tuple<PointXZ, PointXZ>> soilNailsLines = new List<Tuple<PointXZ, PointXZ>>();

            // A single geogrid gives exactly one nail, starting at the top line point above
            // geogrid.X.
            if (geogrid.Single)
            {
                PointXZ topPointOnX = GetTopLineElevationOnX(geogrid.X, stage);
                var angle = geogrid.Angle;
                double thetaRad = angle.ToRadiant();
                // Cos moves X forward and sin lowers Z. For example, angle 30° and Length 10 give
                // an end point 8.66 right of and 5 below the start.
                PointXZ endPoint = new PointXZ(topPointOnX.X + Math.Cos(thetaRad) * geogrid.Length,
                    topPointOnX.Z - Math.Sin(thetaRad) * geogrid.Length);

                soilNailsLines.Add(Tuple.Create(topPointOnX, endPoint));
            }
            else
            {

                double x1 = geogrid.X;
                double x2 = geogrid.X2;
                PointXZ topPointOnX1 = GetTopLineElevationOnX(x1, stage);
                PointXZ topPointOnX2 = GetTopLineElevationOnX(x2, stage);

                // alpha is the angle of the straight chord from the top point at x1 to the top
                // point at x2. Starts are first placed along this chord.
                double alpha = Math.Atan2(topPointOnX2.Z - topPointOnX1.Z, topPointOnX2.X - topPointOnX1.X);
                double theta = geogrid.Angle * (Math.PI / 180);
                // beta is the angle between the chord and the direction at right angles to the
                // nails. Dividing Spacing by cos(beta) gives D, the step along the chord that
                // keeps nails Spacing apart measured square to them.
                double beta = Math.PI / 2 - alpha - theta;

                double D = geogrid.Spacing / Math.Cos(beta);

                // dx and dz are absolute differences, so d below is the chord length whichever
                // point is higher or further right.
                double dx;
                if (topPointOnX1.X.Value > topPointOnX2.X.Value)
                {
                    dx = topPointOnX1.X.Value.Value - topPointOnX2.X.Value.Value;
                }
                else
                {
                    dx = topPointOnX2.X.Value.Value - topPointOnX1.X.Value.Value;
                }

                double dz;
                if (topPointOnX1.Z.Value > topPointOnX2.Z.Value)
                {
                    dz = topPointOnX1.Z.Value.Value - topPointOnX2.Z.Value.Value;
                }
                else
                {
                    dz = topPointOnX2.Z.Value.Value - topPointOnX1.Z.Value.Value;
                }

                double d = Math.Sqrt(dx * dx + dz * dz);

                // N whole steps fit on the chord, and half the leftover is put at each end to
                // centre the pattern. For example, chord (0,0)-(10,0) at 30° with Spacing 2 gives
                // beta 60°, D 4, N 2, remainder 1. The starts are then x = 1, 5, 9, 13.
                int N = (int)Math.Floor(d / D);
                double remainder = (d - N * D) / 2;
                List<PointXZ> soilNailsStarts = new List<PointXZ>();
                List<PointXZ> soilNailsEnds = new List<PointXZ>();
                // The loop makes N + 2 starts, so the last start lies past the chord's end. Starts
                // outside [x1, x2] are dropped by the filter at the bottom.
                for (int i = 0; i <= N + 1; i++)
                {
                    PointXZ hStart = new PointXZ();
                    PointXZ hEnd = new PointXZ();
                    if (i == 0)
                    {
                        hStart.X = new PhysicalLength(topPointOnX1.X + remainder * Math.Cos(alpha));
                        hStart.Z = new PhysicalLength(topPointOnX1.Z + remainder * Math.Sin(alpha));
                    }
                    else
                    {
                        hStart.X = new PhysicalLength(soilNailsStarts[i - 1].X + D * Math.Cos(alpha));
                        hStart.Z = new PhysicalLength(soilNailsStarts[i - 1].Z + D * Math.Sin(alpha));
                    }
                    // These end points are provisional, at a fixed length of 100. The lines only
                    // serve for the intersection search against the real top line below.
                    hEnd.X = new PhysicalLength(hStart.X + Math.Cos(theta) * 100);
                    hEnd.Z = new PhysicalLength(hStart.Z - Math.Sin(theta) * 100);
                    soilNailsStarts.Add(hStart);
                    soilNailsEnds.Add(hEnd);
                    soilNailsLines.Add(Tuple.Create(hStart, hEnd));
                }

                List<PointXZ> bulkPoints = new List<PointXZ>();
                // Takes the top line across the whole model X range, so a provisional line can
                // meet the ground anywhere, not only between x1 and x2.
                List<PointXZ> intervalPoints = GetTopLineIntervalPolygonInStage(stage, stage.Parent.XMin, stage.Parent.XMax);
                foreach (Tuple<PointXZ, PointXZ> soilNailsLine in soilNailsLines) {
                    List<PointXZ> soilNailsLineLine = new List<PointXZ> { soilNailsLine.Item1, soilNailsLine.Item2 };
                    // Each top line segment is tested against the one segment of the provisional
                    // nail line. The inner j loop therefore runs once per segment.
                    for (int i = 0; i < intervalPoints.Count - 1; i++)
                    {
                        for (int j = 0; j < soilNailsLineLine.Count - 1; j++)
                        {
                            PointXZ intervalPointsStart = intervalPoints[i];
                            PointXZ intervalPointsEnd = intervalPoints[i + 1];
                            PointXZ soilNailsLineLinePointStart = soilNailsLineLine[j];
                            PointXZ soilNailsLineLinePointEnd = soilNailsLineLine[j + 1];
                            PointXZ point = FormulasLibrary.FormulasLibrary.IntersectTwoLines(intervalPointsStart, intervalPointsEnd, soilNailsLineLinePointStart, soilNailsLineLinePointEnd);
                            if (point != null)
                            {
                                // Keeps the intersection only if it falls inside the segment's
                                // box. The X test assumes the segment's start X is not greater
                                // than its end X.
                                if (point.X.Value.Value >= intervalPointsStart.X.Value.Value && point.X.Value.Value <= intervalPointsEnd.X.Value.Value && point.Z.Value.Value >= Math.Min(intervalPointsStart.Z.Value.Value, intervalPointsEnd.Z.Value.Value) && point.Z.Value.Value <= Math.Max(intervalPointsStart.Z.Value.Value, intervalPointsEnd.Z.Value.Value))
                                {
                                    // Duplicate points are dropped, such as where a line crosses
                                    // at a shared vertex of two segments. The break exits only the
                                    // j loop, so later top line segments can still add points for
                                    // the same nail.
                                    if (!bulkPoints.Contains(point, new PointEqualityComparer()))
                                    {
                                        bulkPoints.Add(point);
                                        break;
                                    }
                                }
                            }
                        }
                    }

                }
                // The list is rebuilt from the ground intersections, discarding the provisional
                // chord-based lines.
                soilNailsLines = new List<Tuple<PointXZ, PointXZ>>();
                for (int i = 0; i < bulkPoints.Count; i++)
                {
                    PointXZ soilNailsStart = bulkPoints[i];
                    PointXZ soilNailsEnd = new PointXZ();
                    // Only starts within [x1, x2], widened by the library tolerance, become nails
                    // with the real geogrid length. In the example above, the start at x = 13 is
                    // dropped.
                    if (soilNailsStart.X.Value >= x1 - FormulasLibrary.FormulasLibrary.Tolerance && soilNailsStart.X.Value <= x2 + FormulasLibrary.FormulasLibrary.Tolerance)
                    {
                        soilNailsEnd.X = new PhysicalLength(soilNailsStart.X + Math.Cos(theta) * geogrid.Length);
                        soilNailsEnd.Z = new PhysicalLength(soilNailsStart.Z - Math.Sin(theta) * geogrid.Length);
                        soilNailsLines.Add(Tuple.Create(soilNailsStart, soilNailsEnd));
                    }
                }
            }
            // In the multi-nail branch the list can be empty when no intersection falls inside the
            // range.
            return soilNailsLines;
            
        }


        /// <summary>
        /// Get all materials for design section
        /// </summary>
        /// <param name="designSection"></param>
        public static List<BaseMaterial> GetAllUsedMaterials(DesignSection designSection)
        {
            // Keyed by material Id, so the first material object seen for an Id is kept. Later
            // ones with the same Id are skipped even if they are other instances.
            var materialList = new Dictionary<int, BaseMaterial>();
            foreach (var element in designSection.StructuralElementList)
            {
                // Only wall, combined wall, tieback, raker, slab and strut elements are read. Any
                // other element type adds nothing.
                if (element is WallElement)
                {
                    WallElement wallElement = element as WallElement;
                    // Which materials are read depends on section type. Solid or pile sections
                    // give steel and concrete, sheet piles give steel only, and generic sections
                    // give the custom material. Any other section type adds nothing.
                    if (wallElement.Section.SectionType == WallSectionTypeEnum.SOLID_OR_PILES)
                    {
                        if (wallElement.Section.SteelMaterial != null)
                        {
                            if (!materialList.ContainsKey(wallElement.Section.SteelMaterial.Id))
                                materialList.Add(wallElement.Section.SteelMaterial.Id, wallElement.Section.SteelMaterial);
                        }
                        if (wallElement.Section.ConcreteMaterial != null)
                        {
                            if (!materialList.ContainsKey(wallElement.Section.ConcreteMaterial.Id))
                                materialList.Add(wallElement.Section.ConcreteMaterial.Id, wallElement.Section.ConcreteMaterial);
                        }
                    }
                    else if (wallElement.Section.SectionType == WallSectionTypeEnum.SHEETPILES)
                    {
                        if (wallElement.Section.SteelMaterial != null)
                        {
                            if (!materialList.ContainsKey(wallElement.Section.SteelMaterial.Id))
                                materialList.Add(wallElement.Section.SteelMaterial.Id, wallElement.Section.SteelMaterial);
                        }
                    }
                    else if (wallElement.Section.SectionType == WallSectionTypeEnum.GENERIC)
                    {
                        if (wallElement.Section.CustomMaterial != null)
                        {
                            if (!materialList.ContainsKey(wallElement.Section.CustomMaterial.Id))
                                materialList.Add(wallElement.Section.CustomMaterial.Id, wallElement.Section.CustomMaterial);
                        }
                    }
                }
                else if (element is CombinedWallElement)
                {
                    // Combined walls follow the same section-type rules as plain walls.
                    CombinedWallElement wallElement = element as CombinedWallElement;

                    if (wallElement.Section.SectionType == WallSectionTypeEnum.SOLID_OR_PILES)
                    {
                        if (wallElement.Section.ConcreteMaterial != null)
                        {
                            if (!materialList.ContainsKey(wallElement.Section.ConcreteMaterial.Id))
                                materialList.Add(wallElement.Section.ConcreteMaterial.Id, wallElement.Section.ConcreteMaterial);
                        }
                        if (wallElement.Section.SteelMaterial != null)
                        {
                            if (!materialList.ContainsKey(wallElement.Section.SteelMaterial.Id))
                                materialList.Add(wallElement.Section.SteelMaterial.Id, wallElement.Section.SteelMaterial);
                        }

                    }
                    else if (wallElement.Section.SectionType == WallSectionTypeEnum.SHEETPILES)
                    {
                        if (wallElement.Section.SteelMaterial != null)
                        {
                            if (!materialList.ContainsKey(wallElement.Section.SteelMaterial.Id))
                                materialList.Add(wallElement.Section.SteelMaterial.Id, wallElement.Section.SteelMaterial);
                        }
                    }
                    else if (wallElement.Section.SectionType == WallSectionTypeEnum.GENERIC)
                    {
                        if (wallElement.Section.CustomMaterial != null)
                        {
                            if (!materialList.ContainsKey(wallElement.Section.CustomMaterial.Id))
                                materialList.Add(wallElement.Section.CustomMaterial.Id, wallElement.Section.CustomMaterial);
                        }
                    }
                }
                else if (element is TieBack)
                {
                    // Tiebacks give their strand or rebar material and their grout concrete, each
                    // only when set.
                    if ((element as TieBack).Section.StrandRebarMaterial != null)
                    {
                        if (!materialList.ContainsKey((element as TieBack).Section.StrandRebarMaterial.Id))
                            materialList.Add((element as TieBack).Section.StrandRebarMaterial.Id, (element as TieBack).Section.StrandRebarMaterial);
                    }
                    if ((element as TieBack).Section.GroutConcreteMaterial != null)
                    {
                        if (!materialList.ContainsKey((element as TieBack).Section.GroutConcreteMaterial.Id))
                            materialList.Add((element as TieBack).Section.GroutConcreteMaterial.Id, (element as TieBack).Section.GroutConcreteMaterial);
                    }
                }
                else if (element is Raker)
                {
                    // Rakers, slabs and struts each add steel, custom and concrete materials,
                    // whichever of them are not null.
                    if ((element as Raker).Section.SteelMaterial != null)
                    {
                        if (!materialList.ContainsKey((element as Raker).Section.SteelMaterial.Id))
                            materialList.Add((element as Raker).Section.SteelMaterial.Id, (element as Raker).Section.SteelMaterial);
                    }
                    if ((element as Raker).Section.CustomMaterial != null)
                    {
                        if (!materialList.ContainsKey((element as Raker).Section.CustomMaterial.Id))
                            materialList.Add((element as Raker).Section.CustomMaterial.Id, (element as Raker).Section.CustomMaterial);
                    }
                    if ((element as Raker).Section.ConcreteMaterial != null)
                    {
                        if (!materialList.ContainsKey((element as Raker).Section.ConcreteMaterial.Id))
                            materialList.Add((element as Raker).Section.ConcreteMaterial.Id, (element as Raker).Section.ConcreteMaterial);
                    }
                }
                else if (element is Slab)
                {
                    if ((element as Slab).Section.SteelMaterial != null)
                    {
                        if (!materialList.ContainsKey((element as Slab).Section.SteelMaterial.Id))
                            materialList.Add((element as Slab).Section.SteelMaterial.Id, (element as Slab).Section.SteelMaterial);
                    }
                    if ((element as Slab).Section.CustomMaterial != null)
                    {
                        if (!materialList.ContainsKey((element as Slab).Section.CustomMaterial.Id))
                            materialList.Add((element as Slab).Section.CustomMaterial.Id, (element as Slab).Section.CustomMaterial);
                    }
                    if ((element as Slab).Section.ConcreteMaterial != null)
                    {
                        if (!materialList.ContainsKey((element as Slab).Section.ConcreteMaterial.Id))
                            materialList.Add((element as Slab).Section.ConcreteMaterial.Id, (element as Slab).Section.ConcreteMaterial);
                    }
                }
                else if (element is Strut)
                {
                    if ((element as Strut).Section.SteelMaterial != null)
                    {
                        if (!materialList.ContainsKey((element as Strut).Section.SteelMaterial.Id))
                            materialList.Add((element as Strut).Section.SteelMaterial.Id, (element as Strut).Section.SteelMaterial);
                    }
                    if ((element as Strut).Section.CustomMaterial != null)
                    {
                        if (!materialList.ContainsKey((element as Strut).Section.CustomMaterial.Id))
                            materialList.Add((element as Strut).Section.CustomMaterial.Id, (element as Strut).Section.CustomMaterial);
                    }
                    if ((element as Strut).Section.ConcreteMaterial != null)
                    {
                        if (!materialList.ContainsKey((element as Strut).Section.ConcreteMaterial.Id))
                            materialList.Add((element as Strut).Section.ConcreteMaterial.Id, (element as Strut).Section.ConcreteMaterial);
                    }
                }
            }
            // The result holds one entry per distinct Id and is empty when no element has a
            // material set.
            return new List<BaseMaterial>(materialList.Values);
        }




        /// <summary>
        /// Get slope angle in radian for a wall on uphill or downhill side in a stage.
        /// </summary>
        public static PhysicalAngle GetSlopeAngleForWallOnUphillOrDownhillSide(Stage stage, ParatiePlusModel.Model.ModelObject.Wall wall, bool uphill)
        {
            // The chosen part depends on the uphill flag. A null part, or one with fewer than two
            // points, leaves both points null and gives an angle of 0.
            TopLinePart topLinePart = GetTopLinePartForWallOnUphillOrDownhillSide(stage, wall, uphill);
            PointXZ point1 = null, point2 = null;
            double dz1 = 0, dx1 = 0;

            if (topLinePart != null)
            {
                if (topLinePart.Points.Count > 1)
                {
                    // For a RIGHT part, or a MIDDLE part with the wall not placed RIGHT, the slope
                    // is read at the part's last point. It is measured against the nearest earlier
                    // point that differs from it.
                    if (topLinePart.TopLinePartType == TopLinePartTypeEnum.RIGHT || (topLinePart.TopLinePartType == TopLinePartTypeEnum.MIDDLE && wall.WallPlacement != WallPlacementEnum.RIGHT))
                    {
                        int iPoint = topLinePart.Points.Count - 1;
                        point2 = topLinePart.Points[iPoint];
                        int iPoint1 = iPoint - 1;
                        dz1 = 0;
                        dx1 = 0;

                        // Walks back over points that coincide with point2, so a zero-length
                        // segment does not give a zero or undefined slope. If all points coincide,
                        // the loop ends with a zero distance.
                        while (dx1 * dx1 + dz1 * dz1 <= 0 && iPoint1 >= 0)
                        {
                            point1 = topLinePart.Points[iPoint1];
                            dz1 = point2.Z.Value.Value - point1.Z.Value.Value;
                            dx1 = point2.X.Value.Value - point1.X.Value.Value;
                            iPoint1--;
                        }
                    }
                    // For a LEFT part, or a MIDDLE part with the wall placed RIGHT, the slope is
                    // read at the first point, walking forward past coincident points. The two
                    // conditions never hold at once, and any other part type leaves the points
                    // null.
                    if (topLinePart.TopLinePartType == TopLinePartTypeEnum.LEFT || (topLinePart.TopLinePartType == TopLinePartTypeEnum.MIDDLE && wall.WallPlacement == WallPlacementEnum.RIGHT))
                    {
                        int iPoint = 0;
                        point2 = topLinePart.Points[iPoint];
                        int iPoint1 = iPoint + 1;
                        dz1 = 0;
                        dx1 = 0;

                        while (dx1 * dx1 + dz1 * dz1 <= 0 && iPoint1 < topLinePart.Points.Count)
                        {
                            point1 = topLinePart.Points[iPoint1];
                            dz1 = point2.Z.Value.Value - point1.Z.Value.Value;
                            dx1 = point2.X.Value.Value - point1.X.Value.Value;
                            iPoint1++;
                        }
                    }
                }
            }

            // Recomputes the differences for the chosen pair, the same values the loop ended with.
            if (point1 != null && point2 != null)
            {
                dz1 = point2.Z.Value.Value - point1.Z.Value.Value;
                dx1 = point2.X.Value.Value - point1.X.Value.Value;
                // The denominator is forced negative, so the sign depends only on dz. For example,
                // dz = 1 and dx = 2 give atan(-0.5) ≈ -0.464 rad. A vertical pair gives -π/2 for
                // dz > 0. All-coincident points return 0.
                if (dx1 * dx1 + dz1 * dz1 > 0)
                    return new PhysicalAngle(Math.Atan(dz1 / (-Math.Abs(dx1))));
                else
                    return new PhysicalAngle(0);
            }
            else
                return new PhysicalAngle(0);
        }

        /// <summary>
        /// Get slope angle in degree for a wall on uphill or downhill side in a stage.
        /// </summary>
        public static PhysicalAngle GetSlopeAngleForWallOnUphillOrDownhillSideInDegree(Stage stage, ParatiePlusModel.Model.ModelObject.Wall wall, bool uphill)
        {
            // Returns null when the wall has no top line part on that side, unlike the radian
            // version, which returns 0. The radian value is converted to the angle unit of the
            // current unit system, not always to degrees.
            if (GetTopLinePartForWallOnUphillOrDownhillSide(stage, wall, uphill) != null)
                return new PhysicalAngle(UomSystem.ConvertAngleFromRadian(GetSlopeAngleForWallOnUphillOrDownhillSide(stage, wall, uphill).Value.Value, ParatiePlusModel.Model.Environment.CurrentUomSystem));

            else
                return null;
        }

        /// <summary>
        /// Get slope angle in radian for the uphill side of a wall
        /// </summary>
        public static PhysicalAngle GetSlopeAngleForWallOnUphillSide(Stage stage, ParatiePlusModel.Model.ModelObject.Wall wall)
        {
            // Uphill side, in radians; gives 0 rather than null when no top line part exists.
            return GetSlopeAngleForWallOnUphillOrDownhillSide(stage, wall, true);
        }

        /// <summary>
        /// Get slope angle in radian for the downhill side of a wall
        /// </summary>
        public static PhysicalAngle GetSlopeAngleForWallOnDownhillSide(Stage stage, ParatiePlusModel.Model.ModelObject.Wall wall)
        {
            // Downhill side, in radians; gives 0 rather than null when no top line part exists.
            return GetSlopeAngleForWallOnUphillOrDownhillSide(stage, wall, false);
        }

        /// <summary>
        /// Get waterline for wall on uphill side
        /// </summary>
        public static WaterLinePart GetWaterLinePartForWallOnUphillSide(ParatiePlusModel.Model.ModelObject.Stage stage, ParatiePlusModel.Model.ModelObject.Wall wall)
        {
            // Passes true to select the uphill side; the lookup itself is done by
            // GetWaterLinePartForWallOnUphillOrDownhillSide.
            return GetWaterLinePartForWallOnUphillOrDownhillSide(stage, wall, true);
        }
    }
}
