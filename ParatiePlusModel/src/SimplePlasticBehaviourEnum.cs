/*
 * Two simple plastic behaviours; BILINEAR is 0 and so the default value.
 */
namespace ParatiePlusModel.Model
{
    public enum SimplePlasticBehaviourEnum
    {
        BILINEAR,

        HYPERBOLIC
    }
}
