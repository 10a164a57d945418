using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.Component.View;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using Xunit;

namespace ParatiePlus.Tests.Program
{
    /// <summary>
    /// The soil, water, stratigraphy, profile, surcharge and estimator dialogs bind what their OK path saves and attach
    /// the code-behind handlers their logic needs. Each row: a view, the x:Name of the elements to look in (none: the
    /// whole view), and what each must hold: binding paths, or Attribute=Value (an event's handler must also exist).
    /// The design section and stratigraphy dialogs' Apply, on a stand-in project (see StandInModel), changes only
    /// what it should.
    /// </summary>
    public class SoilGeometryDialogTests : IDisposable
    {
        public void Dispose() => StandInModel.Restore();

        /// <summary>
        /// Reads the shared EfgTextBox control rather than a dialog view: the Text binding of its
        /// inner box must push its value to the source on each keystroke, not only when focus
        /// leaves.
        /// </summary>
        [Fact]
        public void EfgTextBoxWritesItsQuantityOnEachChange()
            => Assert.Contains("UpdateSourceTrigger=PropertyChanged",
                (string)ViewXaml.Load("UI/Component/View/EfgTextBox.xaml").Named("contentTxtBox").Attribute("Text"));

        /// <summary>
        /// Names are space-separated x:Name values, and a null names value makes the whole document
        /// the only scope. A token with no '=' must be a binding path. A token Attribute=Value must
        /// appear on some element, and for TextChanged, GotKeyboardFocus and Click the value must
        /// also be a non-public instance method of the view's class.
        /// </summary>
        [Theory]
        [InlineData("SoilPropertyView", "PLtext", "TextChanged=PlText_TextChanged")]
        [InlineData("SoilPropertyView", "DMT_P0 DMT_P1 DMT_P2", "TextChanged=DMTP0P1P2_TextChanged")]
        [InlineData("SoilPropertyView", "alfaIGU_Txt", "GotKeyboardFocus=alfaIGU_Txt_GotKeyboardFocus")]
        [InlineData("SoilPropertyView", "qskinIGU_Txt", "GotKeyboardFocus=qskinIGU_Txt_GotKeyboardFocus")]
        [InlineData("SoilPropertyView", "alfaIRS_Txt", "GotKeyboardFocus=alfaIRS_Txt_GotKeyboardFocus")]
        [InlineData("SoilPropertyView", "qskinIRS_Txt", "GotKeyboardFocus=qskinIRS_Txt_GotKeyboardFocus")]
        [InlineData("SoilPropertyView", "UnitWgtSatText", "TextChanged=EfgTextBox_TextChanged")]
        [InlineData("WaterPropertyView", "txtRightSide", "TextChanged=txtRightSide_TextChanged")]
        [InlineData("WaterPropertyView", "PointGrid", "X.Value Z.Value")]
        [InlineData("WaterPropertyView", "grid1 grid2 grid3 grid4", "Z.Value P.Value")]
        [InlineData("SoilDBView", null, "DBfile")]
        [InlineData("SoilSummaryTableView", null, "SoilSummaryOptionsTO.ShowGammaSat SoilSummaryOptionsTO.ShowGammaDry SoilSummaryOptionsTO.ShowKx " +
            "SoilSummaryOptionsTO.ShowKz SoilSummaryOptionsTO.ShowPhiCV SoilSummaryOptionsTO.ShowPhiPeak SoilSummaryOptionsTO.ShowSu " +
            "SoilSummaryOptionsTO.ShowSuGradient SoilSummaryOptionsTO.ShowKaCV SoilSummaryOptionsTO.ShowKpCV SoilSummaryOptionsTO.ShowKaP " +
            "SoilSummaryOptionsTO.ShowKpP SoilSummaryOptionsTO.ShowC SoilSummaryOptionsTO.ShowPhi SoilSummaryOptionsTO.ShowStifac " +
            "SoilSummaryOptionsTO.ShowKa SoilSummaryOptionsTO.ShowKp SoilSummaryOptionsTO.ShowClayBehavior SoilSummaryOptionsTO.ShowElasticModuli")]
        [InlineData("StratigraphyPropertyView", "HorizontalRadio ComplexRadio", "StratigraphyTO.HorizontalLayers")]
        [InlineData("StratigraphyPropertyView", "dataHor", "DataContext.AvailableSoils Soil HorizontalElevation.Value Ocr Ko ArePropertiesModified Click=Hyperlink_Click")]
        [InlineData("StratigraphyPropertyView", "PointGrid", "X.Value Z.Value")]
        [InlineData("StratigraphyPropertyView", "soilLayerList", "DisplayMemberPath=Soil.Name")]
        [InlineData("AnalysisStratigraphyPropertyView", "Left_Grid Right_Grid", "SoilLayerTO.Soil.Name Elevation.Value Header={x:Static res:AnalysisStratigraphyPropertyRes.Elevation}")]
        [InlineData("TopLinePartPropertyView", "PointGrid", "TopLinePartTO.PointTOs Point X.Value Z.Value")]
        [InlineData("SurchargesPropertyView", null, "SurchargesTO.IncludeSurcharges SurchargesTO.UphillElevationLeft SurchargesTO.UphillSurchargeLeft " +
            "SurchargesTO.DownhillElevationLeft SurchargesTO.DownhillSurchargeLeft SurchargesTO.UphillElevationRight SurchargesTO.UphillSurchargeRight " +
            "SurchargesTO.DownhillElevationRight SurchargesTO.DownhillSurchargeRight")]
        [InlineData("SurfaceSurchargePropertyView", null, "SurfaceSurchargeTO.Name SurfaceSurchargeTO.StartX SurfaceSurchargeTO.EndX SurfaceSurchargeTO.Quota " +
            "SurfaceSurchargeTO.StartPressure SurfaceSurchargeTO.EndPressure SurfaceSurchargeTO.Resultant SurfaceSurchargeTO.DispersionAngle IsConcentrated " +
            "StageName Data.Active Data.Multiplier.Value")]
        [InlineData("AdmittableDisplacementGraphView", "Txt_Ag Txt_Ss Txt_St Txt_I Txt_DxPerm", "TextChanged=Input_TextChanged")]
        [InlineData("SoilLayerStageDependentDataView", null, "SoilLayerTO.Soil.Name DisplayMemberPath=Soil.Name")]
        [InlineData("SoilLayerPointPropertyView", null, "IsEdge")]
        [InlineData("TopLinePointPropertyView", null, "IsEdge")]
        public void TheDialogBindsAndAttachesWhatItsJobReads(string view, string? names, string expected)
        {
            // The view name from the row becomes the file name under UI/View.
            var xaml = ViewXaml.Load($"UI/View/{view}.xaml");
            // The root's x:Class text is the full name of the code-behind type, and it is looked
            // up in the assembly that holds EfgTextBox.
            var type = typeof(EfgTextBox).Assembly.GetType((string)xaml.Root!.Attribute(ViewXaml.X + "Class")!)!;
            // Each named element is wrapped in a copy, so that its own attributes are searched with its descendants.
            var scopes = names == null ? new XContainer[] { xaml } : names.Split(' ').Select(n => new XElement("scope", xaml.Named(n))).ToArray();
            // Every token is checked in every scope. With the names DMT_P0 DMT_P1 DMT_P2, each of
            // the three boxes must carry TextChanged=DMTP0P1P2_TextChanged on its own, not just
            // one of them.
            foreach (var scope in scopes)
                foreach (var token in Regex.Split(expected, @" (?![^{]*\})"))
                {
                    // The regex splits only at spaces not followed by a closing brace before any
                    // opening one. So Header={x:Static
                    // res:AnalysisStratigraphyPropertyRes.Elevation} stays one token despite its
                    // inner space. Splitting at the first '=' only keeps any later '=' inside the
                    // value.
                    var pair = token.Split('=', 2);
                    // A single part is matched exactly against the paths ViewXaml collects from
                    // the scope, so X.Value passes only if some binding's path is exactly X.Value.
                    if (pair.Length == 1)
                        Assert.Contains(token, scope.BindingPaths());
                    else
                    {
                        // Compared as the raw attribute text, so DisplayMemberPath=Soil.Name or
                        // the x:Static header must be written in the XAML exactly as in the row.
                        // The attribute name has no namespace.
                        Assert.Contains(scope.Descendants(), e => (string)e.Attribute(pair[0]) == pair[1]);
                        // Only event attributes get the code-behind lookup, since
                        // DisplayMemberPath or Header values are not method names.
                        if (pair[0] is "TextChanged" or "GotKeyboardFocus" or "Click")
                            Assert.NotNull(type.GetMethod(pair[1], BindingFlags.Instance | BindingFlags.NonPublic));
                    }
                }
        }
    

