/*
 * Names the stress-strain law kinds; BILINEAR and LINEAR_RECTANGLE both equal 4, so they compare
 * equal.
 */
namespace CAPver.Materials
{
    public enum StressStrainLawType
    {
        NONE,
        LINEAR = 1,
        LINEAR_NO_COMPRESSION,
        LINEAR_NO_TENSION,
        BILINEAR,
        LINEAR_RECTANGLE = 4,
        HARDENING_BILINEAR,
        PARABOLIC_RECTANGLE,
        STRESS_BLOCK,
        N_METHOD
    }
}
