/*
 * Two contact algorithms; LAGRANGE is 0 and so the default value.
 */
namespace ParatiePlusModel.Model.ModelObject
{
    public enum ContactAlgorithmTypeEnum
    {
        LAGRANGE,

        PENALTY
    }
}
