/*
 * Force-per-unit quantity tagged FORCE_PER_UNIT. Clone copies only Value, so the copy equals the
 * original under == only when the original records no unit system.
 */
using System;

namespace ParatiePlusModel.Model.PhysicalQuantities
{
    public class PhysicalForcePerUnit : PhysicalBase
    {
        public PhysicalForcePerUnit() : base() { }

        public PhysicalForcePerUnit(double? value) : base(value) { }

        public override PhysicalTypeEnum Type => PhysicalTypeEnum.FORCE_PER_UNIT;

        public PhysicalForcePerUnit Clone()
        {
            return new PhysicalForcePerUnit(Value);
        }
    }
}
