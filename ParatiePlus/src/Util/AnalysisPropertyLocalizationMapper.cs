/*
 * Turns soil parameter property names into the strings returned as their localized form. A static
 * dictionary is filled on the first lookup and read on every later one, and a name it does not
 * hold is returned unchanged. Every entry maps a name to itself except "Name", which maps to
 * "SoilName", so for most inputs the result equals the input.
 */
using System.Collections.Generic;

namespace ParatiePlus.Util
{
    public static class AnalysisPropertyLocalizationMapper
    {
        /// <summary>
        /// Shared by all calls for the life of the process. An empty dictionary is the only sign
        /// that it has not been filled yet.
        /// </summary>
        private static Dictionary<string, string> soilPropertiesMapping = new Dictionary<string, string>();

        /// <summary>
        /// Restituisce la stringa localizzata per un parametro del suolo
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public static string GetLocalizedStringForSoilParameter(string parameter)
        {
            // Filling happens only here, on a call that finds the dictionary empty, so
            // InitSoilParameterMapper never runs on a dictionary that already holds keys. There,
            // Add would throw ArgumentException for a duplicate.
            if (soilPropertiesMapping.Count == 0)
            {
                InitSoilParameterMapper();
            }

            // Examples: "Name" gives "SoilName", "Est_Su" gives "Est_Su", and a name not in the
            // table such as "Porosity" comes back as "Porosity". A null parameter makes
            // ContainsKey throw ArgumentNullException.
            if (soilPropertiesMapping.ContainsKey(parameter))
            {
                return soilPropertiesMapping[parameter];
            }
            return parameter;
        }

