/*
 * Area-per-unit quantity: PhysicalBase tagged AREA_PER_UNIT, with an optional value and no extra
 * behaviour.
 */
namespace ParatiePlusModel.Model.PhysicalQuantities
{
    public class PhysicalAreaPerUnit : PhysicalBase
    {
        public PhysicalAreaPerUnit() : base() { }

        public PhysicalAreaPerUnit(double? value) : base(value) { }

        public override PhysicalTypeEnum Type => PhysicalTypeEnum.AREA_PER_UNIT;
    }
}
