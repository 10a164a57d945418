/*
 * Draws one wall element on a WPF canvas as a rectangle outline, plus a dashed inner outline when
 * the section is T-shaped. The constructor builds two polylines and an invisible hit-test
 * rectangle, adds them to the canvas and wires mouse and context-menu handling. Recalculate turns
 * the element's model-space position, width and height into screen points through GeometryInfo.
 * The static helpers derive that geometry from a WallElement and are public so other code can use
 * them. Clicks and deselection trigger a recalculation of the associated drawing object, and a
 * double click opens the element's property dialog.
 */
namespace ParatiePlus.Drawing.Figure;

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using ParatiePlus.Util;
using ParatiePlus.Drawing.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.UI.View;

public class WallElementFigure : BaseFigure
{
    public WallElementDO? DrawingObject;

    public WallElementFigure()
    {
    }

    public WallElementFigure(
        GeometryInfo geometryInfo,
        Canvas canvas,
        Canvas sensitiveCanvas,
        WallElementDO drawingObject,
        BaseModelObject modelObject,
        bool active)
        : this()
    {
        this.ModelObject = modelObject;
        this.GeometryInfo = geometryInfo;
        this.Canvas = canvas;
        this.SensitiveCanvas = sensitiveCanvas;
        this.Active = active;
        this.StrokeBrush = new SolidColorBrush(System.Windows.Media.Colors.Black);
        this.StrokeThicknessOriginal = 1d;
        this.Brush = new SolidColorBrush(System.Windows.Media.Colors.LightGray);

        // The hit-test rectangle's stroke has zero alpha, so it catches mouse events with the
        // configured thickness without being visible.
        this.MouseEventShape = new System.Windows.Shapes.Rectangle();
        this.MouseEventShape.Stroke = new SolidColorBrush(System.Windows.Media.Color.FromArgb(0, 255, 0, 0));
        this.MouseEventShape.StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;

        // The first polyline is the outer outline and the second is the T-shape outline;
        // Recalculate addresses them by index, so the list order matters.
        Shape shape1 = new Polyline();
        Shape shape2 = new Polyline();
        this.DrawingObject = drawingObject;
        this.ShapeList = new List<Shape> { shape1, shape2 };

        // The shapes must exist in ShapeList before they are added to the canvas and painted.
        this.AddShapeListToCanvas();
        this.RepaintWithBrushes();

        this.EnableMouseEventHandler();
        // The menu object is not stored; it receives this figure and the hit-test shape.
        new ParatiePlus.Drawing.ContextMenu.WallElementContextMenu(this, this.MouseEventShape);
    }

    /// <summary>
    /// Returns the element's left edge: the wall's X, shifted by half the section width toward the
    /// exit side when connected to a slave node, minus half the width. For X = 2 and width 0.6, an
    /// unconnected element gives 1.7; a slave-connected one with negative ExitCosine gives 2 - 0.3
    /// - 0.3 = 1.4.
    /// </summary>
    public static PhysicalLength CalculatePhysicalX(WallElement wallElement)
    {
        if (wallElement != null && wallElement.Section != null)
        {
            var offsetFromNode = wallElement.Wall.X.Value.Value;
            double offsetForSlaveNode = 0;
            var sectionWidth = ModelAnalyzer.CalculateWallSectionWidth(wallElement.Section).Value.Value;
            if (wallElement.IsConnectedToSlaveNode)
            {
                offsetForSlaveNode = sectionWidth * 0.5;
                if (wallElement.Wall.ExitCosine.Value.Value < 0)
                {
                    offsetForSlaveNode *= -1;
                }
            }

            return new PhysicalLength(offsetFromNode + offsetForSlaveNode - sectionWidth / 2.0);
        }

        // A null element or section yields zero instead of throwing.
        return new PhysicalLength(0);
    }

    public static PhysicalLength CalculatePhysicalZ(WallElement wallElement)
    {
        return wallElement.Z;
    }

    public static double CalculatePhysicalZValue(WallElement wallElement)
    {
        return wallElement.Z.Value.Value;
    }

    public static PhysicalLength CalculatePhysicalWidth(WallElement wallElement)
    {
        return ModelAnalyzer.CalculateWallSectionWidth(wallElement.Section);
    }

    public static PhysicalLength CalculatePhysicalHeight(WallElement wallElement)
    {
        return new PhysicalLength(CalculatePhysicalHeightValue(wallElement));
    }

    /// <summary>
    /// Height runs downward from the top Z to ZMin; Z = 0 and ZMin = -10 give 10.
    /// </summary>
    public static double CalculatePhysicalHeightValue(WallElement wallElement)
    {
        return wallElement.Z.Value.Value - wallElement.ZMin.Value.Value;
    }

    protected override void SingleClick()
    {
        // The base selection handling runs first, then the drawing object is recomputed.
        base.SingleClick();
        if (this.DrawingObject != null)
        {
            this.DrawingObject.Recalculate();
        }
    }

    protected override void Unselect()
    {
        base.Unselect();
        if (this.DrawingObject != null)
        {
            this.DrawingObject.Recalculate();
        }
    }

