using System;
using System.Collections.Generic;
using CAPver.Geometry;
using CAPver.Materials;
using CAPver.StressAndStrain;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using Xunit;

namespace ParatiePlus.Tests.Foundation
{
    public class FoundationRulesTests
    {
        [Theory]
        // The tolerance is 0.5 mm written in the project's length unit:
        // 0.0005 m / 0.3048 m/ft = 0.00164042 ft; 0.0005 m = 0.05 cm; 0.0005 m / 0.0254 m/in = 0.019685 in.
        [InlineData(UomSystemEnum.FT_KIPS_S_F, 0.00164042, 3.28084e-6)]
        [InlineData(UomSystemEnum.CM_KN_S_K, 0.05, 1e-4)]
        [InlineData(UomSystemEnum.IN_LB_S_K, 0.019685, 3.93701e-5)]
        public void ToleranceIsHalfAMillimetreInTheProjectsLengthUnit(UomSystemEnum uom, double tolerance, double peldeRo)
        {
            try
            {
                FormulasLibrary.FormulasLibrary.SetTolerance(uom);
                Assert.Equal(tolerance, FormulasLibrary.FormulasLibrary.Tolerance, 6);
                Assert.Equal(peldeRo, FormulasLibrary.FormulasLibrary.PeldeRo_Tolerance, 10);

                // Set twice (switching unit systems back and forth) it does not compound.
                FormulasLibrary.FormulasLibrary.SetTolerance(uom);
                Assert.Equal(tolerance, FormulasLibrary.FormulasLibrary.Tolerance, 6);
            }
            finally
            {
                FormulasLibrary.FormulasLibrary.SetTolerance(UomSystemEnum.M_KN_S_K);
            }
            Assert.Equal(0.0005, FormulasLibrary.FormulasLibrary.Tolerance, 10);
        }

        [Fact]
        public void SecantPileWallInertiaAndAreaRemoveTheOverlappingSegments()
        {
            // Concrete-only secant piles, d = 1.0, spacing 1.6 between primary piles (adjacent centres 0.8 apart).
            var section = new GeneralSection
            {
                SectionType = WallSectionTypeEnum.SOLID_OR_PILES,
                ConcreteSectionType = ConcreteSectionTypeEnum.Secant,
                SteelSectionType = SteelSectionTypeEnum.None,
                ConcreteDiameter = new PhysicalLength(1.0),
                ConcreteSpacing = new PhysicalLength(1.6),
                ConcreteEffectivenessForStiffness = new PhysicalPure(0.7),
                ConcreteMaterial = new ConcreteMaterial(1) { Elastic = new PhysicalPressure(30000000) },
            };

            // Each pile is cut by the two mid-planes at 0.4 from its centre: r = 0.5, half angle
            // a = acos(0.4 / 0.5) = 0.643501, sin a = 0.6, cos a = 0.8.
            // Segment area = r²(a - sin a cos a) = 0.25 (0.643501 - 0.48) = 0.040875;
            // pile = pi/4 - 2 * 0.040875 = 0.703648 over 0.8 m -> 0.879560 m²/m.
            // Segment inertia about the wall axis (the axis through the centres) =
            // integral over x in [r cos a, r] of 2/3 (r² - x²)^(3/2) dx = 2/3 r^4 integral_0^a sin^4 t dt
            // = r^4 (a/4 - sin2a/6 + sin4a/48), sin2a = 0.96, sin4a = 2 * 0.96 * 0.28 = 0.5376
            // = 0.0625 (0.160875 - 0.16 + 0.0112) = 7.5469e-4;
            // pile = pi/64 - 2 * 7.5469e-4 = 0.0475780 over 0.8 m -> 0.0594725 m^4/m.
            // No steel, so the effectiveness 0.7 does not reduce the concrete.
            Assert.Equal(0.879560, FormulasLibrary.FormulasLibrary.CalculateSectionEquivalentAreaPerUnit(section).Value.Value, 5);
            Assert.Equal(0.0594725, FormulasLibrary.FormulasLibrary.CalculateEquivalentInertiaPerUnit(section).Value.Value, 6);
        }

