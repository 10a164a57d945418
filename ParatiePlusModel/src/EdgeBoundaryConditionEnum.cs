/*
 * Two edge boundary conditions; HYDROSTATIC, at 0, is the default value.
 */
namespace ParatiePlusModel.Model
{
    public enum EdgeBoundaryConditionEnum
    {
        HYDROSTATIC,
        SYMMETRIC
    }
}
