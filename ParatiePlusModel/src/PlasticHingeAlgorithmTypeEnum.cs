/*
 * Lists three plastic hinge algorithms, each shown through a LocalizedDescription key in
 * AnalysisPropertyRes; the keys, not the member names, pick the text, as PENALTY shows the
 * ComboItem_LumpedSprings entry.
 */
using ParatiePlusLocalization;
using System.ComponentModel;

namespace ParatiePlusModel.Model
{
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum PlasticHingeAlgorithmTypeEnum
    {
        [LocalizedDescription("ComboItem_LagrangeMultiplier", typeof(AnalysisPropertyRes))]
        LAGRANGE,

        [LocalizedDescription("ComboItem_LumpedSprings", typeof(AnalysisPropertyRes))]
        PENALTY,

        [LocalizedDescription("ComboItem_Direct", typeof(AnalysisPropertyRes))]
        DIRECT
    }
}
