/*
 * Section modulus quantity: PhysicalBase tagged SECTION_MODULUS, with an optional value and no
 * behaviour of its own.
 */
namespace ParatiePlusModel.Model.PhysicalQuantities
{
    public class PhysicalSectionModulus : PhysicalBase
    {
        public PhysicalSectionModulus() : base() { }

        public PhysicalSectionModulus(double? value) : base(value) { }

        public override PhysicalTypeEnum Type => PhysicalTypeEnum.SECTION_MODULUS;
    }
}
