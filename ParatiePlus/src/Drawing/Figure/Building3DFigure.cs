/*
 * Draws a building in cross-section as one closed outline of footing, basement walls and
 * superstructure, plus two horizontal lines: one at grade and one at the footing top. The
 * constructor creates the three shapes in a fixed order and puts them on the canvas. Recalculate
 * rebuilds their coordinates from the model object's dimensions, mapping model XZ points to screen
 * points through GeometryInfo. Single clicks and deselection then ask the linked drawing object to
 * recalculate.
 */
namespace ParatiePlus.Drawing.Figure;

using log4net;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

public class Building3DFigure : BaseFigure
    {
private static readonly ILog logger = LogManager.GetLogger(typeof(Building3DFigure));

/// <summary>
/// The linked drawing object; both click and deselection handlers skip it when it is null.
/// </summary>
public Building3DDO DrawingObject;

public Building3DFigure() : base ()
{
    
}

public Building3DFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas,
    Building3DDO drawingObject,
    ParatiePlusModel.Model.ModelObject.BaseModelObject modelObject, bool active) : this()
    {
        ModelObject = modelObject;
        GeometryInfo = geometryInfo;
        Canvas = canvas;
        SensitiveCanvas = sensitiveCanvas;
        DrawingObject = drawingObject;

        // Recalculate reads ShapeList by index, so the polyline must stay first, then the grade
        // line, then the basement line.
        Shape polyLine = new Polyline();
        Shape animationLine = new Line();
        Shape animationLine2 = new Line();
        StrokeBrush = new SolidColorBrush(Colors.Black);
        StrokeThicknessOriginal = 1.0;
        Brush = new SolidColorBrush(Colors.LightGray);

        ShapeList = new List<Shape>();
        ShapeList.Add(polyLine);
        ShapeList.Add(animationLine);
        ShapeList.Add(animationLine2);
        AddShapeListToCanvas();
        
        Active = active;
        RepaintWithBrushes();
        EnableMouseEventHandler();
    }

/// <summary>
/// Runs the base click handling first, then has the linked drawing object recalculate.
/// </summary>
protected override void SingleClick()
    {
        base.SingleClick();
        if(DrawingObject != null)
        {
            DrawingObject.Recalculate();
        }        
    }

    /// <summary>
    /// Like SingleClick, the linked drawing object is recalculated after the base deselection
    /// logic.
    /// </summary>
    protected override void Unselect()
    {
        base.Unselect();
        if(DrawingObject != null)
        {
            DrawingObject.Recalculate();
        }        
    }

/// <summary>
/// Overridden empty, so a double click on this figure has no effect.
/// </summary>
protected override void DoubleClick()
    {
    }

    public override void Recalculate()
    {
        // Reads the model object as a Building3DTO when it implements ITransferObject, and as the
        // model Building3D otherwise; all dimensions below come through the Building3D properties.
        ParatiePlusModel.Model.ModelObject.Building3D? building3D = 
            (ModelObject is ITransferObject)
            ? ModelObject as Building3DTO
            : ModelObject as ParatiePlusModel.Model.ModelObject.Building3D;
        var unit = ServiceLocator.ApplicationService.MeterUnitToCurrentUom.Value;
        double width = building3D.WidthOnX.Value.Value;
        // The footing is wider than the walls by 0.4 times the meter-to-current-unit factor, which
        // is 0.2 on each side.
        double onlyAnimationWidth = width + 0.4 * unit.Value;
        double footing = building3D.FootingThickness.Value.Value;
        double height = building3D.SuperstructureHeight_Hs.Value.Value;
        double basementHeight = building3D.BasementHeight_Hb.Value.Value;
        double gradeElevation = building3D.GradeElevation.Value.Value;
        double positionX = building3D.X.Value.Value;

        // The outline starts at the footing's bottom-left corner, rises to the footing top, steps
        // in to the left wall, climbs to the roof, crosses it, descends the right wall, steps out,
        // drops and closes at the start. Example: X 5, width 10, factor 1, footing 0.5, basement
        // 3, grade 0, height 12 gives start (-0.2, -3.5), footing top -3, walls at x 0 and 10,
        // roof at 12. Both lines span the wall x positions, Points[2] and Points[5]; the basement
        // line sits at Points[1].Y.
        PointXZ startPt = new PointXZ(positionX - (onlyAnimationWidth / 2), gradeElevation - basementHeight - footing);
        
        (ShapeList[0] as Polyline).Points = new PointCollection();
           (ShapeList[0] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(startPt));
           (ShapeList[0] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(new PointXZ(startPt.X.Value.Value, (startPt.Z.Value.Value + footing))));
           (ShapeList[0] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(new PointXZ(positionX - (width / 2), startPt.Z.Value.Value + footing)));
           (ShapeList[0] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(new PointXZ(positionX - (width / 2), startPt.Z.Value.Value + footing + basementHeight + height)));
           (ShapeList[0] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(new PointXZ(positionX + (width / 2), startPt.Z.Value.Value + footing + basementHeight + height)));
           (ShapeList[0] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(new PointXZ(positionX + (width / 2), startPt.Z.Value.Value + footing)));
           (ShapeList[0] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(new PointXZ(positionX + (onlyAnimationWidth / 2), startPt.Z.Value.Value + footing)));
           (ShapeList[0] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(new PointXZ(positionX + (onlyAnimationWidth / 2), startPt.Z.Value.Value)));
           (ShapeList[0] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(startPt));

        //linea (grade)
        (ShapeList[1] as Line).X1 = (ShapeList[0] as Polyline).Points[2].X;
        (ShapeList[1] as Line).Y1 = (ShapeList[1] as Line).Y2 = GeometryInfo.ZPtoYS(gradeElevation);
        (ShapeList[1] as Line).X2 = (ShapeList[0] as Polyline).Points[5].X;

        //linea (basement)
        (ShapeList[2] as Line).X1 = (ShapeList[0] as Polyline).Points[2].X;
        (ShapeList[2] as Line).Y1 = (ShapeList[2] as Line).Y2 = (ShapeList[0] as Polyline).Points[1].Y;
        (ShapeList[2] as Line).X2 = (ShapeList[0] as Polyline).Points[5].X;
    }    

    /// <summary>
    /// Returns the mouse position relative to Canvas in screen coordinates; ConvertToXZ maps it
    /// back to model coordinates.
    /// </summary>
    public System.Windows.Point GetMouseXY()
    {
        return Mouse.GetPosition(Canvas);
    }

    /// <summary>
    /// Works in the opposite direction to PointXZPtoPointS, which Recalculate uses to map model
    /// points to the screen.
    /// </summary>
    public PointXZ ConvertToXZ(Point point)
    {
       return GeometryInfo.PointStoPointXZP(point);
    }
    }
