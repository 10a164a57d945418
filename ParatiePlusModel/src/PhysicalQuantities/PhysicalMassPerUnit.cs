/*
 * Mass-per-unit quantity tagged MASS_PER_UNIT. Clone copies only Value, so the new instance
 * records no unit system even when the original does.
 */
namespace ParatiePlusModel.Model.PhysicalQuantities
{
    public class PhysicalMassPerUnit : PhysicalBase
    {
        public PhysicalMassPerUnit() : base() { }

        public PhysicalMassPerUnit(double? value) : base(value) { }

        public override PhysicalTypeEnum Type => PhysicalTypeEnum.MASS_PER_UNIT;

        public PhysicalMassPerUnit Clone()
        {
            return new PhysicalMassPerUnit(Value);
        }
    }
}