        /// <summary>
        /// Adds every known soil parameter once. The keys are the property names that callers pass
        /// in, and they must stay unique because Add rejects a key already present.
        /// </summary>
        private static void InitSoilParameterMapper()
        {
            // The only entry whose value differs from its key.
            soilPropertiesMapping.Add("Name", "SoilName");
            soilPropertiesMapping.Add("Description", "Description");
            soilPropertiesMapping.Add("Behaviour", "Behaviour");
            soilPropertiesMapping.Add("ClayBehaviour", "ClayBehaviour");
            soilPropertiesMapping.Add("UnitWeightGammaSat", "UnitWeightGammaSat");
            soilPropertiesMapping.Add("UnitWeightGammaDry", "UnitWeightGammaDry");
            soilPropertiesMapping.Add("PermeabilityKx", "PermeabilityKx");
            soilPropertiesMapping.Add("PermeabilityKz", "PermeabilityKz");
            soilPropertiesMapping.Add("InitialStressK0nc", "InitialStressK0nc");
            soilPropertiesMapping.Add("InitialStressNocr", "InitialStressNocr");
            // Resistance entries: the clay keys first, then the Mohr-Coulomb keys.
            soilPropertiesMapping.Add("ResistanceClayFiCV", "ResistanceClayFiCV");
            soilPropertiesMapping.Add("ResistanceClayFiP", "ResistanceClayFiP");
            soilPropertiesMapping.Add("ResistanceClaySu", "ResistanceClaySu");
            soilPropertiesMapping.Add("ResistanceClayThrustKacv", "ResistanceClayThrustKacv");
            soilPropertiesMapping.Add("ResistanceClayThrustKap", "ResistanceClayThrustKap");
            soilPropertiesMapping.Add("ResistanceClayThrustKpcv", "ResistanceClayThrustKpcv");
            soilPropertiesMapping.Add("ResistanceClayThrustKpp", "ResistanceClayThrustKpp");
            soilPropertiesMapping.Add("ResistanceClayMinPressureSH", "ResistanceClayMinPressureSH");
            soilPropertiesMapping.Add("ResistanceClayMinPressureKa", "ResistanceClayMinPressureKa");
            soilPropertiesMapping.Add("ResistanceMohrCoulombC", "ResistanceMohrCoulombC");
            soilPropertiesMapping.Add("ResistanceMohrCoulombFi", "ResistanceMohrCoulombFi");
            soilPropertiesMapping.Add("ResistanceMohrCoulombKa", "ResistanceMohrCoulombKa");
            soilPropertiesMapping.Add("ResistanceMohrCoulombKp", "ResistanceMohrCoulombKp");
            // Elastic entries, grouped by the Constant, Variable and Winkler prefixes, then the
            // stiffness multiplier.
            soilPropertiesMapping.Add("ElasticProperty", "ElasticProperty");
            soilPropertiesMapping.Add("ElasticConstantEvc", "ElasticConstantEvc");
            soilPropertiesMapping.Add("ElasticConstantEur", "ElasticConstantEur");
            soilPropertiesMapping.Add("ElasticConstantEu", "ElasticConstantEu");
            soilPropertiesMapping.Add("ElasticVariableRvc", "ElasticVariableRvc");
            soilPropertiesMapping.Add("ElasticVariableRurRvc", "ElasticVariableRurRvc");
            soilPropertiesMapping.Add("ElasticVariableAh", "ElasticVariableAh");
            soilPropertiesMapping.Add("ElasticVariableAv", "ElasticVariableAv");
            soilPropertiesMapping.Add("ElasticVariableExp", "ElasticVariableExp");
            soilPropertiesMapping.Add("ElasticVariablePa", "ElasticVariablePa");
            soilPropertiesMapping.Add("ElasticWinklerKvc", "ElasticWinklerKvc");
            soilPropertiesMapping.Add("ElasticWinklerKur", "ElasticWinklerKur");
            soilPropertiesMapping.Add("ElasticWinklerKu", "ElasticWinklerKu");
            soilPropertiesMapping.Add("ElasticStiffnessMultiplier", "ElasticStiffnessMultiplier");
            // Bond entries for the Tieback, SoilNail and Pile keys.
            soilPropertiesMapping.Add("BondTiebackQskinu", "BondTiebackQskinu");
            soilPropertiesMapping.Add("BondSoilNailQskinu", "BondSoilNailQskinu");
            soilPropertiesMapping.Add("BondSoilNailSubgradeKs", "BondSoilNailSubgradeKs");
            soilPropertiesMapping.Add("BondPileQskinu", "BondPileQskinu");
            soilPropertiesMapping.Add("BondPileQbu", "BondPileQbu");
            // Keys with the Est_ prefix follow to the end. Each one maps to itself, so adding a
            // new one here only changes a result if its value differs from its key.
            soilPropertiesMapping.Add("Est_SigmaV", "Est_SigmaV");
            soilPropertiesMapping.Add("Est_SigmaFirstV", "Est_SigmaFirstV");
            soilPropertiesMapping.Add("Est_OCR", "Est_OCR");
            soilPropertiesMapping.Add("Est_Nspt", "Est_Nspt");
            soilPropertiesMapping.Add("Est_NFirst60", "Est_NFirst60");
            soilPropertiesMapping.Add("Est_Eta", "Est_Eta");
            soilPropertiesMapping.Add("Est_NormalizationCoefficientCn", "Est_NormalizationCoefficientCn");
            soilPropertiesMapping.Add("Est_SpecificGravityG", "Est_SpecificGravityG");
            soilPropertiesMapping.Add("Est_VoidRatioE", "Est_VoidRatioE");
            soilPropertiesMapping.Add("Est_TipResistanceQc", "Est_TipResistanceQc");
            soilPropertiesMapping.Add("Est_ConeFactorNk", "Est_ConeFactorNk");
            soilPropertiesMapping.Add("Est_Pl", "Est_Pl");
            soilPropertiesMapping.Add("Est_Vs", "Est_Vs");
            soilPropertiesMapping.Add("Est_PlasticityLimitPL", "Est_PlasticityLimitPL");
            soilPropertiesMapping.Add("Est_LiquidLimitLL", "Est_LiquidLimitLL");
            soilPropertiesMapping.Add("Est_PlasticityIndexPI", "Est_PlasticityIndexPI");
            soilPropertiesMapping.Add("Est_D10", "Est_D10");
            soilPropertiesMapping.Add("Est_D30", "Est_D30");
            soilPropertiesMapping.Add("Est_D50", "Est_D50");
            soilPropertiesMapping.Add("Est_D60", "Est_D60");
            soilPropertiesMapping.Add("Est_CU", "Est_CU");
            soilPropertiesMapping.Add("Est_CC", "Est_CC");
            soilPropertiesMapping.Add("Est_FineContentFC", "Est_FineContentFC");
            soilPropertiesMapping.Add("Est_ClayContentCC", "Est_ClayContentCC");
            soilPropertiesMapping.Add("Est_EmaxEmin", "Est_EmaxEmin");
            soilPropertiesMapping.Add("Est_Ficv", "Est_Ficv");
            soilPropertiesMapping.Add("Est_Fipeak", "Est_Fipeak");
            soilPropertiesMapping.Add("Est_Dr", "Est_Dr");
            soilPropertiesMapping.Add("Est_Fifirst", "Est_Fifirst");
            soilPropertiesMapping.Add("Est_FicvForClays", "Est_FicvForClays");
            soilPropertiesMapping.Add("Est_FipeakForClays", "Est_FipeakForClays");
            soilPropertiesMapping.Add("Est_NsptForSptEstimator", "Est_NsptForSptEstimator");
            soilPropertiesMapping.Add("Est_FipeakNavfac", "Est_FipeakNavfac");
            soilPropertiesMapping.Add("Est_GammaTNavfac", "Est_GammaTNavfac");
            soilPropertiesMapping.Add("Est_YoungModulusEvc", "Est_YoungModulusEvc");
            soilPropertiesMapping.Add("Est_Su", "Est_Su");
        }
    }
}
