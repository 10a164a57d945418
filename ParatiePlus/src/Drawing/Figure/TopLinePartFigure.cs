/*
 * Draws one part of the top line as a single polyline through its points, and handles selection
 * and editing for it. The constructor sets up a black two-pixel stroke with no fill brush, an
 * invisible hit-test polyline and a context menu. Recalculate fills both polylines with the part's
 * points in screen coordinates. Clicks recalculate the linked drawing object, and a double click
 * opens the part's property dialog.
 */
using log4net;
using ParatiePlus.Drawing.ContextMenu;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.Figure
{
  public class TopLinePartFigure : BaseFigure
  {
    private static readonly ILog logger = LogManager.GetLogger(typeof(TopLinePartFigure));

    public TopLinePartFigure() { }

    public TopLinePartFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas,
                             DrawingObject.TopLinePartDO drawingObject,
                             BaseModelObject modelObject,
                             TopLinePartExtraInfoFigure extraInfo)
                                : this()
    {
      ModelObject = modelObject;
      GeometryInfo = geometryInfo;
      Canvas = canvas;
      SensitiveCanvas = sensitiveCanvas;

      DrawingObject = drawingObject;
      ExtraInfo = extraInfo;

      Shape line = new Polyline();

      StrokeBrush = new SolidColorBrush(Colors.Black);
      StrokeThicknessOriginal = 2;
      // No fill brush, unlike the light gray one the tie-back figure uses.
      Brush = null;

      MouseEventShape = new Polyline();
      // Alpha 0 makes the hit-test line invisible while it still catches the mouse at the
      // configured thickness.
      MouseEventShape.Stroke = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0));
      MouseEventShape.StrokeThickness =
        ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;

      ShapeList = new List<Shape>();
      ShapeList.Add(line);

      AddShapeListToCanvas();
      // Always active, unlike TieBackFigure, whose Active flag comes from the caller.
      Active = true;

      RepaintWithBrushes();

      EnableMouseEventHandler();

      new TopLinePartContextMenu(this, MouseEventShape);
    }

    #region Properties

    public DrawingObject.TopLinePartDO DrawingObject { get; set; }

    public TopLinePartExtraInfoFigure ExtraInfo { get; set; }

    #endregion Properties

    #region Public Methods

    public Point GetMouseXY()
    {
      return Mouse.GetPosition(Canvas);
    }
    public PointXZ ConvertToXZ(Point point)
    {
      return GeometryInfo.PointStoPointXZP(point);
    }

    /// <summary>
    /// Reads PointTOs when the model object is a transfer object and Points otherwise. It then
    /// rebuilds the visible line and the hit-test line from scratch with the same screen points, in
    /// model order.
    /// </summary>
    public override void Recalculate()
    {
      var points = ModelObject is TransferObject.ITransferObject ? (ModelObject as TopLinePartTO).PointTOs :
                                                                   (ModelObject as TopLinePart).Points;

      MouseEventShape.StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;

      (ShapeList[0] as Polyline).Points = new PointCollection();
      (MouseEventShape as Polyline).Points = new PointCollection();

      foreach (PointXZ p in points)
      {
        (ShapeList[0] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(p));
        (MouseEventShape as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(p));
      }
    }

    #endregion Public Methods

    #region Protected Methods

    protected override void SingleClick()
    {
      base.SingleClick();

      if (DrawingObject != null)
        DrawingObject.Recalculate();
    }

    /// <summary>
    /// Looks the part up again by id and opens its property dialog modally.
    /// </summary>
    protected override void DoubleClick()
    {
      TopLinePartPropertyView topLinePartFormular =
                   new TopLinePartPropertyView(ServiceLocator.MainModelService.GetTopLinePart(ModelObject.Id));
      topLinePartFormular.ShowDialog();
    }

    protected override void Unselect()
    {
      base.Unselect();

      if (DrawingObject != null)
        DrawingObject.Recalculate();
    }

    #endregion
  }
}
