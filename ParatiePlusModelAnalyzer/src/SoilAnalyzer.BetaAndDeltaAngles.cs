/*
 * Resolves the wall friction angle delta and the slope angle beta for a stage, and builds the
 * Clipper2 polygons those angles are computed from. The delta getters read a section-wide value
 * from the design section's analysis properties and let a per-stage entry override it.
 * GetDeltaOnWallForStage either scales one of those ratios by the friction angle or falls back to
 * a soil resistance delta. The polygon helpers turn soil layers and top line parts into closed
 * regions that reach down to the section's ZMin. Those regions feed the equivalent area formula
 * for beta and the shoelace average height.
 */
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ParatiePlusModelAnalyzer
{
    public static partial class SoilAnalyzer
    {
        /// <summary>
        /// Gets the delta for left resist angle on stage
        /// </summary>
        public static PhysicalPure GetDeltaPhiLeftResistOnStage(Stage stage)
        {
            // The stage's parent design section holds both the section-wide value and the
            // per-stage overrides.
            var designSectiom = stage.Parent;
            // The result is 0 when neither the section-wide value nor the stage entry has a value.
            var delta = new PhysicalPure(0);
            
            if (designSectiom.AnalysisProperty.DeltaPhiLeftResist != null)
            {
                if (designSectiom.AnalysisProperty.DeltaPhiLeftResist.Value.HasValue)
                {
                    delta = new PhysicalPure(designSectiom.AnalysisProperty.DeltaPhiLeftResist.Value.Value);
                }
            }

            // A stage entry with a value replaces the section-wide value, so a per-stage setting
            // always wins. A missing key or a null property keeps the earlier result.
            if (designSectiom.AnalysisProperty.StageAnalysisPropertyDependentData.ContainsKey(stage) && designSectiom.AnalysisProperty.StageAnalysisPropertyDependentData[stage].DeltaPhiLeftResist != null)
            {
                if (designSectiom.AnalysisProperty.StageAnalysisPropertyDependentData[stage].DeltaPhiLeftResist.Value.HasValue)
                {
                    delta = new PhysicalPure(designSectiom.AnalysisProperty.StageAnalysisPropertyDependentData[stage].DeltaPhiLeftResist.Value.Value);
                }
            }
            return delta;
        }


        /// <summary>
        /// Gets the delta for right drive angle on stage
        /// </summary>
        public static PhysicalPure GetDeltaPhiRightDriveOnStage(Stage stage)
        {
            // Same resolution as the left resist getter: section-wide default, then per-stage
            // override, else 0.
            var designSectiom = stage.Parent;
            var delta = new PhysicalPure(0);

            if (designSectiom.AnalysisProperty.DeltaPhiRightDrive != null)
            {
                if (designSectiom.AnalysisProperty.DeltaPhiRightDrive.Value.HasValue)
                {
                    delta = new PhysicalPure(designSectiom.AnalysisProperty.DeltaPhiRightDrive.Value.Value);
                }
            }

            // The per-stage override is read only when the stage has an entry in the dependent
            // data dictionary.
            if (designSectiom.AnalysisProperty.StageAnalysisPropertyDependentData.ContainsKey(stage) && designSectiom.AnalysisProperty.StageAnalysisPropertyDependentData[stage].DeltaPhiRightDrive != null)
            {
                if (designSectiom.AnalysisProperty.StageAnalysisPropertyDependentData[stage].DeltaPhiRightDrive.Value.HasValue)
                {
                    delta = new PhysicalPure(designSectiom.AnalysisProperty.StageAnalysisPropertyDependentData[stage].DeltaPhiRightDrive.Value.Value);
                }
            }
            return delta;
        }

        /// <summary>
        /// Gets the delta for right resist angle on stage
        /// </summary>
        public static PhysicalPure GetDeltaPhiRightResistOnStage(Stage stage)
        {
            // Same resolution as the other delta getters, applied to the right resist property.
            var designSectiom = stage.Parent;
            var delta = new PhysicalPure(0);

            if (designSectiom.AnalysisProperty.DeltaPhiRightResist != null)
            {
                if (designSectiom.AnalysisProperty.DeltaPhiRightResist.Value.HasValue)
                {
                    delta = new PhysicalPure(designSectiom.AnalysisProperty.DeltaPhiRightResist.Value.Value);
                }
            }

            // A stage entry without a value leaves the section-wide value, or 0, in place.
            if (designSectiom.AnalysisProperty.StageAnalysisPropertyDependentData.ContainsKey(stage) && designSectiom.AnalysisProperty.StageAnalysisPropertyDependentData[stage].DeltaPhiRightResist != null)
            {
                if (designSectiom.AnalysisProperty.StageAnalysisPropertyDependentData[stage].DeltaPhiRightResist.Value.HasValue)
                {
                    delta = new PhysicalPure(designSectiom.AnalysisProperty.StageAnalysisPropertyDependentData[stage].DeltaPhiRightResist.Value.Value);
                }
            }
            return delta;
        }

        /// <summary>
        /// Converts fiAngle from degrees to radians, calls the radian version and converts the
        /// result back. For example, 30 degrees becomes 0.5236 rad, and a result of 0.632 rad comes
        /// back as about 36.2 degrees.
        /// </summary>
        public static double EquivalentAreaMethodForBetaCalculationInDegrees(Clipper2Lib.PathD solutionPolygon, double fiAngle, double soilHeightFromTopLine, bool forKa)
        {
            var fiAngleInRad = fiAngle * Math.PI / 180;
            return EquivalentAreaMethodForBetaCalculationInRadians(solutionPolygon, fiAngleInRad, soilHeightFromTopLine, forKa) * 180 / Math.PI;
        }

        /// <summary>
        /// Computes beta as -atan(h²/(2A) - tan(45° ± phi/2)), where A is the Clipper2 area of the
        /// polygon and h is soilHeightFromTopLine. Example with h = 4, A = 8, phi = 30°, forKa:
        /// 16/16 = 1 and tan 60° = 1.732, so -atan(-0.732) ≈ 0.632 rad (36.2°). With forKa false,
        /// tan 30° = 0.577 gives -atan(0.423) ≈ -0.400 rad (-22.9°). An area of zero with a nonzero
        /// h makes the quotient infinite, giving -pi/2.
        /// </summary>
        public static double EquivalentAreaMethodForBetaCalculationInRadians(Clipper2Lib.PathD solutionPolygon, double fiAngle, double soilHeightFromTopLine, bool forKa)
        {
            // Clipper.Area is signed by vertex orientation, so the winding of solutionPolygon
            // affects the result.
            double area = Clipper2Lib.Clipper.Area(solutionPolygon);
            // This value is pi/4, which is 45 degrees. That is the angle the 45°
            // ± phi/2 term needs.
            double fortyFiveDegrInRad = Math.PI / 4;
            // The active case (Ka) uses 45° + phi/2 and the passive case (Kp) uses 45° - phi/2.
            if (forKa == true)
            {
                return -Math.Atan(Math.Pow(soilHeightFromTopLine, 2) / (2 * area) - Math.Tan(fortyFiveDegrInRad + fiAngle / 2));
            }
            else
            {
                return -Math.Atan(Math.Pow(soilHeightFromTopLine, 2) / (2 * area) - Math.Tan(fortyFiveDegrInRad - fiAngle / 2));
            }
        }


        /// <summary>
        /// Chooses one of eight stored beta angles, keyed by wall placement (left or right), side
        /// (the drive side uses the Uphill data, the resist side the Downhill data) and Ka versus
        /// Kp. Beta stays 0 when the layer is not found or the chosen BetaAngle is null or has no
        /// value.
        /// </summary>
        private static double GetBetaForStage(Stage stage, AnalysisSoilLayer analysisSoilLayer, Wall wall, bool isDriveSide, bool forKa)
        {
            var designSection = stage.Parent;
            bool isLeftWall = wall.WallPlacement == WallPlacementEnum.LEFT;
            double beta = 0;
            // When the layer instance is not found as a key, a key with the same hash code is
            // sought. Its per-stage dictionary is moved under the passed instance so the lookups
            // below succeed.
            if (!designSection.StageSlopeAngleStageDependentData.ContainsKey(analysisSoilLayer))
            {
                foreach (AnalysisSoilLayer asl in designSection.StageSlopeAngleStageDependentData.Keys)
                {
                    if (analysisSoilLayer.GetHashCode() == asl.GetHashCode())
                    {
                        Dictionary<Stage, ParatiePlusModel.Model.SlopeStageDependentData> tmpDict = designSection.StageSlopeAngleStageDependentData[asl];
                        designSection.StageSlopeAngleStageDependentData.Remove(asl);
                        designSection.StageSlopeAngleStageDependentData.Add(analysisSoilLayer, tmpDict);
                        // The break is required: the dictionary was just modified, and continuing
                        // the foreach would make the enumerator throw.
                        break;
                    }
                }
            }

            // No matching layer, even by hash code, means beta 0.
            if (!designSection.StageSlopeAngleStageDependentData.ContainsKey(analysisSoilLayer)) { return beta; }

            if (isLeftWall)
            {
                if (isDriveSide)
                {
                    if (forKa)
                    {
                        // The inner dictionary must contain stage; otherwise this indexer throws
                        // KeyNotFoundException.
                        if (designSection.StageSlopeAngleStageDependentData[analysisSoilLayer][stage].SlopeAngleForKaDataLeftWallUphill.BetaAngle != null)
                        {
                            if (designSection.StageSlopeAngleStageDependentData[analysisSoilLayer][stage].SlopeAngleForKaDataLeftWallUphill.BetaAngle.Value.HasValue)
                            {
                                beta = designSection.StageSlopeAngleStageDependentData[analysisSoilLayer][stage].SlopeAngleForKaDataLeftWallUphill.BetaAngle.Value.Value;
                            }
                        }
                    }
                    else
                    {
                        if (designSection.StageSlopeAngleStageDependentData[analysisSoilLayer][stage].SlopeAngleForKpDataLeftWallUphill.BetaAngle != null)
                        {
                            if (designSection.StageSlopeAngleStageDependentData[analysisSoilLayer][stage].SlopeAngleForKpDataLeftWallUphill.BetaAngle.Value.HasValue)
                            {
                                beta = designSection.StageSlopeAngleStageDependentData[analysisSoilLayer][stage].SlopeAngleForKpDataLeftWallUphill.BetaAngle.Value.Value;
                            }
                        }
                    }
                }
                else
                {
                    if (forKa)
                    {
                        if (designSection.StageSlopeAngleStageDependentData[analysisSoilLayer][stage].SlopeAngleForKaDataLeftWallDownhill.BetaAngle != null)
                        {
                            if (designSection.StageSlopeAngleStageDependentData[analysisSoilLayer][stage].SlopeAngleForKaDataLeftWallDownhill.BetaAngle.Value.HasValue)
                            {
                                beta = designSection.StageSlopeAngleStageDependentData[analysisSoilLayer][stage].SlopeAngleForKaDataLeftWallDownhill.BetaAngle.Value.Value;
                            }
                        }
                    }
                    else
                    {
                        if (designSection.StageSlopeAngleStageDependentData[analysisSoilLayer][stage].SlopeAngleForKpDataLeftWallDownhill.BetaAngle != null)
                        {
                            if (designSection.StageSlopeAngleStageDependentData[analysisSoilLayer][stage].SlopeAngleForKpDataLeftWallDownhill.BetaAngle.Value.HasValue)
                            {
                                beta = designSection.StageSlopeAngleStageDependentData[analysisSoilLayer][stage].SlopeAngleForKpDataLeftWallDownhill.BetaAngle.Value.Value;
                            }
                        }
                    }
                }
            }
            else
            {
                // Any placement other than LEFT takes this right-wall branch.
                if (isDriveSide)
                {
                    if (forKa)
                    {
                        if (designSection.StageSlopeAngleStageDependentData[analysisSoilLayer][stage].SlopeAngleForKaDataRightWallUphill.BetaAngle != null)
                        {
                            if (designSection.StageSlopeAngleStageDependentData[analysisSoilLayer][stage].SlopeAngleForKaDataRightWallUphill.BetaAngle.Value.HasValue)
                            {
                                beta = designSection.StageSlopeAngleStageDependentData[analysisSoilLayer][stage].SlopeAngleForKaDataRightWallUphill.BetaAngle.Value.Value;
                            }
                        }
                    }
                    else
                    {
                        if (designSection.StageSlopeAngleStageDependentData[analysisSoilLayer][stage].SlopeAngleForKpDataRightWallUphill.BetaAngle != null)
                        {
                            if (designSection.StageSlopeAngleStageDependentData[analysisSoilLayer][stage].SlopeAngleForKpDataRightWallUphill.BetaAngle.Value.HasValue)
                            {
                                beta = designSection.StageSlopeAngleStageDependentData[analysisSoilLayer][stage].SlopeAngleForKpDataRightWallUphill.BetaAngle.Value.Value;
                            }
                        }
                    }
                }
                else
                {
                    if (forKa)
                    {
                        if (designSection.StageSlopeAngleStageDependentData[analysisSoilLayer][stage].SlopeAngleForKaDataRightWallDownhill.BetaAngle != null)
                        {
                            if (designSection.StageSlopeAngleStageDependentData[analysisSoilLayer][stage].SlopeAngleForKaDataRightWallDownhill.BetaAngle.Value.HasValue)
                            {
                                beta = designSection.StageSlopeAngleStageDependentData[analysisSoilLayer][stage].SlopeAngleForKaDataRightWallDownhill.BetaAngle.Value.Value;
                            }

                        }
                    }
                    else
                    {
                        if (designSection.StageSlopeAngleStageDependentData[analysisSoilLayer][stage].SlopeAngleForKpDataRightWallDownhill.BetaAngle != null)
                        {
                            if (designSection.StageSlopeAngleStageDependentData[analysisSoilLayer][stage].SlopeAngleForKpDataRightWallDownhill.BetaAngle.Value.HasValue)
                            {
                                beta = designSection.StageSlopeAngleStageDependentData[analysisSoilLayer][stage].SlopeAngleForKpDataRightWallDownhill.BetaAngle.Value.Value;
                            }
                        }
                    }
                }
            }
            return beta;
        }

        /// <summary>
        /// Returns the layers that follow the first layer with soilLayer's Id, in stratigraphy
        /// order. For A, B, C and soilLayer B the result is [C]. If the Id is absent the list is
        /// empty. A later layer with the same Id is not added, because the equality branch takes
        /// precedence.
        /// </summary>
        private static List<SoilLayer> GetNextSoils(SoilLayer soilLayer, Stratigraphy stratigraphy)
        {
            List<SoilLayer> nextSoils = new List<SoilLayer>();
            var currentSoilFoundInTheCollection = false;
            foreach (SoilLayer soil in stratigraphy.SoilLayers)
            {
                if (soilLayer.Id == soil.Id)
                {
                    currentSoilFoundInTheCollection = true;
                }
                else if (currentSoilFoundInTheCollection)
                {
                    nextSoils.Add(soil);
                }
            }

            return nextSoils;
        }

        /// <summary>
        /// Builds the region occupied by a soil layer. XMin, XMax and ZMin must have values, or
        /// reading .Value.Value fails.
        /// </summary>
        private static Clipper2Lib.PathD GetPolygonForSoilLayer(SoilLayer soilLayer, DesignSection designSection)
        {
            var bottomBorderOfDesignSection = designSection.ZMin.Value.Value;
            var leftBorderOfDesignSection = designSection.XMin.Value.Value;
            var rightBorderOfDesignSection = designSection.XMax.Value.Value;
            Clipper2Lib.PathD polygon = new Clipper2Lib.PathD();
            // A horizontal layer becomes a rectangle from its elevation down to ZMin across the
            // full section width. The corners run top-left, top-right, bottom-right, bottom-left.
            if (soilLayer.SoilLayerType == SoilLayerTypeEnum.HORIZONTAL)
            {
                polygon.Add(new Clipper2Lib.PointD(leftBorderOfDesignSection, soilLayer.HorizontalElevation.Value.Value));
                polygon.Add(new Clipper2Lib.PointD(rightBorderOfDesignSection, soilLayer.HorizontalElevation.Value.Value));
                polygon.Add(new Clipper2Lib.PointD(rightBorderOfDesignSection, bottomBorderOfDesignSection));
                polygon.Add(new Clipper2Lib.PointD(leftBorderOfDesignSection, bottomBorderOfDesignSection));
            }
            else if (soilLayer.SoilLayerType == SoilLayerTypeEnum.POLYLINE)
            {
                foreach (var point in soilLayer.Points)
                {
                    var pd = new Clipper2Lib.PointD(point.X.Value.Value, point.Z.Value.Value);
                    // For polylines, a point that PathD.Contains reports as already present is
                    // skipped, so repeated vertices appear once.
                    if (!polygon.Contains(pd))
                    {
                        polygon.Add(pd);
                    }
                }
            }
            else
            {
                // Any other layer type uses its points exactly as stored, repeats included.
                foreach (var point in soilLayer.Points)
                {
                    var pd = new Clipper2Lib.PointD(point.X.Value.Value, point.Z.Value.Value);
                    polygon.Add(pd);
                }
            }

            return polygon;
        }


        /// <summary>
        /// Closes the top line part downward. The part's points are followed by drops to ZMin at
        /// the last and then the first x. For example, (0,10), (5,12) with ZMin -20 gives (0,10),
        /// (5,12), (5,-20), (0,-20). Points must not be empty, or the index lookups throw.
        /// </summary>
        private static Clipper2Lib.PathD GetPolygonForTopLinePart(TopLinePart topLinePart, DesignSection designSection)
        {
            var bottomBorderOfDesignSection = designSection.ZMin.Value.Value;
            Clipper2Lib.PathD polygon = new Clipper2Lib.PathD();

            foreach (var point in topLinePart.Points)
            {
                var pd = new Clipper2Lib.PointD(point.X.Value.Value, point.Z.Value.Value);
                polygon.Add(pd);
            }
            polygon.Add(new Clipper2Lib.PointD(topLinePart.Points[topLinePart.Points.Count - 1].X.Value.Value, bottomBorderOfDesignSection));
            polygon.Add(new Clipper2Lib.PointD(topLinePart.Points[0].X.Value.Value, bottomBorderOfDesignSection));
            
            return polygon;
        }

        /// <summary>
        /// Joins the left, middle and right top line parts, in that order, into one surface closed
        /// down to ZMin.
        /// </summary>
        private static Clipper2Lib.PathD GetPolygonForEntireTopLine(Stage stage)
        {
            var topLine = stage.TopLine;

            var bottomBorderOfDesignSection = stage.Parent.ZMin.Value.Value;

            Clipper2Lib.PathD polygon = new Clipper2Lib.PathD();
            TopLinePart leftTopLinePart = null;
            TopLinePart rightTopLinePart = null;
            TopLinePart middleTopLinePart = null;

            // If several parts share a type, the last one in TopLineParts is used.
            foreach (var tlp in topLine.TopLineParts)
            {
                switch (tlp.TopLinePartType)
                {
                    case TopLinePartTypeEnum.LEFT:
                        leftTopLinePart = tlp;
                        break;
                    case TopLinePartTypeEnum.RIGHT:
                        rightTopLinePart = tlp;
                        break;
                    case TopLinePartTypeEnum.MIDDLE:
                        middleTopLinePart = tlp;
                        break;
                }
            }

            // The fixed left, middle, right order sets the vertex sequence whatever order the
            // parts are stored in.
            if (leftTopLinePart != null)
            {
                foreach (var point in leftTopLinePart.Points)
                {
                    var pd = new Clipper2Lib.PointD(point.X.Value.Value, point.Z.Value.Value);
                    polygon.Add(pd);
                }
            }

            if (middleTopLinePart != null)
            {
                foreach (var point in middleTopLinePart.Points)
                {
                    var pd = new Clipper2Lib.PointD(point.X.Value.Value, point.Z.Value.Value);
                    polygon.Add(pd);
                }
            }

            if (rightTopLinePart != null)
            {
                foreach (var point in rightTopLinePart.Points)
                {
                    var pd = new Clipper2Lib.PointD(point.X.Value.Value, point.Z.Value.Value);
                    polygon.Add(pd);
                }
            }

            // The bottom corners use the x of the last and the first collected vertex. At least
            // one part must add points, or polygon[Count - 1] throws.
            polygon.Add(new Clipper2Lib.PointD(polygon[polygon.Count - 1].x, bottomBorderOfDesignSection));
            polygon.Add(new Clipper2Lib.PointD(polygon[0].x, bottomBorderOfDesignSection));

            // Removes vertices collinear within PrecisionForClipper2, such as points where two
            // parts meet on a straight run. The false argument treats the path as closed.
            polygon = Clipper2Lib.Clipper.TrimCollinear(polygon, ModelAnalyzerConstants.PrecisionForClipper2, false);

            return polygon;
        }

        /// <summary>
        /// Scans the y (elevation) of every vertex and returns (min, max). An empty polygon returns
        /// (double.MaxValue, double.MinValue).
        /// </summary>
        private static Tuple<double, double> GetMinMaxQuotaForPolygon(Clipper2Lib.PathD polygon)
        {
            double minQuota = double.MaxValue;
            double maxQuota = double.MinValue;

            foreach (var p in polygon)
            {
                if (p.y > maxQuota)
                {
                    maxQuota = p.y;
                }
                if (p.y < minQuota)
                {
                    minQuota = p.y;
                }
            }
            return Tuple.Create(minQuota, maxQuota);
        }

        /// <summary>
        /// Sums the shoelace area of each polygon divided by dx, giving the total height of a strip
        /// of width dx. For example, a 2 by 3 rectangle with dx = 2 has area 6 and adds 3.
        /// </summary>
        private static double GetAverageHeightFromIntersectionPoints(Clipper2Lib.PathsD polygons, double dx)
        {
            double averageHeight = 0;
            
            foreach (var polygon in polygons)
            {
                List<PointXZ> points = new List<PointXZ>();

                foreach (var point in polygon)
                {
                    points.Add(new PointXZ(point.x, point.y));
                }
                // The shoelace loop starts from the last point so the closing edge back to the
                // first point is included. Each polygon must have at least one point, or Last
                // throws.
                var previousPoint = points.Last();
                double area = 0;
                foreach (var point in points)
                {
                    area += point.X.Value.Value * previousPoint.Z.Value.Value - previousPoint.X.Value.Value * point.Z.Value.Value;
                    previousPoint = point;
                }
                area /= 2;
                // The absolute value makes the contribution independent of vertex orientation.
                averageHeight += Math.Abs(area) / dx;
            }

            return averageHeight;
        }
        /// <summary>
        /// Returns the wall friction delta. In DELTA_PHI mode for the wall's side, a stored ratio
        /// is multiplied by frictionAngle according to the Ka or Kp dependency. Otherwise a soil
        /// resistance delta is returned directly, without frictionAngle or activeThrust.
        /// </summary>
        private static double GetDeltaOnWallForStage(Wall wall, Stage stage, double frictionAngle, bool activeThrust, bool isDriveSide, Soil soil, DesignAssumption da)
        {
            var analysisProperity = stage.Parent.AnalysisProperty;
            double delta = 0;
            double userDelta;
            // consider left wall for left placed wall and right wall for right placed wall
            if (wall.WallPlacement == WallPlacementEnum.LEFT && analysisProperity.DeltaUseLeftWall == DeltaUse.DELTA_PHI)
            {
                if (isDriveSide)
                {
                    // GetDeltaPhiLeftDriveOnStage is used here. The other three getters follow the
                    // same default-then-override rule.
                    userDelta = (double)GetDeltaPhiLeftDriveOnStage(stage);
                }
                else
                {
                    userDelta = (double)GetDeltaPhiLeftResistOnStage(stage);
                }
            }
            else if (wall.WallPlacement == WallPlacementEnum.RIGHT && analysisProperity.DeltaUseRightWall == DeltaUse.DELTA_PHI)
            {
                if (isDriveSide)
                {
                    userDelta = (double)GetDeltaPhiRightDriveOnStage(stage);
                }
                else
                {
                    userDelta = (double)GetDeltaPhiRightResistOnStage(stage);
                }
            }
            else // use soil resistance delta
            {
                // A placement that is neither LEFT nor RIGHT keeps DELTA_PHI here, so it reaches
                // the final else and uses ResistanceDeltaUser.
                DeltaUse tmpDeltaUse = DeltaUse.DELTA_PHI;
                if (wall.WallPlacement == WallPlacementEnum.LEFT)
                {
                    tmpDeltaUse = analysisProperity.DeltaUseLeftWall;
                }
                else if (wall.WallPlacement == WallPlacementEnum.RIGHT)
                {
                    tmpDeltaUse = analysisProperity.DeltaUseRightWall;
                }
                // Any exception in this block is swallowed. The method then returns delta as it
                // stood: 0 if the soil read failed, or the unadjusted soil value if the design
                // assumption step failed.
                try
                {
                    if (tmpDeltaUse == DeltaUse.DELTA_CONCRETE)
                    {
                        delta = soil.ResistanceDeltaConcrete.Value.Value;
                    }
                    else if (tmpDeltaUse == DeltaUse.DELTA_STEEL)
                    {
                        delta = soil.ResistanceDeltaSteel.Value.Value;
                    }
                    else
                    {
                        delta = soil.ResistanceDeltaUser.Value.Value;
                    }
                    if (da != null)
                    {
                        // The design assumption is applied only to the soil resistance delta. The
                        // DELTA_PHI path returns an unadjusted value.
                        delta = DesignAssumptionUtils.ApplyDesignAssumptionToFrictionAngle(delta, da, 1);
                    }
                }
                catch (Exception)
                {

                }
                  
                // The early return skips the DeltaDependency switch below.
                return delta;
            }

            if (activeThrust)
            {
                switch (analysisProperity.DeltaDependencyKa)
                {
                    case DeltaDependency.ALWAYS:
                        // Example: a ratio of 0.5 with a friction angle of 30 gives a delta of 15.
                        delta = userDelta * frictionAngle;
                        break;
                    // For any DeltaDependency other than ALWAYS or NEVER, delta keeps its initial
                    // 0.
                    case DeltaDependency.NEVER:
                        delta = 0;
                        break;
                }
            }
            else
            {
                switch (analysisProperity.DeltaDependencyKp)
                {
                    case DeltaDependency.ALWAYS:
                        delta = userDelta * frictionAngle;
                        break;
                    case DeltaDependency.NEVER:
                        delta = 0;
                        break;
                }
            }

            return delta;
        }


    }
}
