/*
 * Rotation stiffness quantity: PhysicalBase tagged ROTATION_STIFFNESS, holding an optional value
 * and adding no behaviour.
 */
namespace ParatiePlusModel.Model.PhysicalQuantities
{
    public class PhysicalRotationStiffness : PhysicalBase
    {
        public PhysicalRotationStiffness() : base() { }

        public PhysicalRotationStiffness(double? value) : base(value) { }

        public override PhysicalTypeEnum Type => PhysicalTypeEnum.ROTATION_STIFFNESS;
    }
}
