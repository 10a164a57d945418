/*
 * Three soil layer geometries; HORIZONTAL is 0 and so the default value.
 */
namespace ParatiePlusModel.Model
{
    public enum SoilLayerTypeEnum
    {
        HORIZONTAL,

        POLYLINE,

        LENS
    }
}
