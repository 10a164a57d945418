/*
 * Holds the full parameter set of one soil as a mutable bag of typed physical quantities. It
 * covers unit weights, permeability, initial stress, clay and Mohr-Coulomb strength, wall
 * friction, weak planes, elastic and Winkler stiffness, T-Z settings, bond strengths, display
 * settings, estimator values and FLAC model values. The parameterless constructor creates a fresh
 * quantity object for most of these properties, so callers can use them straight after
 * construction. The id constructor chains to it and then sets the inherited Id. ToString gives a
 * short summary of name, behaviour and unit weights, followed by the base description.
 */
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Windows.Media;

namespace ParatiePlusModel.Model.ModelObject
{
    public class Soil : BaseModelObject
    {
        /// <summary>
        /// Assigns a new quantity object to every quantity property it lists, so those can be
        /// dereferenced immediately. Description, the three ResistanceCLAY* properties and every
        /// Flac_* property are not set here. They stay null, and Flac_SoilModel keeps its enum's
        /// default. Code that reads them must check for null or assign them first. When adding a
        /// property, add its initialiser here too, or it starts out null.
        /// </summary>
        public Soil()
        {
            // Name, Birthdate and SourceJob start as empty strings rather than null; Description
            // is left out and stays null.
            Name = string.Empty;
            // Both behaviour enums start at UNDEFINED, so a new soil shows that no behaviour has
            // been chosen yet.
            Behaviour = SoilBehaviourEnum.UNDEFINED;
            ClayBehaviour = SoilClayBehaviourEnum.UNDEFINED;

            Birthdate = string.Empty;
            SourceJob = string.Empty;

            // The parameterless quantity constructors leave each value at whatever default its
            // quantity type defines. Only a few entries further down pass an explicit starting
            // number.
            UnitWeightGammaSat = new PhysicalUnitWeight();
            UnitWeightGammaDry = new PhysicalUnitWeight();
            PermeabilityKx = new PhysicalPermeabilityCoefficient();
            PermeabilityKz = new PhysicalPermeabilityCoefficient();

            InitialStressK0nc = new PhysicalPure();
            InitialStressNocr = new PhysicalPure();

            // Clay strength, clay thrust coefficients, minimum pressures and Mohr-Coulomb
            // parameters are all created together, whichever behaviour is later selected.
            // Switching behaviour therefore never finds a null in either group.
            ResistanceClayFiCV = new PhysicalAngle();
            ResistanceClayFiP = new PhysicalAngle();
            ResistanceClaySu = new PhysicalPressure();
            ResistanceClaySuGradient = new PhysicalUnitWeight();
            ResistanceClayAppCohe = new PhysicalPressure();
            ResistanceClayAppCoheGradient = new PhysicalUnitWeight();
            ResistanceClayThrustKacv = new PhysicalPure();
            ResistanceClayThrustKap = new PhysicalPure();
            ResistanceClayThrustKpcv = new PhysicalPure();
            ResistanceClayThrustKpp = new PhysicalPure();
            ResistanceClayMinPressureSH = new PhysicalPressure();
            ResistanceClayMinPressureKa = new PhysicalPressure();
            ResistanceMohrCoulombC = new PhysicalPressure();
            ResistanceMohrCoulombFi = new PhysicalAngle();
            ResistanceMohrCoulombKa = new PhysicalPure();
            ResistanceMohrCoulombKp = new PhysicalPure();

            ResistanceDeltaConcrete = new PhysicalAngle();
            ResistanceDeltaSteel = new PhysicalAngle();
            ResistanceDeltaUser = new PhysicalAngle();
            ResistanceWallAdhesion = new PhysicalPressure();
            // Alpha_up and Alpha_down are given 0.0 explicitly rather than relying on the type's
            // default.
            Alpha_up = new PhysicalPure(0.0);
            Alpha_down = new PhysicalPure(0.0);
            // The weak plane starts switched off. Its dip, dip variation, friction angle and
            // cohesion are still created, so they can be edited before the flag is turned on.
            ResistanceWeakPlaneExistance = false;
            ResistanceDip = new PhysicalAngle();
            // Unlike its neighbours, ResistanceDipVariation is constructed with an explicit value
            // of 1.
            ResistanceDipVariation = new PhysicalAngle(1);
            ResistancePlaneFrictionAngle = new PhysicalAngle();
            ResistancePlaneCohesion = new PhysicalPressure();


            // ElasticProperty starts UNDEFINED. The constant (Evc, Eur, Eu and gradient), variable
            // (Rvc, RurRvc, Ah, Av, Exp, Pa) and Winkler (Kvc, Kur, Ku) groups are all created
            // regardless of which one is selected.
            ElasticProperty = SoilElasticPropertyEnum.UNDEFINED;
            ElasticConstantEvc = new PhysicalPressure();
            ElasticConstantEur = new PhysicalPressure();
            ElasticConstantEu = new PhysicalPressure();
            ElasticConstantEuGradient = new PhysicalUnitWeight();
            ElasticVariableRvc = new PhysicalPressure();
            ElasticVariableRurRvc = new PhysicalPure();
            ElasticVariableAh = new PhysicalPure();
            ElasticVariableAv = new PhysicalPure();
            ElasticVariableExp = new PhysicalPure();
            ElasticVariablePa = new PhysicalPressure();
            ElasticWinklerKvc = new PhysicalUnitWeight();
            ElasticWinklerKur = new PhysicalUnitWeight();
            ElasticWinklerKu = new PhysicalUnitWeight();

            ElasticStiffnessMultiplier = new PhysicalPure();


            // T-Z defaults turn the horizontal reaction constant on and turn horizontal elastic
            // modules and limit deformation off. TZ_CohesionAlpha starts at 0.5 and TZ_Qslimit at
            // 0.0. TZ_LimitDeformation is still created while its flag is false.
            TZ_UseHorizontalElasticModules = false;
            TZ_UseLimitDeformation = false;
            TZ_LimitDeformation = new PhysicalLength();
            TZ_UseHorizontalReactionConstant = true;
            TZ_HorizontalReactionConstant = new PhysicalUnitWeight();
            TZ_Delta = new PhysicalAngle();
            TZ_CohesionAlpha = new PhysicalPure(0.5);
            TZ_Qslimit = new PhysicalPressure(0.0);


            // Each of the three tieback variants, Gravity, IRS and IGU, gets its own Qskinu
            // pressure and its own alfa factor. The properties are declared in a different order
            // from this list, but each one is set once.
            BondTiebackQskinuGravity = new PhysicalPressure();
            BondTiebackQskinuIRS = new PhysicalPressure();
            BondTiebackQskinuIGU = new PhysicalPressure();
            BondTiebackAlfaGravity = new PhysicalPure();
            BondTiebackAlfaIRS = new PhysicalPure();
            BondTiebackAlfaIGU = new PhysicalPure();

            // Soil-nail and pile bond values are created as defaults, just like the tieback ones.
            BondSoilNailQskinu = new PhysicalPressure();
            BondSoilNailSubgradeKs = new PhysicalUnitWeight();

            BondPileQskinu = new PhysicalPressure();
            BondPileQbu = new PhysicalPressure();


            // A new soil is drawn in WPF gray with no image name.
            GraphicsImageName = string.Empty;
            GraphicsColor = Colors.Gray;

            // The estimator quantities are initialised here in a different order from their
            // declarations. Check the whole list when adding one. Four entries start from explicit
            // numbers rather than type defaults: Est_ConeFactorNk at 15.0, Est_Eta at 65.0,
            // Est_OCR at 1.0 and Est_SpecificGravityG at 2.65.
            Est_CC = new PhysicalPure();
            Est_ClayContentCC = new PhysicalPure();
            Est_ConeFactorNk = new PhysicalPure(15.0);
            Est_CU = new PhysicalPure();
            Est_D10 = new PhysicalLength();
            Est_D30 = new PhysicalLength();
            Est_D50 = new PhysicalLength();
            Est_D60 = new PhysicalLength();
            Est_Dr = new PhysicalPure();
            Est_EmaxEmin = new PhysicalPure();
            Est_Eta = new PhysicalPure(65.0);
            Est_Ficv = new PhysicalAngle();
            Est_FicvForClays = new PhysicalAngle();
            Est_Fifirst = new PhysicalAngle();
            Est_FineContentFC = new PhysicalPure();
            Est_Fipeak = new PhysicalAngle();
            Est_FipeakForClays = new PhysicalAngle();
            Est_FipeakNavfac = new PhysicalAngle();
            Est_GammaTNavfac = new PhysicalUnitWeight();
            Est_LiquidLimitLL = new PhysicalPure();
            Est_NFirst60 = new PhysicalPure();
            Est_NormalizationCoefficientCn = new PhysicalPure();
            Est_Nspt = new PhysicalPure();
            Est_NsptForSptEstimator = new PhysicalPure();
            Est_OCR = new PhysicalPure(1.0);
            Est_Pl = new PhysicalPressure();
            Est_PlasticityIndexPI = new PhysicalPure();
            Est_PlasticityLimitPL = new PhysicalPure();
            Est_ShaftResistanceQs = new PhysicalPressure();
            Est_SigmaFirstV = new PhysicalPressure();
            Est_SigmaV = new PhysicalPressure();
            Est_SpecificGravityG = new PhysicalPure(2.65);
            Est_Su = new PhysicalPressure();
            Est_TipResistanceQc = new PhysicalPressure();
            Est_VoidRatioE = new PhysicalPure();
            Est_Vs = new PhysicalVelocity();
            Est_Vp = new PhysicalVelocity();
            Est_YoungModulusEvc = new PhysicalPressure();
            Est_YoungModulusEur = new PhysicalPressure();

            // Est_GammaSat, Est_GammaDry and Est_AveragePermeabilityCoeff are kept separate from
            // UnitWeightGammaSat, UnitWeightGammaDry and the permeability properties. Nothing in
            // this class copies values between the two sets.
            Est_GammaSat = new PhysicalUnitWeight();
            Est_GammaDry = new PhysicalUnitWeight();
            Est_AveragePermeabilityCoeff = new PhysicalPermeabilityCoefficient();

            // Every DMT quantity is created with an explicit 0, whether it is a pressure (A, B, C,
            // DA, DB, p0–p2, ED) or a pure number (ID, KD, UD).
            Est_DMT_A = new PhysicalPressure(0);
            Est_DMT_B = new PhysicalPressure(0);
            Est_DMT_C = new PhysicalPressure(0);
            Est_DMT_DA = new PhysicalPressure(0);
            Est_DMT_DB = new PhysicalPressure(0);
            Est_DMT_p0 = new PhysicalPressure(0);
            Est_DMT_p1 = new PhysicalPressure(0);
            Est_DMT_p2 = new PhysicalPressure(0);
            Est_DMT_ID = new PhysicalPure(0);
            Est_DMT_KD = new PhysicalPure(0);
            Est_DMT_ED = new PhysicalPressure(0);
            Est_DMT_UD = new PhysicalPure(0);
        }

