/*
 * Section-modulus-per-unit quantity: PhysicalBase tagged SECTION_MODULUS_PER_UNIT, with an
 * optional value and no extra behaviour.
 */
namespace ParatiePlusModel.Model.PhysicalQuantities
{
    public class PhysicalSectionModulusPerUnit : PhysicalBase
    {
        public PhysicalSectionModulusPerUnit() : base() { }

        public PhysicalSectionModulusPerUnit(double? value) : base(value) { }

        public override PhysicalTypeEnum Type => PhysicalTypeEnum.SECTION_MODULUS_PER_UNIT;
    }
}
