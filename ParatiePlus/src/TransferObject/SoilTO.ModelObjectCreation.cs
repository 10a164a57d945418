/*
 * Turns a SoilTO transfer object into a Soil model object through the single static factory
 * CreateMO. Every soil parameter is read off the transfer object and written into an object
 * initializer on a fresh Soil built with the same Id. Plain flags, enums and text move across by
 * direct assignment, while each physical quantity is rebuilt as a new typed instance from its raw
 * Value. The image name and colour come from the nested SoilImageTO when one is attached, and fall
 * back to defaults otherwise. Nothing is stored between calls, so the method can be called in any
 * order, as often as needed.
 */
using System.ComponentModel;
using System.Windows.Media;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.TransferObject
{
    public partial class SoilTO : Soil
    {
        /// <summary>
        /// Builds a new Soil model object from a transfer object by copying every scalar, flag and
        /// enum across and rebuilding each physical quantity from its raw Value. The result shares
        /// no physical-quantity instance with the source, so later edits to one do not reach the
        /// other through those fields. The Id is passed to the constructor, so the new Soil keeps
        /// the identity of the record it came from. The caller must pass a non-null transfer
        /// object, since its members are read without a check.
        /// </summary>
        public static Soil CreateMO(SoilTO transferObject)
        {
            // Each physical quantity is read with ?.Value and always passed to a new constructor,
            // so the result never holds a null quantity field even when the source does. For
            // example, a null ResistanceDip on the source still gives new PhysicalAngle(null) on
            // the Soil. TZ_LimitDeformation is the exception: it goes through an explicit cast to
            // double? instead of ?.Value. When SoilImageTO is null, GraphicsImageName becomes an
            // empty string and GraphicsColor becomes Colors.Black. The wrapper type for each
            // field, such as PhysicalUnitWeight for the Winkler constants, must match the Soil
            // property it is assigned to, or the code will not compile.
            Soil  soil = new Soil(transferObject.Id)
            {
                Name = transferObject.Name,
                Description = transferObject.Description,
                Behaviour = transferObject.Behaviour,
                ClayBehaviour = transferObject.ClayBehaviour,
                Birthdate = transferObject.Birthdate,
                SourceJob = transferObject.SourceJob,
                UnitWeightGammaSat = new PhysicalUnitWeight(transferObject.UnitWeightGammaSat?.Value),
                UnitWeightGammaDry = new PhysicalUnitWeight(transferObject.UnitWeightGammaDry?.Value),
                PermeabilityKx = new PhysicalPermeabilityCoefficient(transferObject.PermeabilityKx?.Value),
                PermeabilityKz = new PhysicalPermeabilityCoefficient(transferObject.PermeabilityKz?.Value),
                InitialStressK0nc = new PhysicalPure(transferObject.InitialStressK0nc?.Value),
                InitialStressNocr = new PhysicalPure(transferObject.InitialStressNocr?.Value),
                ResistanceClayFiCV = new PhysicalAngle(transferObject.ResistanceClayFiCV?.Value),
                ResistanceClayFiP = new PhysicalAngle(transferObject.ResistanceClayFiP?.Value),
                ResistanceClaySu = new PhysicalPressure(transferObject.ResistanceClaySu?.Value),
                ResistanceClaySuGradient = new PhysicalUnitWeight(transferObject.ResistanceClaySuGradient?.Value),
                ResistanceClayAppCohe = new PhysicalPressure(transferObject.ResistanceClayAppCohe?.Value),
                ResistanceClayAppCoheGradient = new PhysicalUnitWeight(transferObject.ResistanceClayAppCoheGradient?.Value),
                ResistanceClayThrustKacv = new PhysicalPure(transferObject.ResistanceClayThrustKacv?.Value),
                ResistanceClayThrustKap = new PhysicalPure(transferObject.ResistanceClayThrustKap?.Value),
                ResistanceClayThrustKpcv = new PhysicalPure(transferObject.ResistanceClayThrustKpcv?.Value),
                ResistanceClayThrustKpp = new PhysicalPure(transferObject.ResistanceClayThrustKpp?.Value),
                ResistanceClayMinPressureSH = new PhysicalPressure(transferObject.ResistanceClayMinPressureSH?.Value),
                ResistanceClayMinPressureKa = new PhysicalPressure(transferObject.ResistanceClayMinPressureKa?.Value),
                ResistanceMohrCoulombC = new PhysicalPressure(transferObject.ResistanceMohrCoulombC?.Value),
                ResistanceMohrCoulombFi = new PhysicalAngle(transferObject.ResistanceMohrCoulombFi?.Value),
                ResistanceMohrCoulombKa = new PhysicalPure(transferObject.ResistanceMohrCoulombKa?.Value),
                ResistanceMohrCoulombKp = new PhysicalPure(transferObject.ResistanceMohrCoulombKp?.Value),
                ResistanceWallAdhesion = new PhysicalPressure(transferObject.ResistanceWallAdhesion?.Value), //A nuova versione
                Alpha_up = new PhysicalPure(transferObject.Alpha_up?.Value),
                Alpha_down = new PhysicalPure(transferObject.Alpha_down?.Value),
                ResistanceCLAYMohrCoulombC = new PhysicalPressure(transferObject.ResistanceCLAYMohrCoulombC?.Value),
                ResistanceCLAYMohrCoulombFi = new PhysicalAngle(transferObject.ResistanceCLAYMohrCoulombFi?.Value),
                ResistanceCLAYSu_Slope = new PhysicalPressure(transferObject.ResistanceCLAYSu_Slope?.Value),
                ResistanceWeakPlaneExistance = transferObject.ResistanceWeakPlaneExistance,
                ResistanceDip = new PhysicalAngle(transferObject.ResistanceDip?.Value),
                ResistanceDipVariation = new PhysicalAngle(transferObject.ResistanceDipVariation?.Value),
                ResistancePlaneCohesion = new PhysicalPressure(transferObject.ResistancePlaneCohesion?.Value),
                ResistancePlaneFrictionAngle = new PhysicalAngle(transferObject.ResistancePlaneFrictionAngle?.Value),
                ElasticProperty = transferObject.ElasticProperty,
                ElasticConstantEvc = new PhysicalPressure(transferObject.ElasticConstantEvc?.Value),
                ElasticConstantEur = new PhysicalPressure(transferObject.ElasticConstantEur?.Value),
                ElasticConstantEu = new PhysicalPressure(transferObject.ElasticConstantEu?.Value),
                ElasticVariableRvc = new PhysicalPressure(transferObject.ElasticVariableRvc?.Value),
                ElasticVariableRurRvc = new PhysicalPure(transferObject.ElasticVariableRurRvc?.Value),
                ElasticVariableAh = new PhysicalPure(transferObject.ElasticVariableAh?.Value),
                ElasticVariableAv = new PhysicalPure(transferObject.ElasticVariableAv?.Value),
                ElasticVariableExp = new PhysicalPure(transferObject.ElasticVariableExp?.Value),
                ElasticVariablePa = new PhysicalPressure(transferObject.ElasticVariablePa?.Value),
                ElasticWinklerKvc = new PhysicalUnitWeight(transferObject.ElasticWinklerKvc?.Value),
                ElasticWinklerKur = new PhysicalUnitWeight(transferObject.ElasticWinklerKur?.Value),
                ElasticWinklerKu = new PhysicalUnitWeight(transferObject.ElasticWinklerKu?.Value),
                ElasticStiffnessMultiplier = new PhysicalPure(transferObject.ElasticStiffnessMultiplier?.Value),

                ResistanceDeltaConcrete = new PhysicalAngle(transferObject.ResistanceDeltaConcrete?.Value), //A nuova versione 0.0.0.4
                ResistanceDeltaSteel = new PhysicalAngle(transferObject.ResistanceDeltaSteel?.Value), //A nuova versione 0.0.0.4
                ResistanceDeltaUser = new PhysicalAngle(transferObject.ResistanceDeltaUser?.Value), //A nuova versione 0.0.0.4

                TZ_UseHorizontalElasticModules = transferObject.TZ_UseHorizontalElasticModules, //nuova versione 0.0.2.5
                TZ_UseLimitDeformation = transferObject.TZ_UseLimitDeformation,
                TZ_LimitDeformation = new PhysicalLength((double?)transferObject.TZ_LimitDeformation),
                TZ_UseHorizontalReactionConstant = transferObject.TZ_UseHorizontalReactionConstant,
                TZ_HorizontalReactionConstant = new PhysicalUnitWeight(transferObject.TZ_HorizontalReactionConstant?.Value),
                TZ_Delta = new PhysicalAngle(transferObject.TZ_Delta?.Value),
                TZ_CohesionAlpha = new PhysicalPure(transferObject.TZ_CohesionAlpha?.Value),
                TZ_Qslimit = new PhysicalPressure(transferObject.TZ_Qslimit?.Value), //fine 0.0.2.5
                
                BondTiebackQskinuGravity = new PhysicalPressure(transferObject.BondTiebackQskinuGravity?.Value),
                BondTiebackQskinuIRS = new PhysicalPressure(transferObject.BondTiebackQskinuIRS?.Value),
                BondTiebackQskinuIGU = new PhysicalPressure(transferObject.BondTiebackQskinuIGU?.Value),
                BondTiebackAlfaGravity = new PhysicalPure(transferObject.BondTiebackAlfaGravity?.Value),
                BondTiebackAlfaIRS = new PhysicalPure(transferObject.BondTiebackAlfaIRS?.Value),
                BondTiebackAlfaIGU = new PhysicalPure(transferObject.BondTiebackAlfaIGU?.Value),
                BondSoilNailQskinu = new PhysicalPressure(transferObject.BondSoilNailQskinu?.Value),
                BondSoilNailSubgradeKs = new PhysicalUnitWeight(transferObject.BondSoilNailSubgradeKs?.Value),
                BondPileQskinu = new PhysicalPressure(transferObject.BondPileQskinu?.Value),
                BondPileQbu = new PhysicalPressure(transferObject.BondPileQbu?.Value),
                GraphicsImageName = transferObject.SoilImageTO != null ? transferObject.SoilImageTO.FileName : "",
                GraphicsColor = transferObject.SoilImageTO != null ? transferObject.SoilImageTO.GraphicsColor : Colors.Black,
                Est_CC = new PhysicalPure(transferObject.Est_CC?.Value),
                Est_ClayContentCC = new PhysicalPure(transferObject.Est_ClayContentCC?.Value),
                Est_ConeFactorNk = new PhysicalPure(transferObject.Est_ConeFactorNk?.Value),
                Est_CU = new PhysicalPure(transferObject.Est_CU?.Value),
                Est_D10 = new PhysicalLength(transferObject.Est_D10?.Value),
                Est_D30 = new PhysicalLength(transferObject.Est_D30?.Value),
                Est_D50 = new PhysicalLength(transferObject.Est_D50?.Value),
                Est_D60 = new PhysicalLength(transferObject.Est_D60?.Value),
                Est_Dr = new PhysicalPure(transferObject.Est_Dr?.Value),
                Est_EmaxEmin = new PhysicalPure(transferObject.Est_EmaxEmin?.Value),
                Est_Eta = new PhysicalPure(transferObject.Est_Eta?.Value),
                Est_Ficv = new PhysicalAngle(transferObject.Est_Ficv?.Value),
                Est_FicvForClays = new PhysicalAngle(transferObject.Est_FicvForClays?.Value),
                Est_Fifirst = new PhysicalAngle(transferObject.Est_Fifirst?.Value),
                Est_FineContentFC = new PhysicalPure(transferObject.Est_FineContentFC?.Value),
                Est_Fipeak = new PhysicalAngle(transferObject.Est_Fipeak?.Value),
                Est_FipeakForClays = new PhysicalAngle(transferObject.Est_FipeakForClays?.Value),
                Est_LiquidLimitLL = new PhysicalPure(transferObject.Est_LiquidLimitLL?.Value),
                Est_NFirst60 = new PhysicalPure(transferObject.Est_NFirst60?.Value),
                Est_NormalizationCoefficientCn = new PhysicalPure(transferObject.Est_NormalizationCoefficientCn?.Value),
                Est_Nspt = new PhysicalPure(transferObject.Est_Nspt?.Value),
                Est_OCR = new PhysicalPure(transferObject.Est_OCR?.Value),
                Est_Pl = new PhysicalPressure(transferObject.Est_Pl?.Value),
                Est_PlasticityIndexPI = new PhysicalPure(transferObject.Est_PlasticityIndexPI?.Value),
                Est_PlasticityLimitPL = new PhysicalPure(transferObject.Est_PlasticityLimitPL?.Value),
                Est_ShaftResistanceQs = new PhysicalPressure(transferObject.Est_ShaftResistanceQs?.Value),
                Est_SigmaFirstV = new PhysicalPressure(transferObject.Est_SigmaFirstV?.Value),
                Est_SigmaV = new PhysicalPressure(transferObject.Est_SigmaV?.Value),
                Est_SpecificGravityG = new PhysicalPure(transferObject.Est_SpecificGravityG?.Value),
                Est_TipResistanceQc = new PhysicalPressure(transferObject.Est_TipResistanceQc?.Value),
                Est_VoidRatioE = new PhysicalPure(transferObject.Est_VoidRatioE?.Value),
                Est_Vs = new PhysicalVelocity(transferObject.Est_Vs?.Value),
                Est_Vp = new PhysicalVelocity(transferObject.Est_Vp?.Value),
                Est_YoungModulusEvc = new PhysicalPressure(transferObject.Est_YoungModulusEvc?.Value),
                Est_YoungModulusEur = new PhysicalPressure(transferObject.Est_YoungModulusEur?.Value),
                Est_Su = new PhysicalPressure(transferObject.Est_Su?.Value),
                Est_FipeakNavfac = new PhysicalAngle(transferObject.Est_FipeakNavfac?.Value),
                Est_GammaTNavfac = new PhysicalUnitWeight(transferObject.Est_GammaTNavfac?.Value),
                Est_NsptForSptEstimator = new PhysicalPure(transferObject.Est_NsptForSptEstimator?.Value),
                Est_GammaDry = new PhysicalUnitWeight(transferObject.Est_GammaDry?.Value),
                Est_GammaSat = new PhysicalUnitWeight(transferObject.Est_GammaSat?.Value),
                Est_AveragePermeabilityCoeff = new PhysicalPermeabilityCoefficient(transferObject.Est_AveragePermeabilityCoeff?.Value),
                Est_DMT_A = new PhysicalPressure(transferObject.Est_DMT_A?.Value),
                Est_DMT_B = new PhysicalPressure(transferObject.Est_DMT_B?.Value),
                Est_DMT_C = new PhysicalPressure(transferObject.Est_DMT_C?.Value),
                Est_DMT_DA = new PhysicalPressure(transferObject.Est_DMT_DA?.Value),
                Est_DMT_DB = new PhysicalPressure(transferObject.Est_DMT_DB?.Value),
                Est_DMT_p0 = new PhysicalPressure(transferObject.Est_DMT_p0?.Value),
                Est_DMT_p1 = new PhysicalPressure(transferObject.Est_DMT_p1?.Value),
                Est_DMT_p2 = new PhysicalPressure(transferObject.Est_DMT_p2?.Value),
                Est_DMT_ID = new PhysicalPure(transferObject.Est_DMT_ID?.Value),
                Est_DMT_KD = new PhysicalPure(transferObject.Est_DMT_KD?.Value),
                Est_DMT_ED = new PhysicalPressure(transferObject.Est_DMT_ED?.Value),
                Est_DMT_UD = new PhysicalPure(transferObject.Est_DMT_UD?.Value),
                Flac_SoilModel = transferObject.Flac_SoilModel,
                Flac_Pref = new PhysicalPressure(transferObject.Flac_Pref?.Value),
                Flac_S1 = new PhysicalPressure(transferObject.Flac_S1?.Value),
                Flac_S2 = new PhysicalPressure(transferObject.Flac_S2?.Value),
                Flac_S3 = new PhysicalPressure(transferObject.Flac_S3?.Value),
                Flac_InitVoidRatio = new PhysicalPure(transferObject.Flac_InitVoidRatio?.Value),
                Flac_Cohesion = new PhysicalPressure(transferObject.Flac_Cohesion?.Value),
                Flac_Friction = new PhysicalAngle(transferObject.Flac_Friction?.Value),
                Flac_Dilation = new PhysicalAngle(transferObject.Flac_Dilation?.Value),
                Flac_Tension = new PhysicalPressure(transferObject.Flac_Tension?.Value),
                Flac_Poisson =  new PhysicalPure(transferObject.Flac_Poisson?.Value),
                Flac_ExponentM = new PhysicalPure(transferObject.Flac_ExponentM?.Value),
                Flac_E50ref = new PhysicalPressure(transferObject.Flac_E50ref?.Value),
                Flac_Eurref = new PhysicalPressure(transferObject.Flac_Eurref?.Value),
                Flac_Young = new PhysicalPressure(transferObject.Flac_Young?.Value)

            };

            // The returned Soil is a new instance, separate from transferObject, even though
            // SoilTO itself derives from Soil.
            return soil;
        }

    }
}
