/*
 * Builds a small cantilever project in code and checks the text the analysis input builders
 * produce for it. Cantilever gives one left wall, a sand layer over a gravel layer, a concrete
 * wall element, a steel raker and two stages, and the tests share it. The first test calls the
 * builders in order, joins their Render output into one deck string and asserts fragments of it.
 * The others check that building the pushover input leaves the section's seismic flag on, that the
 * penalty contact line keeps a decimal point under an Italian culture, and that a clay layer
 * writes its shear strength gradient.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using ParatieAnalysis.Input;
using ParatieAnalysis.Utils;
using ParatiePlus.UI.ViewModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using Xunit;
using WallElement = ParatiePlusModel.Model.ModelObject.WallElement;

namespace ParatiePlus.Tests.Analysis
{
    public class AnalysisInputTests
    {
        [Fact]
        public void CantileverProjectIsRenderedToTheSolverInput()
        {
            var (project, section, assumption) = Cantilever();

            // The builders in the order ParatieAnalysisEngine.CreateElementFromProject calls them.
            var elements = new List<IBaseElement>
            {
                ElementBuilder.BuildUnitElement(project),
                ElementBuilder.BuildTitleElement(project),
                ElementBuilder.BuildDeltElement(section),
            };
            elements.AddRange(ElementBuilder.BuildWallElements(project, section));
            elements.AddRange(ElementBuilder.BuildSoilElements(project, section));
            var soils = ElementBuilder.BuildSoilPropertiesBlocks(project, section);
            elements.AddRange(soils);
            elements.AddRange(StructuralElementBuilder.BuildBeamsElements(section).Item2);
            elements.AddRange(StructuralElementBuilder.BuildElastoplasticSpringElements(section));
            elements.AddRange(StepElementBuilder.BuildStepBlocks(project, section, assumption, soils.Cast<SoilProperties>().ToList()));
            // Lines are joined with "\n" and carriage returns are stripped, so the asserted
            // fragments match whatever newline a Render call uses.
            string d = string.Join("\n", elements.Select(e => e.Render())).Replace("\r", "");

            // DELTA 0.5 comes from the section's DeltaMesh, and the wall runs from -12 to 0, the
            // ZMin and Z of wall element WE1.
            Assert.StartsWith("UNIT  m kN\nTITLE Cantilever\nDELTA 0.5\nWALL LeftWall_1 0 -12 0 1\nSOIL 0_L LeftWall_1 ", d);
            // One LDATA..ENDL block per layer, from its top elevation; WEIGHT takes off the water's 10.
            Assert.Contains("LDATA Sand_2_11_L_0 0 LeftWall_1\nATREST 0.5 0.5 1\nWEIGHT 18 10 10\nRESISTANCE 0 35 0 0 0\n", d);
            // The gravel block starts at -6, the HorizontalElevation of the lower layer.
            Assert.Contains("LDATA Gravel_3_12_L_0 -6 LeftWall_1\n", d);
            // Only gravel gives these moduli: the Soil helper sets Eur to 1.6 × Evc, so 60000
            // gives 96000, while sand would give 30000 and 48000.
            Assert.Contains("YOUNG 60000 96000\nENDL", d);
            // Concrete diaphragm wall 0.8 m: thickness, area, inertia, weight A * 25 (concrete, not steel's 78.5); raker stiffness A / (L s).
            Assert.Contains("BEAM WE1_5 LeftWall_1 -12 0 C25_22 0.8 0.8 0.042667 20 ", d);
            // The raker's stiffness traced through the helper's values: area 0.01 / (length 10 ×
            // spacing 2) = 0.0005.
            Assert.Contains("ELPL R1_6 LeftWall_1 -1 S355_21 0.0005 ", d);
            // First stage: Rankine coefficients of each layer, the wall goes in.
            Assert.Contains("CHANGE Sand_2_11_L_0 U-KA=0.271 LeftWall_1\nCHANGE Sand_2_11_L_0 U-KP=3.69 LeftWall_1", d);
            // The raker is inactive in the geostatic stage, so only WE1_5 is added; the right
            // ground is at 0, the same as the left.
            Assert.Contains("GEOM 0 0\nSURCHARGE 0 0 0 0\nWATER -8 0 -12 0 0\nADD WE1_5\nENDSTEP", d);
            // Excavation to -4 right of the wall, and the raker goes in.
            Assert.EndsWith("STEP Excavation_42\nSETWALL LeftWall_1\nGEOM 0 -4\nSURCHARGE 0 0 0 0\nWATER -8 0 -12 0 0\nADD R1_6\nENDSTEP\n", d);
        }

        [Fact]
        public void PushoverInputLeavesTheSectionsSeismicLoadsOn()
        {
            // Seismic loads are on for the first stage, so the last stage, where the pushover starts, takes none.
            var (project, section, assumption) = Cantilever();
            // StageId 41 is the geostatic stage, the first of the two that Cantilever creates.
            section.SeismicOptions.IncludeSeismicLoads = true;
            section.SeismicOptions.StageId = 41;
            // The Kh range runs from 0 to 0.1 in steps of 0.05.
            var viewModel = new SeismicOptCulvertViewModel { CurrentDesignSection = section, SeismicOptionsTO = new() { KhMin = new PhysicalPure(0), KhMax = new PhysicalPure(0.1), KhStep = new PhysicalPure(0.05) } };
            // CreateElementFromProject is not public, so it is reached by reflection on the
            // instance.
            typeof(SeismicOptCulvertViewModel).GetMethod("CreateElementFromProject", BindingFlags.Instance | BindingFlags.NonPublic)!
                .Invoke(viewModel, new object?[] { "1", project, section, assumption, null });

            // The section's seismic flag must still be on after the input has been built.
            Assert.True(section.SeismicOptions.IncludeSeismicLoads);
        }

        [Fact]
        public void PenaltyContactIsWrittenWithADecimalPointOnACommaCulture()
        {
            // 0.0123456 rounds to 0.01235 at five decimals.
            var property = new AnalysisProperty(1) { ContactAlgorithm = ContactAlgorithmTypeEnum.PENALTY, MaxPenetration = new PhysicalLength(0.0123456) };
            var culture = CultureInfo.CurrentCulture;
            try
            {
                // it-IT writes decimals with a comma, so the assertion holds only if the number is
                // written with the invariant decimal point.
                CultureInfo.CurrentCulture = new CultureInfo("it-IT");
                // Penetration rounded to 5 decimals, then the default penalty factor 100.
                Assert.Contains("option control contact penalty 0.01235 100", new OptionElement(property, new DesignSection()).Render());
            }
            finally
            {
                // The culture is restored in finally, so an assertion failure does not leave the
                // thread in it-IT for later tests.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ClayShearStrengthGradientIsWrittenWithoutASubgradeConstant()
        {
            // Su 50 with a gradient of 7.25; no undrained Young modulus and no subgrade constant.
            var clay = new SoilLayerClayElement(0, 25, 0.4, 2.5, 28, 0.36, 2.8, 50, 7.25, null, null, null, null, null);
            Assert.Contains("7.25", clay.Render());
        }

        private static (Project, DesignSection, DesignAssumption) Cantilever()
        {
            // The M_KN_S_K unit system is what the first test expects to see as "UNIT  m kN".
            var project = new Project(new ProjectInfo("Cantilever", "", "")) { ProjectUom = UomSystemEnum.M_KN_S_K };
            // The section's ground spans x from -20 to 20, matching the top line points that Stage
            // builds.
            var section = new DesignSection("S1", new PhysicalLength(-20), new PhysicalLength(20), new PhysicalLength(-20), new PhysicalLength(0), false, null)
            {
                Id = 1,
                AnalysisProperty = new AnalysisProperty(1) { DeltaMesh = new PhysicalLength(0.5) },
            };
            // The wall stands at x = 0, where the left and right top lines meet.
            var wall = new Wall(1) { Name = "LeftWall", WallPlacement = WallPlacementEnum.LEFT, X = new PhysicalLength(0) };
            section.WallLeft = wall;

            var sand = Soil(2, "Sand", 18, 20, 35, 30000);
            var gravel = Soil(3, "Gravel", 19, 21, 38, 60000);
            // Each layer is placed by its top elevation: sand from 0 and gravel from -6.
            var upper = new SoilLayer(11) { Soil = sand, Ocr = 1, HorizontalElevation = new PhysicalLength(0) };
            var lower = new SoilLayer(12) { Soil = gravel, Ocr = 1, HorizontalElevation = new PhysicalLength(-6) };
            section.Stratigraphy = new Stratigraphy { SoilLayers = new List<SoilLayer> { upper, lower } };
            section.AnalysisStratigraphy = new AnalysisStratigraphy(1);
            // The analysis layers for the left wall repeat the two stratigraphy layers with the
            // same elevations, both marked Used.
            section.AnalysisStratigraphy.LeftWallAnalysisLayers.Add(new AnalysisSoilLayer { SoilLayer = upper, Elevation = new PhysicalLength(0), Used = true });
            section.AnalysisStratigraphy.LeftWallAnalysisLayers.Add(new AnalysisSoilLayer { SoilLayer = lower, Elevation = new PhysicalLength(-6), Used = true });

            // Steel's density of 78.5 differs from concrete's 25, so the wall element's weight of
            // 0.8 × 25 = 20 shows which material the builder took.
            var steel = new SteelMaterial { Id = 21, Name = "S355", Elastic = new PhysicalPressure(210000000), Density = new PhysicalUnitWeight(78.5) };
            var concrete = new ConcreteMaterial(22) { Name = "C25", Elastic = new PhysicalPressure(30000000), Density = new PhysicalUnitWeight(25) };
            var wallSection = new GeneralSection(31)
            {
                Name = "Diaphragm", SectionType = WallSectionTypeEnum.SOLID_OR_PILES, ConcreteSectionType = ConcreteSectionTypeEnum.Solid,
                ConcreteThickness = new PhysicalLength(0.8), ConcreteMaterial = concrete, SteelMaterial = steel,
            };
            // The wall element runs from 0 down to -12 with the 0.8 m solid concrete section;
            // inertia 0.8³ / 12 = 0.042667.
            var wallElement = new WallElement { Id = 5, Name = "WE1", Wall = wall, Z = new PhysicalLength(0), ZMin = new PhysicalLength(-12), Section = wallSection };
            var rakerSection = new GeneralSection(32)
            {
                Name = "Prop", SectionType = WallSectionTypeEnum.GENERIC, CustomMaterial = steel, SteelMaterial = steel,
                CustomArea = new PhysicalAreaPerUnit(0.01), CustomInertia = new PhysicalMomentOfInertiaPerUnit(0.0001),
            };
            // A horizontal raker at -1, 10 long and spaced 2 apart, with no prestress.
            var raker = new Raker { Id = 6, Name = "R1", Wall = wall, Z = new PhysicalLength(-1), Angle = new PhysicalAngle(0), Length = new PhysicalLength(10),
                HorizontalSpacing = new PhysicalLength(2), PreStress = new PhysicalForce(0), Section = rakerSection };
            section.StructuralElementList.Add(wallElement);
            section.StructuralElementList.Add(raker);

            // With ids 41 and 42, the step names come out as Geostatic_41 and Excavation_42, and
            // the excavation lowers the right ground to -4.
            var geostatic = Stage(41, "Geostatic", section, 0);
            var excavation = Stage(42, "Excavation", section, -4);
            // The wall element is active in both stages, so it is added in the first step and kept
            // after that.
            section.StageWallElementDependentDataDictionary[wallElement] = new Dictionary<Stage, WallElementStageDependentData>
            {
                [geostatic] = new WallElementStageDependentData { Active = true },
                [excavation] = new WallElementStageDependentData { Active = true },
            };
            // The raker becomes active only in the excavation, which is why ADD R1_6 is the last
            // line before the final ENDSTEP.
            section.StageRakerDependentDataDictionary[raker] = new Dictionary<Stage, RakerStageDependentData>
            {
                [geostatic] = new RakerStageDependentData { Active = false },
                [excavation] = new RakerStageDependentData { Active = true },
            };
            var assumption = new DesignAssumption(51) { Name = "NL", IsActive = true };
            // Setting every partial factor to 1 makes the deck carry the soil values unfactored.
            assumption.PropertyList.ForEach(p => p.Value = 1); // characteristic values
            section.DesignAssumptionList.Add(assumption);
            project.DesignSectionList.Add(section);
            return (project, section, assumption);
        }

        /// <summary>
        /// Every soil is a constant-moduli sand/gravel with K0 0.5 and no cohesion; only the unit
        /// weights, friction angle and Evc vary.
        /// </summary>
        private static Soil Soil(int id, string name, double gammaDry, double gammaSat, double phi, double evc) => new Soil(id)
        {
            Name = name, Behaviour = SoilBehaviourEnum.SAND_GRAVEL, ElasticProperty = SoilElasticPropertyEnum.CONSTANT_MODULI,
            UnitWeightGammaDry = new PhysicalUnitWeight(gammaDry), UnitWeightGammaSat = new PhysicalUnitWeight(gammaSat),
            InitialStressK0nc = new PhysicalPure(0.5), InitialStressNocr = new PhysicalPure(0.5),
            ResistanceMohrCoulombC = new PhysicalPressure(0), ResistanceMohrCoulombFi = new PhysicalAngle(phi),
            ElasticConstantEvc = new PhysicalPressure(evc), ElasticConstantEur = new PhysicalPressure(evc * 1.6),
        };

        // Ground at 0 left of the wall, at rightGround right of it; water at -8 on both sides.
        private static Stage Stage(int id, string name, DesignSection section, double rightGround)
        {
            // Water and Surcharges start empty, so the surcharge line is all zeros and only the
            // two water parts added below appear.
            var stage = new Stage(name) { Id = id, Parent = section, Water = new Water(), Surcharges = new Surcharges() };
            stage.Water.WaterLineParts.Add(new WaterLinePart { WaterLinePartType = WaterLinePartTypeEnum.LEFT, Elevation = new PhysicalLength(-8) });
            stage.Water.WaterLineParts.Add(new WaterLinePart { WaterLinePartType = WaterLinePartTypeEnum.RIGHT, Elevation = new PhysicalLength(-8) });
            stage.TopLine = new TopLine
            {
                TopLineParts = new List<TopLinePart>
                {
                    new TopLinePart { TopLinePartType = TopLinePartTypeEnum.LEFT, Points = new List<PointXZ> { new PointXZ(-20, 0), new PointXZ(0, 0) } },
                    new TopLinePart { TopLinePartType = TopLinePartTypeEnum.RIGHT, Points = new List<PointXZ> { new PointXZ(0, rightGround), new PointXZ(20, rightGround) } },
                },
            };
            section.StageList.Add(stage);
            // Each stage gets one default stage-dependent entry per stratigraphy layer, in layer
            // order.
            section.StageSoilLayerStageDependentData[stage] = section.Stratigraphy.SoilLayers.Select(_ => new SoilLayerStageDependentData()).ToList();
            return stage;
        }
    }
}
