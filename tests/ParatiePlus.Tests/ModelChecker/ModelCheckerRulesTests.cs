/*
 * Checks that ModelChecker.CheckModel reports specific gaps in minimal projects with the expected
 * category, level and Tag. Each test builds a small Project, runs the whole checker and filters
 * the issues by ObjectDescription, a text from ModelCheckerRes. The cases cover walls with and
 * without wall elements, slope-stability-only projects, soil permeability and unit weights,
 * tieback sections with missing diameter, material or bar count, and wall element or tieback
 * fields left null.
 */
using System.Collections.Generic;
using System.Linq;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelChecker;
using Xunit;

namespace ParatiePlus.Tests.ModelChecker
{
    public class ModelCheckerRulesTests
    {
        /// <summary>
        /// The section carries a mesh size of 0.1 and empty design, analysis stratigraphy and
        /// stratigraphy objects; it goes into the project first and tests change it afterwards,
        /// since CheckModel reads it only when called.
        /// </summary>
        private static (Project project, DesignSection section) ProjectWithSection()
        {
            var section = new DesignSection
            {
                AnalysisProperty = new AnalysisProperty { DeltaMesh = new PhysicalLength(0.1) },
                DesignProperty = new DesignProperty(),
                AnalysisStratigraphy = new AnalysisStratigraphy(),
                Stratigraphy = new Stratigraphy(),
            };
            var project = new Project(new ProjectInfo());
            project.DesignSectionList.Add(section);
            return (project, section);
        }

        /// <summary>
        /// Filtering by description lets a test ignore whatever other issues the minimal project
        /// raises and assert only on the field it is about.
        /// </summary>
        private static List<ModelCheckIssue> Issues(Project project, string objectDescription) =>
            ParatiePlusModelChecker.ModelChecker.CheckModel(project).Where(i => i.ObjectDescription == objectDescription).ToList();

        [Fact]
        public void EnabledWallWithoutAnElementOnItsSideIsCritical()
        {
            var (project, section) = ProjectWithSection();
            var leftWall = new Wall(1) { WallPlacement = WallPlacementEnum.LEFT };
            var rightWall = new Wall(2) { WallPlacement = WallPlacementEnum.RIGHT };
            section.WallLeft = leftWall;
            section.WallRight = rightWall;
            // The only wall element stands on the right wall: the left wall has nothing to model it.
            section.StructuralElementList.Add(new WallElement(1) { Wall = rightWall, Section = new GeneralSection(1) });

            // Exactly one issue for the left wall; its Tag is the design section, not the wall.
            var left = Assert.Single(Issues(project, ModelCheckerRes.WallElementLeftWall));
            Assert.Equal(IssueCategoryEnum.MissingValue, left.Category);
            Assert.Equal(IssueLevelEnum.CriticalError, left.Level);
            Assert.Same(section, left.Tag);
            // The right wall has its element, so it gets no issue.
            Assert.Empty(Issues(project, ModelCheckerRes.WallElementRightWall));
        }

        [Fact]
        public void ASlopeStabilityProjectChecksNoWallElementOnTheRightAsOnTheLeft()
        {
            var (project, section) = ProjectWithSection();
            // With this flag neither wall is reported, although the section has no wall elements
            // at all.
            project.ProjectInfo.JustSlopeStabilityProject = true;
            section.WallLeft = new Wall(1) { WallPlacement = WallPlacementEnum.LEFT };
            section.WallRight = new Wall(2) { WallPlacement = WallPlacementEnum.RIGHT };

            Assert.Empty(Issues(project, ModelCheckerRes.WallElementLeftWall));
            Assert.Empty(Issues(project, ModelCheckerRes.WallElementRightWall));
        }

        [Fact]
        public void SoilWithoutVerticalPermeabilityAndLightSaturatedWeightIsReported()
        {
            var (project, section) = ProjectWithSection();
            var soil = new Soil(1)
            {
                UnitWeightGammaDry = new PhysicalUnitWeight(19),
                UnitWeightGammaSat = new PhysicalUnitWeight(18),
                PermeabilityKx = new PhysicalPermeabilityCoefficient(1e-5),
            };
            // The soil reaches the checker through a used analysis layer of the left wall.
            section.AnalysisStratigraphy.LeftWallAnalysisLayers.Add(new AnalysisSoilLayer { SoilLayer = new SoilLayer(1) { Soil = soil }, Used = true });

            // Kz missing: the seepage and the springs cannot be built -> critical missing value.
            var kz = Assert.Single(Issues(project, ModelCheckerRes.Soil_Kz));
            Assert.Equal((IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError), (kz.Category, kz.Level));
            // Here the Tag is the soil object itself.
            Assert.Same(soil, kz.Tag);
            // Kx is given, so only the vertical permeability is reported.
            Assert.Empty(Issues(project, ModelCheckerRes.Soil_Kx));

            // A saturated soil cannot weigh less than the dry one (18 < 19): an invalid value, but only a warning.
            var gammaSat = Assert.Single(Issues(project, ModelCheckerRes.Soil_UnitWeightGammaSat));
            Assert.Equal((IssueCategoryEnum.InvalidValue, IssueLevelEnum.Warning), (gammaSat.Category, gammaSat.Level));
            // The issue falls on the saturated weight alone; the dry weight is not reported.
            Assert.Empty(Issues(project, ModelCheckerRes.Soil_UnitWeightGammaDry));
        }

