/*
 * Warping constant quantity: PhysicalBase tagged WARPING_CONSTANT, with an optional value and no
 * extra behaviour.
 */
namespace ParatiePlusModel.Model.PhysicalQuantities
{
    public class PhysicalWarpingConstant : PhysicalBase
    {
        public PhysicalWarpingConstant() : base() { }

        public PhysicalWarpingConstant(double? value) : base(value) { }

        public override PhysicalTypeEnum Type => PhysicalTypeEnum.WARPING_CONSTANT;
    }
}
