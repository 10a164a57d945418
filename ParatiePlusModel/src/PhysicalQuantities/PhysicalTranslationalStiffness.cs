/*
 * Translational stiffness quantity tagged TRANSLATIONAL_STIFFNESS. Clone copies only Value, so the
 * copy equals the original under == only when the original records no unit system.
 */
namespace ParatiePlusModel.Model.PhysicalQuantities
{
    public class PhysicalTranslationalStiffness : PhysicalBase
    {
        public PhysicalTranslationalStiffness() : base() { }

        public PhysicalTranslationalStiffness(double? value) : base(value) { }

        public override PhysicalTypeEnum Type => PhysicalTypeEnum.TRANSLATIONAL_STIFFNESS;

        public PhysicalTranslationalStiffness Clone()
        {
            return new PhysicalTranslationalStiffness(Value);
        }
    }
}
