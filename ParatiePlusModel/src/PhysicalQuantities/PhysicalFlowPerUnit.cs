/*
 * Flow-per-unit quantity: PhysicalBase tagged FLOW_PER_UNIT, with an optional value and no extra
 * behaviour.
 */
namespace ParatiePlusModel.Model.PhysicalQuantities
{
    public class PhysicalFlowPerUnit : PhysicalBase
    {
        public PhysicalFlowPerUnit() : base() { }

        public PhysicalFlowPerUnit(double? value) : base(value) { }

        public override PhysicalTypeEnum Type => PhysicalTypeEnum.FLOW_PER_UNIT;
    }
}
