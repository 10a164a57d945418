/*
 * Lists five problem types, valued 0 to 4 in declaration order.
 */
namespace ParatiePlusModel.Model.Analysis
{
    public enum ProblemTypeEnum
    {
        AutoDrive,

        FacingWalls,

        BinTypeWalls,

        LeftSideExcavation,

        RightSideExcavation
    }
}
