/*
 * Draws a water-table pressure diagram beside a wall as a WPF polyline, with a second transparent,
 * thicker polyline that serves as the mouse hit area. The constructor puts the empty shape on the
 * canvas. Recalculate later reads the pressure points of the Water model object, scales them
 * against the largest pressure in all four of its wall/side lists, and rebuilds both polylines.
 * Pressure lists come from the plain Water collections, or from the OC collections when the object
 * is a WaterTO. Single click and unselect refresh the linked drawing object, and double click
 * opens a modal water property dialog.
 */
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.Figure
{
  /// <summary>
  /// Each instance draws the diagram for a single wall and a single side, both fixed at
  /// construction.
  /// </summary>
  public class WaterTablePressuresFigure : BaseFigure
  {
    /// <summary>
    /// Its X coordinate is the baseline the pressures are measured from, and its WallPlacement
    /// selects the WallLeft or WallRight pressure lists.
    /// </summary>
    private ParatiePlusModel.Model.ModelObject.Wall wall;
    /// <summary>
    /// True draws the pressures to the left of the wall (smaller X), false to the right; it also
    /// picks the SideLeft or SideRight list.
    /// </summary>
    private bool isLeftSide;

    public WaterTablePressuresFigure()
    {

    }

    /// <summary>
    /// The polyline starts with no points, so nothing shows until Recalculate fills it; brushes and
    /// thickness are assigned before the repaint and mouse hookup calls at the end.
    /// </summary>
    public WaterTablePressuresFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas, WaterTablePressuresDO drawingObject, BaseModelObject modelObject, ParatiePlusModel.Model.ModelObject.Wall wall, bool isLeftSide) : this()
    {
      this.ModelObject = modelObject;
      this.GeometryInfo = geometryInfo;
      this.Canvas = canvas;
      this.SensitiveCanvas = sensitiveCanvas;
      this.DrawingObject = drawingObject;
      this.wall = wall;
      this.isLeftSide = isLeftSide;

      //stampa del diagramma delle pressioni
      Shape polyline = new Polyline();
      this.StrokeBrush = new SolidColorBrush(Colors.DarkBlue);
      this.StrokeThicknessOriginal = 1;
      this.Brush = new SolidColorBrush(Colors.Transparent);

      this.MouseEventShape = new Polyline();
      // Alpha 0 hides the hit-test polyline, but its non-null stroke, widened to the mouse-over
      // thickness, still receives pointer events near the diagram.
      this.MouseEventShape.Stroke = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0));

      this.MouseEventShape.StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;

      this.ShapeList = new List<Shape>();
      // UpdatePolygon addresses this polyline as ShapeList[0], so it must stay first in the list.
      this.ShapeList.Add(polyline);

      this.AddShapeListToCanvas();
      this.Active = true;
      this.RepaintWithBrushes();
      this.EnableMouseEventHandler();
    }

    public WaterTablePressuresDO DrawingObject { get; set; }

    /// <summary>
    /// The scale uses the maximum over all four pressure lists, not this side's list alone, so
    /// every diagram built from the same Water shares one scale. If no list holds a point, the
    /// maximum is null and the polyline keeps its previous points.
    /// </summary>
    public override void Recalculate()
    {
      ParatiePlusModel.Model.ModelObject.Water waterModel = this.ModelObject as ParatiePlusModel.Model.ModelObject.Water;
      Stage stage = ServiceLocator.WaterLineService.GetStageByWaterLineId(waterModel.Id);
      PhysicalLength wallCoordinateX = wall.X;
      PhysicalPressure pressureMax = GetMaxPressure(waterModel);
      if (pressureMax != null)
      {
        UpdatePolygon(pressureMax, waterModel, wall, isLeftSide);
      }

      // This is re-read on each recalculation so that a changed mouse-over thickness setting takes
      // effect without rebuilding the figure.
      this.MouseEventShape.StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;
    }

    protected override void SingleClick()
    {
      base.SingleClick();
      // The linked drawing object, when there is one, is recalculated after the base selection
      // handling.
      if (this.DrawingObject != null)
      {
        this.DrawingObject.Recalculate();
      }
    }

    protected override void Unselect()
    {
      base.Unselect();
      // This mirrors SingleClick: after the base deselection the linked drawing object is
      // recalculated, and a null DrawingObject is skipped.
      if (this.DrawingObject != null)
      {
        this.DrawingObject.Recalculate();
      }
    }

    protected override void DoubleClick()
    {
      // The stage is found by this figure's model object id, and that stage's Water is what gets
      // edited; ShowDialog blocks until the dialog closes.
      var waterPropertyView = new UI.View.WaterPropertyView(ServiceLocator.WaterLineService.GetStageByWaterLineId(this.ModelObject.Id).Water);
      waterPropertyView.ShowDialog();
    }

    /// <summary>
    /// Each pressure is scaled so the largest one spans NormalizationDistanceForWaterTable. With a
    /// distance of 2 and a maximum of 100 the factor is 0.02, so P = 50 lands at wallX - 1 on the
    /// left side and at wallX + 1 on the right side.
    /// </summary>
    private void UpdatePolygon(PhysicalPressure maxPressure, ParatiePlusModel.Model.ModelObject.Water water, ParatiePlusModel.Model.ModelObject.Wall wall, bool isLeftSideRequested)
    {
      //il diagramma delle pressioni corrisponde ad una certa distanza massima
      //calcolo il fattore di normalizzazione sapendo che il modulo di distanza max corrisponde alla pressione max (quindi dev'essere diverso da 0!)
      double normalizationFactor = ServiceLocator.ApplicationService.NormalizationDistanceForWaterTable.Value.Value / maxPressure.Value.Value;
      int normalizationFactorDirection = 1;// tells if i must subtract or add to the x coordinate of the wall -> 1 for left side requested, -1 for right side requested
      if (!isLeftSideRequested)
        normalizationFactorDirection = -1;
      //prendo la coordinata x del muro
      PhysicalLength wallX = wall.X;
      //prendo i punti del diagramma
      List<PointZP> listOfPressurePointsWall = GetPressuresOnSide(water, wall, isLeftSideRequested);

      (ShapeList[0] as Polyline).Points = new PointCollection();
      // The vertices run from the wall at the first point's Z, through every pressure point, and
      // back to the wall at the last point's Z. With no points the drawn polyline stays empty.
      if (listOfPressurePointsWall.Count > 0)
      {
        (ShapeList[0] as Polyline).Points.Add(new System.Windows.Point(GeometryInfo.XPtoXS(wallX.Value.Value), GeometryInfo.ZPtoYS(listOfPressurePointsWall[0].Z.Value.Value)));
        // Subtracting P times the direction moves left-side points to smaller X and right-side
        // points to larger X, in model units, before XPtoXS converts to screen coordinates.
        foreach (ParatiePlusModel.Model.PointZP myPoint in listOfPressurePointsWall)
        {
          (ShapeList[0] as Polyline).Points.Add(new System.Windows.Point(GeometryInfo.XPtoXS(wallX.Value.Value - myPoint.P.Value.Value * normalizationFactorDirection * normalizationFactor), GeometryInfo.ZPtoYS(myPoint.Z.Value.Value)));
        }
        //ultimo punto
        (ShapeList[0] as Polyline).Points.Add(new System.Windows.Point(GeometryInfo.XPtoXS(wallX.Value.Value), GeometryInfo.ZPtoYS(listOfPressurePointsWall[listOfPressurePointsWall.Count - 1].Z.Value.Value)));

        (MouseEventShape as Polyline).Points = new PointCollection(); //copio i punti nella zona sensibile al pasaggio del mouse
        // Each vertex is copied, including the two wall points, so the hit-test shape follows the
        // drawn outline exactly.
        foreach (Point myPoint in (ShapeList[0] as Polyline).Points)
        {
          (MouseEventShape as Polyline).Points.Add(new System.Windows.Point(myPoint.X, myPoint.Y));
        }
      }
    }

    /// <summary>
    /// Picks one of eight lists: wall placement chooses WallLeft or WallRight, a WaterTO chooses
    /// the OC collections over the plain ones, and the side flag chooses SideLeft or SideRight.
    /// Returns a new PhysicalPressure holding the highest P, or null for a null or empty list.
    /// </summary>
    private PhysicalPressure GetMaxPressureOnSide(ParatiePlusModel.Model.ModelObject.Water water, ParatiePlusModel.Model.ModelObject.Wall wall, bool isLeftSideRequested)
    {
      PhysicalPressure pressureMax = null;
      ICollection<PointZP> waterPressureOnWallPoints = null;
      // Any placement other than LEFT falls through to the WallRight lists.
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
          // Strict greater-than keeps the first of equal maxima, and the value is wrapped in a new
          // PhysicalPressure rather than reusing the point's object.
          if (pressureMax == null || myPoint.P.Value.Value > pressureMax.Value.Value)
            pressureMax = new PhysicalPressure(myPoint.P.Value);
        }
      }
      return pressureMax;
    }

    /// <summary>
    /// Uses the same eight-way choice as GetMaxPressureOnSide. It returns the chosen points as a
    /// new list in the collection's order, or an empty list when the collection is null, so callers
    /// can test Count without a null check.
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
    /// Scans all four wall/side lists of the chosen family whatever this figure's wall and side
    /// are, skipping null lists. For example, a left-wall peak of 80 and a right-wall peak of 120
    /// give 120. Returns null only when every list is null or empty.
    /// </summary>
    private PhysicalPressure GetMaxPressure(ParatiePlusModel.Model.ModelObject.Water water)
    {
      PhysicalPressure pressureMax = null;
      ICollection<PointZP> waterPressureOnWallPoints = null;

      if (water is TransferObject.WaterTO)
      {
        waterPressureOnWallPoints = (water as TransferObject.WaterTO).WaterTablePressureWallLeft_SideLeftOC;
        if (waterPressureOnWallPoints != null)
        {
          foreach (PointZP myPoint in waterPressureOnWallPoints)
          {
            if (pressureMax == null || myPoint.P.Value.Value > pressureMax.Value.Value)
              pressureMax = new PhysicalPressure(myPoint.P.Value);
          }
        }

        waterPressureOnWallPoints = (water as TransferObject.WaterTO).WaterTablePressureWallLeft_SideRightOC;
        if (waterPressureOnWallPoints != null)
        {
          foreach (PointZP myPoint in waterPressureOnWallPoints)
          {
            if (pressureMax == null || myPoint.P.Value.Value > pressureMax.Value.Value)
              pressureMax = new PhysicalPressure(myPoint.P.Value);
          }
        }

        waterPressureOnWallPoints = (water as TransferObject.WaterTO).WaterTablePressureWallRight_SideLeftOC;
        if (waterPressureOnWallPoints != null)
        {
          foreach (PointZP myPoint in waterPressureOnWallPoints)
          {
            if (pressureMax == null || myPoint.P.Value.Value > pressureMax.Value.Value)
              pressureMax = new PhysicalPressure(myPoint.P.Value);
          }
        }

        waterPressureOnWallPoints = (water as TransferObject.WaterTO).WaterTablePressureWallRight_SideRightOC;
        if (waterPressureOnWallPoints != null)
        {
          foreach (PointZP myPoint in waterPressureOnWallPoints)
          {
            if (pressureMax == null || myPoint.P.Value.Value > pressureMax.Value.Value)
              pressureMax = new PhysicalPressure(myPoint.P.Value);
          }
        }
      }
      else
      {
        waterPressureOnWallPoints = water.WaterTablePressureWallLeft_SideLeft;
        if (waterPressureOnWallPoints != null)
        {
          foreach (PointZP myPoint in waterPressureOnWallPoints)
          {
            if (pressureMax == null || myPoint.P.Value.Value > pressureMax.Value.Value)
              pressureMax = new PhysicalPressure(myPoint.P.Value);
          }
        }

        waterPressureOnWallPoints = water.WaterTablePressureWallLeft_SideRight;
        if (waterPressureOnWallPoints != null)
        {
          foreach (PointZP myPoint in waterPressureOnWallPoints)
          {
            if (pressureMax == null || myPoint.P.Value.Value > pressureMax.Value.Value)
              pressureMax = new PhysicalPressure(myPoint.P.Value);
          }
        }

        waterPressureOnWallPoints = water.WaterTablePressureWallRight_SideLeft;
        if (waterPressureOnWallPoints != null)
        {
          foreach (PointZP myPoint in waterPressureOnWallPoints)
          {
            if (pressureMax == null || myPoint.P.Value.Value > pressureMax.Value.Value)
              pressureMax = new PhysicalPressure(myPoint.P.Value);
          }
        }

        waterPressureOnWallPoints = water.WaterTablePressureWallRight_SideRight;
        if (waterPressureOnWallPoints != null)
        {
          foreach (PointZP myPoint in waterPressureOnWallPoints)
          {
            if (pressureMax == null || myPoint.P.Value.Value > pressureMax.Value.Value)
              pressureMax = new PhysicalPressure(myPoint.P.Value);
          }
        }
      }
      return pressureMax;
    }
  }
}
