/*
 * Draws the water pressures from the seepage calculation on one side of a wall, as a WPF polyline
 * beside the wall with a transparent, thicker copy for mouse hits. It holds no model object;
 * instead, FiltrationService.GetPressuresOnWall is queried with the wall, the Stage and the side
 * given at construction. Recalculate scales the diagram by the highest pressure on this side
 * alone, and UpdatePolygon then fetches the points again and rebuilds both polylines. Double click
 * shows the pressures of both sides in a results table, after dropping consecutive points of equal
 * depth.
 */
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatiePlus.UI.View;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Environment = ParatiePlusModel.Model.Environment;

namespace ParatiePlus.Drawing.Figure
{
  /// <summary>
  /// Each instance draws one wall side for one stage; the data is identified by Stage rather than
  /// by a model object.
  /// </summary>
  public class WaterTableSeepagePressuresFigure : BaseFigure
  {
    private ParatiePlusModel.Model.ModelObject.Wall wall;
    private bool isLeftSide;

    public WaterTableSeepagePressuresFigure()
    {

    }

    public WaterTableSeepagePressuresFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas, WaterTableSeepageDO drawingObject, Stage stage, ParatiePlusModel.Model.ModelObject.Wall wall, bool isLeftSide) : this()
    {
      // ModelObject is left null; every pressure lookup in this class goes through wall, Stage and
      // isLeftSide instead.
      this.ModelObject = null;
      this.GeometryInfo = geometryInfo;
      this.Canvas = canvas;
      this.SensitiveCanvas = sensitiveCanvas;
      this.DrawingObject = drawingObject;
      this.wall = wall;
      this.Stage = stage;
      this.isLeftSide = isLeftSide;

      //stampa del diagramma delle pressioni
      Shape polyline = new Polyline();
      this.StrokeBrush = new SolidColorBrush(Colors.DarkBlue);
      this.StrokeThicknessOriginal = 1;
      this.Brush = new SolidColorBrush(Colors.Transparent);

      this.MouseEventShape = new Polyline();
      // Alpha 0 hides this stroke while it still catches pointer events across the configured
      // mouse-over thickness.
      this.MouseEventShape.Stroke = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0));

      this.MouseEventShape.StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;

      this.ShapeList = new List<Shape>();
      // UpdatePolygon rewrites this polyline as ShapeList[0].
      this.ShapeList.Add(polyline);

      this.AddShapeListToCanvas();
      this.Active = true;
      this.RepaintWithBrushes();
      this.EnableMouseEventHandler();
    }

    public WaterTableSeepageDO DrawingObject { get; set; }
    public Stage Stage { get; set; }
    /// <summary>
    /// The maximum comes from this side's seepage pressures only, so the two sides of a wall can be
    /// drawn at different scales. A null or empty result leaves the previous polyline unchanged.
    /// </summary>
    public override void Recalculate()
    {

      List<PointZP> pointsZPConverted = ServiceLocator.FiltrationService.GetPressuresOnWall(wall, Stage, isLeftSide);

      //prendo la coordinata x del muro
      PhysicalLength wallX = wall.X;
      PhysicalPressure pressureMax = GetMaxPressure(pointsZPConverted);
      if (pressureMax != null)
      {
        UpdatePolygon(pressureMax);
      }

      this.MouseEventShape.StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;
    }

    protected override void SingleClick()
    {
      base.SingleClick();
      if (this.DrawingObject != null)
      {
        this.DrawingObject.Recalculate();
      }
    }

    protected override void Unselect()
    {
      base.Unselect();
      if (this.DrawingObject != null)
      {
        this.DrawingObject.Recalculate();
      }
    }

    protected override void DoubleClick()
    {
      // Both sides are fetched, whichever side this figure draws, so the table shows them
      // together.
      var ws = ServiceLocator.FiltrationService.GetPressuresOnWall(wall, Stage, true);
      var es = ServiceLocator.FiltrationService.GetPressuresOnWall(wall, Stage, false);

      // Removes each entry whose Z exactly equals the one before it and keeps the first entry of
      // each run. The index advances only when nothing was removed, so longer runs collapse fully:
      // Z values 0, 0, 0, -2 become 0, -2.
      for (int i = 0; i < ws.Count - 1;)
      {
        if (ws[i].Z.Value.Value == ws[i + 1].Z.Value.Value)
        {
          ws.RemoveAt(i + 1);
        }
        else
        {
          ++i;
        }
      }
      for (int i = 0; i < es.Count - 1;)
      {
        if (es[i].Z.Value.Value == es[i + 1].Z.Value.Value)
        {
          es.RemoveAt(i + 1);
        }
        else
        {
          ++i;
        }
      }
      // The title and the pressure unit label for the current unit system are passed to
      // ResultsTableView together with both filtered lists.
      string title_imp = "Water Pressures on wall calculated by SEEPAGE";
      string unit_imp = UomSystem.GetUomLabel(PhysicalTypeEnum.PRESSURE, Environment.CurrentUomSystem);
      string unit_imp2 = UomSystem.GetUomLabel(PhysicalTypeEnum.UNIT_WEIGHT, Environment.CurrentUomSystem);
      ResultsTableView rt = new ResultsTableView(wall, title_imp, unit_imp, ws, es, false, false);
      rt.ShowDialog();
    }

    /// <summary>
    /// Scales the same way as the static water-table figure: factor = normalization distance / max
    /// pressure. For example, 3 / 60 = 0.05, so P = 20 sits 1 unit from the wall, on the left when
    /// isLeftSide is true and on the right otherwise. The pressures are fetched again here rather
    /// than reusing the list Recalculate scanned.
    /// </summary>
    private void UpdatePolygon(PhysicalPressure maxPressure)
    {
      //il diagramma delle pressioni corrisponde ad una certa distanza massima
      //calcolo il fattore di normalizzazione sapendo che il modulo di distanza max corrisponde alla pressione max (quindi dev'essere diverso da 0!)
      double normalizationFactor = ServiceLocator.ApplicationService.NormalizationDistanceForWaterTable.Value.Value / maxPressure.Value.Value;
      int normalizationFactorDirection = 1;// tells if i must subtract or add to the x coordinate of the wall -> 1 for left side requested, -1 for right side requested
      if (!isLeftSide)
        normalizationFactorDirection = -1;
      //prendo la coordinata x del muro
      PhysicalLength wallX = wall.X;
      //prendo i punti del diagramma
      List<PointZP> listOfPressurePointsWall = ServiceLocator.FiltrationService.GetPressuresOnWall(wall, Stage, isLeftSide);

      (ShapeList[0] as Polyline).Points = new PointCollection();
      // The vertices are the wall at the first Z, each pressure point, then the wall at the last
      // Z. With no points the drawn polyline stays empty.
      if (listOfPressurePointsWall.Count > 0)
      {
        (ShapeList[0] as Polyline).Points.Add(new System.Windows.Point(GeometryInfo.XPtoXS(wallX.Value.Value), GeometryInfo.ZPtoYS(listOfPressurePointsWall[0].Z.Value.Value)));
        foreach (ParatiePlusModel.Model.PointZP myPoint in listOfPressurePointsWall)
        {
          (ShapeList[0] as Polyline).Points.Add(new System.Windows.Point(GeometryInfo.XPtoXS(wallX.Value.Value - myPoint.P.Value.Value * normalizationFactorDirection * normalizationFactor), GeometryInfo.ZPtoYS(myPoint.Z.Value.Value)));
        }
        //ultimo punto
        (ShapeList[0] as Polyline).Points.Add(new System.Windows.Point(GeometryInfo.XPtoXS(wallX.Value.Value), GeometryInfo.ZPtoYS(listOfPressurePointsWall[listOfPressurePointsWall.Count - 1].Z.Value.Value)));

        (MouseEventShape as Polyline).Points = new PointCollection(); //copio i punti nella zona sensibile al pasaggio del mouse
        // Each vertex is copied so the hit-test polyline matches the drawn outline, including both
        // wall points.
        foreach (Point myPoint in (ShapeList[0] as Polyline).Points)
        {
          (MouseEventShape as Polyline).Points.Add(new System.Windows.Point(myPoint.X, myPoint.Y));
        }
      }
    }

    /// <summary>
    /// Selects one Water list from the wall placement, the WaterTO type and the side, then returns
    /// a new PhysicalPressure with its highest P, or null for a null or empty list.
    /// </summary>
    private PhysicalPressure GetMaxPressureOnSide(ParatiePlusModel.Model.ModelObject.Water water, ParatiePlusModel.Model.ModelObject.Wall wall, bool isLeftSideRequested)
    {
      PhysicalPressure pressureMax = null;
      ICollection<PointZP> waterPressureOnWallPoints = null;
      if (wall.WallPlacement == WallPlacementEnum.LEFT)
      {
        if (water is TransferObject.WaterTO)
        {
          if (isLeftSideRequested)
          {
            waterPressureOnWallPoints = (water as TransferObject.WaterTO).WaterTablePressureWallLeft_SideLeftOC;
          }
          else
          {
            waterPressureOnWallPoints = (water as TransferObject.WaterTO).WaterTablePressureWallLeft_SideRightOC;
          }
        }
        else
        {
          if (isLeftSideRequested)
          {
            waterPressureOnWallPoints = water.WaterTablePressureWallLeft_SideLeft;
          }
          else
          {
            waterPressureOnWallPoints = water.WaterTablePressureWallLeft_SideRight;
          }
        }
      }
      else
      {
        if (water is TransferObject.WaterTO)
        {
          if (isLeftSideRequested)
          {
            waterPressureOnWallPoints = (water as TransferObject.WaterTO).WaterTablePressureWallRight_SideLeftOC;
          }
          else
          {
            waterPressureOnWallPoints = (water as TransferObject.WaterTO).WaterTablePressureWallRight_SideRightOC;
          }
        }
        else
        {
          if (isLeftSideRequested)
          {
            waterPressureOnWallPoints = water.WaterTablePressureWallRight_SideLeft;
          }
          else
          {
            waterPressureOnWallPoints = water.WaterTablePressureWallRight_SideRight;
          }
        }
      }
      if (waterPressureOnWallPoints != null)
      {
        foreach (PointZP myPoint in waterPressureOnWallPoints)
        {
          if (pressureMax == null || myPoint.P.Value.Value > pressureMax.Value.Value)
            pressureMax = new PhysicalPressure(myPoint.P.Value);
        }
      }
      return pressureMax;
    }

    /// <summary>
    /// Returns the Water list chosen by the same rule as GetMaxPressureOnSide, copied into a new
    /// list, or an empty list when that collection is null.
    /// </summary>
    private List<PointZP> GetPressuresOnSide(ParatiePlusModel.Model.ModelObject.Water water, ParatiePlusModel.Model.ModelObject.Wall wall, bool isLeftSideRequested)
    {
      List<PointZP> pointsZPConverted = new List<PointZP>();
      ICollection<PointZP> waterPressureOnWallPoints = null;
      if (wall.WallPlacement == WallPlacementEnum.LEFT)
      {
        if (water is TransferObject.WaterTO)
        {
          if (isLeftSideRequested)
          {
            waterPressureOnWallPoints = (water as TransferObject.WaterTO).WaterTablePressureWallLeft_SideLeftOC;
          }
          else
          {
            waterPressureOnWallPoints = (water as TransferObject.WaterTO).WaterTablePressureWallLeft_SideRightOC;
          }
        }
        else
        {
          if (isLeftSideRequested)
          {
            waterPressureOnWallPoints = water.WaterTablePressureWallLeft_SideLeft;
          }
          else
          {
            waterPressureOnWallPoints = water.WaterTablePressureWallLeft_SideRight;
          }
        }
      }
      else
      {
        if (water is TransferObject.WaterTO)
        {
          if (isLeftSideRequested)
          {
            waterPressureOnWallPoints = (water as TransferObject.WaterTO).WaterTablePressureWallRight_SideLeftOC;
          }
          else
          {
            waterPressureOnWallPoints = (water as TransferObject.WaterTO).WaterTablePressureWallRight_SideRightOC;
          }
        }
        else
        {
          if (isLeftSideRequested)
          {
            waterPressureOnWallPoints = water.WaterTablePressureWallRight_SideLeft;
          }
          else
          {
            waterPressureOnWallPoints = water.WaterTablePressureWallRight_SideRight;
          }
        }
      }
      if (waterPressureOnWallPoints != null)
      {
        pointsZPConverted = waterPressureOnWallPoints.ToList();
      }

      return pointsZPConverted;
    }

    /// <summary>
    /// Returns the highest point's own PhysicalPressure object rather than a copy, so the result
    /// shares state with that point; UpdatePolygon only reads its value. Ties keep the first point,
    /// and null or empty input gives null.
    /// </summary>
    private PhysicalPressure GetMaxPressure(List<PointZP> pressures)
    {
      PhysicalPressure pressureMax = null;

      if (pressures != null)
      {
        foreach (PointZP myPoint in pressures)
        {
          if (pressureMax == null)
            pressureMax = myPoint.P;
          else if (myPoint.P.Value.Value > pressureMax.Value.Value)
            pressureMax = myPoint.P;
        }
      }
      return pressureMax;
    }
  }
}
