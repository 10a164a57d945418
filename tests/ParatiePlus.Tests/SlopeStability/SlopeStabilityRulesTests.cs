using System;
using System.Collections.Generic;
using System.Linq;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using QuaveVia;
using SlopeStabilityModule.Engine;
using Xunit;

namespace ParatiePlus.Tests.SlopeStability
{
    public class SlopeStabilityRulesTests
    {
        // Slope 10 high at 45 degrees: ground (0,10)-(10,10)-(20,0)-(40,0); gamma 20; water at -9, below every surface.
        private static double Ground(double x) => x <= 10 ? 10 : x <= 20 ? 20 - x : 0;

        private static PointXZ P(double x, double z) => new PointXZ(x, z);

        private static Stage Slope(Soil soil, SlopeStabilityAnalysisProperty property)
        {
            var section = new DesignSection("Slope", new PhysicalLength(0), new PhysicalLength(40), new PhysicalLength(-10), new PhysicalLength(10), false, null);
            section.Stratigraphy = new Stratigraphy(1)
            {
                SoilLayers = new List<SoilLayer> { new SoilLayer(1) { Soil = soil, SoilLayerType = SoilLayerTypeEnum.HORIZONTAL, HorizontalElevation = new PhysicalLength(10) } }
            };
            var stage = new Stage("Stage 1") { Water = new Water(), Surcharges = new Surcharges(), Parent = section, SlopeStabilityAnalysisProperty = property };
            stage.Water.WaterLineParts.Add(new WaterLinePart(1) { WaterLinePartType = WaterLinePartTypeEnum.LEFT, Elevation = new PhysicalLength(-9) });
            stage.TopLine = new TopLine(1)
            {
                TopLineParts = new List<TopLinePart> { new TopLinePart(1) { TopLinePartType = TopLinePartTypeEnum.LEFT, Points = new List<PointXZ> { P(0, 10), P(10, 10), P(20, 0), P(40, 0) } } }
            };
            section.StageList.Add(stage);
            section.StageSoilLayerStageDependentData[stage] = new List<SoilLayerStageDependentData> { new SoilLayerStageDependentData() };
            return stage;
        }

        private static Soil Clay(SoilClayBehaviourEnum behaviour, double su, double cDrained, double phiDrained) => new Soil(1)
        {
            Name = "Clay", Behaviour = SoilBehaviourEnum.CLAY, ClayBehaviour = behaviour,
            UnitWeightGammaDry = new PhysicalUnitWeight(20), UnitWeightGammaSat = new PhysicalUnitWeight(20),
            ResistanceClaySu = new PhysicalPressure(su),
            ResistanceCLAYMohrCoulombC = new PhysicalPressure(cDrained), ResistanceCLAYMohrCoulombFi = new PhysicalAngle(phiDrained),
            // The granular strength fields must not be read for a clay.
            ResistanceMohrCoulombC = new PhysicalPressure(1), ResistanceMohrCoulombFi = new PhysicalAngle(45),
        };

