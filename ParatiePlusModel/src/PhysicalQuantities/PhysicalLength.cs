/*
 * Length quantity: PhysicalBase tagged LENGTH, with an optional value and no behaviour of its own.
 */
namespace ParatiePlusModel.Model.PhysicalQuantities
{
    public class PhysicalLength : PhysicalBase
    {
        public PhysicalLength() : base() { }

        public PhysicalLength(double? value) : base(value) { }

        public override PhysicalTypeEnum Type => PhysicalTypeEnum.LENGTH;
    }
}
