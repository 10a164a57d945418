/*
 * A point handle on the grid of centres that carries the slope analysis properties and shows them
 * in a tooltip titled "Point". Next to the current properties, the tooltip gets a snapshot built
 * from the initial properties when the handle was created.
 */
using System.Windows;
using System.Windows.Controls;
using log4net;
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using PhysicalRect = ParatiePlus.Drawing.Util.PhysicalRect;

namespace ParatiePlus.Drawing.Figure;
public class SlopeStabilityGridPointHandle(ParatiePlus.Drawing.Util.GeometryInfo geometryInfo,
    System.Windows.Controls.Canvas canvas, Canvas overlayedInfoCanvas, bool isFreePoint,
    ParatiePlusModel.Model.PointXZ centerP,
    SlopeStabilityAnalysisPropertyTO slopePropertyTO) : BasePointHandle(geometryInfo, canvas, overlayedInfoCanvas, isFreePoint, centerP)
{
    private static readonly ILog logger = LogManager.GetLogger(typeof(SlopeStabilityGridPointHandle));
    public SlopeStabilityAnalysisPropertyTO SlopePropertyTO = slopePropertyTO;
    /// <summary>
    /// Built by CreateTO from the properties received at construction and passed to the tooltip as
    /// the original values.
    /// </summary>
    public SlopeStabilityAnalysisPropertyTO OriginalSlopePropertyTO = SlopeStabilityAnalysisPropertyTO.CreateTO(slopePropertyTO);
    /// <summary>
    /// Creazione e posezionamento sul canvas dei riferimenti del handle per visualizzare la tool tip box
    /// </summary>
    protected override void CreateToolTipBox()
    {
        // The tooltip must be assigned before the base call, which works on ToolTipBox.
        ToolTipBox = new SlopeStabilityAnalysisGridOfCentersToolTip();
        base.CreateToolTipBox();
        (ToolTipBox as SlopeStabilityAnalysisGridOfCentersToolTip).Title = "Point";
        (ToolTipBox as SlopeStabilityAnalysisGridOfCentersToolTip).OriginalSlopeStabilityAnalysisPropertyTO = OriginalSlopePropertyTO;
    }

    protected override void UpdateToolTipBox()
    {
        // With null properties the tooltip keeps whatever values it already had.
        if (SlopePropertyTO != null)
        {
            (ToolTipBox as SlopeStabilityAnalysisGridOfCentersToolTip).SlopeStabilityAnalysisPropertyTO = SlopePropertyTO;
        }
    }
}
