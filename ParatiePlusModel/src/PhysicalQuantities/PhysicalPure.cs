namespace ParatiePlusModel.Model.PhysicalQuantities
{
    /// <summary>
    /// adimensional quantity. This class may be used for Safety Factor.
    /// </summary>
    public class PhysicalPure : PhysicalBase
    {
        public PhysicalPure() : base() { }
        public PhysicalPure(double? value) : base(value) { }
        /// <summary>
        /// PURE type. Its label comes from UomSystem like other quantities, and the value is stored
        /// unconverted.
        /// </summary>
        public override PhysicalTypeEnum Type => PhysicalTypeEnum.PURE;
    }
}
