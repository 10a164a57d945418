/*
 * Segment handle for a tie-back, with the same tooltip behaviour as the point handle. It is built
 * either from a center point with width and height, or from a physical rectangle with screen
 * deltas and fixed sizes. Each constructor passes its geometry to the base class, then keeps the
 * live TieBackTO together with a clone made at construction.
 */
using log4net;
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Windows.Controls;

namespace ParatiePlus.Drawing.Figure
{
  public class TieBackSegmentHandle : BaseSegmentHandle
  {

    public TieBackTO TieBackTO;
    public TieBackTO OriginalTieBackTO;

    public TieBackSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, PointXZ centerP, double? widthS, double? heightS,
                    TieBackTO tieBackTO)
    : base(geometryInfo, canvas, overlayedInfoCanvas, centerP, widthS, heightS)
    {

      TieBackTO = tieBackTO;
      OriginalTieBackTO = TieBackTO.Clone(tieBackTO);
    }

    public TieBackSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, PhysicalRect rect,
                            double? deltaXScreen, double? deltaYScreen, double? fixedWidthScreen, double? fixedHeightScreen,
                            TieBackTO tieBackTO)
      : base(geometryInfo, canvas, overlayedInfoCanvas, rect,
             deltaXScreen, deltaYScreen, fixedWidthScreen, fixedHeightScreen)
    {

      TieBackTO = tieBackTO;
      OriginalTieBackTO = TieBackTO.Clone(tieBackTO);

    }

    /// <summary>
    /// The tooltip is assigned before base.CreateToolTipBox runs, so the base call works on this
    /// TieBackToolTip. The title and original values are set afterward.
    /// </summary>
    protected override void CreateToolTipBox()
    {
      ToolTipBox = new TieBackToolTip();
      base.CreateToolTipBox();
      (ToolTipBox as TieBackToolTip).Title = "TieBack <" + OriginalTieBackTO.Name + ">";
      (ToolTipBox as TieBackToolTip).OriginalTieBackTO = OriginalTieBackTO;
    }

    /// <summary>
    /// Passes the current TieBackTO to the tooltip; does nothing while it is null.
    /// </summary>
    protected override void UpdateToolTipBox()
    {
      if (TieBackTO != null)
      {
        (ToolTipBox as TieBackToolTip).TieBackTO = TieBackTO;
      }
    }
  }
}
