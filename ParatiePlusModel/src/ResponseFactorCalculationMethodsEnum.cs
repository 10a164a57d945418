/*
 * Two response factor calculation methods; MANUAL is 0 and so the default value.
 */
namespace ParatiePlusModel.Model
{
    public enum ResponseFactorCalculationMethodsEnum
    {
        MANUAL,
        BY_FORMULA,
    }

}
