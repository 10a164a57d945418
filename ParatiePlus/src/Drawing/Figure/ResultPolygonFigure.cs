/*
 * Draws a wall's left and right result diagrams as two polygons and opens a table of the results
 * on double-click. Each polygon starts on the wall line at the first result depth, runs through
 * every result point, and returns to the wall line at the last depth, so the area between the
 * diagram and the wall is enclosed. Left results are mirrored about the wall when
 * invertLeftResults is set. The sensitive canvas and mouse handling are connected only when the
 * graph is not the printable version.
 */
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatieAnalysis.Result;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlus.UI.View;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Point = System.Windows.Point;

namespace ParatiePlus.Drawing.Figure;

public class ResultPolygonFigure : BaseFigure
{
    public ResultBaseDO DrawingObject;

    private bool invertLeftResults = true;

    public ResultPolygonFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas, ResultBaseDO drawingObject, GraphicOptions graphicOptions, bool invertLeftResults = true)
        : base()
    {
        base.ModelObject = null;
        base.GeometryInfo = geometryInfo;
        base.Canvas = canvas;
        if (!graphicOptions.IsGraphAPrintableVersion)
        {
            base.SensitiveCanvas = sensitiveCanvas;
        }
        this.invertLeftResults = invertLeftResults;
        DrawingObject = drawingObject;
        // The shapes are stored in the order left, then right, which is the index order
        // Recalculate depends on.
        Shape shape = new Polygon();
        Shape shape2 = new Polygon();
        // The outline is half-transparent red and the fill is fully transparent, so only the
        // outline shows.
        base.StrokeBrush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(128, byte.MaxValue, 0, 0));
        base.StrokeThicknessOriginal = 1.0;
        base.Brush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(0, byte.MaxValue, 0, 0));
        base.ShapeList = new List<Shape>();
        base.ShapeList.Add(shape);
        base.ShapeList.Add(shape2);
        AddShapeListToCanvas();
        Active = true;
        RepaintWithBrushes();
        if (!graphicOptions.IsGraphAPrintableVersion)
        {
            EnableMouseEventHandler();
        }
    }

    protected override void SingleClick()
    {
        base.SingleClick();
        if (DrawingObject != null)
        {
            DrawingObject.Recalculate();
        }
    }

    /// <summary>
    /// Opens a modal table of both result lists; the last flag is set only when the drawing object
    /// is a ResultCaverMomentCapacityDO.
    /// </summary>
    protected override void DoubleClick()
    {
        base.DoubleClick();
        if (DrawingObject != null)
        {
            string name = DrawingObject.Name;
            string uom = DrawingObject.Uom;
            Wall wall = DrawingObject.Wall;
            bool isCaver = DrawingObject is ResultCaverMomentCapacityDO;
            new ResultsTableView(wall, name, uom, DrawingObject.LeftResultList, DrawingObject.RightResultList, false, isCaver).ShowDialog();
        }
    }

    protected override void Unselect()
    {
        base.Unselect();
        if (DrawingObject != null)
        {
            DrawingObject.Recalculate();
        }
    }

    /// <summary>
    /// The left list is drawn in shape 0, mirrored when inverting, and the right list is always
    /// drawn unmirrored in shape 1.
    /// </summary>
    public override void Recalculate()
    {
        Recalculate(base.ShapeList[0], DrawingObject.LeftResultList, invertLeftResults ? (-1) : 1);
        Recalculate(base.ShapeList[1], DrawingObject.RightResultList, 1);
    }

    private void Recalculate(Shape shape, List<ZValuePair> resultList, int invert)
    {
        (shape as Polygon).Points = new PointCollection();
        if (resultList == null || resultList.Count <= 0)
        {
            return;
        }
        (shape as Polygon).Points.Add(new Point(GeometryInfo.XPtoXS(DrawingObject.ViewInfo.DeltaX + DrawingObject.Wall.X.Value.Value), GeometryInfo.ZPtoYS(resultList[0].Z)));
        foreach (ZValuePair result in resultList)
        {
            double num;
            if (invert == 1)
            {
                num = DrawingObject.ViewInfo.DeltaX + DrawingObject.GetXPOnView(result);
            }
            else
            {
                // Mirrors the point about the wall: with the wall at X 5 and a view position of 7,
                // the point is drawn at 3 and then shifted by DeltaX.
                num = DrawingObject.ViewInfo.DeltaX + (DrawingObject.Wall.X.Value.Value - (DrawingObject.GetXPOnView(result) - DrawingObject.Wall.X.Value.Value));
            }
            double y = result.Z;
            double x = GeometryInfo.XPtoXS(num);
            double y2 = GeometryInfo.ZPtoYS(y);
            Point item = new Point(x, y2);
            (shape as Polygon).Points.Add(item);
        }
        (shape as Polygon).Points.Add(new Point(GeometryInfo.XPtoXS(DrawingObject.ViewInfo.DeltaX + DrawingObject.Wall.X.Value.Value), GeometryInfo.ZPtoYS(resultList[^1].Z)));
    }
}
