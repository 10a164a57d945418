/*
 * Plastic modulus quantity: PhysicalBase tagged PLASTIC_MODULUS, with an optional value and no
 * behaviour of its own.
 */
namespace ParatiePlusModel.Model.PhysicalQuantities
{
    public class PhysicalPlasticModulus : PhysicalBase
    {
        public PhysicalPlasticModulus() : base() { }

        public PhysicalPlasticModulus(double? value) : base(value) { }

        public override PhysicalTypeEnum Type => PhysicalTypeEnum.PLASTIC_MODULUS;
    }
}
