/*
 * Holds the annotation for a geogrid figure: three lines, plus two labels, Text and Quota, placed
 * on the canvas with light gray fill and black stroke. Recalculate is empty here. The private
 * helpers compute geometry by treating ModelObject as a TieBack. GetScreenPreloadPoints builds the
 * screen points of an arrow beside the tie-back and sets the preload-per-spacing text.
 * GetScreeApplicationPoint sets Quota to the head elevation and returns the head's screen
 * position. GetMouseXY and ConvertToXZ give the pointer position on the canvas and its model
 * coordinates.
 */
using log4net;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.Figure;

public class GeogridExtraInfoFigure : BaseFigure
{
    public GeogridDO DrawingObject;
    public Label Text;
    public Label Quota;

    private static readonly ILog logger = LogManager.GetLogger(typeof(GeogridExtraInfoFigure));

    public GeogridExtraInfoFigure()
    { }

    /// <summary>
    /// This constructor sets no sensitive canvas and does not call EnableMouseEventHandler.
    /// </summary>
    public GeogridExtraInfoFigure(GeometryInfo geometryInfo, Canvas canvas, GeogridDO drawingObject, BaseModelObject modelObject, bool active)
        : this()
    {
        ModelObject = modelObject;
        GeometryInfo = geometryInfo;
        Canvas = canvas;
        DrawingObject = drawingObject;

        var head = new Line();
        var line1 = new Line();
        var line2 = new Line();

        StrokeBrush = new SolidColorBrush(Colors.Black);
        StrokeThicknessOriginal = 1.0;

        Brush = new SolidColorBrush(Colors.LightGray);

        Text = new Label();
        FontManager.ApplyFontForTieBackNormal(Text);

        Quota = new Label();
        FontManager.ApplyFontForTieBackSmall(Quota);

        ShapeList = new List<Shape> { head, line1, line2 };
        AddShapeListToCanvas();

        Active = active;

        RepaintWithBrushes();

        // The labels are children of Canvas directly, outside ShapeList, so shape-list handling
        // does not cover them.
        Canvas.Children.Add(Text);
        Canvas.Children.Add(Quota);
    }

    protected override void Unselect()
    {
        base.Unselect();

        // On unselect, the owning drawing object is asked to recompute.
        if (DrawingObject != null)
            DrawingObject.Recalculate();
    }

    public override void Recalculate()
    {
    }

    public Point GetMouseXY()
    {
        // Position is relative to Canvas, in screen units.
        return Mouse.GetPosition(Canvas);
    }

    public PointXZ ConvertToXZ(Point point)
    {
        return GeometryInfo.PointStoPointXZP(point);
    }

