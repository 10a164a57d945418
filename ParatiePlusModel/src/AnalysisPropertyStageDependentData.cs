/*
 * Holds the settings of one analysis that can change from stage to stage: a Zcut, one Dred for
 * each side of the wall, and four dimensionless delta-phi values, a drive and a resist value for
 * each side. The constructor creates every member, so a new instance has no null properties.
 */
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model
{
    public class AnalysisPropertyStageDependentData : IPhysicalQuantityContainer
    {
        #region Costruttore

        public AnalysisPropertyStageDependentData()
        {
            Zcut = new Zcut();

            DredLeft = new Dred();
            // The two Dred objects differ only by their Wall placement, which marks DredLeft as
            // the left side and DredRight as the right side.
            DredLeft.Wall.WallPlacement = WallPlacementEnum.LEFT;
            DredRight = new Dred();
            DredRight.Wall.WallPlacement = WallPlacementEnum.RIGHT;
            DeltaPhiLeftDrive = new PhysicalPure();
            DeltaPhiLeftResist = new PhysicalPure();

            DeltaPhiRightDrive = new PhysicalPure();
            DeltaPhiRightResist = new PhysicalPure();
        }

        #endregion Costruttore

        #region Proprieta

        public Zcut Zcut { get; set; }

        public Dred DredLeft { get; set; }

        public Dred DredRight { get; set; }

        public PhysicalPure DeltaPhiLeftDrive { get; set; }

        public PhysicalPure DeltaPhiLeftResist { get; set; }

        public PhysicalPure DeltaPhiRightDrive { get; set; }

        public PhysicalPure DeltaPhiRightResist { get; set; }

        #endregion Proprieta
    }
}