        /// <summary>
        /// Runs the parameterless constructor first, so a soil built with an id gets exactly the
        /// same defaults. It then sets Id, which this class does not declare and therefore inherits
        /// from BaseModelObject.
        /// </summary>
        public Soil(int id) : this()
        {
            Id = id;
        }

        public string Name { get; set; }
        /// <summary>
        /// Description has no initialiser, so it is null on a new Soil, unlike Name, which starts
        /// empty.
        /// </summary>
        public string Description { get; set; }
        public SoilBehaviourEnum Behaviour { get; set; }
        public SoilClayBehaviourEnum ClayBehaviour { get; set; }

        public string Birthdate { get; set; }
        public string SourceJob { get; set; }

        public PhysicalUnitWeight UnitWeightGammaSat { get; set; }
        public PhysicalUnitWeight UnitWeightGammaDry { get; set; }
        public PhysicalPermeabilityCoefficient PermeabilityKx { get; set; }
        public PhysicalPermeabilityCoefficient PermeabilityKz { get; set; }

        public PhysicalPure InitialStressK0nc { get; set; }
        public PhysicalPure InitialStressNocr { get; set; }

        public PhysicalAngle ResistanceClayFiCV { get; set; }
        public PhysicalAngle ResistanceClayFiP { get; set; }
        public PhysicalPressure ResistanceClaySu { get; set; }
        public PhysicalUnitWeight ResistanceClaySuGradient { get; set; }
        public PhysicalPressure ResistanceClayAppCohe { get; set; }
        public PhysicalUnitWeight ResistanceClayAppCoheGradient { get; set; }

