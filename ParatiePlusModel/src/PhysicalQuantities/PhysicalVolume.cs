/*
 * Volume quantity: PhysicalBase tagged VOLUME, with an optional value and no behaviour of its own.
 */
namespace ParatiePlusModel.Model.PhysicalQuantities
{
    public class PhysicalVolume : PhysicalBase
    {
        public PhysicalVolume() : base() { }

        public PhysicalVolume(double? value) : base(value) { }

        public override PhysicalTypeEnum Type => PhysicalTypeEnum.VOLUME;
    }
}