        [Fact]
        public void TiebackBondResistanceUsesTheValuesOfItsGroutingMethodInEachLayer()
        {
            // Every method gets different values, so that a method reading another's pair shows.
            Soil SoilWith(double alfaIrs, double qsIrs) => new Soil(1)
            {
                BondTiebackAlfaGravity = new PhysicalPure(1.0), BondTiebackQskinuGravity = new PhysicalPressure(50),
                BondTiebackAlfaIGU = new PhysicalPure(1.2), BondTiebackQskinuIGU = new PhysicalPressure(100),
                BondTiebackAlfaIRS = new PhysicalPure(alfaIrs), BondTiebackQskinuIRS = new PhysicalPressure(qsIrs),
            };
            var upper = new SoilLayer(1) { Soil = SoilWith(1.8, 200) };
            var lower = new SoilLayer(2) { Soil = SoilWith(1.5, 150) };
            var tieback = new TieBack(1)
            {
                GroutingMethod = TieBack.TiebackGroutingMethodEnum.IRS,
                DrillingDiameter = new PhysicalLength(0.15),
            };
            var segments = new List<Tuple<PhysicalLength, SoilLayer>>
            {
                Tuple.Create(new PhysicalLength(3.0), upper),
                Tuple.Create(new PhysicalLength(4.0), lower),
            };

            // Repeated injection (IRS): T = pi D sum(alfa qs L) = pi 0.15 (1.8 200 3 + 1.5 150 4) = pi 0.15 1980 = 933.053 kN.
            Assert.Equal(933.053, FormulasLibrary.FormulasLibrary.CalculateGeotechnicalResistance(null, tieback, segments).Value.Value, 2);

            // Global single injection (IGU): pi 0.15 1.2 100 (3 + 4) = 395.841 kN.
            tieback.GroutingMethod = TieBack.TiebackGroutingMethodEnum.IGU;
            Assert.Equal(395.841, FormulasLibrary.FormulasLibrary.CalculateGeotechnicalResistance(null, tieback, segments).Value.Value, 2);
        }

        [Fact]
        public void AxialTensionBeyondTheBarsGivesNoMomentCapacity()
        {
            // 1.0 x 0.5 strip with 5 bars of 20 mm on each face: concrete carries no tension, so the
            // tension capacity is As fyd = 10 pi 0.01² 450 / 1.15 = 1.2293 MN (tension positive).
            // Just below it (1.15 MN) a moment is still resisted; just above it (1.30 MN) none is.
            Section Strip()
            {
                var concrete = new Concrete(StressStrainLawType.PARABOLIC_RECTANGLE) { fck = 30 };
                var steel = new Steel { fyk = 450, Es = 200000, LawType = StressStrainLawType.BILINEAR };
                Section section = new RSection(1.0, 0.5, concrete);
                section.AddRebars(5, 0.02, -0.45, 0.05, 0.45, 0.05, steel);
                section.AddRebars(5, 0.02, -0.45, 0.45, 0.45, 0.45, steel);
                return section;
            }
            StressStrainResults results = null;

            Assert.True(Math.Abs(Strip().GetMyForAxial(1.15, ref results, true, false).My) > 0);
            results = null;
            // (The fourth item returned past the cut-off is the cached MaxTension.N, Double.MinValue on a fresh section: Section.cs:2502-2504.)
            Assert.Equal(0.0, Strip().GetMyForAxial(1.30, ref results, true, false).My);
        }

        [Fact]
        public void HardeningBarReachesTheDesignTensileStrengthAtItsUltimateStrain()
        {
            // fyk 450, ftk 540: k = 1.2, fyd = 450 / 1.15 = 391.304, epsUd = 0.075 / 1.15 = 0.065217;
            // at epsUd the stress is k fyd = 469.5652 (against 391.38 with k as a slope).
            var steel = new Steel(450, 540, 200000, 0.075);
            double eps = steel.epsUd;
            Assert.Equal(469.5652, steel.Stress(ref eps), 3);
        }

        [Fact]
        public void PassiveCoefficientWithConcreteWallFrictionFollowsLancellotta()
        {
            // Left wall on a sand, phi 30°, flat ground; wall friction taken from the soil's concrete value, delta = 15°.
            var soil = new Soil(1) { ResistanceMohrCoulombFi = new PhysicalAngle(30), ResistanceDeltaConcrete = new PhysicalAngle(15) };
            var soilLayer = new SoilLayer(1) { Soil = soil, HorizontalElevation = new PhysicalLength(0) };
            var wall = new Wall(1) { WallPlacement = WallPlacementEnum.LEFT, X = new PhysicalLength(0) };
            var section = new DesignSection("S", new PhysicalLength(-20), new PhysicalLength(20), new PhysicalLength(-30), new PhysicalLength(0), false, null)
            {
                Stratigraphy = new Stratigraphy { SoilLayers = new List<SoilLayer> { soilLayer } },
                AnalysisProperty = new AnalysisProperty { DeltaUseLeftWall = DeltaUse.DELTA_CONCRETE },
                WallLeft = wall,
            };
            var stage = new Stage("Stage 1") { Id = 1, Parent = section, TopLine = new TopLine(), Water = new Water { WaterType = WaterTypeEnum.LINEAR } };
            var left = new TopLinePart { TopLinePartType = TopLinePartTypeEnum.LEFT };
            left.Points.AddRange(new[] { new PointXZ(-20.0, 0.0), new PointXZ(0.0, 0.0) });
            var right = new TopLinePart { TopLinePartType = TopLinePartTypeEnum.RIGHT };
            right.Points.AddRange(new[] { new PointXZ(0.0, -5.0), new PointXZ(20.0, -5.0) });
            stage.TopLine.TopLineParts.AddRange(new[] { left, right });
            stage.Water.WaterLineParts.Add(new WaterLinePart { WaterLinePartType = WaterLinePartTypeEnum.LEFT, Elevation = new PhysicalLength(-10) });
            stage.Water.WaterLineParts.Add(new WaterLinePart { WaterLinePartType = WaterLinePartTypeEnum.RIGHT, Elevation = new PhysicalLength(-10) });
            section.StageList.Add(stage);
            section.StageSoilLayerStageDependentData[stage] = new List<SoilLayerStageDependentData> { new SoilLayerStageDependentData() };
            var layer = new AnalysisSoilLayer { SoilLayer = soilLayer, Used = true };

            // Lancellotta (2002), vertical wall, flat ground:
            // Kp = cos d / (1 - sin f) (cos d + sqrt(sin² f - sin² d)) exp(2 t tan f), 2 t = asin(sin d / sin f) + d.
            // sin f = 0.5, sin d = 0.258819, cos d = 0.965926, sqrt(0.25 - 0.066987) = 0.427798;
            // 1.931852 * 1.393724 = 2.692468; 2 t = 0.544068 + 0.261799 = 0.805867 rad;
            // exp(0.805867 * 0.577350) = 1.592436; Kp = 4.2876 (against 3.0 without friction).
            Assert.Equal(4.2876, SoilAnalyzer.GetUphillPassiveThrustCoefficient(null, wall, stage, layer, null).Value, 3);
        }

