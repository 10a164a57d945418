/*
 * Concrete design codes; NONE is 0, so a default value selects no code.
 */
namespace ParatiePlusModel.Model.ModelObject
{
    public enum ConcreteDesignDominium
    {
        NONE,

        EC2,

        NTC,

        ACI,

        BS8110
    }
}
