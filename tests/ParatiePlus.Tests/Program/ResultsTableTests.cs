using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using ParatiePlus.UI.ViewModel;
using Xunit;

namespace ParatiePlus.Tests.Program
{
    // The results table window cannot be built here, so its XAML is read: each grid must bind a list and a flag that
    // the view model holds, and McapacityResultPresent = false removes column 2 of RightResultsTable and column 3 of
    // ResultsTable, which must be there.
    public class ResultsTableTests
    {
        [Theory]
        [InlineData("RightResultsTable", 3)]
        [InlineData("ResultsTable", 4)]
        [InlineData("WireResultsTable", 2)]
        [InlineData("CelaResultsTable", 3)]
        [InlineData("SlabResultsTable", 6)]
        public void EachGridBindsItsListAndFlagAndHasTheColumnsTheSetterRemoves(string grid, int columns)
        {
            var table = ViewXaml.Load("UI/View/ResultsTableView.xaml").Named(grid);

            Assert.True(table.Descendants(ViewXaml.Wpf + "DataGridTextColumn").Count() >= columns);
            foreach (var attribute in new[] { "ItemsSource", "Visibility" })
            {
                var path = Regex.Match((string?)table.Attribute(attribute) ?? "", @"^\{Binding (\w+)").Groups[1].Value;
                Assert.Contains(path, typeof(ResultsTableViewModel).GetProperties().Select(p => p.Name));
            }
        }
    }
}
