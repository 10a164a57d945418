/*
 * Lists six soil models for scripting; DataContract and EnumMember make DataContractSerializer
 * write each member as its Value string instead of its name, and each LocalizedDescription key in
 * EnumDescriptionRes supplies display text through the type converter.
 */
using ParatiePlusLocalization;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace ParatiePlusModel.Model.ModelObject
{
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    [DataContract]
    public enum FLACScriptSoilModelEnum
    {
        /// <summary>
        /// The Value string, not the member name, appears in serialized data, so changing a Value
        /// stops data holding the old string from reading back as this member.
        /// </summary>
        [EnumMember(Value = "plastic_hardening"), LocalizedDescription("PlasticHardening", typeof(EnumDescriptionRes))]
        PLASTIC_HARDENING = 0,

        [EnumMember(Value = "Mohr_Coulomb"), LocalizedDescription("MohrCoulomb", typeof(EnumDescriptionRes))]
        MOHR_COULOMB,

        [EnumMember(Value = "modified_clamclay"), LocalizedDescription("ModifiedCamClay", typeof(EnumDescriptionRes))]
        MODIFIED_CAMCLAY,

        [EnumMember(Value = "soft_soil"), LocalizedDescription("SoftSoil", typeof(EnumDescriptionRes))]
        SOFT_SOIL,

        [EnumMember(Value = "elastic"), LocalizedDescription("Elastic", typeof(EnumDescriptionRes))]
        ELASTIC,

        /// <summary>
        /// Inherit from upper node
        /// </summary>
        [EnumMember(Value = "inherit"), LocalizedDescription("Inherit", typeof(EnumDescriptionRes))]
        INHERIT
    }
}
