using System;
using System.Linq;
using System.Reflection;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using Xunit;

namespace ParatiePlus.Tests.Program
{
    /// <summary>
    /// The support and wall-element dialogs bind what their OK/Apply path saves, and each stage table shows its own
    /// columns (stage, Data.Active and the per-stage value the analysis reads) instead of generated ones. The geogrid
    /// and waler checks on OK/Apply let through what is right and stop what is not.
    /// </summary>
    public class SupportDialogInputsTests : IDisposable
    {
        public void Dispose() => StandInModel.Restore();

        [Theory]
        [InlineData("StrutPropertyView", "StrutTO.Name StrutTO.Z StrutTO.HorizontalSpacing StrutTO.PreStress StrutTO.IsTensionAllowed StrutTO.IsConnectedToSlaveNode Data.InelasticStrain")]
        [InlineData("RakerPropertyView", "RakerTO.Name RakerTO.Z RakerTO.Angle RakerTO.Length RakerTO.HorizontalSpacing RakerTO.PreStress RakerTO.IsConnectedToSlaveNode")]
        [InlineData("TieBackPropertyView", "TieBackTO.Name TieBackTO.X TieBackTO.Z TieBackTO.Angle TieBackTO.FreeLength TieBackTO.BondLength TieBackTO.LfixPercentage TieBackTO.HorizontalSpacing TieBackTO.PreStress TieBackTO.UltimateLoad TieBackTO.IsConnectedToSlaveNode TieBackTO.GroutingMethod TieBackTO.DrillingDiameter TieBackTO.AlfaCoefficient TieBackTO.Qskin TieBackTO.FoundationMovement TieBackTO.MacAddress Data.NewPinit HeaderForPreload")]
        [InlineData("SpringPropertyView", "SpringTO.Name SpringTO.Z SpringTO.Angle SpringTO.HorizontalSpacing SpringTO.IsConnectedToSlaveNode SpringTO.IsRigidSupport SpringTO.TranslationalStiffness SpringTO.RotationalStiffness SpringTO.TranslationalPlasticLimit SpringTO.RotationalPlasticLimit BaseTypeList SpringTO.BaseShape BaseBehaviourList SpringTO.SpringBehaviour SpringTO.BaseWidth SpringTO.BaseLength SpringTO.BaseDia SpringTO.BaseGinit SpringTO.BasePoissonRatio SpringTO.BaseQcritical SpringTO.BaseQultimate SpringTO.BaseYcritical SpringTO.BaseKinit SpringTO.BasePlimit")]
        [InlineData("WalerPropertyView", "WalerTO.CalculationAssumptionList WalerTO.CalculationAssumption WalerTO.Alfa1 WalerTO.Alfa2 WalerTO.AxialForce")]
        [InlineData("WallElementPropertyView", "WallElementTO.Name WallElementTO.Z WallElementTO.ZMin IsTopLevelFixed IsTopLevelPinned IsBottomLevelFixed IsBottomLevelPinned PlasticBehaviourVisibility WallElementTO.HasPlasticBehaviour WallElementTO.Mp WallElementTO.IsConnectedToSlaveNode WallElementTO.SlavecodeTop WallElementTO.SlavecodeBottom WallElementTO.Flac_wallSoilFrictionUphill WallElementTO.Flac_wallSoilFrictionDownhill Data.StiffnessFactor")]
        [InlineData("WallPropertyView", "WallTO.Name WallTO.X CanCommit")]
        [InlineData("WallLineLoadPropertyView", "WallLineLoadTO.Name WallLineLoadTO.Elevation WallLineLoadTO.Px WallLineLoadTO.Pz WallLineLoadTO.M Data.Multiplier")]
        public void EveryInputTheApplyPathSavesIsBoundAndTheStageTableHasItsOwnColumns(string view, string members)
        {
            var xaml = ViewXaml.Load($"UI/View/{view}.xaml");
            var paths = xaml.BindingPaths();
            // A member passes if a path equals it or continues it after a dot.
            // Data.Multiplier.Value satisfies Data.Multiplier, but WallElementTO.ZMin does not
            // satisfy WallElementTO.Z. On failure the list shows every member with no such path.
            Assert.Empty(members.Split(' ').Append("StageName").Append("Data.Active")
                .Where(member => !paths.Any(path => path == member || path.StartsWith(member + "."))));

            // Single throws unless exactly one DataGrid has ItemsSource written as exactly
            // {Binding StageActivation}.
            var grid = xaml.Descendants(ViewXaml.Wpf + "DataGrid").Single(e => (string)e.Attribute("ItemsSource") == "{Binding StageActivation}");
            // Compared as XAML text, so the attribute must be written out. A missing one reads as
            // null and fails.
            Assert.Equal("False", (string)grid.Attribute("AutoGenerateColumns"));
            Assert.Equal("False", (string)grid.Attribute("CanUserAddRows"));
        }

