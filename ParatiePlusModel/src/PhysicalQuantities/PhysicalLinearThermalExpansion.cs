/*
 * Linear thermal expansion quantity: PhysicalBase tagged LINEAR_THERMAL_EXPANSION, with an
 * optional value and no extra behaviour.
 */
namespace ParatiePlusModel.Model.PhysicalQuantities
{
    public class PhysicalLinearThermalExpansion : PhysicalBase
    {
        public PhysicalLinearThermalExpansion() : base() { }

        public PhysicalLinearThermalExpansion(double? value) : base(value) { }

        public override PhysicalTypeEnum Type => PhysicalTypeEnum.LINEAR_THERMAL_EXPANSION;
    }
}
