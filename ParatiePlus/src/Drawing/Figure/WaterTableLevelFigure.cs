/*
 * Draws a water table marker beside a wall at the highest water pressure elevation on one side.
 * The marker is a horizontal line starting at the wall, three shrinking dashes under its midpoint
 * and a small triangle above that midpoint. An invisible polyline traces the same outline to catch
 * mouse events. The constructor builds the five shapes in a fixed order, and Recalculate
 * repositions them from the model's Water and the wall through UpdateTopLines, which depends on
 * that order. Clicks and unselection refresh the linked drawing object, and a double click opens
 * the water property dialog for the stage that owns this water line.
 */
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.UI.View;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlus.Util;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using Point = System.Windows.Point;
using Shapes = System.Windows.Shapes;
using ParatiePlus.TransferObject;

namespace ParatiePlus.Drawing.Figure;

/// <summary>
/// Represents a figure for a water table level in a construction phase.
/// </summary>
public class WaterTableLevelFigure : BaseFigure
{
  /// <summary>
  /// Its X anchors the marker, and its placement chooses which pair of pressure collections is
  /// read.
  /// </summary>
  private Wall wall;
  /// <summary>
  /// True draws the marker toward smaller model X and reads the left-side collection; false mirrors
  /// both.
  /// </summary>
  private bool isLeftSide;

  #region Constructor

  public WaterTableLevelFigure()
  { }

