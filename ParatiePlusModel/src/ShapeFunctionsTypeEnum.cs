/*
 * Two shape function types; CONSTANT is 0 and so the default value.
 */
namespace ParatiePlusModel.Model
{
    public enum ShapeFunctionsTypeEnum
    {
        CONSTANT,
        SINUSOIDAL
    }
}
