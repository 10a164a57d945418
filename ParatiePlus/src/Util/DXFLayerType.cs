/*
 * Roles a DXF layer can be given; SKIP is the default zero value.
 */
namespace ParatiePlus.Util
{
    public enum DXFLayerType
    {
        SKIP
        , WATER
        , SOIL_SURFACE
        , SLIP_SURFACE
        , SOIL_LAYER
    }
}