        [Theory]
        // Undrained clay: slice strength is Su = 40 with phi 0; the drained c' 5 / phi' 35 is a decoy.
        [InlineData(SoilClayBehaviourEnum.UNDRAINED, 40, 5, 35)]
        // Drained clay: slice strength is the clay c' 40 / phi' 0; Su 5 is a decoy. Same strength, same FS.
        [InlineData(SoilClayBehaviourEnum.DRAINED, 5, 40, 0)]
        public void ClaySliceStrengthFollowsTheDrainageBranch(SoilClayBehaviourEnum behaviour, double su, double c, double phi)
        {
            var property = new SlopeStabilityAnalysisProperty(1, null)
            {
                SlopeStabilityMethod = SlopeStabilityMethodTypeEnum.MORGENSTERN_PRICE, ShapeFunctionType = ShapeFunctionsTypeEnum.CONSTANT,
                Constant = new PhysicalPure(1), DeltaSlice = new PhysicalLength(0.5), MaxIterationsNumber = new PhysicalPure(100),
                X = new PhysicalLength(12), Z = new PhysicalLength(18), MinR = new PhysicalLength(12), MaxR = new PhysicalLength(13), RadiusNumber = new PhysicalPure(2)
            };
            var stage = Slope(Clay(behaviour, su, c, phi), property);
            var project = new Project(new ProjectInfo("Clay slope", "", "")) { ProjectUom = UomSystemEnum.M_KN_S_K };
            project.DesignSectionList.Add(stage.Parent);
            var nominal = new DesignAssumption(1) { Name = "Nominal", IsNominal = true, PropertyList = new List<DesignAssumptionProperty>() };
            CriticalSurface surface = SlopeStabilityEngine.CreateCircularCriticalSurfaceListFromCircle(property, stage).First(s => s.Radius.Value.Value == 12);

            var result = PeldeRo_Formulas.MorgensternPriceAnalysis(26, project, "slope.ppx", stage, surface, null, new List<PointXZ>(), nominal);

            // phi = 0 on a circle: moment equilibrium about the centre alone, whatever the interslice forces,
            // FS = cu R^2 theta / sum(W (xc - x)). Circle (12,18) R 12 enters the crest at x = 12 - sqrt(80) = 3.056
            // and leaves the face (z = 20 - x) at x = 7 + sqrt(47) = 13.856; theta = 0.99633 rad;
            // driving moment, integrated here over 20000 strips, about 1656.2 kN m -> FS = 40 144 0.99633 / 1656.2 = 3.465.
            double xc = 12, zc = 18, r = 12, xa = 12 - Math.Sqrt(80), xb = 7 + Math.Sqrt(47);
            double theta = Math.Atan2(Ground(xb) - zc, xb - xc) - Math.Atan2(Ground(xa) - zc, xa - xc);
            const int n = 20000;
            double b = (xb - xa) / n, driving = 0;
            for (int i = 0; i < n; i++)
            {
                double x = xa + (i + 0.5) * b;
                driving += 20 * (Ground(x) - (zc - Math.Sqrt(r * r - (x - xc) * (x - xc)))) * (xc - x) * b;
            }
            double expected = 40 * r * r * theta / driving;
            Assert.InRange(expected, 3.46, 3.47);
            Assert.Equal(SlopeStabilityCriticalSurfaceClassification.VALID, result.Classification);
            Assert.InRange(result.FS.Value.Value, expected * 0.985, expected * 1.015);
        }

        [Fact]
        public void AVerticalLiveWallLineLoadActsOnTheSliceEndingAtTheWall()
        {
            var property = new SlopeStabilityAnalysisProperty(1, null)
            {
                DeltaSlice = new PhysicalLength(0.5),
                X = new PhysicalLength(12), Z = new PhysicalLength(18), MinR = new PhysicalLength(14), MaxR = new PhysicalLength(14), RadiusNumber = new PhysicalPure(1)
            };
            var stage = Slope(Clay(SoilClayBehaviourEnum.UNDRAINED, 40, 0, 0), property);
            // A wall at the crest edge, x = 10, with the ground at 10 on both sides, carrying a live line load of 50 down.
            stage.TopLine.TopLineParts = new List<TopLinePart>
            {
                new TopLinePart(1) { TopLinePartType = TopLinePartTypeEnum.LEFT, Points = new List<PointXZ> { P(0, 10), P(10, 10) } },
                new TopLinePart(2) { TopLinePartType = TopLinePartTypeEnum.RIGHT, Points = new List<PointXZ> { P(10, 10), P(20, 0), P(40, 0) } },
            };
            var wall = new Wall(1) { X = new PhysicalLength(10), WallPlacement = WallPlacementEnum.LEFT };
            stage.Parent.WallLeft = wall;
            var load = new WallLineLoad(1) { Wall = wall, Elevation = new PhysicalLength(10), Px = new PhysicalLoad(0), Pz = new PhysicalLoad(50), IsLiveLoad = true };
            stage.Parent.WallLineLoadList.Add(load);
            stage.Parent.StageWallLineLoadDependentDataDictionary[load] = new Dictionary<Stage, WallLineLoadStageDependentData> { [stage] = new WallLineLoadStageDependentData { Active = true, Multiplier = new PhysicalPure(1) } };
            var project = new Project(new ProjectInfo("Clay slope", "", "")) { ProjectUom = UomSystemEnum.M_KN_S_K };
            project.DesignSectionList.Add(stage.Parent);
            var nominal = new DesignAssumption(1) { Name = "Nominal", IsNominal = true, PropertyList = new List<DesignAssumptionProperty>() };
            CriticalSurface surface = SlopeStabilityEngine.CreateCircularCriticalSurfaceListFromCircle(property, stage).Single();
            bool geoElements = false;
            int tiebacks = 0;

            var slices = PeldeRo_Formulas.CreateSlicesDiscretization(project, stage, surface, null, new List<PointXZ>(), nominal, ref geoElements, ref tiebacks);

            var atWall = slices.Single(x => x.X_Final_CS.Value.Value == 10);
            Assert.Equal(50, atWall.LivePointLoadRight.Value.Value, 6);
        }

