/*
 * Gathers the data for one strut check: wall, section, axial force, spacing, the stage and design
 * assumption with their indices, and a GammaG1 value. Every property is plain and unchecked.
 */
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace VerificationModule.Input {
  public class TrussForVerification {
    public string Name { get; set; }
    public Wall Wall { get; set; }
    public PhysicalForce Axial { get; set; }
    public PhysicalLength Spacing { get; set; }
    public int Id { get; set; }

    public Strut Strut { get; set; }
    public GeneralSection Section { get; set; }

    public Stage Stage { get; set; }
    public int StageIndex { get; set; }
    public int DesignAssumptionId { get; set; }
    public int DesignAssumptionIndex { get; set; }
        public double GammaG1 { get; set; }
  }
}
