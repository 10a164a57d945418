/*
 * Velocity quantity: PhysicalBase tagged VELOCITY, with an optional value and no behaviour of its
 * own.
 */
namespace ParatiePlusModel.Model.PhysicalQuantities
{
    public class PhysicalVelocity : PhysicalBase
    {
        public PhysicalVelocity() : base() { }

        public PhysicalVelocity(double? value) : base(value) { }

        public override PhysicalTypeEnum Type => PhysicalTypeEnum.VELOCITY;
    }
}
