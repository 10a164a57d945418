/*
 * Provides a draggable segment handle for a wall element, keeping both the edited WallElementTO
 * and an unchanged clone taken at construction. The first constructor places the handle
 * horizontally with its own CalculatePhysicalX and takes Z from centerP. The tooltip shows the
 * original element's name and is given the current transfer object on each update.
 */
namespace ParatiePlus.Drawing.Figure;

using System.Windows.Controls;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;

/// <summary>
/// WallElementSegmentHandle class.
/// </summary>
public class WallElementSegmentHandle : BaseSegmentHandle
{
    /// <summary>
    /// Gets or sets the WallElementTO.
    /// </summary>
    public WallElementTO WallElementTO;

    /// <summary>
    /// Gets or sets the original WallElementTO.
    /// </summary>
    public WallElementTO OriginalWallElementTO;

    /// <summary>
    /// Initializes a new instance of the <see cref="WallElementSegmentHandle"/> class.
    /// </summary>
    /// <param name="geometryInfo">The GeometryInfo.</param>
    /// <param name="canvas">The canvas.</param>
    /// <param name="overlayedInfoCanvas">The overlayedInfoCanvas.</param>
    /// <param name="centerP">The centerP.</param>
    /// <param name="widthS">The widthS.</param>
    /// <param name="heightS">The heightS.</param>
    /// <param name="wallElementTO">The wallElementTO.</param>
    public WallElementSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, PointXZ centerP, double? widthS, double? heightS, WallElementTO wallElementTO)
        : base(geometryInfo, canvas, overlayedInfoCanvas, new PointXZ(CalculatePhysicalX(wallElementTO), centerP.Z), widthS, heightS)
    {
        this.WallElementTO = wallElementTO;
        // The clone is a snapshot of the starting state, while WallElementTO holds the edited
        // values.
        this.OriginalWallElementTO = WallElementTO.Clone(wallElementTO);
    }

    public WallElementSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, PhysicalRect rect, double? deltaXScreen, double? deltaYScreen, double? fixedWidthScreen, double? fixedHeightScreen, WallElementTO wallElementTO)
    : base(geometryInfo, canvas, overlayedInfoCanvas, rect, deltaXScreen, deltaYScreen, fixedWidthScreen, fixedHeightScreen)
    {
        this.WallElementTO = wallElementTO;
        this.OriginalWallElementTO = WallElementTO.Clone(wallElementTO);
    }

    protected override void CreateToolTipBox()
    {
        // The tooltip is created before the base call so that the base setup applies to this
        // specific tooltip type.
        this.ToolTipBox = new ParatiePlus.Drawing.Component.WallElementToolTip();
        base.CreateToolTipBox();
        (this.ToolTipBox as ParatiePlus.Drawing.Component.WallElementToolTip).Title = "Wall Element <" + this.OriginalWallElementTO.Name + ">";
        (this.ToolTipBox as ParatiePlus.Drawing.Component.WallElementToolTip).OriginalWallElementTO = this.OriginalWallElementTO;
    }

    protected override void UpdateToolTipBox()
    {
        // The current values are passed only when an original snapshot exists.
        if (this.OriginalWallElementTO != null)
        {
            (this.ToolTipBox as ParatiePlus.Drawing.Component.WallElementToolTip).WallElementTO = this.WallElementTO;
        }
    }

    /// <summary>
    /// Unlike the figure's version, this does not subtract half the section width, so it gives the
    /// section's centre rather than its left edge. For X = 2, width 0.6 and a slave connection with
    /// positive ExitCosine, the result is 2.3.
    /// </summary>
    public static PhysicalLength CalculatePhysicalX(WallElement wallElement)
    {
        if (wallElement != null && wallElement.Section != null)
        {
            var offsetFromNode = wallElement.Wall.X.Value.Value;
            double offsetForSlaveNode = 0;
            var sectionWidth = ModelAnalyzer.CalculateWallSectionWidth(wallElement.Section).Value.Value;
            if (wallElement.IsConnectedToSlaveNode)
            {
                offsetForSlaveNode = sectionWidth * 0.5;
                if (wallElement.Wall.ExitCosine.Value.Value < 0)
                {
                    offsetForSlaveNode *= -1;
                }
            }

            return new PhysicalLength(offsetFromNode + offsetForSlaveNode);
        }

        return new PhysicalLength(0);
    }
}
