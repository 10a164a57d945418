/*
 * Mass density quantity tagged MASS_DENSITY. Clone copies only Value, so the new instance records
 * no unit system even when the original does.
 */
namespace ParatiePlusModel.Model.PhysicalQuantities
{
    public class PhysicalMassDensity : PhysicalBase
    {
        public PhysicalMassDensity() : base() { }

        public PhysicalMassDensity(double? value) : base(value) { }

        public override PhysicalTypeEnum Type => PhysicalTypeEnum.MASS_DENSITY;

        public PhysicalMassDensity Clone()
        {
            return new PhysicalMassDensity(Value);
        }
    }
}
