/*
 * Draws a tie-back on the drawing canvas as a set of WPF shapes built from its model object, and
 * keeps those shapes in step with hover, selection and edits. The constructor creates six fixed
 * shapes in a set index order and calls WalerPoints for the bar shapes. It then puts everything on
 * the canvas and wires up mouse handling and a context menu. Recalculate rebuilds the axis, the
 * bond outline and the waler from the model's head, end and bond points, converting physical XZ
 * points to screen points through GeometryInfo. The hover, click and unselect hooks forward state
 * to the linked drawing object and the extra-info figure.
 */
using log4net;
using ParatiePlus.Drawing.ContextMenu;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using static ParatiePlusLocalization.TieBackFigureRes;

namespace ParatiePlus.Drawing.Figure
{
  public class TieBackFigure : BaseFigure
  {
    private static readonly ILog logger = LogManager.GetLogger(typeof(TieBackFigure));

    /// <summary>
    /// Number of fixed shapes at the start of ShapeList. Indices from this value upward are treated
    /// as bar shapes by the hover and Recalculate loops.
    /// </summary>
    private static readonly int shapeCount = 6;

    public DrawingObject.TieBackDO DrawingObject;
    public TieBackExtraInfoFigure ExtraInfo;

    public TieBackFigure() { }

    public TieBackFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas, DrawingObject.TieBackDO drawingObject, BaseModelObject modelObject,
                         bool active, TieBackExtraInfoFigure extraInfo)
                                : this()
    {
      ModelObject = modelObject;
      GeometryInfo = geometryInfo;
      Canvas = canvas;
      SensitiveCanvas = sensitiveCanvas;

      DrawingObject = drawingObject;

      ExtraInfo = extraInfo;

      Shape line = new Polyline();
      Shape bondLine = new Polyline();
      Shape wallLine = new Polyline();
      Shape preloadmainline = new Line();
      Shape preloadupperarrow = new Line();
      Shape preloadlowerarrow = new Line();

      StrokeBrush = new SolidColorBrush(Colors.Black);
      StrokeThicknessOriginal = 1;
      Brush = new SolidColorBrush(Colors.LightGray);

      // Hit-test shape: its stroke has alpha 0, so it is invisible but still catches the mouse at
      // the configured mouse-over thickness. Recalculate gives it the same points as the axis.
      MouseEventShape = new Polyline();
      MouseEventShape.Stroke = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0));
      MouseEventShape.StrokeThickness = 
        ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;

      // Insertion order fixes the indices used later: 0 is the axis, 1 the bond outline, 2 to 4
      // the preload line and barbs, and 5 the waler outline (wallLine).
      ShapeList = new List<Shape>();
      ShapeList.Add(line);
      ShapeList.Add(bondLine);
      ShapeList.Add(preloadmainline);
      ShapeList.Add(preloadupperarrow);
      ShapeList.Add(preloadlowerarrow);
      ShapeList.Add(wallLine);

      // Called with shapeCount, the first index the hover and Recalculate loops treat as a bar
      // shape. It runs before AddShapeListToCanvas.
      WalerPoints.addBarShapes(this, shapeCount);
      AddShapeListToCanvas();

      Active = active;

      RepaintWithBrushes();

      // Runs after RepaintWithBrushes, so this gray fill on the waler outline is the last fill
      // applied to it during construction.
      ShapeList[5].Fill = new SolidColorBrush(Colors.Gray); 
      EnableMouseEventHandler();

      // The menu object is not stored here; it is given this figure and the hit-test shape.
      new TieBackContextMenu(this, MouseEventShape);
    }

    /// <summary>
    /// After the base hover handling, flags the extra-info figure as hovered when there is one, and
    /// fills every shape from index shapeCount upward salmon.
    /// </summary>
    protected override void MouseEnter(object sender, MouseEventArgs e)
    {
      base.MouseEnter(sender, e);
      if (ExtraInfo != null)
      {
        ExtraInfo.Over = true;
      }

      for (int i = shapeCount; i < ShapeList.Count; i++)
      {
        ShapeList[i].Fill = new SolidColorBrush(Colors.Salmon);
      }

    }

    /// <summary>
    /// Clears the extra-info hover flag. The bar shapes get the same salmon fill as on enter, so
    /// their colour stays the same across hover.
    /// </summary>
    protected override void MouseLeave(object sender, MouseEventArgs e)
    {
      base.MouseLeave(sender, e);
      if (ExtraInfo != null)
      {
        ExtraInfo.Over = false;
      }

      for (int i = shapeCount; i < ShapeList.Count; i++)
      {
        ShapeList[i].Fill = new SolidColorBrush(Colors.Salmon);
      }
    }

    /// <summary>
    /// After the base handling, recalculates the linked drawing object and marks the extra-info
    /// figure selected. Both are optional and skipped when null.
    /// </summary>
    protected override void SingleClick()
    {
      base.SingleClick();

      if (DrawingObject != null)
        DrawingObject.Recalculate();

      if (ExtraInfo != null)
      {
        ExtraInfo.Selected = true;
      }
    }

    /// <summary>
    /// Counterpart of SingleClick: recalculates the drawing object and clears the extra-info
    /// selection flag.
    /// </summary>
    protected override void Unselect()
    {
      base.Unselect();

      if (DrawingObject != null)
        DrawingObject.Recalculate();

      if (ExtraInfo != null)
      {
        ExtraInfo.Selected = false;
      }
    }

    /// <summary>
    /// Opens the tie-back property dialog modally for the model object's id, so this handler
    /// returns only once the dialog is closed.
    /// </summary>
    protected override void DoubleClick()
    {
      TieBackPropertyView formular =
               new TieBackPropertyView(ServiceLocator.TieBackService.GetTieBackById(ModelObject.Id));
      formular.ShowDialog();
    }

    /// <summary>
    /// The conditional picks TieBackTO when the model object is a transfer object, and TieBack
    /// otherwise. The result is then passed to GetScreenBondBoundary, which takes a TieBack.
    /// </summary>
    public override void Recalculate()
    {
      var tieBack = ModelObject is TransferObject.ITransferObject ? ModelObject as TransferObject.TieBackTO :
                                                                    ModelObject as TieBack;
      var p1 = new PointXZ(tieBack.X, tieBack.Z);
      var p2 = TieBackDO.GetEndPoint(tieBack);

      // The axis runs from the far end point back to the head point, in that order, for both the
      // visible polyline and the hit-test shape.
      List<PointXZ> p = new List<PointXZ>();
      p.Add(p2);
      p.Add(p1);

      List<Point> pBond = GetScreenBondBoundary(tieBack);

      // Read again on each call, so a changed mouse-over thickness setting takes effect on the
      // next recalculation.
      MouseEventShape.StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;

      (ShapeList[0] as Polyline).Points = new PointCollection();
      (MouseEventShape as Polyline).Points = new PointCollection();

      foreach (PointXZ pi in p)
      {
        (ShapeList[0] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(pi));
        (MouseEventShape as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(pi));
      }

      (ShapeList[1] as Polyline).Points = new PointCollection();

      // Bond outline points are already in screen coordinates, so they are copied without
      // conversion.
      foreach (Point pi in pBond)
      {
        (ShapeList[1] as Polyline).Points.Add(pi);
      }

      // Both the flag and a non-null waler are required; otherwise the waler shape is cleared.
      if (tieBack.HasWaler && tieBack.Waler != null)
      {
        (ShapeList[5] as Polyline).Points =
          WalerPoints.getWalerShape(tieBack.Waler, new PointXZ(tieBack.X, tieBack.Z), this);
        (ShapeList[5] as Polyline).Fill = new SolidColorBrush(Colors.Gray);
        // Runs on each recalculation that has a waler, with the same start index as in the
        // constructor.
        WalerPoints.addBarShapes(this, shapeCount);
      }
      else
      {
        (ShapeList[5] as Polyline).Points = new PointCollection();
      }

      // Shapes from index shapeCount upward are recoloured salmon on every recalculation, whether
      // or not there is a waler.
      for (int i = shapeCount; i < ShapeList.Count; i++)
      {
        ShapeList[i].Fill = new SolidColorBrush(Colors.Salmon);
      }
    }

    /// <summary>
    /// Mouse position relative to the drawing canvas, in screen units. ConvertToXZ turns such a
    /// point into physical XZ coordinates.
    /// </summary>
    public Point GetMouseXY()
    {
      return Mouse.GetPosition(Canvas);
    }

    public PointXZ ConvertToXZ(Point point)
    {
      return GeometryInfo.PointStoPointXZP(point);
    }

    /// <summary>
    /// Builds the closed screen outline of the bond zone around the segment from the bond point to
    /// the end point. seenY is negated because screen Y grows downward. seenAlpha is the segment's
    /// slope angle, and it is set to pi/2 for a vertical segment to avoid dividing by zero.
    /// </summary>
    private List<Point> GetScreenBondBoundary(TieBack tieBack)
    {

      PointXZ pb = TieBackDO.GetBondPoint(tieBack);
      PointXZ pe = TieBackDO.GetEndPoint(tieBack);

      Point p1 = GeometryInfo.PointXZPtoPointS(pb);
      Point p2 = GeometryInfo.PointXZPtoPointS(pe);
      double seenY = p1.Y - p2.Y;
      double seenX = -p1.X + p2.X;

      double seenAlpha;
      seenAlpha =
          seenX == 0 ? (Math.PI / 2) : Math.Atan(seenY / seenX);

      List<Point> p = new List<Point>();

      // Half the bond diameter, scaled to pixels by PUXS, with a floor of 4 pixels so a thin bond
      // still shows. Example: a diameter of 0.2 with PUXS 50 gives 0.1 × 50 = 5 pixels.
      double rb = tieBack.BondDiameter.Value.Value / 2;

      rb = Math.Max(4, rb * GeometryInfo.PUXS);
      // Each corner is offset by (rb·sin α, rb·cos α), which is perpendicular to the on-screen
      // direction (cos α, −sin α). For a horizontal bond from (100,200) to (200,200) with α = 0
      // and rb = 5, the corners are (100,195), (100,205), (200,205) and (200,195), then (100,195)
      // again to close the polygon.
      p.Add(new Point(p1.X - rb * Math.Sin(seenAlpha), p1.Y - rb * Math.Cos(seenAlpha)));
      p.Add(new Point(p1.X + rb * Math.Sin(seenAlpha), p1.Y + rb * Math.Cos(seenAlpha)));
      p.Add(new Point(p2.X + rb * Math.Sin(seenAlpha), p2.Y + rb * Math.Cos(seenAlpha)));
      p.Add(new Point(p2.X - rb * Math.Sin(seenAlpha), p2.Y - rb * Math.Cos(seenAlpha)));
      p.Add(new Point(p1.X - rb * Math.Sin(seenAlpha), p1.Y - rb * Math.Cos(seenAlpha)));

      return p;
    }

    /// <summary>
    /// Returns the screen points of the preload arrow, or an empty list when the tie-back has no
    /// preload horizontal spacing. Points come in pairs: 0–1 is the main line, and 2–3 and 4–5 are
    /// the two barbs, each starting at point 1.
    /// </summary>
    private List<Point> GetScreenPreloadPoints()
    {

      List<Point> p = new List<Point>();

      if (TieBackDO.GetPreloadDivHorizontalSpacing(ModelObject as TieBack) != null)
      {
        PointXZ pb = TieBackDO.GetMiddlePoint(ModelObject as TieBack);
        PointXZ pe = TieBackDO.GetEndPoint(ModelObject as TieBack);
        Point p1 = GeometryInfo.PointXZPtoPointS(pb);
        Point p2 = GeometryInfo.PointXZPtoPointS(pe);

        double rb = (ModelObject as TieBack).BondDiameter.Value.Value / 2;

        // Here the half diameter has a floor of 1 pixel instead of the 4 used for the bond
        // outline.
        rb = Math.Max(1, rb * GeometryInfo.PUXS);
        double seenY = p1.Y - p2.Y;
        double seenX = -p1.X + p2.X;

        double seenAlpha;
        seenAlpha =
            seenX == 0 ? (Math.PI / 2) : Math.Atan(seenY / seenX);

        double lht = TieBackDO.GetPreloadDivHorizontalSpacing(ModelObject as TieBack).Value.Value;

        // For angles from 0 to 90 or from 270 to 360 degrees, the arrow runs parallel to the
        // tie-back, 7 pixels beyond the bond radius on one side. Its barbs are rotated by
        // −seenAlpha about the tip so they follow the slope.
        if (((ModelObject as TieBack).Angle.Value.Value >= 0 && (ModelObject as TieBack).Angle.Value.Value <= 90) ||
            ((ModelObject as TieBack).Angle.Value.Value >= 270 && (ModelObject as TieBack).Angle.Value.Value <= 360))
        {
          p.Add(new Point(p1.X - rb * Math.Sin(seenAlpha) - 7 * Math.Sin(seenAlpha), p1.Y - rb * Math.Cos(seenAlpha) - 7 * Math.Cos(seenAlpha)));
          p.Add(new Point(p2.X - rb * Math.Sin(seenAlpha) - 7 * Math.Sin(seenAlpha), p2.Y - rb * Math.Cos(seenAlpha) - 7 * Math.Cos(seenAlpha)));
          p.Add(new Point(p[1].X, p[1].Y));
          p.Add(GeometryUtil.RotatePoint(new Point(p[2].X + 5, p[2].Y - 5), -seenAlpha, new Point(p[2].X, p[2].Y)));
          p.Add(new Point(p[1].X, p[1].Y));
          p.Add(GeometryUtil.RotatePoint(new Point(p[4].X + 5, p[4].Y + 5), -seenAlpha, new Point(p[4].X, p[4].Y)));
        }
        else
        {
          // Otherwise, the line is placed 10 pixels right of and 10 pixels above the converted
          // middle and end coordinates. Its barbs are fixed screen offsets from the tip, with no
          // rotation.
          p.Add(new Point(GeometryInfo.XPtoXS(pb.X.Value.Value + rb) + 10, GeometryInfo.ZPtoYS(pb.Z.Value.Value + rb) - 10));
          p.Add(new Point(GeometryInfo.XPtoXS(pe.X.Value.Value + rb) + 10, GeometryInfo.ZPtoYS(pe.Z.Value.Value + rb) - 10));
          p.Add(new Point(p[1].X, p[1].Y));
          p.Add(new Point(p[1].X -5, p[1].Y + 2)); 
          p.Add(new Point(p[1].X, p[1].Y));
          p.Add(new Point(p[1].X - 2, p[1].Y - 5));
        }
      }
      return p;
    }
  }
}
