/*
 * Two lagging materials; CONCRETE is 0 and so the default value.
 */
namespace ParatiePlusModel.Model
{
    public enum LaggingMaterialTypeEnum
    {
        CONCRETE,

        WOOD
    }
}
