using ParatiePlus.TransferObject;
using ParatiePlus.UI.ViewModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using Xunit;

namespace ParatiePlus.Tests.Program
{
    public class SpringEstimateTests
    {
        [Fact]
        public void HyperbolicFootingSpringEstimatesItsLimitFromTheDesignAndUltimatePressures()
        {
            // A 2 x 2 m footing (area 4, radius of the same area 1.128): kinit = 4 G r / (1 - nu).
            var spring = new SpringTO
            {
                SpringBehaviour = SimplePlasticBehaviourEnum.HYPERBOLIC, BaseShape = SpringBaseShapeEnum.RECTANGULAR,
                BaseWidth = new PhysicalLength(2), BaseLength = new PhysicalLength(2),
                BaseGinit = new PhysicalPressure(10000), BasePoissonRatio = new PhysicalPure(0.3),
                BaseQcritical = new PhysicalPressure(100), BaseQultimate = new PhysicalPressure(150), BaseYcritical = new PhysicalLength(0.01),
            };
            var viewModel = new SpringPropertyViewModel { SpringTO = spring };

            // Design pressure raised to the asymptote q k / (k - q A / y) = 263.4, times the area.
            viewModel.EstimateVerticalDataKiCommand.Execute(null);
            Assert.Equal(64479, spring.BaseKinit.Value);
            Assert.Equal(1054, spring.BasePlimit.Value);

            // From the ultimate pressure: k = qd qu / (qu - qd) / y per unit area, limit qu A.
            viewModel.EstimateVerticalDataQu_ultCommand.Execute(null);
            Assert.Equal(120000, spring.BaseKinit.Value);
            Assert.Equal(600, spring.BasePlimit.Value);
        }
    }
}
