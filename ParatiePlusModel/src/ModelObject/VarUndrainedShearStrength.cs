/*
 * Undrained shear strength given as a pressure at the top plus a depth gradient in unit-weight
 * units.
 */
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model.ModelObject
{
    public class VarUndrainedShearStrength
    {
        public VarUndrainedShearStrength() { }

        public PhysicalPressure TopValue { get; set; }
        public PhysicalUnitWeight DepthGradient { get; set; }

    }
}
