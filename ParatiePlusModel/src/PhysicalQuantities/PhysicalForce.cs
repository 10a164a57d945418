/*
 * Force quantity: PhysicalBase tagged FORCE, with an optional value and no behaviour of its own.
 */
namespace ParatiePlusModel.Model.PhysicalQuantities
{
    public class PhysicalForce : PhysicalBase
    {
        public PhysicalForce() : base() { }

        public PhysicalForce(double? value) : base(value) { }

        public override PhysicalTypeEnum Type => PhysicalTypeEnum.FORCE;
    }
}
