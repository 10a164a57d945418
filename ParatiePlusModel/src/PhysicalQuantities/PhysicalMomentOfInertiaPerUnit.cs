/*
 * Moment-of-inertia-per-unit quantity: PhysicalBase tagged MOMENT_OF_INERTIA_PER_UNIT, with an
 * optional value and no extra behaviour.
 */
namespace ParatiePlusModel.Model.PhysicalQuantities
{
    public class PhysicalMomentOfInertiaPerUnit : PhysicalBase
    {
        public PhysicalMomentOfInertiaPerUnit() : base() { }

        public PhysicalMomentOfInertiaPerUnit(double? value) : base(value) { }

        public override PhysicalTypeEnum Type => PhysicalTypeEnum.MOMENT_OF_INERTIA_PER_UNIT;
    }
}
