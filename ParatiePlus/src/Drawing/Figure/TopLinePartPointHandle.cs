/*
 * Point handle on a top-line part that remembers where it started and opens an editor for that
 * point. Each constructor stores a new PointXZ built from the starting center and the part's id,
 * attaches a context menu and hooks its own mouse-down handler on the handle shape. A double click
 * reloads the part by id and opens the point property dialog for the original point. The tooltip
 * shows the original point and the current center.
 */
using log4net;
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.Util;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.Figure
{
  public class TopLinePartPointHandle : BasePointHandle
  {
    private static readonly ILog Logger = LogManager.GetLogger(typeof(TopLinePartPointHandle));

    public PointXZ OriginalCenterP { get; set; }
    public int TopLinePartID { get; set; }



    public TopLinePartPointHandle(TopLinePart topLinePart,
                                GeometryInfo geometryInfo, Canvas canvas,
                                Canvas overlayedInfoCanvas, bool isFreePoint, PointXZ centerP)
      : base(geometryInfo, canvas, overlayedInfoCanvas, isFreePoint, centerP)
    {

      // Built from the center at creation, and passed to the dialog and the tooltip as the
      // original point while CenterP may change.
      OriginalCenterP = new PointXZ(CenterP);
      TopLinePartID = topLinePart.Id;
      new Drawing.ContextMenu.TopLinePartPointContextMenu(this);

      Shape.MouseDown += Shape_MouseDown;
    }


    /// <summary>
    /// Same setup as the other constructor, with an explicit screen radius passed to the base.
    /// </summary>
    public TopLinePartPointHandle(TopLinePart topLinePart,
                                  GeometryInfo geometryInfo,
                                  Canvas canvas,
                                  Canvas overlayedInfoCanvas,
                                  bool isFreePoint, PointXZ centerP,
                                  double? radiusS)
      : base(geometryInfo, canvas, overlayedInfoCanvas, isFreePoint, centerP, radiusS)
    {

      OriginalCenterP = new PointXZ(CenterP);
      TopLinePartID = topLinePart.Id;
      new Drawing.ContextMenu.TopLinePartPointContextMenu(this);

      Shape.MouseDown += Shape_MouseDown;
    }

    /// <summary>
    /// One click with the left or right button calls SingleClick, which does nothing. Two clicks
    /// act only with the left button and open the dialog. Three or more clicks are ignored.
    /// </summary>
    private void Shape_MouseDown(object sender, MouseButtonEventArgs e)
    {
      if (e.ClickCount == 1)
      {
        if (e.LeftButton == MouseButtonState.Pressed || e.RightButton == MouseButtonState.Pressed)
        {
          SingleClick();
        }
      }
      else if (e.ClickCount == 2)
      {
        if (e.LeftButton == MouseButtonState.Pressed)
        {
          DoubleClick();
        }
      }
    }

    private void SingleClick()
    {

    }
    /// <summary>
    /// The part is fetched by id at click time, and the dialog is centred on its owner and shown
    /// modally.
    /// </summary>
    private void DoubleClick()
    {
      var topLinePart = ServiceLocator.MainModelService.GetTopLinePart(TopLinePartID);
      TopLinePointPropertyView topLinePointPropertyView =
        new(ServiceLocator.ApplicationService.CurrentStage, topLinePart, OriginalCenterP)
      {
        WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
      };

      topLinePointPropertyView.ShowDialog();
    }

    protected override void CreateToolTipBox()
    {
      ToolTipBox = new TopLinePartToolTip();
      base.CreateToolTipBox();
      (ToolTipBox as TopLinePartToolTip).Title = ParatiePlusLocalization.TopLinePartFigureRes.ToolTipTitle;
      (ToolTipBox as TopLinePartToolTip).OriginalPoint = OriginalCenterP;
    }

    protected override void UpdateToolTipBox()
    {
      if (CenterP != null)
      {
        (ToolTipBox as TopLinePartToolTip).Point = CenterP;
      }
    }
  }
}
