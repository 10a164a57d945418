/*
 * Groups eight slope angle records for one stage, one for each mix of Ka or Kp, left or right
 * wall, and uphill or downhill.
 */
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model;

public class SlopeStageDependentData : IPhysicalQuantityContainer
{
    public SlopeStageDependentData()
    {
        // Each property gets its own SlopeAngleData instance, so changing one angle or Modified
        // flag never affects another, and all eight start with Modified false.
        this.SlopeAngleForKaDataLeftWallUphill = new SlopeAngleData();
        this.SlopeAngleForKaDataLeftWallDownhill = new SlopeAngleData();
        this.SlopeAngleForKaDataRightWallUphill = new SlopeAngleData();
        this.SlopeAngleForKaDataRightWallDownhill = new SlopeAngleData();
        this.SlopeAngleForKpDataLeftWallUphill = new SlopeAngleData();
        this.SlopeAngleForKpDataLeftWallDownhill = new SlopeAngleData();
        this.SlopeAngleForKpDataRightWallUphill = new SlopeAngleData();
        this.SlopeAngleForKpDataRightWallDownhill = new SlopeAngleData();
    }

    public SlopeAngleData SlopeAngleForKaDataLeftWallUphill { get; set; }
    public SlopeAngleData SlopeAngleForKaDataLeftWallDownhill { get; set; }
    public SlopeAngleData SlopeAngleForKaDataRightWallUphill { get; set; }
    public SlopeAngleData SlopeAngleForKaDataRightWallDownhill { get; set; }
    public SlopeAngleData SlopeAngleForKpDataLeftWallUphill { get; set; }
    public SlopeAngleData SlopeAngleForKpDataLeftWallDownhill { get; set; }
    public SlopeAngleData SlopeAngleForKpDataRightWallUphill { get; set; }
    public SlopeAngleData SlopeAngleForKpDataRightWallDownhill { get; set; }
}
