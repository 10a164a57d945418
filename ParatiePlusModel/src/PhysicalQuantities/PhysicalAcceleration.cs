/*
 * Acceleration quantity: PhysicalBase tagged ACCELERATION, with an optional value and no behaviour
 * of its own.
 */
namespace ParatiePlusModel.Model.PhysicalQuantities
{
    public class PhysicalAcceleration : PhysicalBase
    {
        public PhysicalAcceleration() : base() { }

        public PhysicalAcceleration(double? value) : base(value) { }

        public override PhysicalTypeEnum Type => PhysicalTypeEnum.ACCELERATION;
    }
}
