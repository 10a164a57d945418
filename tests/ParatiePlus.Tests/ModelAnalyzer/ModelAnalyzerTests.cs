/*
 * Builds a small design section and checks how the model analyzer reads it. The section has one
 * left wall, one sand layer and two stages, and the tests cover excavation and water elevations
 * per stage, the excavation type chosen from wall exit cosines, Rankine thrust coefficients, the
 * friction-angle partial factor, and material usage in a project. Each geometry test builds a
 * fresh section through Section(), which calls Stage(). Stage adds itself to the section's stage
 * list and stage-data dictionary, so the section must exist before it is called.
 */
using System;
using System.Collections.Generic;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.Analysis;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using Xunit;

namespace ParatiePlus.Tests.ModelAnalyzer
{
    public class ModelAnalyzerTests
    {
        // One left wall at x = 0 on a sand (phi 30°); stage 2 excavates the right side to -5 with water at -1 / -6.
        private static (DesignSection section, Wall wall, Stage s1, Stage s2, AnalysisSoilLayer layer) Section()
        {
            // Only the friction angle is set, so no wall friction is defined for this sand.
            var soil = new Soil(1) { ResistanceMohrCoulombFi = new PhysicalAngle(30) };
            var soilLayer = new SoilLayer(1) { Soil = soil, HorizontalElevation = new PhysicalLength(0) };
            var wall = new Wall(1) { WallPlacement = WallPlacementEnum.LEFT, X = new PhysicalLength(0) };
            var section = new DesignSection("S", new PhysicalLength(-20), new PhysicalLength(20), new PhysicalLength(-30), new PhysicalLength(0), false, null)
            {
                Stratigraphy = new Stratigraphy { SoilLayers = new List<SoilLayer> { soilLayer } },
                AnalysisProperty = new AnalysisProperty(),
                WallLeft = wall,
            };
            // Stage 1 has flat ground at 0 on both sides, with water at -1 on both sides.
            var s1 = Stage(1, section, 0, -1, -1);
            // Stage 2 lowers only the right ground to -5 and puts water at -1 on the left and -6
            // on the right.
            var s2 = Stage(2, section, -5, -1, -6);
            return (section, wall, s1, s2, new AnalysisSoilLayer { SoilLayer = soilLayer, Used = true });
        }

        private static Stage Stage(int id, DesignSection section, double zRight, double waterLeft, double waterRight)
        {
            var stage = new Stage("Stage " + id) { Id = id, Parent = section, TopLine = new TopLine(), Water = new Water { WaterType = WaterTypeEnum.LINEAR } };
            var left = new TopLinePart { TopLinePartType = TopLinePartTypeEnum.LEFT };
            left.Points.AddRange(new[] { new PointXZ(-20.0, 0.0), new PointXZ(0.0, 0.0) });
            var right = new TopLinePart { TopLinePartType = TopLinePartTypeEnum.RIGHT };
            // The right top line runs from the wall at x = 0 out to x = 20 at the given elevation.
            right.Points.AddRange(new[] { new PointXZ(0.0, zRight), new PointXZ(20.0, zRight) });
            stage.TopLine.TopLineParts.AddRange(new[] { left, right });
            stage.Water.WaterLineParts.Add(new WaterLinePart { WaterLinePartType = WaterLinePartTypeEnum.LEFT, Elevation = new PhysicalLength(waterLeft) });
            stage.Water.WaterLineParts.Add(new WaterLinePart { WaterLinePartType = WaterLinePartTypeEnum.RIGHT, Elevation = new PhysicalLength(waterRight) });
            section.StageList.Add(stage);
            // Holds one empty entry, matching the single layer in the stratigraphy.
            section.StageSoilLayerStageDependentData[stage] = new List<SoilLayerStageDependentData> { new SoilLayerStageDependentData() };
            return stage;
        }

        [Fact]
        public void ExcavationAndWaterElevationsFollowTheStage()
        {
            // The section object and the soil layer are discarded because these asserts only need
            // the wall and the stages.
            var (_, wall, s1, s2, _) = Section();

            // (downhill, uphill): the wall exits to the right (cosine 1), so the right side is the excavation.
            var excavation1 = ParatiePlusModelAnalyzer.ModelAnalyzer.GetExcavationElevationAroundWall(wall, s1);
            var excavation2 = ParatiePlusModelAnalyzer.ModelAnalyzer.GetExcavationElevationAroundWall(wall, s2);
            // In stage 1 nothing is dug yet, so both sides read the original ground at 0.
            Assert.Equal((0.0, 0.0), (excavation1.Item1.Value.Value, excavation1.Item2.Value.Value));
            Assert.Equal((-5.0, 0.0), (excavation2.Item1.Value.Value, excavation2.Item2.Value.Value));

            // Water is (excavation side, retained side) as well.
            var water = ParatiePlusModelAnalyzer.ModelAnalyzer.GetWaterElevationAroundWall(s2, wall);
            Assert.Equal((-6.0, -1.0), (water.Item1.Value.Value, water.Item2.Value.Value));
            // For stage 2, with water at -6 and -1 on the two sides, this check is asserted false.
            Assert.False(ParatiePlusModelAnalyzer.ModelAnalyzer.CheckWaterLevel(s2, wall));
        }

