/*
 * A segment handle with no behaviour of its own: the constructor passes the geometry, both
 * canvases, the physical rectangle and the optional screen offsets and fixed sizes straight to
 * BaseSegmentHandle.
 */
using ParatiePlus.Drawing.Util;
using System.Windows.Controls;

namespace ParatiePlus.Drawing.Figure;

public class ResultMoveHandle : BaseSegmentHandle
{
    public ResultMoveHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, PhysicalRect rect, double? deltaXScreen, double? deltaYScreen, double? fixedWidthScreen, double? fixedHeightScreen) : base(geometryInfo, canvas, overlayedInfoCanvas, rect, deltaXScreen, deltaYScreen, fixedWidthScreen, fixedHeightScreen)
    {

    }
}
