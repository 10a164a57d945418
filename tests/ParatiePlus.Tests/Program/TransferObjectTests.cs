/*
 * Checks two transfer-object details. A cloned FLAC interface TO must not share its grout-movement
 * quantity with the source. XYdata.Interpolate, probed outside a descending profile, must not
 * leave later searches on an ascending profile reversed.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using ParatieAnalysis.Result;
using ParatiePlus.TransferObject;
using ParatiePlus.TransferObject.Result;
using ParatiePlusModel.Model.PhysicalQuantities;
using Xunit;

namespace ParatiePlus.Tests.Program
{
    public class TransferObjectTests
    {
        [Fact]
        public void EditingTheGroutMovementOfAFlacPropertiesCloneLeavesTheSource()
        {
            var source = new Flac2DInterfacePropertiesTO { TypicalGroutMovement = new PhysicalLength(0.005) };

            var clone = Flac2DInterfacePropertiesTO.Clone(source);
            clone.TypicalGroutMovement.Value = 0.01;

            Assert.Equal(0.005, source.TypicalGroutMovement.Value);
        }

        [Fact]
        public void AProbeOutsideADescendingProfileLeavesLaterSearchesAscending()
        {
            // Built without a constructor, so Interpolate runs on an instance none of whose fields
            // were set.
            var data = (XYdata)RuntimeHelpers.GetUninitializedObject(typeof(XYdata));
            var interpolate = typeof(XYdata).GetMethod("Interpolate", BindingFlags.Instance | BindingFlags.NonPublic)!;
            var descending = new List<ZValuePair> { new(0.0, 10.0), new(-2.0, 30.0) };
            var ascending = new List<ZValuePair> { new(0.0, 10.0), new(1.0, 20.0), new(2.0, 30.0) };
            try
            {
                // 5.0 lies above the descending profile's Z range of 0 to -2, and the expected
                // result is 0.0 rather than either end value.
                Assert.Equal(0.0, (double)interpolate.Invoke(data, new object[] { 5.0, descending }));

                // 1.5 is halfway between Z 1 and Z 2, so values 20 and 30 give 25 when the search
                // runs ascending again.
                Assert.Equal(25.0, (double)interpolate.Invoke(data, new object[] { 1.5, ascending }));
            }
            finally
            {
                // The static reverse field is cleared even when an assertion fails, so later tests
                // do not inherit it.
                ZValuePair.reverse = null;
            }
        }
    }
}