    private List<Point> GetScreenPreloadPoints()
    {
        List<Point> list = new();
        // A null preload leaves the list empty, so no arrow points are produced.
        PhysicalForcePerUnit preloadDivHorizontalSpacing = TieBackDO.GetPreloadDivHorizontalSpacing(ModelObject as TieBack);

        if (preloadDivHorizontalSpacing != null)
        {
            string uomLabel = UomSystem.GetUomLabel(PhysicalTypeEnum.FORCE, ParatiePlusModel.Model.Environment.CurrentUomSystem);
            string lengthUomLabel = UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem);
            // Label text is the formatted value, a space, then the force unit, a slash and the
            // length unit.
            string value = NumericUtils.PrintFormat(TieBackDO.GetPreloadDivHorizontalSpacing(ModelObject as TieBack)) + " " + uomLabel + "/" + lengthUomLabel;

            Text.Content = value;
            Text.MinWidth = 30.0;
            Text.MaxWidth = 400.0;
            Text.MinHeight = 30.0;

            // Placement below needs the label's real size. If layout still leaves ActualWidth at
            // 0, the label is measured with unbounded space and arranged at its desired size.
            Text.UpdateLayout();

            if (Text.ActualWidth == 0)
            {
                Text.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                Rect finalRect = new(Text.DesiredSize);
                Text.Arrange(finalRect);
            }

            PointXZ newPosition = TieBackDO.GetBondPoint(ModelObject as TieBack);
            PointXZ applicationPosition = TieBackDO.GetEndPoint(ModelObject as TieBack);

            Point newPositionScreen = GeometryInfo.PointXZPtoPointS(newPosition);
            Point applicationPositionScreen = GeometryInfo.PointXZPtoPointS(applicationPosition);

            // Half the bond diameter is converted to pixels with PUXS and kept at least 1. For
            // example, diameter 0.2 with PUXS 50 gives 5 px, so the arrow sits 5 + 7 = 12 px off
            // the axis.
            double halfDiameter = ((ModelObject as TieBack).BondDiameter.Value.Value / 2.0) as double? ?? 0.0;
            halfDiameter = System.Math.Max(1.0, halfDiameter * GeometryInfo.PUXS);

            // The differences give the tie-back's angle on screen. For example, bond at (100, 200)
            // and end at (200, 150) give y 50, x 100 and angle atan(0.5) ≈ 0.464 rad.
            double yTieBack = newPositionScreen.Y - applicationPositionScreen.Y;
            double xTieBack = -newPositionScreen.X + applicationPositionScreen.X;
            double angTieBack;
            // The model angle's range picks the branch. Outside [0, 90] and [270, 360], pi is
            // subtracted to reach the opposite direction. A zero x difference uses ±pi/2 to avoid
            // dividing by zero.
            if ((((ModelObject as TieBack).Angle.Value.Value >= 0.0) && ((ModelObject as TieBack).Angle.Value.Value <= 90.0)) || (((ModelObject as TieBack).Angle.Value.Value >= 270.0) && ((ModelObject as TieBack).Angle.Value.Value <= 360.0)))
            {
                angTieBack = (xTieBack == 0.0) ? System.Math.PI / 2 : System.Math.Atan(yTieBack / xTieBack);
            }
            else
            {
                angTieBack = (xTieBack == 0.0) ? -System.Math.PI / 2 : (System.Math.Atan(yTieBack / xTieBack) - System.Math.PI);
            }
            double precision1 = TieBackDO.GetPreloadDivHorizontalSpacing(ModelObject as TieBack).Value.Value;
            if ((((ModelObject as TieBack).Angle.Value.Value >= 0.0) && ((ModelObject as TieBack).Angle.Value.Value <= 90.0)) || (((ModelObject as TieBack).Angle.Value.Value >= 270.0) && ((ModelObject as TieBack).Angle.Value.Value <= 360.0)))
            {
                // Both ends shift sideways by halfDiameter plus 7 px. With the example above and a
                // 12 px offset, (100, 200) moves by about (-5.4, -10.7), which is perpendicular to
                // the direction (100, -50).
                list.Add(new Point(newPositionScreen.X - (halfDiameter * System.Math.Sin(angTieBack)) - (7 * System.Math.Sin(angTieBack)), newPositionScreen.Y - (halfDiameter * System.Math.Cos(angTieBack)) - (7 * System.Math.Cos(angTieBack))));
                list.Add(new Point(applicationPositionScreen.X - (halfDiameter * System.Math.Sin(angTieBack)) - (7 * System.Math.Sin(angTieBack)), applicationPositionScreen.Y - (halfDiameter * System.Math.Cos(angTieBack)) - (7 * System.Math.Cos(angTieBack))));
                // Indices 2 and 4 repeat the tip so that pairs 2–3 and 4–5 form the two arrowhead
                // barbs. Each barb is a point 5 px along and 3 px off the tip, rotated by
                // -angTieBack about it.
                list.Add(new Point(list[1].X, list[1].Y));
                list.Add(GeometryUtil.RotatePoint(new Point(list[2].X + 5, list[2].Y - 3), -angTieBack, new Point(list[2].X, list[2].Y)));
                list.Add(new Point(list[1].X, list[1].Y));
                list.Add(GeometryUtil.RotatePoint(new Point(list[4].X + 5, list[4].Y + 3), -angTieBack, new Point(list[4].X, list[4].Y)));
                // Index 6 is the label's top-left: its right edge ends at the tip and it is
                // vertically centred on it.
                list.Add(new Point(list[1].X - Text.ActualWidth, list[1].Y - Text.ActualHeight / 2.0));
            }
            else
            {
                // In the mirrored branch the offsets flip sign, the barbs rotate an extra pi, and
                // the label starts 5 px past the tip.
                list.Add(new Point(newPositionScreen.X + (halfDiameter * System.Math.Sin(angTieBack)) + (7 * System.Math.Sin(angTieBack)), newPositionScreen.Y + (halfDiameter * System.Math.Cos(angTieBack)) + (7 * System.Math.Cos(angTieBack))));
                list.Add(new Point(applicationPositionScreen.X + (halfDiameter * System.Math.Sin(angTieBack)) + (7 * System.Math.Sin(angTieBack)), applicationPositionScreen.Y + (halfDiameter * System.Math.Cos(angTieBack)) + (7 * System.Math.Cos(angTieBack))));
                list.Add(new Point(list[1].X, list[1].Y));
                list.Add(GeometryUtil.RotatePoint(new Point(list[2].X - 5, list[2].Y - 3), -angTieBack + System.Math.PI, new Point(list[2].X, list[2].Y)));
                list.Add(new Point(list[1].X, list[1].Y));
                list.Add(GeometryUtil.RotatePoint(new Point(list[4].X - 5, list[4].Y + 3), -angTieBack + System.Math.PI, new Point(list[4].X, list[4].Y)));
                list.Add(new Point(list[1].X + 5, list[1].Y - Text.ActualHeight / 2.0));
            }
        }

        return list;
    }

    private Point GetScreeApplicationPoint()
    {
        // Uses the tie-back head X and Z. Setting the Quota text here means the label follows the
        // elevation each time this is called.
        var z = new PointXZ((ModelObject as TieBack).X, (ModelObject as TieBack).Z);

        Point pointS = GeometryInfo.PointXZPtoPointS(z);

        string uomLabel = UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem);
        // Value and unit are joined without a space.
        Quota.Content = NumericUtils.PrintFormat((ModelObject as TieBack).Z) + uomLabel;

        return pointS;
    }

    private void LayoutUpdate(object sender, System.EventArgs e)
    {
        // Forwards the event to Recalculate, whose body in this class is empty.
        Recalculate();
    }

}
