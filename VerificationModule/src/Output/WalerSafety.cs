using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace VerificationModule.Output
{
    /// <summary>
    /// Safety verification results for one waler element in one analysis stage. This mirrors
    /// TrussSafety, but Spacing is a plain double and there are extra crack-width and stirrup
    /// fields.
    /// </summary>
    public class WalerSafety
    {
        #region Public Properties
        /// <summary>
        /// Unique identifier for the waler element.
        /// </summary>
        public int WalerId { get; set; }
        /// <summary>
        /// Unique identifier of the analysis stage in which the safety verification was performed.
        /// </summary>
        public int StageId { get; set; }
        /// <summary>
        /// Name of the waler element.
        /// </summary>
        public string WalerName { get; set; }
        /// <summary>
        /// Name of the structural element this waler belongs to. It is kept separate from
        /// WalerName.
        /// </summary>
        public string StructuralElementName { get; set; }
        /// <summary>
        /// Name of the waler element's section.
        /// </summary>
        public string SectionName { get; set; }
        /// <summary>
        /// Name of the waler element's material.
        /// </summary>
        public string MaterialName { get; set; }
        /// <summary>
        /// Spacing between waler supports.
        /// </summary>
        public double Spacing { get; set; }
        /// <summary>
        /// Design assumptions for the material.
        /// </summary>
        public DesignAssumption DesignAssumption { get; set; }
        /// <summary>
        /// Name of the analysis stage in which the safety verification was performed.
        /// </summary>
        public string StageName { get; set; }
        /// <summary>
        /// Design reaction of the waler element for the analysis stage.
        /// </summary>
        public PhysicalLoad Reaction { get; set; }
        /// <summary>
        /// Design axial forces of the waler element for the analysis stage.
        /// </summary>
        public PhysicalForce Axial { get; set; }
        /// <summary>
        /// Each ratio is paired with the report string that follows it. If a ratio is updated, its
        /// report should be updated with it.
        /// </summary>
        public double RatioMoment { get; set; }
        public string RatioMomentReport { get; set; }
        public double RatioShear { get; set; }
        public string RatioShearReport { get; set; }
        public double RatioBuckling { get; set; }
        public string RatioBucklingReport { get; set; }
        /// <summary>
        /// Plain double with no unit attached, unlike the PhysicalLength and PhysicalForce
        /// properties. The unit must be agreed by whoever writes and reads it.
        /// </summary>
        public double StirrupsArea { get; set; }
        /// <summary>
        /// Plain double with no unit attached. CrackWidthReport below holds the matching detail.
        /// </summary>
        public double CrackWidth { get; set; }
        public string CrackWidthReport { get; set; }
        /// <summary>
        /// Error code for the failure verification process.
        /// if 0 the verification was successful.
        /// </summary>
        public float ErrorNumber { get; set; }
        /// <summary>
        /// Error message for the failure verification process.
        /// </summary>
        public string ErrorDescription { get; set; }
        #endregion
    }
}
