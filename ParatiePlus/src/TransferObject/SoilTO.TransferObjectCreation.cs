/*
 * Copies a Soil model record into a new SoilTO, field by field. Names, enums and flags are
 * assigned directly. Every physical quantity is rebuilt as a new object of the matching Physical*
 * type from the source's numeric Value. Because each rebuild reads the value with ?.Value, a
 * missing source quantity still gives a non-null quantity that holds a null value.
 * TZ_LimitDeformation is the one field with a default: when the source has no value, it is filled
 * from a constant converted into the current project's unit system.
 */
using ParatiePlus.Util;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.ComponentModel;

namespace ParatiePlus.TransferObject
{
    public partial class SoilTO : Soil
    {
        /// <summary>
        /// Assumes modelObject is not null, because its members are read without a check.
        /// TZ_LimitDeformation fallback: when the source value is null, a PhysicalLength of 0.005
        /// in M_KN_S_K is converted to GetProject().ProjectUom and its Value is stored. Otherwise
        /// the source value is copied with no conversion, and the project is never looked up, since
        /// the conditional evaluates only one branch. The TZ_HorizontalReactionConstant, TZ_Delta,
        /// TZ_CohesionAlpha and TZ_Qslimit conditionals give the same result as plain ?.Value.
        /// SoilImageTO is built new from GraphicsImageName, with GraphicsColor copied onto it.
        /// </summary>
        public static SoilTO CreateTO(Soil modelObject)
        {
            // The Id goes through the constructor and every other member through the initializer,
            // so the initializer values apply once construction has run.
            SoilTO modelObjectTO = new SoilTO(modelObject.Id)
            {
                Name = modelObject.Name,
                Description = modelObject.Description,
                Behaviour = modelObject.Behaviour,
                ClayBehaviour = modelObject.ClayBehaviour,
                Birthdate = modelObject.Birthdate,
                SourceJob = modelObject.SourceJob,
                UnitWeightGammaSat = new PhysicalUnitWeight(modelObject.UnitWeightGammaSat?.Value),
                UnitWeightGammaDry = new PhysicalUnitWeight(modelObject.UnitWeightGammaDry?.Value),
                PermeabilityKx = new PhysicalPermeabilityCoefficient(modelObject.PermeabilityKx?.Value),
                PermeabilityKz = new PhysicalPermeabilityCoefficient(modelObject.PermeabilityKz?.Value),
                InitialStressK0nc = new PhysicalPure(modelObject.InitialStressK0nc?.Value),
                InitialStressNocr = new PhysicalPure(modelObject.InitialStressNocr?.Value),
                ResistanceClayFiCV = new PhysicalAngle(modelObject.ResistanceClayFiCV?.Value),
                ResistanceClayFiP = new PhysicalAngle(modelObject.ResistanceClayFiP?.Value),
                ResistanceClaySu = new PhysicalPressure(modelObject.ResistanceClaySu?.Value),
                ResistanceClaySuGradient = new PhysicalUnitWeight(modelObject.ResistanceClaySuGradient?.Value),
                ResistanceClayAppCohe = new PhysicalPressure(modelObject.ResistanceClayAppCohe?.Value),
                ResistanceClayAppCoheGradient = new PhysicalUnitWeight(modelObject.ResistanceClayAppCoheGradient?.Value),
                ResistanceClayThrustKacv = new PhysicalPure(modelObject.ResistanceClayThrustKacv?.Value),
                ResistanceClayThrustKap = new PhysicalPure(modelObject.ResistanceClayThrustKap?.Value),
                ResistanceClayThrustKpcv = new PhysicalPure(modelObject.ResistanceClayThrustKpcv?.Value),
                ResistanceClayThrustKpp = new PhysicalPure(modelObject.ResistanceClayThrustKpp?.Value),
                ResistanceClayMinPressureSH = new PhysicalPressure(modelObject.ResistanceClayMinPressureSH?.Value),
                ResistanceClayMinPressureKa = new PhysicalPressure(modelObject.ResistanceClayMinPressureKa?.Value),
                ResistanceMohrCoulombC = new PhysicalPressure(modelObject.ResistanceMohrCoulombC?.Value),
                ResistanceMohrCoulombFi = new PhysicalAngle(modelObject.ResistanceMohrCoulombFi?.Value),
                ResistanceMohrCoulombKa = new PhysicalPure(modelObject.ResistanceMohrCoulombKa?.Value),
                ResistanceMohrCoulombKp = new PhysicalPure(modelObject.ResistanceMohrCoulombKp?.Value),
                Alpha_up = new PhysicalPure(modelObject.Alpha_up?.Value),
                Alpha_down = new PhysicalPure(modelObject.Alpha_down?.Value),
                ResistanceWallAdhesion = new PhysicalPressure(modelObject.ResistanceWallAdhesion?.Value),
                ResistanceCLAYMohrCoulombC = new PhysicalPressure(modelObject.ResistanceCLAYMohrCoulombC?.Value),
                ResistanceCLAYMohrCoulombFi = new PhysicalAngle(modelObject.ResistanceCLAYMohrCoulombFi?.Value),
                ResistanceCLAYSu_Slope = new PhysicalPressure(modelObject.ResistanceCLAYSu_Slope?.Value),
                ResistanceWeakPlaneExistance = modelObject.ResistanceWeakPlaneExistance,
                ResistanceDip = new PhysicalAngle(modelObject.ResistanceDip?.Value),
                ResistanceDipVariation = new PhysicalAngle(modelObject.ResistanceDipVariation?.Value),
                ResistancePlaneCohesion = new PhysicalPressure(modelObject.ResistancePlaneCohesion?.Value),
                ResistancePlaneFrictionAngle = new PhysicalAngle(modelObject.ResistancePlaneFrictionAngle?.Value),
                ElasticProperty = modelObject.ElasticProperty,
                ElasticConstantEvc = new PhysicalPressure(modelObject.ElasticConstantEvc?.Value),
                ElasticConstantEur = new PhysicalPressure(modelObject.ElasticConstantEur?.Value),
                ElasticConstantEu = new PhysicalPressure(modelObject.ElasticConstantEu?.Value),
                ElasticConstantEuGradient = new PhysicalUnitWeight(modelObject.ElasticConstantEuGradient?.Value),
                ElasticVariableRvc = new PhysicalPressure(modelObject.ElasticVariableRvc?.Value),
                ElasticVariableRurRvc = new PhysicalPure(modelObject.ElasticVariableRurRvc?.Value),
                ElasticVariableAh = new PhysicalPure(modelObject.ElasticVariableAh?.Value),
                ElasticVariableAv = new PhysicalPure(modelObject.ElasticVariableAv?.Value),
                ElasticVariableExp = new PhysicalPure(modelObject.ElasticVariableExp?.Value),
                ElasticVariablePa = new PhysicalPressure(modelObject.ElasticVariablePa?.Value),
                ElasticWinklerKvc = new PhysicalUnitWeight(modelObject.ElasticWinklerKvc?.Value),
                ElasticWinklerKur = new PhysicalUnitWeight(modelObject.ElasticWinklerKur?.Value),
                ElasticWinklerKu = new PhysicalUnitWeight(modelObject.ElasticWinklerKu?.Value),
                ElasticStiffnessMultiplier = new PhysicalPure(modelObject.ElasticStiffnessMultiplier?.Value),
                ResistanceDeltaConcrete = new PhysicalAngle(modelObject.ResistanceDeltaConcrete?.Value),
                ResistanceDeltaSteel = new PhysicalAngle(modelObject.ResistanceDeltaSteel?.Value),
                ResistanceDeltaUser = new PhysicalAngle(modelObject.ResistanceDeltaUser?.Value),
                TZ_UseHorizontalElasticModules = modelObject.TZ_UseHorizontalElasticModules,
                TZ_UseLimitDeformation = modelObject.TZ_UseLimitDeformation,

                TZ_LimitDeformation =
                    new PhysicalLength((modelObject.TZ_LimitDeformation?.Value == null) ?
                        UomSystem.Convert(new PhysicalLength(0.005), UomSystemEnum.M_KN_S_K,
                            ServiceLocator.MainModelService.GetProject().ProjectUom).Value : modelObject.TZ_LimitDeformation.Value),
                TZ_UseHorizontalReactionConstant = modelObject.TZ_UseHorizontalReactionConstant,
                TZ_HorizontalReactionConstant =
                    new PhysicalUnitWeight(
                        (modelObject.TZ_HorizontalReactionConstant?.Value == null) ?
                        null : modelObject.TZ_HorizontalReactionConstant.Value),
                TZ_Delta = new PhysicalAngle((modelObject.TZ_Delta?.Value == null) ?
                    null : modelObject.TZ_Delta.Value),
                TZ_CohesionAlpha = new PhysicalPure((modelObject.TZ_CohesionAlpha?.Value == null) ?
                    null : modelObject.TZ_CohesionAlpha.Value),
                TZ_Qslimit = new PhysicalPressure((modelObject.TZ_Qslimit?.Value == null) ?
                    null : modelObject.TZ_Qslimit.Value),
                BondTiebackQskinuGravity = new PhysicalPressure(modelObject.BondTiebackQskinuGravity?.Value),
                BondTiebackQskinuIRS = new PhysicalPressure(modelObject.BondTiebackQskinuIRS?.Value),
                BondTiebackQskinuIGU = new PhysicalPressure(modelObject.BondTiebackQskinuIGU?.Value),
                BondTiebackAlfaGravity = new PhysicalPure(modelObject.BondTiebackAlfaGravity?.Value),
                BondTiebackAlfaIRS = new PhysicalPure(modelObject.BondTiebackAlfaIRS?.Value),
                BondTiebackAlfaIGU = new PhysicalPure(modelObject.BondTiebackAlfaIGU?.Value),
                BondSoilNailQskinu = new PhysicalPressure(modelObject.BondSoilNailQskinu?.Value),
                BondSoilNailSubgradeKs = new PhysicalUnitWeight(modelObject.BondSoilNailSubgradeKs?.Value),
                BondPileQskinu = new PhysicalPressure(modelObject.BondPileQskinu?.Value),
                BondPileQbu = new PhysicalPressure(modelObject.BondPileQbu?.Value),
                SoilImageTO = new SoilImageTO(modelObject.GraphicsImageName)
                {
                    GraphicsColor = modelObject.GraphicsColor
                },
                Est_CC = new PhysicalPure(modelObject.Est_CC?.Value),
                Est_ClayContentCC = new PhysicalPure(modelObject.Est_ClayContentCC?.Value),
                Est_ConeFactorNk = new PhysicalPure(modelObject.Est_ConeFactorNk?.Value),
                Est_CU = new PhysicalPure(modelObject.Est_CU?.Value),
                Est_D10 = new PhysicalLength(modelObject.Est_D10?.Value),
                Est_D30 = new PhysicalLength(modelObject.Est_D30?.Value),
                Est_D50 = new PhysicalLength(modelObject.Est_D50?.Value),
                Est_D60 = new PhysicalLength(modelObject.Est_D60?.Value),
                Est_Dr = new PhysicalPure(modelObject.Est_Dr?.Value),
                Est_EmaxEmin = new PhysicalPure(modelObject.Est_EmaxEmin?.Value),
                Est_Eta = new PhysicalPure(modelObject.Est_Eta?.Value),
                Est_Ficv = new PhysicalAngle(modelObject.Est_Ficv?.Value),
                Est_FicvForClays = new PhysicalAngle(modelObject.Est_FicvForClays?.Value),
                Est_Fifirst = new PhysicalAngle(modelObject.Est_Fifirst?.Value),
                Est_FineContentFC = new PhysicalPure(modelObject.Est_FineContentFC?.Value),
                Est_Fipeak = new PhysicalAngle(modelObject.Est_Fipeak?.Value),
                Est_FipeakForClays = new PhysicalAngle(modelObject.Est_FipeakForClays?.Value),
                Est_LiquidLimitLL = new PhysicalPure(modelObject.Est_LiquidLimitLL?.Value),
                Est_NFirst60 = new PhysicalPure(modelObject.Est_NFirst60?.Value),
                Est_NormalizationCoefficientCn = new PhysicalPure(modelObject.Est_NormalizationCoefficientCn?.Value),
                Est_Nspt = new PhysicalPure(modelObject.Est_Nspt?.Value),
                Est_OCR = new PhysicalPure(modelObject.Est_OCR?.Value),
                Est_Pl = new PhysicalPressure(modelObject.Est_Pl?.Value),
                Est_PlasticityIndexPI = new PhysicalPure(modelObject.Est_PlasticityIndexPI?.Value),
                Est_PlasticityLimitPL = new PhysicalPure(modelObject.Est_PlasticityLimitPL?.Value),
                Est_ShaftResistanceQs = new PhysicalPressure(modelObject.Est_ShaftResistanceQs?.Value),
                Est_SigmaFirstV = new PhysicalPressure(modelObject.Est_SigmaFirstV?.Value),
                Est_SigmaV = new PhysicalPressure(modelObject.Est_SigmaV?.Value),
                Est_SpecificGravityG = new PhysicalPure(modelObject.Est_SpecificGravityG?.Value),
                Est_TipResistanceQc = new PhysicalPressure(modelObject.Est_TipResistanceQc?.Value),
                Est_VoidRatioE = new PhysicalPure(modelObject.Est_VoidRatioE?.Value),
                Est_Vs = new PhysicalVelocity(modelObject.Est_Vs?.Value),
                Est_Vp = new PhysicalVelocity(modelObject.Est_Vp?.Value),
                Est_YoungModulusEvc = new PhysicalPressure(modelObject.Est_YoungModulusEvc?.Value),
                Est_YoungModulusEur = new PhysicalPressure(modelObject.Est_YoungModulusEur?.Value),
                Est_Su = new PhysicalPressure(modelObject.Est_Su?.Value),
                Est_FipeakNavfac = new PhysicalAngle(modelObject.Est_FipeakNavfac?.Value),
                Est_GammaTNavfac = new PhysicalUnitWeight(modelObject.Est_GammaTNavfac?.Value),
                Est_NsptForSptEstimator = new PhysicalPure(modelObject.Est_NsptForSptEstimator?.Value),
                Est_GammaDry = new PhysicalUnitWeight(modelObject.Est_GammaDry?.Value),
                Est_GammaSat = new PhysicalUnitWeight(modelObject.Est_GammaSat?.Value),
                Est_AveragePermeabilityCoeff = new PhysicalPermeabilityCoefficient(
                modelObject.Est_AveragePermeabilityCoeff?.Value),
                Est_DMT_A = new PhysicalPressure(modelObject.Est_DMT_A?.Value),
                Est_DMT_B = new PhysicalPressure(modelObject.Est_DMT_B?.Value),
                Est_DMT_C = new PhysicalPressure(modelObject.Est_DMT_C?.Value),
                Est_DMT_DA = new PhysicalPressure(modelObject.Est_DMT_DA?.Value),
                Est_DMT_DB = new PhysicalPressure(modelObject.Est_DMT_DB?.Value),
                Est_DMT_p0 = new PhysicalPressure(modelObject.Est_DMT_p0?.Value),
                Est_DMT_p1 = new PhysicalPressure(modelObject.Est_DMT_p1?.Value),
                Est_DMT_p2 = new PhysicalPressure(modelObject.Est_DMT_p2?.Value),
                Est_DMT_ID = new PhysicalPure(modelObject.Est_DMT_ID?.Value),
                Est_DMT_KD = new PhysicalPure(modelObject.Est_DMT_KD?.Value),
                Est_DMT_ED = new PhysicalPressure(modelObject.Est_DMT_ED?.Value),
                Est_DMT_UD = new PhysicalPure(modelObject.Est_DMT_UD?.Value),
                Flac_SoilModel = modelObject.Flac_SoilModel,
                Flac_Pref = new PhysicalPressure(modelObject.Flac_Pref?.Value),
                Flac_S1 = new PhysicalPressure(modelObject.Flac_S1?.Value),
                Flac_S2 = new PhysicalPressure(modelObject.Flac_S2?.Value),
                Flac_S3 = new PhysicalPressure(modelObject.Flac_S3?.Value),
                Flac_InitVoidRatio = new PhysicalPure(modelObject.Flac_InitVoidRatio?.Value),
                Flac_Cohesion = new PhysicalPressure(modelObject.Flac_Cohesion?.Value),
                Flac_Friction = new PhysicalAngle(modelObject.Flac_Friction?.Value),
                Flac_Dilation = new PhysicalAngle(modelObject.Flac_Dilation?.Value),
                Flac_Tension = new PhysicalPressure(modelObject.Flac_Tension?.Value),
                Flac_Poisson = new PhysicalPure(modelObject.Flac_Poisson?.Value),
                Flac_ExponentM = new PhysicalPure(modelObject.Flac_ExponentM?.Value),
                Flac_E50ref = new PhysicalPressure(modelObject.Flac_E50ref?.Value),
                Flac_Eurref = new PhysicalPressure(modelObject.Flac_Eurref?.Value),
                Flac_Young = new PhysicalPressure(modelObject.Flac_Young?.Value),
            };

            // The returned object is a new instance; nothing in the source record is modified.
            return modelObjectTO;
        }
    }
}
