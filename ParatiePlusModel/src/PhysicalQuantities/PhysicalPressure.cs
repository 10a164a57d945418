/*
 * Pressure quantity tagged PRESSURE. Clone copies only Value, so the new instance records no unit
 * system even when the original does.
 */
namespace ParatiePlusModel.Model.PhysicalQuantities
{
    public class PhysicalPressure : PhysicalBase
    {
        public PhysicalPressure() : base() { }

        public PhysicalPressure(double? value) : base(value) { }

        public override PhysicalTypeEnum Type => PhysicalTypeEnum.PRESSURE;

        public PhysicalPressure Clone()
        {

            return new PhysicalPressure(Value);

        }
    }
}
