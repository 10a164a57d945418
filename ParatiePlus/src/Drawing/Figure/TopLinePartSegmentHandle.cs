/*
 * Segment handle on the top line that records its starting center point and shows it in a tooltip
 * next to the current center. Both constructors pass their geometry to the base class and then
 * copy CenterP as the base left it.
 */
using log4net;
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.Util;
using ParatiePlusModel.Model;
using System.Drawing;
using System.Windows.Controls;

namespace ParatiePlus.Drawing.Figure
{
  public class TopLinePartSegmentHandle : BaseSegmentHandle
  {

    public PointXZ OriginalCenterP;

    public TopLinePartSegmentHandle(GeometryInfo geometryInfo, Canvas canvas,
      Canvas overlayedInfoCanvas, PointXZ centerP, double? widthS, double? heightS)
      : base(geometryInfo, canvas, overlayedInfoCanvas, centerP, widthS, heightS)
    {
      OriginalCenterP = new PointXZ(CenterP);

    }

    public TopLinePartSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas,
      PhysicalRect rect, double? deltaXScreen, double? deltaYScreen, double? fixedWidthScreen, double? fixedHeightScreen)
      : base(geometryInfo, canvas, overlayedInfoCanvas, rect, deltaXScreen, deltaYScreen, fixedWidthScreen, fixedHeightScreen)
    {
      OriginalCenterP = new PointXZ(CenterP);

    }

    /// <summary>
    /// The tooltip is assigned before the base call, and the title and original point are set after
    /// it.
    /// </summary>
    protected override void CreateToolTipBox()
    {
      ToolTipBox = new TopLinePartToolTip();

      base.CreateToolTipBox();

      (ToolTipBox as TopLinePartToolTip).Title = "Linea della Superficie di Scavo";
      (ToolTipBox as TopLinePartToolTip).OriginalPoint = OriginalCenterP;
    }

    /// <summary>
    /// While CenterP is null, the tooltip keeps its last point.
    /// </summary>
    protected override void UpdateToolTipBox()
    {
      if (CenterP != null)
      {
        (ToolTipBox as TopLinePartToolTip).Point = CenterP;
      }
    }
  }
}