        [Fact]
        public void IntervalSearchDrawsCirclesThroughBothGroundPointsAndDropsThoseAboveTheGround()
        {
            // Left ground points 4 and 6 (crest, z 10), right ground points 22 and 26 (toe, z 0); radii from the
            // smallest, chord^2 / (2 horizontal gap) (centre level with the left point), to MaxRadius 30 in 2 steps.
            var property = new SlopeStabilityAnalysisProperty(1, null)
            {
                XStartIntervalLeft = new PhysicalLength(4), XEndIntervalLeft = new PhysicalLength(6), StartIntervalNumber = new PhysicalPure(1),
                XStartIntervalRight = new PhysicalLength(22), XEndIntervalRight = new PhysicalLength(26), EndIntervalNumber = new PhysicalPure(1),
                MaxRadius = new PhysicalLength(30), IntervalRadiusNumber = new PhysicalPure(2),
            };
            var stage = Slope(Clay(SoilClayBehaviourEnum.UNDRAINED, 40, 0, 0), property);

            List<CriticalSurface> surfaces = SlopeStabilityEngine.CreateCircularCriticalSurfaceListFromInterval(property, stage);

            // Worked by hand, centre on the upper side of the chord at sqrt(R^2 - (chord/2)^2) from its midpoint:
            // (4,22):  R 11.778 centre (15.778,10) kept; R 20.889 (21.827,20.888) and R 30 (26.684,29.632) pass above the toe (20,0).
            // (4,26):  R 13.273 (17.273,10) kept; R 21.636 (22.427,21.339) kept, 0.16 under the toe; R 30 (26.363,29.998) above it.
            // (6,22):  R 11.125 (17.125,10) kept; 20.563 and 30 above the toe.
            // (6,26):  R 12.5 (18.5,10) kept; 21.25 and 30 above the toe.
            var expected = new[]
            {
                (X: 15.7778, Z: 10.0, R: 11.7778, L: 4.0, Rt: 22.0, G: 0),
                (X: 17.2727, Z: 10.0, R: 13.2727, L: 4.0, Rt: 26.0, G: 1),
                (X: 22.4270, Z: 21.3393, R: 21.6364, L: 4.0, Rt: 26.0, G: 1),
                (X: 17.1250, Z: 10.0, R: 11.125, L: 6.0, Rt: 22.0, G: 2),
                (X: 18.5, Z: 10.0, R: 12.5, L: 6.0, Rt: 26.0, G: 3),
            };
            Assert.Equal(expected.Length, surfaces.Count);
            for (int i = 0; i < expected.Length; i++)
            {
                var s = surfaces[i];
                Assert.Equal(expected[i].X, s.X.Value.Value, 3);
                Assert.Equal(expected[i].Z, s.Z.Value.Value, 3);
                Assert.Equal(expected[i].R, s.Radius.Value.Value, 3);
                Assert.Equal(expected[i].G, s.GroupNumber);
                Assert.Equal(expected[i].L, s.StartPoint.X.Value.Value, 6);
                Assert.Equal(expected[i].Rt, s.EndPoint.X.Value.Value, 6);
            }
        }