        [Fact]
        public void StrandTiebackSectionWithoutStrandDiameterIsReported()
        {
            var project = new Project(new ProjectInfo());
            // The project has no design section, and this tieback section has type, grout, strand
            // material, a StrandDiameter object with only an Id and 4 bars.
            project.TieBackSectionList.Add(new TieBackSection(1)
            {
                TiebackSectionType = TiebackSectionTypeEnum.STRANDS_BARS,
                GroutConcreteMaterial = new ConcreteMaterial(1),
                StrandRebarMaterial = new SteelRebarMaterial(1),
                StrandBarDiameter = new StrandDiameter(1),
                BarNumber = 4,
            });

            // Single on the unfiltered list: any other issue in the whole project would fail the
            // test.
            var issue = Assert.Single(ParatiePlusModelChecker.ModelChecker.CheckModel(project));
            Assert.Equal(IssueCategoryEnum.MissingValue, issue.Category);
            Assert.Equal(ModelCheckerRes.Tieback_StrandDiameter, issue.ObjectDescription);
        }

        [Theory]
        [InlineData(TiebackSectionTypeEnum.STRANDS_BARS)]
        [InlineData(TiebackSectionTypeEnum.SOLID_BARS)]
        public void TiebackSectionWithNoDiameterChosenReportsDiameterMaterialAndCount(TiebackSectionTypeEnum type)
        {
            // A new section of either bar type with no diameter picked, no steel and no bars.
            var project = new Project(new ProjectInfo());
            // Only the type and the grout material are set; diameter, steel and bar count are left
            // as created.
            project.TieBackSectionList.Add(new TieBackSection(1) { TiebackSectionType = type, GroutConcreteMaterial = new ConcreteMaterial(1) });

            var issues = ParatiePlusModelChecker.ModelChecker.CheckModel(project);

            // The diameter description depends on the bar type, while the material and count
            // descriptions are the same for both types.
            var diameter = type == TiebackSectionTypeEnum.STRANDS_BARS ? ModelCheckerRes.Tieback_StrandDiameter : ModelCheckerRes.Tieback_BarDiameter;
            // Sequence equality checks the order as well, diameter then material then count, and
            // that no other issue is raised.
            Assert.Equal(new[] { diameter, ModelCheckerRes.Tieback_StrandMaterial, ModelCheckerRes.Tieback_StrandNumber }, issues.Select(i => i.ObjectDescription));
        }

        [Fact]
        public void WallElementSectionsWithoutTheirSizeObjectsAreReportedAsMissing()
        {
            var (project, section) = ProjectWithSection();
            var wall = new Wall(1) { WallPlacement = WallPlacementEnum.LEFT };
            section.WallLeft = wall;
            // A solid section with no thickness, a secant one with no diameter, a lagging with no thickness.
            section.StructuralElementList.Add(new WallElement(1) { Wall = wall, Section = new GeneralSection { ConcreteSectionType = ConcreteSectionTypeEnum.Solid, ConcreteThickness = null } });
            section.StructuralElementList.Add(new WallElement(2) { Wall = wall, Section = new GeneralSection { ConcreteSectionType = ConcreteSectionTypeEnum.Secant, ConcreteDiameter = null } });
            section.StructuralElementList.Add(new WallElement(3) { Wall = wall, Section = new GeneralSection { HasLagging = true, LaggingThickness = null } });
            // An anchor with neither bond length nor horizontal spacing.
            section.StructuralElementList.Add(new TieBack(4) { Wall = wall, DrillingDiameter = new PhysicalLength(0.15) });

            // Three wall elements and one tieback, each with one field left null.
            foreach (var field in new[] { ModelCheckerRes.Section_Concrete_Thickness, ModelCheckerRes.Section_Concrete_Diameter, ModelCheckerRes.Section_Lagging_Thickness, ModelCheckerRes.Tieback_BondLength, ModelCheckerRes.Tieback_HorizontalSpacing })
            {
                // Single: each null field yields exactly one MissingValue issue, not repeated
                // across the other elements.
                Assert.Equal(IssueCategoryEnum.MissingValue, Assert.Single(Issues(project, field)).Category);
            }
        }
    }
}
