/*
 * Permeability coefficient quantity tagged PERMEABILITY_COEFFICIENT. Clone copies only Value, so
 * the copy equals the original under == only when the original records no unit system.
 */
namespace ParatiePlusModel.Model.PhysicalQuantities
{
    public class PhysicalPermeabilityCoefficient : PhysicalBase
    {
        public PhysicalPermeabilityCoefficient() : base() { }

        public PhysicalPermeabilityCoefficient(double? value) : base(value) { }

        public override PhysicalTypeEnum Type => PhysicalTypeEnum.PERMEABILITY_COEFFICIENT;

        public PhysicalPermeabilityCoefficient Clone()
        {
            return new PhysicalPermeabilityCoefficient(Value);
        }
    }
}
