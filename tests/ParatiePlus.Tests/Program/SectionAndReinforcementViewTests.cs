/*
 * Checks the section catalogue, reinforcement and stiffness views and the code behind them. Most
 * tests read a view's XAML through ViewXaml and compare its binding paths and event handler names
 * with lists kept here. The remaining tests build view models or MainModelService, without
 * constructors where those need other services, set private fields by reflection, and check
 * computed results. These results are the position of a second rebar layer, the link weight in the
 * bill of quantities, the selection after a delete, and the commit state after Apply. Static
 * settings and the model are put back in finally blocks.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using ParatiePlus.Service.Core.Impl;
using ParatiePlus.TransferObject;
using ParatiePlus.Settings;
using ParatiePlus.UI.ViewModel;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using Xunit;

namespace ParatiePlus.Tests.Program
{
    /// <summary>
    /// The waler and tieback section catalogues, the wall reinforcement dialog and the slip-restraint stiffness
    /// calculator bind what their OK/Apply path saves (or their formula reads), and attach the handlers that keep it.
    /// </summary>
    public class SectionAndReinforcementViewTests
    {
        /// <summary>
        /// Each row gives a view, the binding paths it must contain separated by spaces, and
        /// Event=Handler pairs it must attach.
        /// </summary>
        [Theory]
        [InlineData("WalerSectionCatalogView", "WalerSectionTO.Name WalerSectionTO.ConcreteMaterial WalerSectionTO.Width "
            + "WalerSectionTO.Height WalerSectionTO.SteelRebarMaterial WalerSectionTO.RebarDiameter WalerSectionTO.RebarNumber "
            + "WalerSectionTO.RebarCover WalerSectionTO.RebarsArea WalerSectionTO.StirrupsDiameter WalerSectionTO.StirrupsNumber "
            + "WalerSectionTO.StirrupsCover WalerSectionTO.StirrupsStep WalerSectionTO.StirrupsArea WalerSectionTO.SteelMaterial "
            + "WalerSectionTO.SteelProfile SteelProfileHList SteelProfileCList",
            "SelectionChanged=ComboBox_SelectionRebarChanged SelectionChanged=ComboBox_SelectionStirrupsChanged "
            + "TextChanged=BrilavioTextBox_RebarsTextChanged TextChanged=BrilavioTextBox_StirrupsTextChanged")]
        [InlineData("TieBackSectionCatalogView", "TieBackSectionTO.Name TieBackSectionTO.GroutConcreteMaterial "
            + "TieBackSectionTO.StrandRebarMaterial TieBackSectionTO.SolidBarDiameter", "SelectionChanged=Solid_Combo_SelectionChanged")]
        [InlineData("ReinfLongitRectPropertyView", "LongitudinalReinforcementTO.StartingQuote LongitudinalReinforcementTO.Length "
            + "CurrentRebar.Diameter CurrentRebar.BarNumber CurrentRebar.DistanceFromBorder ShearReinforcementTO.StartingQuote "
            + "ShearReinforcementTO.Length ShearReinforcementTO.Diameter ShearReinforcementTO.Cover ShearReinforcementTO.Step "
            + "ShearReinforcementTO.StirrupsNumber Diameter Xcoo.Value Ycoo.Value", "SelectionChanged=ComboBox_SelectionChanged")]
        [InlineData("StiffnessCalculatePropertyView", "CordoloSommitale Palancole", "Checked=RadioButton_Checked")]
        public void ViewBindsWhatItsJobSaves(string view, string paths, string handlers)
        {
            var xaml = ViewXaml.Load($"UI/View/{view}.xaml");

            // Except leaves only the required paths the view lacks, so an empty result means every
            // listed path is bound. Extra bindings in the view are allowed.
            Assert.Empty(paths.Split(' ').Except(xaml.BindingPaths()));
            // Each pair is split at "=": h[0] is the event name and h[1] is the handler that must
            // be among those attached to it.
            Assert.All(handlers.Split(' ').Select(h => h.Split('=')), h => Assert.Contains(h[1], xaml.Handlers(h[0])));
        }

        [Fact]
        public void ListsShowTheSectionsAndTheBarsThatAddAndDeleteEdit()
        {
            var waler = ViewXaml.Load("UI/View/WalerSectionCatalogView.xaml");
            var tieBack = ViewXaml.Load("UI/View/TieBackSectionCatalogView.xaml");
            var reinforcement = ViewXaml.Load("UI/View/ReinfLongitRectPropertyView.xaml");

            // DisplayMemberPath Name makes the list show each section by its name.
            Assert.Equal("Name", (string)waler.Named("listBoxWallSections").Attribute("DisplayMemberPath"));
            Assert.Equal("Name", (string)tieBack.Descendants(ViewXaml.Wpf + "ListBox").Single().Attribute("DisplayMemberPath"));
            // Contains is used because the ItemsSource binding expression names the source
            // together with other binding parts.
            Assert.Contains("rebarDiametersSource", (string)tieBack.Named("Solid_Combo").Attribute("ItemsSource"));
            var rebarList = reinforcement.Named("rebarList");
            // The rebar list must bind the layer's bar list, with its selection bound to
            // GenericRebarTO.
            Assert.Equal("{Binding LongitudinalReinforcementTO.GenericRebarsTOList}", (string)rebarList.Attribute("ItemsSource"));
            Assert.Equal("{Binding GenericRebarTO}", (string)rebarList.Attribute("SelectedItem"));
        }

        [Fact]
        public void BottomQuotesFollowTheInputsNotTheComputedBoxes()
        {
            var xaml = ViewXaml.Load("UI/View/ReinfLongitRectPropertyView.xaml");
            // Finds the single element whose PhysicalBase binds the given path and returns its
            // TextChanged handler, or null when none is attached. Single throws if no element or
            // more than one binds the path.
            string TextChanged(string path) => (string)xaml.Descendants()
                .Single(e => (string)e.Attribute("PhysicalBase") == "{Binding " + path + "}").Attribute("TextChanged");

            // The computed bottom-quote boxes carry no handler; only the start and length inputs
            // recompute them.
            Assert.Null(TextChanged("BottomQuote"));
            Assert.Null(TextChanged("BottomShearQuote"));
            Assert.Equal("BrilavioTextBox_TextChangedForBottomQuote", TextChanged("LongitudinalReinforcementTO.StartingQuote"));
            Assert.Equal("BrilavioTextBox_TextChangedForBottomQuote", TextChanged("LongitudinalReinforcementTO.Length"));
            Assert.Equal("BrilavioTextBox_TextChangedForShearBottomQuote", TextChanged("ShearReinforcementTO.StartingQuote"));
            Assert.Equal("BrilavioTextBox_TextChangedForShearBottomQuote", TextChanged("ShearReinforcementTO.Length"));
        }

        [Fact]
        public void CordoloAndPalancolaNameTheTwoInputGroups()
        {
            // CheckFields enables one and disables the other, and the formula is picked by Cordolo.IsEnabled.
            var xaml = ViewXaml.Load("UI/View/StiffnessCalculatePropertyView.xaml");

            // The paths are sorted so XAML order does not matter: Cordolo holds Dvalue, Ec and
            // Tvalue, and Palancola holds Bvalue and Kcrimpvalue.
            Assert.Equal(new[] { "Dvalue", "Ec", "Tvalue" }, xaml.Named("Cordolo").BindingPaths().OrderBy(p => p));
            Assert.Equal(new[] { "Bvalue", "Kcrimpvalue" }, xaml.Named("Palancola").BindingPaths().OrderBy(p => p));
        }

        [Fact]
        public void ASecondLayerSitsOneBarInsideTheFirstHoweverManyBarsTheFirstHas()
        {
            // The constructor reaches the other services through the locator; creating a layer uses only the project
            // and the rebar catalogue.
            var service = (MainModelService)RuntimeHelpers.GetUninitializedObject(typeof(MainModelService));
            // Local helper that makes a catalogue diameter named D of the given size.
            RebarDiameter Dia(double d) => new RebarDiameter { Name = "D", Diameter = new PhysicalLength(d) };
            // Only the project, with its unit system, and the EU rebar catalogue are set; every
            // other field keeps its default.
            typeof(MainModelService).GetField("_project", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(service, new Project { ProjectUom = UomSystemEnum.M_KN_S_K });
            typeof(MainModelService).GetField("_rebarDiameterCatalogForEU", BindingFlags.Instance | BindingFlags.NonPublic)!
                .SetValue(service, new RebarDiameterCatalogTO { RebarDiameters = new List<RebarDiameter> { Dia(0.012), Dia(0.02), Dia(0.026) } });
            var first = new LongitudinalReinforcement();
            // The first layer has 24 bars of 0.02, and that count must not shift the second layer.
            for (int i = 0; i < 24; i++)
                first.GenericRebars.Add(new Rebar { Diameter = Dia(0.02) });
            var wallElement = new WallElement
            {
                Section = new GeneralSection { ConcreteSectionType = ConcreteSectionTypeEnum.Tshape },
                Z = new PhysicalLength(0.0),
                ZMin = new PhysicalLength(-10.0),
                ReinforcementCage = new ReinforcementCage(),
            };
            wallElement.ReinforcementCage.LongitudinalReinforcements.Add(first);

            // The new layer's first bar is expected at 0.05 + 0.012 + 0.01 + 0.02 = 0.092, checked
            // to 9 digits.
            var second = service.CreateDefaultLongitudinalReinforcement(wallElement);

            // Cover 0.05, stirrup 0.012, half a 0.02 bar, and one 0.02 bar of the first layer.
            Assert.Equal(0.092, second.GenericRebars[0].Ycoo.Value!.Value, 9);
        }

        [Fact]
        public void DeletingTheSelectedAnnularRingSectionSelectsOneStillInTheCatalogue()
        {
            var viewModel = new AnnularRingSectionCatalogViewModel();
            var first = new AnnularRingSectionTO(1) { Name = "A" };
            var second = new AnnularRingSectionTO(2) { Name = "B" };
            viewModel.AnnularRingSectionTOList.Add(first);
            viewModel.AnnularRingSectionTOList.Add(second);
            // The first of two sections is selected, and the delete command acts on it.
            viewModel.AnnularRingSectionTO = first;

            // The list box drops its selection with the item and the setter ignores that null; later edits must reach a
            // section that OK still saves.
            viewModel.DeleteAnnularRingSectionCommand.Execute(null);
            // Only the selected section is removed.
            Assert.Equal(new[] { second }, viewModel.AnnularRingSectionTOList);
            Assert.Same(second, viewModel.AnnularRingSectionTO);
        }

        [Fact]
        public void TheFlangeLinksOfATShapedElementAreWeighedRoundTheFlange()
        {
            // The constructor needs a current stage; the bill of quantities reads the element and the digits setting.
            var viewModel = (CurrentWallSectionViewModel)RuntimeHelpers.GetUninitializedObject(typeof(CurrentWallSectionViewModel));
            // One layer of length 1 with one set of links at step 0.25 over length 1 gives the
            // five links counted below.
            var cage = new LongitudinalReinforcement { Length = new PhysicalLength(1) };
            cage.ShearReinforcementsList.Add(new ShearReinforcement
            {
                Length = new PhysicalLength(1), Step = new PhysicalLength(0.25), Diameter = new RebarDiameter { Name = "D", Diameter = new PhysicalLength(0.01) },
            });
            var wallElement = new WallElement
            {
                Section = new GeneralSection { ConcreteSectionType = ConcreteSectionTypeEnum.Tshape },
                Z = new PhysicalLength(0.0),
                ZMin = new PhysicalLength(-1.0),
                ReinforcementCage = new ReinforcementCage(),
            };
            wallElement.ReinforcementCage.LongitudinalReinforcements.Add(cage);
            // The setting is stored without its setter, which would start the auto-save service.
            System.Environment.SetEnvironmentVariable("PARATIEPLUSMAPSERVICE", "DISABLED");
            var setting = typeof(ApplicationService).GetField("_setting", BindingFlags.Static | BindingFlags.NonPublic)!;
            // The previous setting is kept so the finally block can put it back for other tests.
            var before = setting.GetValue(null);
            // A setting with a default view setting supplies what the bill of quantities formats
            // with.
            setting.SetValue(null, new Setting { ViewSetting = new ViewSetting() });
            try
            {
                // Five links of 12.72 m give 63.6 m of 0.01 bar, which must appear in Boq as 39.2
                // kg. The interpolated 39.2 uses the current culture's decimal separator.
                viewModel.Init(wallElement);
            }
            finally
            {
                setting.SetValue(null, before);
            }

            // Five links of 0.01 with their axis 0.055 inside: round the web 2 (2.39 + 0.69), round the 2.5 x 0.8 flange
            // 2 (2.39 + 0.69) and four hooks of 0.1 make 12.72 m each, 39.2 kg of steel.
            Assert.Contains($"{ReinfLongitRectPropertyRes.BoqLinkWeight} {39.2} kg", viewModel.Boq);
        }

        [Fact]
        public void ApplyOfTheCombinedWallSectionCatalogueChecksEverySectionItSaves()
        {
            // A new project is installed for the view model and restored in finally.
            StandInModel.Use(new Project());
            try
            {
                var viewModel = new CombinedWallSectionCatalogViewModel();
                // A sheet pile section needs a profile: the first was left without one, then the second was selected.
                var unfinished = new CombinedWallSectionTO(1) { SectionType = WallSectionTypeEnum.SHEETPILES };
                var finished = new CombinedWallSectionTO(2) { SectionType = WallSectionTypeEnum.SHEETPILES, SheetPileProfile = new SheetPileSection { Shape = "Z" } };
                viewModel.CombinedWallSectionTOList.Add(unfinished);
                viewModel.CombinedWallSectionTOList.Add(finished);
                // Only the finished section is selected, so checking just the selection would let
                // Apply pass.
                viewModel.CombinedWallSectionTO = finished;

                // Record.Exception catches whatever Apply throws, so the test asserts only the
                // commit state.
                Record.Exception(() => viewModel.ApplyCommand.Execute(null));
                // The sheet pile section without a profile must keep CanCommit false.
                Assert.False(viewModel.CanCommit);
            }
            finally
            {
                StandInModel.Restore();
            }
        }
    }
}
