/*
 * Shows a draggable legend of the factor-of-safety contour levels over the drawing canvas. The
 * constructor fills a FoSContourLegendToolTip with the slope-stability analysis properties and the
 * distinct contour values computed for a stage and design assumption. When no stage or assumption
 * is given, it uses the application's current ones. It then adds the tooltip to the canvas and
 * wires its mouse events. Recalculate places the legend at a stored position after a drag, and
 * otherwise at the centre of the design section. Mouse-down records a grab point, mouse-move
 * shifts the stored position and calls Recalculate, and mouse-up or leaving the tooltip ends the
 * drag.
 */
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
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

namespace ParatiePlus.Drawing.Figure;

public class FoSContourLegendFigure : BaseFigure
{
    /// <summary>
    /// The control that displays the legend. It is added to Canvas directly rather than through
    /// ShapeList, so Recalculate places it with Canvas.SetLeft and SetTop.
    /// </summary>
    public UIElement ToolTipLegend;
    public double xLeft;
    public double yLeft;
    public double xRight;
    public double yRight;
    public SlopeStabilityFoSContourLegendDO DrawingObject;
    private TransferObject.FoSContourLegendViewInfo foSContourLegendViewInfo;
    private Stage Stage;
    private DesignAssumption DesignAssumption;
    /// <summary>
    /// Pointer position at mouse-down, in model units and relative to the tooltip. Null means no
    /// drag is in progress, and the move handler checks for that.
    /// </summary>
    private PointXZ mouseStartXZ;

    /// <summary>
    /// Z-index the tooltip had before a drag raised it; mouse-up restores it.
    /// </summary>
    private int oldZIndex;

    public bool ToolTipLeft_Moved;
    public bool ToolTipRight_Moved;

