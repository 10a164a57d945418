/*
 * Angle quantity tagged ANGLE that can copy its value into a new instance and convert itself to
 * radians.
 */
using System;

namespace ParatiePlusModel.Model.PhysicalQuantities
{
    /// <summary>
    /// Angle
    /// </summary>
    public class PhysicalAngle : PhysicalBase
    {
        public PhysicalAngle() : base() { }

        public PhysicalAngle(double? value) : base(value) { }

        public override PhysicalTypeEnum Type => PhysicalTypeEnum.ANGLE;

        /// <summary>
        /// Copies only Value, so the copy's recorded unit system is null.
        /// </summary>
        public PhysicalAngle Clone()
        {
            return new PhysicalAngle(Value);
        }

        /// <summary>
        /// Converts using Environment.CurrentUomSystem, not UomSystemOfStoredValue.
        /// </summary>
        public double ToRadiant()
        {
            return UomSystem.ConvertAngleToRadian(this, Environment.CurrentUomSystem);
        }
    }
}
