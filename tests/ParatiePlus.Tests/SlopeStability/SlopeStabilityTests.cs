/*
 * Checks the circular-surface slope stability engine and a top-line offset helper against the
 * homogeneous slope built in HomogeneousSlope. Morgenstern-Price factors of safety are compared
 * with an independent simplified Bishop sum, computed from the Ground profile alone, for each
 * radius in a fan of circles about one centre. The same engine's comparer must then put the lowest
 * factor first. Other tests check that a grid of centres yields circles that stay in the model and
 * cross the ground, and that offsetting a mound merges points that land on the same offset line.
 */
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
    public class SlopeStabilityTests
    {
        // Homogeneous slope, 10 high at 45 degrees: ground (0,10)-(10,10)-(20,0)-(40,0); soil gamma 20, c 10, phi 30.
        // The water table lies at -9, below every surface, so there is no water in the slip mass.
        private const double Gamma = 20, Cohesion = 10, Phi = 30;

        /// <summary>
        /// Height of the ground at x, the same polyline as the top line built below: flat at 10 up
        /// to x = 10, then falling one for one to 0 at x = 20, then flat, so Ground(15) = 5. The
        /// Bishop check and the grid test both measure against it.
        /// </summary>
        private static double Ground(double x) => x <= 10 ? 10 : x <= 20 ? 20 - x : 0;

        private static PointXZ P(double x, double z) => new PointXZ(x, z);

        private static Stage HomogeneousSlope(SlopeStabilityAnalysisProperty property)
        {
            // Dry and saturated unit weights are both Gamma, so the slice weights in Bishop hold
            // whichever of the two the engine uses.
            var soil = new Soil(1)
            {
                Name = "Sand", Behaviour = SoilBehaviourEnum.SAND_GRAVEL,
                UnitWeightGammaDry = new PhysicalUnitWeight(Gamma), UnitWeightGammaSat = new PhysicalUnitWeight(Gamma),
                ResistanceMohrCoulombC = new PhysicalPressure(Cohesion), ResistanceMohrCoulombFi = new PhysicalAngle(Phi)
            };
            // The section spans x 0 to 40 and z -10 to 10; the grid test checks each circle
            // against exactly these bounds.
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
            // One default stage-dependent entry is registered for this stage, beside the single
            // soil layer.
            section.StageSoilLayerStageDependentData[stage] = new List<SoilLayerStageDependentData> { new SoilLayerStageDependentData() };
            return stage;
        }

        // Simplified Bishop on 2000 slices of the circle between its two ground crossings, written here from the geometry alone.
        private static double Bishop(double xc, double zc, double r, double xEntry, double xExit)
        {
            const int n = 2000;
            // For R = 10 the crossings are x 6 and 12, so each slice is (12 - 6) / 2000 = 0.003
            // wide.
            double b = (xExit - xEntry) / n, tanPhi = Math.Tan(Phi * Math.PI / 180);
            // Lower arc of the circle; Math.Max keeps the root real where rounding at the
            // crossings would make it slightly negative.
            Func<double, double> zBase = x => zc - Math.Sqrt(Math.Max(r * r - (x - xc) * (x - xc), 0));
            var slices = Enumerable.Range(0, n).Select(i =>
            {
                double xa = xEntry + i * b, xm = xa + b / 2;
                // Weight uses the soil height at the slice midpoint. Alpha comes from the chord of
                // the base, and is positive where the base falls to the right, down the face. For
                // R = 14 the exit at x 15.5 lies past the centre at 12, so the last slices get a
                // negative alpha and resist sliding.
                return (W: Gamma * (Ground(xm) - zBase(xm)) * b, Alpha: Math.Atan2(zBase(xa) - zBase(xa + b), b));
            }).ToList();
            // The driving moment does not depend on FS, so it is summed once before the iteration.
            double fs = 1.5, driving = slices.Sum(s => s.W * Math.Sin(s.Alpha));
            for (int it = 0; it < 100; it++)
            {
                // Bishop fixed-point iteration: FS is put back into m-alpha = cos(alpha) +
                // sin(alpha)·tan(phi)/FS for 100 passes from 1.5, with no convergence test and no
                // pore pressure term.
                fs = slices.Sum(s => (Cohesion * b + s.W * tanPhi) / (Math.Cos(s.Alpha) + Math.Sin(s.Alpha) * tanPhi / fs)) / driving;
            }
            return fs;
        }

        [Fact]
        public void MorgensternPriceOnCircularSurfacesMatchesBishopAndSortsTheCriticalFirst()
        {
            var property = new SlopeStabilityAnalysisProperty(1, null)
            {
                SlopeStabilityMethod = SlopeStabilityMethodTypeEnum.MORGENSTERN_PRICE, ShapeFunctionType = ShapeFunctionsTypeEnum.CONSTANT,
                Constant = new PhysicalPure(1), DeltaSlice = new PhysicalLength(0.5), MaxIterationsNumber = new PhysicalPure(100),
                X = new PhysicalLength(12), Z = new PhysicalLength(18), MinR = new PhysicalLength(10), MaxR = new PhysicalLength(14), RadiusNumber = new PhysicalPure(5)
            };
            var stage = HomogeneousSlope(property);
            var project = new Project(new ProjectInfo("Slope", "", "")) { ProjectUom = UomSystemEnum.M_KN_S_K };
            project.DesignSectionList.Add(stage.Parent);
            var nominal = new DesignAssumption(1) { Name = "Nominal", IsNominal = true, PropertyList = new List<DesignAssumptionProperty>() };

            List<CriticalSurface> surfaces = SlopeStabilityEngine.CreateCircularCriticalSurfaceListFromCircle(property, stage);
            // MinR 10 and MaxR 14 with five radii space the circles (14 - 10) / (5 - 1) = 1 apart,
            // about the centre (12, 18).
            Assert.Equal(new[] { 10.0, 11, 12, 13, 14 }, surfaces.Select(s => s.Radius.Value.Value));

            var results = new List<SlopeStabilityResults>();
            foreach (var surface in surfaces)
            {
                var result = PeldeRo_Formulas.MorgensternPriceAnalysis(26, project, "slope.ppx", stage, surface, null, new List<PointXZ>(), nominal);
                Assert.Equal(SlopeStabilityCriticalSurfaceClassification.VALID, result.Classification);
                // Entry on the crest (z = 10), exit on the slope face (z = 20 - x).
                double r = surface.Radius.Value.Value, xEntry = 12 - Math.Sqrt(r * r - 64), xExit = 7 + Math.Sqrt(r * r / 2 - 25);
                double bishop = Bishop(12, 18, r, xEntry, xExit);
                // For circles in a homogeneous c-phi slope Morgenstern-Price and Bishop agree within about 1%.
                Assert.InRange(result.FS.Value.Value, bishop * 0.99, bishop * 1.01);
                results.Add(result);
            }

            // The generated order runs from the safest (R = 10, FS about 3.8) to the critical one (R = 14, FS about 2.7).
            results.Sort(SlopeStabilityEngine.CriticalSurfaceComparer);
            // Item3 of the sorted first result is compared with the radius 14.
            Assert.Equal(14, results[0].CriticalSurface.Item3.Value.Value, 6);
            // The first entry after sorting must also carry the lowest FS of all five, so the
            // comparer orders by ascending FS.
            Assert.Equal(results.Min(x => x.FS.Value.Value), results[0].FS.Value.Value);
        }

        [Fact]
        public void MorgensternPriceFindsTheLambdaThatBalancesMomentAndForce()
        {
            var property = new SlopeStabilityAnalysisProperty(1, null)
            {
                SlopeStabilityMethod = SlopeStabilityMethodTypeEnum.MORGENSTERN_PRICE, ShapeFunctionType = ShapeFunctionsTypeEnum.CONSTANT,
                Constant = new PhysicalPure(1), DeltaSlice = new PhysicalLength(0.5), MaxIterationsNumber = new PhysicalPure(100),
                X = new PhysicalLength(12), Z = new PhysicalLength(18), MinR = new PhysicalLength(14), MaxR = new PhysicalLength(14), RadiusNumber = new PhysicalPure(1)
            };
            var stage = HomogeneousSlope(property);
            var project = new Project(new ProjectInfo("Slope", "", "")) { ProjectUom = UomSystemEnum.M_KN_S_K };
            project.DesignSectionList.Add(stage.Parent);
            var nominal = new DesignAssumption(1) { Name = "Nominal", IsNominal = true, PropertyList = new List<DesignAssumptionProperty>() };
            // MinR equal to MaxR with one radius must yield exactly one circle; Single fails the
            // test otherwise.
            CriticalSurface surface = SlopeStabilityEngine.CreateCircularCriticalSurfaceListFromCircle(property, stage).Single();

            var result = PeldeRo_Formulas.MorgensternPriceAnalysis(26, project, "slope.ppx", stage, surface, null, new List<PointXZ>(), nominal);

            // With a constant interslice function the force balance needs a positive lambda; at lambda 0 only the
            // moment balance (simplified Bishop) holds. The moment and force FS then agree within the tolerance.
            Assert.Equal(SlopeStabilityCriticalSurfaceClassification.VALID, result.Classification);
            Assert.True(result.Lambda.Value.Value > 0, $"lambda {result.Lambda.Value}");
            // Only the magnitude of the achieved tolerance is bounded, by the property's
            // FsTolerance.
            Assert.InRange(Math.Abs(result.Achieved_tolerance.Value.Value), 0, property.FsTolerance.Value.Value);
        }

        [Fact]
        public void GridOfCentersGivesCirclesInsideTheModelThatCutTheGroundLine()
        {
            var property = new SlopeStabilityAnalysisProperty(1, null)
            {
                CriticalSurfaceMethod = CriticalSurfaceMethodTypeEnum.ITERATIVE_SEARCH_GRID,
                PointA = P(16, 22), PointB = P(10, 22), PointC = P(10, 16), PointD = P(16, 16), GridDensity = new PhysicalPure(3),
                ZminForMaxRadiusGrid = new PhysicalLength(0), DminForMinRadiusGrid = new PhysicalLength(1), RadiusNumberGrid = new PhysicalPure(4)
            };
            var stage = HomogeneousSlope(property);

            // The grid is the rectangle x 10 to 16, z 16 to 22 given by points A to D; the test
            // checks properties of every circle, not how many there are.
            List<CriticalSurface> surfaces = SlopeStabilityEngine.CreateCircularCriticalSurfaceListFromGridOfCenters(property, stage);

            Assert.NotEmpty(surfaces);
            foreach (var s in surfaces)
            {
                double xc = s.X.Value.Value, zc = s.Z.Value.Value, r = s.Radius.Value.Value;
                // The bounds are the section's x 0 to 40 and its bottom at -10.
                Assert.True(xc - r >= 0 && xc + r <= 40 && zc - r >= -10, $"circle ({xc}, {zc}) R {r} leaves the model");
                // Depth of the lower arc below the ground: positive inside the soil, negative above it; a cut has both signs.
                var depth = Enumerable.Range(0, 401).Select(i => xc - r + 2 * r * i / 400)
                    .Select(x => Ground(x) - (zc - Math.Sqrt(Math.Max(r * r - (x - xc) * (x - xc), 0)))).ToList();
                Assert.True(depth.Max() > 0 && depth.Min() < 0, $"circle ({xc}, {zc}) R {r} does not cut the ground line");
            }
        }

        [Fact]
        public void OffsetGroundLineCollapsesTrailingPointsOntoItsEnd()
        {
            // Mound (0,0)-(3,3)-(4,6)-(5,5): its end lies on the line of the first slope, so the 3 m offset of that slope
            // meets the end's offset point and every point after the start collapses onto it.
            var mound = new TopLinePart(1) { Points = new List<PointXZ> { P(0, 0), P(3, 3), P(4, 6), P(5, 5) } };

            List<PointXZ> offset = QuaveVia.PeldeRo_Utility.PeldeRo_Utility.CalculateTopLineOffsetPoints(new List<PointXZ>(), new List<TopLinePart> { mound }, 3);

            // A 45-degree line offset by 3 perpendicular to itself drops 3 / cos 45° = 3√2 ≈ 4.243
            // vertically, so the offset of the first slope is z = x - d.
            double d = 3 * Math.Sqrt(2);
            // Only the start and the merged end remain. The start sits on z = x - d at x = 0, and
            // the end point (5, 5) lies on z = x, so its offset is (5, 5 - d).
            Assert.Equal(2, offset.Count);
            Assert.Equal(-d, offset[0].Z.Value.Value, 6);
            Assert.Equal(5, offset[1].X.Value.Value, 6);
            Assert.Equal(5 - d, offset[1].Z.Value.Value, 6);
        }
    }
}
