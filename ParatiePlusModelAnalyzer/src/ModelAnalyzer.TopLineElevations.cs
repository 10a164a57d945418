/*
 * Finds, for a wall in a stage, the topline and water line parts on its uphill and downhill sides
 * and the ground elevation next to it, and samples or searches the topline polyline by X. The side
 * pickers first sort the stage's parts by type. They then choose a part by whether both section
 * walls are enabled, the wall's placement and the sign of its exit cosine. Elevation queries
 * either join all topline parts into one polyline and interpolate linearly, or work on a single
 * part through GetZOnTopLinePartByX, which the lowest-point search and the surcharge checks share.
 * Nothing is cached: every method reads the stage afresh, so the calls can be made in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ParatiePlusModelAnalyzer;
using ParatiePlusModel.Model;
using log4net.Core;
using System.IO;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModelAnalyzer
{
    public static partial class ModelAnalyzer
    {
        /// <summary>
        /// get the water line part neighboring the active wall
        /// </summary>
        /// <param name="stage">the stage to analyze</param>
        /// <param name="wall">the experimental wall</param>
        /// <returns>the waterlinepart on the active soil side</returns>
        public static WaterLinePart GetWaterLinePartForWallOnDownhillSide(Stage stage, Wall wall)
        {
            // Passing false selects the downhill part; the side mapping itself lives in
            // GetWaterLinePartForWallOnUphillOrDownhillSide.
            return ModelAnalyzer.GetWaterLinePartForWallOnUphillOrDownhillSide(stage, wall, false);
        }

        /// <summary>
        /// Picks the water line part that borders the wall on the requested side. Parts are first
        /// sorted by type, with the last part of each type kept. One part is then chosen from the
        /// wall count, the placement and the exit cosine sign. Returns null when no part of the
        /// chosen type exists.
        /// </summary>
        public static WaterLinePart GetWaterLinePartForWallOnUphillOrDownhillSide(Stage stage, Wall wall, bool uphill)
        {
            DesignSection section = stage.Parent;
            // The two-wall mapping applies only when both walls exist and are enabled; a wall
            // object that is present but disabled sends the call to the single-wall mapping below.
            bool bothWallsEnabled = section.WallLeft != null && section.WallLeft.IsEnabled
            && section.WallRight != null && section.WallRight.IsEnabled;
            bool leftWall = wall.WallPlacement == WallPlacementEnum.LEFT;
            // Only the sign of the exit cosine matters here; with one wall, a positive value puts
            // the uphill side on the left.
            double exitDirection = wall.ExitCosine.Value.Value;

            WaterLinePart waterLinePart;

            WaterLinePart waterLinePartLeftSide = null;
            WaterLinePart waterLinePartActiveLeft = null;
            WaterLinePart waterLinePartActiveRight = null;
            WaterLinePart waterLinePartRightSide = null;
            WaterLinePart waterLinePartInternalToWall = null;

            // Each part lands in the variable for its type, and a later part of the same type
            // overwrites an earlier one. Types not listed in the switch are ignored.
            foreach (WaterLinePart waterLinePa in stage.Water.WaterLineParts)
            {
                switch (waterLinePa.WaterLinePartType)
                {
                    case WaterLinePartTypeEnum.LEFT:
                        {
                            waterLinePartLeftSide = waterLinePa;
                            break;
                        }
                    case WaterLinePartTypeEnum.MIDDLE_LEFT:
                        {
                            waterLinePartActiveLeft = waterLinePa;
                            break;
                        }
                    case WaterLinePartTypeEnum.MIDDLE_RIGHT:
                        {
                            waterLinePartActiveRight = waterLinePa;
                            break;
                        }
                    case WaterLinePartTypeEnum.RIGHT:
                        {
                            waterLinePartRightSide = waterLinePa;
                            break;
                        }
                    case WaterLinePartTypeEnum.MIDDLE:
                        {
                            waterLinePartInternalToWall = waterLinePa;
                            break;
                        }
                }
            }

            if (bothWallsEnabled)
            {
                // ?? binds tighter than ?:, so the downhill choice is MIDDLE_LEFT, falling back to
                // MIDDLE_RIGHT when no MIDDLE_LEFT part exists. Example: a left wall with a
                // positive cosine, asked for uphill, gets the LEFT part.
                if ((exitDirection > 0) && (leftWall))
                {
                    waterLinePart = uphill ? waterLinePartLeftSide : waterLinePartActiveLeft ?? waterLinePartActiveRight;
                }                    
                else if (exitDirection > 0 && !leftWall)
                {
                    // Right wall, positive cosine: uphill is the inner part (MIDDLE_RIGHT, else
                    // MIDDLE) and downhill is the RIGHT part.
                    waterLinePart = uphill ? waterLinePartActiveRight ?? waterLinePartInternalToWall : waterLinePartRightSide;
                }                    
                else if (exitDirection < 0 && leftWall)
                {
                    // Left wall, negative cosine mirrors the first case, with the inner part
                    // uphill and the LEFT part downhill.
                    waterLinePart = uphill ? waterLinePartActiveLeft ?? waterLinePartActiveRight : waterLinePartLeftSide;
                }                    
                else
                {
                    // A zero cosine fails all three tests above and ends here for either
                    // placement, so it gets the right-wall, negative-cosine mapping.
                    waterLinePart = uphill ? waterLinePartRightSide : waterLinePartActiveRight ?? waterLinePartInternalToWall;
                }                    
            }
            else
            {
                // With a single wall only the two outer parts are candidates. A zero cosine takes
                // the else branch and puts uphill on the right.
                if (exitDirection > 0)
                    waterLinePart = uphill ? waterLinePartLeftSide : waterLinePartRightSide;
                else
                    waterLinePart = uphill ? waterLinePartRightSide : waterLinePartLeftSide;
            }

            return waterLinePart;
        }

        /// <summary>
        /// Get teh topline part related to the active wall
        /// </summary>
        /// <param name="stage">the stage to analyze</param>
        /// <param name="wall">the experimental wall</param>
        /// <returns>The topline part touching the uphill side of the wall</returns>
        public static TopLinePart GetTopLinePartForWallOnUphillSide(Stage stage, Wall wall)
        {
            // Passing true selects the uphill part through the same shared selector used by the
            // downhill variant.
            return ModelAnalyzer.GetTopLinePartForWallOnUphillOrDownhillSide(stage, wall, true);
        }

        public static TopLinePart GetTopLinePartForWallOnDownhillSide(Stage stage, Wall wall)
        {
            return ModelAnalyzer.GetTopLinePartForWallOnUphillOrDownhillSide(stage, wall, false);
        }

        /// <summary>
        /// Same selection scheme as the water line version, but over three topline parts: LEFT,
        /// MIDDLE between the walls, and RIGHT. Returns null if the chosen type is absent from the
        /// stage.
        /// </summary>
        public static TopLinePart GetTopLinePartForWallOnUphillOrDownhillSide(Stage stage, Wall wall, bool uphill)
        {
            DesignSection section = stage.Parent;
            TopLine topline = stage.TopLine;
            bool bothWallsEnabled = section.WallLeft != null && section.WallLeft.IsEnabled
            && section.WallRight != null && section.WallRight.IsEnabled;
            bool leftWall = wall.WallPlacement == WallPlacementEnum.LEFT;
            double exitDirection = wall.ExitCosine.Value.Value;

            TopLinePart topLinePart;

            TopLinePart topLinePartLeftSide = null;
            TopLinePart topLinePartInternal = null;
            TopLinePart topLinePartRightSide = null;

            // Later parts of the same type overwrite earlier ones, and types outside the three
            // cases are ignored.
            foreach (TopLinePart topLinePa in topline.TopLineParts)
            {
                switch (topLinePa.TopLinePartType)
                {
                    case TopLinePartTypeEnum.LEFT:
                        {
                            topLinePartLeftSide = topLinePa;
                            break;
                        }
                    case TopLinePartTypeEnum.MIDDLE:
                        {
                            topLinePartInternal = topLinePa;
                            break;
                        }
                    case TopLinePartTypeEnum.RIGHT:
                        {
                            topLinePartRightSide = topLinePa;
                            break;
                        }
                }
            }

            // With two walls, each wall's inner side is MIDDLE. Example: a right wall with a
            // negative cosine gets MIDDLE for downhill and RIGHT for uphill. A zero cosine falls
            // through to the last branch whatever the placement.
            if (bothWallsEnabled)
            {
                if ((exitDirection > 0) && (leftWall))
                    topLinePart = uphill ? topLinePartLeftSide : topLinePartInternal;
                else if (exitDirection > 0 && !leftWall)
                    topLinePart = uphill ? topLinePartInternal : topLinePartRightSide;
                else if (exitDirection < 0 && leftWall)
                    topLinePart = uphill ? topLinePartInternal : topLinePartLeftSide;
                else
                    topLinePart = uphill ? topLinePartRightSide : topLinePartInternal;
            }
            else
            {
                // Single-wall layout: the outer parts only, and a zero cosine puts uphill on the
                // right.
                if (exitDirection > 0)
                    topLinePart = uphill ? topLinePartLeftSide : topLinePartRightSide;
                else
                    topLinePart = uphill ? topLinePartRightSide : topLinePartLeftSide;
            }

            return topLinePart;
        }

        /// <summary>
        /// Get the excavation elevation around the wall
        /// </summary>
        /// <param name="wall">the reference wall</param>
        /// <param name="stage">the working stage</param>
        /// <returns>a tuple containing <downhill, uphill></returns>
        public static Tuple<PhysicalLength, PhysicalLength> GetExcavationElevationAroundWall(ParatiePlusModel.Model.ModelObject.Wall wall, ParatiePlusModel.Model.ModelObject.Stage stage)
        {
            // Every branch below assigns both values before the tuple is built.
            double downVal, uphillVal;

            ParatiePlusModel.Model.ModelObject.TopLinePart? topLinePartLeftSide = null;
            ParatiePlusModel.Model.ModelObject.TopLinePart? topLinePartInternal = null;
            ParatiePlusModel.Model.ModelObject.TopLinePart? topLinePartRightSide = null;

            // Any part whose type is neither LEFT nor MIDDLE is stored as the right-side part.
            // Later parts overwrite earlier ones in each slot.
            foreach (ParatiePlusModel.Model.ModelObject.TopLinePart topLinePa in stage.TopLine.TopLineParts)
            {
                if (topLinePa.TopLinePartType == ParatiePlusModel.Model.TopLinePartTypeEnum.LEFT)
                {
                    topLinePartLeftSide = topLinePa;
                }
                else if (topLinePa.TopLinePartType == ParatiePlusModel.Model.TopLinePartTypeEnum.MIDDLE)
                {
                    topLinePartInternal = topLinePa;
                }
                else
                {
                    topLinePartRightSide = topLinePa;
                }
            }

            DesignSection section = stage.Parent;
            // Single-wall layout when either wall is missing or disabled. Only the outer parts are
            // read, so a MIDDLE part has no effect.
            if (!(section.WallLeft != null && section.WallLeft.IsEnabled
            && section.WallRight != null && section.WallRight.IsEnabled))
            {
                // Ground left of the wall is taken at the right end of the LEFT part, and ground
                // right of it at the left end of the RIGHT part.
                double elevOnLeft = GetElevationOnLeft(topLinePartLeftSide);
                double elevOnRight = GetElevationOnRight(topLinePartRightSide);

                // The test is an exact equality with 1. Any other cosine, including a positive
                // value below 1, takes the else branch and puts downhill on the left.
                if (wall.ExitCosine.Value.Value == 1)
                {
                    downVal = elevOnRight;
                    uphillVal = elevOnLeft;
                }
                else
                {
                    downVal = elevOnLeft;
                    uphillVal = elevOnRight;
                }
            }
            else
            {
                // Between two walls, the MIDDLE part is the right-hand ground of the left wall and
                // the left-hand ground of the right wall. The L or R suffix names the wall.
                double elevOnLeftL = GetElevationOnLeft(topLinePartLeftSide);
                double elevOnRightL = GetElevationOnRight(topLinePartInternal);
                double elevOnLeftR = GetElevationOnLeft(topLinePartInternal);
                double elevOnRightR = GetElevationOnRight(topLinePartRightSide);

                // Any placement other than LEFT is handled as the right wall.
                if (wall.WallPlacement == WallPlacementEnum.LEFT)
                {
                    if (wall.ExitCosine.Value.Value == 1)
                    {
                        downVal = elevOnRightL;
                        uphillVal = elevOnLeftL;
                    }
                    else
                    {
                        downVal = elevOnLeftL;
                        uphillVal = elevOnRightL;
                    }
                }
                else
                {
                    if (wall.ExitCosine.Value.Value == 1)
                    {
                        downVal = elevOnRightR;
                        uphillVal = elevOnLeftR;
                    }
                    else
                    {
                        downVal = elevOnLeftR;
                        uphillVal = elevOnRightR;
                    }
                }
            }

            return Tuple.Create(new PhysicalLength(downVal), new PhysicalLength(uphillVal));
        }

        /// <summary>
        /// Returns the elevation at the right end of a part. It starts from the last point and
        /// walks back while points share that point's X, so on a vertical step at the end the
        /// result is the Z of the earliest point reached. The loop stops before index 0. Example:
        /// (0,10),(5,10),(5,7) starts at 7, index 1 gives 10, and the result is 10. The part needs
        /// at least one point.
        /// </summary>
        public static double GetElevationOnLeft(ParatiePlusModel.Model.ModelObject.TopLinePart linePart)
        {
            int index = linePart.Points.Count-1;
            double elevation = linePart.Points[index].Z.Value.Value;

            for (int i = index-1; i > 0; i--)
            {
                if (linePart.Points[index].X.Value.Value != linePart.Points[i].X.Value.Value)
                    break;
                else
                    elevation = linePart.Points[i].Z.Value.Value;
            }

            return elevation;
        }

        /// <summary>
        /// Mirror of GetElevationOnLeft for the left end: it walks forward while X equals the first
        /// point's X. The bound Count-1 keeps the last point out of the walk. Example:
        /// (5,7),(5,10),(9,10) starts at 7, index 1 gives 10, index 2 is not visited, and the
        /// result is 10.
        /// </summary>
        public static double GetElevationOnRight(ParatiePlusModel.Model.ModelObject.TopLinePart linePart)
        {
            int index = 0;
            double elevation = linePart.Points[index].Z.Value.Value;

            for (int i = index+1; i < linePart.Points.Count-1; i++)
            {
                if (linePart.Points[index].X.Value.Value != linePart.Points[i].X.Value.Value)
                    break;
                else
                    elevation = linePart.Points[i].Z.Value.Value;
            }

            return elevation;
        }

        /// <summary>
        /// Samples the whole topline at x by joining the parts in list order into one polyline.
        /// Returns a copy of a vertex on an exact X match, an interpolated point inside a segment,
        /// or null when no segment reaches x.
        /// </summary>
        public static ParatiePlusModel.Model.PointXZ? GetTopLineElevationOnX(double x, ParatiePlusModel.Model.ModelObject.Stage stage)
        {

            TopLine topLine = stage.TopLine;
            List<ParatiePlusModel.Model.PointXZ> points = new List<ParatiePlusModel.Model.PointXZ>();
            foreach(var part in  topLine.TopLineParts)
            {
                // Both branches append every point of the part, so a point shared by adjacent
                // parts appears twice. The zero-length segment this makes never passes the
                // interpolation test, which needs P1.X < x < P2.X.
                if(points.Count > 0 && points[points.Count-1] == part.Points[0])
                {
                    foreach (var p in part.Points)
                        points.Add(p);
                }
                else
                    points.AddRange(part.Points);
            }

            // Segments are scanned in order and the first hit returns, so on a vertical step at x
            // the earlier point wins. Interpolation only happens on segments running left to
            // right. Example: P1=(2,10), P2=(6,8), x=3 gives m=-0.5 and z=10-0.5*1=9.5.
            for (int i = 0; i < points.Count-1; i++)
            {
                var P1 = points[i];
                var P2 = points[i +1];
                if (P1.X.Value.Value == x)
                {
                    return new PointXZ(P1);
                }
                if(P2.X.Value.Value == x)
                {
                    return new PointXZ(P2);
                }
                else
                {
                    if(P1.X.Value.Value < x)
                    {
                        if (P2.X.Value.Value > x)
                        {
                            double m = (P2.Z.Value.Value - P1.Z.Value.Value) / (P2.X.Value.Value - P1.X.Value.Value);
                            double z = P1.Z.Value.Value + m * (x - P1.X.Value.Value);
                            return new PointXZ(x, z);
                        }
                    }
                }
            }


            return null;
        }


        /// <summary>
        /// Lowest topline point on [xmin, xmax]: the interpolated ends seed the minimum, then every
        /// vertex in range is compared. Both xmin and xmax must fall on the topline, because the
        /// result of GetTopLineElevationOnX is read without a null test.
        /// </summary>
        public static ParatiePlusModel.Model.PointXZ? GetLowestToplineElevation(double xmin, double xmax, ParatiePlusModel.Model.ModelObject.Stage stage)
        {
            var stageTopline = stage.TopLine;
            var startPoint = ModelAnalyzer.GetTopLineElevationOnX(xmin, stage);
            var endPoint = ModelAnalyzer.GetTopLineElevationOnX(xmax, stage);
            var lowestPoint = new PointXZ(startPoint);

            // With <=, a tie between the two ends keeps the xmax end.
            if (endPoint.Z.Value.Value <= lowestPoint.Z.Value.Value)
            {
                lowestPoint = new PointXZ(endPoint.X.Value.Value, endPoint.Z.Value.Value);
            }

            // Vertices of all parts are checked, and <= means the last of several equally low
            // vertices wins. Example: ends at Z 4 and 6 with a vertex (3,2) in range gives (3,2).
            foreach (var tpl in stageTopline.TopLineParts)
            {
                foreach(var point in tpl.Points)
                {
                    if (point.X.Value.Value >= xmin)
                    {
                        if (point.X.Value.Value <= xmax)
                        {
                            if (point.Z.Value.Value <= lowestPoint.Z.Value.Value)
                            {
                                lowestPoint = new PointXZ(point.X.Value.Value, point.Z.Value.Value);
                            }
                        }
                    }
                }
            }

            return lowestPoint;

        }

        /// <summary>
        /// Works on one part only: the first part whose first and last points bracket both xmin and
        /// xmax. Returns that part's lowest point in the interval, or null when the interval
        /// crosses a part boundary or lies outside every part.
        /// </summary>
        public static PointXZ? GetLowestDriveTopLineElevation(double xmin, double xmax, ParatiePlusModel.Model.ModelObject.Stage stage)
        {
            //Restituisco il punto più basso che interseca X = xmin, X = xmax
            var stageTopline = stage.TopLine;
            PointXZ? intersected = null;

            foreach (var tpl in stageTopline.TopLineParts)
            {
                if (xmin >= tpl.Points[0].X.Value)
                {
                    if (xmin <= tpl.Points[tpl.Points.Count - 1].X.Value)
                    {
                        if (xmax >= tpl.Points[0].X.Value)
                        {
                            if (xmax <= tpl.Points[tpl.Points.Count - 1].X.Value)
                            {
                                // Elevations at both interval ends. The lower one seeds the
                                // minimum, and because the test is strict, a tie keeps the xmin
                                // end.
                                var zxmin = GetZOnTopLinePartByX(tpl.Points, xmin);
                                var zxmax = GetZOnTopLinePartByX(tpl.Points, xmax);

                                intersected = new PointXZ(xmin, zxmin);

                                if (zxmax < zxmin)
                                {
                                    intersected = new PointXZ(xmax, zxmax);
                                }

                                // Vertices in range replace the seed when they are at or below it,
                                // so the last equally low vertex wins.
                                foreach (var point in tpl.Points)
                                {
                                    if (point.X.Value >= xmin)
                                    {
                                        if (point.X.Value <= xmax)
                                        {
                                            if (point.Z.Value <= intersected.Z.Value)
                                            {
                                                intersected = new PointXZ(point.X.Value, point.Z.Value);
                                            }
                                        }
                                    }
                                }

                                // Returns at the first part that contains the interval, so later
                                // parts are never examined.
                                return intersected;

                            }
                        }
                    }
                }
            }
            return intersected;
        }

        /// <summary>
        /// Get elevation on the single top line give a x coordinate
        /// </summary>
        /// <param name="points">the points of the topline part</param>
        /// <param name="x">the distance</param>
        /// <returns>The valie  double.MaxValue if x is not in the set</returns>
        public static double GetZOnTopLinePartByX(List<PointXZ> points, double x)
        {
            double blockage = double.MaxValue;

            // The first segment whose X span contains x decides the result, with its endpoints
            // taken in either order. At a vertex shared by two segments, the earlier segment
            // answers.
            for (int i = 0; i < points.Count-1; i++)
            {
                if (x >= Math.Min(points[i].X.Value.Value, points[i + 1].X.Value.Value))
                {
                    if (x <= Math.Max(points[i].X.Value.Value, points[i + 1].X.Value.Value))
                    {
                        PointXZ pt = FormulasLibrary.FormulasLibrary.Intersect(points[i], points[i + 1], x);
                        // When Intersect yields null, the higher of the two segment endpoints
                        // supplies the Z.
                        if (pt == null)
                        {
                            if (points[i].Z.Value.Value > points[i + 1].Z.Value.Value)
                            {
                                pt = points[i];
                            }
                            else
                            {
                                pt = points[i + 1];
                            }
                        }
                        return pt.Z.Value.Value;
                    }
                }
            }

            return blockage;
        }

        /// <summary>
        /// Returns true as soon as a surcharge would sit above the ground these points describe.
        /// That is, the ground is strictly below its Quota at its start, at its end, or at any
        /// vertex within its X span. A null or empty list gives false. Example: Quota 5 from X 0 to
        /// 4 on (0,5),(2,4),(6,4): the start at 5 is not below, the end at 4 is, so the result is
        /// true.
        /// </summary>
        public static bool CheckLoadOnTopLine(List<ParatiePlusModel.Model.PointXZ> PointTONuovo, List<SurfaceSurcharge>? activeSurfaceSurchargeList)
        {
            if (activeSurfaceSurchargeList != null)
            {
                foreach (SurfaceSurcharge surSurcharge in activeSurfaceSurchargeList)
                {
                    double startX = surSurcharge.StartX;
                    double endX = surSurcharge.EndX;
                    double height = surSurcharge.Quota;
                    var xaq = ModelAnalyzer.GetZOnTopLinePartByX(PointTONuovo, startX);
                    var xbq = ModelAnalyzer.GetZOnTopLinePartByX(PointTONuovo, endX);

                    // The MaxValue sentinel means the X lies outside every segment. The ends are
                    // compared only when both are found, but the vertex scan below still runs
                    // either way.
                    if (xaq != double.MaxValue && xbq != double.MaxValue)
                    {
                        if (xaq < height || xbq < height)
                            return true;
                    }


                    // The vertex scan catches low ground inside the span that the two end samples
                    // miss. Ground exactly at Quota does not count.
                    foreach (var point in PointTONuovo)
                    {
                        
                            if (point.X.Value.Value >= startX)
                            {
                                if (point.X.Value.Value <= endX)
                                {
                                    if (point.Z.Value.Value < height)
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
        /// Same test for one part. It branches on how the surcharge span relates to the part's
        /// range, using the first and last points as that range. The list must be non-empty because
        /// both ends are indexed.
        /// </summary>
        public static bool CheckLoadOnTopLinePart(List<ParatiePlusModel.Model.PointXZ> PointTONuovo, List<SurfaceSurcharge>? activeSurfaceSurchargeList)
        {

            if (activeSurfaceSurchargeList != null)
            {
                foreach (var surSurcharge in activeSurfaceSurchargeList)
                {
                    double startX = surSurcharge.StartX;
                    double endX = surSurcharge.EndX;
                    double height = surSurcharge.Quota;

                    // The surcharge lies inside the part: both ends are interpolated and checked,
                    // then interior vertices from index 1 to Count-2. The part's first and last
                    // vertices are skipped.
                    if (startX >= PointTONuovo[0].X && endX <= PointTONuovo[PointTONuovo.Count - 1].X)
                    {
                        var xaq = ModelAnalyzer.GetZOnTopLinePartByX(PointTONuovo, startX);
                        var xbq = ModelAnalyzer.GetZOnTopLinePartByX(PointTONuovo, endX);

                        if (xaq != double.MaxValue && xbq != double.MaxValue)
                        {
                            if (xaq < height || xbq < height)
                                return true;
                        }

                        for (int i = 1; i < PointTONuovo.Count - 1; i++)
                        {
                            PointXZ point = PointTONuovo[i];

                            if (point.X.Value.Value >= startX)
                            {
                                if (point.X.Value.Value <= endX)
                                {
                                    if (point.Z.Value.Value < height)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                    else if (startX <= PointTONuovo[0].X && endX >= PointTONuovo[PointTONuovo.Count - 1].X)
                    {
                        // The surcharge covers the whole part, so every vertex is checked against
                        // the span and the Quota.
                        for (int i = 0; i < PointTONuovo.Count; i++)
                        {
                            PointXZ point = PointTONuovo[i];

                            if (point.X.Value.Value >= startX)
                            {
                                if (point.X.Value.Value <= endX)
                                {
                                    if (point.Z.Value.Value < height)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Partial overlap. When the surcharge starts strictly inside the part,
                        // every vertex at or right of startX is checked.
                        if (startX > PointTONuovo[0].X && startX < PointTONuovo[PointTONuovo.Count - 1].X)
                        {
                            for (int i = 0; i < PointTONuovo.Count; i++)
                            {
                                PointXZ point = PointTONuovo[i];

                                if (point.X.Value.Value >= startX)
                                {
                                    if (point.Z.Value.Value < height)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }

                        // When the surcharge ends strictly inside the part, every vertex at or
                        // left of endX is checked. A span wholly outside the part passes neither
                        // test and adds nothing.
                        if (endX > PointTONuovo[0].X && endX < PointTONuovo[PointTONuovo.Count - 1].X)
                        {
                            for (int i = 0; i < PointTONuovo.Count; i++)
                            {
                                PointXZ point = PointTONuovo[i];

                                if (point.X.Value.Value <= endX)
                                {
                                    if (point.Z.Value.Value < height)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the topline arriving at x from the left (Item1) and leaving it to the right
        /// (Item2), so a vertical step at x yields two different points. A segment ending at x sets
        /// Item1, a segment starting at x sets Item2, and a crossing segment sets both to the
        /// interpolated point. All segments are visited and later matches overwrite earlier ones.
        /// Example: (0,10)-(5,10) then (5,6)-(9,6) gives (5,10) and (5,6).
        /// </summary>
        public static Tuple<PointXZ?,PointXZ?> GetTopLineElevationSOnX(double x, ParatiePlusModel.Model.ModelObject.Stage stage)
        {
            TopLine topLine = stage.TopLine;
            PointXZ? _p1 = null;
            PointXZ? _p2 = null;

            foreach (var part in topLine.TopLineParts)
            {
                for (int i = 0; i < part.Points.Count-1; i++)
                {
                    var P1 = part.Points[i];
                    var P2 = part.Points[i + 1];
                    if (P1.X.Value.Value == x)
                    {
                        _p2 = new PointXZ(P1.X.Value.Value, P1.Z.Value.Value);
                    }
                    else if (P2.X.Value.Value == x)
                    {
                        _p1 = new PointXZ(P2.X.Value.Value, P2.Z.Value.Value);
                    }
                    else
                    {
                        if (P1.X.Value.Value < x)
                        {
                            if (P2.X.Value.Value > x)
                            {
                                double m = (P2.Z.Value.Value - P1.Z.Value.Value) / (P2.X.Value.Value - P1.X.Value.Value);
                                double z = P1.Z.Value.Value + m * (x - P1.X.Value.Value);
                                _p1 = new PointXZ(x, z);
                                _p2 = new PointXZ(x, z);
                            }
                        }
                    }
                }
            }
            return new Tuple<PointXZ, PointXZ>(_p1, _p2);
        }

        /// <summary>
        /// Given a stage, and a range returns topline points between
        /// the two ranges including interpolated points between ends and between left side left side of topline part
        /// </summary>
        public static List<ParatiePlusModel.Model.PointXZ> GetTopLineIntervalPolygonInStage(ParatiePlusModel.Model.ModelObject.Stage stage, PhysicalLength fromX, PhysicalLength toX)
        {
            // Points are added once each across parts, and Contains decides by PointXZ equality
            // whether a junction shared by two parts is kept once.
            List<ParatiePlusModel.Model.PointXZ> points = new List<ParatiePlusModel.Model.PointXZ>();

            foreach(var part in stage.TopLine.TopLineParts)
            {
                foreach(var point in part.Points)
                {
                    if(!points.Contains(point))
                        points.Add(point);
                }
            }

            // Sorting is by X only. List.Sort is not stable, so points with the same X, such as
            // both ends of a vertical step, may come out in either order.
            points.Sort((x, y) => x.X.Value.Value.CompareTo(y.X.Value.Value));

            var validAreaPoints = new List<ParatiePlusModel.Model.PointXZ>();
            double xStart = fromX.Value.Value;
            double toXVal = toX.Value.Value;

            // The interval ends are interpolated on the joined topline. They are added only if
            // absent: the start at the front and the end at the back. If an end lies off the
            // topline, the null returned for it is what gets added.
            var startInt = ModelAnalyzer.GetTopLineElevationOnX(xStart, stage);
            var endInt = ModelAnalyzer.GetTopLineElevationOnX(toXVal, stage);

            for (int i = 0; i < points.Count; i++)
            {
                var point = points[i];

                if (point.X.Value >= xStart && point.X.Value <= toXVal)
                {
                    validAreaPoints.Add(point);
                }
            }

            if (!validAreaPoints.Contains(startInt))
            {
                validAreaPoints.Insert(0, startInt);
            }

            if (!validAreaPoints.Contains(endInt))
            {
                validAreaPoints.Add(endInt);
            }

            return validAreaPoints;
        }

    }
}
