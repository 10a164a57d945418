/*
 * Area quantity: PhysicalBase tagged AREA, holding an optional value and adding nothing else.
 */
namespace ParatiePlusModel.Model.PhysicalQuantities
{
    public class PhysicalArea : PhysicalBase
    {
        public PhysicalArea() : base() { }

        public PhysicalArea(double? value) : base(value) { }

        public override PhysicalTypeEnum Type => PhysicalTypeEnum.AREA;
    }
}
