/*
 * Draws the filtration result as red arrows, one WPF Line for each entry in the drawing object's
 * Arrows list. Each arrow starts at its (Y, Z) point and ends at that point plus its (QY, QZ)
 * components, both mapped to screen units by GeometryInfo. The lines are created once in the
 * constructor, and Recalculate later only moves them.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;

namespace ParatiePlus.Drawing.Figure;

public class ResultFiltrationArrowsFigure : BaseFigure
{
    public ResultFiltrationArrowsDO DrawingObject;

    public ResultFiltrationArrowsFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas,
        ResultFiltrationArrowsDO drawingObject, GraphicOptions graphicOptions)
    {
        ModelObject = null;
        GeometryInfo = geometryInfo;
        Canvas = canvas;
        // Mouse interaction and the sensitive canvas are set up only for the on-screen version,
        // never for the printable one.
        if (!graphicOptions.IsGraphAPrintableVersion)
        {
            SensitiveCanvas = sensitiveCanvas;
        }

        Active = true;

        DrawingObject = drawingObject;

        StrokeBrush = new SolidColorBrush(Color.FromArgb(255, 255, 0, 0));
        StrokeThicknessOriginal = 1;
        Brush = new SolidColorBrush(Color.FromArgb(255, 255, 0, 0));

        ShapeList = new List<Shape>();

        // The lines must exist before they are added to the canvas and repainted.
        InitShapeList();
        AddShapeListToCanvas();

        Active = true;

        RepaintWithBrushes();

        if (!graphicOptions.IsGraphAPrintableVersion)
        {
            EnableMouseEventHandler();
        }
    }

    /// <summary>
    /// After the base click handling, a click also asks the drawing object to recompute.
    /// </summary>
    protected override void SingleClick()
    {
        base.SingleClick();
        if (DrawingObject != null)
        {
            DrawingObject.Recalculate();
        }
    }

    protected override void DoubleClick()
    {
        base.DoubleClick();
    }

    /// <summary>
    /// Line n tracks arrow n. For example, an arrow at Y = 2, Z = -5 with QY = 0.5, QZ = 0 runs
    /// from screen(2, -5) to screen(2.5, -5), and the triangular end cap forms the head.
    /// </summary>
    public override void Recalculate()
    {
        var index = 0;
        foreach (var arrow in DrawingObject.Arrows)
        {
            var startdPoint = new Point(GeometryInfo.XPtoXS(arrow.Y.Value.Value),
                GeometryInfo.ZPtoYS(arrow.Z.Value.Value));
            var endPoint = new Point(GeometryInfo.XPtoXS(arrow.Y.Value.Value + arrow.QY.Value.Value),
                GeometryInfo.ZPtoYS(arrow.Z.Value.Value + arrow.QZ.Value.Value));
            //Arrow
            ((Line)ShapeList[index]).X1 = startdPoint.X;
            ((Line)ShapeList[index]).Y1 = startdPoint.Y;
            ((Line)ShapeList[index]).X2 = endPoint.X;
            ((Line)ShapeList[index]).Y2 = endPoint.Y;

            ((Line)ShapeList[index]).StrokeEndLineCap = PenLineCap.Triangle;
            index++;
        }
    }

    /// <summary>
    /// Creates one line for each arrow. Recalculate therefore needs the Arrows count to stay the
    /// same after construction.
    /// </summary>
    private void InitShapeList()
    {
        for (var i = 0; i < DrawingObject.Arrows.Count; i++)
        {
            ShapeList.Add(new Line());
        }
    }
}