        [Fact]
        public void APolylineSurfaceIsCutAtEachWaterCrossingAlsoPastAFlatStretch()
        {
            // Water at 6; surface (2,10)-(4,2)-(6,2)-(8,10) on the crest: the water crosses it at x = 3 and,
            // past the flat stretch at z 2, at x = 7. Both slices holding a crossing are split there.
            var stage = Slope(Clay(SoilClayBehaviourEnum.UNDRAINED, 40, 0, 0), new SlopeStabilityAnalysisProperty(1, null));
            stage.Water.WaterLineParts[0].Elevation = new PhysicalLength(6);
            var surface = new CriticalSurface { GenericCriticalSurface = new List<PointXZ> { P(2, 10), P(4, 2), P(6, 2), P(8, 10) } };
            var slices = new List<SliceProperties>
            {
                new SliceProperties(2, 4, 10, 2, 10, 10, 0, 0, null),
                new SliceProperties(4, 6, 2, 2, 10, 10, 0, 0, null),
                new SliceProperties(6, 8, 2, 10, 10, 10, 0, 0, null),
            };

            var result = QuaveVia.PeldeRo_Utility.PeldeRo_Utility.CreateUltimateSlicesList(stage, surface, slices, stage.Parent.Stratigraphy, stage.TopLine, new List<PointXZ>());

            Assert.Equal(new[] { 2.0, 3, 4, 6, 7 }, result.Select(s => s.X_Initial_CS.Value.Value));
            Assert.Equal(6, result[4].Z_Initial_CS.Value.Value, 9);
        }

        [Fact]
        public void ATiebackBelowTheZcutListedFirstLeavesTheTiebacksAboveTheCutActing()
        {
            // Horizontal tiebacks from the slope face: T1 at z 2, under the cut at 4, listed first; T2 at z 6 above it.
            // The slice base (10,8)-(11,0) crosses both; only T2 reinforces it.
            var stage = Slope(Clay(SoilClayBehaviourEnum.UNDRAINED, 40, 0, 0), new SlopeStabilityAnalysisProperty(1, null));
            var section = stage.Parent;
            section.DesignProperty = new DesignProperty { Xsi_a3 = 1, TiebackSafetyFactor = 1, gammaS = 1 };
            section.AnalysisProperty = new AnalysisProperty();
            section.AnalysisProperty.StageAnalysisPropertyDependentData[stage] = new AnalysisPropertyStageDependentData { Zcut = new Zcut { Active = true, Quota = new PhysicalLength(4) } };
            foreach (var (name, x, z) in new[] { ("T1", 18.0, 2.0), ("T2", 14.0, 6.0) })
            {
                var tieback = new TieBack(section.StructuralElementList.Count + 1)
                {
                    Name = name, X = new PhysicalLength(x), Z = new PhysicalLength(z), Angle = new PhysicalAngle(0), HorizontalSpacing = new PhysicalLength(2),
                    FreeLength = new PhysicalLength(5), BondLength = new PhysicalLength(8), CustomVerificationParameters = true,
                    DrillingDiameter = new PhysicalLength(0.15), AlfaCoefficient = new PhysicalPure(1.2), Qskin = new PhysicalPressure(150),
                    Section = new TieBackSection { StrandArea = new PhysicalArea(0.0014), StrandRebarMaterial = new SteelRebarMaterial { Strength = new PhysicalPressure(1.86e6) } }
                };
                section.StructuralElementList.Add(tieback);
                section.StageTieBackDependentDataDictionary[tieback] = new Dictionary<Stage, TieBackStageDependentData> { [stage] = new TieBackStageDependentData { Active = true } };
            }
            var nominal = new DesignAssumption(1) { Name = "Nominal", IsNominal = true, PropertyList = new List<DesignAssumptionProperty>() };
            int nTieback = 0;

            var reinforcements = QuaveVia.PeldeRo_Utility.PeldeRo_Utility.CalculateReinforcementFromTiebackOrGeoElements(stage,
                new SliceProperties(10, 11, 8, 0, 10, 9, 0, 0, null), nominal, null, null, new List<PointXZ>(), new CriticalSurface(), ref nTieback);

            Assert.Equal(new[] { "T2" }, reinforcements.Select(r => r.AncestorName));
        }

