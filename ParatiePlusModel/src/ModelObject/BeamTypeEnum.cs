/*
 * Three beam kinds; IBeam is 0 and so the default value.
 */
namespace ParatiePlusModel.Model.ModelObject
{
    public enum BeamTypeEnum
    {
        IBeam,
        CBeam,
        OBeam
    }
}
