/*
 * Answers geometric and soil questions for one construction stage of a design section: whether a
 * slice polygon lies under the stage's water, whether a soil layer's centre falls inside a slice,
 * which clay behaviour holds for the stage, and the two beta angles for an analysis soil layer
 * beside a wall. Polygon tests use Clipper2 boolean operations on PathD/PathsD, with the section's
 * XMin, XMax and ZMin bounding the water region and the analysis zone. The clay behaviour for a
 * stage is found by replaying stage-dependent modified soils over each stage up to and including
 * the requested one. The stage-wide value is kept only when all enabled wall sides agree. Beta is
 * found by cutting a wedge, sloping at 45 ± phi/2 degrees from the extension level at the wall,
 * out of the ground polygon below the top line, then passing what remains to an equivalent-area
 * routine.
 */
using Clipper2Lib;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;

namespace ParatiePlusModelAnalyzer
{
    public static partial class SoilAnalyzer
    {
        #region Property

        /// <summary>
        ///  Method to get intersection soil layer slice water 
        /// </summary>
        /// <param name="stage">Stage</param>
        /// <param name="polygon">Polygon</param>
        /// <param name="isocurve0">IsoCurve0</param>
        /// <returns>PathsD.</returns>
        public static PathsD GetIntersectionSoilLayerSliceWater(Stage stage, PathD polygon,
            List<PointXZ> isocurve0)
        {
            // A null slice gives null, the same result as a slice that misses the water.
            if (polygon == null)
            {
                return null;
            }

            var waterPolygon = new PathD();
            // The water region comes from the stage's water settings (filtration isocurve, a flat
            // level or custom points), closed down to the section bottom by CreateWaterPolygon.
            waterPolygon = CreateWaterPolygon(stage, isocurve0);
            var polygons = new PathsD();
            var subjectPolygon = new PathsD { polygon };
            var clipPolygon = new PathsD { waterPolygon };

            // Each input holds a single path, which Clipper closes implicitly; the last argument
            // is the rounding precision in decimal places applied to the double coordinates.
            polygons = Clipper.Intersect(clipPolygon, subjectPolygon, FillRule.NonZero,
                ModelAnalyzerConstants.PrecisionForClipper2);
            if (polygons.Count > 0)
            {
                // The profile gone through water 
                return polygons;
            }

            // No overlap, including the case where the water path was left empty, yields null
            // rather than an empty PathsD, so callers test for null.
            return null;
        }

        /// <summary>
        /// Method to get intersection soil layer slice soil
        /// </summary>
        /// <param name="stage">Stage</param>
        /// <param name="soilLayer">SoilLayer</param>
        /// <param name="polygon">Polygon</param>
        /// <param name="middlePoint">MiddlePoint</param>
        /// <returns>SoilLayer</returns>
        public static SoilLayer GetIntersectionSoilLayerSliceBase(Stage stage, SoilLayer soilLayer,
            PathD polygon, PointXZ middlePoint)
        {
            // The stage argument is not read; the result depends only on the slice polygon and the
            // layer's middle point.
            if (polygon == null)
            {
                return null;
            }
            // A tiny square of half-width tolerance centred on the middle point represents the
            // point, since Clipper intersects areas and a bare point has none. For middlePoint (5,
            // -2) and tolerance t, the square runs from (5-t, -2-t) to (5+t, -2+t).
            var tolerance = ModelAnalyzerConstants.ToleranceForClipper2;
            var diagonalPointSoil = new PathD();
            diagonalPointSoil.Add(new PointD((double)middlePoint.X.Value - tolerance, (double)middlePoint.Z.Value - tolerance));
            diagonalPointSoil.Add(new PointD((double)middlePoint.X.Value + tolerance, (double)middlePoint.Z.Value - tolerance));
            diagonalPointSoil.Add(new PointD((double)middlePoint.X.Value + tolerance, (double)middlePoint.Z.Value + tolerance));
            diagonalPointSoil.Add(new PointD((double)middlePoint.X.Value - tolerance, (double)middlePoint.Z.Value + tolerance));
            var soilPolygon = diagonalPointSoil;

            var polygons = new PathsD();
            var subjectPolygon = new PathsD { polygon };
            var clipPolygon = new PathsD { soilPolygon };


            // Any non-empty intersection means the square touches the slice, so a middle point
            // lying just outside a slice edge, within the tolerance, still counts as inside.
            polygons = Clipper.Intersect(clipPolygon, subjectPolygon, FillRule.NonZero,
                ModelAnalyzerConstants.PrecisionForClipper2);
            if (polygons.Count > 0)
            {
                // The center of the soil is into the slice
                return soilLayer;
            }

            // The layer is returned unchanged when inside; null signals that its centre is outside
            // this slice.
            return null;
        }

