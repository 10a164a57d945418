/*
 * Tests the results table view and the plotting of analysis results. The view's XAML is read to
 * check that grids bind properties that ResultsTableViewModel exposes. MergeResults, reached by
 * reflection, must join two elevation series and interpolate gaps. XYdata.Bystages and ByWall are
 * checked against small postprocessor XML documents. UseResults puts into the locator an
 * AnalysisService built without its constructor, holding one Postpara keyed by section Id and
 * assumption Id, and every test that calls it removes that service in finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using ParatieAnalysis.Output;
using ParatiePlus.Service.Engine;
using ParatiePlus.TransferObject.Result;
using ParatiePlus.UI.ViewModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using Xunit;

namespace ParatiePlus.Tests.Program
{
    // The results table window cannot be built here, so its XAML is read: each grid must bind a list and a flag that
    // the view model holds, and McapacityResultPresent = false removes column 2 of RightResultsTable and column 3 of
    // ResultsTable, which must be there.
    public class ResultsTableTests
    {
        /// <summary>
        /// Column counts are minimums: RightResultsTable needs at least 3 text columns so that
        /// index 2 exists, and ResultsTable needs at least 4 so that index 3 exists.
        /// </summary>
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
                // The regex takes the first word after "{Binding ", so "{Binding Rows,
                // Mode=OneWay}" gives Rows. A missing attribute yields an empty path, which
                // matches no property name, so the assert fails.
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
            // The parameter types select the overload that takes two List<PointZP>. The result is
            // a list of (Z, left, right, text) tuples.
            var rows = (List<Tuple<double, double?, double?, string>>)typeof(ResultsTableViewModel)
                .GetMethod("MergeResults", BindingFlags.Instance | BindingFlags.NonPublic, new[] { left.GetType(), right.GetType() })!
                .Invoke(new ResultsTableViewModel(), new object[] { left, right })!;

            // Rows come out in rising Z from -4 to 0 and cover the union of both sides'
            // elevations.
            Assert.Equal(new double[] { -4, -3, -2, -1, 0 }, rows.Select(r => r.Item1));
            Assert.Equal(new double?[] { null, 30, 20, 10, 0 }, rows.Select(r => r.Item2));
            // Between (Z -3, 10) and (Z 0, 4) the right value falls 2 per metre going up, so Z -2
            // gives 8 and Z -1 gives 6.
            Assert.Equal(new double?[] { 12, 10, 8, 6, 4 }, rows.Select(r => r.Item3));
        }

        [Fact]
        public void PorePressureAndSigmaHAtADepthPlotByStagesAsTheAnalysisGaveThem()
        {
            // Stage 1, uphill (right) side of the left wall: at Z -2, sigma-h 15 and pore pressure 10.
            const string xml = @"<postpara><output_data>
  <result_set><info><keyword>15</keyword><stage>STEP 1</stage><wall>LeftWall_1</wall><group>LeftWall_1_R</group>
    <result_record_content><entry><item>sigma-h</item><unit>kPa</unit></entry><entry><item>pore</item><unit>kPa</unit></entry></result_record_content></info>
    <result_body>
      <entry><step>1</step><z>0</z><sigma-h>5</sigma-h><state>ELASTIC</state><pore>0</pore></entry>
      <entry><step>1</step><z>-4</z><sigma-h>25</sigma-h><state>ELASTIC</state><pore>20</pore></entry>
    </result_body></result_set>
</output_data></postpara>";
            // The analysis tests' reader parses the XML. Its one result set is stage 1 of the left
            // wall's _R group, with records at Z 0 and -4 only.
            Postpara postpara = ParatiePlus.Tests.Analysis.AnalysisResultsTests.Read(xml);
            var section = new DesignSection { Id = 9601, WallLeft = new Wall(1) { Name = "Left" } };
            section.StageList.Add(new Stage("S1") { Id = 9602 });
            var assumption = new DesignAssumption(9603);
            UseResults(section, assumption, postpara);
            try
            {
                // Depth -2 is halfway between the two records. Sigma-h values of 5 and 25 give 15,
                // and pore values of 0 and 20 give 10, which the assert expects as interpolated
                // values rather than the nearest record.
                var depth = new PhysicalLength(-2.0);
                // Pore pressure goes on the x axis and sigma-h on the y axis, both read on the
                // left wall's UPHILL side at the same depth.
                var plot = new XYdata().Bystages(section, assumption, "PORE", "Left", "UPHILL", depth, "SIGMA_H", "Left", "UPHILL", depth);

                Assert.Equal((10.0, 15.0), (plot.xypts[0].x, plot.xypts[0].y));
            }
            finally
            {
                // The service is removed even if the assert fails, so later tests do not read
                // these results.
                StandInModel.RemoveService(typeof(IAnalysisService));
            }
        }

        [Fact]
        public void AWallMomentPlotsByStagesWithZeroForAStageTheElementHasNoResultsIn()
        {
            // Wall element WE1_5 has moments in stage 1 only.
            const string xml = @"<postpara><output_data>
  <result_set><info><keyword>12</keyword><stage>STEP 1</stage><wall>LeftWall_1</wall><group>WE1_5</group>
    <result_record_content><entry><item>moment</item><unit>kN*m/m</unit></entry></result_record_content></info>
    <result_body>
      <entry><step>1</step><z>0</z><moment>0</moment><shear>0</shear></entry>
      <entry><step>1</step><z>-5</z><moment>-100</moment><shear>0</shear></entry>
    </result_body></result_set>
</output_data></postpara>";
            var wall = new Wall(1) { Name = "Left" };
            var section = new DesignSection { Id = 9611, WallLeft = wall };
            section.StageList.Add(new Stage("S1") { Id = 9612 });
            section.StageList.Add(new Stage("S2") { Id = 9613 });
            // The element is named W with Id 5 and spans Z 0 to -10. The series label "Wallelem :W
            // (5)" and the XML group WE1_5 both refer to it.
            section.StructuralElementList.Add(new WallElement(5) { Name = "W", Wall = wall, Z = new PhysicalLength(0.0), ZMin = new PhysicalLength(-10.0) });
            var project = new Project();
            project.DesignSectionList.Add(section);
            var assumption = new DesignAssumption(9614);
            UseResults(section, assumption, ParatiePlus.Tests.Analysis.AnalysisResultsTests.Read(xml));
            // A project holding this section is installed as the model for the plot.
            StandInModel.Use(project);
            try
            {
                // STAGE as the x quantity, with no wall, side or depth, plots one point per stage
                // of the section.
                var plot = new XYdata().Bystages(section, assumption, "STAGE", "", "", null, "MAX_WALL_MOMENT", "Left", "Wallelem :W (5)", null);

                // Stage 1's moment of -100 is plotted as 100, and stage 2, which is absent from
                // the XML, gives 0.
                Assert.Equal(new[] { 100.0, 0.0 }, plot.xypts.Select(p => p.y));
            }
            finally
            {
                StandInModel.RemoveService(typeof(IAnalysisService));
                // Both the analysis service and the model are put back, even on failure.
                StandInModel.Restore();
            }
        }

        [Fact]
        public void APlotAlongTheWallWithNoDesignAssumptionHasNoPoints()
        {
            var section = new DesignSection { WallLeft = new Wall(1) { Name = "Left" } };
            section.StageList.Add(new Stage("S1"));

            // A null design assumption must give an empty point list rather than throw.
            var plot = new XYdata().ByWall(section, null, section.StageList[0], "Y_DISPLACEMENT", "Left", "node");

            Assert.Empty(plot.xypts);
        }

        // The analysis service's constructor reads the engine's registry keys, which are not here: one holding only
        // these results stands in for it through the service locator, until RemoveService.
        private static void UseResults(DesignSection section, DesignAssumption assumption, Postpara postpara)
        {
            var analysis = (AnalysisService)RuntimeHelpers.GetUninitializedObject(typeof(AnalysisService));
            GC.SuppressFinalize(analysis); // its finalizer would dispose the background worker it never got
            // Results are keyed by section Id and then assumption Id, so these must match the
            // objects passed to the plotting call. The distinct Ids 9601 and 9611 keep the two
            // tests' data apart.
            typeof(AnalysisService).GetField("_resultListByDesignSectionAndDesignAssumption", BindingFlags.Instance | BindingFlags.NonPublic)!
                .SetValue(analysis, new Dictionary<int, Dictionary<int, Postpara>> { [section.Id] = new() { [assumption.Id] = postpara } });
            StandInModel.UseService(typeof(IAnalysisService), analysis);
        }
    }
}