        public PhysicalPure ResistanceClayThrustKacv { get; set; }
        public PhysicalPure ResistanceClayThrustKap { get; set; }
        public PhysicalPure ResistanceClayThrustKpcv { get; set; }
        public PhysicalPure ResistanceClayThrustKpp { get; set; }
        public PhysicalPressure ResistanceClayMinPressureSH { get; set; }
        public PhysicalPressure ResistanceClayMinPressureKa { get; set; }

        public PhysicalPressure ResistanceMohrCoulombC { get; set; }
        public PhysicalAngle ResistanceMohrCoulombFi { get; set; }
        public PhysicalPure ResistanceMohrCoulombKa { get; set; }
        public PhysicalPure ResistanceMohrCoulombKp { get; set; }

        public PhysicalAngle ResistanceDeltaConcrete { get; set; }
        public PhysicalAngle ResistanceDeltaSteel { get; set; }
        public PhysicalAngle ResistanceDeltaUser { get; set; }
        public PhysicalPressure ResistanceWallAdhesion { get; set; }
        public PhysicalPure Alpha_up { get; set; }
        public PhysicalPure Alpha_down { get; set; }

        /// <summary>
        /// These three clay properties are not created by the constructor and remain null until
        /// assigned. Callers must not dereference them on a freshly built soil.
        /// </summary>
        public PhysicalPressure ResistanceCLAYMohrCoulombC { get; set; }
        public PhysicalAngle ResistanceCLAYMohrCoulombFi { get; set; }
        public PhysicalPressure ResistanceCLAYSu_Slope { get; set; }


