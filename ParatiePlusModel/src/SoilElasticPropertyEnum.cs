/*
 * Four elastic property options; UNDEFINED is 0, so an unset value reads UNDEFINED.
 */
namespace ParatiePlusModel.Model
{
    public enum SoilElasticPropertyEnum
    {
        UNDEFINED,

        CONSTANT_MODULI,

        VARIABLE_MODULI,

        WINKLER_CONSTANTS
    }

}
