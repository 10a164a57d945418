/*
 * Draws the water-table lines of a seepage calculation as light-blue polylines, one for each list
 * of physical XZ points, plus one transparent polyline over all of them that catches mouse events.
 * The constructor builds and adds the shapes and sets a transparent brush chosen by edit mode. The
 * lines get geometry only when Recalculate converts the physical points to screen points. Clicks
 * and deselection refresh the associated drawing object, and a double click opens the water
 * property dialog.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using log4net;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using Point = System.Windows.Point;

namespace ParatiePlus.Drawing.Figure
{
  public class WaterLineSeepageFigure : BaseFigure
  {
    public DesignSection DS;
    public Stage stage;
    /// <summary>
    /// Taken from the stage current at construction, so it keeps pointing at that stage's water
    /// even if the current stage changes later.
    /// </summary>
    public Water water;

    public DesignAssumption designAssumption;
    private List<List<PointXZ>> _physicalLines;
    public Canvas ExtraInfo;

    private Canvas ModifiedPropertiesCanvas;

    private readonly bool _isEditFigure;
    private readonly WaterTableSeepageDO _drawingObject;

    public WaterLineSeepageFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas, Canvas externalExtraInfoCanvas, WaterTableSeepageDO drawingObject, BaseModelObject modelObject, List<List<PointXZ>> physicalLines, bool isEditFigure)
    {
      ModelObject = modelObject;
      GeometryInfo = geometryInfo;
      Canvas = canvas;
      SensitiveCanvas = sensitiveCanvas;
      DS = ServiceLocator.MainModelService.GetCurrentDesignSection();
      stage = ServiceLocator.ApplicationService.CurrentStage;
      water = stage.Water;
      _isEditFigure = isEditFigure;
      _drawingObject = drawingObject;
      _physicalLines = physicalLines;


      // Zero alpha makes this shape invisible, but with the mouse-over thickness it gives a wider
      // target for hover and clicks.
      MouseEventShape = new Polyline();
      MouseEventShape.Stroke = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0));
      MouseEventShape.StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;

      ShapeList = [];
      // Polyline i stands for physical line i, and Recalculate relies on that matching index.
      for (int i = 0; i < physicalLines.Count; i++)
      {
        Shape shape = new Polyline();
        StrokeBrush = new SolidColorBrush(Colors.LightBlue);
        StrokeThicknessOriginal = 2;
        Brush = null;
        ShapeList.Add(shape);
      }

      AddShapeListToCanvas();

      ModifiedPropertiesCanvas = new Canvas();

      ExtraInfo = new Canvas();

      // Both brushes have zero alpha, so the fill stays invisible in either mode.
      if (!_isEditFigure)
      {
        Brush = new SolidColorBrush(Color.FromArgb(0, 0, 0, 255));
      }
      else
      {
        Brush = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0));
      }

      Active = true;
      RepaintWithBrushes();

      EnableMouseEventHandler();

      Canvas.Children.Add(ModifiedPropertiesCanvas);

      externalExtraInfoCanvas.Children.Add(ExtraInfo);

      //disable mouse action
      if (isEditFigure)
      {
        // In edit mode the lines ignore hit testing, so mouse events pass through them.
        foreach (var shape in ShapeList)
        {
          shape.IsHitTestVisible = false;
        }
      }
    }


    protected override void DoubleClick()
    {
      WaterPropertyView view = new WaterPropertyView(water);
      view.ShowDialog();
    }

    protected override void MouseEnter(object sender, MouseEventArgs e)
    {
      base.MouseEnter(sender, e);
    }

    public override void Recalculate()
    {
      //restore, change coordinates of the points of the polylines
      MouseEventShape.StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;
      (MouseEventShape as Polyline).Points = new PointCollection();
      // The mouse shape collects the points of every line in order, so separate lines are joined
      // end to start; lines of 3 and 2 points give a 5-point mouse shape.
      for (int i = 0; i < ShapeList.Count; i++)
      {
        (ShapeList[i] as Polyline).Points = new PointCollection();
        foreach (PointXZ pXZ in _physicalLines[i].ToList())
        {
          (ShapeList[i] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(pXZ));
          (MouseEventShape as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(pXZ));
        }
      }
    }


    protected override void SingleClick()
    {
      base.SingleClick();
      // The drawing object is optional; when present it is recalculated after the base click
      // handling.
      if (_drawingObject != null)
      {
        _drawingObject.Recalculate();
      }
    }

    protected override void Unselect()
    {
      base.Unselect();
      if (_drawingObject != null)
      {
        _drawingObject.Recalculate();
      }
    }

    /// <summary>
    /// Pass the canvas given as externalExtraInfoCanvas to the constructor, since ExtraInfo was
    /// added there.
    /// </summary>
    public void Destroy(Canvas extraInfoCanvas)
    {
      extraInfoCanvas.Children.Remove(ExtraInfo);
      this.Destroy();
    }

    public Point GetMouseXY() => Mouse.GetPosition(Canvas);

    /// <summary>
    /// Maps a screen point back to physical XZ, the inverse of the mapping used in Recalculate.
    /// </summary>
    public PointXZ ConvertToXZ(Point point) => GeometryInfo.PointStoPointXZP(point);

    static readonly ILog logger = LogManager.GetLogger(typeof(WaterLineSeepageFigure));
  }
}
