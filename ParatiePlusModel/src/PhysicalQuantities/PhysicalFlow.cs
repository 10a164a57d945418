/*
 * Flow quantity: PhysicalBase tagged FLOW, with an optional value and no behaviour of its own.
 */
namespace ParatiePlusModel.Model.PhysicalQuantities
{
    public class PhysicalFlow : PhysicalBase
    {
        public PhysicalFlow() : base() { }

        public PhysicalFlow(double? value) : base(value) { }

        public override PhysicalTypeEnum Type => PhysicalTypeEnum.FLOW;
    }
}
