using ParatieAnalysis.Result;
using ParatiePlus.Service.Core.Impl;
using ParatiePlusModel.Model;
using Xunit;

namespace ParatiePlus.Tests.Program
{
    public class UnitChangeTests
    {
        private static double Ratio(ResultType type) => ApplicationService.UpdateRatio(type, 1, UomSystemEnum.M_KN_S_K, UomSystemEnum.FT_KIPS_S_F);

        [Fact]
        public void AUnitChangeRescalesEachSoilResultTheWayOthersOfItsUnitAre()
        {
            double length = Ratio(ResultType.DISPLACEMENT), stress = Ratio(ResultType.SOIL_SIGMAH);
            Assert.NotEqual(1, length);
            Assert.NotEqual(1, stress);

            foreach (var type in new[] { ResultType.SOIL_SIGMAV, ResultType.SOIL_EFF_SIGMAV, ResultType.SOIL_USTAR, ResultType.SOIL_COHESION, ResultType.SOIL_PEQ,
                ResultType.SOIL_ADHESION, ResultType.SOIL_APPCOHE_P, ResultType.SOIL_ZTAU, ResultType.SOIL_EVC, ResultType.SOIL_EUR, ResultType.SOIL_EU })
                Assert.Equal(stress, Ratio(type), 9);
            foreach (var type in new[] { ResultType.SOIL_KA, ResultType.SOIL_GRADIENT, ResultType.SOIL_STATE })
                Assert.Equal(1, Ratio(type));
            Assert.Equal(length, Ratio(ResultType.SOIL_EDISPL));
            Assert.Equal(Ratio(ResultType.BEAM_SHEAR), Ratio(ResultType.SOIL_FORCE));
            // Winkler moduli are a stress per length.
            foreach (var type in new[] { ResultType.SOIL_KVC, ResultType.SOIL_KUR, ResultType.SOIL_KU })
                Assert.Equal(stress, Ratio(type) * length, 9);
        }
    }
}
