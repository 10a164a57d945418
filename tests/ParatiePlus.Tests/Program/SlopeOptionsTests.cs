using System.Collections.Generic;
using System.Reflection;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.ViewModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using Xunit;

namespace ParatiePlus.Tests.Program
{
    // The dialog's window cannot be built here (no STA thread on this platform, and WPF's trace setup reads the
    // registry), nor can Init run (MainModelService builds a window). So this goes through the transfer object's
    // setter, which Init uses and which rebuilds PointList, the list the window's PointGrid shows.
    public class SlopeOptionsTests
    {
        [Fact]
        public void TheOptionsPointGridsBecomeThePointListTheGridShows()
        {
            var options = new SlopeStabilityAnalysisPropertyTO
            {
                PolylinePointGrids = new List<PointGrid>
                {
                    new PointGrid { Point = new PointXZ(15.0, -4.0), Width = new PhysicalLength(2.0), Height = new PhysicalLength(3.0) },
                    new PointGrid { Point = new PointXZ(5.0, -2.0), Width = new PhysicalLength(1.0), Height = new PhysicalLength(1.0) },
                },
            };
            var viewModel = new SlopeStabilityAnalysisPropertyViewModel();
            var shown = viewModel.PointList;

            viewModel.SlopeStabilityAnalysisPropertyTO = options;
            // The rows are the options' own grids, so an edit in a cell reaches what Apply stores.
            Assert.Equal(2, shown.Count);
            Assert.Same(options.PolylinePointGrids[0], shown[0]);
            Assert.Equal(new double?[] { 15.0, -4.0, 2.0, 3.0, 2.0 }, new[] { shown[0].Point.X.Value, shown[0].Point.Z.Value, shown[0].Width.Value, shown[0].Height.Value, shown[0].Density.Value });

            // As the insert commands do: the options' list is replaced by one sorted by X, the grid keeps its collection.
            viewModel.RearrangePointList(options);
            viewModel.CreatePointList();
            Assert.Same(shown, viewModel.PointList);
            Assert.Equal(new double?[] { 5.0, 15.0 }, new[] { shown[0].Point.X.Value, shown[1].Point.X.Value });
        }

        [Fact]
        public void ACornerOrPolylinePointLeftEmptyIsReportedInsteadOfThrowing()
        {
            // A stored setting with no corner A reads back as a point whose coordinates are empty.
            var options = new SlopeStabilityAnalysisPropertyTO
            {
                CriticalSurfaceMethod = CriticalSurfaceMethodTypeEnum.ITERATIVE_SEARCH_GRID,
                PointA = new PointXZ(new PhysicalLength(), new PhysicalLength()), PointB = new PointXZ(0.0, 1.0), PointC = new PointXZ(1.0, 1.0), PointD = new PointXZ(1.0, 0.0),
            };
            var viewModel = new SlopeStabilityAnalysisPropertyViewModel { SlopeStabilityAnalysisPropertyTO = options };
            var check = typeof(SlopeStabilityAnalysisPropertyViewModel).GetMethod("CheckIfCanCommit", BindingFlags.Instance | BindingFlags.NonPublic)!;
            Assert.Contains("BAD CENTER POINT A", (string)check.Invoke(viewModel, null)!);

            // A polyline row added without its X.
            options.CriticalSurfaceMethod = CriticalSurfaceMethodTypeEnum.POLYLINE;
            options.PolylinePointGrids = new List<PointGrid> { new PointGrid { Point = new PointXZ(1.0, -1.0) }, new PointGrid { Point = new PointXZ(null, -1.0) }, new PointGrid { Point = new PointXZ(3.0, -1.0) } };
            Assert.Contains("POLYLINE POINT COORD IS NULL", (string)check.Invoke(viewModel, null)!);
        }

        [Fact]
        public void AnEditOfOnlyTheBottomRegionSegmentsCountsAsAChange()
        {
            // The modify action's HasDataChanged is this comparison of the edited options with the stored ones.
            StandInModel.Use(new Project());
            try
            {
                var before = new SlopeStabilityAnalysisPropertyTO().Clone();
                var after = before.Clone();
                after.BottomRegionCriticalSurfaceSegments.Add(new PointXZ(1.0, -2.0));

                Assert.True(before.Clone().EqualsByContent(before));
                Assert.False(after.EqualsByContent(before));
            }
            finally
            {
                StandInModel.Restore();
            }
        }
    }
}
