using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace ParatiePlus.Tests.Program
{
    /// <summary>
    /// The waler and tieback section catalogues, the wall reinforcement dialog and the slip-restraint stiffness
    /// calculator bind what their OK/Apply path saves (or their formula reads), and attach the handlers that keep it.
    /// </summary>
    public class SectionAndReinforcementViewTests
    {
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

            Assert.Empty(paths.Split(' ').Except(xaml.BindingPaths()));
            Assert.All(handlers.Split(' ').Select(h => h.Split('=')), h => Assert.Contains(h[1], xaml.Handlers(h[0])));
        }

        [Fact]
        public void ListsShowTheSectionsAndTheBarsThatAddAndDeleteEdit()
        {
            var waler = ViewXaml.Load("UI/View/WalerSectionCatalogView.xaml");
            var tieBack = ViewXaml.Load("UI/View/TieBackSectionCatalogView.xaml");
            var reinforcement = ViewXaml.Load("UI/View/ReinfLongitRectPropertyView.xaml");

            Assert.Equal("Name", (string)waler.Named("listBoxWallSections").Attribute("DisplayMemberPath"));
            Assert.Equal("Name", (string)tieBack.Descendants(ViewXaml.Wpf + "ListBox").Single().Attribute("DisplayMemberPath"));
            Assert.Contains("rebarDiametersSource", (string)tieBack.Named("Solid_Combo").Attribute("ItemsSource"));
            var rebarList = reinforcement.Named("rebarList");
            Assert.Equal("{Binding LongitudinalReinforcementTO.GenericRebarsTOList}", (string)rebarList.Attribute("ItemsSource"));
            Assert.Equal("{Binding GenericRebarTO}", (string)rebarList.Attribute("SelectedItem"));
        }

        [Fact]
        public void BottomQuotesFollowTheInputsNotTheComputedBoxes()
        {
            var xaml = ViewXaml.Load("UI/View/ReinfLongitRectPropertyView.xaml");
            string TextChanged(string path) => (string)xaml.Descendants()
                .Single(e => (string)e.Attribute("PhysicalBase") == "{Binding " + path + "}").Attribute("TextChanged");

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

            Assert.Equal(new[] { "Dvalue", "Ec", "Tvalue" }, xaml.Named("Cordolo").BindingPaths().OrderBy(p => p));
            Assert.Equal(new[] { "Bvalue", "Kcrimpvalue" }, xaml.Named("Palancola").BindingPaths().OrderBy(p => p));
        }
    }
}
