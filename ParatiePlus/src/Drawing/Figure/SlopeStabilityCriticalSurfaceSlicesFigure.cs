/*
 * Draws every slice of one slope stability result as a translucent grey polyline on the canvas.
 * The constructor creates one empty polyline per slice. Recalculate fills each polyline with that
 * slice's drawing points, mapped to screen coordinates through GeometryInfo.PointXZPtoPointS.
 * Clicking or unselecting the figure makes the linked drawing object recalculate, and
 * double-clicking opens the results dialog for the same result.
 */
using QuaveVia;
using Microsoft.Win32;
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using static System.Windows.Forms.DataFormats;
namespace ParatiePlus.Drawing.Figure;
public class SlopeStabilityCriticalSurfaceSlicesFigure : BaseFigure
{
    /// <summary>
    /// Risultati dell'analisi di stabilita del pendio
    /// </summary>
    readonly SlopeStabilityResults Result;
    /// <summary>
    /// Taken from the result's slice list; entry i is drawn by ShapeList[i], so both lists must
    /// keep the same order and count.
    /// </summary>
    readonly List<SliceProperties> SliceProperties;
    /// <summary>
    /// Drawing object collegato ala figura
    /// </summary>
    readonly SlopeStabilityCriticalSurfaceSlicesDO DrawingObject;

    /// <summary>
    /// class constructor
    /// </summary>
    /// <param name="geometryInfo"></param>
    /// <param name="canvas"></param>
    /// <param name="sensitiveCanvas"></param>
    /// <param name="drawingObject"></param>
    public SlopeStabilityCriticalSurfaceSlicesFigure(
        ParatiePlus.Drawing.Util.GeometryInfo geometryInfo,
        System.Windows.Controls.Canvas canvas, System.Windows.Controls.Canvas sensitiveCanvas,
        SlopeStabilityCriticalSurfaceSlicesDO drawingObject,
        SlopeStabilityResults result
        )
    {
        GeometryInfo = geometryInfo;
        Canvas = canvas;
        SensitiveCanvas = sensitiveCanvas;
        // With a null result the figure stores only geometry and canvases: no shapes, brushes or
        // mouse handlers are set, and SliceProperties stays null, so Recalculate does nothing.
        if (result == null)
        {
            return;
        }
        Result = result;
        SliceProperties = result.SlicePropertiesList;
        DrawingObject = drawingObject;
        ShapeList = [];
        // One empty polyline per slice, for example 12 slices give 12 polylines; their points are
        // added later by Recalculate.
        for (int i = 0; i < SliceProperties.Count; i++)
        {
            Shape polyline = new Polyline();
            // Brushes and thickness belong to the whole figure, so every slice is painted the same
            // way: dark grey stroke, light grey fill at alpha 128 (half transparent), width 2.
            StrokeBrush = Brushes.DarkGray;
            Brush = new SolidColorBrush(Color.FromArgb(128, Colors.LightGray.R, Colors.LightGray.G, Colors.LightGray.B));
            StrokeThicknessOriginal = 2;
            ShapeList.Add(polyline);
        }
        // The shapes must already be in ShapeList before they are added to the canvas and painted
        // with the brushes set above.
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
        base.MouseEnter(sender, e);
    }
    /// <summary>
    /// Mouse leave on figure event
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected override void MouseLeave(object sender, MouseEventArgs e)
    {
        base.MouseLeave(sender, e);
    }
    /// <summary>
    /// Event click figure
    /// </summary>
    protected override void SingleClick()
    {
        base.SingleClick();
        // The drawing object may be null; the click still goes through the base handling, but
        // nothing is recalculated.
        if (DrawingObject != null)
        {
            DrawingObject.Recalculate();
        }
    }
    /// <summary>
    /// Event unselect figure
    /// </summary>
    protected override void Unselect()
    {
        base.Unselect();
        if (DrawingObject != null)
        {
            DrawingObject.Recalculate();
        }
    }
    /// <summary>
    /// Event double click on figure
    /// </summary>
    protected override void DoubleClick()
    {
        // Opens the results view as a modal dialog for the result this figure was built from.
        new SlopeStabilityResultsView(Result).ShowDialog();
    }
    /// <summary>
    /// Recalculate drawing object
    /// </summary>
    public override void Recalculate()
    {
        if (SliceProperties != null)
        {
            // Each polyline gets a new point collection before it is filled, so repeated calls
            // replace the points instead of adding to them.
            for (int i = 0; i < SliceProperties.Count; i++)
            {
                (ShapeList[i] as Polyline).Points = new PointCollection();

                foreach (var p in SliceProperties[i].ListPointForDrawing)
                {
                    (ShapeList[i] as Polyline).Points.Add(this.GeometryInfo.PointXZPtoPointS(p));
                }
            }
        }
    }
}