        [Fact]
        public void CirclesLeavingThroughTheModelSideAreDroppedFromTheSearch()
        {
            // Centre on the left side (0, 14), radii 6 and 7: each circle crosses the ground once, on the crest at
            // x = sqrt(r^2 - 16) = 4.47 and 5.74, and misses the face (10,10)-(20,0); it leaves the model through its side.
            var property = new SlopeStabilityAnalysisProperty(1, null)
            {
                X = new PhysicalLength(0), Z = new PhysicalLength(14), MinR = new PhysicalLength(6), MaxR = new PhysicalLength(7), RadiusNumber = new PhysicalPure(2)
            };
            var stage = Slope(Clay(SoilClayBehaviourEnum.UNDRAINED, 40, 0, 0), property);

            Assert.Empty(SlopeStabilityEngine.CreateCircularCriticalSurfaceListFromCircle(property, stage));
        }

        [Fact]
        public void AGridSurfaceWithAThinFirstLobeAndThreeCrossingsTakesTheSecondLobe()
        {
            // Circle (20,30) R 21 under flat ground at 10, crossing it at 20 -/+ sqrt(41); a notch at x = 16
            // touches the circle and splits the slip mass: lobe 1 is at most 0.38 thick (vertex (15,10)),
            // lobe 2 is 1 thick at (20,10). Dmin 0.5 rejects lobe 1, so the second pair is the surface.
            double zNotch = 30 - Math.Sqrt(425), left = 20 - Math.Sqrt(41), right = 20 + Math.Sqrt(41);
            var property = new SlopeStabilityAnalysisProperty(1, null) { CriticalSurfaceMethod = CriticalSurfaceMethodTypeEnum.ITERATIVE_SEARCH_GRID, DminForMinRadiusGrid = new PhysicalLength(0.5) };
            var stage = new Stage("Stage 1") { SlopeStabilityAnalysisProperty = property };
            stage.TopLine = new TopLine(1)
            {
                TopLineParts = new List<TopLinePart> { new TopLinePart(1) { TopLinePartType = TopLinePartTypeEnum.LEFT, Points = new List<PointXZ> { P(0, 10), P(15, 10), P(16, zNotch), P(17, 10), P(20, 10), P(40, 10) } } }
            };
            var surface = new CriticalSurface(20, 30, 21, new List<PointXZ>());
            var crossings = new List<PointXZ> { P(left, 10), P(16, zNotch), P(right, 10) };

            var result = QuaveVia.PeldeRo_Utility.PeldeRo_Utility.DefineSlopeStabilitySurface(surface, crossings, new List<PointXZ> { P(left, 10), P(14, 30 - Math.Sqrt(405)), P(16, zNotch) }, stage, false);

            Assert.Equal(new[] { 16, right }, result.Select(p => p.X.Value.Value));
        }

        [Fact]
        public void TheSliceCentroidLiesNearerItsLongerSide()
        {
            // Flat base at 0, sides 2 high at x = 0 and 1 high at x = 3: centroid x = 3 (2 + 2) / (3 3) = 4/3 from
            // the longer side, where the mid-height line is (2 - 4/9) / 2 = 7/9 above the base.
            var slice = new SliceProperties(0, 3, 0, 0, 2, 1, 0, 0, null);

            Assert.Equal(7.0 / 9, QuaveVia.PeldeRo_Utility.PeldeRo_Utility.CalculateCentroidOfSlice(slice).Value.Value, 9);
        }

