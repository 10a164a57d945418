/*
 * Torsional constant quantity: PhysicalBase tagged TORSIONAL_CONSTANT, holding an optional value
 * and adding no behaviour.
 */
namespace ParatiePlusModel.Model.PhysicalQuantities
{
    public class PhysicalTorsionalConstant : PhysicalBase
    {
        public PhysicalTorsionalConstant() : base() { }

        public PhysicalTorsionalConstant(double? value) : base(value) { }

        public override PhysicalTypeEnum Type => PhysicalTypeEnum.TORSIONAL_CONSTANT;
    }
}
