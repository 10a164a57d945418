using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Util;
using Xunit;

namespace ParatiePlus.Tests.Program
{
    // The drawing objects build canvases and shapes, which cannot be made here (WPF's setup reads the registry), so
    // they are taken uninitialised and only the parts that compute from the results are run.
    public class DrawingObjectTests
    {
        // The result grid places its min and max markers from this range, over every result list on a side.
        [Fact]
        public void RangeOfSeveralResultListsCoversThemAll()
        {
            var drawingObject = (ResultBaseMultipleHorizontalDO)RuntimeHelpers.GetUninitializedObject(typeof(ResultBaseMultipleHorizontalDO));
            var lists = new List<List<CoordinateValuePair>>
            {
                new List<CoordinateValuePair> { new CoordinateValuePair(0, 1), new CoordinateValuePair(1, 5) },
                new List<CoordinateValuePair> { new CoordinateValuePair(0, 3), new CoordinateValuePair(1, 4) },
            };

            var range = drawingObject.MinMaxValuesOnList(lists);

            Assert.Equal(new[] { 1.0, 5.0 }, new[] { range.Min, range.Max });
        }
    }
}
