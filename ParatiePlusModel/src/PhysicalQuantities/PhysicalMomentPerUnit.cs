/*
 * Moment-per-unit quantity tagged MOMENT_PER_UNIT. Clone copies only Value, so the new instance
 * records no unit system even when the original does.
 */
namespace ParatiePlusModel.Model.PhysicalQuantities
{
    public class PhysicalMomentPerUnit : PhysicalBase
    {
        public PhysicalMomentPerUnit() : base() { }

        public PhysicalMomentPerUnit(double? value) : base(value) { }

        public override PhysicalTypeEnum Type => PhysicalTypeEnum.MOMENT_PER_UNIT;

        public PhysicalMomentPerUnit Clone()
        {
            return new PhysicalMomentPerUnit(Value);
        }
    }
}
