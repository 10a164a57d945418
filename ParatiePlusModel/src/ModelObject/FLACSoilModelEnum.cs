/*
 * Lists five soil models with display keys in SoilPropertyRes; names and values 0 to 4 match the
 * first five members of FLACScriptSoilModelEnum, so an integer cast between the two maps like to
 * like.
 */
using ParatiePlusLocalization;
using System.ComponentModel;

namespace ParatiePlusModel.Model.ModelObject
{
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum FLACSoilModelEnum
    {
        [LocalizedDescription("EnumPlasticHard", typeof(SoilPropertyRes))]
        PLASTIC_HARDENING = 0,

        [LocalizedDescription("EnumMohrCoulomb", typeof(SoilPropertyRes))]
        MOHR_COULOMB,

        [LocalizedDescription("EnumModifiedCamClay", typeof(SoilPropertyRes))]
        MODIFIED_CAMCLAY,

        [LocalizedDescription("EnumSoftSoil", typeof(SoilPropertyRes))]
        SOFT_SOIL,

        [LocalizedDescription("EnumElastic", typeof(SoilPropertyRes))]
        ELASTIC,
    }
}
