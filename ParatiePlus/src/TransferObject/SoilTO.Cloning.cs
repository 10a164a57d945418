/*
 * Builds a field-by-field copy of a soil transfer object, keeping the source identifier or giving
 * the copy a fresh one. Fields holding modes and flags are assigned directly. Every physical
 * quantity is rebuilt as a new wrapper of the same kind from the source's numeric value, so the
 * copy does not hold the original's wrapper instances. The optional image is recreated from its
 * file name, and its color is copied afterwards. The source object is only read, never written.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.TransferObject;

public partial class SoilTO : Soil
{
    /// <summary>
    /// Copies original into a new SoilTO. NoNewId chooses the identifier: true reuses original.Id,
    /// while the default false asks GuidGenerator for a new one. original must not be null, because
    /// its members are dereferenced without a check.
    /// </summary>
    public static SoilTO Clone(SoilTO original, bool NoNewId = false)
    {
        // Only the constructor argument depends on NoNewId. Every assignment below runs the same
        // way in both cases, so a copy with a new Id still carries over every other field,
        // including Birthdate and SourceJob.
        var clone =
            NoNewId
            ? new SoilTO(original.Id)
            : new SoilTO(GuidGenerator.GenerateNewGuid());
        
        // Any property not assigned in this method keeps whatever the SoilTO constructor gives it.
        // A property added to the model therefore needs its own line here to survive cloning.
        clone.Name = original.Name;
        clone.Description = original.Description;
        clone.Behaviour = original.Behaviour;
        clone.ClayBehaviour = original.ClayBehaviour;
        // Birthdate and SourceJob are copied as they are, not reset. A clone with a fresh Id
        // therefore reports the same creation data and source job as the original.
        clone.Birthdate = original.Birthdate;
        clone.SourceJob = original.SourceJob;
        // The same pattern repeats for every quantity below. The ?. operator yields null when the
        // source property is null, and the constructor still runs. For example, a null
        // original.UnitWeightGammaSat gives the clone a new PhysicalUnitWeight(null), not a null
        // property.
        clone.UnitWeightGammaSat = new PhysicalUnitWeight(original.UnitWeightGammaSat?.Value);
        clone.UnitWeightGammaDry = new PhysicalUnitWeight(original.UnitWeightGammaDry?.Value);
        clone.PermeabilityKx = new PhysicalPermeabilityCoefficient(original.PermeabilityKx?.Value);
        clone.PermeabilityKz = new PhysicalPermeabilityCoefficient(original.PermeabilityKz?.Value);
        clone.InitialStressK0nc = new PhysicalPure(original.InitialStressK0nc?.Value);
        clone.InitialStressNocr = new PhysicalPure(original.InitialStressNocr?.Value);
        clone.ResistanceClayFiCV = new PhysicalAngle(original.ResistanceClayFiCV?.Value);
        clone.ResistanceClayFiP = new PhysicalAngle(original.ResistanceClayFiP?.Value);
        clone.ResistanceClaySu = new PhysicalPressure(original.ResistanceClaySu?.Value);
        // Each copy keeps the wrapper type of its source, not one shared type. Here, a gradient is
        // stored as PhysicalUnitWeight even though the neighbouring values are PhysicalPressure.
        // Changing a property's type means changing the matching constructor here.
        clone.ResistanceClaySuGradient = new PhysicalUnitWeight(original.ResistanceClaySuGradient?.Value);
        clone.ResistanceClayAppCohe = new PhysicalPressure(original.ResistanceClayAppCohe?.Value);
        clone.ResistanceClayAppCoheGradient = new PhysicalUnitWeight(original.ResistanceClayAppCoheGradient?.Value);
        clone.ResistanceClayThrustKacv = new PhysicalPure(original.ResistanceClayThrustKacv?.Value);
        clone.ResistanceClayThrustKap = new PhysicalPure(original.ResistanceClayThrustKap?.Value);
        clone.ResistanceClayThrustKpcv = new PhysicalPure(original.ResistanceClayThrustKpcv?.Value);
        clone.ResistanceClayThrustKpp = new PhysicalPure(original.ResistanceClayThrustKpp?.Value);
        clone.ResistanceClayMinPressureSH = new PhysicalPressure(original.ResistanceClayMinPressureSH?.Value);
        clone.ResistanceClayMinPressureKa = new PhysicalPressure(original.ResistanceClayMinPressureKa?.Value);
        clone.ResistanceMohrCoulombC = new PhysicalPressure(original.ResistanceMohrCoulombC?.Value);
        clone.ResistanceMohrCoulombFi = new PhysicalAngle(original.ResistanceMohrCoulombFi?.Value);
        clone.ResistanceMohrCoulombKa = new PhysicalPure(original.ResistanceMohrCoulombKa?.Value);
        clone.ResistanceMohrCoulombKp = new PhysicalPure(original.ResistanceMohrCoulombKp?.Value);
        clone.Alpha_up = new PhysicalPure(original.Alpha_up?.Value);
        clone.Alpha_down = new PhysicalPure(original.Alpha_down?.Value);
        clone.ResistanceWallAdhesion = new PhysicalPressure(original.ResistanceWallAdhesion?.Value);
        clone.ResistanceCLAYMohrCoulombC = new PhysicalPressure(original.ResistanceCLAYMohrCoulombC?.Value);
        clone.ResistanceCLAYMohrCoulombFi = new PhysicalAngle(original.ResistanceCLAYMohrCoulombFi?.Value);
        clone.ResistanceCLAYSu_Slope = new PhysicalPressure(original.ResistanceCLAYSu_Slope?.Value);
        // The weak-plane flag is a direct assignment. The dip and plane-strength quantities after
        // it are copied whatever value the flag holds.
        clone.ResistanceWeakPlaneExistance = original.ResistanceWeakPlaneExistance;
        clone.ResistanceDip = new PhysicalAngle(original.ResistanceDip?.Value);
        clone.ResistanceDipVariation = new PhysicalAngle(original.ResistanceDipVariation?.Value);
        clone.ResistancePlaneCohesion = new PhysicalPressure(original.ResistancePlaneCohesion?.Value);
        clone.ResistancePlaneFrictionAngle = new PhysicalAngle(original.ResistancePlaneFrictionAngle?.Value);
        // ElasticProperty is assigned directly. The constant, variable and Winkler parameter
        // groups that follow are all copied, whichever of them that setting selects.
        clone.ElasticProperty = original.ElasticProperty;
        clone.ElasticConstantEvc = new PhysicalPressure(original.ElasticConstantEvc?.Value);
        clone.ElasticConstantEur = new PhysicalPressure(original.ElasticConstantEur?.Value);
        clone.ElasticConstantEuGradient = new PhysicalUnitWeight(original.ElasticConstantEuGradient?.Value);
        clone.ElasticVariableRvc = new PhysicalPressure(original.ElasticVariableRvc?.Value);
        clone.ElasticVariableRurRvc = new PhysicalPure(original.ElasticVariableRurRvc?.Value);
        clone.ElasticVariableAh = new PhysicalPure(original.ElasticVariableAh?.Value);
        clone.ElasticVariableAv = new PhysicalPure(original.ElasticVariableAv?.Value);
        clone.ElasticVariableExp = new PhysicalPure(original.ElasticVariableExp?.Value);
        clone.ElasticVariablePa = new PhysicalPressure(original.ElasticVariablePa?.Value);
        clone.ElasticWinklerKvc = new PhysicalUnitWeight(original.ElasticWinklerKvc?.Value);
        clone.ElasticWinklerKur = new PhysicalUnitWeight(original.ElasticWinklerKur?.Value);
        clone.ElasticWinklerKu = new PhysicalUnitWeight(original.ElasticWinklerKu?.Value);
        clone.ElasticStiffnessMultiplier = new PhysicalPure(original.ElasticStiffnessMultiplier?.Value);
        clone.ResistanceDeltaConcrete = new PhysicalAngle(original.ResistanceDeltaConcrete?.Value);
        clone.ResistanceDeltaSteel = new PhysicalAngle(original.ResistanceDeltaSteel?.Value);
        clone.ResistanceDeltaUser = new PhysicalAngle(original.ResistanceDeltaUser?.Value);
        // The TZ flags are plain assignments. The TZ quantities next to them are copied whether or
        // not their flag is set, so a switched-off value is still kept in the clone.
        clone.TZ_UseHorizontalElasticModules = original.TZ_UseHorizontalElasticModules;
        clone.TZ_UseLimitDeformation = original.TZ_UseLimitDeformation;
        // Unlike its neighbours, this line gets the number by casting the quantity, typed as
        // PhysicalBase, to double?, not by reading Value. It therefore relies on a conversion
        // operator defined for PhysicalBase. When the source is null, the ternary still passes a
        // null PhysicalBase into that cast.
        clone.TZ_LimitDeformation = new PhysicalLength((double?)(original.TZ_LimitDeformation == null ? null : (PhysicalBase)original.TZ_LimitDeformation));
        clone.TZ_UseHorizontalReactionConstant = original.TZ_UseHorizontalReactionConstant;
        clone.TZ_HorizontalReactionConstant = new PhysicalUnitWeight(original.TZ_HorizontalReactionConstant?.Value);
        clone.TZ_Delta = new PhysicalAngle(original.TZ_Delta?.Value);
        clone.TZ_CohesionAlpha = new PhysicalPure(original.TZ_CohesionAlpha?.Value);
        clone.TZ_Qslimit = new PhysicalPressure(original.TZ_Qslimit?.Value);
        clone.BondTiebackQskinuGravity = new PhysicalPressure(original.BondTiebackQskinuGravity?.Value);
        clone.BondTiebackQskinuIRS = new PhysicalPressure(original.BondTiebackQskinuIRS?.Value);
        clone.BondTiebackQskinuIGU = new PhysicalPressure(original.BondTiebackQskinuIGU?.Value);
        clone.BondTiebackAlfaGravity = new PhysicalPure(original.BondTiebackAlfaGravity?.Value);
        clone.BondTiebackAlfaIRS = new PhysicalPure(original.BondTiebackAlfaIRS?.Value);
        clone.BondTiebackAlfaIGU = new PhysicalPure(original.BondTiebackAlfaIGU?.Value);
        clone.BondSoilNailQskinu = new PhysicalPressure(original.BondSoilNailQskinu?.Value);
        clone.BondSoilNailSubgradeKs = new PhysicalUnitWeight(original.BondSoilNailSubgradeKs?.Value);
        clone.BondPileQskinu = new PhysicalPressure(original.BondPileQskinu?.Value);
        clone.BondPileQbu = new PhysicalPressure(original.BondPileQbu?.Value);
        // SoilImageTO is rebuilt from its file name alone, so a null image stays null. Properties
        // not passed to the constructor have to be copied separately afterwards.
        clone.SoilImageTO = original.SoilImageTO == null ? null : new SoilImageTO(original.SoilImageTO.FileName);
        // Without this guard, setting GraphicsColor would throw a NullReferenceException when the
        // source has no image. Inside the guard, original.SoilImageTO is known to be non-null,
        // because the clone's image exists only in that case.
        if (clone.SoilImageTO != null)
            clone.SoilImageTO.GraphicsColor = original.SoilImageTO.GraphicsColor;
        // The Est_ group uses the same null-tolerant wrapping. The mix of types matters when
        // editing: for example, Est_D10 to Est_D60 are PhysicalLength, Est_Vs and Est_Vp are
        // PhysicalVelocity, and the angle-named values are PhysicalAngle.
        clone.Est_CC = new PhysicalPure(original.Est_CC?.Value);
        clone.Est_ClayContentCC = new PhysicalPure(original.Est_ClayContentCC?.Value);
        clone.Est_ConeFactorNk = new PhysicalPure(original.Est_ConeFactorNk?.Value);
        clone.Est_CU = new PhysicalPure(original.Est_CU?.Value);
        clone.Est_D10 = new PhysicalLength(original.Est_D10?.Value);
        clone.Est_D30 = new PhysicalLength(original.Est_D30?.Value);
        clone.Est_D50 = new PhysicalLength(original.Est_D50?.Value);
        clone.Est_D60 = new PhysicalLength(original.Est_D60?.Value);
        clone.Est_Dr = new PhysicalPure(original.Est_Dr?.Value);
        clone.Est_EmaxEmin = new PhysicalPure(original.Est_EmaxEmin?.Value);
        clone.Est_Eta = new PhysicalPure(original.Est_Eta?.Value);
        clone.Est_Ficv = new PhysicalAngle(original.Est_Ficv?.Value);
        clone.Est_FicvForClays = new PhysicalAngle(original.Est_FicvForClays?.Value);
        clone.Est_Fifirst = new PhysicalAngle(original.Est_Fifirst?.Value);
        clone.Est_FineContentFC = new PhysicalPure(original.Est_FineContentFC?.Value);
        clone.Est_Fipeak = new PhysicalAngle(original.Est_Fipeak?.Value);
        clone.Est_FipeakForClays = new PhysicalAngle(original.Est_FipeakForClays?.Value);
        clone.Est_LiquidLimitLL = new PhysicalPure(original.Est_LiquidLimitLL?.Value);
        clone.Est_NFirst60 = new PhysicalPure(original.Est_NFirst60?.Value);
        clone.Est_NormalizationCoefficientCn = new PhysicalPure(original.Est_NormalizationCoefficientCn?.Value);
        clone.Est_Nspt = new PhysicalPure(original.Est_Nspt?.Value);
        clone.Est_OCR = new PhysicalPure(original.Est_OCR?.Value);
        clone.Est_Pl = new PhysicalPressure(original.Est_Pl?.Value);
        clone.Est_PlasticityIndexPI = new PhysicalPure(original.Est_PlasticityIndexPI?.Value);
        clone.Est_PlasticityLimitPL = new PhysicalPure(original.Est_PlasticityLimitPL?.Value);
        clone.Est_ShaftResistanceQs = new PhysicalPressure(original.Est_ShaftResistanceQs?.Value);
        clone.Est_SigmaFirstV = new PhysicalPressure(original.Est_SigmaFirstV?.Value);
        clone.Est_SigmaV = new PhysicalPressure(original.Est_SigmaV?.Value);
        clone.Est_SpecificGravityG = new PhysicalPure(original.Est_SpecificGravityG?.Value);
        clone.Est_TipResistanceQc = new PhysicalPressure(original.Est_TipResistanceQc?.Value);
        clone.Est_VoidRatioE = new PhysicalPure(original.Est_VoidRatioE?.Value);
        clone.Est_Vs = new PhysicalVelocity(original.Est_Vs?.Value);
        clone.Est_Vp = new PhysicalVelocity(original.Est_Vp?.Value);
        clone.Est_YoungModulusEvc = new PhysicalPressure(original.Est_YoungModulusEvc?.Value);
        clone.Est_YoungModulusEur = new PhysicalPressure(original.Est_YoungModulusEur?.Value);
        clone.Est_Su = new PhysicalPressure(original.Est_Su?.Value);
        clone.Est_FipeakNavfac = new PhysicalAngle(original.Est_FipeakNavfac?.Value);
        clone.Est_GammaTNavfac = new PhysicalUnitWeight(original.Est_GammaTNavfac?.Value);
        clone.Est_NsptForSptEstimator = new PhysicalPure(original.Est_NsptForSptEstimator?.Value);
        clone.Est_GammaDry = new PhysicalUnitWeight(original.Est_GammaDry?.Value);
        clone.Est_GammaSat = new PhysicalUnitWeight(original.Est_GammaSat?.Value);
        clone.Est_AveragePermeabilityCoeff = new PhysicalPermeabilityCoefficient(original.Est_AveragePermeabilityCoeff?.Value);
        // The DMT values mix PhysicalPressure and PhysicalPure. Est_DMT_ID, Est_DMT_KD and
        // Est_DMT_UD are pure numbers, while Est_DMT_ED is stored as a pressure.
        clone.Est_DMT_A = new PhysicalPressure(original.Est_DMT_A?.Value);
        clone.Est_DMT_B = new PhysicalPressure(original.Est_DMT_B?.Value);
        clone.Est_DMT_C = new PhysicalPressure(original.Est_DMT_C?.Value);
        clone.Est_DMT_DA = new PhysicalPressure(original.Est_DMT_DA?.Value);
        clone.Est_DMT_DB = new PhysicalPressure(original.Est_DMT_DB?.Value);
        clone.Est_DMT_p0 = new PhysicalPressure(original.Est_DMT_p0?.Value);
        clone.Est_DMT_p1 = new PhysicalPressure(original.Est_DMT_p1?.Value);
        clone.Est_DMT_p2 = new PhysicalPressure(original.Est_DMT_p2?.Value);
        clone.Est_DMT_ID = new PhysicalPure(original.Est_DMT_ID?.Value);
        clone.Est_DMT_KD = new PhysicalPure(original.Est_DMT_KD?.Value);
        clone.Est_DMT_ED = new PhysicalPressure(original.Est_DMT_ED?.Value);
        clone.Est_DMT_UD = new PhysicalPure(original.Est_DMT_UD?.Value);
        // Flac_SoilModel is assigned directly. All the Flac_ numeric parameters are copied as
        // well, whichever model it names.
        clone.Flac_SoilModel = original.Flac_SoilModel;
        clone.Flac_Pref = new PhysicalPressure(original.Flac_Pref?.Value);
        clone.Flac_S1 = new PhysicalPressure(original.Flac_S1?.Value);
        clone.Flac_S2 = new PhysicalPressure(original.Flac_S2?.Value);
        clone.Flac_S3 = new PhysicalPressure(original.Flac_S3?.Value);
        clone.Flac_InitVoidRatio = new PhysicalPure(original.Flac_InitVoidRatio?.Value);
        clone.Flac_Cohesion = new PhysicalPressure(original.Flac_Cohesion?.Value);
        clone.Flac_Friction = new PhysicalAngle(original.Flac_Friction?.Value);
        clone.Flac_Dilation = new PhysicalAngle(original.Flac_Dilation?.Value);
        clone.Flac_Tension = new PhysicalPressure(original.Flac_Tension?.Value);
        clone.Flac_Poisson = new PhysicalPure(original.Flac_Poisson?.Value);
        clone.Flac_ExponentM = new PhysicalPure(original.Flac_ExponentM?.Value);
        clone.Flac_E50ref = new PhysicalPressure(original.Flac_E50ref?.Value);
        clone.Flac_Eurref = new PhysicalPressure(original.Flac_Eurref?.Value);
        clone.Flac_Young = new PhysicalPressure(original.Flac_Young?.Value);
        // The clone is fully populated by this point. The caller owns it, and because none of the
        // quantity wrappers are shared, later changes to it cannot reach the original through
        // those wrappers.
        return clone;
    }
    
}
