/*
 * Holds the settings for a stratigraphy analysis as physical-quantity values, flags and enums. The
 * parameterless constructor fills in defaults for the Ka/Kp dependency modes, the slope handling,
 * the contact and plastic-hinge algorithms and the settlement-estimation coefficients. The id
 * constructor chains to it, so both constructors give the same defaults. Per-stage data is kept in
 * a dictionary keyed by Stage. Reference-typed properties that the constructor does not assign,
 * such as the DeltaPhi values, DeltaMesh, the arching pressures and Alpha_up/Alpha_down, stay null
 * until a caller sets them.
 */
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;

namespace ParatiePlusModel.Model.ModelObject
{
    /// <summary>
    /// Class <c>AnalysisProperty</c> represent a set of value of type <see cref="PhysicalBase"/>
    /// used for describing parameter to use in a stratigraphy calculation.
    /// </summary>
    public class AnalysisProperty : BaseModelObject
    {
        public AnalysisProperty()
        {
            // Beta dependency is on for both Ka and Kp, while delta dependency starts off for Ka
            // and on for Kp.
            BetaDependencyKa = BetaDependency.ALWAYS;
            BetaDependencyKp = BetaDependency.ALWAYS;
            DeltaDependencyKa = DeltaDependency.NEVER;
            DeltaDependencyKp = DeltaDependency.ALWAYS;
            SlopeContribution = SlopeContributionCalculationMode.EQUIVALENT_SLOPE;

            // DeltaMeshSurcharge gets an empty PhysicalLength here, but DeltaMesh gets none, so
            // code reading DeltaMesh on a fresh instance sees null.
            DeltaMeshSurcharge = new PhysicalLength();

            PlasticHingeAlgorithm = PlasticHingeAlgorithmTypeEnum.LAGRANGE;
            ContactAlgorithm = ContactAlgorithmTypeEnum.LAGRANGE;
            // MaxPenetration starts at zero length and the penalty factor at 100, and
            // PlasticHingeHardening and PlasticHingeStifperc start at 1e-4 and 1e-3.
            MaxPenetration = new PhysicalLength(0d); 
            PenaltyFactorForContact = new PhysicalPure(100);
            PlasticHingeHardening = new PhysicalPure(1e-4);
            PlasticHingeStifperc = new PhysicalPure(1e-3);

            // The dictionary starts empty, so stage entries can be added without a null check.
            // Lookups go through Stage's own equality and hash.
            StageAnalysisPropertyDependentData = new Dictionary<Stage, AnalysisPropertyStageDependentData>();
            // Settlement-estimation defaults: PPlus dilation is 6 as an angle with vertical
            // fraction 1.05; the Boone ratios are 1, 1.35 and 0.35 with inflection constant 4.5;
            // the KJHH Y1 to Y3 values are 1.0, 0.3 and 0.5.
            SettlEstPPlusDilation = new PhysicalAngle(6d);
            SettlEstPPlusVertFraction = new PhysicalPure(1.05);
            SettlEstBooneAratio = new PhysicalPure(1);
            SettlEstBooneDsratio = new PhysicalPure(1.35);
            SettlEstBooneDminratio = new PhysicalPure(0.35);
            SettlEstBooneInflectionConstant = new PhysicalPure(4.5);
            SettlEstKJHH_Y1 = new PhysicalPure(1.0);
            SettlEstKJHH_Y2 = new PhysicalPure(0.3);
            SettlEstKJHH_Y3 = new PhysicalPure(0.5);

        }

        /// <summary>
        /// Class <c>AnalysisProperty</c> Constructor
        /// </summary>
        /// <param name="id">Identifier of this analysis property</param>
        public AnalysisProperty(int id) : this()
        {
            // Id is assigned after this() has run, so all the defaults are already in place when
            // it is set.
            Id = id;
        }
        public PhysicalPure DeltaPhiLeftDrive {get; set;}
        public PhysicalPure DeltaPhiLeftResist {get; set;}
        public PhysicalPure DeltaPhiRightDrive {get; set;}
        public PhysicalPure DeltaPhiRightResist {get; set;}