        /// <summary>
        /// Cases in order: left cosine 1 alone gives right-side excavation, and -1 alone gives
        /// left-side. A pair of 1 and -1 gives facing walls, and -1 and 1 gives bin-type walls.
        /// </summary>
        [Theory]
        [InlineData(1.0, null, ProblemTypeEnum.RightSideExcavation)]
        [InlineData(-1.0, null, ProblemTypeEnum.LeftSideExcavation)]
        [InlineData(1.0, -1.0, ProblemTypeEnum.FacingWalls)]
        [InlineData(-1.0, 1.0, ProblemTypeEnum.BinTypeWalls)]
        public void ExcavationTypeFollowsTheWallsExitCosines(double left, double? right, ProblemTypeEnum expected)
        {
            // The left wall keeps its default placement, and only the exit cosine varies between
            // cases.
            var section = new DesignSection { WallLeft = new Wall(1) { ExitCosine = new PhysicalPure(left) } };
            if (right.HasValue)
                section.WallRight = new Wall(2) { WallPlacement = WallPlacementEnum.RIGHT, ExitCosine = new PhysicalPure(right) };

            Assert.Equal(expected, ParatiePlusModelAnalyzer.ModelAnalyzer.GetExcavationType(section));
        }

        [Fact]
        public void ActiveAndPassiveCoefficientsOfASandOnAVerticalWall()
        {
            var (_, wall, _, s2, layer) = Section();

            // Flat ground, delta dropped for Ka (default DeltaDependencyKa NEVER): Rankine values for phi 30°.
            Assert.Equal(1.0 / 3.0, SoilAnalyzer.GetUphillActiveThrustCoefficient(null, wall, s2, layer, null).Value, 3);
            // Rankine values for phi 30: Ka = tan²(30°) = 1/3 and Kp = tan²(60°) = 3.0.
            Assert.Equal(3.0, SoilAnalyzer.GetUphillPassiveThrustCoefficient(null, wall, s2, layer, null).Value, 2);
        }

        [Fact]
        public void DesignAssumptionFactorsTanPhiBeforeKa()
        {
            var (_, wall, _, s2, layer) = Section();
            var da = new DesignAssumption();
            // The factor 1.25 goes on the friction-angle property found by name in the
            // assumption's list.
            DesignAssumptionUtils.GetDesignAssumptionProperty(da.PropertyList, DesignAssumptionUtils.DesignAssumptionFrictionAnglePropertyName).Value = 1.25;

            // tan(phi_d) = tan 30° / 1.25 -> phi_d = 24.79°, Ka = tan²(45° - phi_d / 2).
            double phiD = Math.Atan(Math.Tan(Math.PI / 6) / 1.25);
            // tan 30° / 1.25 = 0.46188 gives phi_d = 24.79°, and tan²(45° - 12.40°) ≈ 0.409. That
            // is above the unfactored 0.333.
            double expected = Math.Pow(Math.Tan(Math.PI / 4 - phiD / 2), 2);
            Assert.Equal(expected, SoilAnalyzer.GetUphillActiveThrustCoefficient(null, wall, s2, layer, da).Value, 3);
        }

        [Fact]
        public void MaterialOfAProjectSectionIsInUseBeforeAnyDesignSectionExists()
        {
            var concrete = new ConcreteMaterial(22) { Name = "C25" };
            var project = new Project(new ProjectInfo("P", "", ""));
            project.GeneralSectionList.Add(new GeneralSection(31) { ConcreteMaterial = concrete });

            // No design section yet: the section list still holds the material.
            Assert.True(ParatiePlusModelAnalyzer.ModelAnalyzer.IsCurrentlyUsed(concrete, project));
            // A second material with a different id is referenced by no section in the project and
            // is asserted unused.
            Assert.False(ParatiePlusModelAnalyzer.ModelAnalyzer.IsCurrentlyUsed(new ConcreteMaterial(23), project));
        }
    }
}
