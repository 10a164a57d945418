/*
 * Converts analysis settings between the model object AnalysisProperty and its transfer-object
 * subclass, and supports copying and comparing them. CreateTO maps a model object into a new
 * transfer object, CreateMO maps a transfer object back into a plain model object, and Clone
 * copies a transfer object into a new one. All three copy plain fields by assignment and rebuild
 * each physical-quantity field as a fresh PhysicalLength, PhysicalPure or PhysicalAngle from its
 * inner value, falling back to a default instance (or null in a few CreateMO cases) when that
 * value is missing. The stage-dependent data travels alongside through the matching methods of
 * StageAnalysisPropertyDependentDataTO. EqualsByContent then compares two transfer objects field
 * by field, ignoring Id.
 */
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// Transfer-object form of AnalysisProperty: it inherits every analysis field from the model
    /// type and adds only the stage-dependent data in its own transfer-object form.
    /// </summary>
    public class AnalysisPropertyTO: AnalysisProperty
    {
        /// <summary>
        /// Builds an instance with whatever the base parameterless constructor sets;
        /// StageAnalysisPropertyDependentDataTO stays null until something assigns it, which
        /// matters for EqualsByContent.
        /// </summary>
        public AnalysisPropertyTO()
        {
        }

        /// <summary>
        /// Forwards the id to the base constructor; Clone, CreateTO and CreateMO all pass the
        /// source Id here, so every copy keeps the identity of the object it came from.
        /// </summary>
        public AnalysisPropertyTO(int id)
            : base(id)
        {
        }

        /// <summary>
        /// Stage-dependent data in transfer-object form. Clone fills it from this object's value,
        /// CreateTO builds it from the whole model object, and CreateMO turns it back into the
        /// model's StageAnalysisPropertyDependentData.
        /// </summary>
        public StageAnalysisPropertyDependentDataTO StageAnalysisPropertyDependentDataTO { get; set; }

        /// <summary>
        /// Clone
        /// </summary>
        /// <returns>AnalysisPropertyTO</returns>
        public AnalysisPropertyTO Clone()
        {
            // Copies enums, flags and numbers by plain assignment. Each quantity field is rebuilt
            // only when the source object exists and its Value has a value; otherwise a default
            // instance is used. Alpha_up, Alpha_down and MaxPenetration fall back to 0, and
            // PenaltyFactorForContact falls back to 100. For example, a source whose
            // PenaltyFactorForContact.Value is null clones to PhysicalPure(100), so the clone and
            // source can differ on that field even though the source had nothing set.
            AnalysisPropertyTO result = new(this.Id)
            {
                BetaDependencyKa = this.BetaDependencyKa,
                BetaDependencyKp = this.BetaDependencyKp,
                DeltaDependencyKa = this.DeltaDependencyKa,
                DeltaDependencyKp = this.DeltaDependencyKp,
                DeltaMesh = this.DeltaMesh != null && this.DeltaMesh.Value.HasValue ? new PhysicalLength(this.DeltaMesh.Value.Value) : new PhysicalLength(),
                DeltaPhiLeftDrive = this.DeltaPhiLeftDrive != null && this.DeltaPhiLeftDrive.Value.HasValue ? new PhysicalPure(this.DeltaPhiLeftDrive.Value.Value) : new PhysicalPure(),
                DeltaPhiLeftResist = this.DeltaPhiLeftResist != null && this.DeltaPhiLeftResist.Value.HasValue ? new PhysicalPure(this.DeltaPhiLeftResist.Value.Value) : new PhysicalPure(),
                DeltaPhiRightDrive = this.DeltaPhiRightDrive != null && this.DeltaPhiRightDrive.Value.HasValue ? new PhysicalPure(this.DeltaPhiRightDrive.Value.Value) : new PhysicalPure(),
                DeltaPhiRightResist = this.DeltaPhiRightResist != null && this.DeltaPhiRightResist.Value.HasValue ? new PhysicalPure(this.DeltaPhiRightResist.Value.Value) : new PhysicalPure(),
                UseKaKp = this.UseKaKp,
                MaxIterationNumber = this.MaxIterationNumber,
                DefaultSubSteps = this.DefaultSubSteps,
                TotalStressPathOnly = this.TotalStressPathOnly,
                ZDofActive = this.ZDofActive,
                NoTension = this.NoTension,
                SolveUntilStageNumber = this.SolveUntilStageNumber,
                SlopeContribution = this.SlopeContribution,
                DeltaMeshSurcharge = this.DeltaMeshSurcharge != null && this.DeltaMeshSurcharge.Value.HasValue ? new PhysicalLength(this.DeltaMeshSurcharge.Value.Value) : new PhysicalLength(),
                Arching = this.Arching,
                ArchingMaxPassivePressure = this.ArchingMaxPassivePressure != null && this.ArchingMaxPassivePressure.Value.HasValue ? new PhysicalPure(this.ArchingMaxPassivePressure.Value.Value) : new PhysicalPure(),
                ArchingMinActivePressure = this.ArchingMinActivePressure != null && this.ArchingMinActivePressure.Value.HasValue ? new PhysicalPure(this.ArchingMinActivePressure.Value.Value) : new PhysicalPure(),
                Alpha_up = this.Alpha_up != null && this.Alpha_up.Value.HasValue ? new PhysicalPure(this.Alpha_up.Value.Value) : new PhysicalPure(0),
                Alpha_down = this.Alpha_down != null && this.Alpha_down.Value.HasValue ? new PhysicalPure(this.Alpha_down.Value.Value) : new PhysicalPure(0),
                Wgap = this.Wgap,
                PlasticHingeAlgorithm = this.PlasticHingeAlgorithm,
                ContactAlgorithm = this.ContactAlgorithm,
                MaxPenetration = this.MaxPenetration != null && this.MaxPenetration.Value.HasValue ? new PhysicalLength(this.MaxPenetration.Value.Value) : new PhysicalLength(0),
                PenaltyFactorForContact = this.PenaltyFactorForContact != null && this.PenaltyFactorForContact.Value.HasValue ? new PhysicalPure(this.PenaltyFactorForContact.Value.Value) : new PhysicalPure(100),
                PlasticHingeHardening = this.PlasticHingeHardening != null && this.PlasticHingeHardening.Value.HasValue ? new PhysicalPure(this.PlasticHingeHardening.Value.Value) : new PhysicalPure(),
                PlasticHingeStifperc = this.PlasticHingeStifperc != null && this.PlasticHingeStifperc.Value.HasValue ? new PhysicalPure(this.PlasticHingeStifperc.Value.Value) : new PhysicalPure(),
                SettlEstPPlusDilation = this.SettlEstPPlusDilation != null && this.SettlEstPPlusDilation.Value.HasValue ? new PhysicalAngle(this.SettlEstPPlusDilation.Value.Value) : new PhysicalAngle(),
                SettlEstPPlusVertFraction = this.SettlEstPPlusVertFraction != null && this.SettlEstPPlusVertFraction.Value.HasValue ? new PhysicalPure(this.SettlEstPPlusVertFraction.Value.Value) : new PhysicalPure(),
                SettlEstBooneAratio = this.SettlEstBooneAratio != null && this.SettlEstBooneAratio.Value.HasValue ? new PhysicalPure(this.SettlEstBooneAratio.Value.Value) : new PhysicalPure(),
                SettlEstBooneDsratio = this.SettlEstBooneDsratio != null && this.SettlEstBooneDsratio.Value.HasValue ? new PhysicalPure(this.SettlEstBooneDsratio.Value.Value) : new PhysicalPure(),
                SettlEstBooneDminratio = this.SettlEstBooneDminratio != null && this.SettlEstBooneDminratio.Value.HasValue ? new PhysicalPure(this.SettlEstBooneDminratio.Value.Value) : new PhysicalPure(),
                SettlEstBooneInflectionConstant = this.SettlEstBooneInflectionConstant != null && this.SettlEstBooneInflectionConstant.Value.HasValue ? new PhysicalPure(this.SettlEstBooneInflectionConstant.Value.Value) : new PhysicalPure(),
                SettlEstKJHH_Y1 = this.SettlEstKJHH_Y1 != null && this.SettlEstKJHH_Y1.Value.HasValue ? new PhysicalPure(this.SettlEstKJHH_Y1.Value.Value) : new PhysicalPure(),
                SettlEstKJHH_Y2 = this.SettlEstKJHH_Y2 != null && this.SettlEstKJHH_Y2.Value.HasValue ? new PhysicalPure(this.SettlEstKJHH_Y2.Value.Value) : new PhysicalPure(),
                SettlEstKJHH_Y3 = this.SettlEstKJHH_Y3 != null && this.SettlEstKJHH_Y3.Value.HasValue ? new PhysicalPure(this.SettlEstKJHH_Y3.Value.Value) : new PhysicalPure(),
                DeltaUseLeftWall = this.DeltaUseLeftWall,
                DeltaUseRightWall = this.DeltaUseRightWall,
                EnableWallInteraction = this.EnableWallInteraction,
            };
            // Dependent data is set after the initializer from the result of the dependent type's
            // Clone applied to this object's value, rather than being copied over as the same
            // reference.
            result.StageAnalysisPropertyDependentDataTO = StageAnalysisPropertyDependentDataTO.Clone(this.StageAnalysisPropertyDependentDataTO);
            // Every quantity field of the result is a newly constructed object, so changing a
            // quantity on the clone does not change the instance held by this object.
            return result;
        }

        /// <summary>
        /// CreateTO
        /// </summary>
        /// <param name="analysisProperty">analysisProperty</param>
        /// <returns>AnalysisPropertyTO</returns>
        public static AnalysisPropertyTO CreateTO(AnalysisProperty analysisProperty)
        {
            // Maps a model object into a transfer object using the same field rules and fallback
            // values as Clone, with 0 for the Alpha fields and MaxPenetration and 100 for
            // PenaltyFactorForContact. Reading analysisProperty.Id before anything else means a
            // null argument raises NullReferenceException. Unlike Clone, the dependent data is
            // built inside the initializer from the whole model object rather than from an
            // existing transfer object.
            AnalysisPropertyTO result = new(analysisProperty.Id)
            {
                BetaDependencyKa = analysisProperty.BetaDependencyKa,
                BetaDependencyKp = analysisProperty.BetaDependencyKp,
                DeltaDependencyKa = analysisProperty.DeltaDependencyKa,
                DeltaDependencyKp = analysisProperty.DeltaDependencyKp,
                DeltaMesh = analysisProperty.DeltaMesh != null && analysisProperty.DeltaMesh.Value.HasValue ? new PhysicalLength(analysisProperty.DeltaMesh.Value.Value) : new PhysicalLength(),
                DeltaPhiLeftDrive = analysisProperty.DeltaPhiLeftDrive != null && analysisProperty.DeltaPhiLeftDrive.Value.HasValue ? new PhysicalPure(analysisProperty.DeltaPhiLeftDrive.Value.Value) : new PhysicalPure(),
                DeltaPhiLeftResist = analysisProperty.DeltaPhiLeftResist != null && analysisProperty.DeltaPhiLeftResist.Value.HasValue ? new PhysicalPure(analysisProperty.DeltaPhiLeftResist.Value.Value) : new PhysicalPure(),
                DeltaPhiRightDrive = analysisProperty.DeltaPhiRightDrive != null && analysisProperty.DeltaPhiRightDrive.Value.HasValue ? new PhysicalPure(analysisProperty.DeltaPhiRightDrive.Value.Value) : new PhysicalPure(),
                DeltaPhiRightResist = analysisProperty.DeltaPhiRightResist != null && analysisProperty.DeltaPhiRightResist.Value.HasValue ? new PhysicalPure(analysisProperty.DeltaPhiRightResist.Value.Value) : new PhysicalPure(),
                UseKaKp = analysisProperty.UseKaKp,
                MaxIterationNumber = analysisProperty.MaxIterationNumber,
                DefaultSubSteps = analysisProperty.DefaultSubSteps,
                TotalStressPathOnly = analysisProperty.TotalStressPathOnly,
                ZDofActive = analysisProperty.ZDofActive,
                NoTension = analysisProperty.NoTension,
                SolveUntilStageNumber = analysisProperty.SolveUntilStageNumber,
                SlopeContribution = analysisProperty.SlopeContribution,
                DeltaMeshSurcharge = analysisProperty.DeltaMeshSurcharge != null && analysisProperty.DeltaMeshSurcharge.Value.HasValue ? new PhysicalLength(analysisProperty.DeltaMeshSurcharge.Value.Value) : new PhysicalLength(),
                Arching = analysisProperty.Arching,
                ArchingMaxPassivePressure = analysisProperty.ArchingMaxPassivePressure != null && analysisProperty.ArchingMaxPassivePressure.Value.HasValue ? new PhysicalPure(analysisProperty.ArchingMaxPassivePressure.Value.Value) : new PhysicalPure(),
                ArchingMinActivePressure = analysisProperty.ArchingMinActivePressure != null && analysisProperty.ArchingMinActivePressure.Value.HasValue ? new PhysicalPure(analysisProperty.ArchingMinActivePressure.Value.Value) : new PhysicalPure(),
                Alpha_up = analysisProperty.Alpha_up != null && analysisProperty.Alpha_up.Value.HasValue ? new PhysicalPure(analysisProperty.Alpha_up.Value.Value) : new PhysicalPure(0),
                Alpha_down = analysisProperty.Alpha_down != null && analysisProperty.Alpha_down.Value.HasValue ? new PhysicalPure(analysisProperty.Alpha_down.Value.Value) : new PhysicalPure(0),
                Wgap = analysisProperty.Wgap,
                PlasticHingeAlgorithm = analysisProperty.PlasticHingeAlgorithm,
                ContactAlgorithm = analysisProperty.ContactAlgorithm,
                MaxPenetration = analysisProperty.MaxPenetration != null && analysisProperty.MaxPenetration.Value.HasValue ? new PhysicalLength(analysisProperty.MaxPenetration.Value.Value) : new PhysicalLength(0),
                PenaltyFactorForContact = analysisProperty.PenaltyFactorForContact != null && analysisProperty.PenaltyFactorForContact.Value.HasValue ? new PhysicalPure(analysisProperty.PenaltyFactorForContact.Value.Value) : new PhysicalPure(100),
                PlasticHingeHardening = analysisProperty.PlasticHingeHardening != null && analysisProperty.PlasticHingeHardening.Value.HasValue ? new PhysicalPure(analysisProperty.PlasticHingeHardening.Value.Value) : new PhysicalPure(),
                PlasticHingeStifperc = analysisProperty.PlasticHingeStifperc != null && analysisProperty.PlasticHingeStifperc.Value.HasValue ? new PhysicalPure(analysisProperty.PlasticHingeStifperc.Value.Value) : new PhysicalPure(),
                SettlEstPPlusDilation = analysisProperty.SettlEstPPlusDilation != null && analysisProperty.SettlEstPPlusDilation.Value.HasValue ? new PhysicalAngle(analysisProperty.SettlEstPPlusDilation.Value.Value) : new PhysicalAngle(),
                SettlEstPPlusVertFraction = analysisProperty.SettlEstPPlusVertFraction != null && analysisProperty.SettlEstPPlusVertFraction.Value.HasValue ? new PhysicalPure(analysisProperty.SettlEstPPlusVertFraction.Value.Value) : new PhysicalPure(),
                SettlEstBooneAratio = analysisProperty.SettlEstBooneAratio != null && analysisProperty.SettlEstBooneAratio.Value.HasValue ? new PhysicalPure(analysisProperty.SettlEstBooneAratio.Value.Value) : new PhysicalPure(),
                SettlEstBooneDsratio = analysisProperty.SettlEstBooneDsratio != null && analysisProperty.SettlEstBooneDsratio.Value.HasValue ? new PhysicalPure(analysisProperty.SettlEstBooneDsratio.Value.Value) : new PhysicalPure(),
                SettlEstBooneDminratio = analysisProperty.SettlEstBooneDminratio != null && analysisProperty.SettlEstBooneDminratio.Value.HasValue ? new PhysicalPure(analysisProperty.SettlEstBooneDminratio.Value.Value) : new PhysicalPure(),
                SettlEstBooneInflectionConstant = analysisProperty.SettlEstBooneInflectionConstant != null && analysisProperty.SettlEstBooneInflectionConstant.Value.HasValue ? new PhysicalPure(analysisProperty.SettlEstBooneInflectionConstant.Value.Value) : new PhysicalPure(),
                SettlEstKJHH_Y1 = analysisProperty.SettlEstKJHH_Y1 != null && analysisProperty.SettlEstKJHH_Y1.Value.HasValue ? new PhysicalPure(analysisProperty.SettlEstKJHH_Y1.Value.Value) : new PhysicalPure(),
                SettlEstKJHH_Y2 = analysisProperty.SettlEstKJHH_Y2 != null && analysisProperty.SettlEstKJHH_Y2.Value.HasValue ? new PhysicalPure(analysisProperty.SettlEstKJHH_Y2.Value.Value) : new PhysicalPure(),
                SettlEstKJHH_Y3 = analysisProperty.SettlEstKJHH_Y3 != null && analysisProperty.SettlEstKJHH_Y3.Value.HasValue ? new PhysicalPure(analysisProperty.SettlEstKJHH_Y3.Value.Value) : new PhysicalPure(),
                DeltaUseLeftWall = analysisProperty.DeltaUseLeftWall,
                DeltaUseRightWall = analysisProperty.DeltaUseRightWall,
                StageAnalysisPropertyDependentDataTO = StageAnalysisPropertyDependentDataTO.CreateTO(analysisProperty),
                EnableWallInteraction = analysisProperty.EnableWallInteraction,
            };
            // Every quantity field of the returned object is non-null, because each branch of
            // every conditional above constructs an instance. EqualsByContent relies on this for
            // the receiver's fields.
            return result;
        }

        /// <summary>
        /// CreateMO
        /// </summary>
        /// <param name="analysisPropertyTO">analysisPropertyTO</param>
        /// <returns>AnalysisProperty</returns>
        public static AnalysisProperty CreateMO(AnalysisPropertyTO analysisPropertyTO)
        {
            // Converts back into a plain AnalysisProperty, not a transfer object, so the result
            // has no StageAnalysisPropertyDependentDataTO; its StageAnalysisPropertyDependentData
            // comes from the dependent type's CreateMO. Most fallbacks match CreateTO.
            // SettlEstPPlusDilation, SettlEstPPlusVertFraction and SettlEstKJHH_Y1 to Y3, however,
            // fall back to null here instead of to a default instance, so a missing value for
            // those stays null in the model object.
            AnalysisProperty result = new(analysisPropertyTO.Id)
            {
                BetaDependencyKa = analysisPropertyTO.BetaDependencyKa,
                BetaDependencyKp = analysisPropertyTO.BetaDependencyKp,
                DeltaDependencyKa = analysisPropertyTO.DeltaDependencyKa,
                DeltaDependencyKp = analysisPropertyTO.DeltaDependencyKp,
                DeltaMesh = analysisPropertyTO.DeltaMesh != null && analysisPropertyTO.DeltaMesh.Value.HasValue ? new PhysicalLength(analysisPropertyTO.DeltaMesh.Value.Value) : new PhysicalLength(),
                DeltaPhiLeftDrive = analysisPropertyTO.DeltaPhiLeftDrive != null && analysisPropertyTO.DeltaPhiLeftDrive.Value.HasValue ? new PhysicalPure(analysisPropertyTO.DeltaPhiLeftDrive.Value.Value) : new PhysicalPure(),
                DeltaPhiLeftResist = analysisPropertyTO.DeltaPhiLeftResist != null && analysisPropertyTO.DeltaPhiLeftResist.Value.HasValue ? new PhysicalPure(analysisPropertyTO.DeltaPhiLeftResist.Value.Value) : new PhysicalPure(),
                DeltaPhiRightDrive = analysisPropertyTO.DeltaPhiRightDrive != null && analysisPropertyTO.DeltaPhiRightDrive.Value.HasValue ? new PhysicalPure(analysisPropertyTO.DeltaPhiRightDrive.Value.Value) : new PhysicalPure(),
                DeltaPhiRightResist = analysisPropertyTO.DeltaPhiRightResist != null && analysisPropertyTO.DeltaPhiRightResist.Value.HasValue ? new PhysicalPure(analysisPropertyTO.DeltaPhiRightResist.Value.Value) : new PhysicalPure(),
                UseKaKp = analysisPropertyTO.UseKaKp,
                MaxIterationNumber = analysisPropertyTO.MaxIterationNumber,
                DefaultSubSteps = analysisPropertyTO.DefaultSubSteps,
                TotalStressPathOnly = analysisPropertyTO.TotalStressPathOnly,
                ZDofActive = analysisPropertyTO.ZDofActive,
                NoTension = analysisPropertyTO.NoTension,
                SolveUntilStageNumber = analysisPropertyTO.SolveUntilStageNumber,
                SlopeContribution = analysisPropertyTO.SlopeContribution,
                DeltaMeshSurcharge = analysisPropertyTO.DeltaMeshSurcharge != null && analysisPropertyTO.DeltaMeshSurcharge.Value.HasValue ? new PhysicalLength(analysisPropertyTO.DeltaMeshSurcharge.Value.Value) : new PhysicalLength(),
                Arching = analysisPropertyTO.Arching,
                ArchingMaxPassivePressure = analysisPropertyTO.ArchingMaxPassivePressure != null && analysisPropertyTO.ArchingMaxPassivePressure.Value.HasValue ? new PhysicalPure(analysisPropertyTO.ArchingMaxPassivePressure.Value.Value) : new PhysicalPure(),
                ArchingMinActivePressure = analysisPropertyTO.ArchingMinActivePressure != null && analysisPropertyTO.ArchingMinActivePressure.Value.HasValue ? new PhysicalPure(analysisPropertyTO.ArchingMinActivePressure.Value.Value) : new PhysicalPure(),
                Alpha_up = analysisPropertyTO.Alpha_up != null && analysisPropertyTO.Alpha_up.Value.HasValue ? new PhysicalPure(analysisPropertyTO.Alpha_up.Value.Value) : new PhysicalPure(0),
                Alpha_down = analysisPropertyTO.Alpha_down != null && analysisPropertyTO.Alpha_down.Value.HasValue ? new PhysicalPure(analysisPropertyTO.Alpha_down.Value.Value) : new PhysicalPure(0),
                Wgap = analysisPropertyTO.Wgap,
                PlasticHingeAlgorithm = analysisPropertyTO.PlasticHingeAlgorithm,
                ContactAlgorithm = analysisPropertyTO.ContactAlgorithm,
                MaxPenetration = analysisPropertyTO.MaxPenetration != null && analysisPropertyTO.MaxPenetration.Value.HasValue ? new PhysicalLength(analysisPropertyTO.MaxPenetration.Value.Value) : new PhysicalLength(0),
                PenaltyFactorForContact = analysisPropertyTO.PenaltyFactorForContact != null && analysisPropertyTO.PenaltyFactorForContact.Value.HasValue ? new PhysicalPure(analysisPropertyTO.PenaltyFactorForContact.Value.Value) : new PhysicalPure(100),
                PlasticHingeHardening = analysisPropertyTO.PlasticHingeHardening != null && analysisPropertyTO.PlasticHingeHardening.Value.HasValue ? new PhysicalPure(analysisPropertyTO.PlasticHingeHardening.Value.Value) : new PhysicalPure(),
                PlasticHingeStifperc = analysisPropertyTO.PlasticHingeStifperc != null && analysisPropertyTO.PlasticHingeStifperc.Value.HasValue ? new PhysicalPure(analysisPropertyTO.PlasticHingeStifperc.Value.Value) : new PhysicalPure(),
                SettlEstPPlusDilation = analysisPropertyTO.SettlEstPPlusDilation != null && analysisPropertyTO.SettlEstPPlusDilation.Value.HasValue ? new PhysicalAngle(analysisPropertyTO.SettlEstPPlusDilation.Value.Value) : null,
                SettlEstPPlusVertFraction = analysisPropertyTO.SettlEstPPlusVertFraction != null && analysisPropertyTO.SettlEstPPlusVertFraction.Value.HasValue ? new PhysicalPure(analysisPropertyTO.SettlEstPPlusVertFraction.Value.Value) : null,
                SettlEstBooneAratio = analysisPropertyTO.SettlEstBooneAratio != null && analysisPropertyTO.SettlEstBooneAratio.Value.HasValue ? new PhysicalPure(analysisPropertyTO.SettlEstBooneAratio.Value.Value) : new PhysicalPure(),
                SettlEstBooneDsratio = analysisPropertyTO.SettlEstBooneDsratio != null && analysisPropertyTO.SettlEstBooneDsratio.Value.HasValue ? new PhysicalPure(analysisPropertyTO.SettlEstBooneDsratio.Value.Value) : new PhysicalPure(),
                SettlEstBooneDminratio = analysisPropertyTO.SettlEstBooneDminratio != null && analysisPropertyTO.SettlEstBooneDminratio.Value.HasValue ? new PhysicalPure(analysisPropertyTO.SettlEstBooneDminratio.Value.Value) : new PhysicalPure(),
                SettlEstBooneInflectionConstant = analysisPropertyTO.SettlEstBooneInflectionConstant != null && analysisPropertyTO.SettlEstBooneInflectionConstant.Value.HasValue ? new PhysicalPure(analysisPropertyTO.SettlEstBooneInflectionConstant.Value.Value) : new PhysicalPure(),
                SettlEstKJHH_Y1 = analysisPropertyTO.SettlEstKJHH_Y1 != null && analysisPropertyTO.SettlEstKJHH_Y1.Value.HasValue ? new PhysicalPure(analysisPropertyTO.SettlEstKJHH_Y1.Value.Value) : null,
                SettlEstKJHH_Y2 = analysisPropertyTO.SettlEstKJHH_Y2 != null && analysisPropertyTO.SettlEstKJHH_Y2.Value.HasValue ? new PhysicalPure(analysisPropertyTO.SettlEstKJHH_Y2.Value.Value) : null,
                SettlEstKJHH_Y3 = analysisPropertyTO.SettlEstKJHH_Y3 != null && analysisPropertyTO.SettlEstKJHH_Y3.Value.HasValue ? new PhysicalPure(analysisPropertyTO.SettlEstKJHH_Y3.Value.Value) : null,
                DeltaUseLeftWall = analysisPropertyTO.DeltaUseLeftWall,
                DeltaUseRightWall = analysisPropertyTO.DeltaUseRightWall,
                StageAnalysisPropertyDependentData = StageAnalysisPropertyDependentDataTO.CreateMO(analysisPropertyTO.StageAnalysisPropertyDependentDataTO),
                EnableWallInteraction = analysisPropertyTO.EnableWallInteraction,
            };
            // When a result from this method is passed back through CreateTO, the null quantity
            // fields come back as default-constructed instances. That round trip therefore does
            // not reproduce the null entries exactly.
            return result;
        }

        /// <summary>
        /// EqualsByContent
        /// </summary>
        /// <param name="otherObject">otherObject</param>
        /// <returns>bool</returns>
        public bool EqualsByContent(AnalysisPropertyTO otherObject)
        {
            // A null argument compares unequal rather than throwing. The checks below then stop at
            // the first mismatching field, so the order only affects speed, not the result.
            if (otherObject is null)
            {
                return false;
            }

            // The dependency options and the later flags, counters and algorithm choices are
            // compared with the != operator on the property types.
            if (this.BetaDependencyKa != otherObject.BetaDependencyKa)
            {
                return false;
            }

            if (this.BetaDependencyKp != otherObject.BetaDependencyKp)
            {
                return false;
            }

            if (this.DeltaDependencyKa != otherObject.DeltaDependencyKa)
            {
                return false;
            }

            if (this.DeltaDependencyKp != otherObject.DeltaDependencyKp)
            {
                return false;
            }

            // Quantity fields are compared through their own EqualsByContent, called on this
            // object's value. That needs the receiver's field to be non-null, which holds for
            // objects produced by Clone or CreateTO.
            if (!this.DeltaMesh.EqualsByContent(otherObject.DeltaMesh))
            {
                return false;
            }

            // The four friction-angle adjustments are compared one by one, left before right and
            // drive before resist, mirroring the order used in the mappings.
            if (!this.DeltaPhiLeftDrive.EqualsByContent(otherObject.DeltaPhiLeftDrive))
            {
                return false;
            }

            if (!this.DeltaPhiLeftResist.EqualsByContent(otherObject.DeltaPhiLeftResist))
            {
                return false;
            }

            if (!this.DeltaPhiRightDrive.EqualsByContent(otherObject.DeltaPhiRightDrive))
            {
                return false;
            }

            if (!this.DeltaPhiRightResist.EqualsByContent(otherObject.DeltaPhiRightResist))
            {
                return false;
            }

            // From here on, the analysis switches and solver limits are compared with plain
            // inequality.
            if (this.UseKaKp != otherObject.UseKaKp)
            {
                return false;
            }

            // A different iteration limit alone is enough to treat two objects as different in
            // content, even when every quantity matches.
            if (this.MaxIterationNumber != otherObject.MaxIterationNumber)
            {
                return false;
            }

            if (this.DefaultSubSteps != otherObject.DefaultSubSteps)
            {
                return false;
            }

            if (this.TotalStressPathOnly != otherObject.TotalStressPathOnly)
            {
                return false;
            }

            if (this.ZDofActive != otherObject.ZDofActive)
            {
                return false;
            }

            if (this.NoTension != otherObject.NoTension)
            {
                return false;
            }

            // The stage limit is compared as a plain value; no range or stage existence is checked
            // here.
            if (this.SolveUntilStageNumber != otherObject.SolveUntilStageNumber)
            {
                return false;
            }

            // The dependent data is compared only when this side has some. If this side's value is
            // null, the other side's dependent data is not examined at all, so a null here never
            // causes a mismatch.
            if (this.StageAnalysisPropertyDependentDataTO is not null)
            {
                // Delegates the comparison to the dependent type, passing the other object's value
                // as it is, even when that value is null.
                if (!this.StageAnalysisPropertyDependentDataTO.EqualsByContent(otherObject.StageAnalysisPropertyDependentDataTO))
                {
                    return false;
                }
            }

            // Checks resume with the plain slope contribution setting after the dependent-data
            // block.
            if (this.SlopeContribution != otherObject.SlopeContribution)
            {
                return false;
            }

            // The surcharge mesh length is a quantity and is compared through its own
            // EqualsByContent.
            if (!this.DeltaMeshSurcharge.EqualsByContent(otherObject.DeltaMeshSurcharge))
            {
                return false;
            }

            // The arching switch is compared before its two pressure limits, which are compared as
            // quantities below.
            if (this.Arching != otherObject.Arching)
            {
                return false;
            }

            if (!this.ArchingMaxPassivePressure.EqualsByContent(otherObject.ArchingMaxPassivePressure))
            {
                return false;
            }

            if (!this.ArchingMinActivePressure.EqualsByContent(otherObject.ArchingMinActivePressure))
            {
                return false;
            }

            // Alpha_up and Alpha_down fall back to PhysicalPure(0) in Clone and CreateTO. A source
            // whose Alpha value is unset therefore produces a copy that compares against 0, not
            // against an empty value.
            if (!this.Alpha_up.EqualsByContent(otherObject.Alpha_up))
            {
                return false;
            }

            if (!this.Alpha_down.EqualsByContent(otherObject.Alpha_down))
            {
                return false;
            }

            // Wgap and the two algorithm choices are compared with != like the other non-quantity
            // fields.
            if (this.Wgap != otherObject.Wgap)
            {
                return false;
            }

            if (this.PlasticHingeAlgorithm != otherObject.PlasticHingeAlgorithm)
            {
                return false;
            }

            if (this.ContactAlgorithm != otherObject.ContactAlgorithm)
            {
                return false;
            }

            // MaxPenetration falls back to PhysicalLength(0) in the mappings, so an unset source
            // value compares as length 0 on the copy.
            if (!this.MaxPenetration.EqualsByContent(otherObject.MaxPenetration))
            {
                return false;
            }

            // Copies made from a source whose value is unset hold PhysicalPure(100). For example,
            // a CreateTO result from such a source equals another transfer object only if that
            // object also holds 100 here.
            if (!this.PenaltyFactorForContact.EqualsByContent(otherObject.PenaltyFactorForContact))
            {
                return false;
            }

            // The two plastic-hinge quantities are compared after the contact settings, through
            // their own EqualsByContent.
            if (!this.PlasticHingeHardening.EqualsByContent(otherObject.PlasticHingeHardening))
            {
                return false;
            }

            if (!this.PlasticHingeStifperc.EqualsByContent(otherObject.PlasticHingeStifperc))
            {
                return false;
            }

            // The settlement-estimate quantities are compared one by one. In CreateMO, several of
            // them may be null on the model side, but this method only ever compares transfer
            // objects.
            if (!this.SettlEstPPlusDilation.EqualsByContent(otherObject.SettlEstPPlusDilation))
            {
                return false;
            }

            if (!this.SettlEstPPlusVertFraction.EqualsByContent(otherObject.SettlEstPPlusVertFraction))
            {
                return false;
            }

            // The ratio fields and the inflection constant of that group are compared with the
            // same quantity comparison.
            if (!this.SettlEstBooneAratio.EqualsByContent(otherObject.SettlEstBooneAratio))
            {
                return false;
            }

            if (!this.SettlEstBooneDsratio.EqualsByContent(otherObject.SettlEstBooneDsratio))
            {
                return false;
            }

            if (!this.SettlEstBooneDminratio.EqualsByContent(otherObject.SettlEstBooneDminratio))
            {
                return false;
            }

            if (!this.SettlEstBooneInflectionConstant.EqualsByContent(otherObject.SettlEstBooneInflectionConstant))
            {
                return false;
            }

            // The three settlement coordinates are compared separately, so any single differing
            // value makes the objects unequal.
            if (!this.SettlEstKJHH_Y1.EqualsByContent(otherObject.SettlEstKJHH_Y1))
            {
                return false;
            }

            if (!this.SettlEstKJHH_Y2.EqualsByContent(otherObject.SettlEstKJHH_Y2))
            {
                return false;
            }

            if (!this.SettlEstKJHH_Y3.EqualsByContent(otherObject.SettlEstKJHH_Y3))
            {
                return false;
            }

            // The left and right wall options are compared as plain values after all quantity
            // fields.
            if (this.DeltaUseLeftWall != otherObject.DeltaUseLeftWall)
            {
                return false;
            }

            if (this.DeltaUseRightWall != otherObject.DeltaUseRightWall)
            {
                return false;
            }

            // EnableWallInteraction is the last field checked; it was also the last field set in
            // each of the mappings above.
            if (this.EnableWallInteraction != otherObject.EnableWallInteraction)
            {
                return false;
            }

            // Reaching here means every compared field matched. Id is never compared, so two
            // transfer objects with different Ids but identical settings count as equal.
            return true;
        }
    }
}