    public FoSContourLegendFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas, SlopeStabilityFoSContourLegendDO drawingObject, Stage stage = null, DesignAssumption designAssumption = null)
    {
        ModelObject = null;
        GeometryInfo = geometryInfo;
        Canvas = canvas;
        SensitiveCanvas = sensitiveCanvas;
        DrawingObject = drawingObject;

        // Stage and DesignAssumption must be set before CreateLegendList and the property transfer
        // object below. Both fall back to the current stage only when these are null.
        Stage = stage;
        DesignAssumption = designAssumption;

        // A single polygon keeps ShapeList non-empty for the base class. Its points are not set
        // anywhere in this class.
        Shape mainshape = new Polygon();

        // Half-transparent red stroke (alpha 128) with a fully transparent fill (alpha 0).
        StrokeBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(128, 255, 0, 0));
        StrokeThicknessOriginal = 1.0;
        Brush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(0, 255, 0, 0));

        ToolTipLegend = new FoSContourLegendToolTip();
        ((FoSContourLegendToolTip) ToolTipLegend).SlopeStabilityAnalysisPropertyTO = ParatiePlus.TransferObject.SlopeStabilityAnalysisPropertyTO.CreateTO(Stage != null ? Stage.SlopeStabilityAnalysisProperty : ServiceLocator.ApplicationService.CurrentStage.SlopeStabilityAnalysisProperty);
        ((FoSContourLegendToolTip)ToolTipLegend).PropertyTO = CreateLegendList();

        ((FoSContourLegendToolTip) ToolTipLegend).MouseMove += ToolTipLegend_MouseMove;
        ((FoSContourLegendToolTip) ToolTipLegend).MouseDown += ToolTipLegend_MouseDown;
        ((FoSContourLegendToolTip) ToolTipLegend).MouseUp += ToolTipLegend_MouseUp;
        ((FoSContourLegendToolTip) ToolTipLegend).MouseLeave += ToolTipLegend_MouseLeave;

        // The shared position record is created on first use and then reused from the application
        // service, so a dragged position carries over to legends built later.
        if (ServiceLocator.ApplicationService.FoSContourLegendViewInfo == null)
        {
            ServiceLocator.ApplicationService.FoSContourLegendViewInfo = new ParatiePlus.TransferObject.FoSContourLegendViewInfo();
        }

        foSContourLegendViewInfo = ServiceLocator.ApplicationService.FoSContourLegendViewInfo;

        Canvas.Children.Add(ToolTipLegend);
        ShapeList = new List<Shape> { mainshape };

        AddShapeListToCanvas();

        Active = true;

        RepaintWithBrushes();
        EnableMouseEventHandler();

        Stage = stage;
        DesignAssumption = designAssumption;
    }

    protected override void SingleClick()
    {
        base.SingleClick();
        if (DrawingObject != null)
            DrawingObject.Recalculate();
    }

    protected override void DoubleClick()
    {
        base.DoubleClick();
    }

    protected override void Unselect()
    {
        base.Unselect();
        if (DrawingObject != null)
            DrawingObject.Recalculate();
    }

    public override void Recalculate()
    {
        // When no stage was given, the current stage's parent section is used. The section's
        // extent matters only for the default position.
        DesignSection DesignSection = Stage != null ? Stage.Parent : ServiceLocator.ApplicationService.CurrentStage.Parent;

        if ((ToolTipLegend != null))
        {
            // After a drag, the stored X and Y go through XPtoXS and ZPtoYS, so they are treated
            // as model coordinates.
            if (foSContourLegendViewInfo.Moved)
            {
                Canvas.SetLeft(ToolTipLegend, GeometryInfo.XPtoXS(foSContourLegendViewInfo.X));
                Canvas.SetTop(ToolTipLegend, GeometryInfo.ZPtoYS(foSContourLegendViewInfo.Y));
            }
            else
            {
                // Default placement puts the legend's top-left at the centre of the section's
                // extent. For example, XMin 0, XMax 20, ZMin -10 and ZMax 0 give model point (10,
                // -5), which is then converted to screen coordinates.
                double xP = (DesignSection.XMin.Value.Value + DesignSection.XMax.Value.Value) / 2.0;
                double yP = (DesignSection.ZMin.Value.Value + DesignSection.ZMax.Value.Value) / 2.0;
                double xS = GeometryInfo.XPtoXS(xP);
                double yS = GeometryInfo.ZPtoYS(yP);

                Canvas.SetTop(ToolTipLegend, yS);
                Canvas.SetLeft(ToolTipLegend, xS);

                // In this branch the screen values xS and yS are what get stored, while Moved
                // stays false.
                foSContourLegendViewInfo.X = xS;
                foSContourLegendViewInfo.Y = yS;
            }
        }
    }

    private void ToolTipLegend_MouseMove(object sender, MouseEventArgs e)
    {
        // Only a left-button drag that began with a press on the tooltip moves it; otherwise
        // mouseStartXZ is null.
        if (e.LeftButton == MouseButtonState.Pressed && mouseStartXZ != null)
        {
            foSContourLegendViewInfo.Moved = true;

            // The position is read relative to the tooltip, which moves with each step.
            // Subtracting the grab point therefore gives how far the pointer has drifted from
            // where it grabbed, in model units.
            PointXZ p2 = GeometryInfo.PointStoPointXZP(e.GetPosition(ToolTipLegend));
            double dx = p2.X.Value.Value - mouseStartXZ.X.Value.Value;
            double dz = p2.Z.Value.Value - mouseStartXZ.Z.Value.Value;
            // The new model position is the tooltip's current canvas top and left, converted back
            // to model units, plus that displacement.
            double yP = GeometryInfo.YStoZP((double)ToolTipLegend.GetValue(Canvas.TopProperty)) + dz;
            double xP = GeometryInfo.XStoXP((double)ToolTipLegend.GetValue(Canvas.LeftProperty)) + dx;

            // Canvas.Top and Canvas.Left are NaN when never set, which would make the sum NaN;
            // zero is used instead.
            if (double.IsNaN(yP))
                yP = 0.0;

            if (double.IsNaN(xP))
                xP = 0.0;

            foSContourLegendViewInfo.X = xP;
            foSContourLegendViewInfo.Y = yP;

            Recalculate();
        }
    }

    private void ToolTipLegend_MouseDown(object sender, MouseButtonEventArgs e)
    {
        if (e.LeftButton == MouseButtonState.Pressed)
        {
            // A z-index of 1000 keeps the legend above other canvas children while it is dragged.
            oldZIndex = Panel.GetZIndex(ToolTipLegend);
            Panel.SetZIndex(ToolTipLegend, 1000);
            mouseStartXZ = GeometryInfo.PointStoPointXZP(e.GetPosition(ToolTipLegend));
        }
    }

    private void ToolTipLegend_MouseUp(object sender, MouseButtonEventArgs e)
    {
        // When the left button is up, the saved z-index is restored and the drag ends.
        if (e.LeftButton != MouseButtonState.Pressed)
        {
            Panel.SetZIndex(ToolTipLegend, oldZIndex);
            mouseStartXZ = null;
        }
    }

    private void ToolTipLegend_MouseLeave(object sender, MouseEventArgs e)
    {
        // Leaving the tooltip ends the drag. Moving back over it with the button held does nothing
        // until the next press.
        mouseStartXZ = null;
    }

    private List<PhysicalPure> CreateLegendList()
    {
        List<PhysicalPure> list = new();

        DesignAssumption currentDesignAssumption = DesignAssumption != null ? DesignAssumption : ServiceLocator.ApplicationService.CurrentDesignAssumption;
        Stage currentStage = Stage != null ? Stage : ServiceLocator.ApplicationService.CurrentStage;

        // Contour values come from the service's FoS contour results and are turned into the
        // plotted level array. Their order is kept, and a value is skipped when Contains finds an
        // equal PhysicalPure, so the skip depends on PhysicalPure's equality.
        List<QuaveVia.SlopeStabilityResults> results = ServiceLocator.SlopeStabilityService.GetFoSContourResult(currentStage.SlopeStabilityAnalysisProperty, currentStage, currentDesignAssumption);
        double[] fsValues = CreateArrayFSToPlot(currentStage.SlopeStabilityAnalysisProperty, results);
        foreach (var current in fsValues)
        {
            if (!list.Contains(new PhysicalPure(current)))
            {
                list.Add(new PhysicalPure(current));
            }
        }

        return list;
    }

    /// <summary>
    /// Delegates to the slope-stability service's CreateArrayZ, which yields the levels the legend
    /// lists.
    /// </summary>
    public double[] CreateArrayFSToPlot(SlopeStabilityAnalysisProperty slopeProperty, List<QuaveVia.SlopeStabilityResults> results)
    {
        return ServiceLocator.SlopeStabilityService.CreateArrayZ(slopeProperty, results);
    }

    /// <summary>
    /// Orders two values numerically, returning -1, 1 or 0.
    /// </summary>
    private int FoSContourLegendComparer(PhysicalPure result1, PhysicalPure result2)
    {
        if (result1.Value.Value < result2.Value.Value)
        {
            return -1;
        }

        if (result1.Value.Value > result2.Value.Value)
        {
            return 1;
        }

        return 0;
    }
}