        #endregion

        #region Functions

        /// <summary>
        /// Builds the water region as the water surface followed by the section's two bottom
        /// corners, added from XMax to XMin so the implicit closing edge runs back up to the first
        /// surface point.
        /// </summary>
        private static PathD CreateWaterPolygon(Stage stage, List<PointXZ> isocurve0)
        {
            var points = new PathD();
            // When filtration analysis is on, the zero isocurve replaces any configured water line
            // as the free surface.
            if (stage.Water.UseFiltrationAnalysis)
            {
                for (int i = 0; i < isocurve0.Count; i++)
                {
                    PointXZ point = isocurve0[i];
                    points.Add(new PointD(point.X.Value.Value, point.Z.Value.Value));
                }

                points.Add(new PointD(stage.Parent.XMax.Value.Value, stage.Parent.ZMin.Value.Value));
                points.Add(new PointD(stage.Parent.XMin.Value.Value, stage.Parent.ZMin.Value.Value));
            }
            else
            {
                // WaterType values other than LINEAR and CUSTOM add no points, so the returned
                // path is empty and any intersection with it is empty.
                switch (stage.Water.WaterType)
                {
                    case WaterTypeEnum.LINEAR:
                        // Flat water table: only the first water line part's elevation is used,
                        // giving a rectangle spanning the full section width from that elevation
                        // down to ZMin.
                        points.Add(new PointD(stage.Parent.XMin.Value.Value, stage.Water.WaterLineParts[0].Elevation.Value.Value));
                        points.Add(new PointD(stage.Parent.XMax.Value.Value, stage.Water.WaterLineParts[0].Elevation.Value.Value));
                        points.Add(new PointD(stage.Parent.XMax.Value.Value, stage.Parent.ZMin.Value.Value));
                        points.Add(new PointD(stage.Parent.XMin.Value.Value, stage.Parent.ZMin.Value.Value));
                        break;
                    case WaterTypeEnum.CUSTOM:
                        // Custom water line points are copied in list order, then closed through
                        // the bottom corners like the isocurve case.
                        for (int i = 0; i < stage.Water.WaterLinePoints.Count; i++)
                        {
                            PointXZ point = stage.Water.WaterLinePoints[i];
                            points.Add(new PointD(point.X.Value.Value, point.Z.Value.Value));
                        }

                        points.Add(new PointD(stage.Parent.XMax.Value.Value, stage.Parent.ZMin.Value.Value));
                        points.Add(new PointD(stage.Parent.XMin.Value.Value, stage.Parent.ZMin.Value.Value));
                        break;
                }
            }

            return points;
        }