        [Fact]
        public void APileWhosePressuresStartBelowTheFirstGuessStillFindsItsPivotCase()
        {
            // Pile 10 long, load at depth 6 (the first guesses are depths 3 and 8), no pressure above depth 3, then
            // 10 and 30 per metre below it downstream and upstream. The pivot case B balances at z1 = 4.750,
            // z2 = 9.5335: V = 5 (6.5335² - 3²) - 15 (7² - 6.5335²) = 73.7, below the other cases.
            var z = Enumerable.Range(0, 21).Select(i => -0.5 * i).ToArray();
            var (name, load, _, _, _, _, _, _) = Geopile_utils.UltimateLoad(UomSystemEnum.M_KN_S_K, -6, z,
                z.Select(e => Math.Max(0, 10 * (-e - 3))).ToArray(), z.Select(e => Math.Max(0, 30 * (-e - 3))).ToArray(), 100);

            Assert.Equal("B", name);
            Assert.Equal(73.7, load, 1);
        }

        [Fact]
        public void ASliceLineMissingTheGroundGivesNoSurfaceInsteadOfThrowing()
        {
            // The ground runs from x = 0 to 10 only, so the slice line at x = 14 crosses none of its segments.
            var stage = new Stage("Stage 1") { SlopeStabilityAnalysisProperty = new SlopeStabilityAnalysisProperty(1, null) };
            stage.TopLine = new TopLine(1)
            {
                TopLineParts = new List<TopLinePart> { new TopLinePart(1) { TopLinePartType = TopLinePartTypeEnum.LEFT, Points = new List<PointXZ> { P(0, 10), P(10, 10) } } }
            };

            Assert.Null(QuaveVia.PeldeRo_Utility.PeldeRo_Utility.DefineSlopeStabilitySurface(new CriticalSurface(12, 20, 12, new List<PointXZ>()),
                new List<PointXZ> { P(2, 10), P(9, 10) }, new List<PointXZ> { P(12, 9), P(14, 8) }, stage, false));
        }

        [Fact]
        public void PolylineBoxesThatNeverGiveAnAdmissibleSurfaceEndTheSearch()
        {
            // Three 1 x 1 boxes listed right to left: every varied polyline runs towards decreasing X and is refused.
            var property = new SlopeStabilityAnalysisProperty(1, null)
            {
                MaxNumberOfPolylineSurfaces = new PhysicalPure(20),
                PolylinePointGrids = new List<PointGrid>
                {
                    new PointGrid { Point = P(30, 0), Width = new PhysicalLength(1), Height = new PhysicalLength(1) },
                    new PointGrid { Point = P(15, 2), Width = new PhysicalLength(1), Height = new PhysicalLength(1) },
                    new PointGrid { Point = P(5, 10), Width = new PhysicalLength(1), Height = new PhysicalLength(1) },
                }
            };
            var stage = Slope(Clay(SoilClayBehaviourEnum.UNDRAINED, 40, 0, 0), property);

            var search = System.Threading.Tasks.Task.Run(() => SlopeStabilityEngine.CreateGenericCriticalSurfaceListFromPolyline(stage));

            Assert.True(search.Wait(TimeSpan.FromSeconds(60)));
            Assert.Empty(search.Result);
        }

        [Fact]
        public void AWaterLineInASectionWithoutWallsSpansTheWholeSection()
        {
            // No wall at all: the left water at 5 runs across the section and meets the slope face at (15, 5),
            // which is a calculation point of the slice from x = 12 to 18.
            var stage = Slope(Clay(SoilClayBehaviourEnum.UNDRAINED, 40, 0, 0), new SlopeStabilityAnalysisProperty(1, null));
            stage.Water.WaterLineParts[0].Elevation = new PhysicalLength(5);

            var points = QuaveVia.PeldeRo_Utility.PeldeRo_Utility.DefineElementaryTrapezium(stage.Parent, stage,
                new List<SliceProperties> { new SliceProperties(12, 18, 1, -1, 8, 2, 0, 0, null) }, stage.Parent.Stratigraphy, stage.TopLine, new CriticalSurface(), new List<PointXZ>());

            Assert.Contains(points, p => Math.Abs(p.X.Value.Value - 15) < 1e-9 && Math.Abs(p.Z.Value.Value - 5) < 1e-9);
        }
    }
}
