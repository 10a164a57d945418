/*
 * Unit weight quantity: PhysicalBase tagged UNIT_WEIGHT, holding an optional value and adding no
 * behaviour of its own.
 */
namespace ParatiePlusModel.Model.PhysicalQuantities
{
    /// <summary>
    /// Unit Weight
    /// </summary>
    public class PhysicalUnitWeight : PhysicalBase
    {
        public PhysicalUnitWeight() : base() { }

        public PhysicalUnitWeight(double? value) : base(value) { }

        public override PhysicalTypeEnum Type => PhysicalTypeEnum.UNIT_WEIGHT;
    }
}