        /// <summary>
        /// Method to get all clay behavior in stage
        /// </summary>
        /// <param name="stage">Stage</param>
        /// <returns>SoilClayBehaviourEnum</returns>
        public static SoilClayBehaviourEnum GetAllClayBehaviorInStage(Stage stage)
        {
            // UNDEFINED is the answer when there are no clay layers, no enabled wall, or the sides
            // do not agree.
            var commonClayBehaviorForSoilInStage = SoilClayBehaviourEnum.UNDEFINED;
            var designSection = stage.Parent;
            var stratigraphy = designSection.Stratigraphy;

            // Only walls that exist and are enabled contribute; with neither, the loop below fills
            // no list and the result stays UNDEFINED.
            var isLeftWall = designSection.WallLeft != null && designSection.WallLeft.IsEnabled;
            var isRightWall = designSection.WallRight != null && designSection.WallRight.IsEnabled;

            var listOfPhysicalClaySoils = new List<Soil>();
            // The same Soil can appear in several layers and is then added more than once; this
            // only repeats lookups, because the behaviour lists below keep distinct values.
            foreach (var soilLayer in stratigraphy.SoilLayers)
            {
                if (soilLayer.Soil.Behaviour == SoilBehaviourEnum.CLAY)
                {
                    listOfPhysicalClaySoils.Add(soilLayer.Soil);
                }
            }

            if (listOfPhysicalClaySoils.Count > 0)
            {
                var listClayBehaviorSoilLeftDrive = new List<SoilClayBehaviourEnum>();
                var listClayBehaviorSoilLeftResistant = new List<SoilClayBehaviourEnum>();
                var listClayBehaviorSoilRightDrive = new List<SoilClayBehaviourEnum>();
                var listClayBehaviorSoilRightResistant = new List<SoilClayBehaviourEnum>();
                // Each clay soil is resolved once per enabled wall and per drive or resistant
                // side, and each list collects the distinct behaviours found for that side.
                foreach (var physicalClaySoil in listOfPhysicalClaySoils)
                {
                    if (isLeftWall)
                    {
                        // Left wall
                        var claBehaviorSoilForDriveSide = GetClayBehaviorForSoilInStage(stage, physicalClaySoil, WallPlacementEnum.LEFT, true);
                        var claBehaviorSoilForResistantSide = GetClayBehaviorForSoilInStage(stage, physicalClaySoil, WallPlacementEnum.LEFT, false);
                        if (!listClayBehaviorSoilLeftDrive.Contains(claBehaviorSoilForDriveSide))
                        {
                            listClayBehaviorSoilLeftDrive.Add(claBehaviorSoilForDriveSide);
                        }

                        if (!listClayBehaviorSoilLeftResistant.Contains(claBehaviorSoilForResistantSide))
                        {
                            listClayBehaviorSoilLeftResistant.Add(claBehaviorSoilForResistantSide);
                        }
                    }

                    if (isRightWall)
                    {
                        // Right wall
                        var claBehaviorSoilForDriveSide = GetClayBehaviorForSoilInStage(stage, physicalClaySoil, WallPlacementEnum.RIGHT, true);
                        var claBehaviorSoilForResistantSide = GetClayBehaviorForSoilInStage(stage, physicalClaySoil, WallPlacementEnum.RIGHT, false);

                        if (!listClayBehaviorSoilRightDrive.Contains(claBehaviorSoilForDriveSide))
                        {
                            listClayBehaviorSoilRightDrive.Add(claBehaviorSoilForDriveSide);
                        }

                        if (!listClayBehaviorSoilRightResistant.Contains(claBehaviorSoilForResistantSide))
                        {
                            listClayBehaviorSoilRightResistant.Add(claBehaviorSoilForResistantSide);
                        }
                    }
                }

                SoilClayBehaviourEnum? claBehaviorSoilDriveSideLeftCommon = null;
                if (isLeftWall)
                {
                    // A wall has a common behaviour only when drive and resistant each produced
                    // exactly one distinct value and the two are equal. For example drive {X} with
                    // resistant {X} gives X, while drive {X, Y}, or drive {X} with resistant {Y},
                    // gives UNDEFINED.
                    if (listClayBehaviorSoilLeftDrive.Count == 1 && listClayBehaviorSoilLeftResistant.Count == 1 &&
                        listClayBehaviorSoilLeftDrive[0] == listClayBehaviorSoilLeftResistant[0])
                    {
                        claBehaviorSoilDriveSideLeftCommon = listClayBehaviorSoilLeftDrive[0];
                        commonClayBehaviorForSoilInStage = claBehaviorSoilDriveSideLeftCommon.Value;
                    }
                    else
                    {
                        commonClayBehaviorForSoilInStage = SoilClayBehaviourEnum.UNDEFINED;
                    }
                }

                // The right wall block runs after the left one and overwrites its result, unless the
                // left wall found no common value. So if the left wall finds a common value and the
                // right one does not, the stage ends up NotSet.
                SoilClayBehaviourEnum? claBehaviorSoilRightCommon = null;
                if (isRightWall)
                {
                    if (listClayBehaviorSoilRightDrive.Count == 1 && listClayBehaviorSoilRightResistant.Count == 1 &&
                        listClayBehaviorSoilRightDrive[0] == listClayBehaviorSoilRightResistant[0])
                    {
                        claBehaviorSoilRightCommon = listClayBehaviorSoilRightDrive[0];
                        // With both walls enabled, the right wall's value is taken only if the
                        // left wall also found a common value; otherwise the UNDEFINED set by the
                        // left block stays.
                        commonClayBehaviorForSoilInStage = !isLeftWall || claBehaviorSoilDriveSideLeftCommon.HasValue
                            ? claBehaviorSoilRightCommon.Value
                            : SoilClayBehaviourEnum.UNDEFINED;
                    }
                    else
                    {
                        commonClayBehaviorForSoilInStage = SoilClayBehaviourEnum.UNDEFINED;
                    }
                }

                // Both walls found a common value but different ones, so there is no single
                // behaviour for the stage.
                if (isLeftWall && isRightWall &&
                    claBehaviorSoilDriveSideLeftCommon.HasValue &&
                    claBehaviorSoilRightCommon.HasValue &&
                    claBehaviorSoilDriveSideLeftCommon.Value != claBehaviorSoilRightCommon.Value)
                {
                    commonClayBehaviorForSoilInStage = SoilClayBehaviourEnum.UNDEFINED;
                }
            }

            return commonClayBehaviorForSoilInStage;
        }

