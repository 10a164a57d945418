/*
 * Three building materials; CONCRETE is 0 and so the default value.
 */
namespace ParatiePlusModel.Model.ModelObject
{
    public enum BuildingMaterialEnum
    {
        CONCRETE,

        STEEL_BEAM_AND_DECK,

        TIMBER
    }
}
