/*
 * Decides whether two SoilTO objects hold the same soil data by comparing their members one at a
 * time and returning false at the first mismatch. Plain members such as the identifier, name and
 * behaviour selectors use the != operator. Each parameter member delegates to its own
 * EqualsByContent, always with false as the second argument. The optional soil image is matched on
 * whether it is present, its file name, its colour and its image source URI rather than by
 * reference. Neither object is modified, and no call order is required.
 */
namespace ParatiePlus.TransferObject
{
    public partial class SoilTO : ParatiePlusModel.Model.ModelObject.Soil
    {
        /// <summary>
        /// Returns true only when every member named below matches on both sides; any member not
        /// named here plays no part in the result, so a newly added soil property must also get a
        /// check here or differences in it will go unnoticed. There is no same-reference shortcut,
        /// so comparing an object with itself still walks every check.
        /// </summary>
        public bool EqualsByContent(SoilTO otherObject)
        {
            // A null argument gives false instead of throwing; the receiver itself is dereferenced
            // throughout, so the method has to be called on a non-null instance.
            if (otherObject == null)
            {
                return false;
            }

            // Identity is part of content here, so two soils whose parameters are all identical
            // but whose Id differs compare as unequal. Putting the cheap scalar checks first lets
            // most differing pairs return before the long run of parameter comparisons.
            if (Id != otherObject.Id) { return false; }
            if (Name != otherObject.Name) { return false; }
            // Behaviour and the other selector-like members are compared with !=, so the result
            // follows whatever equality that operator gives for their type; for strings and enums
            // this is a value comparison.
            if (Behaviour != otherObject.Behaviour) { return false; }

            // First of the delegated checks: the call is made on this object's member, so each
            // such member must be non-null on the receiver. The argument from the other object is
            // passed straight through, and how a null argument is handled is up to that method.
            if (!BondPileQbu.EqualsByContent(otherObject.BondPileQbu, false)) { return false; }

            if (!BondPileQskinu.EqualsByContent(otherObject.BondPileQskinu, false)) { return false; }

            if (!BondSoilNailQskinu.EqualsByContent(otherObject.BondSoilNailQskinu, false)) { return false; }

            if (!BondSoilNailSubgradeKs.EqualsByContent(otherObject.BondSoilNailSubgradeKs, false)) { return false; }

            if (!BondTiebackQskinuGravity.EqualsByContent(otherObject.BondTiebackQskinuGravity, false)) { return false; }

            if (!BondTiebackQskinuIRS.EqualsByContent(otherObject.BondTiebackQskinuIRS, false)) { return false; }

            if (!BondTiebackQskinuIGU.EqualsByContent(otherObject.BondTiebackQskinuIGU, false)) { return false; }

            if (!BondTiebackAlfaGravity.EqualsByContent(otherObject.BondTiebackAlfaGravity, false)) { return false; }

            if (!BondTiebackAlfaIRS.EqualsByContent(otherObject.BondTiebackAlfaIRS, false)) { return false; }

            if (!BondTiebackAlfaIGU.EqualsByContent(otherObject.BondTiebackAlfaIGU, false)) { return false; }

            // ClayBehaviour sits between parameter groups but is compared by operator like the
            // other scalar members; its position in the sequence changes only which check returns
            // first, not the final result.
            if (ClayBehaviour != otherObject.ClayBehaviour) { return false; }

            if (Description != otherObject.Description) { return false; }

            if (!ElasticConstantEu.EqualsByContent(otherObject.ElasticConstantEu, false)) { return false; }

            if (!ElasticConstantEuGradient.EqualsByContent(otherObject.ElasticConstantEuGradient, false)) { return false; }

            if (!ElasticConstantEur.EqualsByContent(otherObject.ElasticConstantEur, false)) { return false; }

            if (!ElasticConstantEvc.EqualsByContent(otherObject.ElasticConstantEvc, false)) { return false; }

            // ElasticProperty is compared, and then every elastic, Winkler and variable-stiffness
            // parameter below is compared as well, whichever value the selector holds on each
            // side.
            if (ElasticProperty != otherObject.ElasticProperty) { return false; }

            if (!ElasticStiffnessMultiplier.EqualsByContent(otherObject.ElasticStiffnessMultiplier, false)) { return false; }

            if (!ElasticVariableAh.EqualsByContent(otherObject.ElasticVariableAh, false)) { return false; }

            if (!ElasticVariableAv.EqualsByContent(otherObject.ElasticVariableAv, false)) { return false; }

            if (!ElasticVariableExp.EqualsByContent(otherObject.ElasticVariableExp, false)) { return false; }

            if (!ElasticVariablePa.EqualsByContent(otherObject.ElasticVariablePa, false)) { return false; }

            if (!ElasticVariableRurRvc.EqualsByContent(otherObject.ElasticVariableRurRvc, false)) { return false; }

            if (!ElasticVariableRvc.EqualsByContent(otherObject.ElasticVariableRvc, false)) { return false; }

            if (!ElasticWinklerKu.EqualsByContent(otherObject.ElasticWinklerKu, false)) { return false; }

            if (!ElasticWinklerKur.EqualsByContent(otherObject.ElasticWinklerKur, false)) { return false; }

            if (!ElasticWinklerKvc.EqualsByContent(otherObject.ElasticWinklerKvc, false)) { return false; }

            if (!ResistanceDeltaConcrete.EqualsByContent(otherObject.ResistanceDeltaConcrete, false)) { return false; }

            if (!ResistanceDeltaSteel.EqualsByContent(otherObject.ResistanceDeltaSteel, false)) { return false; }

            if (!ResistanceDeltaUser.EqualsByContent(otherObject.ResistanceDeltaUser, false)) { return false; }

            // Each TZ flag is compared separately from the value it sits next to, and the value is
            // always compared. For example, if both objects have TZ_UseLimitDeformation false but
            // TZ_LimitDeformation values that EqualsByContent reports as different, the method
            // still returns false at that value's check.
            if (TZ_UseHorizontalElasticModules != otherObject.TZ_UseHorizontalElasticModules) { return false; }

            if (TZ_UseLimitDeformation != otherObject.TZ_UseLimitDeformation) { return false; }

            if (!TZ_LimitDeformation.EqualsByContent(otherObject.TZ_LimitDeformation, false)) { return false; }

            if (TZ_UseHorizontalReactionConstant != otherObject.TZ_UseHorizontalReactionConstant) { return false; }

            if (!TZ_HorizontalReactionConstant.EqualsByContent(otherObject.TZ_HorizontalReactionConstant, false)) { return false; }

            if (!TZ_Delta.EqualsByContent(otherObject.TZ_Delta, false)) { return false; }

            if (!TZ_CohesionAlpha.EqualsByContent(otherObject.TZ_CohesionAlpha, false)) { return false; }

            if (!TZ_Qslimit.EqualsByContent(otherObject.TZ_Qslimit, false)) { return false; }

            // Initial stress and permeability parameters use the same delegated comparison; the
            // checks carry no cross-field logic, so each one stands alone.
            if (!InitialStressK0nc.EqualsByContent(otherObject.InitialStressK0nc, false)) { return false; }

            if (!InitialStressNocr.EqualsByContent(otherObject.InitialStressNocr, false)) { return false; }

            if (!PermeabilityKx.EqualsByContent(otherObject.PermeabilityKx, false)) { return false; }

            if (!PermeabilityKz.EqualsByContent(otherObject.PermeabilityKz, false)) { return false; }

            if (!ResistanceClayFiCV.EqualsByContent(otherObject.ResistanceClayFiCV, false)) { return false; }

            if (!ResistanceClayFiP.EqualsByContent(otherObject.ResistanceClayFiP, false)) { return false; }

            if (!ResistanceClayMinPressureKa.EqualsByContent(otherObject.ResistanceClayMinPressureKa, false)) { return false; }

            if (!ResistanceClayMinPressureSH.EqualsByContent(otherObject.ResistanceClayMinPressureSH, false)) { return false; }

            if (!ResistanceClaySu.EqualsByContent(otherObject.ResistanceClaySu, false)) { return false; }

            if (!ResistanceClaySuGradient.EqualsByContent(otherObject.ResistanceClaySuGradient, false)) { return false; }

            if (!ResistanceClayAppCohe.EqualsByContent(otherObject.ResistanceClayAppCohe, false)) { return false; }

            if (!ResistanceClayAppCoheGradient.EqualsByContent(otherObject.ResistanceClayAppCoheGradient, false)) { return false; }

            if (!ResistanceClayThrustKacv.EqualsByContent(otherObject.ResistanceClayThrustKacv, false)) { return false; }

            if (!ResistanceClayThrustKap.EqualsByContent(otherObject.ResistanceClayThrustKap, false)) { return false; }

            if (!ResistanceClayThrustKpcv.EqualsByContent(otherObject.ResistanceClayThrustKpcv, false)) { return false; }

            if (!ResistanceClayThrustKpp.EqualsByContent(otherObject.ResistanceClayThrustKpp, false)) { return false; }

            if (!ResistanceMohrCoulombC.EqualsByContent(otherObject.ResistanceMohrCoulombC, false)) { return false; }

            if (!ResistanceMohrCoulombFi.EqualsByContent(otherObject.ResistanceMohrCoulombFi, false)) { return false; }

            if (!ResistanceCLAYMohrCoulombC.EqualsByContent(otherObject.ResistanceCLAYMohrCoulombC, false)) { return false; }

            if (!ResistanceCLAYMohrCoulombFi.EqualsByContent(otherObject.ResistanceCLAYMohrCoulombFi, false)) { return false; }

            if (!ResistanceCLAYSu_Slope.EqualsByContent(otherObject.ResistanceCLAYSu_Slope, false)) { return false; }

            // As with the TZ flags, ResistanceWeakPlaneExistance being equal does not skip the
            // weak-plane values that follow; the dip, dip variation, plane cohesion and plane
            // friction angle are compared even when both flags say the plane is absent.
            if (ResistanceWeakPlaneExistance != otherObject.ResistanceWeakPlaneExistance) { return false; }

            if (!ResistanceDip.EqualsByContent(otherObject.ResistanceDip, false)) { return false; }

            if (!ResistanceDipVariation.EqualsByContent(otherObject.ResistanceDipVariation, false)) { return false; }

            if (!ResistancePlaneCohesion.EqualsByContent(otherObject.ResistancePlaneCohesion, false)) { return false; }

            if (!ResistancePlaneFrictionAngle.EqualsByContent(otherObject.ResistancePlaneFrictionAngle, false)) { return false; }

            if (!ResistanceMohrCoulombKa.EqualsByContent(otherObject.ResistanceMohrCoulombKa, false)) { return false; }

            if (!ResistanceMohrCoulombKp.EqualsByContent(otherObject.ResistanceMohrCoulombKp, false)) { return false; }

            if (!Alpha_up.EqualsByContent(otherObject.Alpha_up, false)) { return false; }

            if (!Alpha_down.EqualsByContent(otherObject.Alpha_down, false)) { return false; }

            if (!ResistanceWallAdhesion.EqualsByContent(otherObject.ResistanceWallAdhesion, false)) { return false; }

            // The soil image is optional, so presence is checked first: an image on this side only
            // is a mismatch.
            if (SoilImageTO != null && otherObject.SoilImageTO == null)
            {
                return false;
            }

            // Mirror case, with an image only on the other side. If both sides lack an image, none
            // of the image checks apply and comparison goes on to the unit weights.
            if (SoilImageTO == null && otherObject.SoilImageTO != null)
            {
                return false;
            }

            // Only when both images exist are their inner members compared; this guard also makes
            // the member accesses below safe from a null SoilImageTO.
            if (SoilImageTO != null && otherObject.SoilImageTO != null)
            {
                if (SoilImageTO.FileName != otherObject.SoilImageTO.FileName)
                {
                    return false;
                }

                // GraphicsColor is compared with != like the scalar members, so its result depends
                // on that type's equality operator.
                if (SoilImageTO.GraphicsColor != otherObject.SoilImageTO.GraphicsColor)
                {
                    return false;
                }

                // GraphicsImage is optional inside an existing image, and the same three-way
                // pattern is repeated: present on exactly one side means unequal.
                if (SoilImageTO.GraphicsImage == null && otherObject.SoilImageTO.GraphicsImage != null)
                {
                    return false;
                }

                if (SoilImageTO.GraphicsImage != null && otherObject.SoilImageTO.GraphicsImage == null)
                {
                    return false;
                }

                // When both images exist, they are matched only by UriSource. Two image objects
                // loaded from the same source count as equal, and the pixel data itself is never
                // inspected.
                if (SoilImageTO.GraphicsImage != null && otherObject.SoilImageTO.GraphicsImage != null)
                {
                    if (SoilImageTO.GraphicsImage.UriSource != otherObject.SoilImageTO.GraphicsImage.UriSource)
                    {
                        return false;
                    }
                }
            }

            // Unit weights come after the image block, so a difference in the image returns false
            // before these are evaluated; the final result is the same whichever order the checks
            // run in.
            if (!UnitWeightGammaDry.EqualsByContent(otherObject.UnitWeightGammaDry, false)) { return false; }

            if (!UnitWeightGammaSat.EqualsByContent(otherObject.UnitWeightGammaSat, false)) { return false; }

            // The Est_ members form a long run checked in the same way. Any difference in one of
            // them, such as a single changed Nspt or grain-size value, makes the two soils
            // unequal, even when every member used above matches.
            if (!Est_CC.EqualsByContent(otherObject.Est_CC, false)) { return false; }

            if (!Est_ClayContentCC.EqualsByContent(otherObject.Est_ClayContentCC, false)) { return false; }

            if (!Est_ConeFactorNk.EqualsByContent(otherObject.Est_ConeFactorNk, false)) { return false; }

            if (!Est_CU.EqualsByContent(otherObject.Est_CU, false)) { return false; }

            if (!Est_D10.EqualsByContent(otherObject.Est_D10, false)) { return false; }

            if (!Est_D30.EqualsByContent(otherObject.Est_D30, false)) { return false; }

            if (!Est_D50.EqualsByContent(otherObject.Est_D50, false)) { return false; }

            if (!Est_D60.EqualsByContent(otherObject.Est_D60, false)) { return false; }

            if (!Est_Dr.EqualsByContent(otherObject.Est_Dr, false)) { return false; }

            if (!Est_EmaxEmin.EqualsByContent(otherObject.Est_EmaxEmin, false)) { return false; }

            if (!Est_Eta.EqualsByContent(otherObject.Est_Eta, false)) { return false; }

            if (!Est_Ficv.EqualsByContent(otherObject.Est_Ficv, false)) { return false; }

            if (!Est_FicvForClays.EqualsByContent(otherObject.Est_FicvForClays, false)) { return false; }

            if (!Est_Fifirst.EqualsByContent(otherObject.Est_Fifirst, false)) { return false; }

            if (!Est_FineContentFC.EqualsByContent(otherObject.Est_FineContentFC, false)) { return false; }

            if (!Est_Fipeak.EqualsByContent(otherObject.Est_Fipeak, false)) { return false; }

            if (!Est_FipeakForClays.EqualsByContent(otherObject.Est_FipeakForClays, false)) { return false; }

            if (!Est_LiquidLimitLL.EqualsByContent(otherObject.Est_LiquidLimitLL, false)) { return false; }

            if (!Est_NFirst60.EqualsByContent(otherObject.Est_NFirst60, false)) { return false; }

            if (!Est_NormalizationCoefficientCn.EqualsByContent(otherObject.Est_NormalizationCoefficientCn, false)) { return false; }

            if (!Est_Nspt.EqualsByContent(otherObject.Est_Nspt, false)) { return false; }

            if (!Est_OCR.EqualsByContent(otherObject.Est_OCR, false)) { return false; }

            if (!Est_Pl.EqualsByContent(otherObject.Est_Pl, false)) { return false; }

            if (!Est_PlasticityIndexPI.EqualsByContent(otherObject.Est_PlasticityIndexPI, false)) { return false; }

            if (!Est_PlasticityLimitPL.EqualsByContent(otherObject.Est_PlasticityLimitPL, false)) { return false; }

            if (!Est_ShaftResistanceQs.EqualsByContent(otherObject.Est_ShaftResistanceQs, false)) { return false; }

            if (!Est_SigmaFirstV.EqualsByContent(otherObject.Est_SigmaFirstV, false)) { return false; }

            if (!Est_SigmaV.EqualsByContent(otherObject.Est_SigmaV, false)) { return false; }

            if (!Est_SpecificGravityG.EqualsByContent(otherObject.Est_SpecificGravityG, false)) { return false; }

            if (!Est_TipResistanceQc.EqualsByContent(otherObject.Est_TipResistanceQc, false)) { return false; }

            if (!Est_VoidRatioE.EqualsByContent(otherObject.Est_VoidRatioE, false)) { return false; }

            if (!Est_Vs.EqualsByContent(otherObject.Est_Vs, false)) { return false; }

            if (!Est_Vp.EqualsByContent(otherObject.Est_Vp, false)) { return false; }

            if (!Est_NsptForSptEstimator.EqualsByContent(otherObject.Est_NsptForSptEstimator, false)) { return false; }

            if (!Est_GammaTNavfac.EqualsByContent(otherObject.Est_GammaTNavfac, false)) { return false; }

            if (!Est_FipeakNavfac.EqualsByContent(otherObject.Est_FipeakNavfac, false)) { return false; }

            if (!Est_YoungModulusEvc.EqualsByContent(otherObject.Est_YoungModulusEvc, false)) { return false; }

            if (!Est_YoungModulusEur.EqualsByContent(otherObject.Est_YoungModulusEur, false)) { return false; }

            if (!Est_Su.EqualsByContent(otherObject.Est_Su, false)) { return false; }

            if (!Est_GammaDry.EqualsByContent(otherObject.Est_GammaDry, false)) { return false; }

            if (!Est_GammaSat.EqualsByContent(otherObject.Est_GammaSat, false)) { return false; }

            if (!Est_AveragePermeabilityCoeff.EqualsByContent(otherObject.Est_AveragePermeabilityCoeff, false)) { return false; }

            // The DMT group continues the same pattern; each member is independent, so adding or
            // removing one only needs its own line.
            if (!Est_DMT_A.EqualsByContent(otherObject.Est_DMT_A, false)) { return false; }

            if (!Est_DMT_B.EqualsByContent(otherObject.Est_DMT_B, false)) { return false; }

            if (!Est_DMT_C.EqualsByContent(otherObject.Est_DMT_C, false)) { return false; }

            if (!Est_DMT_DA.EqualsByContent(otherObject.Est_DMT_DA, false)) { return false; }

            if (!Est_DMT_DB.EqualsByContent(otherObject.Est_DMT_DB, false)) { return false; }

            if (!Est_DMT_p0.EqualsByContent(otherObject.Est_DMT_p0, false)) { return false; }

            if (!Est_DMT_p1.EqualsByContent(otherObject.Est_DMT_p1, false)) { return false; }

            if (!Est_DMT_p2.EqualsByContent(otherObject.Est_DMT_p2, false)) { return false; }

            if (!Est_DMT_ID.EqualsByContent(otherObject.Est_DMT_ID, false)) { return false; }

            if (!Est_DMT_KD.EqualsByContent(otherObject.Est_DMT_KD, false)) { return false; }

            if (!Est_DMT_ED.EqualsByContent(otherObject.Est_DMT_ED, false)) { return false; }

            if (!Est_DMT_UD.EqualsByContent(otherObject.Est_DMT_UD, false)) { return false; }

            // Flac_SoilModel is compared by operator, and then every Flac parameter below is
            // compared regardless of which model is selected. So two soils with the same model can
            // still differ in a parameter that model does not use, and they will compare as
            // unequal.
            if (Flac_SoilModel != otherObject.Flac_SoilModel) { return false; }

            if (!Flac_Pref.EqualsByContent(otherObject.Flac_Pref, false)) { return false; }

            if (!Flac_S1.EqualsByContent(otherObject.Flac_S1, false)) { return false; }

            if (!Flac_S2.EqualsByContent(otherObject.Flac_S2, false)) { return false; }

            if (!Flac_S3.EqualsByContent(otherObject.Flac_S3, false)) { return false; }

            if (!Flac_InitVoidRatio.EqualsByContent(otherObject.Flac_InitVoidRatio, false)) { return false; }

            if (!Flac_Cohesion.EqualsByContent(otherObject.Flac_Cohesion, false)) { return false; }

            if (!Flac_Friction.EqualsByContent(otherObject.Flac_Friction, false)) { return false; }

            if (!Flac_Dilation.EqualsByContent(otherObject.Flac_Dilation, false)) { return false; }

            if (!Flac_Tension.EqualsByContent(otherObject.Flac_Tension, false)) { return false; }

            if (!Flac_Poisson.EqualsByContent(otherObject.Flac_Poisson, false)) { return false; }

            if (!Flac_ExponentM.EqualsByContent(otherObject.Flac_ExponentM, false)) { return false; }

            if (!Flac_E50ref.EqualsByContent(otherObject.Flac_E50ref, false)) { return false; }

            if (!Flac_Eurref.EqualsByContent(otherObject.Flac_Eurref, false)) { return false; }

            if (!Flac_Young.EqualsByContent(otherObject.Flac_Young, false)) { return false; }

            // Reaching this line means every check above passed; a single mismatch anywhere would
            // already have returned false.
            return true;
        }
    }
}