        [Fact]
        public void GeogridWithoutCapacityGetsTheZeroResistanceQuestion()
        {
            // A nail 2 long from X = 5 on a flat ground line 0..10, inside a section 0..10.
            var stage = new Stage("S1") { TopLine = new TopLine() };
            var part = new TopLinePart();
            part.Points.Add(new PointXZ(0, 0));
            part.Points.Add(new PointXZ(10, 0));
            stage.TopLine.TopLineParts.Add(part);
            var section = new DesignSection { XMin = new PhysicalLength(0), XMax = new PhysicalLength(10) };
            stage.Parent = section;
            section.StageList.Add(stage);
            StandInModel.Use(new Project());
            ServiceLocator.ApplicationService.CurrentStage = stage;
            // The capacity is set to a quantity with no number, which is the case under test.
            var geogrid = new GeogridTO { GeogridType = GeogridTypeEnum.GEOGRID, Single = true, X = new PhysicalLength(5), Angle = new PhysicalAngle(0),
                Length = new PhysicalLength(2), Geogrid_Tensile_Capacity = new PhysicalForcePerUnit((double?)null) };

            // The question is a message box, which cannot open here: that is what stops the check.
            var stop = Record.Exception(() => GeogridPropertyViewModel.CanCommit(geogrid, section));
            // Some frame of the thrown exception's stack must name MessageBox.Show, so an
            // exception raised earlier fails the test. If nothing is thrown, stop is null and the
            // test fails too.
            Assert.Contains(stop.StackTrace.Split('\n'), line => line.Contains("MessageBox.Show"));
        }

        [Fact]
        public void WalerWithIncompleteVerificationDataGetsTheWarningWhateverItsSectionIsCalled()
        {
            // A waler to be verified on the project's default concrete section, which has no bars.
            var section = new WalerSection { Name = "Waler Section 1 concrete", WalerSectionType = WalerSectionTypeEnum.RECTANGULAR };
            // Verification is on and the section has no bars. The section's name is one a project
            // default could carry, and the check must not depend on it.
            var viewModel = new WalerPropertyViewModel { WalerTO = new WalerTO(954) { Verification = true, Section = section }, StageActivation = new TBRowsWaler() };

            // The warning is a message box, which cannot open here: that is what stops the apply.
            var stop = Record.Exception(() => viewModel.ApplyCommand.Execute(null));
            // The same stack-trace test as in the geogrid case.
            Assert.Contains(stop.StackTrace.Split('\n'), line => line.Contains("MessageBox.Show"));
        }

        [Fact]
        public void ConcreteWalerSectionWhoseStirrupsFitInHalfTheWidthIsApplied()
        {
            // Width 0.3: stirrup cover 0.06 + stirrup 0.01 + half a bar 0.01 = 0.08, inside the half width 0.15.
            StandInModel.Use(new Project());
            var section = new WalerSectionTO(960) { Name = "C", WalerSectionType = WalerSectionTypeEnum.RECTANGULAR, ConcreteMaterial = new ConcreteMaterial(),
                Width = new PhysicalLength(0.3), Height = new PhysicalLength(0.3), RebarCover = new PhysicalLength(0.09),
                RebarDiameter = new RebarDiameter { Diameter = new PhysicalLength(0.02) }, StirrupsCover = new PhysicalLength(0.06),
                StirrupsDiameter = new RebarDiameter { Diameter = new PhysicalLength(0.01) }, StirrupsStep = new PhysicalLength(0.2), StirrupsNumber = new PhysicalPure(2) };
            // The section is both the only entry in the list and the selected one, so the armature
            // checks look at it.
            var viewModel = new WalerSectionCatalogViewModel { IncludeArmature = true, WalerSectionTOList = { section }, WalerSectionTO = section };
            bool applied = false;
            // The callback is the only evidence that Apply went through. A throw after it is
            // ignored by Record.Exception below.
            viewModel.SetCallback(() => applied = true);

            Record.Exception(() => viewModel.ApplyCommand.Execute(null));

            Assert.True(applied);
        }

        [Fact]
        public void EmptyWalerCatalogIsAppliedWithArmatureIncluded()
        {
            // No sections, so none is selected for the armature checks to look at.
            StandInModel.Use(new Project());
            // No section is selected, and Apply runs without Record.Exception, so any throw on the
            // way fails the test.
            var viewModel = new WalerSectionCatalogViewModel { IncludeArmature = true };
            bool applied = false;
            viewModel.SetCallback(() => applied = true);

            viewModel.ApplyCommand.Execute(null);

            Assert.True(applied);
        }
    }
}
