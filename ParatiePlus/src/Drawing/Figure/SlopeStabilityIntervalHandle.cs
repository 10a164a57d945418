/*
 * A segment handle for slope stability intervals. It keeps the current analysis properties and a
 * copy of them made when the handle is created, and shows both in an interval tooltip. The
 * handle's position and size come from the base segment handle, set up from either a centre point
 * with a size or a physical rectangle with screen offsets and fixed sizes.
 */
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ParatiePlus.Drawing.Figure;
public class SlopeStabilityIntervalHandle : BaseSegmentHandle
{
    /// <summary>
    /// Builds the handle from a centre point with an optional screen width and height, passed
    /// unchanged to the base.
    /// </summary>
    public SlopeStabilityIntervalHandle(
            GeometryInfo geometryInfo,
            Canvas canvas,
            Canvas overlayedInfoCanvas,
            ParatiePlusModel.Model.PointXZ centerP,
            double? widthS,
            double? heightS,
            SlopeStabilityAnalysisPropertyTO slopeStabilityAnalysisPropertyTO)
            : base(geometryInfo, canvas, overlayedInfoCanvas, centerP, widthS, heightS)
    {
        SlopePropertyTO = slopeStabilityAnalysisPropertyTO;
        OriginalSlopePropertyTO = SlopeStabilityAnalysisPropertyTO.CreateTO(slopeStabilityAnalysisPropertyTO);
    }
    /// <summary>
    /// Builds the handle from a physical rectangle with optional screen offsets and fixed screen
    /// sizes, passed unchanged to the base.
    /// </summary>
    public SlopeStabilityIntervalHandle(
            GeometryInfo geometryInfo,
            Canvas canvas,
            Canvas overlayedInfoCanvas,
            PhysicalRect rect,
            double? deltaXScreen,
            double? deltaYScreen,
            double? fixedWidthScreen,
            double? fixedHeightScreen,
            SlopeStabilityAnalysisPropertyTO slopeStabilityAnalysisPropertyTO)
            : base(geometryInfo, canvas, overlayedInfoCanvas, rect, deltaXScreen, deltaYScreen, fixedWidthScreen, fixedHeightScreen)
    {
        SlopePropertyTO = slopeStabilityAnalysisPropertyTO;
        OriginalSlopePropertyTO = SlopeStabilityAnalysisPropertyTO.CreateTO(slopeStabilityAnalysisPropertyTO);
    }

    /// <summary>
    /// Read by UpdateToolTipBox each time the tooltip is refreshed.
    /// </summary>
    public SlopeStabilityAnalysisPropertyTO SlopePropertyTO { get; set; }
    /// <summary>
    /// Given to the tooltip once, when it is created, as the reference values.
    /// </summary>
    public SlopeStabilityAnalysisPropertyTO OriginalSlopePropertyTO { get; set; }

    /// <summary>
    /// Creazione e posezionamento sul canvas dei riferimenti del handle per visualizzare la tool tip box
    /// </summary>
    protected override void CreateToolTipBox()
    {
        // The tooltip must be assigned before the base call, which works on ToolTipBox.
        ToolTipBox = new SlopeStabilityIntervalsToolTip();
        base.CreateToolTipBox();
        (ToolTipBox as SlopeStabilityIntervalsToolTip).OriginalSlopeStabilityAnalysisPropertyTO = OriginalSlopePropertyTO;
    }

    protected override void UpdateToolTipBox()
    {
        // With null properties the tooltip keeps the values it last received.
        if (SlopePropertyTO != null)
        {
            (ToolTipBox as SlopeStabilityIntervalsToolTip).SlopeStabilityAnalysisPropertyTO = SlopePropertyTO;
        }
    }
}