        /// <summary>
        /// Defaults to false from the constructor; the four weak-plane quantities below exist
        /// regardless of this flag.
        /// </summary>
        public bool ResistanceWeakPlaneExistance { get; set; }
        public PhysicalAngle ResistanceDip { get; set; }
        public PhysicalAngle ResistanceDipVariation { get; set; }
        public PhysicalAngle ResistancePlaneFrictionAngle { get; set; }
        public PhysicalPressure ResistancePlaneCohesion { get; set; }

        public SoilElasticPropertyEnum ElasticProperty { get; set; }
        public PhysicalPressure ElasticConstantEvc { get; set; }
        public PhysicalPressure ElasticConstantEur { get; set; }
        public PhysicalPressure ElasticConstantEu { get; set; }
        public PhysicalUnitWeight ElasticConstantEuGradient { get; set; }
        public PhysicalPressure ElasticVariableRvc { get; set; }
        public PhysicalPure ElasticVariableRurRvc { get; set; }
        public PhysicalPure ElasticVariableAh { get; set; }
        public PhysicalPure ElasticVariableAv { get; set; }
        public PhysicalPure ElasticVariableExp { get; set; }
        public PhysicalPressure ElasticVariablePa { get; set; }

        public PhysicalUnitWeight ElasticWinklerKvc { get; set; }
        public PhysicalUnitWeight ElasticWinklerKur { get; set; }
        public PhysicalUnitWeight ElasticWinklerKu { get; set; }

        public PhysicalPure ElasticStiffnessMultiplier { get; set; }

        /// <summary>
        /// When TZ_UseLimitDeformation is false, TZ_LimitDeformation still holds an object, so code
        /// that reads it cannot rely on a null check to detect that it is unused.
        /// </summary>
        public bool TZ_UseHorizontalElasticModules { get; set; }
        public bool TZ_UseLimitDeformation { get; set; }
        public PhysicalLength TZ_LimitDeformation { get; set; }
        public bool TZ_UseHorizontalReactionConstant { get; set; }
        public PhysicalUnitWeight TZ_HorizontalReactionConstant { get; set; }
        public PhysicalAngle TZ_Delta { get; set; }
        public PhysicalPure TZ_CohesionAlpha { get; set; }
        public PhysicalPressure TZ_Qslimit { get; set; }