        /// <summary>
        /// The edit sets Axisymm on a section whose seismic loads are on. After Apply, refused or
        /// stopped, the model section must still have them on.
        /// </summary>
        [Fact]
        public void RefusedAxisymmetricApplyLeavesTheSeismicLoadsOfTheSectionsOn()
        {
            var section = new DesignSection("D", new PhysicalLength(0), new PhysicalLength(10), new PhysicalLength(-10), new PhysicalLength(0), false, null) { Stratigraphy = new Stratigraphy(941) };
            section.SeismicOptions.IncludeSeismicLoads = true;
            var project = new Project();
            project.DesignSectionList.Add(section);
            StandInModel.Use(project);
            // The dialog edits this TO, and the assertion below reads only the model section.
            var edited = DesignSectionTO.CreateTO(section);
            edited.Axisymm = true;
            var viewModel = new DesignSectionPropertyViewModel { DesignSectionTO = edited };

            // The refusal is a message box, which cannot open here.
            Record.Exception(() => viewModel.ApplyCommand.Execute(null));

            // Whatever Execute threw was swallowed by Record.Exception, so this flag is the only
            // outcome checked.
            Assert.True(section.SeismicOptions.IncludeSeismicLoads);
        }

        [Fact]
        public void ApplyRebuildsTheStageDataOfEachSectionFromItsOwnStratigraphy()
        {
            // The section stands on A (two layers); the dialog is opened on B (one layer).
            var a = new Stratigraphy(970);
            a.SoilLayers.Add(new SoilLayer(971));
            a.SoilLayers.Add(new SoilLayer(972));
            var b = new Stratigraphy(973);
            b.SoilLayers.Add(new SoilLayer(974));
            var section = new DesignSection { Id = 975, Stratigraphy = a };
            var stage = new Stage("S1") { Id = 976, Parent = section };
            section.StageList.Add(stage);
            // Stage data ids 977 and 978 pair with A's two layers. The assertion expects the same
            // two ids afterwards, which shows the rebuild followed the section's own A and not the
            // one-layer B the dialog was opened on.
            section.StageSoilLayerStageDependentData.Add(stage, new List<SoilLayerStageDependentData> { new SoilLayerStageDependentData(977), new SoilLayerStageDependentData(978) });
            var project = new Project();
            project.StratigraphyList.Add(a);
            project.StratigraphyList.Add(b);
            project.DesignSectionList.Add(section);
            StandInModel.Use(project);

            // Opening reads both stratigraphies, then stops where it reaches the window to show B's layers.
            var viewModel = new StratigraphyPropertyViewModel();
            // SetView is expected to throw once it reaches the window. What it loaded before that
            // is all the rest of the test relies on.
            Record.Exception(() => viewModel.SetView(null, b, null));
            // Confirms the dialog is editing B, id 973, before the rebuild runs.
            Assert.Equal(973, viewModel.StratigraphyTO.Id);
            // The step of Apply that rebuilds the stage data (the grid check before it needs the window).
            typeof(StratigraphyPropertyViewModel).GetMethod("ModifySoilLayerStageDependentData", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(viewModel, null);

            // Same ids in the same order: the section's existing data for A's two layers were
            // kept.
            Assert.Equal(new[] { 977, 978 }, section.StageSoilLayerStageDependentData[stage].Select(data => data.Id));
        }

        /// <summary>
        /// With no stage made current and null passed to SetView, the dialog has no section or
        /// stratigraphy given to it.
        /// </summary>
        [Fact]
        public void OpenedWithoutACurrentSectionTheDialogEditsAStratigraphyItApplies()
        {
            var project = new Project();
            project.StratigraphyList.Add(new Stratigraphy(980));
            StandInModel.Use(project);

            // No current stage; opening stops where it reaches the window to clear the layer selection.
            var viewModel = new StratigraphyPropertyViewModel();
            Record.Exception(() => viewModel.SetView(null, null, null));
            viewModel.StratigraphyTO.Name = "Edited";

            // The list has exactly one entry, and the name set on StratigraphyTO shows on it.
            Assert.Equal("Edited", Assert.Single(viewModel.StratigraphyTOList).Name);
        }

        /// <summary>
        /// The section spans X 0 to 10 and Z -10 to 0, and the single horizontal layer starts at Z
        /// -2.
        /// </summary>
        [Fact]
        public void SwitchingACloneOfHorizontalLayersToPolygonsGivesItsLayerTheSectionRectangle()
        {
            var section = new DesignSection("D", new PhysicalLength(0), new PhysicalLength(10), new PhysicalLength(-10), new PhysicalLength(0), false, null);
            var stage = new Stage("S1") { Parent = section };
            section.StageList.Add(stage);
            var horizontal = new Stratigraphy(985) { HorizontalLayers = true };
            horizontal.SoilLayers.Add(new SoilLayer(986) { SoilLayerType = SoilLayerTypeEnum.HORIZONTAL, HorizontalElevation = new PhysicalLength(-2) });
            var project = new Project();
            project.StratigraphyList.Add(horizontal);
            StandInModel.Use(project);
            // Set through the program's own application service. Restore clears it again through
            // the static field.
            ServiceLocator.ApplicationService.CurrentStage = stage;
            // Opening stops where it reaches the window to clear the layer selection.
            var viewModel = new StratigraphyPropertyViewModel();
            Record.Exception(() => viewModel.SetView(null, horizontal, null));

            // The clone becomes the StratigraphyTO that the next two lines edit and check.
            viewModel.CloneStratigraphyCommand.Execute(null);
            viewModel.StratigraphyTO.HorizontalLayers = false;
            viewModel.CheckPointsForComplexStratigraphy();

            // The four Z values: the layer elevation -2 twice, then the section bottom -10 twice,
            // so the layer's points span from its elevation down to the section's lower bound.
            Assert.Equal(new double?[] { -2, -2, -10, -10 }, viewModel.StratigraphyTO.SoilLayerTOs[0].PointTOs.Select(p => p.Z.Value));
        }
    }
}
