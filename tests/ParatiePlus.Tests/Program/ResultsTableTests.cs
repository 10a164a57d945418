using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using ParatiePlus.UI.ViewModel;
using ParatiePlusModel.Model;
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

        [Fact]
        public void TwoSidedPressuresMergeWhenTheRightWallGoesDeeperAndHasGaps()
        {
            // Right values at Z 0 and -3 only, and -4 lies below every left elevation: -4 gets no left value, and
            // the gap rows -2 and -1 follow the line from 10 at Z -3 to 4 at Z 0.
            var left = new List<PointZP> { new(0, 0), new(-1, 10), new(-2, 20), new(-3, 30) };
            var right = new List<PointZP> { new(0, 4), new(-3, 10), new(-4, 12) };
            var rows = (List<Tuple<double, double?, double?, string>>)typeof(ResultsTableViewModel)
                .GetMethod("MergeResults", BindingFlags.Instance | BindingFlags.NonPublic, new[] { left.GetType(), right.GetType() })!
                .Invoke(new ResultsTableViewModel(), new object[] { left, right })!;

            Assert.Equal(new double[] { -4, -3, -2, -1, 0 }, rows.Select(r => r.Item1));
            Assert.Equal(new double?[] { null, 30, 20, 10, 0 }, rows.Select(r => r.Item2));
            Assert.Equal(new double?[] { 12, 10, 8, 6, 4 }, rows.Select(r => r.Item3));
        }
    }
}
