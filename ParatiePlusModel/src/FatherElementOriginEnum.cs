/*
 * Lists origin kinds in two groups marked by inline headings: nine leader members valued 0 to 8,
 * then five measure members valued 9 to 13, so adding or moving a member shifts the values of
 * every member after it.
 */
using ParatiePlusLocalization;

namespace ParatiePlusModel.Model
{
    public enum FatherElementOriginEnum
    {
        //Leaders
        LEADER_ONE_DIM_ELEMENT_POSITION,
        LEADER_TIEBACK_FOUNDATION_MIDPOINT,
        LEADER_RAKER_MIDPOINT,
        LEADER_SLAB_MIDSPAN,
        LEADER_STRUT_MIDSPAN,
        LEADER_WALL_ELEMENT_MIDPOINT,
        LEADER_REINFORCEMENT_LEFT_OR_CIRC_REBARS,
        LEADER_REINFORCEMENT_RIGHT_REBARS,
        LEADER_RINFORCEMENT_SHEAR_REBARS,

        //Measures
        MEASURE_TIEBACK_FOUNDATION,
        MEASURE_TIEBACK_FREELENGTH,
        MEASURE_WALL_ELEMENT_TOP_BOTTOM,
        MEASURE_STRUT_OR_SLAB_LENGTH,
        MEASURE_SURCHARGE_WIDTH
    }
}
