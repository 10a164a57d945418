/*
 * Percentage quantity tagged PERCENTAGE. A plain double converts implicitly into a new instance,
 * so a value such as 50.0 can be assigned wherever a PhysicalPercentage is expected.
 */
namespace ParatiePlusModel.Model.PhysicalQuantities
{
    public class PhysicalPercentage : PhysicalBase
    {
        public PhysicalPercentage() : base() { }
        public PhysicalPercentage(double? value) : base(value) { }
        public override PhysicalTypeEnum Type
        {
            get
            {
                return PhysicalTypeEnum.PERCENTAGE;
            }
        }
        public static implicit operator PhysicalPercentage(double d) => new PhysicalPercentage(d);
    }
}