  /// <summary>
  /// Stores the canvases, model object and wall, creates the shapes and wires mouse handling; it
  /// chains to the empty constructor.
  /// </summary>
  public WaterTableLevelFigure(GeometryInfo geometryInfo, 
    global::System.Windows.Controls.Canvas canvas, 
    Canvas sensitiveCanvas, 
    WaterTableLevelDO drawingObject, 
    BaseModelObject modelObject,
    Wall wall,
    bool isLeftSide) : this()
  {
    this.ModelObject = modelObject;
    this.GeometryInfo = geometryInfo;
    this.Canvas = canvas;
    this.SensitiveCanvas = sensitiveCanvas;
    this.DrawingObject = drawingObject;
    
    this.wall = wall;
    this.isLeftSide = isLeftSide;

    // Order matters: UpdateTopLines casts entries 0 to 3 as Lines and entry 4 as the Polyline by
    // index.
    Shapes.Shape line1 = new Shapes.Line();
    Shapes.Shape line2 = new Shapes.Line();
    Shapes.Shape line3 = new Shapes.Line();
    Shapes.Shape line4 = new Shapes.Line();
    Shapes.Shape poly = new Shapes.Polyline();

    // Dark blue outline at thickness 1 with a light blue fill, set before RepaintWithBrushes is
    // called below.
    this.StrokeBrush = new SolidColorBrush(Colors.DarkBlue);
    this.StrokeThicknessOriginal = 1;
    this.Brush = new SolidColorBrush(Colors.LightBlue);

    MouseEventShape = new Shapes.Polyline();
    // Alpha 0 makes the hit-test stroke invisible while it still carries the configured mouse-over
    // thickness.
    MouseEventShape.Stroke = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0));
    MouseEventShape.StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;

    ShapeList = new List<Shapes.Shape>();
    ShapeList.Add(line1);
    ShapeList.Add(line2);
    ShapeList.Add(line3);
    ShapeList.Add(line4);
    ShapeList.Add(poly);
    // No coordinates are set here; the shapes are positioned only when Recalculate reaches
    // UpdateTopLines.
    AddShapeListToCanvas();

    Active = true;

    RepaintWithBrushes();

    EnableMouseEventHandler();
  }
  #endregion

  /// <summary>
  /// Drawing object linked to this figure; SingleClick and Unselect recalculate it when it is not
  /// null.
  /// </summary>
  public WaterTableLevelDO DrawingObject { get; set; }

  public override void Recalculate()
  {
    // Precondition: ModelObject must be a Water, otherwise the as-cast yields null and reading its
    // Id fails.
    Water waterLn = ModelObject as Water;
    DesignSection currentStage = ServiceLocator.WaterLineService.GetStageByWaterLineId(waterLn.Id).Parent;
      PhysicalLength realWallPosX = wall.X;

      PhysicalLength maxElevation = GetMaxElevationOnSide(wall, waterLn, this.isLeftSide);
      // When the chosen collection is null or empty no elevation is found and the shapes keep
      // their previous positions.
      if (maxElevation != null)
      {
        UpdateTopLines(wall, this.isLeftSide, maxElevation);
      }
      // Re-read on each recalculation so a changed mouse-over thickness setting takes effect.
      this.MouseEventShape.StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;
  }

  /// <summary>
  /// Perform an action on this Figure with a single click of the mouse
  /// </summary>
  protected override void SingleClick()
  {
    // Base handling runs first, then the linked drawing object, when set, is recalculated.
    base.SingleClick();
    if (DrawingObject != null)
      DrawingObject.Recalculate();
  }

  protected override void Unselect()
  {
    base.Unselect();
    if (DrawingObject != null)
      DrawingObject.Recalculate();
  }
  
  protected override void DoubleClick() {
    // The modal dialog receives the Water held by the stage found for this model object's id,
    // looked up through the service rather than taken from ModelObject.
    WaterPropertyView waterView = new WaterPropertyView(ServiceLocator.WaterLineService.GetStageByWaterLineId(ModelObject.Id).Water);
    waterView.ShowDialog();
  }


  
  /// <summary>
  /// Picks one of four pressure collections from the wall placement (LEFT versus anything else) and
  /// the requested side; a WaterTO supplies its OC variants instead of the base properties. It
  /// returns the largest Z among the points, or null when the collection is null or empty. Example:
  /// Z values 2.0, 5.5 and 3.0 give 5.5.
  /// </summary>
  private PhysicalLength GetMaxElevationOnSide(Wall wall, Water water, bool isLeftSideRequested)
  {
    PhysicalLength maxElevation = null;
    ICollection<PointZP> collection = null;
    if (wall.WallPlacement == WallPlacementEnum.LEFT)
    {
      if (water is WaterTO)
        collection = (isLeftSideRequested ? ((WaterTO)water).WaterTablePressureWallLeft_SideLeftOC : ((WaterTO)water).WaterTablePressureWallLeft_SideRightOC);
      else
        collection = (isLeftSideRequested ? water.WaterTablePressureWallLeft_SideLeft : water.WaterTablePressureWallLeft_SideRight);
    }
    else
    {
      if (water is WaterTO)
        collection = (isLeftSideRequested ? ((WaterTO)water).WaterTablePressureWallRight_SideLeftOC : ((WaterTO)water).WaterTablePressureWallRight_SideRightOC);
      else
        collection = (isLeftSideRequested ? water.WaterTablePressureWallRight_SideLeft : water.WaterTablePressureWallRight_SideRight);
    }

    if (collection != null)
    {
      foreach (PointZP pointZP in collection)
      {
        // The first point seeds the maximum; later points replace it only when strictly higher, so
        // ties keep the earlier point.
        if (maxElevation == null || pointZP.Z.Value.Value > maxElevation.Value.Value)
          maxElevation = new PhysicalLength(pointZP.Z.Value);
      }
    }
      

    return maxElevation;
  }
  
  
  /// <summary>
  /// This method update the central line and anchor line (this at the start the on the of line) to fit the maxElevation value
  /// and the left or right - side.
  /// At the moment we use this method with the big line of the water-line
  /// </summary>
  private void UpdateTopLines(Wall wall, bool isLeftSide, PhysicalLength maxElevation)
  {
    // The normalization distance sets the full horizontal length of the marker in model units, and
    // the symbol sits at half of it.
    PhysicalLength normalizationDist = ServiceLocator.ApplicationService.NormalizationDistanceForWaterTable;
    // Returns without touching any shape when the wall or the elevation is null.
    if (wall == null || maxElevation == null)
      return;
    double maxLength = normalizationDist.Value.Value;
    double mediumLength = maxLength / 2;
    // Negating both lengths flips the marker. With distance 4 and the wall at X=10, the left side
    // spans X 10 to 6 with the symbol at 8, and the right side spans 10 to 14 with the symbol at
    // 12.
    if (!isLeftSide)
    {
      mediumLength *= -1;
      maxLength *= -1;
    }
      

    // After conversion, offsets are added in screen pixels. Shape 0 runs from the wall to the full
    // length at the elevation. Shapes 1 to 3 are dashes 30, 20 and 10 pixels wide at Y offsets +3,
    // +6 and +9. The polyline is a closed triangle with its tip 3 pixels before the line and its
    // base at 12. The mouse shape walks the line out and back, dipping to the lowest dash and
    // looping the triangle, so its stroke covers every visible part.
    PhysicalLength realWallPosX = wall.X;


    ((Shapes.Line)ShapeList[0]).X1 = (GeometryInfo.XPtoXS(realWallPosX.Value.Value));
    ((Shapes.Line)ShapeList[0]).X2 = (GeometryInfo.XPtoXS(realWallPosX.Value.Value - maxLength));
    ((Shapes.Line)ShapeList[0]).Y1 = ((Shapes.Line)ShapeList[0]).Y2 = GeometryInfo.ZPtoYS(maxElevation.Value.Value);

    ((Shapes.Line)ShapeList[1]).X1 = GeometryInfo.XPtoXS(realWallPosX.Value.Value - mediumLength) - 15.0;
    ((Shapes.Line)ShapeList[1]).X2 = GeometryInfo.XPtoXS(realWallPosX.Value.Value - mediumLength) + 15.0;
    ((Shapes.Line)ShapeList[1]).Y1 = ((Shapes.Line)ShapeList[1]).Y2 = GeometryInfo.ZPtoYS(maxElevation.Value.Value) + 3.0;

    ((Shapes.Line)ShapeList[2]).X1 = GeometryInfo.XPtoXS(realWallPosX.Value.Value - mediumLength) - 10.0;
    ((Shapes.Line)ShapeList[2]).X2 = GeometryInfo.XPtoXS(realWallPosX.Value.Value - mediumLength) + 10.0;
    ((Shapes.Line)ShapeList[2]).Y1 = ((Shapes.Line)ShapeList[2]).Y2 = GeometryInfo.ZPtoYS(maxElevation.Value.Value) + 6.0;

    ((Shapes.Line)ShapeList[3]).X1 = GeometryInfo.XPtoXS(realWallPosX.Value.Value - mediumLength) - 5.0;
    ((Shapes.Line)ShapeList[3]).X2 = GeometryInfo.XPtoXS(realWallPosX.Value.Value - mediumLength) + 5.0;
    ((Shapes.Line)ShapeList[3]).Y1 = ((Shapes.Line)ShapeList[3]).Y2 = GeometryInfo.ZPtoYS(maxElevation.Value.Value) + 9.0;

    ((Shapes.Polyline)ShapeList[4]).Points = new PointCollection();
    ((Shapes.Polyline)ShapeList[4]).Points.Add(new Point(GeometryInfo.XPtoXS(realWallPosX.Value.Value - mediumLength), GeometryInfo.ZPtoYS(maxElevation.Value.Value) - 3.0));
    ((Shapes.Polyline)ShapeList[4]).Points.Add(new Point(GeometryInfo.XPtoXS(realWallPosX.Value.Value - mediumLength) - 10.0, GeometryInfo.ZPtoYS(maxElevation.Value.Value) - 12.0));
    ((Shapes.Polyline)ShapeList[4]).Points.Add(new Point(GeometryInfo.XPtoXS(realWallPosX.Value.Value - mediumLength) + 10.0, GeometryInfo.ZPtoYS(maxElevation.Value.Value) - 12.0));
    ((Shapes.Polyline)ShapeList[4]).Points.Add(new Point(GeometryInfo.XPtoXS(realWallPosX.Value.Value - mediumLength), GeometryInfo.ZPtoYS(maxElevation.Value.Value) - 3.0));

    ((Shapes.Polyline)MouseEventShape).Points = new PointCollection();
    ((Shapes.Polyline)MouseEventShape).Points.Add(new Point(GeometryInfo.XPtoXS(realWallPosX.Value.Value - maxLength), GeometryInfo.ZPtoYS(maxElevation.Value.Value)));
    ((Shapes.Polyline)MouseEventShape).Points.Add(new Point(GeometryInfo.XPtoXS(realWallPosX.Value.Value - mediumLength) - 15.0, GeometryInfo.ZPtoYS(maxElevation.Value.Value)));
    ((Shapes.Polyline)MouseEventShape).Points.Add(new Point(GeometryInfo.XPtoXS(realWallPosX.Value.Value - mediumLength), GeometryInfo.ZPtoYS(maxElevation.Value.Value) + 9.0));
    ((Shapes.Polyline)MouseEventShape).Points.Add(new Point(GeometryInfo.XPtoXS(realWallPosX.Value.Value - mediumLength) + 15.0, GeometryInfo.ZPtoYS(maxElevation.Value.Value)));
    ((Shapes.Polyline)MouseEventShape).Points.Add(new Point(GeometryInfo.XPtoXS(realWallPosX.Value.Value), GeometryInfo.ZPtoYS(maxElevation.Value.Value)));
    ((Shapes.Polyline)MouseEventShape).Points.Add(new Point(GeometryInfo.XPtoXS(realWallPosX.Value.Value), GeometryInfo.ZPtoYS(maxElevation.Value.Value)));
    ((Shapes.Polyline)MouseEventShape).Points.Add(new Point(GeometryInfo.XPtoXS(realWallPosX.Value.Value - mediumLength) + 15.0, GeometryInfo.ZPtoYS(maxElevation.Value.Value)));
    ((Shapes.Polyline)MouseEventShape).Points.Add(new Point(GeometryInfo.XPtoXS(realWallPosX.Value.Value - mediumLength), GeometryInfo.ZPtoYS(maxElevation.Value.Value)));
    ((Shapes.Polyline)MouseEventShape).Points.Add(new Point(GeometryInfo.XPtoXS(realWallPosX.Value.Value - mediumLength) + 10.0, GeometryInfo.ZPtoYS(maxElevation.Value.Value) - 12.0));
    ((Shapes.Polyline)MouseEventShape).Points.Add(new Point(GeometryInfo.XPtoXS(realWallPosX.Value.Value - mediumLength) - 10.0, GeometryInfo.ZPtoYS(maxElevation.Value.Value) - 12.0));
    ((Shapes.Polyline)MouseEventShape).Points.Add(new Point(GeometryInfo.XPtoXS(realWallPosX.Value.Value - mediumLength), GeometryInfo.ZPtoYS(maxElevation.Value.Value)));
    ((Shapes.Polyline)MouseEventShape).Points.Add(new Point(GeometryInfo.XPtoXS(realWallPosX.Value.Value - maxLength), GeometryInfo.ZPtoYS(maxElevation.Value.Value)));
  }
}
