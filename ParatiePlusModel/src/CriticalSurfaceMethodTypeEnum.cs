/*
 * Lists four ways to define the critical surface, valued 0 to 3.
 */
namespace ParatiePlusModel.Model
{
    public enum CriticalSurfaceMethodTypeEnum
    {
        CENTER_RADIUS,

        INTERVALS,

        ITERATIVE_SEARCH_GRID,

        POLYLINE
    }
}