        /// <summary>
        /// Method to get clay behavior for soil in stage
        /// </summary>
        /// <param name="stage">Stage</param>
        /// <param name="soil">Soil</param>
        /// <param name="wallPlacement">WallPlacement</param>
        /// <param name="driveSide">DriveSide</param>
        /// <returns>SoilClayBehaviourEnum</returns>
        public static SoilClayBehaviourEnum GetClayBehaviorForSoilInStage(Stage stage, Soil soil,
            WallPlacementEnum wallPlacement, bool driveSide)
        {
            // Non-clay soils skip the replay and return UNDEFINED.
            var claySoilBehaviorInStage = SoilClayBehaviourEnum.UNDEFINED;
            if (soil.Behaviour == SoilBehaviourEnum.CLAY)
            {
                // The soil's own clay behaviour is the starting value, which stage-dependent
                // modifications may override.
                claySoilBehaviorInStage = soil.ClayBehaviour;
                var designSection = stage.Parent;
                // Stages are visited in StageList order, so a modification made in an earlier
                // stage carries forward until a later stage's modification replaces it.
                foreach (var iteratedStage in designSection.StageList)
                {
                    // Every soil layer entry for the visited stage is checked, with no filter on
                    // the given soil, and the last non-null modified soil for the chosen wall and
                    // side wins.
                    var stageSoilLayerData = designSection.StageSoilLayerStageDependentData[iteratedStage];
                    foreach (var soilLayerStageDependentData in stageSoilLayerData)
                    {
                        // Left wall
                        if (wallPlacement == WallPlacementEnum.LEFT)
                        {
                            if (driveSide)
                            {
                                if (soilLayerStageDependentData.ModifiedSoilLeftDrive != null)
                                {
                                    claySoilBehaviorInStage =
                                        soilLayerStageDependentData.ModifiedSoilLeftDrive.ClayBehaviour;
                                }
                            }
                            else
                            {
                                if (soilLayerStageDependentData.ModifiedSoilLeftResistant != null)
                                {
                                    claySoilBehaviorInStage =
                                        soilLayerStageDependentData.ModifiedSoilLeftResistant.ClayBehaviour;
                                }
                            }
                        }
                        // Right wall
                        else
                        {
                            if (driveSide)
                            {
                                if (soilLayerStageDependentData.ModifiedSoilRightDrive != null)
                                {
                                    claySoilBehaviorInStage =
                                        soilLayerStageDependentData.ModifiedSoilRightDrive.ClayBehaviour;
                                }
                            }
                            else
                            {
                                if (soilLayerStageDependentData.ModifiedSoilRightResistant != null)
                                {
                                    claySoilBehaviorInStage =
                                        soilLayerStageDependentData.ModifiedSoilRightResistant.ClayBehaviour;
                                }
                            }
                        }
                    }

                    // IMPORTANT: we must load the behavior for several stages
                    if (iteratedStage.Id == stage.Id)
                    {
                        // Stops after processing the requested stage so later stages cannot affect
                        // it; if no stage's Id matches, all stages are replayed.
                        break;
                    }
                }
            }

            // Example: soil behaviour A, stage 1 sets the left drive modified soil to B, stage 3
            // sets it to C; asking with LEFT and driveSide true gives B for stage 2 and C for
            // stage 3.
            return claySoilBehaviorInStage;
        }

