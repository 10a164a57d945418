/*
 * Lists four friction delta choices, each tagged with a LocalizedDescription key in
 * AnalysisPropertyRes; the TypeConverter attribute makes System.ComponentModel return
 * EnumDescriptionTypeConverter as the converter for this type.
 */
using ParatiePlusLocalization;
using System.ComponentModel;

namespace ParatiePlusModel.Model.ModelObject
{
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum DeltaUse
    {
        [LocalizedDescription("Friction_DeltaPhi", typeof(AnalysisPropertyRes))]
        DELTA_PHI,

        [LocalizedDescription("Friction_DeltaConcrete", typeof(AnalysisPropertyRes))]
        DELTA_CONCRETE,

        [LocalizedDescription("Friction_DeltaSteel", typeof(AnalysisPropertyRes))]
        DELTA_STEEL,

        [LocalizedDescription("Friction_DeltaUser", typeof(AnalysisPropertyRes))]
        DELTA_USER
    }
}
