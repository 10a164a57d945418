/*
 * Load quantity tagged LOAD. Clone copies only Value and leaves the copy's recorded unit system
 * null.
 */
using System;

namespace ParatiePlusModel.Model.PhysicalQuantities
{
    public class PhysicalLoad : PhysicalBase
    {
        public PhysicalLoad() : base() { }

        public PhysicalLoad(double? value) : base(value) { }

        public override PhysicalTypeEnum Type => PhysicalTypeEnum.LOAD;

        public PhysicalLoad Clone()
        {
            return new PhysicalLoad(Value);
        }
    }
}