        public DeltaUse DeltaUseLeftWall {  get; set; }
        public DeltaUse DeltaUseRightWall {  get; set; }

        public PhysicalLength DeltaMesh {get; set;}
        public bool UseKaKp {get; set;}
        public bool EnableWallInteraction {get; set;}

        public BetaDependency BetaDependencyKa {get; set;}
        public BetaDependency BetaDependencyKp {get; set;}
        public DeltaDependency DeltaDependencyKa {get; set;}
        public DeltaDependency DeltaDependencyKp {get; set;}
        /// <summary>
        /// Neither MaxIterationNumber nor DefaultSubSteps is set by a constructor, so both start at
        /// 0, as does SolveUntilStageNumber.
        /// </summary>
        public int MaxIterationNumber {get; set;}
        public int DefaultSubSteps {get; set;}

        /// <summary>
        /// Indicates whether a Total Stress only analysis is performed (true)
        /// or a Combined (Effective Stress + Total Stress) analysis (false).
        /// TRUE: Total Strength Analysis.
        /// FALSE: Combined analysis.
        /// </summary>
        public bool TotalStressPathOnly {get; set;}
        public int SolveUntilStageNumber {get; set;}

        /// <summary>
        /// When TRUE activate the Z-dof on grid with free inclination on wall model
        /// </summary>
        public bool ZDofActive {get; set;}
        
        /// <summary>
        /// No Tension
        /// </summary>
        public bool NoTension {get; set;}

        /// <summary>
        /// Slope geometric modification
        /// </summary>
        public SlopeContributionCalculationMode SlopeContribution {get; set;}

        /// <summary>
        /// Increase the mesh size near surcharge/structures
        /// </summary>
        public PhysicalLength DeltaMeshSurcharge {get; set;}

        /// <summary>
        /// Assigning this property replaces the dictionary created in the constructor, and null is
        /// accepted.
        /// </summary>
        public Dictionary<Stage, AnalysisPropertyStageDependentData> StageAnalysisPropertyDependentData {get; set;}

        #region ARCHING
        /// <summary>
        /// Arching starts false, and its two pressure limits stay null until they are assigned.
        /// </summary>
        public bool Arching {get; set;}
        public PhysicalPure ArchingMinActivePressure {get; set;}
        public PhysicalPure ArchingMaxPassivePressure {get; set;}
        #endregion
        #region WGAP  
        /// <summary>
        /// Wgap starts false, and Alpha_up and Alpha_down stay null until they are assigned.
        /// </summary>
        public bool Wgap {get; set;}
        public PhysicalPure Alpha_up {get; set;}
        public PhysicalPure Alpha_down {get; set;}
        #endregion

        #region CONTACT, PLASTIC HINGE
          public PlasticHingeAlgorithmTypeEnum PlasticHingeAlgorithm {get; set;}
          public ContactAlgorithmTypeEnum ContactAlgorithm {get; set;}
          public PhysicalLength MaxPenetration {get; set;}
          public PhysicalPure PenaltyFactorForContact {get; set;}
          public PhysicalPure PlasticHingeHardening {get; set;}
          public PhysicalPure PlasticHingeStifperc {get; set;}
        #endregion

        #region Settlements estimation 
          public PhysicalAngle SettlEstPPlusDilation {get; set;}
          public PhysicalPure SettlEstPPlusVertFraction {get; set;}
          public PhysicalPure SettlEstBooneAratio {get; set;}
          public PhysicalPure SettlEstBooneDsratio {get; set;}
          public PhysicalPure SettlEstBooneDminratio {get; set;}
          public PhysicalPure SettlEstBooneInflectionConstant {get; set;}
          public PhysicalPure SettlEstKJHH_Y1 {get; set;}
          public PhysicalPure SettlEstKJHH_Y2 {get; set;}
          public PhysicalPure SettlEstKJHH_Y3 {get; set;}
        #endregion

    }
}
