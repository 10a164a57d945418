/*
 * Defines a segment handle that carries a water transfer object and a snapshot of it taken at
 * construction. One constructor places the handle by a physical center point with optional screen
 * width and height. The other places it by a physical rectangle with screen offsets and fixed
 * sizes. Both pass placement straight to the base handle.
 */
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using seep;
using System.Windows.Controls;

namespace ParatiePlus.Drawing.Figure
{
  public class WaterLineSegmentHandle : BaseSegmentHandle
  {
    public WaterTO WaterTO;
    public WaterTO OriginalWaterTO;

    public WaterLineSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, PointXZ centerP, double? widthS, double? heightS, WaterTO waterTO) : base(geometryInfo, canvas, overlayedInfoCanvas, centerP, widthS, heightS)
    {
      WaterTO = waterTO;
      // The clone is the snapshot taken at construction, so edits to WaterTO can later be
      // compared with it or reverted.
      OriginalWaterTO = WaterTO.Clone(waterTO);
    }

    public WaterLineSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, PhysicalRect rect, double? deltaXScreen, double? deltaYScreen, double? fixedWidthScreen, double? fixedHeightScreen, WaterTO waterTO) : base(geometryInfo, canvas, overlayedInfoCanvas, rect, deltaXScreen, deltaYScreen, fixedWidthScreen, fixedHeightScreen)
    {
      WaterTO = waterTO;
      OriginalWaterTO = WaterTO.Clone(waterTO);
    }

    /// <summary>
    /// Both tooltip overrides are empty, so this handle creates and updates no tooltip box.
    /// </summary>
    protected override void CreateToolTipBox()
    {
    }

    protected override void UpdateToolTipBox()
    {
    }
  }
}
