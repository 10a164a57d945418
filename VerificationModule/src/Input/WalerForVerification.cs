/*
 * Gathers the data for one waler check: wall, section, axial force, spacing, stage and design
 * assumption. Besides Id it carries a separate CaverId, and no property is checked or derived.
 */
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace VerificationModule.Input {
  public class WalerForVerification {
    public string Name { get; set; }
    public Wall Wall { get; set; }
    public PhysicalForce Axial { get; set; }
    public PhysicalLength Spacing { get; set; }
    public int Id { get; set; }
        public int CaverId { get; set; }
        public Waler Waler { get; set; }
        public WalerSection Section { get; set; }

        public Stage Stage { get; set; }
    public int StageIndex { get; set; }
    public int DesignAssumptionId { get; set; }
    public int DesignAssumptionIndex { get; set; }
  }
}
