/*
 * Moment quantity: PhysicalBase tagged MOMENT, holding an optional value and adding no behaviour.
 */
namespace ParatiePlusModel.Model.PhysicalQuantities
{
    /// <summary>
    /// Momento
    /// </summary>
    public class PhysicalMoment : PhysicalBase
    {
        public PhysicalMoment() : base() { }

        public PhysicalMoment(double? value) : base(value) { }

        public override PhysicalTypeEnum Type => PhysicalTypeEnum.MOMENT;
    }
}
