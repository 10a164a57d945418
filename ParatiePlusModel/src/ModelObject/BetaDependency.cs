/*
 * Three beta dependency options; ALWAYS, at 0, is the default value.
 */
namespace ParatiePlusModel.Model.ModelObject
{
    public enum BetaDependency
    {
        ALWAYS,

        NEVER,

        CONSERVATIVE
    }
}
