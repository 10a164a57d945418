/*
 * Moment of inertia quantity: PhysicalBase tagged MOMENT_OF_INERTIA, holding an optional value and
 * adding no behaviour of its own.
 */
namespace ParatiePlusModel.Model.PhysicalQuantities
{
    /// <summary>
    /// Inertia Moment
    /// </summary>
    public class PhysicalMomentOfInertia : PhysicalBase
    {
        public PhysicalMomentOfInertia() : base() { }

        public PhysicalMomentOfInertia(double? value) : base(value) { }

        public override PhysicalTypeEnum Type => PhysicalTypeEnum.MOMENT_OF_INERTIA;
    }
}
