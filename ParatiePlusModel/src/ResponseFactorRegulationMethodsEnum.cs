/*
 * Four regulation choices, from Eurocode at 0 to Other at 3.
 */
namespace ParatiePlusModel.Model
{
    public enum ResponseFactorRegulationMethodsEnum
    {
        Eurocode,
        Ntc,
        Ntc2008,
        Other,
    }
}
