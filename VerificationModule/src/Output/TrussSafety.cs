using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace VerificationModule.Output
{
    /// <summary>
    /// Represents the safety verification results for a truss element within the context of a specific analysis stage.
    /// 
    /// This class encapsulates the failure verification details for a truss, including identification,
    /// dimensions, material properties, and various safety metrics. It also includes detailed reports for
    /// specific failure criteria, providing a comprehensive summary of the truss's performance under
    /// different loading conditions.
    /// </summary>
    public class TrussSafety
    {
        #region Public Properties
        /// <summary>
        /// Unique identifier for the truss element.
        /// </summary>
        public int TrussId {  get; set; }
        /// <summary>
        /// Unique identifier of the analysis stage in which the safety verification was performed.
        /// </summary>
        public int StageId {  get; set; }
        /// <summary>
        /// Name of the truss element.
        /// </summary>
        public string TrussName {  get; set; }
        /// <summary>
        /// Name of the truss element's section.
        /// </summary>
        public string SectionName {  get; set;}
        /// <summary>
        /// Name of the truss element's material.
        /// </summary>
        public string MaterialName {  get; set; }
        /// <summary>
        /// Spacing between truss elements.
        /// </summary>
        public PhysicalLength Spacing {  get; set; }
        /// <summary>
        /// Length of the truss element's section.
        /// </summary>
        public PhysicalLength Length {  get; set; }
        /// <summary>
        /// Design assumptions for the material.
        /// </summary>
        public DesignAssumption DesignAssumption {  get; set; }
        /// <summary>
        /// Name of the analysis stage in which the safety verification was performed.
        /// </summary>
        public string StageName { get; set; }
        /// <summary>
        /// Design reaction of the truss element for the analysis stage.
        /// </summary>
        public PhysicalLoad Reaction {  get; set; }
        /// <summary>
        /// Design axial forces of the truss element for the analysis stage.
        /// </summary>
        public PhysicalForce Axial {  get; set; }
        /// <summary>
        /// Ratio of applied stress to allowable stress due to bending moment. Used for bending failure verification.
        /// if >= 1 the truss element has failed, meaning that the maximum allowable bending moment has been exceeded.
        /// </summary>
        public double RatioMoment {  get; set; }
        /// <summary>
        /// Ratio of applied shear stress to allowable shear stress. Used for shear failure verification.
        /// if >= 1 the truss element has failed, meaning that the maximum allowable shear force has been exceeded.
        /// </summary>
        public double RatioShear {  get; set; }
        /// <summary>
        /// Ratio of applied buckling stress to allowable buckling stress. Used for buckling failure verification.
        /// if >= 1 the truss element has failed, meaning that the maximum allowable axial force has been exceeded.
        /// </summary>
        public double RatioBuckling {  get; set; }
        /// <summary>
        /// Lambda value for the truss element's section slenderness around the (Y) axis.
        /// Used for buckling failure verification.
        /// </summary>
        public double Lambda_y {  get; set; }
        /// <summary>
        /// Lambda value for the truss element's section slenderness around the (Z) axis.
        /// Used for buckling failure verification.
        /// </summary>
        public double Lambda_z {  get; set; }
        /// <summary>
        /// Lambda value for the truss element's lateral restrain slenderness.
        /// Used for buckling failure verification.
        /// </summary>
        public double Lambda_lateral {  get; set; }
        /// <summary>
        /// Error code for the failure verification process.
        /// if 0 the verification was successful.
        /// </summary>
        public float ErrorNumber {  get; set; }
        /// <summary>
        /// Error message for the failure verification process.
        /// </summary>
        public string ErrorDescription { get; set; }
        /// <summary>
        /// Detailed report for the bending failure verification.
        /// Contains detailed information about the truss element's bending moment capacity
        /// and the applied bending moment.
        /// </summary>
        public string RatioMomentReport {  get; set; }
        /// <summary>
        /// Detailed report for the shear failure verification.
        /// Contains detailed information about the truss element's shear capacity
        /// and the applied shear force.
        /// </summary>
        public string RatioShearReport {  get; set; }
        /// <summary>
        /// Detailed report for the buckling failure verification.
        /// Contains detailed information about the truss element's buckling capacity
        /// and the applied axial force.
        /// </summary>
        public string RatioBucklingReport {  get; set; }
        #endregion
    }
}