        /// <summary>
        /// Method to get beta (left and right values) by analysis soil layer index
        /// </summary>
        /// <param name="designSection">Design section</param>
        /// <param name="stage">Stage</param>
        /// <param name="wall">Wall</param>
        /// <param name="uphill">Is uphill</param>
        /// <param name="indexAnalysisSoilLayer">Analysis soil layer index</param>
        /// <returns>Beta (left and right values)</returns>
        public static Tuple<double?, double?> GetBetaByAnalysisSoilLayerIndex(DesignSection designSection,
            Stage stage, Wall wall, bool uphill, int indexAnalysisSoilLayer)
        {
            // Tuple < Left, Right >
            var result = new Tuple<double?, double?>(null, null);

            // Get the extension (first value is the level)
            if (GetAnalysisSoilLayerExtension(designSection, wall, indexAnalysisSoilLayer) != null)
            {
                // Item1 of the extension tuple is the level; the extension is looked up twice with
                // the same arguments.
                double levelExtension =
                    GetAnalysisSoilLayerExtension(designSection, wall, indexAnalysisSoilLayer).Item1;
                PointXZ exitTopLinePoint;

                // Ground line part on the uphill or downhill side of the wall; when it is null,
                // both values stay null.
                TopLinePart topLinePart = ModelAnalyzer.GetTopLinePartForWallOnUphillOrDownhillSide(stage, wall, uphill);
                // The analysis zone reaches four section widths from the wall, so for XMin 0 and
                // XMax 10 it is 40 wide.
                var parameterSizePlus = 4;
                double widthAnalysisZone = parameterSizePlus * ((double)designSection.XMax.Value -
                                                                      (double)designSection.XMin.Value);
                AnalysisSoilLayer currentAnalysisSoilLayer;
                // The index refers to the wall's own analysis layer list, chosen by the wall's
                // placement.
                if (wall.WallPlacement == WallPlacementEnum.LEFT)
                {
                    currentAnalysisSoilLayer = designSection.AnalysisStratigraphy.LeftWallAnalysisLayers[indexAnalysisSoilLayer];
                }
                else
                {
                    currentAnalysisSoilLayer = designSection.AnalysisStratigraphy.RightWallAnalysisLayers[indexAnalysisSoilLayer];
                }

                if (topLinePart != null)
                {
                    // No top line vertex exactly at the wall's X leaves both values null.
                    exitTopLinePoint = GetTopLinePointAtWall(wall, topLinePart);
                    if (exitTopLinePoint != null)
                    {
                        // Beta is computed only when the extension level is at or below the ground
                        // at the wall; otherwise both values stay null.
                        if (levelExtension <= (double)exitTopLinePoint.Z.Value)
                        {
                            // Clay layers use ResistanceClayFiCV and other layers
                            // ResistanceMohrCoulombFi; the value is treated as degrees below.
                            PhysicalBase iterablePhi = currentAnalysisSoilLayer.SoilLayer.Soil.Behaviour == SoilBehaviourEnum.CLAY
                                ? currentAnalysisSoilLayer.SoilLayer.Soil.ResistanceClayFiCV
                                : currentAnalysisSoilLayer.SoilLayer.Soil.ResistanceMohrCoulombFi;
                            // A missing angle returns null for the whole tuple, not a tuple of
                            // nulls, so callers must test the tuple itself.
                            if (iterablePhi.Value == null)
                            {
                                return null;
                            }

                            double phi = (double)iterablePhi.Value;
                            // The two wedge slopes, 45 + phi/2 and 45 - phi/2 degrees; for phi 30
                            // they are 60 and 30, with tangents about 1.732 and 0.577.
                            double phi2Plus = 45 + phi / 2;
                            double phi2Minus = 45 - phi / 2;
                            // polyline and polylinePhys describe the same wedge except for the
                            // sloping edge: polyline uses 45 + phi/2 and feeds Item1, polylinePhys
                            // uses 45 - phi/2 and feeds Item2. Each starts with the vertical from
                            // the extension level at the wall down to ZMin.
                            var polyline = new PathD();
                            var polylinePhys = new PathD();
                            polyline.Add(new PointD((double)wall.X.Value, levelExtension));
                            polyline.Add(new PointD((double)wall.X.Value, (double)designSection.ZMin.Value));
                            polylinePhys.Add(new PointD((double)wall.X.Value, levelExtension));
                            polylinePhys.Add(new PointD((double)wall.X.Value, (double)designSection.ZMin.Value));
                            double tanPHi;
                            // When uphill with a positive ExitCosine, or downhill with a negative
                            // one, the wedge is built toward smaller X and the angles are negated
                            // so the sloping edge still rises away from the wall.
                            if ((uphill && (double)wall.ExitCosine.Value > 0) ||
                                (!uphill && (double)wall.ExitCosine.Value < 0))
                            {
                                phi2Plus *= -1;
                                phi2Minus *= -1;
                                // tanPHi is the tangent of the signed 45 + phi/2 angle and is
                                // passed to GetIntersectionPointBetaLineTopLine below.
                                tanPHi = Math.Tan(phi2Plus * Math.PI / 180);

                                polyline.Add(new PointD((double)wall.X.Value - widthAnalysisZone,
                                    (double)designSection.ZMin.Value));
                                polylinePhys.Add(new PointD((double)wall.X.Value - widthAnalysisZone,
                                    (double)designSection.ZMin.Value));
                                // Height of the sloping edge at the far end of the zone: a negated
                                // angle times a negative width gives a positive rise. For phi 30,
                                // width 40 and level -5, tan(-60°)·(-40) - 5 ≈ 64.3, and
                                // tan(-30°)·(-40) - 5 ≈ 18.1.
                                var XYDiffPlus =
                                    Math.Tan(phi2Plus * Math.PI / 180) *
                                    -widthAnalysisZone + levelExtension;
                                var XYDiffMinus =
                                    Math.Tan(phi2Minus * Math.PI / 180) *
                                    -widthAnalysisZone + levelExtension;

                                polyline.Add(new PointD((double)wall.X.Value - widthAnalysisZone,
                                    XYDiffPlus));
                                polylinePhys.Add(new PointD((double)wall.X.Value - widthAnalysisZone,
                                    XYDiffMinus));
                            }
                            else
                            {
                                // Here the angles keep their sign and the wedge runs toward larger
                                // X; with the same numbers the far-end heights are again about
                                // 64.3 and 18.1.
                                tanPHi = Math.Tan(phi2Plus * Math.PI / 180);

                                polyline.Add(new PointD(
                                    (double)wall.X.Value + widthAnalysisZone,
                                    (double)designSection.ZMin.Value));
                                polylinePhys.Add(new PointD(
                                    (double)wall.X.Value + widthAnalysisZone,
                                    (double)designSection.ZMin.Value));

                                var XYDiffPlus = Math.Tan(phi2Plus * Math.PI / 180) *
                                                 widthAnalysisZone + levelExtension;
                                var XYDiffMinus = Math.Tan(phi2Minus * Math.PI / 180) *
                                                  widthAnalysisZone + levelExtension;
                                polyline.Add(new PointD((double)wall.X.Value + widthAnalysisZone, XYDiffPlus));
                                polylinePhys.Add(new PointD((double)wall.X.Value + widthAnalysisZone,
                                    XYDiffMinus));
                            }

                            // Now polygonize the zone below the extension
                            bool isBehavingRight = false;
                            var polygon = new PathD();
                            // Same test as for the wedge direction; isBehavingRight marks the case
                            // where the zone lies at smaller X.
                            if ((uphill && (double)wall.ExitCosine.Value > 0) ||
                                (!uphill && (double)wall.ExitCosine.Value < 0))
                            {
                                isBehavingRight = true;
                            }

                            // Step 1: Polyline top (from soil layer)
                            foreach (var point in topLinePart.Points)
                            {
                                // The ground polygon starts with the top line points in their
                                // stored order.
                                polygon.Add(new PointD((double)point.X.Value, (double)point.Z.Value));
                            }

                            // Step 2: Close the polygon at the bottom
                            if (isBehavingRight)
                            {
                                // Zone at smaller X: down from the last top point to ZMin, across
                                // to the far end of the zone, and up to the first top point's
                                // level, from which the path closes back to the first point.
                                polygon.Add(new PointD((double)topLinePart.Points[^1].X.Value,
                                    (double)designSection.ZMin.Value));
                                polygon.Add(new PointD((double)wall.X.Value - widthAnalysisZone,
                                    (double)designSection.ZMin.Value));
                                polygon.Add(new PointD((double)wall.X.Value - widthAnalysisZone,
                                    (double)topLinePart.Points[0].Z.Value));
                            }
                            else
                            {
                                // Zone at larger X: out to the far end at the last top point's
                                // level, down to ZMin, and back below the first top point.
                                polygon.Add(new PointD((double)wall.X.Value + widthAnalysisZone,
                                    (double)topLinePart.Points[^1].Z.Value));
                                polygon.Add(new PointD((double)wall.X.Value + widthAnalysisZone,
                                    (double)designSection.ZMin.Value));
                                polygon.Add(new PointD((double)topLinePart.Points[0].X.Value,
                                    (double)designSection.ZMin.Value));
                            }

                            var solution = new PathsD();
                            var subjectPolygon = new PathsD { polygon };
                            var clipPolygon = new PathsD { polyline };
                            // Subtracting the wedge leaves the ground between the sloping edge and
                            // the surface, the region whose shape the equivalent-area method turns
                            // into an angle.
                            solution = Clipper.Difference(subjectPolygon, clipPolygon,
                                FillRule.NonZero,
                                ModelAnalyzerConstants.PrecisionForClipper2);
                            if (solution.Count > 0)
                            {
                                PathD finalFirstSolution = solution[0];
                                // Several pieces can remain when the top line crosses the sloping
                                // edge more than once; the piece nearest the wall is used, and if
                                // none is returned, Item1 stays null.
                                if (solution.Count > 1)
                                {
                                    finalFirstSolution = GetSolutionPolygonNearWall(solution, wall);
                                }

                                if (finalFirstSolution != null)
                                {
                                    // The height passed in is extension level minus ground level
                                    // at the wall, which is zero or negative given the check
                                    // above; the boolean is true here and false for the second
                                    // value.
                                    double angle =
                                        EquivalentAreaMethodForBetaCalculationInDegrees(finalFirstSolution, phi,
                                            levelExtension - (double)exitTopLinePoint.Z.Value, true);

                                    // we must pass by here to create correct vertical line left and right sides
                                    GetIntersectionPointBetaLineTopLine(designSection,
                                        topLinePart, wall, levelExtension, tanPHi, uphill);

                                    // Only Item1 is replaced; Item2 is still null at this point.
                                    result = new Tuple<double?, double?>(angle, result.Item2);
                                }
                            }

                            // Now we must do the same for the right side
                            solution = new PathsD();
                            subjectPolygon = new PathsD { polygon };
                            clipPolygon = new PathsD { polylinePhys };
                            // Same ground polygon, now minus the wedge with the 45 - phi/2 edge,
                            // producing the second value.
                            solution = Clipper.Difference(subjectPolygon, clipPolygon,
                                FillRule.NonZero,
                                ModelAnalyzerConstants.PrecisionForClipper2);

                            if (solution.Count > 0)
                            {
                                PathD finalFirstSolution = solution[0];
                                if (solution.Count > 1)
                                {
                                    finalFirstSolution = GetSolutionPolygonNearWall(solution, wall);
                                }

                                if (finalFirstSolution != null)
                                {
                                    double angle =
                                        EquivalentAreaMethodForBetaCalculationInDegrees(finalFirstSolution, phi,
                                            levelExtension - (double)exitTopLinePoint.Z.Value, false);

                                    GetIntersectionPointBetaLineTopLine(designSection,
                                        topLinePart, wall, levelExtension, tanPHi, uphill);
                                    // Keeps the first value and fills Item2; each value can remain
                                    // null on its own if its difference was empty or no piece was
                                    // chosen.
                                    result = new Tuple<double?, double?>(result.Item1, angle);
                                }
                            }
                        }
                    }
                }
            }

            // Returns (null, null) when the extension, top line, wall ground point or level test
            // fails.
            return result;
        }

        /// <summary>
        /// Finds the top line vertex lying exactly at the wall's X using exact double equality, so
        /// the line must have a vertex at the wall itself. It returns the first match, or null when
        /// none matches or topLinePart is null.
        /// </summary>
        public static PointXZ GetTopLinePointAtWall(Wall wall, TopLinePart topLinePart)
        {
            PointXZ exitPoint = null;
            if (topLinePart != null)
            {
                foreach (var point in topLinePart.Points)
                {
                    if (point.X.Value.Value == wall.X.Value.Value)
                    {
                        exitPoint = point;
                        break;
                    }
                }
            }

            return exitPoint;
        }

        #endregion
    }
}
