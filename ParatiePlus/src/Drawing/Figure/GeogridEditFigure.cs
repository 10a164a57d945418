/*
 * Draws a geogrid or soil nail in edit mode as two polylines: a dashed head line and a body, gray
 * for soil nails and green otherwise. Recalculate rebuilds them from the current stage's top line.
 * For a single element, the head is a straight segment from the top line at X along the
 * inclination for the element's length. Otherwise, the head follows the top line between X and X2,
 * and the body outlines the band swept by shifting that line along the inclination. An invisible
 * polyline follows the head, receives mouse events and carries the context menu.
 */
using ParatiePlus.Drawing.ContextMenu;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.Figure;

public class GeogridEditFigure : GeogridFigure
{
    public GeogridEditFigure()
    { }

    public GeogridEditFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas, GeogridDO drawingObject, BaseModelObject modelObject, bool active, GeogridExtraInfoFigure extraInfo)
        : base(geometryInfo, canvas, sensitiveCanvas, drawingObject, modelObject, active, extraInfo)
    {
        ModelObject = modelObject;
        GeometryInfo = geometryInfo;
        Canvas = canvas;
        SensitiveCanvas = sensitiveCanvas;
        DrawingObject = drawingObject;
        ExtraInfo = extraInfo;

        var head = new Polyline();
        var shape = new Polyline();

        StrokeBrush = new SolidColorBrush(Colors.Black);
        StrokeThicknessOriginal = 2.0;

        // The dash pattern is 4 on, 2 off, repeated along the head line.
        head.StrokeDashArray = new DoubleCollection() { 4, 2, 4, 2 };

        Brush = new SolidColorBrush(Colors.Transparent);
        // ModelObject must be a Geogrid; otherwise the "as" cast yields null and reading
        // GeogridType throws.
        shape.Stroke = (modelObject as Geogrid).GeogridType == GeogridTypeEnum.SOIL_NAIL ? new SolidColorBrush(Colors.Gray) : new SolidColorBrush(Colors.Green);
        shape.StrokeThickness = 2.0;

        // An alpha-0 stroke keeps this shape invisible while it stays hit-testable at the
        // configured mouse-over thickness.
        MouseEventShape = new Polyline { Stroke = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0)), StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness };

        ShapeList = new List<Shape> { head, shape };
        AddShapeListToCanvas();

        Active = active;

        RepaintWithBrushes();
        EnableMouseEventHandler();

        // The menu is attached to MouseEventShape; no reference to it is kept here.
        new GeogridContextMenu(this, MouseEventShape);
    }

    public override void Recalculate()
    {
        Stage stage = ServiceLocator.ApplicationService.CurrentStage;
        // A transfer object is read as GeogridTO, which this assignment requires to be a Geogrid.
        Geogrid geogrid = ModelObject is ITransferObject ? ModelObject as GeogridTO : ModelObject as Geogrid;

        List<PointXZ> pointsS = GetNailShapePoints();

        // Thickness is read again on every call, so a change in view settings applies at the next
        // recalculation.
        MouseEventShape.StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;

        (ShapeList[0] as Polyline).Points = new PointCollection();
        (MouseEventShape as Polyline).Points = new PointCollection();
        // For a single element, the head and hit shape both follow the two-point nail line.
        // ShapeList[1] is not touched in this branch.
        if (geogrid.Single)
        {
            foreach (var pSI in pointsS)
            {
                (ShapeList[0] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(pSI));
                (MouseEventShape as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(pSI));
            }
        }
        else
        {
            // Otherwise the head and hit shape trace the top line between X and X2, and the body
            // gets the closed outline from GetNailShapePoints.
            List<PointXZ> topLine = ServiceLocator.TopLineService.GetTopLinePolygonInStage(stage, geogrid.X, geogrid.X2);
            foreach (var t in topLine)
            {
                (ShapeList[0] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(t));
                (MouseEventShape as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(t));
            }

            (ShapeList[1] as Polyline).Points = new PointCollection();
            foreach (var pSI in pointsS)
            {
                (ShapeList[1] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(pSI));
            }
        }
    }

    private List<PointXZ> GetNailShapePoints()
    {
        Geogrid geogrid = ModelObject as Geogrid;
        // A missing angle counts as 0, which gives a horizontal element.
        double angleR = geogrid.Angle != null && geogrid.Angle.Value.HasValue ? geogrid.Angle.ToRadiant() : 0.0;
        List<PointXZ> points;
        Stage stage = ServiceLocator.ApplicationService.CurrentStage;

        if (geogrid.Single)
        {
            var centerTopLine = ModelAnalyzer.GetTopLineElevationOnX(geogrid.X.Value.Value, stage);
            points = new List<PointXZ>();
            points.Add(centerTopLine);
            // The end point lies Length along the inclination, with Z decreasing for positive
            // angles. For example, top at (0, 5) with angle 30° and length 10 gives (8.66, 0).
            points.Add(new PointXZ(centerTopLine.X + System.Math.Cos(angleR) * geogrid.Length, centerTopLine.Z - System.Math.Sin(angleR) * geogrid.Length));
        }
        else
        {
            List<PointXZ> pointsS = ServiceLocator.TopLineService.GetTopLinePolygonInStage(stage, geogrid.X, geogrid.X2);
            List<PointXZ> pointsInverted = new();

            for (int j = 0; j < pointsS.Count; j++)
            {
                // Each top-line point is shifted by the same vector. Reversing the shifted points
                // lets the outline run out and back: top points A, B with shifted A', B' become A,
                // B, B', A'.
                pointsInverted.Add(new PointXZ(pointsS[j].X + System.Math.Cos(angleR) * geogrid.Length, pointsS[j].Z - System.Math.Sin(angleR) * geogrid.Length));
            }
            pointsInverted.Reverse();

            points = new List<PointXZ>(pointsS);
            points.AddRange(pointsInverted);
            // Repeating the first point closes the outline, giving A, B, B', A', A.
            points.Add(points[0]);
        }

        return points;
    }
}
