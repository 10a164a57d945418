namespace ParatieAnalysis.Result
{
    public enum Side
    {
        UNKNOWN = 0,
        LEFT = 1,
        RIGHT = 2
    }
    /// <summary>
    /// Negative values mark soil states and zero and one the remaining states; code may test signs,
    /// so keep the numbers as they are.
    /// </summary>
    public enum SoilStateEnum
    {
        C_WATER = -5,
        WATER = -4,
        REMOVED = -3,
        PASSIVE = -2,
        ACTIVE = -1,
        V_C = 0,
        UL_RL = 1,
    }
    public enum EnumSign
    {
        POSITIVE = 0,
        NEGATIVE = 1
    }
    /// <summary>
    /// Values are explicit and are likely used as indices or stored codes, so existing numbers must
    /// not change.
    /// </summary>
    public enum ResultType
    {
        NONE = -1,
        DISPLACEMENT = 0, // Displacement X
        /// <summary>
        /// YDISPLACEMENT shares value 0 with DISPLACEMENT, so the two cannot be told apart by
        /// value, and converting 0 to a name yields only one of them.
        /// </summary>
        YDISPLACEMENT = 0, // Displacement Y
        BEAM_MOMENT = 1, // Bending Moment
        BEAM_SHEAR = 2, // Shear
        BEAM_HOOP_FORCE = 3, // Hoop Forces
        WIRE = 4, // Wire/ Strut results
        ELPL = 5, // ELPL
        SLAB = 6, // Slabs GT
        SOIL_SIGMAV = 7, // Vert. Eff. Stress
        SOIL_SIGMAH = 8, // Horr. Eff. Stress
        SOIL_PORE = 9, // Pore pressure
        SOIL_GRADIENT = 10, // Gradient
        SOIL_USTAR = 11, // Ustar
        SOIL_FORCE = 12, // Force on diaf.
        SOIL_EDISPL = 13, // Elastic wall displ.
        SOIL_STATE = 14, // Wall state
        SOIL_KA = 15, // Ka
        SOIL_KP = 16, // Kp
        SOIL_COHESION = 17, // Cohesion
        SOIL_PEQ = 18, // Pq
        SOIL_SU_A = 19, // Active Undrained Sh. St.
        SOIL_SU_P = 20, // Passive Undrained Sh. St.
        SOIL_ADHESION = 21, // Skin Friction
        SOIL_APPCOHE_A = 22, // Active App. Cohesion
        SOIL_APPCOHE_P = 23, // Passive App. Cohesion
        SOIL_EFF_SIGMAV = 24, // Effective Sv
        SOIL_EFF_SIGMAH = 25, // Effective Sh

        /// <summary>
        /// Slab results follow the soil results starting at 26; SLAB_SHEAR and SLAB_MOMENT are
        /// added later at 43 and 44 beside the per-side A and B values.
        /// </summary>
        SLAB_SHEAR_A = 26, // Slab shear a
        SLAB_SHEAR_B = 27, // Slab shear B
        SLAB_MOMENT_A = 28, // Slab Moment a
        SLAB_MOMENT_B = 29, // Slab Moment b
        SLAB_AXIAL = 30, // Axial
        SLAB_SURCHARGE = 31, // Surcharge
        SLAB_XQ1 = 32, // Distance of boundary q1
        SLAB_XQ2 = 33, // Distance of boundary q2
        SLAB_Q1 = 34, // Input value q1
        SLAB_Q2 = 35, // Input value q2

        ONE_LEG_MOMENT = 36, // One leg bending mom
        ONE_LEG_SHEAR = 37, // One leg shear

        AXIAL_LEFT_LEG = 38, // axial left leg
        AXIAL_RIGHT_LEG = 39, // axial right leg

        CWALL_MOMENT = 40, // bending moment c wall
        JOINT_UNIT_SHEAR_FORCE = 41, // Joint Unit Result Shear Force
        JOINT_PLASTIC_DEFORMATION = 42, // Joint Unit Result Bending Plastic Deformation
        SLAB_SHEAR = 43, // Slab shear
        SLAB_MOMENT = 44, // Slab moment
        /// <summary>
        /// Values 45 to 55 are envelope results, each checked against its own capacity.
        /// </summary>
        ENVELOPE_RATIO_MOMENT_CAVER = 45, // Envelope Ratio Moment Caver Allin
        ENVELOPE_RATIO_SHEAR_CAVER = 46, // Envelope Ratio Shear Caver Allin
        ENVELOPE_MOMENT_CAPACITY_CAVER = 47, // Envelope Bending Capacity Caver Allin
        ENVELOPE_SHEAR_CAPACITY_CAVER = 48, // Envelope Shear Capacity Caver Allin
        ENVELOPE_CRACK_WIDTH = 49, // Envelope Crack Width
        ENVELOPE_RATIO_CONCRETE = 50, // Envelope Maximum Compression Stress in Concrete
        ENVELOPE_RATIO_REBAR = 51, // Envelope Maximum Axial Strength Ratio in Rebars
        ENVELOPE_RATIO_MOMENT_STEELWORLD = 52, // Envelope Ratio Moment Steel World
        ENVELOPE_RATIO_SHEAR_STEELWORLD = 53, // Envelope Ratio Shear Steel World
        ENVELOPE_MOMENT_CAPACITY_STEELWORLD = 54, // Envelope Bending Capacity Steel World
        ENVELOPE_SHEAR_CAPACITY_STEELWORLD = 55, // Envelope Shear Capacity Steel World

        SETTLEMENT = 56, // settlement

        SLICE_FORCE = 57, // slice force
        SLICE_STRESS = 58, // slice stress

        /// <summary>
        /// The comma sits at the start of the next line; an entry added after BEAM_AXIAL needs a
        /// comma between them.
        /// </summary>
        BEAM_AXIAL = 59 // Axial Forces
        , ZDISPLACEMENT = 60, // Displacement Z

        /// <summary>
        /// Values 61 to 67 are extra soil results added after the displacement in Z.
        /// </summary>
        SOIL_ZTAU = 61, // Tangential Forces
        SOIL_EVC = 62, // Vert Curr
        SOIL_EUR = 63, // Vert Unl
        SOIL_KVC = 64, // Horr Curr
        SOIL_KUR = 65, // Horr Unl

        SOIL_EU = 66, //  s/SOIL_EL_VCR_12_NFN_Active_Above_GW sv sh
        SOIL_KU = 67, //  s/SOIL_BENET_Active_Above_GW_2006 sv sh

        SUM_STEEL_SPANS_BUCKLING_RATIO = 68,
        SUM_STEEL_SPANS_LATERAL_BUCKLING_RATIO = 69,
        BASE_EQUIVALENT_SLIP_SAFETY_FACTOR = 70,
        BASE_EQUIVALENT_SLIP_ANCHORAGE_LENGTH_FACTOR = 71,
        LIFT_OFF_MYELD = 72,
        LIFT_OFF_UPLIFT_SAFETY = 73,
    }
}
