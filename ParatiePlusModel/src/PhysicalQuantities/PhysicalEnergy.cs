/*
 * Energy quantity: PhysicalBase tagged ENERGY, holding an optional value and adding no behaviour.
 */
namespace ParatiePlusModel.Model.PhysicalQuantities
{
    public class PhysicalEnergy : PhysicalBase
    {
        public PhysicalEnergy() : base() { }

        public PhysicalEnergy(double? value) : base(value) { }

        public override PhysicalTypeEnum Type => PhysicalTypeEnum.ENERGY;
    }
}
