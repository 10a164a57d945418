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
  /// <summary>
  /// Drag handle for a water-line segment; it keeps the water data being edited together with an
  /// untouched copy.
  /// </summary>
  public class WaterLineSegmentHandle : BaseSegmentHandle
  {
    public WaterTO SoilLayerTO;
    public WaterTO OriginalSoilLayerTO;

    public WaterLineSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, PointXZ centerP, double? widthS, double? heightS, WaterTO soilLayerTO) : base(geometryInfo, canvas, overlayedInfoCanvas, centerP, widthS, heightS)
    {
      SoilLayerTO = soilLayerTO;
      // The clone is the snapshot taken at construction, so edits to SoilLayerTO can later be
      // compared with it or reverted.
      OriginalSoilLayerTO = WaterTO.Clone(soilLayerTO);
    }

    public WaterLineSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, PhysicalRect rect, double? deltaXScreen, double? deltaYScreen, double? fixedWidthScreen, double? fixedHeightScreen, WaterTO soilLayerTO) : base(geometryInfo, canvas, overlayedInfoCanvas, rect, deltaXScreen, deltaYScreen, fixedWidthScreen, fixedHeightScreen)
    {
      SoilLayerTO = soilLayerTO;
      OriginalSoilLayerTO = WaterTO.Clone(soilLayerTO);
    }

    /// <summary>
    /// Left empty so this handle shows no tooltip.
    /// </summary>
    protected override void CreateToolTipBox()
    {
    }

    protected override void UpdateToolTipBox()
    {
    }
  }
}
