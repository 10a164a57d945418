/*
 * Runs private FLAC2D script steps of FiltrationService on instances made without their
 * constructor, reaching each step by reflection through Run. The cases cover grouping merged
 * seepage regions under soil layers, finding where a level crosses a top line, number formatting
 * under a comma-decimal culture, splitting a contour into loops, assigning soil models, waler
 * stiffness and sheet-pile liner properties. Tests that switch CurrentCulture to Italian restore
 * it in a finally block, so later tests on the same thread see the original culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using Clipper2Lib;
using ParatiePlus.Service.Engine;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using Xunit;

namespace ParatiePlus.Tests.Program
{
    public class Flac2DExportTests
    {
        // The constructor reads the registry; the two steps below use no field of the service.
        private static object Run(FiltrationService service, string method, params object[] args) =>
            typeof(FiltrationService).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(service, args);

        /// <summary>
        /// The soil layer objects are shared between the stage mesh and the soil list, so a group
        /// line can be matched to a layer only by reference.
        /// </summary>
        [Fact]
        public void EachZoneIsGroupedUnderTheSoilLayerItsRegionWasGiven()
        {
            var service = (FiltrationService)RuntimeHelpers.GetUninitializedObject(typeof(FiltrationService));
            var sand = new SoilLayer { Soil = new Soil { Name = "Sand" } };
            var clay = new SoilLayer { Soil = new Soil { Name = "Clay" }, SoilLayerType = SoilLayerTypeEnum.POLYLINE };
            // A single stage mesh: surface 0 carries the sand and surface 1 the clay.
            var stageMesh = new SeepageMesh();
            stageMesh.Surfaces.Add(new SeepageRegion { SoilLayer = sand });
            stageMesh.Surfaces.Add(new SeepageRegion { SoilLayer = clay });
            // Three merged regions: the first lies in the clay, the second in the sand, the third in no stage.
            var regions = new List<SeepageRegion> { new(), new(), new() };
            // The keys are merged-region indices and each tuple is (mesh index, surface index), so
            // region 0 gets mesh 0 surface 1 (the clay) and region 1 gets surface 0 (the sand).
            // Region 2 has no entry, so it gets no soil and writes no group line.
            var soilsAttached = new Dictionary<int, Tuple<int, int>> { [0] = Tuple.Create(0, 1), [1] = Tuple.Create(0, 0) };
            Run(service, "AssignSoilFromDictionary", regions, soilsAttached, new List<SeepageMesh> { stageMesh });

            var script = new List<string>();
            // Groups come out in the order of this soil list, so passing the sand first puts the
            // sand's line first.
            Run(service, "GenerateSoilsGroupsForFlac", script, regions, new List<SoilLayer> { sand, clay });

            // Regions are named Surface plus their one-based position, so region 1 is Surface2.
            // The suffix is the layer type, HORIZONTAL for the sand left at its default. An empty
            // line separates the two layers' groups.
            Assert.Equal(new[]
            {
                "zone group \"Stratigraphy=Sand_HORIZONTAL\" range group \"Geometria=Surface2\"",
                "",
                "zone group \"Stratigraphy=Clay_POLYLINE\" range group \"Geometria=Surface1\"",
            }, script);
        }

        [Fact]
        public void AWellPointLevelMeetsTheVerticalStepOfATopLine()
        {
            var service = (FiltrationService)RuntimeHelpers.GetUninitializedObject(typeof(FiltrationService));
            // The section's XMin and XMax of -10 and 10 match the ends of the top line.
            var stage = new Stage { Parent = new DesignSection { XMin = new PhysicalLength(-10.0), XMax = new PhysicalLength(10.0) } };
            // A top line with a 2 m vertical excavation face at x = 0, and a water level 1 m below its crest.
            var topLine = new List<PointXZ> { new(-10.0, 0.0), new(0.0, 0.0), new(0.0, -2.0), new(10.0, -2.0) };

            // Two top-line points share x = 0, at z 0 and -2. The level -1 lies on that vertical
            // segment, so exactly one crossing is expected there, neither none nor a repeated
            // point.
            var crossing = Assert.Single((List<PointXZ>)Run(service, "GetIntersectionOnZ", topLine, -1.0, stage));
            Assert.Equal(0.0, crossing.X.Value);
            Assert.Equal(-1.0, crossing.Z.Value);
        }

        [Fact]
        public void TheGeostaticSolveRatioIsWrittenWithAPointOnACommaDecimalMachine()
        {
            var service = (FiltrationService)RuntimeHelpers.GetUninitializedObject(typeof(FiltrationService));
            var script = new List<string>();
            var properties = new Flac2DInterfacePropertiesTO { ModelSolveRatio = new PhysicalPure(2.5e-5), DataFilePathName = @"C:\job\model.dat" };
            var culture = CultureInfo.CurrentCulture;
            // it-IT writes decimals with a comma, so any culture-dependent formatting would show
            // up as 2,5 in the line checked below.
            CultureInfo.CurrentCulture = new CultureInfo("it-IT");
            try
            {
                Run(service, "AssignPlasticHardToSoils", script, new List<SoilLayer>(), "model", properties);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }

            // 2.5e-5 is expected with a point, five decimals and a three-digit exponent.
            Assert.Contains("model solve ratio 2.50000e-005", script);
        }

        [Fact]
        public void APlasticWallMomentIsWrittenWithAPointOnACommaDecimalMachine()
        {
            var service = (FiltrationService)RuntimeHelpers.GetUninitializedObject(typeof(FiltrationService));
            var wall = new WallElement
            {
                Wall = new Wall(), Z = new PhysicalLength(0.0), ZMin = new PhysicalLength(-10.0), HasPlasticBehaviour = true, Mp = new PhysicalMomentPerUnit(1500.0),
                Flac_wallSoilFrictionUphill = new PhysicalAngle(25.0), Flac_wallSoilFrictionDownhill = new PhysicalAngle(20.0),
                Section = new GeneralSection { SectionType = WallSectionTypeEnum.GENERIC, CustomArea = new PhysicalAreaPerUnit(0.5), CustomInertia = new PhysicalMomentOfInertiaPerUnit(0.01),
                    ConcreteMaterial = new ConcreteMaterial { Density = new PhysicalUnitWeight(25.0), Elastic = new PhysicalPressure(3e7) } }
            };
            var script = new List<string>();
            var culture = CultureInfo.CurrentCulture;
            // The same comma-decimal culture as the solve-ratio case, this time for the wall's
            // plastic moment.
            CultureInfo.CurrentCulture = new CultureInfo("it-IT");
            try
            {
                Run(service, "AssignWallPropertiesForFlac", script, new Flac2DInterfacePropertiesTO { Gravity = new PhysicalAcceleration(10.0) }, wall, 0);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }

            // Mp 1500 is expected as 1.5000e+003, with four decimals and a point. The surrounding
            // spaces show it as its own token within the property line.
            Assert.Contains(script, line => line.Contains(" plastic-moment 1.5000e+003 "));
        }

        [Fact]
        public void AContourThroughTwoRepeatedVerticesSplitsIntoItsThreeLoops()
        {
            var service = (FiltrationService)RuntimeHelpers.GetUninitializedObject(typeof(FiltrationService));
            PointD a = new(0, 0), b = new(1, 0), c = new(1, 1), d = new(0, -1), e = new(1, -1), g = new(1, -2), f = new(-1, 0);
            // A,B,C,A closes the first loop, D,E,G,D the second; A,D,F is what remains.
            var loops = (PathsD)Run(service, "GetSimplePolygons", new PathsD { new PathD { a, b, c, a, d, e, g, d, f } });

            // Each repeated vertex closes a loop: the second a cuts off a,b,c and the second d
            // cuts off d,e,g, without repeating the closing vertex. Loops appear in the order they
            // close, and the leftover a,d,f comes last.
            Assert.Equal(new PathsD { new PathD { a, b, c }, new PathD { d, e, g }, new PathD { a, d, f } }, loops);
        }

        [Fact]
        public void APlasticHardeningRegionReactivatedBesideAMohrRegionIsGivenAModel()
        {
            var service = (FiltrationService)RuntimeHelpers.GetUninitializedObject(typeof(FiltrationService));
            var mohr = new SeepageRegion { SoilLayer = new SoilLayer { Soil = new Soil { Name = "Sand", Flac_SoilModel = FLACSoilModelEnum.MOHR_COULOMB } } };
            var hardening = new SeepageRegion { SoilLayer = new SoilLayer { Soil = new Soil { Name = "Gravel", Flac_SoilModel = FLACSoilModelEnum.PLASTIC_HARDENING } } };
            var regions = new List<SeepageRegion> { mohr, hardening };
            var properties = new Flac2DInterfacePropertiesTO { GranuralSoilModel = FLACScriptSoilModelEnum.ELASTIC, Gravity = new PhysicalAcceleration(10.0) };
            // The arguments are kept in an array because MethodInfo.Invoke writes by-reference
            // parameters back into it. The fifth entry starts false and is read back from args[4].
            var args = new object[] { regions, new List<string>(), properties, regions, false };
            Run(service, "GenerateSoilModelsForStages", args);

            var script = (List<string>)args[1];
            // By the one-based naming, Surface1 is the Mohr-Coulomb sand and Surface2 the
            // plastic-hardening gravel; each must get its own model assignment line.
            Assert.Contains(script, line => line.StartsWith("zone cmodel assign") && line.EndsWith("group \"Geometria=Surface1\""));
            Assert.Contains(script, line => line.StartsWith("zone cmodel assign") && line.EndsWith("group \"Geometria=Surface2\""));
            // The method has set the by-reference flag to true.
            Assert.True((bool)args[4]);
        }

        [Fact]
        public void ADoubleHWalerIsAsStiffAsADoubleChannelOfTheSameProfile()
        {
            var service = (FiltrationService)RuntimeHelpers.GetUninitializedObject(typeof(FiltrationService));
            var profile = new BeamSection { Ix = new PhysicalMomentOfInertia(1e-4) };
            var steel = new SteelMaterial { Elastic = new PhysicalPressure(2.1e8) };
            // The parameter types choose the overload that takes a spacing, an angle and a waler.
            var stiffness = typeof(FiltrationService).GetMethod("CalculateWalerStiffness", BindingFlags.Instance | BindingFlags.NonPublic,
                new[] { typeof(double), typeof(double), typeof(Waler) })!;
            // Spacing 2 m, angle 0, no support rotation terms.
            double Of(WalerSectionTypeEnum type) => (double)stiffness.Invoke(service, new object[] { 2.0, 0.0,
                new Waler { Section = new WalerSection { WalerSectionType = type, SteelProfile = profile, SteelMaterial = steel } } });

            var single = Of(WalerSectionTypeEnum.H);
            var doubleChannel = Of(WalerSectionTypeEnum.CC);
            var doubleH = Of(WalerSectionTypeEnum.HH);

            // A double channel (CC) of a profile is expected to be twice as stiff as the single H
            // profile, compared to six decimal places.
            Assert.Equal(2 * single, doubleChannel, 6);
            // HH must equal CC, which makes a double H also twice a single H.
            Assert.Equal(doubleChannel, doubleH, 6);
        }

        [Fact]
        public void ASheetPileWallWhoseSteelHasNoDensityKeepsItsStiffness()
        {
            var service = (FiltrationService)RuntimeHelpers.GetUninitializedObject(typeof(FiltrationService));
            // The steel material sets only its elastic modulus and no density, and the liner
            // stiffness lines must still be written from that modulus.
            var wall = new WallElement
            {
                Wall = new Wall(), Z = new PhysicalLength(0.0), ZMin = new PhysicalLength(-10.0),
                Flac_wallSoilFrictionUphill = new PhysicalAngle(25.0), Flac_wallSoilFrictionDownhill = new PhysicalAngle(20.0),
                Section = new GeneralSection { SectionType = WallSectionTypeEnum.SHEETPILES, SteelMaterial = new SteelMaterial { Elastic = new PhysicalPressure(2.1e8) },
                    SheetPileProfile = new SheetPileSection { A = new PhysicalAreaPerUnit(0.5), Ix = new PhysicalMomentOfInertiaPerUnit(0.01) } }
            };
            var script = new List<string>();
            Run(service, "AssignWallPropertiesForFlac", script, new Flac2DInterfacePropertiesTO { Gravity = new PhysicalAcceleration(10.0) }, wall, 0);

            // The 2.1e8 modulus is expected as a plain integer, 210000000.
            Assert.Contains(script, line => line.StartsWith("struct liner property young 210000000 "));
            // The expected normal coupling stiffness, 420000000, is twice the young value in this
            // case.
            Assert.Contains(script, line => line.StartsWith("structure liner property coupling-stiffness-normal 420000000 "));
        }
    }
}
