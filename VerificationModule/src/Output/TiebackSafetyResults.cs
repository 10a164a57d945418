using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;

namespace VerificationModule.Output {
  /**
   * <summary>
   * Class used to store the verification results of cables and anchors.
   * It stores a list of TiebackSafety, each one referred to a single tieback.
   * </summary>
   */
  public class TiebackSafetyResults {
    /// <summary>
    /// The list starts empty rather than null, so callers can add tiebacks straight away and
    /// iterate with no null check.
    /// </summary>
    public TiebackSafetyResults() {
      TiebackSafetyList = new List<TiebackSafety>();
    }
    /// <summary>
    /// The list holds one entry per checked tieback, per stage and design assumption; the setter
    /// lets a caller replace the whole list, including with null.
    /// </summary>
    public List<TiebackSafety> TiebackSafetyList { get; set; }
  }

  /**
   * <summary>
   * Class used to store the results about a tieback safety in case the CHECK_ELEMENT selector was called.
   * </summary>
   */

  public class TiebackSafety {

    /**
     * <summary>
     * Id of the stage when the tieback safety has been calculated.
     * </summary>
     */
    public int StageId { get; set; }
    /**
     * <summary>
     * Name of the stage when the tieback safety has been calculated.
     * </summary>
     */
    public string StageName { get; set; }
    /**
     * <summary>
     * Id of the checked tieback.
     * </summary>
     */
    public int TiebackId { get; set; }
        /**
         * <summary>
         * Name of the checked tieback.
         * </summary>
         */
        public string TiebackName { get; set; }
        /**
         * <summary>
         * X position of the checked tieback.
         * </summary>
         */
        public double TiebackX { get; set; }
        /**
         * <summary>
         * Z position of the checked tieback.
         * </summary>
         */
        public double TiebackZ { get; set; }
        /**
         * <summary>
         * Structural resistance of the tieback.
         * </summary>
         */
        public PhysicalForce StructuralResistance { get; set; }
    /**
     * <summary>
     * Axial force acted on the tieback.
     * </summary>
     */
    public PhysicalForce Reaction { get; set; }
    /**
     * <summary>
     * Geotechnical resistance of the tieback.
     * </summary>
     */
    public PhysicalForce GeotechnicalResistance { get; set; }
    /**
     * <summary>
     * Ratio obtained for the geotechnical verification.
     * </summary>
     */
    public double GEO_ratio { get; set; }
    /**
     * <summary>
     * Ratio obtained for the structural verification.
     * </summary>
     */
    public double STR_ratio { get; set; }

    /**
     * <summary>
     * The design assumption considered for the calculations.
     * </summary>
     */
    public DesignAssumption DesignAssumption { get; set; }
  }
}
