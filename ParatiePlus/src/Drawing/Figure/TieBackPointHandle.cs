/*
 * Drag handle for a tie-back point, with a tooltip that shows the tie-back as it was when the
 * handle was made next to its current state. The constructor keeps the live TieBackTO and a clone
 * made at construction. The tooltip receives the clone's name and values once, and the live object
 * on each update.
 */
using log4net;
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Windows.Controls;

namespace ParatiePlus.Drawing.Figure
{
  public class TieBackPointHandle : BasePointHandle
  {
    private static readonly ILog logger = LogManager.GetLogger(typeof(TieBackPointHandle));

    public TieBackTO TieBackTO;
    public TieBackTO OriginalTieBackTO;

    public TieBackPointHandle(GeometryInfo geometryInfo, Canvas canvas,
      Canvas overlayedInfoCanvas, bool isFreePoint, PointXZ centerP,
                        TieBackTO tieBackTO)
                    : base(geometryInfo, canvas, overlayedInfoCanvas, isFreePoint, centerP)
    {
      TieBackTO = tieBackTO;
      OriginalTieBackTO = TieBackTO.Clone(tieBackTO);

    }

    protected override void CreateToolTipBox()
    {
      ToolTipBox = new TieBackToolTip();
      base.CreateToolTipBox();
      (ToolTipBox as TieBackToolTip).Title = "TieBack <" + OriginalTieBackTO.Name + ">";
      (ToolTipBox as TieBackToolTip).OriginalTieBackTO = OriginalTieBackTO;
    }

    /// <summary>
    /// Skipped while TieBackTO is null, so the tooltip keeps the last object it was given.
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