        [Fact]
        public void ThermalExpansionPerKelvinBecomesPerFahrenheit()
        {
            // 1 K of difference is 1.8 °F, so 1.2e-5 /K = 1.2e-5 / 1.8 = 6.667e-6 /°F.
            double? perF = UomSystem.Convert(new PhysicalLinearThermalExpansion(1.2e-5), UomSystemEnum.M_KN_S_K, UomSystemEnum.FT_KIPS_S_F);
            Assert.Equal(6.667e-6, perF.Value, 9);
        }

        [Fact]
        public void AShearSheetGivenWithoutAngleOrLengthHasItsFibresAcrossTheAxis()
        {
            // 300 x 500 beam (mm, N), three 16 mm bars 40 from the bottom put in tension by My = -50 kNm, with an
            // open U-wrap 100 wide: given without angle and length it must act as a 90° sheet of length Bf.
            double ShearStrength(SheetForShear sheet)
            {
                var steel = new Steel { fyk = 450, Es = 200000, LawType = StressStrainLawType.BILINEAR };
                Section section = new RSection(300, 500, new Concrete(StressStrainLawType.PARABOLIC_RECTANGLE) { fck = 30, FC = 1 });
                section.AddRebars(3, 16, -110, 40, 110, 40, steel);
                section.Add(sheet);
                return section.GetDesignShearStrength(-50e6, geoLimit: false).Vrd;
            }
            Frp Cfrp() => new Frp(230000, 0.01, 1.1, 1.3, 0.95, 1) { kG = 0.037 };

            Assert.Equal(ShearStrength(new SheetForShear(0.165, 100, Cfrp(), pf: 100, beta: 90)), ShearStrength(new SheetForShear(0.165, 100, Cfrp())), 6);
        }

        [Fact]
        public void AJointColumnMomentIsMovedToTheAxisOverItsOwnColumnHeight()
        {
            // Two 0.4 x 0.4 columns, the upper with 4 bars of 25 mm on each face, the lower with 2 of 16 mm, and a
            // strong 0.4 x 0.6 beam of span 6. Each column's face moment goes to the axis by h / (h - Hb), larger
            // for the shorter column, so the joint shear is larger when the stronger column is the shorter one.
            double JointStress(double upperHeight, double lowerHeight)
            {
                var steel = new Steel { fyk = 450, Es = 200000, LawType = StressStrainLawType.BILINEAR };
                Section Rc(double h, int bars, double d)
                {
                    Section section = new RSection(0.4, h, new Concrete(StressStrainLawType.PARABOLIC_RECTANGLE) { fck = 30 });
                    section.AddRebars(bars, d, -0.15, 0.04, 0.15, 0.04, steel);
                    section.AddRebars(bars, d, -0.15, h - 0.04, 0.15, h - 0.04, steel);
                    return section;
                }
                var node = new Node
                {
                    UpperColumnSection = Rc(0.4, 4, 0.025), UpperColumnHeight = upperHeight,
                    LowerColumnSection = Rc(0.4, 2, 0.016), LowerColumnHeight = lowerHeight,
                    LeftBeamSection = Rc(0.6, 6, 0.025), LeftBeamSpan = 6, gammaRd = 1.2
                };
                // With no axial load the third item is the shear stress in the joint.
                return node.Check(CheckType.JOINTFRP, 1).UsedPercentage;
            }

            Assert.True(JointStress(3, 5) > JointStress(5, 3) * 1.01);
        }
    }
}
