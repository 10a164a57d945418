namespace ParatiePlusModel.Model.PhysicalQuantities
{
    public enum PhysicalTypeEnum
    {
        /// <summary>
        /// UNKNOWN is zero, so a quantity without a declared kind reads as unknown.
        /// </summary>
        UNKNOWN,

        PRESSURE,

        /// <summary>
        /// Specific weight
        /// </summary>
        UNIT_WEIGHT,

        /// <summary>
        /// Base dimension
        /// </summary>
        FORCE,

        /// <summary>
        /// Line unit Forces
        /// </summary>
        FORCE_PER_UNIT,

        MOMENT,

        /// <summary>
        /// Line unit Moments
        /// </summary>
        MOMENT_PER_UNIT,

        ENERGY,

        PURE,

        LENGTH,

        AREA,

        VOLUME,

        ANGLE,

        VELOCITY,

        /// <summary>
        /// Hydraulic permeability
        /// </summary>
        PERMEABILITY_COEFFICIENT,

        /// <summary>
        /// Hydraulic flow
        /// </summary>
        FLOW,

        LINEAR_THERMAL_EXPANSION,

        /// <summary>
        /// LOAD is a separate member from FORCE, so code that matches one will not match the other.
        /// </summary>
        LOAD,

        /// <summary>
        /// Geometric inertia
        /// </summary>
        MOMENT_OF_INERTIA,

        SECTION_MODULUS,

        PLASTIC_MODULUS,

        TORSIONAL_CONSTANT,

        WARPING_CONSTANT,

        MOMENT_OF_INERTIA_PER_UNIT,

        ACCELERATION,

        ROTATION_STIFFNESS,

        SECTION_MODULUS_PER_UNIT,

        AREA_PER_UNIT,

        FLOW_PER_UNIT,

        MASS_PER_UNIT,

        MASS_DENSITY,

        TRANSLATIONAL_STIFFNESS,

        TIME,

        /// <summary>
        /// Values follow declaration order, so inserting a member shifts every number after it.
        /// </summary>
        PERCENTAGE
    }
}
