/*
 * Draws one grid from the slope stability analysis as a dashed rectangle with evenly spaced inner
 * lines, mapping model coordinates to the canvas. The constructor takes the grid from
 * SlopeStabilityAnalysisPropertyTO.PolylinePointGrids by PointIndex and builds the shapes.
 * Recalculate reads that grid again to size and place them, and it runs on every mouse enter and
 * leave. A click or an unselect asks the linked SlopeStabilityVertexGridDO to recalculate, and a
 * double click opens the property dialog for the same index.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using Point = ParatiePlusModel.Model.PointXZ;

namespace ParatiePlus.Drawing.Figure;

public class PointGridFigure : BaseFigure, IBoundaryCondition
{
    private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(PointGridFigure));


    public PointGridFigure()
    {
    }

    public PointGridFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas, Canvas overlayedInfoCanvas,
        SlopeStabilityVertexGridDO drawingObject, int pointIndex,
        SlopeStabilityAnalysisPropertyTO slopeStabilityAnalysisPropertyTO) : this()
    {
        GeometryInfo = geometryInfo;
        Canvas = canvas;
        SensitiveCanvas = sensitiveCanvas;
        OverlayedInfoCanvas = overlayedInfoCanvas;

        DrawingObject = drawingObject;
        SlopeStabilityAnalysisPropertyTO = slopeStabilityAnalysisPropertyTO;
        // PointIndex picks the entry of PolylinePointGrids that both the constructor and
        // Recalculate read, so it must be a valid index into that list.
        PointIndex = pointIndex;

        Shape grid = new Rectangle();

        MouseEventShape = new Rectangle();
        // The hit-test rectangle has a fully transparent stroke, so it stays invisible. Its
        // thickness, taken from the mouse-over setting, sets how wide an area reacts to the mouse.
        MouseEventShape.Stroke =
            new SolidColorBrush(Color.FromArgb(0, 255, 0, 0));
        MouseEventShape.StrokeThickness =
            ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;

        StrokeBrush = new SolidColorBrush(Colors.Black);
        StrokeThicknessOriginal = 1;
        Brush = new SolidColorBrush(Colors.Transparent);


        // Recalculate relies on the order of ShapeList: index 0 is the frame, then come Density -
        // 1 vertical lines, then Density - 1 horizontal lines. With Density 4 that is 1 + 3 + 3 =
        // 7 shapes, and with Density 1 or less only the frame is added.
        ShapeList = new List<Shape>();
        ShapeList.Add(grid);

        var grid1 = SlopeStabilityAnalysisPropertyTO.PolylinePointGrids[pointIndex];

        for (int i = 1; i < grid1.Density.Value.Value; i++)
        {
            Shape item = new Line();
            item.StrokeThickness = 1;
            ShapeList.Add(item);
        }

        for (int i = 1; i < grid1.Density.Value.Value; i++)
        {
            Shape horizontalLine = new Line();
            horizontalLine.StrokeThickness = 1;
            ShapeList.Add(horizontalLine);
        }

        // Every shape, the frame and the lines alike, gets a dash pattern of one-unit dashes and
        // gaps.
        foreach (var shape in ShapeList)
        {
            if (shape == ShapeList[0])
            {
                shape.StrokeDashArray = new DoubleCollection
                {
                    1,
                    1,
                    1,
                    1
                };
            }
            else
            {
                shape.StrokeDashArray = new DoubleCollection
                {
                    1,
                    1,
                    1,
                    1
                };
            }
        }

        AddShapeListToCanvas();

        RepaintWithBrushes();
        EnableMouseEventHandler();
    }

    public SlopeStabilityVertexGridDO DrawingObject { get; set; }

    public int PointIndex { get; set; }

    public Canvas OverlayedInfoCanvas { get; set; }
    public SlopeStabilityAnalysisPropertyTO SlopeStabilityAnalysisPropertyTO { get; set; }

    public Component.SlopeStabilityPointGridToolTip Tooltip { get; set; }

    protected override void MouseEnter(object sender, MouseEventArgs e)
    {
        base.MouseEnter(sender, e);
        ShowTooltip();
        Recalculate();
    }


    protected override void MouseLeave(object sender, MouseEventArgs e)
    {
        base.MouseLeave(sender, e);
        HideTooltip();
        Recalculate();
    }

    protected override void SingleClick()
    {
        base.SingleClick();
        // Without a linked drawing object, a click only runs the base handling.
        if (DrawingObject != null)
        {
            DrawingObject.Recalculate();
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

    protected override void DoubleClick()
    {
        // ShowDialog blocks until the dialog closes, and only then is the view destroyed.
        SlopeStabilityGridPropertyView view = new SlopeStabilityGridPropertyView(PointIndex);
        view.ShowDialog();
        view.Destroy();
    }


    public override void Recalculate()
    {
        SlopeStabilityAnalysisPropertyTO _slopeStabilityAnalysisPropertyTO = SlopeStabilityAnalysisPropertyTO;
        PointGrid grid = _slopeStabilityAnalysisPropertyTO.PolylinePointGrids[PointIndex];

        double x1, x2, x3, x4;
        double z1, z2, z3, z4;

        double x, z;

        // The four corners lie half a width and half a height from the grid centre, and the min
        // and max below reduce them to the box x3..x4 by z3..z4. For centre (10, 5), Width 4 and
        // Height 2 this gives x3 = 8, x4 = 12, z3 = 4, z4 = 6.
        Point p1 = new Point(grid.Point.X.Value + grid.Width.Value / 2, grid.Point.Z.Value + grid.Height.Value / 2);
        Point p2 = new Point(grid.Point.X.Value - grid.Width.Value / 2, grid.Point.Z.Value + grid.Height.Value / 2);
        Point p3 = new Point(grid.Point.X.Value - grid.Width.Value / 2, grid.Point.Z.Value - grid.Height.Value / 2);
        Point p4 = new Point(grid.Point.X.Value + grid.Width.Value / 2, grid.Point.Z.Value - grid.Height.Value / 2);


        x1 = Math.Min(p1.X.Value.Value, p2.X.Value.Value);
        x2 = Math.Min(p3.X.Value.Value, p4.X.Value.Value);
        x3 = Math.Min(x1, x2);

        x1 = Math.Max(p1.X.Value.Value, p2.X.Value.Value);
        x2 = Math.Max(p3.X.Value.Value, p4.X.Value.Value);
        x4 = Math.Max(x1, x2);

        z1 = Math.Min(p1.Z.Value.Value, p2.Z.Value.Value);
        z2 = Math.Min(p3.Z.Value.Value, p4.Z.Value.Value);
        z3 = Math.Min(z1, z2);

        z1 = Math.Max(p1.Z.Value.Value, p2.Z.Value.Value);
        z2 = Math.Max(p3.Z.Value.Value, p4.Z.Value.Value);
        z4 = Math.Max(z1, z2);

        ((ShapeList[0] as Rectangle)!).SetValue(Canvas.LeftProperty,
            GeometryInfo.XPtoXS(x3));
        ((ShapeList[0] as Rectangle)!).SetValue(Canvas.TopProperty,
            GeometryInfo.ZPtoYS(z4));
        (ShapeList[0] as Rectangle).Width = Math.Abs(GeometryInfo.XPtoXS(x4) - GeometryInfo.XPtoXS(x3));
        (ShapeList[0] as Rectangle).Height = Math.Abs(GeometryInfo.ZPtoYS(z4) - GeometryInfo.ZPtoYS(z3));


        // The frame above takes its top from z4, the largest z, and uses Math.Abs so its size
        // stays positive. The spacing below divides the box by the current Density, while the line
        // count was fixed in the constructor, so the two agree only while Density is unchanged.
        x = x3;
        z = z3;
        var w = Math.Abs(x4 - x3) / grid.Density.Value.Value;
        var h = Math.Abs(z4 - z3) / grid.Density.Value.Value;
        for (var i = 1; i < ShapeList.Count; i++)
        {
            // Count - 1 is twice Density - 1, so the integer halving splits the lines exactly and
            // the first half are vertical. With Density 4 in the example, w = 1, and i = 1..3 give
            // vertical lines at x = 9, 10 and 11.
            if (i <= (ShapeList.Count - 1) / 2)
            {
                x = x3 + i * w;
                ((ShapeList[i] as Line)!).X1 = GeometryInfo.XPtoXS(x);
                (ShapeList[i] as Line).X2 = GeometryInfo.XPtoXS(x);
                (ShapeList[i] as Line).Y1 = GeometryInfo.ZPtoYS(z3);
                (ShapeList[i] as Line).Y2 = GeometryInfo.ZPtoYS(z4);
            }
            else
            {
                // Horizontal lines restart their step count at 1. For i = 4..6 with h = 0.5 this
                // gives z = 4.5, 5 and 5.5, and each line runs from x3 to x4.
                var index = (double)i - (ShapeList.Count - 1) / 2;
                z = z3 + index * h;
                (ShapeList[i] as Line).X1 = GeometryInfo.XPtoXS(x3);
                (ShapeList[i] as Line).X2 = GeometryInfo.XPtoXS(x4);
                (ShapeList[i] as Line).Y1 = GeometryInfo.ZPtoYS(z);
                (ShapeList[i] as Line).Y2 = GeometryInfo.ZPtoYS(z);
            }
        }

        // The hit-test rectangle stays on the same box as the frame, so mouse events cover the
        // whole grid.
        MouseEventShape.SetValue(Canvas.LeftProperty,
            GeometryInfo.XPtoXS(x3));
        MouseEventShape.SetValue(Canvas.TopProperty,
            GeometryInfo.ZPtoYS(z4));
        (MouseEventShape as Rectangle).Width = Math.Abs(GeometryInfo.XPtoXS(x4) - GeometryInfo.XPtoXS(x3));
        (MouseEventShape as Rectangle).Height = Math.Abs(GeometryInfo.ZPtoYS(z4) - GeometryInfo.ZPtoYS(z3));
    }

    private void ShowTooltip()
    {
    }

    private void HideTooltip()
    {
    }


    private void CreateToolTip()
    {
    }
}
