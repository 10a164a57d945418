/*
 * Produces a plain-text, multi-line report of one soil record, built from the properties SoilTO
 * inherits from Soil. PrintableRecord reads the model's current unit system once and turns it into
 * space-prefixed unit labels. It then walks a fixed sequence of property groups and appends a
 * tab-indented "label, tab, value, unit" line for each property whose wrapper object and inner
 * nullable value are both set. The Environment alias makes that name resolve to the model's type
 * rather than System.Environment. The method only reads the soil's state and returns a new string.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using Environment = ParatiePlusModel.Model.Environment;

namespace ParatiePlus.TransferObject
{
    public partial class SoilTO : Soil
    {
        /// <summary>
        /// Builds the report top to bottom in a fixed order: header, optional origin and birth
        /// date, then the physical, clay resistance, Mohr-Coulomb, weak-plane, elastic, bond,
        /// estimated and DMT groups. The result is never null or empty. Besides the header, the
        /// weak-plane existence flag and the elastic property line are always appended, so a soil
        /// with no values set still yields three lines. Lines are joined with "\n", and the last
        /// line has no terminator.
        /// </summary>
        public string PrintableRecord()
        {
            // The header assignment below overwrites this start value. Every later step appends
            // with +=, so the header must be written first.
            string result = string.Empty;

            // Each unit label is looked up once, before any line is built, for whatever unit
            // system Environment.CurrentUomSystem holds at call time; switching units and calling
            // again gives new suffixes. The leading space separates number and unit, e.g. 12.5
            // with pressure label P prints as "12.5 P". Values are printed as stored; this method
            // converts nothing.
            string noPressure = " " + UomSystem.GetUomLabel(PhysicalTypeEnum.PRESSURE, Environment.CurrentUomSystem);
            // Pure-type label, appended to the two permeability entries, the Vs and Vp estimates
            // and the average permeability coefficient.
            string noScalar = " " + UomSystem.GetUomLabel(PhysicalTypeEnum.PURE, Environment.CurrentUomSystem);
            // Length label, used only by the grain-size estimates D10, D30, D50 and D60.
            string noLength = " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem);
            // Force label, appended to the Fi-named clay and Mohr-Coulomb entries, the dip, dip
            // variation and plane friction entries, and the Est_Fi* estimates.
            string noForce = " " + UomSystem.GetUomLabel(PhysicalTypeEnum.FORCE, Environment.CurrentUomSystem);
            // Load label, used for the unit weights, the Su and cohesion gradients, the Winkler
            // and subgrade moduli and the estimated unit weights.
            string noVerticalLoad = " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LOAD, Environment.CurrentUomSystem);
            // A bare line feed is used rather than Environment.NewLine, so the output is identical
            // on every platform; a consumer splitting on "\r\n" would see a single line.
            string eol = "\n";

            #region Basic Props
            // Id and Behaviour are turned into text by their ToString through string
            // concatenation. There is no space after "Behaviour =", e.g. Name "Clay" and Id 3 give
            // "Clay Id = 3 Behaviour =" followed directly by the behaviour text. A null Name
            // concatenates as an empty string, so the line would then start with " Id = ".
            result = Name + " Id = " + Id + " Behaviour =" + Behaviour;
            // Origin and birth date appear only when set. Both labels are padded to the same
            // width, so their values start in the same column.
            if (SourceJob != null) result += eol + "Origin     " + SourceJob;
            // The birth date is written through its own ToString, so its format is whatever that
            // type produces by default.
            if (Birthdate != null) result += eol + "Birth date " + Birthdate;
            #endregion

            // Scratch variable shared by the first part of the method: each block copies the
            // wrapper's Value into it and tests it. From the Winkler Kur entry onward the blocks
            // test .Value directly instead, and both forms skip a line in the same cases.
            double? val;
            #region PhysicalProp
            // Pattern for every numeric entry below. The outer check skips a missing wrapper, the
            // inner check skips a wrapper whose nullable Value is empty, and only then is
            // Value.Value read; reading it while empty would throw InvalidOperationException. A
            // property that is present but empty therefore leaves no line, not a blank value.
            if (UnitWeightGammaSat is not null)
            {
                val = UnitWeightGammaSat.Value;
                // The number is concatenated with its default ToString, which follows the current
                // culture and applies no fixed digit count. For example, 19.5 prints as "19,5"
                // under a culture with a comma decimal separator.
                if (val is not null) result += eol + "\tUnitWeightGammaSat                          \t" + UnitWeightGammaSat.Value.Value + noVerticalLoad;
            }
            // The dry unit weight is tested independently of the saturated one, so either can
            // appear alone. With load label L and a value of 18 the line reads tab, label, tab,
            // "18 L".
            if (UnitWeightGammaDry is not null)
            {
                val = UnitWeightGammaDry.Value;
                if (val is not null) result += eol + "\tUnitWeightGammaDry                          \t" + UnitWeightGammaDry.Value.Value + noVerticalLoad;
            }
            if (PermeabilityKx is not null)
            {
                val = PermeabilityKx.Value;
                if (val is not null) result += eol + "\tPermeabilityKx                              \t" + PermeabilityKx.Value.Value + noScalar;
            }
            if (PermeabilityKz is not null)
            {
                val = PermeabilityKz.Value;
                if (val is not null) result += eol + "\tPermeabilityKz                              \t" + PermeabilityKz.Value.Value + noScalar;
            }
            if (InitialStressK0nc is not null)
            {
                val = InitialStressK0nc.Value;
                // Coefficient entries such as K0nc and Nocr get no unit suffix; the line ends
                // right after the number.
                if (val is not null) result += eol + "\tInitialStressK0nc                           \t" + InitialStressK0nc.Value.Value;
            }
            if (InitialStressNocr is not null)
            {
                val = InitialStressNocr.Value;
                if (val is not null) result += eol + "\tInitialStressNocr                           \t" + InitialStressNocr.Value.Value;
            }
            #endregion

            #region ResistanceClaySlipCircle
            // Clay resistance group. Each label is the text padded with literal spaces, then a
            // tab, so renaming or adding an entry means adjusting the spaces by hand to keep the
            // value column.
            if (ResistanceClayFiCV is not null)
            {
                val = ResistanceClayFiCV.Value;
                if (val is not null) result += eol + "\tResistanceClayFiCV                          \t" + ResistanceClayFiCV.Value.Value + noForce;
            }
            if (ResistanceClayFiP is not null)
            {
                val = ResistanceClayFiP.Value;
                if (val is not null) result += eol + "\tResistanceClayFiP                           \t" + ResistanceClayFiP.Value.Value + noForce;
            }
            // Su carries the pressure suffix, while its gradient below carries the load suffix.
            if (ResistanceClaySu is not null)
            {
                val = ResistanceClaySu.Value;
                if (val is not null) result += eol + "\tResistanceClaySu                            \t" + ResistanceClaySu.Value.Value + noPressure;
            }
            // The gradient is tested on its own, so it can be printed even when ResistanceClaySu
            // is absent.
            if (ResistanceClaySuGradient is not null)
            {
                val = ResistanceClaySuGradient.Value;
                if (val is not null) result += eol + "\tResistanceClaySuGradient                    \t" + ResistanceClaySuGradient.Value.Value + noVerticalLoad;
            }
            if (ResistanceClayAppCohe is not null)
            {
                val = ResistanceClayAppCohe.Value;
                // This label and the gradient below have a different amount of padding from their
                // neighbours, so in a fixed-width view their values start in another column.
                if (val is not null) result += eol + "\tResistanceClayAppCohe                    \t" + ResistanceClayAppCohe.Value.Value + noPressure;
            }
            if (ResistanceClayAppCoheGradient is not null)
            {
                val = ResistanceClayAppCoheGradient.Value;
                if (val is not null) result += eol + "\tResistanceClayAppCoheGradient                    \t" + ResistanceClayAppCoheGradient.Value.Value + noVerticalLoad;
            }
            // The four thrust coefficients Kacv, Kap, Kpcv and Kpp print as bare numbers.
            if (ResistanceClayThrustKacv is not null)
            {
                val = ResistanceClayThrustKacv.Value;
                if (val is not null) result += eol + "\tResistanceClayThrustKacv                    \t" + ResistanceClayThrustKacv.Value.Value;
            }
            if (ResistanceClayThrustKap is not null)
            {
                val = ResistanceClayThrustKap.Value;
                if (val is not null) result += eol + "\tResistanceClayThrustKap                     \t" + ResistanceClayThrustKap.Value.Value;
            }
            if (ResistanceClayThrustKpcv is not null)
            {
                val = ResistanceClayThrustKpcv.Value;
                if (val is not null) result += eol + "\tResistanceClayThrustKpcv                    \t" + ResistanceClayThrustKpcv.Value.Value;
            }
            if (ResistanceClayThrustKpp is not null)
            {
                val = ResistanceClayThrustKpp.Value;
                if (val is not null) result += eol + "\tResistanceClayThrustKpp                     \t" + ResistanceClayThrustKpp.Value.Value;
            }
            // The two minimum-pressure entries close the clay group, and both carry the pressure
            // suffix.
            if (ResistanceClayMinPressureSH is not null)
            {
                val = ResistanceClayMinPressureSH.Value;
                if (val is not null) result += eol + "\tResistanceClayMinPressureSH                 \t" + ResistanceClayMinPressureSH.Value.Value + noPressure;
            }
            if (ResistanceClayMinPressureKa is not null)
            {
                val = ResistanceClayMinPressureKa.Value;
                if (val is not null) result += eol + "\tResistanceClayMinPressureKa                 \t" + ResistanceClayMinPressureKa.Value.Value + noPressure;
            }
            #endregion

            #region ResistanceMohrCoulombSlipCircle

            // Mohr-Coulomb group: cohesion with the pressure suffix, Fi with the force suffix,
            // then the bare Ka and Kp coefficients.
            if (ResistanceMohrCoulombC is not null)
            {
                val = ResistanceMohrCoulombC.Value;
                if (val is not null) result += eol + "\tResistanceMohrCoulombC                      \t" + ResistanceMohrCoulombC.Value.Value + noPressure;
            }
            if (ResistanceMohrCoulombFi is not null)
            {
                val = ResistanceMohrCoulombFi.Value;
                if (val is not null) result += eol + "\tResistanceMohrCoulombFi                     \t" + ResistanceMohrCoulombFi.Value.Value + noForce;
            }
            if (ResistanceMohrCoulombKa is not null)
            {
                val = ResistanceMohrCoulombKa.Value;
                if (val is not null) result += eol + "\tResistanceMohrCoulombKa                     \t" + ResistanceMohrCoulombKa.Value.Value;
            }
            if (ResistanceMohrCoulombKp is not null)
            {
                val = ResistanceMohrCoulombKp.Value;
                if (val is not null) result += eol + "\tResistanceMohrCoulombKp                     \t" + ResistanceMohrCoulombKp.Value.Value;
            }
            #endregion

            #region ResistanceMohrCoulombWeakPlanes

            // The printed label is "WallAdhesion", not the property name, so a search of the
            // output for ResistanceWallAdhesion finds nothing.
            if (ResistanceWallAdhesion is not null)
            {
                val = ResistanceWallAdhesion.Value;
                if (val is not null) result += eol + "\tWallAdhesion                                \t" + ResistanceWallAdhesion.Value.Value + noPressure;
            }
            // Alpha_up and Alpha_down print without a unit suffix, and their labels use shorter
            // padding than the surrounding entries.
            if (Alpha_up is not null)
            {
                val = Alpha_up.Value;
                if (val is not null) result += eol + "\tAlpha_up                     \t" + Alpha_up.Value.Value;
            }
            if (Alpha_down is not null)
            {
                val = Alpha_down.Value;
                if (val is not null) result += eol + "\tAlpha_down                   \t" + Alpha_down.Value.Value;
            }

            // Written with no null check, through the value's ToString. If this property is a
            // reference type and null, concatenation yields nothing after the tab instead of
            // throwing.
            result += eol + "\tResistanceWeakPlaneExistance                \t" + ResistanceWeakPlaneExistance;
            // Dip, dip variation, plane friction and plane cohesion are printed regardless of the
            // existence flag above; each depends only on its own value being set.
            if (ResistanceDip is not null)
            {
                val = ResistanceDip.Value;
                if (val is not null) result += eol + "\tResistanceDip                               \t" + ResistanceDip.Value.Value + noForce;
            }
            // The dip variation carries the same force suffix as the dip.
            if (ResistanceDipVariation is not null)
            {
                val = ResistanceDipVariation.Value;
                if (val is not null) result += eol + "\tResistanceDipVariation                      \t" + ResistanceDipVariation.Value.Value + noForce;
            }
            if (ResistancePlaneFrictionAngle is not null)
            {
                val = ResistancePlaneFrictionAngle.Value;
                if (val is not null) result += eol + "\tResistancePlaneFrictionAngle                \t" + ResistancePlaneFrictionAngle.Value.Value + noForce;
            }
            if (ResistancePlaneCohesion is not null)
            {
                val = ResistancePlaneCohesion.Value;
                if (val is not null) result += eol + "\tResistancePlaneCohesion                     \t" + ResistancePlaneCohesion.Value.Value + noPressure;
            }
            #endregion

            #region ElasticProperty
            // Also unconditional, and one of the lines that appear even for an otherwise empty
            // soil. The constants and variables after it are each printed independently of which
            // ElasticProperty is selected.
            result += eol + "\tElasticProperty                             \t" + ElasticProperty;

            if (ElasticConstantEvc is not null)
            {
                val = ElasticConstantEvc.Value;
                if (val is not null) result += eol + "\tElasticConstantEvc                          \t" + ElasticConstantEvc.Value.Value + noPressure;
            }
            // Evc, Eur and Eu carry the pressure suffix.
            if (ElasticConstantEur is not null)
            {
                val = ElasticConstantEur.Value;
                if (val is not null) result += eol + "\tElasticConstantEur                          \t" + ElasticConstantEur.Value.Value + noPressure;
            }
            if (ElasticConstantEu is not null)
            {
                val = ElasticConstantEu.Value;
                if (val is not null) result += eol + "\tElasticConstantEu                           \t" + ElasticConstantEu.Value.Value + noPressure;
            }
            // The Eu gradient is tested on its own, so it can appear without a base Eu line.
            if (ElasticConstantEuGradient is not null)
            {
                val = ElasticConstantEuGradient.Value;
                if (val is not null) result += eol + "\tElasticConstantEuGradient                   \t" + ElasticConstantEuGradient.Value.Value + noVerticalLoad;
            }
            // Rvc carries the pressure suffix, while RurRvc, Ah, Av and Exp below print bare.
            if (ElasticVariableRvc is not null)
            {
                val = ElasticVariableRvc.Value;
                if (val is not null) result += eol + "\tElasticVariableRvc                          \t" + ElasticVariableRvc.Value.Value + noPressure;
            }
            if (ElasticVariableRurRvc is not null)
            {
                val = ElasticVariableRurRvc.Value;
                if (val is not null) result += eol + "\tElasticVariableRurRvc                       \t" + ElasticVariableRurRvc.Value.Value;
            }
            if (ElasticVariableAh is not null)
            {
                val = ElasticVariableAh.Value;
                if (val is not null) result += eol + "\tElasticVariableAh                           \t" + ElasticVariableAh.Value.Value;
            }
            if (ElasticVariableAv is not null)
            {
                val = ElasticVariableAv.Value;
                if (val is not null) result += eol + "\tElasticVariableAv                           \t" + ElasticVariableAv.Value.Value;
            }
            if (ElasticVariableExp is not null)
            {
                val = ElasticVariableExp.Value;
                if (val is not null) result += eol + "\tElasticVariableExp                          \t" + ElasticVariableExp.Value.Value;
            }
            // Pa carries the pressure suffix.
            if (ElasticVariablePa is not null)
            {
                val = ElasticVariablePa.Value;
                if (val is not null) result += eol + "\tElasticVariablePa                           \t" + ElasticVariablePa.Value.Value + noPressure;
            }
            // The three Winkler moduli Kvc, Kur and Ku carry the load suffix.
            if (ElasticWinklerKvc is not null)
            {
                val = ElasticWinklerKvc.Value;
                if (val is not null) result += eol + "\tElasticWinklerKvc                           \t" + ElasticWinklerKvc.Value.Value + noVerticalLoad;
            }
            // From here the check reads .Value directly instead of going through val. The outcome
            // is the same, so either form can be used when adding entries.
            if (ElasticWinklerKur is not null)
            {
                if (ElasticWinklerKur.Value != null) result += eol + "\tElasticWinklerKur                           \t" + ElasticWinklerKur.Value.Value + noVerticalLoad;
            }
            if (ElasticWinklerKu is not null)
            {
                if (ElasticWinklerKu.Value != null) result += eol + "\tElasticWinklerKu                            \t" + ElasticWinklerKu.Value.Value + noVerticalLoad;
            }
            // The stiffness multiplier prints as a bare number.
            if (ElasticStiffnessMultiplier is not null)
            {
                if (ElasticStiffnessMultiplier.Value != null) result += eol + "\tElasticStiffnessMultiplier                  \t" + ElasticStiffnessMultiplier.Value.Value;
            }
            #endregion

            #region BondParams
            // Bond parameters. The Qskinu entries carry the pressure suffix, and the Alfa entries
            // none.
            if (BondTiebackQskinuGravity is not null)
            {
                if (BondTiebackQskinuGravity.Value != null) result += eol + "\tBondTiebackQskinuGravity                    \t" + BondTiebackQskinuGravity.Value.Value + noPressure;
            }
            if (BondTiebackQskinuIRS is not null)
            {
                if (BondTiebackQskinuIRS.Value != null) result += eol + "\tBondTiebackQskinuIRS                        \t" + BondTiebackQskinuIRS.Value.Value + noPressure;
            }
            if (BondTiebackQskinuIGU is not null)
            {
                if (BondTiebackQskinuIGU.Value != null) result += eol + "\tBondTiebackQskinuIGU                        \t" + BondTiebackQskinuIGU.Value.Value + noPressure;
            }
            if (BondTiebackAlfaGravity is not null)
            {
                if (BondTiebackAlfaGravity.Value != null) result += eol + "\tBondTiebackAlfaGravity                      \t" + BondTiebackAlfaGravity.Value.Value;
            }
            if (BondTiebackAlfaIRS is not null)
            {
                if (BondTiebackAlfaIRS.Value != null) result += eol + "\tBondTiebackAlfaIRS                          \t" + BondTiebackAlfaIRS.Value.Value;
            }
            if (BondTiebackAlfaIGU is not null)
            {
                if (BondTiebackAlfaIGU.Value != null) result += eol + "\tBondTiebackAlfaIGU                          \t" + BondTiebackAlfaIGU.Value.Value;
            }
            // Soil nail entries: skin friction with the pressure suffix, subgrade modulus with the
            // load suffix.
            if (BondSoilNailQskinu is not null)
            {
                if (BondSoilNailQskinu.Value != null) result += eol + "\tBondSoilNailQskinu                          \t" + BondSoilNailQskinu.Value.Value + noPressure;
            }
            if (BondSoilNailSubgradeKs is not null)
            {
                if (BondSoilNailSubgradeKs.Value != null) result += eol + "\tBondSoilNailSubgradeKs                      \t" + BondSoilNailSubgradeKs.Value.Value + noVerticalLoad;
            }
            // Pile entries: Qskinu and Qbu both carry the pressure suffix.
            if (BondPileQskinu is not null)
            {
                if (BondPileQskinu.Value != null) result += eol + "\tBondPileQskinu                              \t" + BondPileQskinu.Value.Value + noPressure;
            }
            if (BondPileQbu is not null)
            {
                if (BondPileQbu.Value != null) result += eol + "\tBondPileQbu                                 \t" + BondPileQbu.Value.Value + noPressure;
            }
            #endregion

            #region REAL SOIL PROPERTIES
            // Estimated soil properties, using the same two-level presence test in the fixed order
            // below. The suffix is chosen per line, and several entries, such as the index values,
            // Nspt and OCR, print bare.
            if (Est_CC is not null)
            {
                if (Est_CC.Value != null) result += eol + "\tEst_CC                                      \t" + Est_CC.Value.Value;
            }

            if (Est_ClayContentCC is not null)
            {
                if (Est_ClayContentCC.Value != null) result += eol + "\tEst_ClayContentCC                           \t" + Est_ClayContentCC.Value.Value;
            }

            if (Est_ConeFactorNk is not null)
            {
                if (Est_ConeFactorNk.Value != null) result += eol + "\tEst_ConeFactorNk                            \t" + Est_ConeFactorNk.Value.Value;
            }

            if (Est_CU is not null)
            {
                if (Est_CU.Value != null) result += eol + "\tEst_CU                                      \t" + Est_CU.Value.Value;
            }

            // The grain diameters are the only lines with the length suffix, e.g. 0.2 with length
            // label L becomes "0.2 L".
            if (Est_D10 is not null)
            {
                if (Est_D10.Value != null) result += eol + "\tEst_D10                                     \t" + Est_D10.Value.Value + noLength;
            }

            if (Est_D30 is not null)
            {
                if (Est_D30.Value != null) result += eol + "\tEst_D30                                     \t" + Est_D30.Value.Value + noLength;
            }

            if (Est_D50 is not null)
            {
                if (Est_D50.Value != null) result += eol + "\tEst_D50                                     \t" + Est_D50.Value.Value + noLength;
            }

            if (Est_D60 is not null)
            {
                if (Est_D60.Value != null) result += eol + "\tEst_D60                                     \t" + Est_D60.Value.Value + noLength;
            }

            if (Est_Dr is not null)
            {
                if (Est_Dr.Value != null) result += eol + "\tEst_Dr                                      \t" + Est_Dr.Value.Value;
            }

            if (Est_EmaxEmin is not null)
            {
                if (Est_EmaxEmin.Value != null) result += eol + "\tEst_EmaxEmin                                \t" + Est_EmaxEmin.Value.Value;
            }

            if (Est_Eta is not null)
            {
                if (Est_Eta.Value != null) result += eol + "\tEst_Eta                                     \t" + Est_Eta.Value.Value;
            }

            // The Est_Fi* entries, peak and for-clays variants included, all carry the force
            // suffix.
            if (Est_Ficv is not null)
            {
                if (Est_Ficv.Value != null) result += eol + "\tEst_Ficv                                    \t" + Est_Ficv.Value.Value + noForce;
            }

            if (Est_FicvForClays is not null)
            {
                if (Est_FicvForClays.Value != null) result += eol + "\tEst_FicvForClays                            \t" + Est_FicvForClays.Value.Value + noForce;
            }

            if (Est_Fifirst is not null)
            {
                if (Est_Fifirst.Value != null) result += eol + "\tEst_Fifirst                                 \t" + Est_Fifirst.Value.Value + noForce;
            }

            if (Est_FineContentFC is not null)
            {
                if (Est_FineContentFC.Value != null) result += eol + "\tEst_FineContentFC                           \t" + Est_FineContentFC.Value.Value;
            }

            if (Est_Fipeak is not null)
            {
                if (Est_Fipeak.Value != null) result += eol + "\tEst_Fipeak                                  \t" + Est_Fipeak.Value.Value + noForce;
            }
            if (Est_FipeakForClays is not null)
            {
                if (Est_FipeakForClays.Value != null) result += eol + "\tEst_FipeakForClays                          \t" + Est_FipeakForClays.Value.Value + noForce;
            }
            if (Est_FipeakNavfac is not null)
            {
                if (Est_FipeakNavfac.Value != null) result += eol + "\tEst_FipeakNavfac                            \t" + Est_FipeakNavfac.Value.Value + noForce;
            }
            // Est_GammaTNavfac carries the load suffix, like the other unit weights.
            if (Est_GammaTNavfac is not null)
            {
                if (Est_GammaTNavfac.Value != null) result += eol + "\tEst_GammaTNavfac                            \t" + Est_GammaTNavfac.Value.Value + noVerticalLoad;
            }

            if (Est_LiquidLimitLL is not null)
            {
                if (Est_LiquidLimitLL.Value != null) result += eol + "\tEst_LiquidLimitLL                           \t" + Est_LiquidLimitLL.Value.Value;
            }

            if (Est_NFirst60 is not null)
            {
                if (Est_NFirst60.Value != null) result += eol + "\tEst_NFirst60                                \t" + Est_NFirst60.Value.Value;
            }

            if (Est_NormalizationCoefficientCn is not null)
            {
                if (Est_NormalizationCoefficientCn.Value != null) result += eol + "\tEst_NormalizationCoefficientCn              \t" + Est_NormalizationCoefficientCn.Value.Value;
            }

            // Est_Nspt and Est_NsptForSptEstimator are separate properties, so both can appear one
            // after the other.
            if (Est_Nspt is not null)
            {
                if (Est_Nspt.Value != null) result += eol + "\tEst_Nspt                                    \t" + Est_Nspt.Value.Value;
            }

            if (Est_NsptForSptEstimator is not null)
            {
                if (Est_NsptForSptEstimator.Value != null) result += eol + "\tEst_NsptForSptEstimator                     \t" + Est_NsptForSptEstimator.Value.Value;
            }

            if (Est_OCR is not null)
            {
                if (Est_OCR.Value != null) result += eol + "\tEst_OCR                                     \t" + Est_OCR.Value.Value;
            }

            // Est_Pl carries the pressure suffix, while the plasticity index and limit that follow
            // print bare.
            if (Est_Pl is not null)
            {
                if (Est_Pl.Value != null) result += eol + "\tEst_Pl                                      \t" + Est_Pl.Value.Value + noPressure;
            }

            if (Est_PlasticityIndexPI is not null)
            {
                if (Est_PlasticityIndexPI.Value != null) result += eol + "\tEst_PlasticityIndexPI                       \t" + Est_PlasticityIndexPI.Value.Value;
            }

            if (Est_PlasticityLimitPL is not null)
            {
                if (Est_PlasticityLimitPL.Value != null) result += eol + "\tEst_PlasticityLimitPL                       \t" + Est_PlasticityLimitPL.Value.Value;
            }

            // Shaft, stress, Su and tip resistance estimates carry the pressure suffix.
            if (Est_ShaftResistanceQs is not null)
            {
                if (Est_ShaftResistanceQs.Value != null) result += eol + "\tEst_ShaftResistanceQs                       \t" + Est_ShaftResistanceQs.Value.Value + noPressure;
            }

            if (Est_SigmaFirstV is not null)
            {
                if (Est_SigmaFirstV.Value != null) result += eol + "\tEst_SigmaFirstV                             \t" + Est_SigmaFirstV.Value.Value + noPressure;
            }

            if (Est_SigmaV is not null)
            {
                if (Est_SigmaV.Value != null) result += eol + "\tEst_SigmaV                                  \t" + Est_SigmaV.Value.Value + noPressure;
            }

            if (Est_SpecificGravityG is not null)
            {
                if (Est_SpecificGravityG.Value != null) result += eol + "\tEst_SpecificGravityG                        \t" + Est_SpecificGravityG.Value.Value;
            }

            if (Est_Su is not null)
            {
                if (Est_Su.Value != null) result += eol + "\tEst_Su                                      \t" + Est_Su.Value.Value + noPressure;
            }

            if (Est_TipResistanceQc is not null)
            {
                if (Est_TipResistanceQc.Value != null) result += eol + "\tEst_TipResistanceQc                         \t" + Est_TipResistanceQc.Value.Value + noPressure;
            }

            if (Est_VoidRatioE is not null)
            {
                if (Est_VoidRatioE.Value != null) result += eol + "\tEst_VoidRatioE                              \t" + Est_VoidRatioE.Value.Value;
            }

            // Vs and Vp carry the pure-unit suffix.
            if (Est_Vs is not null)
            {
                if (Est_Vs.Value != null) result += eol + "\tEst_Vs                                      \t" + Est_Vs.Value.Value + noScalar;
            }

            if (Est_Vp is not null)
            {
                if (Est_Vp.Value != null) result += eol + "\tEst_Vp                                      \t" + Est_Vp.Value.Value + noScalar;
            }

            if (Est_YoungModulusEvc is not null)
            {
                if (Est_YoungModulusEvc.Value != null) result += eol + "\tEst_YoungModulusEvc                         \t" + Est_YoungModulusEvc.Value.Value + noPressure;
            }

            if (Est_YoungModulusEur is not null)
            {
                if (Est_YoungModulusEur.Value != null) result += eol + "\tEst_YoungModulusEur                         \t" + Est_YoungModulusEur.Value.Value + noPressure;
            }

            // The estimated unit weights carry the load suffix.
            if (Est_GammaSat is not null)
            {
                if (Est_GammaSat.Value != null) result += eol + "\tEst_GammaSat                                \t" + Est_GammaSat.Value.Value + noVerticalLoad;
            }

            if (Est_GammaDry is not null)
            {
                if (Est_GammaDry.Value != null) result += eol + "\tEst_GammaDry                                \t" + Est_GammaDry.Value.Value + noVerticalLoad;
            }

            // Last entry of the estimated group; the DMT entries follow.
            if (Est_AveragePermeabilityCoeff is not null)
            {
                if (Est_AveragePermeabilityCoeff.Value != null) result += eol + "\tEst_AveragePermeabilityCoeff                \t" + Est_AveragePermeabilityCoeff.Value.Value + noScalar;
            }
            #endregion

            #region DMT
            //all DMT tests
            if (Est_DMT_A is not null)
            {
                // DMT group: the A, B, C, DA, DB, p0, p1 and p2 readings carry the pressure
                // suffix.
                if (Est_DMT_A.Value != null) result += eol + "\tEst_DMT_A                                   \t" + Est_DMT_A.Value.Value + noPressure;
            }
            if (Est_DMT_B is not null)
            {
                if (Est_DMT_B.Value != null) result += eol + "\tEst_DMT_B                                   \t" + Est_DMT_B.Value.Value + noPressure;
            }
            if (Est_DMT_C is not null)
            {
                if (Est_DMT_C.Value != null) result += eol + "\tEst_DMT_C                                   \t" + Est_DMT_C.Value.Value + noPressure;
            }
            if (Est_DMT_DA is not null)
            {
                if (Est_DMT_DA.Value != null) result += eol + "\tEst_DMT_DA                                  \t" + Est_DMT_DA.Value.Value + noPressure;
            }
            if (Est_DMT_DB is not null)
            {
                if (Est_DMT_DB.Value != null) result += eol + "\tEst_DMT_DB                                  \t" + Est_DMT_DB.Value.Value + noPressure;
            }
            if (Est_DMT_p0 is not null)
            {
                if (Est_DMT_p0.Value != null) result += eol + "\tEst_DMT_p0                                  \t" + Est_DMT_p0.Value.Value + noPressure;
            }
            if (Est_DMT_p1 is not null)
            {
                if (Est_DMT_p1.Value != null) result += eol + "\tEst_DMT_p1                                  \t" + Est_DMT_p1.Value.Value + noPressure;
            }
            if (Est_DMT_p2 is not null)
            {
                if (Est_DMT_p2.Value != null) result += eol + "\tEst_DMT_p2                                  \t" + Est_DMT_p2.Value.Value + noPressure;
            }

            // ID, KD and UD print as bare numbers, while ED carries the pressure suffix.
            if (Est_DMT_ID is not null)
            {
                if (Est_DMT_ID.Value != null) result += eol + "\tEst_DMT_ID                                  \t" + Est_DMT_ID.Value.Value;
            }
            if (Est_DMT_KD is not null)
            {
                if (Est_DMT_KD.Value != null) result += eol + "\tEst_DMT_KD                                  \t" + Est_DMT_KD.Value.Value;
            }
            if (Est_DMT_ED is not null)
            {
                if (Est_DMT_ED.Value != null) result += eol + "\tEst_DMT_ED                                  \t" + Est_DMT_ED.Value.Value + noPressure;
            }
            if (Est_DMT_UD is not null)
            {
                if (Est_DMT_UD.Value != null) result += eol + "\tEst_DMT_UD                                  \t" + Est_DMT_UD.Value.Value;
            }
            #endregion

            // Returned as built. The final line has no trailing "\n", so text appended by a caller
            // needs its own separator first.
            return result;
        }
    }
}
