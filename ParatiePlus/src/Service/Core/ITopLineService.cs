using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Service.Core
{
    /// <summary>
    /// Service contract for the ground-surface top line, which is split into left, middle and right
    /// parts.
    /// </summary>
    public interface ITopLineService
    {
        /// <summary>
        /// Return the point of the attach part the Wall and toplineLeft based on Intersect Wall / TopLine.
        /// </summary>
        PointXZ? GetWallAttachedPointTopLinePartLeft(Stage stage);

        /// <summary>
        /// Return the point of the attach partMiddle depend by Wall / TopLine.
        /// </summary>
        PointXZ? GetWallAttachedPointTopLinePartCenter(Stage stage);

        /// <summary>
        /// Return the point of the attach partRight depend by Wall / TopLine.
        /// </summary>
        PointXZ? GetWallAttachedPointTopLinePartRight(Stage stage);

        /// <summary>
        /// These three methods read a part from the top line directly, with no stage involved.
        /// </summary>
        TopLinePart GetTopLinePartLeftByTopLine(TopLine topLine);

        TopLinePart GetTopLinePartMiddleByTopLine(TopLine topLine);

        TopLinePart GetTopLinePartRightByTopLine(TopLine topLine);

        /// <summary>
        /// From an id of a TopLine, find the related Stage
        /// </summary>
        /// <param name="id"></param>
        /// <returns>null if nothing is found</returns>
        Stage GetStageByTopLineId(int id);

        /// <summary>
        /// From an id of a TopLineTopPart, find the related Stage
        /// </summary>
        Stage GetStageByTopLinePartId(int id);

        void SetSlopeAngleForTopLine(Stage stage);

        /// <summary>
        /// Applies slope-angle data per stage for a whole design section.
        /// </summary>
        void SetNewSlopeAngleStageDependentData(DesignSection designSection, Dictionary<Stage, SlopeStageDependentData> dependentData);

        /// <summary>
        /// The result is nullable. The X range is given as physical lengths.
        /// </summary>
        List<PointXZ>? GetTopLinePolygonInStage(Stage stage, PhysicalLength fromX, PhysicalLength toX);
    }
}