        public PhysicalPressure BondTiebackQskinuGravity { get; set; }
        public PhysicalPressure BondTiebackQskinuIGU { get; set; }
        public PhysicalPressure BondTiebackQskinuIRS { get; set; }
        public PhysicalPure BondTiebackAlfaGravity { get; set; }
        public PhysicalPure BondTiebackAlfaIRS { get; set; }
        public PhysicalPure BondTiebackAlfaIGU { get; set; }

        public PhysicalPressure BondSoilNailQskinu { get; set; }
        public PhysicalUnitWeight BondSoilNailSubgradeKs { get; set; }

        public PhysicalPressure BondPileQskinu { get; set; }
        public PhysicalPressure BondPileQbu { get; set; }

        public string GraphicsImageName { get; set; }
        /// <summary>
        /// WPF Color is a value type, so a channel cannot be changed through this property.
        /// Changing one means assigning a whole new Color.
        /// </summary>
        public Color GraphicsColor { get; set; }                    // WPF Color Type


        public PhysicalPressure Est_SigmaV { get; set; }
        public PhysicalPressure Est_SigmaFirstV { get; set; }
        /// <summary>
        /// Est_OCR is one of the few estimator values that does not start at its type's default;
        /// the constructor sets it to 1.0.
        /// </summary>
        public PhysicalPure Est_OCR { get; set; }
        public PhysicalPure Est_Nspt { get; set; }
        public PhysicalPure Est_NFirst60 { get; set; }
        public PhysicalPure Est_Eta { get; set; }
        public PhysicalPure Est_NormalizationCoefficientCn { get; set; }
        public PhysicalPure Est_SpecificGravityG { get; set; }
        public PhysicalPure Est_VoidRatioE { get; set; }

        public PhysicalPressure Est_TipResistanceQc { get; set; }
        public PhysicalPressure Est_ShaftResistanceQs { get; set; }
        /// <summary>
        /// Est_ConeFactorNk starts at 15.0 from the constructor, while the CPT resistances Qc and
        /// Qs and Est_Pl use defaults.
        /// </summary>
        public PhysicalPure Est_ConeFactorNk { get; set; }
        public PhysicalPressure Est_Pl { get; set; }

        // DMT Parameters
        public PhysicalPressure Est_DMT_A { get; set; }
        public PhysicalPressure Est_DMT_B { get; set; }
        public PhysicalPressure Est_DMT_C { get; set; }
        public PhysicalPressure Est_DMT_DA { get; set; }
        public PhysicalPressure Est_DMT_DB { get; set; }
        public PhysicalPressure Est_DMT_p0 { get; set; }
        public PhysicalPressure Est_DMT_p1 { get; set; }
        public PhysicalPressure Est_DMT_p2 { get; set; }
        public PhysicalPure Est_DMT_ID { get; set; }
        public PhysicalPure Est_DMT_KD { get; set; }
        public PhysicalPressure Est_DMT_ED { get; set; }
        public PhysicalPure Est_DMT_UD { get; set; }

        // SPT & Soil-Engine: wave velocities
        public PhysicalVelocity Est_Vs { get; set; }
        public PhysicalVelocity Est_Vp { get; set; }

