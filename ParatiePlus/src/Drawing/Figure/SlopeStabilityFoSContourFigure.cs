/*
 * Draws one segment of a factor-of-safety contour as a single line. The constructor picks its
 * stroke from a ten-colour palette by index. Recalculate maps the segment's start and end to
 * screen coordinates. The mouse enter and leave overrides are empty, so the base hover handling
 * does not run for this figure.
 */
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using QuaveVia;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Drawing.Figure;
public class SlopeStabilityFoSContourFigure : BaseFigure
{
    /// <summary>
    /// Risultati dell'analisi di stabilita del pendio
    /// </summary>
    readonly FoSContourSegment Result;
    /// <summary>
    /// Drawing object collegato ala figura
    /// </summary>
    readonly SlopeStabilityFoSContourDO DrawingObject;
    /// <summary>
    /// class constructor
    /// </summary>
    /// <param name="geometryInfo"></param>
    /// <param name="canvas"></param>
    /// <param name="sensitiveCanvas"></param>
    /// <param name="drawingObject"></param>
    public SlopeStabilityFoSContourFigure(
        ParatiePlus.Drawing.Util.GeometryInfo geometryInfo,
        System.Windows.Controls.Canvas canvas, System.Windows.Controls.Canvas sensitiveCanvas,
        SlopeStabilityFoSContourDO drawingObject,
        FoSContourSegment result,
        int color
        )
    {
        GeometryInfo = geometryInfo;
        Canvas = canvas;
        SensitiveCanvas = sensitiveCanvas;
        Result = result;
        DrawingObject = drawingObject;
        ShapeList = [];
        // A Line, not a polyline; its four end coordinates are set in Recalculate.
        Shape polyline = new Line();
        // Index 0 is red and the palette runs through orange, yellow and greens to blue at 9. Any
        // other index matches no case, and this constructor then leaves StrokeBrush unchanged.
        switch (color)
        {
            case 0:
                StrokeBrush = Brushes.Red;
                break;
            case 1:
                StrokeBrush = Brushes.OrangeRed;
                break;
            case 2:
                StrokeBrush = Brushes.Orange;
                break;
            case 3:
                StrokeBrush = Brushes.Yellow;
                break;
            case 4:
                StrokeBrush = Brushes.YellowGreen;
                break;
            case 5:
                StrokeBrush = Brushes.Green;
                break;
            case 6:
                StrokeBrush = Brushes.LightGreen;
                break;
            case 7:
                StrokeBrush = Brushes.Aquamarine;
                break;
            case 8:
                StrokeBrush = Brushes.LightBlue;
                break;
            case 9:
                StrokeBrush = Brushes.Blue;
                break;
        }
        Brush = new SolidColorBrush(Color.FromArgb(128, Colors.LightGray.R, Colors.LightGray.G, Colors.LightGray.B));
        // The stroke width of 2 is the same for every palette index.
        StrokeThicknessOriginal = 2;

        ShapeList.Add(polyline);
        // The line must already be in ShapeList when it is added to the canvas and painted with
        // the brushes set above.
        AddShapeListToCanvas();
        RepaintWithBrushes();
        EnableMouseEventHandler();
    }
    /// <summary>
    /// Distructor
    /// </summary>
    public new void Destroy()
    {
        base.Destroy();
    }
    /// <summary>
    /// Mouse enter on figure event
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected override void MouseEnter(object sender, MouseEventArgs e)
    {
    }
    /// <summary>
    /// Mouse leave on figure event
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected override void MouseLeave(object sender, MouseEventArgs e)
    {
    }
    /// <summary>
    /// Recalculate drawing object
    /// </summary>
    public override void Recalculate()
    {
        (ShapeList[0] as Line).X1 = this.GeometryInfo.PointXZPtoPointS(Result.PointStart).X;
        (ShapeList[0] as Line).Y1 = this.GeometryInfo.PointXZPtoPointS(Result.PointStart).Y;
        (ShapeList[0] as Line).X2 = this.GeometryInfo.PointXZPtoPointS(Result.PointEnd).X;
        (ShapeList[0] as Line).Y2 = this.GeometryInfo.PointXZPtoPointS(Result.PointEnd).Y;
    }
}
