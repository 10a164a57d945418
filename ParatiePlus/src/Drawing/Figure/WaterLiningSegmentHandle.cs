/*
 * Wraps a water line part in a segment handle whose geometry and placement are handled by the base
 * class. It keeps the live part and a clone taken at construction, so the tooltip can show the
 * current values beside the starting ones. The two constructors differ only in how position and
 * size are given to the base.
 */
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using System.Windows.Controls;
using Point = System.Windows.Point;
using Shapes = System.Windows.Shapes;

namespace ParatiePlus.Drawing.Figure;

public class WaterLiningSegmentHandle : BaseSegmentHandle
{
  /// <summary>
  /// Live part, shared with the caller and pushed into the tooltip by UpdateToolTipBox whenever it
  /// is not null.
  /// </summary>
  public WaterLinePartTO WaterLinePartTO;
  public WaterLinePartTO OriginalWaterLinePartTO;
  #region Constructor

  public WaterLiningSegmentHandle(GeometryInfo geometryInfo,
    global::System.Windows.Controls.Canvas canvas,
    global::System.Windows.Controls.Canvas overlayedInfoCanvas,
    ParatiePlusModel.Model.PointXZ centerP,
    double? widthS,
    double? heightS, WaterLinePartTO waterLinePartTO) : base(
    geometryInfo, canvas,
    overlayedInfoCanvas, centerP, widthS,
    heightS)
  {
    WaterLinePartTO = waterLinePartTO;
    // Cloned once here and given to the tooltip in CreateToolTipBox as the reference values.
    OriginalWaterLinePartTO = WaterLinePartTO.Clone(waterLinePartTO);
  }

  public WaterLiningSegmentHandle(GeometryInfo geometryInfo,
    global::System.Windows.Controls.Canvas canvas,
    global::System.Windows.Controls.Canvas overlayedInfoCanvas,
    PhysicalRect rect,
    double? deltaXScreen,
    double? deltaYScreen,
    double? fixedWidthScreen,
    double? fixedHeightScreen, WaterLinePartTO waterLinePartTO) : base(
    geometryInfo,
    canvas,
    overlayedInfoCanvas, rect, deltaXScreen, deltaYScreen,
    fixedWidthScreen,
    fixedHeightScreen)
  {
    WaterLinePartTO = waterLinePartTO;
    OriginalWaterLinePartTO = WaterLinePartTO.Clone(waterLinePartTO);
  }
  
  #endregion


  protected override void CreateToolTipBox()
  {
    // Assigned before calling the base so the base method sees this WaterLinePartToolTip; the
    // casts that follow rely on this type.
    ToolTipBox = new WaterLinePartToolTip();
    base.CreateToolTipBox();
    ((WaterLinePartToolTip)ToolTipBox).Title = "WaterLine";
    ((WaterLinePartToolTip)ToolTipBox).OriginalWaterLinePartTO = OriginalWaterLinePartTO;
  }
  
  protected override void UpdateToolTipBox()
  {
    // A null part leaves the tooltip's previous WaterLinePartTO in place rather than clearing it.
    if (WaterLinePartTO != null)
      ((WaterLinePartToolTip)ToolTipBox).WaterLinePartTO = WaterLinePartTO;
  }
}
