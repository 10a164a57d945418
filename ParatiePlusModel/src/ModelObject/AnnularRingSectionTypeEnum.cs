/*
 * Four annular ring section shapes, matching WalerSectionTypeEnum name for name and in order.
 */
namespace ParatiePlusModel.Model.ModelObject
{
    public enum AnnularRingSectionTypeEnum
    {
        RECTANGULAR,
        CC,
        H,
        HH
    }
}