        // Soil-Engine estimation
        public PhysicalPure Est_PlasticityLimitPL { get; set; }
        public PhysicalPure Est_LiquidLimitLL { get; set; }
        public PhysicalPure Est_PlasticityIndexPI { get; set; }
        /// <summary>
        /// The four grain-size lengths D10, D30, D50 and D60 are created as default PhysicalLength
        /// objects, with no ordering enforced between them.
        /// </summary>
        public PhysicalLength Est_D10 { get; set; }
        public PhysicalLength Est_D30 { get; set; }
        public PhysicalLength Est_D50 { get; set; }
        public PhysicalLength Est_D60 { get; set; }
        public PhysicalPure Est_CU { get; set; }
        public PhysicalPure Est_CC { get; set; }
        public PhysicalPure Est_FineContentFC { get; set; }
        public PhysicalPure Est_ClayContentCC { get; set; }
        public PhysicalPure Est_EmaxEmin { get; set; }
        public PhysicalAngle Est_Ficv { get; set; }
        public PhysicalAngle Est_Fipeak { get; set; }
        public PhysicalPure Est_Dr { get; set; }
        public PhysicalAngle Est_Fifirst { get; set; }
        public PhysicalAngle Est_FicvForClays { get; set; }
        public PhysicalAngle Est_FipeakForClays { get; set; }
        public PhysicalPure Est_NsptForSptEstimator { get; set; }
        public PhysicalAngle Est_FipeakNavfac { get; set; }
        public PhysicalUnitWeight Est_GammaTNavfac { get; set; }
        public PhysicalPressure Est_YoungModulusEvc { get; set; }
        public PhysicalPressure Est_YoungModulusEur { get; set; }
        public PhysicalPressure Est_Su { get; set; }
        public PhysicalUnitWeight Est_GammaSat { get; set; }
        public PhysicalUnitWeight Est_GammaDry { get; set; }

        public PhysicalPermeabilityCoefficient Est_AveragePermeabilityCoeff { get; set; }




        // FLAC 参数：模型类型和基本应力参数
        public FLACSoilModelEnum Flac_SoilModel { get; set; }
        /// <summary>
        /// Flac_SoilModel above and every Flac_ quantity in this group are skipped by the
        /// constructor. The model enum starts at its zero value, and the pressures and void ratio
        /// are null until FLAC-related code creates them.
        /// </summary>
        public PhysicalPressure Flac_Pref { get; set; }
        public PhysicalPressure Flac_S1 { get; set; }
        public PhysicalPressure Flac_S2 { get; set; }
        public PhysicalPressure Flac_S3 { get; set; }
        public PhysicalPure Flac_InitVoidRatio { get; set; }

        // FLAC CMohr 参数:		
        public PhysicalPressure Flac_Cohesion { get; set; }
        /// <summary>
        /// The CMohr group (cohesion, friction, dilation, tension) is also null on a new soil.
        /// </summary>
        public PhysicalAngle Flac_Friction { get; set; }
        public PhysicalAngle Flac_Dilation { get; set; }
        public PhysicalPressure Flac_Tension { get; set; }

        // FLAC Hard Soil 参数:		
        public PhysicalPure Flac_Poisson { get; set; }
        /// <summary>
        /// Flac_Poisson and Flac_ExponentM are null until assigned, like the rest of the FLAC
        /// values.
        /// </summary>
        public PhysicalPure Flac_ExponentM { get; set; }

        /// <summary>
        /// The stiffness values Flac_E50ref, Flac_Eurref and Flac_Young have no constructor
        /// defaults either.
        /// </summary>
        public PhysicalPressure Flac_E50ref { get; set; }
        public PhysicalPressure Flac_Eurref { get; set; }
        public PhysicalPressure Flac_Young { get; set; }
        /// <summary>
        /// Reports only Name, Behaviour, the two unit weights and base.ToString(). The
        /// null-conditional calls let a missing unit weight print as nothing instead of throwing.
        /// For example, with UnitWeightGammaDry set to null the text shows "UnitWeightGammaDry:"
        /// followed directly by " base:". A null Name likewise concatenates as an empty string.
        /// Behaviour prints its enum member name, such as UNDEFINED.
        /// </summary>
        public override string ToString()
        {
            return "" +
                   "[Soil -" +
                   " Name:" + Name +
                   " Behaviour:" + Behaviour.ToString() +
                   " UnitWeightGammaSat:" + UnitWeightGammaSat?.ToString() +
                   " UnitWeightGammaDry:" + UnitWeightGammaDry?.ToString() +
                   " base:" + base.ToString() +
                   "]";
        }
    }
}
