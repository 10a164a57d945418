/*
 * Holds one member, NONE, with value 0, which is also the default of the type.
 */
namespace ParatiePlusModel.Model.ModelObject
{
    public enum GeosyntheticsSafetyCode
    {
        NONE,
    }
}
