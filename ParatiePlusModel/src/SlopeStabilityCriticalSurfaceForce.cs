/*
 * Four critical surface force options, valued 0 to 3 in declaration order.
 */
namespace ParatiePlusModel.Model
{
    public enum SlopeStabilityCriticalSurfaceForce
    {
        EI,

        XI,

        SM,

        NP
    }
}
