/*
 * Time quantity: PhysicalBase tagged TIME, with an optional value and no behaviour of its own.
 */
namespace ParatiePlusModel.Model.PhysicalQuantities
{
    public class PhysicalTime : PhysicalBase
    {
        public PhysicalTime() : base() { }

        public PhysicalTime(double? value) : base(value) { }

        public override PhysicalTypeEnum Type => PhysicalTypeEnum.TIME;
    }
}
