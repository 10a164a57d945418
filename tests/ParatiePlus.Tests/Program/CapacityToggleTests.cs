/*
 * Checks that the two capacity flags on ApplicationService drive the GraphicOptions it holds. Both
 * shear capacity keys start undrawn, and each Show…Capacity flag turns on Draw only for its own
 * designer's capacity results, while the other designer's shear capacity stays off.
 */
using ParatieAnalysis.Result;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Service.Core.Impl;
using Xunit;

namespace ParatiePlus.Tests.Program
{
    public class CapacityToggleTests
    {
        [Fact]
        public void TheCapacityTogglesShowTheShearCapacityTheShearDiagramsRead()
        {
            var service = new ApplicationService { GraphicOptions = new GraphicOptions() };
            var options = service.GraphicOptions;

            // The beam, slab and one-leg shear drawings ask for these keys as soon as a design service exists.
            Assert.False(options.Draw(ResultType.ENVELOPE_SHEAR_CAPACITY_CAVER));
            Assert.False(options.Draw(ResultType.ENVELOPE_SHEAR_CAPACITY_STEELWORLD));

            service.ShowResultCaverCapacity = true;
            Assert.True(options.Draw(ResultType.ENVELOPE_MOMENT_CAPACITY_CAVER));
            Assert.True(options.Draw(ResultType.ENVELOPE_SHEAR_CAPACITY_CAVER));
            // Setting the Caver flag leaves the Steelworld shear key off, so each flag covers only
            // its own keys.
            Assert.False(options.Draw(ResultType.ENVELOPE_SHEAR_CAPACITY_STEELWORLD));

            service.ShowResultSteelworldCapacity = true;
            Assert.True(options.Draw(ResultType.ENVELOPE_SHEAR_CAPACITY_STEELWORLD));
        }
    }
}