    public override void Recalculate()
    {
        var w = this.ModelObject as WallElement;
        var s = (this.ModelObject as WallElement).Section;
        if (w == null)
        {
            return;
        }

        var y1 = w.Z;
        var height = new PhysicalLength((this.ModelObject as WallElement).Z.Value.Value - (this.ModelObject as WallElement).ZMin.Value.Value);
        var xMin = CalculatePhysicalX(w);
        var width = CalculatePhysicalWidth(w);
        PhysicalLength webFieldMember = null!;
        // webFieldMember is always zero here, so both branches of the next line produce the
        // section width.
        if (webFieldMember == null || webFieldMember.Value == null)
        {
            webFieldMember = new PhysicalLength(0);
        }

        var xRectMax = w.Section.SectionType == WallSectionTypeEnum.SOLID_OR_PILES ? new PhysicalLength(width) : new PhysicalLength(width + webFieldMember);
        width = new PhysicalLength(width);
        // Corners run top-left, top-right, bottom-right, bottom-left, with Z decreasing downward
        // by the height.
        var pointxzMin = new PointXZ(xMin, y1);
        var pointxzxMax = new PointXZ(xMin + xRectMax, y1);
        var pointxzxMaxyMin = new PointXZ(xMin + xRectMax, y1 - height);
        var pointxzyMin = new PointXZ(xMin, y1 - height);

        (this.ShapeList[0] as Polyline).Points = new PointCollection();
        // The second polyline is reset only for T-shaped sections; for other sections it keeps its
        // current points.
        if (s.ConcreteSectionType == ConcreteSectionTypeEnum.Tshape)
        {
            (this.ShapeList[1] as Polyline).Points = new PointCollection();
        }

        // The hit rectangle is anchored at the outline's top-left corner in screen space.
        System.Windows.Controls.Canvas.SetLeft(this.MouseEventShape, this.GeometryInfo.XPtoXS((double)xMin));
        System.Windows.Controls.Canvas.SetTop(this.MouseEventShape, this.GeometryInfo.ZPtoYS((double)y1));
        (this.MouseEventShape as System.Windows.Shapes.Rectangle).Width = this.GeometryInfo.XPtoXS((double)xRectMax) - this.GeometryInfo.POXS;
        (this.MouseEventShape as System.Windows.Shapes.Rectangle).Height = Math.Abs(this.GeometryInfo.POZS - this.GeometryInfo.ZPtoYS((double)height));

        (this.ShapeList[0] as Polyline).Points.Add(this.GeometryInfo.PointXZPtoPointS(pointxzMin));
        (this.ShapeList[0] as Polyline).Points.Add(this.GeometryInfo.PointXZPtoPointS(pointxzxMax));
        (this.ShapeList[0] as Polyline).Points.Add(this.GeometryInfo.PointXZPtoPointS(pointxzxMaxyMin));
        (this.ShapeList[0] as Polyline).Points.Add(this.GeometryInfo.PointXZPtoPointS(pointxzyMin));
        (this.ShapeList[0] as Polyline).Points.Add(this.GeometryInfo.PointXZPtoPointS(pointxzMin));
        if (s.ConcreteSectionType == ConcreteSectionTypeEnum.Tshape)
        {
            var ag = w.Wall.ExitCosine.Value.Value;
            PhysicalLength webLength = s.ConcreteWebLength;
            PhysicalLength thickness = s.ConcreteFrontThickness;
            // With a positive ExitCosine the inner outline spans from xMin + webLength to the
            // right edge; otherwise it spans from xMin to xMin + front thickness.
            PhysicalLength webNearLine = ag > 0 ? new PhysicalLength(webLength) : new PhysicalLength(0);
            PhysicalLength xRect2Max = ag > 0 ? new PhysicalLength(xRectMax) : new PhysicalLength(thickness);
            var pointxzMin2 = new PointXZ(xMin + webNearLine, y1);
            var pointxz2xMax = new PointXZ(xMin + xRect2Max, y1);
            var pointxz2xMaxyMin = new PointXZ(xMin + xRect2Max, y1 - height);
            var pointxz2xyMin = new PointXZ(xMin + webNearLine, y1 - height);

            (this.ShapeList[1] as Polyline).Points.Add(this.GeometryInfo.PointXZPtoPointS(pointxzMin2));
            (this.ShapeList[1] as Polyline).Points.Add(this.GeometryInfo.PointXZPtoPointS(pointxz2xMax));
            (this.ShapeList[1] as Polyline).Points.Add(this.GeometryInfo.PointXZPtoPointS(pointxz2xMaxyMin));
            (this.ShapeList[1] as Polyline).Points.Add(this.GeometryInfo.PointXZPtoPointS(pointxz2xyMin));
            (this.ShapeList[1] as Polyline).Points.Add(this.GeometryInfo.PointXZPtoPointS(pointxzMin2));

            (this.ShapeList[1] as Polyline).StrokeDashArray = new DoubleCollection() { 6.0, 6.0 };
        }
    }

    protected override void DoubleClick()
    {
        // The element is fetched again by Id from the service, and the dialog opens modally.
        WallElementPropertyView wallElementPropertyView = new WallElementPropertyView(ServiceLocator.WallElementService.GetWallElementById(this.ModelObject.Id));
        wallElementPropertyView.ShowDialog();
    }
}
