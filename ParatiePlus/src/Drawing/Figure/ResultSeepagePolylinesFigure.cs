using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatiePlusModel.Model;

namespace ParatiePlus.Drawing.Figure;

/// <summary>
/// Draws the lines of a seepage result drawing object, one polyline per line of model points, and
/// its pressure labels; it has no mouse handling, like ResultFiltrationArrowsFigure in its
/// printable version.
/// </summary>
public class ResultSeepagePolylinesFigure : BaseFigure
{
    public ResultSeepageBaseDO DrawingObject;

    private List<Label> labels = new List<Label>();

    public ResultSeepagePolylinesFigure(GeometryInfo geometryInfo, Canvas canvas, ResultSeepageBaseDO drawingObject, Color color)
    {
        ModelObject = null;
        GeometryInfo = geometryInfo;
        Canvas = canvas;
        DrawingObject = drawingObject;

        StrokeBrush = new SolidColorBrush(color);
        StrokeThicknessOriginal = 1;
        Brush = null;

        ShapeList = new List<Shape>();
        for (var i = 0; i < DrawingObject.Lines.Count; i++)
        {
            ShapeList.Add(new Polyline());
        }
        AddShapeListToCanvas();

        // The labels go straight onto Canvas, not into ShapeList, so repainting never touches them.
        foreach (var pressurePoint in DrawingObject.Labels)
        {
            var label = new Label();
            FontManager.ApplyFontForSeepageResults(label);
            label.Content = NumericUtils.PrintFormat(pressurePoint.Pressure.Value.Value);
            labels.Add(label);
            Canvas.Children.Add(label);
        }

        Active = true;

        RepaintWithBrushes();
    }

    /// <summary>
    /// Shapes are matched to lines, and labels to their points, by position, as they were created.
    /// </summary>
    public override void Recalculate()
    {
        for (var index = 0; index < DrawingObject.Lines.Count; index++)
        {
            var points = new PointCollection();
            foreach (PointXZ p in DrawingObject.Lines[index])
            {
                points.Add(GeometryInfo.PointXZPtoPointS(p));
            }
            ((Polyline)ShapeList[index]).Points = points;
        }
        for (var index = 0; index < labels.Count; index++)
        {
            var point = GeometryInfo.PointXZPtoPointS(DrawingObject.Labels[index].Point);
            Canvas.SetLeft(labels[index], point.X);
            Canvas.SetTop(labels[index], point.Y);
        }
    }
}
