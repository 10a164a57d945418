/*
 * Draws the frame and interactive overlays for one result diagram on a WPF Canvas. These are a
 * vertical elevation axis with ticks and labels, a light grey grid, markers and tooltips at the
 * min and max of the right result list and of the left one when present, and, in edit mode, a
 * crosshair that follows the mouse. The constructor builds the shapes, adds them to Canvas in a
 * fixed stacking order and calls Recalculate, which repositions them through GeometryInfo's
 * model-to-screen conversions; owners call Recalculate again after each resize. In edit mode a
 * transparent canvas turns mouse moves into values interpolated from the result lists and passes
 * them to MoveReferenceAxis, and a double-click opens a table of the values. Horizontal positions
 * come from DrawingObject.GetXPOnView plus the view's DeltaX, so everything follows the offset and
 * value scale held by DrawingObject and the view info.
 */
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatieAnalysis.Result;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelChecker;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using ParatiePlusLocalization;

namespace ParatiePlus.Drawing.Figure
{
    /// <summary>
    /// Keeps the shape fields alive between construction and each Recalculate. ResultAxisX owns the
    /// X axis, and this class reads MinX, MaxX, SegmentStepX and numberOfSegment from it.
    /// </summary>
    public class ResultGrid
    {
        private GeometryInfo GeometryInfo;
        private Canvas Canvas;
        /// <summary>
        /// Source of the elevation range, both result lists and the value-to-screen X mapping; most
        /// drawing methods read it on every pass.
        /// </summary>
        private ResultBaseDO DrawingObject;
        private String Name;
        private String Uom;
        private ParatieResultViewInfo ViewInfo;

        // magnitude circle and line for XZValuePair
        private Ellipse CircleR;
        /// <summary>
        /// The crosshair shapes stay null until CreateTarget runs, which happens only in edit mode
        /// on a graph that is not the printable version; MoveReferenceAxis writes to them without
        /// null checks.
        /// </summary>
        private Ellipse CircleL;
        private Line ReferenceAxisXLine;
        private Line ReferenceAxisYLineR;
        private Line ReferenceAxisYLineL;
        private Polygon ArrowX;
        private Polygon ArrowYR;
        private Polygon ArrowYL;
        private Label LabelX;
        private Label LabelYR;
        private Label LabelYL;

        /// <summary>
        /// Created before any grid element and recalculated first in every Recalculate.
        /// </summary>
        public ResultAxisX ResultAxisX { get; set; }
        private Canvas TargetCanvas;
        /// <summary>
        /// Mouse-catching canvas laid over the plot area; it exists only on editable, non-printable
        /// graphs.
        /// </summary>
        private Canvas ShowResultValues;
        /// <summary>
        /// When true, left values are negated before being mapped to screen X, which mirrors them
        /// across the axis; for example, a left minimum of -30 is drawn where +30 would be.
        /// </summary>
        private bool invertLeftResults = true;
        /// <summary>
        /// Last interpolated value at the mouse elevation for each side. It is null until the first
        /// mouse move and when that side's list has fewer than two entries, and MoveReferenceAxis
        /// leaves a null side untouched.
        /// </summary>
        private ZValuePair? nearestLeftZValuePair;
        private ZValuePair? nearestRightZValuePair;

        /// <summary>
        /// The constructor creates these when min/max display or edit mode is on; DrawMaxMinOnFig
        /// creates any that are still null when it needs them.
        /// </summary>
        private ResultMinMaxToolTip MaxToolTipR;
        private ResultMinMaxToolTip MinToolTipR;
        private ResultMinMaxToolTip MaxToolTipL;
        private ResultMinMaxToolTip MinToolTipL;

        /// <summary>
        /// Eight-pixel half-transparent red dots at each list's min and max. The right pair is
        /// always created, and the left pair only for a non-empty left list.
        /// </summary>
        private Ellipse MaxOnFigR;
        private Ellipse MinOnFigR;
        private Ellipse MaxOnFigL;
        private Ellipse MinOnFigL;

        /// <summary>
        /// Screen gap in pixels between the plot's left edge (the screen X of value MinX) and the Z
        /// axis. It also offsets the crosshair's start point and the labels.
        /// </summary>
        private double DistanceFromAxisS;

        //Grid
        private Line AxisZ;
        /// <summary>
        /// One tick per entry. The constructor sizes the list to MaxZ - MinZ + 1, and drawing never
        /// goes past that count.
        /// </summary>
        private List<Line> AxisZSegmentList;
        /// <summary>
        /// Holds the vertical lines first and then the horizontal ones; DrawGridList addresses both
        /// with one running index.
        /// </summary>
        private List<Line> GridList;
        private TextBlock AxisZTextMin;
        private TextBlock AxisZTextMax;
        private TextBlock AxisZText0;
        /// <summary>
        /// Copies of ResultAxisX's range, taken once in the constructor. MinZ and MaxZ are widened
        /// to whole numbers, so an elevation range of -12.3 to 0.4 becomes -13 to 1.
        /// </summary>
        double MinX;
        double MaxX;
        double MinZ;
        double MaxZ;
        /// <summary>
        /// Spacing in model units between Z ticks and between horizontal grid lines; it is set from
        /// the conversion factor.
        /// </summary>
        double SegmentStepZ;

        /// <summary>
        /// Read once from the application service during construction; SegmentStepZ is derived from
        /// this single reading.
        /// </summary>
        private double _conversionFactor;
        private GraphicOptions _currentGraphicOptions;
        /// <summary>
        /// Edit mode turns on every optional element, shows tooltips on hover rather than
        /// permanently, and adds mouse tracking.
        /// </summary>
        private bool _isEdit;

        /// <summary>
        /// Builds every shape up front, adds it to Canvas and ends with Recalculate, so the grid is
        /// placed before it is first shown. Each optional part is created when its GraphicOptions
        /// flag is set or isEdit is true. Recalculate repeats the same tests and assumes the
        /// objects exist whenever they pass, so the two sets of tests must stay in step.
        /// </summary>
        public ResultGrid(GeometryInfo geometryInfo, ParatieResultViewInfo viewInfo, Canvas canvas, ResultBaseDO drawingObject, String name, String uom, String extraTitle, bool isEnvelope, GraphicOptions graphicOptions, bool isEdit, bool invertLeftResults = true)
        {
            this.GeometryInfo = geometryInfo;
            this.ViewInfo = viewInfo;
            this.Canvas = canvas;
            this.DrawingObject = drawingObject;
            this.Name = name;
            this.Uom = uom;
            this._currentGraphicOptions = graphicOptions;
            this._isEdit = isEdit;
            this.invertLeftResults = invertLeftResults;


            // Must be read before SegmentStepZ is set below, because the step is derived from it.
            this._conversionFactor = ServiceLocator.ApplicationService.MeterUnitToCurrentUom.Value.Value;

            // Built first because MinX, MaxX and the number of vertical grid lines below are read
            // from it.
            this.ResultAxisX = new ResultAxisX(geometryInfo, canvas, drawingObject, Name, Uom, extraTitle, isEnvelope, graphicOptions, true);

            // Places the Z axis 20 pixels left of the plot's left edge.
            DistanceFromAxisS = 20;




            //caption
            if (graphicOptions.DrawGraphMinMax | isEdit)
            {
                // Created here only when they can be shown; they are added to Canvas after the
                // markers so they draw above them.
                MaxToolTipR = new ResultMinMaxToolTip();
                MinToolTipR = new ResultMinMaxToolTip();
                MaxToolTipL = new ResultMinMaxToolTip();
                MinToolTipL = new ResultMinMaxToolTip();
            }

            // Grid
            // number of segments in Z axis
            MinX = ResultAxisX.MinX;
            MaxX = ResultAxisX.MaxX;
            // Floor and ceiling give whole-number bounds, so with a step of 1 the ticks counted
            // from 0 or from the midpoint land exactly on MinZ and MaxZ.
            MinZ = Math.Floor(DrawingObject.MinMaxZ.Min);
            MaxZ = Math.Ceiling(DrawingObject.MinMaxZ.Max);
            SegmentStepZ = 1 * _conversionFactor;
            if (graphicOptions.DrawGraphAxisZ | isEdit)
            {
                AxisZ = new Line();
                AxisZ.Stroke = Brushes.Black;
                AxisZ.StrokeThickness = 1;
                Canvas.Children.Add(AxisZ);
                // Filled in the Z loop below, so it has to exist before that loop runs.
                AxisZSegmentList = new List<Line>();
            }

            if (graphicOptions.DrawGraphGrid | isEdit)
            {
                GridList = new List<Line>();
                //Vertical Grid Segment
                for (int i = 0; i < ResultAxisX.numberOfSegment; i++)//slashes in X axis
                {
                    Line newLine = new Line();
                    // Grey at alpha 200 keeps the grid faint. Disabling hit testing keeps grid
                    // lines from taking mouse input meant for the markers or the sensitive canvas.
                    newLine.Stroke = new SolidColorBrush(Color.FromArgb(200, 200, 200, 200));
                    newLine.StrokeThickness = 1;
                    newLine.IsHitTestVisible = false;
                    GridList.Add(newLine);
                    Canvas.Children.Add(newLine);
                }
            }


            // Creates MaxZ - MinZ + 1 ticks and horizontal lines; MinZ -13 and MaxZ 1 give 15 of
            // each. The horizontal lines are appended after the vertical ones in GridList.
            for (int i = 0; i <= Math.Abs(MaxZ - MinZ); i++)//slashes in Z axis
            {
                if (graphicOptions.DrawGraphAxisZ | isEdit)
                {
                    Line newLine = new Line();
                    newLine.Stroke = Brushes.Black;
                    newLine.StrokeThickness = 1;
                    AxisZSegmentList.Add(newLine);
                    Canvas.Children.Add(newLine);
                }
                if (graphicOptions.DrawGraphGrid | isEdit)
                {
                    // Horizontal Grid Segment
                    Line newLine = new Line();
                    newLine.Stroke = new SolidColorBrush(Color.FromArgb(200, 200, 200, 200));
                    newLine.StrokeThickness = 1;
                    newLine.IsHitTestVisible = false;
                    GridList.Add(newLine);
                    Canvas.Children.Add(newLine);
                }
            }

            if (graphicOptions.DrawGraphAxisZ | isEdit)
            {
                AxisZTextMin = new TextBlock();
                AxisZTextMax = new TextBlock();
                AxisZText0 = new TextBlock();
                FontManager.ApplyFontForResultsGrid(AxisZTextMin);
                FontManager.ApplyFontForResultsGrid(AxisZTextMax);
                FontManager.ApplyFontForResultsGrid(AxisZText0);

                // The end labels show the widened integer bounds rather than the raw result range.
                AxisZTextMin.Text = NumericUtils.PrintFormat(MinZ);
                AxisZTextMax.Text = NumericUtils.PrintFormat(MaxZ);
                AxisZText0.Text = "0";
                AxisZTextMin.TextAlignment = TextAlignment.Center;
                AxisZTextMax.TextAlignment = TextAlignment.Center;
                AxisZText0.TextAlignment = TextAlignment.Center;
                // A minimum width of 30 with centred text keeps short labels such as the zero
                // label about as wide as longer ones, so the right-alignment in DrawAxisZText
                // stays steady.
                AxisZTextMin.MinWidth = 30;
                AxisZTextMax.MinWidth = 30;
                AxisZText0.MinWidth = 30;
            }

            // Semi-transparent fill keeps the curve visible under the marker.
            MaxOnFigR = new Ellipse();
            MaxOnFigR.Width = 8;
            MaxOnFigR.Height = 8;
            MaxOnFigR.Stroke = Brushes.DarkGray;
            MaxOnFigR.StrokeThickness = 1;
            MaxOnFigR.Fill = new SolidColorBrush(Color.FromArgb(128, 255, 0, 0));
            if (graphicOptions.DrawGraphMinMax | isEdit)
            {
                // In edit mode without permanent min/max display, the tooltip follows hover: these
                // handlers show and hide it, and DrawMaxMinOnFig hides it at first.
                if (isEdit && !graphicOptions.DrawGraphMinMax)
                {
                    this.MaxOnFigR.MouseEnter += MouseEnterMaxR;
                    this.MaxOnFigR.MouseLeave += MouseLeaveMaxR;
                }
                else
                {
                    this.MaxOnFigR.Visibility = Visibility.Visible;
                }
            }

            MinOnFigR = new Ellipse();
            MinOnFigR.Width = 8;
            MinOnFigR.Height = 8;
            MinOnFigR.Stroke = Brushes.DarkGray;
            MinOnFigR.StrokeThickness = 1;
            MinOnFigR.Fill = new SolidColorBrush(Color.FromArgb(128, 255, 0, 0));
            if (graphicOptions.DrawGraphMinMax | isEdit)
            {
                if (isEdit && !graphicOptions.DrawGraphMinMax)
                {
                    this.MinOnFigR.MouseEnter += MouseEnterMinR;
                    this.MinOnFigR.MouseLeave += MouseLeaveMinR;
                }
                else
                {
                    this.MinOnFigR.Visibility = Visibility.Visible;
                }
            }

            // Left markers exist only for a non-empty left list; DrawMaxMinOnFig builds them later
            // if the list is non-empty by then.
            if (DrawingObject.LeftResultList != null && DrawingObject.LeftResultList.Count > 0)
            {
                MaxOnFigL = new Ellipse();
                MaxOnFigL.Width = 8;
                MaxOnFigL.Height = 8;
                MaxOnFigL.Stroke = Brushes.DarkGray;
                MaxOnFigL.StrokeThickness = 1;
                MaxOnFigL.Fill = new SolidColorBrush(Color.FromArgb(128, 255, 0, 0));
                if (graphicOptions.DrawGraphMinMax | isEdit)
                {
                    if (isEdit && !graphicOptions.DrawGraphMinMax)
                    {
                        this.MaxOnFigL.MouseEnter += MouseEnterMaxL;
                        this.MaxOnFigL.MouseLeave += MouseLeaveMaxL;
                    }
                    else
                    {
                        this.MaxOnFigL.Visibility = Visibility.Visible;
                    }
                }

                MinOnFigL = new Ellipse();
                MinOnFigL.Width = 8;
                MinOnFigL.Height = 8;
                MinOnFigL.Stroke = Brushes.DarkGray;
                MinOnFigL.StrokeThickness = 1;
                MinOnFigL.Fill = new SolidColorBrush(Color.FromArgb(128, 255, 0, 0));
                if (graphicOptions.DrawGraphMinMax | isEdit)
                {
                    if (isEdit && !graphicOptions.DrawGraphMinMax)
                    {
                        this.MinOnFigL.MouseEnter += MouseEnterMinL;
                        this.MinOnFigL.MouseLeave += MouseLeaveMinL;
                    }
                    else
                    {
                        this.MinOnFigL.Visibility = Visibility.Visible;
                    }
                }
            }



            // The zero label is added only when the integer range contains 0, as in -13 to 1,
            // although DrawAxisZText positions it in every case.
            if (graphicOptions.DrawGraphAxisZ | isEdit)
            {
                Canvas.Children.Add(AxisZTextMin);
                Canvas.Children.Add(AxisZTextMax);
                if (MaxZ >= 0 && MinZ <= 0)
                    Canvas.Children.Add(AxisZText0);
            }



            // Only editable, non-printable graphs get the sensitive canvas and the crosshair.
            if (!graphicOptions.IsGraphAPrintableVersion)
            {
                if (isEdit)
                {
                    this.ShowResultValues = new Canvas();
                    // A fully transparent brush, unlike a null background, makes WPF hit-test the
                    // whole area, so MouseMove fires anywhere over the plot and not only over
                    // drawn content.
                    this.ShowResultValues.Background = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));
                    this.ShowResultValues.MouseMove += MouseMove;
                    this.ShowResultValues.MouseDown += MouseDown;
                    this.Canvas.Children.Add(ShowResultValues);
                    // CreateTarget creates TargetCanvas, so it has to run before the canvas is
                    // added.
                    CreateTarget();
                    this.Canvas.Children.Add(TargetCanvas);
                }
            }
            // now add all items that desire mouse overregardless of dragging.
            this.Canvas.Children.Add(MaxOnFigR);
            // Children added later draw above earlier ones. The markers and tooltips therefore sit
            // over the sensitive canvas and receive mouse enter and leave before it does.
            this.Canvas.Children.Add(MinOnFigR);
            // add for tooltip
            if (graphicOptions.DrawGraphMinMax | isEdit)
            {
                this.Canvas.Children.Add(MaxToolTipR);
                this.Canvas.Children.Add(MinToolTipR);
            }
            if (DrawingObject.LeftResultList != null && DrawingObject.LeftResultList.Count > 0)
            {
                this.Canvas.Children.Add(MaxOnFigL);
                this.Canvas.Children.Add(MinOnFigL);
                // add for tooltip
                if (graphicOptions.DrawGraphMinMax | isEdit)
                {
                    this.Canvas.Children.Add(MaxToolTipL);
                    this.Canvas.Children.Add(MinToolTipL);
                }
            }

            // Places everything once now; owners repeat the call after each resize.
            Recalculate();
        }


        /// <summary>
        /// Call this every time the canvas panel is resized to recalculate and redraw things
        /// </summary>
        public void Recalculate()
        {
            // Runs first. DrawSensitiveArea and DrawGridList read this axis's MinX, MaxX and
            // SegmentStepX directly, while the grid's own MinX and MaxX remain the copies taken in
            // the constructor.
            this.ResultAxisX.Recalculate();


            // Grid
            if (_currentGraphicOptions.DrawGraphAxisZ || _isEdit)
            {
                // These use AxisZ and AxisZSegmentList, which the constructor created under the
                // same condition.
                DrawAxisZ();
                DrawAxisZSegmentList();
            }
            if (_currentGraphicOptions.DrawGraphGrid || _isEdit)
            {
                DrawGridList();
            }
            if (_currentGraphicOptions.DrawGraphAxisZ || _isEdit)
            {
                DrawAxisZText();
            }
            // Runs in every mode and returns at once if Canvas, GeometryInfo or DrawingObject is
            // null.
            DrawMaxMinOnFig();
            if (!_currentGraphicOptions.IsGraphAPrintableVersion && _isEdit)
            {

                // ShowResultValues and the crosshair shapes exist only in this mode.
                // RecalculateTarget moves nothing before the first mouse move, because both
                // nearest pairs are still null.
                DrawSensitiveArea();
                RecalculateTarget();
            }
        }
        public void Destroy()
        {
            // Passes teardown on to the X axis.
            ResultAxisX.Destroy();
        }
        private void DrawAxisZ()
        {
            // The axis sits at the screen X of value MinX minus DistanceFromAxisS and spans MinZ
            // to MaxZ in screen Y.
            AxisZ.X1 = GeometryInfo.XPtoXS(DrawingObject.ViewInfo.DeltaX + DrawingObject.GetXPOnView(MinX)) - DistanceFromAxisS;
            AxisZ.Y1 = GeometryInfo.ZPtoYS(MinZ);

            AxisZ.X2 = this.AxisZ.X1;
            AxisZ.Y2 = GeometryInfo.ZPtoYS(MaxZ);
        }

        private void DrawAxisZSegmentList()
        {
            // Ticks start at elevation 0 when the range contains it, and otherwise at the floored
            // middle: MinZ -20 and MaxZ -5 give floor(-12.5) = -13. Counting up from there, then
            // down from one step below it, puts a tick on 0 whenever 0 is in range.
            double midPointZ = 0;
            if (MaxZ < midPointZ || MinZ > midPointZ)
                midPointZ = Math.Floor(MinZ + (MaxZ - MinZ) / 2);

            // The index runs across both loops, so each tick takes its own list entry. With MinZ
            // -13, MaxZ 1 and a step of 1 there are 2 ticks going up (0 and 1) and 13 going down,
            // which is 15 in all and matches the list size.
            int i = 0;
            //start from >= 0 to max range
            for (double z = midPointZ; z <= MaxZ; z += this.SegmentStepZ)
            {
                DrawAxisZSegment(z, i);
                i++;
            }
            //start from < 0 to min range
            for (double z = midPointZ - this.SegmentStepZ; z >= MinZ; z -= this.SegmentStepZ)
            {
                DrawAxisZSegment(z, i);
                i++;
            }
        }

        private void DrawAxisZSegment(double z, int i)
        {
            // Indexes past the list size are skipped. This happens when SegmentStepZ is below 1,
            // because the loops then produce more steps than MaxZ - MinZ + 1.
            if (i < AxisZSegmentList.Count)
            {
                double toTheRight;

                // Ticks at 0 and at the two range ends are 10 pixels long and the rest are 4, all
                // drawn rightward from the axis.
                if (z == 0 || z == MinZ || z == MaxZ)//middle line on axis z
                {
                    toTheRight = 10;
                }
                else
                {
                    toTheRight = 4;
                }

                AxisZSegmentList[i].X1 = GeometryInfo.XPtoXS(DrawingObject.ViewInfo.DeltaX + DrawingObject.GetXPOnView(MinX)) - DistanceFromAxisS;
                AxisZSegmentList[i].X2 = AxisZSegmentList[i].X1 + toTheRight;
                AxisZSegmentList[i].Y1 = GeometryInfo.ZPtoYS(z);
                AxisZSegmentList[i].Y2 = AxisZSegmentList[i].Y1;
                i += 1;
            }
        }

        private void DrawSensitiveArea()
        {
            // Covers the plot from ResultAxisX's MinX to MaxX horizontally and from the drawing
            // object's raw MinMaxZ.Max down to Min vertically. Mouse tracking therefore spans the
            // actual result range rather than the integer-widened grid.
            this.ShowResultValues.Width = GeometryInfo.XPtoXS(DrawingObject.GetXPOnView(this.ResultAxisX.MaxX) + ViewInfo.DeltaX) - GeometryInfo.XPtoXS(DrawingObject.GetXPOnView(this.ResultAxisX.MinX) + ViewInfo.DeltaX);
            this.ShowResultValues.Height = GeometryInfo.ZPtoYS(DrawingObject.MinMaxZ.Min) - GeometryInfo.ZPtoYS(DrawingObject.MinMaxZ.Max);
            Canvas.SetLeft(this.ShowResultValues, GeometryInfo.XPtoXS(DrawingObject.GetXPOnView(this.ResultAxisX.MinX) + ViewInfo.DeltaX));
            Canvas.SetTop(this.ShowResultValues, GeometryInfo.ZPtoYS(DrawingObject.MinMaxZ.Max));
        }

        private void DrawGridList()
        {
            // Builds the same line set the constructor would have, with the same counts and style,
            // if the constructor did not.
            if (GridList == null)
            {
                GridList = new List<Line>();
                //Vertical Grid Segment
                for (int j = 0; j < ResultAxisX.numberOfSegment; j++)//slashes in X axis
                {
                    Line newLine = new Line();
                    newLine.Stroke = new SolidColorBrush(Color.FromArgb(200, 200, 200, 200));
                    newLine.StrokeThickness = 1;
                    newLine.IsHitTestVisible = false;
                    GridList.Add(newLine);
                    Canvas.Children.Add(newLine);
                }

                for (int j = 0; j <= Math.Abs(MaxZ - MinZ); j++)//slashes in Z axis
                {
                    // Horizontal Grid Segment
                    Line newLine = new Line();
                    newLine.Stroke = new SolidColorBrush(Color.FromArgb(200, 200, 200, 200));
                    newLine.StrokeThickness = 1;
                    newLine.IsHitTestVisible = false;
                    GridList.Add(newLine);
                    Canvas.Children.Add(newLine);
                }
            }

            // One counter covers the vertical lines and then the horizontal ones. Vertical lines
            // go at SegmentStepX, 2·SegmentStepX and so on up to MaxX, then at 0 and downward to
            // MinX. For example, step 10, MinX -25 and MaxX 35 give 10, 20, 30, 0, -10 and -20, so
            // the horizontal lines start at index 6.
            int i = 0;
            //start from >= 0 to max range
            for (double x = this.ResultAxisX.SegmentStepX; x <= MaxX; x += this.ResultAxisX.SegmentStepX)
            {
                DrawGridVerticalLine(x, i);
                i++;
            }
            //start from < 0 to min range
            for (double x = 0; x >= MinX; x -= this.ResultAxisX.SegmentStepX)
            {
                DrawGridVerticalLine(x, i);
                i++;
            }

            //Horizontal Grid Segment
            double midPointZ = 0;
            if (MaxZ < midPointZ || MinZ > midPointZ)
                midPointZ = Math.Floor(MinZ + (MaxZ - MinZ) / 2);
            //start from >= 0 to max range
            for (double z = midPointZ; z <= MaxZ; z += SegmentStepZ)
            {
                DrawGridHorizontalLine(z, i);
                i++;
            }
            //start from < 0 to min range
            for (double z = midPointZ - SegmentStepZ; z >= MinZ; z -= SegmentStepZ)
            {
                DrawGridHorizontalLine(z, i);
                i++;
            }
        }

        private void DrawGridVerticalLine(double x, int i)
        {
            // Each vertical line spans the integer-widened Z range at the screen X of value x.
            if (i < GridList.Count)
            {
                GridList[i].X1 = GeometryInfo.XPtoXS(DrawingObject.ViewInfo.DeltaX + DrawingObject.GetXPOnView(x));
                GridList[i].X2 = GridList[i].X1;
                GridList[i].Y1 = GeometryInfo.ZPtoYS(MinZ);
                GridList[i].Y2 = GeometryInfo.ZPtoYS(MaxZ);
                i += 1;
            }
        }

        private void DrawGridHorizontalLine(double z, int i)
        {
            // Horizontal lines span the X range copied from ResultAxisX at construction.
            if (i < GridList.Count)
            {
                GridList[i].X1 = GeometryInfo.XPtoXS(DrawingObject.ViewInfo.DeltaX + DrawingObject.GetXPOnView(MinX));
                GridList[i].X2 = GeometryInfo.XPtoXS(DrawingObject.ViewInfo.DeltaX + DrawingObject.GetXPOnView(MaxX));
                GridList[i].Y1 = GeometryInfo.ZPtoYS(z);
                GridList[i].Y2 = GridList[i].Y1;
                i += 1;
            }
        }

        private void DrawAxisZText()
        {
            // A TextBlock that has not been laid out yet reports an ActualWidth of 0. Measuring
            // and arranging it here gives a real width, which the positions below need to
            // right-align the labels against the axis.
            if (AxisZTextMin.ActualWidth == 0)
            {
                AxisZTextMin.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                AxisZTextMin.Arrange(new Rect(AxisZTextMin.DesiredSize));
            }



            if (this.AxisZTextMax.ActualWidth == 0)
            {
                AxisZTextMax.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                AxisZTextMax.Arrange(new Rect(AxisZTextMax.DesiredSize));
            }
            if (this.AxisZText0.ActualWidth == 0)
            {
                AxisZText0.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                AxisZText0.Arrange(new Rect(AxisZText0.DesiredSize));
            }

            // Each label's right edge ends 4 pixels left of the Z axis.
            Canvas.SetLeft(AxisZTextMin, GeometryInfo.XPtoXS(DrawingObject.ViewInfo.DeltaX + DrawingObject.GetXPOnView(MinX)) - DistanceFromAxisS - AxisZTextMin.ActualWidth - 4);
            Canvas.SetLeft(AxisZTextMax, GeometryInfo.XPtoXS(DrawingObject.ViewInfo.DeltaX + DrawingObject.GetXPOnView(MinX)) - DistanceFromAxisS - AxisZTextMax.ActualWidth - 4);
            Canvas.SetLeft(AxisZText0, GeometryInfo.XPtoXS(DrawingObject.ViewInfo.DeltaX + DrawingObject.GetXPOnView(MinX)) - DistanceFromAxisS - AxisZText0.ActualWidth - 4);
            // Raising each label 8 pixels roughly centres its text on the tick at that elevation.
            Canvas.SetTop(AxisZTextMin, GeometryInfo.ZPtoYS(MinZ) - 8);
            Canvas.SetTop(AxisZTextMax, GeometryInfo.ZPtoYS(MaxZ) - 8);
            Canvas.SetTop(AxisZText0, GeometryInfo.ZPtoYS(0) - 8);
        }


        /// <summary>
        /// Places the min and max markers and their tooltips for each side. Tooltips and left
        /// markers that are missing at this point are created and added to Canvas here.
        /// </summary>
        private void DrawMaxMinOnFig()
        {
            if (Canvas == null || this.GeometryInfo == null || this.DrawingObject == null)
                return;

            if ((_currentGraphicOptions.DrawGraphMinMax || _isEdit) && (MinToolTipR == null || MaxToolTipR == null))
            {
                if (MaxToolTipR == null)
                {
                    MaxToolTipR = new ResultMinMaxToolTip();
                    this.Canvas.Children.Add(MaxToolTipR);
                }
                if (MinToolTipR == null)
                {
                    MinToolTipR = new ResultMinMaxToolTip();
                    this.Canvas.Children.Add(MinToolTipR);
                }
            }

            // In hover mode every existing tooltip starts hidden, and the MouseEnter handlers show
            // it.
            if (_isEdit && !_currentGraphicOptions.DrawGraphMinMax)
            {
                if (MaxToolTipR != null) MaxToolTipR.Visibility = Visibility.Hidden;
                if (MinToolTipR != null) MinToolTipR.Visibility = Visibility.Hidden;
                if (MaxToolTipL != null) MaxToolTipL.Visibility = Visibility.Hidden;
                if (MinToolTipL != null) MinToolTipL.Visibility = Visibility.Hidden;
            }

            double screenXR, screenYR, tempYR;
            double screenXL, screenYL, tempYL;

            // R
            if (DrawingObject.RightResultList != null && DrawingObject.RightResultList.Count > 0)
            {
                // If this is null the method returns completely, so the left side is not placed
                // either.
                DoubleMinMax rightMinMax = DrawingObject.MinMaxValuesOnList(DrawingObject.RightResultList);
                if (rightMinMax == null)
                    return;
                double minValueR = rightMinMax.Min;
                double maxValueR = rightMinMax.Max;

                if (_currentGraphicOptions.DrawGraphMinMax || _isEdit)
                {
                    {
                        MinToolTipR.Type = ParatiePlusLocalization.ResultsDiagramRes.LabelMin;
                        MinToolTipR.Value = minValueR;
                        // The tooltip's Z is the elevation of the first entry holding exactly this
                        // value.
                        double Zmin = this.GetZByValue(DrawingObject.RightResultList, minValueR);
                        MinToolTipR.Z = Zmin;
                        MaxToolTipR.Type = ParatiePlusLocalization.ResultsDiagramRes.LabelMax;
                        MaxToolTipR.Value = maxValueR;
                        double Zmax = this.GetZByValue(DrawingObject.RightResultList, maxValueR);
                        // Min and max can resolve to the same elevation, for instance when every
                        // value is equal and both searches stop at the first entry. In that case
                        // the max is searched from the list's end so the two separate: all values
                        // 0 from z 0 to z -10 put the min at 0 and the max at -10.
                        if (Zmin == Zmax)
                        {
                            Zmax = this.GetZByValue(DrawingObject.RightResultList, maxValueR, true);
                        }
                        MaxToolTipR.Z = Zmax;
                    }
                }

                // Right values are mapped unchanged, and subtracting half the 8-pixel size centres
                // the marker on the point.
                screenXR = GeometryInfo.XPtoXS(DrawingObject.GetXPOnView(minValueR) + ViewInfo.DeltaX);
                screenYR = GeometryInfo.ZPtoYS(this.GetZByValue(DrawingObject.RightResultList, minValueR));
                Canvas.SetLeft(MinOnFigR, screenXR - MinOnFigR.Width / 2);
                Canvas.SetTop(MinOnFigR, screenYR - MinOnFigR.Height / 2);

                if (_currentGraphicOptions.DrawGraphMinMax || _isEdit)
                {
                    // Tooltips sit 10 pixels right of and below the marker's top-left corner.
                    Canvas.SetLeft(this.MinToolTipR, Canvas.GetLeft(this.MinOnFigR) + 10);
                    Canvas.SetTop(this.MinToolTipR, Canvas.GetTop(this.MinOnFigR) + 10);
                }

                screenXR = GeometryInfo.XPtoXS(DrawingObject.GetXPOnView(maxValueR) + ViewInfo.DeltaX);
                tempYR = GeometryInfo.ZPtoYS(this.GetZByValue(DrawingObject.RightResultList, maxValueR));
                // Applies the same separation rule to screen Y, so the marker stays at the
                // elevation its tooltip reports.
                if (screenYR == tempYR)
                {
                    screenYR = GeometryInfo.ZPtoYS(this.GetZByValue(DrawingObject.RightResultList, maxValueR, true));
                }
                else
                    screenYR = tempYR;

                Canvas.SetLeft(MaxOnFigR, screenXR - MaxOnFigR.Width / 2);
                Canvas.SetTop(MaxOnFigR, screenYR - MaxOnFigR.Height / 2);

                if (_currentGraphicOptions.DrawGraphMinMax || _isEdit)
                {
                    Canvas.SetLeft(this.MaxToolTipR, Canvas.GetLeft(this.MaxOnFigR) + 10);
                    Canvas.SetTop(this.MaxToolTipR, Canvas.GetTop(this.MaxOnFigR) + 10);
                }
            }


            // L
            if (DrawingObject.LeftResultList != null && DrawingObject.LeftResultList.Count > 0)
            {
                // Left markers the constructor skipped, because the list was empty then, are built
                // here with the same style, hover wiring and canvas placement.
                if (MinOnFigL == null || MaxOnFigL == null)
                {
                    if (MaxOnFigL == null)
                    {
                        MaxOnFigL = new Ellipse()
                        {
                            Width = 8,
                            Height = 8,
                            Stroke = Brushes.DarkGray,
                            StrokeThickness = 1,
                            Fill = new SolidColorBrush(Color.FromArgb(128, 255, 0, 0))
                        };
                        if (_currentGraphicOptions.DrawGraphMinMax || _isEdit)
                        {
                            if (_isEdit && !_currentGraphicOptions.DrawGraphMinMax)
                            {
                                this.MaxOnFigL.MouseEnter += MouseEnterMaxL;
                                this.MaxOnFigL.MouseLeave += MouseLeaveMaxL;
                            }
                            else
                            {
                                this.MaxOnFigL.Visibility = Visibility.Visible;
                            }
                        }
                        this.Canvas.Children.Add(MaxOnFigL);
                    }

                    if (MinOnFigL == null)
                    {
                        MinOnFigL = new Ellipse()
                        {
                            Width = 8,
                            Height = 8,
                            Stroke = Brushes.DarkGray,
                            StrokeThickness = 1,
                            Fill = new SolidColorBrush(Color.FromArgb(128, 255, 0, 0))
                        };
                        if (_currentGraphicOptions.DrawGraphMinMax || _isEdit)
                        {
                            if (_isEdit && !_currentGraphicOptions.DrawGraphMinMax)
                            {
                                this.MinOnFigL.MouseEnter += MouseEnterMinL;
                                this.MinOnFigL.MouseLeave += MouseLeaveMinL;
                            }
                            else
                            {
                                this.MinOnFigL.Visibility = Visibility.Visible;
                            }
                        }
                        Canvas.Children.Add(MinOnFigL);
                    }
                }

                // Left tooltips are created when they can be shown and are still missing.
                if (_currentGraphicOptions.DrawGraphMinMax || _isEdit)
                {
                    if (MinToolTipL == null || MaxToolTipL == null)
                    {
                        if (MaxToolTipL == null)
                        {
                            MaxToolTipL = new ResultMinMaxToolTip();
                            this.Canvas.Children.Add(MaxToolTipL);
                        }
                        if (MinToolTipL == null)
                        {
                            MinToolTipL = new ResultMinMaxToolTip();
                            this.Canvas.Children.Add(MinToolTipL);
                        }
                    }
                }

                DoubleMinMax leftMinMax = DrawingObject.MinMaxValuesOnList(DrawingObject.LeftResultList);
                if (leftMinMax == null)
                    return;
                double minValueL = leftMinMax.Min;
                double maxValueL = leftMinMax.Max;

                // Checks again that the right tooltips exist, in the same way as at the start of
                // the method.
                if (_currentGraphicOptions.DrawGraphMinMax || _isEdit)
                {
                    if (MinToolTipR == null || MaxToolTipR == null)
                    {
                        if (MaxToolTipR == null)
                        {
                            MaxToolTipR = new ResultMinMaxToolTip();
                            this.Canvas.Children.Add(MaxToolTipR);
                        }
                        if (MinToolTipR == null)
                        {
                            MinToolTipR = new ResultMinMaxToolTip();
                            this.Canvas.Children.Add(MinToolTipR);
                        }
                    }
                }

                if (_currentGraphicOptions.DrawGraphMinMax || _isEdit)
                {
                    {
                        MinToolTipL.Type = ParatiePlusLocalization.ResultsDiagramRes.LabelMin;
                        MinToolTipL.Value = minValueL;
                        double Zmin = this.GetZByValue(DrawingObject.LeftResultList, minValueL);
                        MinToolTipL.Z = Zmin;
                        MaxToolTipL.Type = ParatiePlusLocalization.ResultsDiagramRes.LabelMax;
                        MaxToolTipL.Value = maxValueL;
                        double Zmax = this.GetZByValue(DrawingObject.LeftResultList, maxValueL);
                        if (Zmin == Zmax)
                        {
                            Zmax = this.GetZByValue(DrawingObject.LeftResultList, maxValueL, true);
                        }
                        MaxToolTipL.Z = Zmax;
                    }
                }

                // With invertLeftResults set, the value is negated only for the screen X mapping,
                // which mirrors the left results across the axis; the Z lookup still uses the
                // value as stored.
                screenXL = GeometryInfo.XPtoXS(DrawingObject.GetXPOnView(invertLeftResults ? -minValueL : minValueL) + ViewInfo.DeltaX);
                screenYL = GeometryInfo.ZPtoYS(this.GetZByValue(DrawingObject.LeftResultList, minValueL));

                Canvas.SetLeft(MinOnFigL, screenXL - MinOnFigL.Width / 2);
                Canvas.SetTop(MinOnFigL, screenYL - MinOnFigL.Height / 2);


                if (_currentGraphicOptions.DrawGraphMinMax || _isEdit)
                {
                    Canvas.SetLeft(this.MinToolTipL, Canvas.GetLeft(this.MinOnFigL) + 10);
                    Canvas.SetTop(this.MinToolTipL, Canvas.GetTop(this.MinOnFigL) + 10);
                }

                screenXL = GeometryInfo.XPtoXS(DrawingObject.GetXPOnView(invertLeftResults ? -maxValueL : maxValueL) + ViewInfo.DeltaX);
                tempYL = GeometryInfo.ZPtoYS(this.GetZByValue(DrawingObject.LeftResultList, maxValueL));
                // Same separation rule as on the right, so coinciding min and max markers on the
                // left do not overlap.
                if (screenYL == tempYL)
                {
                    screenYL = GeometryInfo.ZPtoYS(this.GetZByValue(DrawingObject.LeftResultList, maxValueL, true));
                }
                else
                {
                    screenYL = tempYL;
                }

                Canvas.SetLeft(MaxOnFigL, screenXL - MaxOnFigL.Width / 2);
                Canvas.SetTop(MaxOnFigL, screenYL - MaxOnFigL.Height / 2);

                if (_currentGraphicOptions.DrawGraphMinMax || _isEdit)
                {
                    Canvas.SetLeft(this.MaxToolTipL, Canvas.GetLeft(this.MaxOnFigL) + 10);
                    Canvas.SetTop(this.MaxToolTipL, Canvas.GetTop(this.MaxOnFigL) + 10);
                }

            }
        }


        /// <summary>
        /// Returns the Z of the first entry whose Value equals value, scanning from the front or,
        /// with fromEnd, from index Count-1 down to 0 (the loop stops when j reaches -1). An empty
        /// list or no match returns 0. Matching uses exact ==, so value must be one taken from the
        /// list itself, such as its min or max.
        /// </summary>
        private double GetZByValue(List<ZValuePair> list, double value, bool fromEnd = false)
        {
            if (list.Count > 0)
            {
                int i = 0;
                int endIndex = list.Count - 1;
                int step = 1;
                if (fromEnd)
                {
                    i = endIndex;
                    endIndex = 0;
                    step = -1;
                }
                for (int j = i; j != endIndex + step; j += step)
                {
                    if (list[j].Value == value)
                    {
                        return list[j].Z;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Hover handlers are attached only in edit mode without permanent min/max display. The
        /// tooltips they toggle exist by then, because edit mode creates all four in the
        /// constructor.
        /// </summary>
        protected void MouseEnterMaxR(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.MaxToolTipR.Visibility = Visibility.Visible;
        }
        protected void MouseLeaveMaxR(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.MaxToolTipR.Visibility = Visibility.Hidden;
        }
        protected void MouseEnterMinR(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.MinToolTipR.Visibility = Visibility.Visible;
        }
        protected void MouseLeaveMinR(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.MinToolTipR.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Left handlers are attached only where the left markers are built, in the constructor or
        /// in DrawMaxMinOnFig.
        /// </summary>
        protected void MouseEnterMaxL(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.MaxToolTipL.Visibility = Visibility.Visible;
        }
        protected void MouseLeaveMaxL(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.MaxToolTipL.Visibility = Visibility.Hidden;
        }
        protected void MouseEnterMinL(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.MinToolTipL.Visibility = Visibility.Visible;
        }
        protected void MouseLeaveMinL(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.MinToolTipL.Visibility = Visibility.Hidden;
        }




        // tool for find resultZpair
        protected void MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Only the vertical position is used: it is converted to a model elevation and both
            // lists are interpolated at that elevation, wherever the pointer is horizontally.
            Point screenPoint = Mouse.GetPosition(Canvas);
            double yModel = this.GeometryInfo.YStoZP(screenPoint.Y);

            this.nearestLeftZValuePair = GetNearestZPairFromLeftResults(yModel);
            this.nearestRightZValuePair = GetNearestZPairFromRightResults(yModel);

            // Moves the crosshair to the new pairs; a side with fewer than two entries gets null
            // and stays where it is.
            RecalculateTarget();
        }

        /// <summary>
        /// Double mouse click and window show
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">MouseButtonEventArgs</param>
        protected void MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Opens the table only on a left-button double-click while the application is in
            // selection state. ShowDialog blocks until the window is closed.
            if (e.ClickCount == 2 && e.LeftButton == MouseButtonState.Pressed && ServiceLocator.ApplicationService.State == Service.Core.Impl.StateEnum.SELECTION && DrawingObject != null)
            {
                // Get all values fot the view
                string name = DrawingObject.Name;
                string uom = DrawingObject.Uom;
                Wall wall = DrawingObject.Wall;
                bool isDisplacement = DrawingObject is ResultDisplacementsDO;
                bool isCaverMomentCapacityDO = DrawingObject is ResultCaverMomentCapacityDO;

                ResultsTableView view = new ResultsTableView(wall,
                                name,
                                uom,
                                DrawingObject.LeftResultList,
                                DrawingObject.RightResultList,
                                isDisplacement,
                                isCaverMomentCapacityDO
                                );
                view.ShowDialog();
            }
        }

        /// <summary>
        /// For each side with a non-null nearest pair, draws a dashed horizontal line from the Z
        /// axis to the value point, a dashed vertical line from just above the top of the result
        /// range down to the point, a circle on the point, arrowheads and value labels. It needs
        /// the shapes from CreateTarget, which exist only on editable, non-printable graphs.
        /// </summary>
        public void MoveReferenceAxis()
        {
            // A flag of -1 mirrors left values, including the MinX start point, to match the
            // inverted left markers in DrawMaxMinOnFig.
            int flag = invertLeftResults ? -1 : 1;
            if (nearestLeftZValuePair != null)
            {
                // Model X is the wall's X plus DeltaX plus the value times ValueToXFactor. The t
                // point is the start at MinX and the top of the result range; the n point is the
                // interpolated point. Wall X 5, DeltaX 2, factor 0.1 and value 30 give model X 10
                // on the right, or 4 on the left when inverted.
                var modelPointXZt = new PointXZ(DrawingObject.Wall.X.Value.Value + ViewInfo.DeltaX + flag * ViewInfo.ValueToXFactor * ResultAxisX.MinX, DrawingObject.MinMaxZ.Max);
                var modelPointXZn = new PointXZ(DrawingObject.Wall.X.Value.Value + ViewInfo.DeltaX + flag * ViewInfo.ValueToXFactor * nearestLeftZValuePair.Value, nearestLeftZValuePair.Z);
                var screenPointXZt = GeometryInfo.PointXZPtoPointS(modelPointXZt);
                var screenPointXZn = GeometryInfo.PointXZPtoPointS(modelPointXZn);
                // The horizontal line starts DistanceFromAxisS left of t, which puts it on the Z
                // axis, and ends at the point's screen X.
                ReferenceAxisXLine.X1 = screenPointXZt.X - DistanceFromAxisS;
                ReferenceAxisXLine.X2 = screenPointXZn.X;
                ReferenceAxisXLine.Y1 = screenPointXZn.Y;
                ReferenceAxisXLine.Y2 = screenPointXZn.Y;

                // The vertical line starts DistanceFromAxisS above the top of the result range.
                ReferenceAxisYLineL.Y1 = screenPointXZt.Y - DistanceFromAxisS;
                ReferenceAxisYLineL.Y2 = screenPointXZn.Y;
                ReferenceAxisYLineL.X1 = screenPointXZn.X;
                ReferenceAxisYLineL.X2 = screenPointXZn.X;

                LabelX.Content = NumericUtils.PrintFormat(nearestLeftZValuePair.Z);
                LabelYL.Content = NumericUtils.PrintFormat(nearestLeftZValuePair.Value);

                // Centres the left circle on the interpolated point.
                Canvas.SetTop(CircleL, screenPointXZn.Y - CircleR.Height / 2);
                Canvas.SetLeft(CircleL, screenPointXZn.X - CircleR.Width / 2);

                Canvas.SetTop(ArrowX, screenPointXZn.Y);
                Canvas.SetLeft(ArrowX, screenPointXZt.X - DistanceFromAxisS);
                Canvas.SetLeft(ArrowYL, screenPointXZn.X);
                Canvas.SetTop(ArrowYL, screenPointXZt.Y - DistanceFromAxisS);

                // LabelX is rotated -90 degrees, so its ActualWidth measures its vertical extent;
                // it sits 2.5 gaps left of the plot edge.
                Canvas.SetTop(LabelX, screenPointXZn.Y + LabelX.ActualWidth / 2);
                Canvas.SetLeft(LabelX, screenPointXZt.X - 2.5 * DistanceFromAxisS);
                Canvas.SetLeft(LabelYL, screenPointXZn.X - LabelYL.ActualWidth / 2);
                Canvas.SetTop(LabelYL, screenPointXZt.Y - DistanceFromAxisS);


            }
            // The right side runs second and shares ReferenceAxisXLine, ArrowX and LabelX with the
            // left, so when both pairs are set those three show the right side's point.
            if (nearestRightZValuePair != null)
            {
                var modelPointXZt = new PointXZ(DrawingObject.Wall.X.Value.Value + ViewInfo.DeltaX + ViewInfo.ValueToXFactor * ResultAxisX.MinX, DrawingObject.MinMaxZ.Max);
                var modelPointXZn = new PointXZ(DrawingObject.Wall.X.Value.Value + ViewInfo.DeltaX + ViewInfo.ValueToXFactor * nearestRightZValuePair.Value, nearestRightZValuePair.Z);
                var screenPointXZt = GeometryInfo.PointXZPtoPointS(modelPointXZt);
                var screenPointXZn = GeometryInfo.PointXZPtoPointS(modelPointXZn);
                ReferenceAxisXLine.X1 = screenPointXZt.X - DistanceFromAxisS;
                ReferenceAxisXLine.X2 = screenPointXZn.X;
                ReferenceAxisXLine.Y1 = screenPointXZn.Y;
                ReferenceAxisXLine.Y2 = screenPointXZn.Y;

                ReferenceAxisYLineR.Y1 = screenPointXZt.Y - DistanceFromAxisS;
                ReferenceAxisYLineR.Y2 = screenPointXZn.Y;
                ReferenceAxisYLineR.X1 = screenPointXZn.X;
                ReferenceAxisYLineR.X2 = screenPointXZn.X;

                LabelX.Content = NumericUtils.PrintFormat(nearestRightZValuePair.Z);
                LabelYR.Content = NumericUtils.PrintFormat(nearestRightZValuePair.Value);

                Canvas.SetTop(CircleR, screenPointXZn.Y - CircleR.Height / 2);
                Canvas.SetLeft(CircleR, screenPointXZn.X - CircleR.Width / 2);

                Canvas.SetTop(ArrowX, screenPointXZn.Y);
                Canvas.SetLeft(ArrowX, screenPointXZt.X - DistanceFromAxisS);
                Canvas.SetLeft(ArrowYR, screenPointXZn.X);
                Canvas.SetTop(ArrowYR, screenPointXZt.Y - DistanceFromAxisS);

                Canvas.SetTop(LabelX, screenPointXZn.Y + LabelX.ActualWidth / 2);
                Canvas.SetLeft(LabelX, screenPointXZt.X - 2.5 * DistanceFromAxisS);
                Canvas.SetLeft(LabelYR, screenPointXZn.X - LabelYR.ActualWidth / 2);
                Canvas.SetTop(LabelYR, screenPointXZt.Y - DistanceFromAxisS);
            }
        }


        /// <summary>
        /// Both sides use the one interpolator, on their own list.
        /// </summary>
        private ZValuePair? GetNearestZPairFromLeftResults(double elevation)
        {
            return GetValueOnResultsByMouse(DrawingObject.LeftResultList, elevation);
        }
        private ZValuePair? GetNearestZPairFromRightResults(double elevation)
        {
            return GetValueOnResultsByMouse(DrawingObject.RightResultList, elevation);
        }
        /// <summary>
        /// Linearly interpolates the result value at an elevation, reading the list as ordered from
        /// the highest Z at index 0 to the lowest at the end. Above the first entry it returns the
        /// first value and below the last entry the last value; a null list or fewer than two
        /// entries returns null. The returned pair is built from the input elevation and the value.
        /// </summary>
        public ZValuePair? GetValueOnResultsByMouse(List<ZValuePair> results, double yModel)
        {
            double z = yModel;
            double v = 0;

            if (results != null && results.Count > 1)
            {
                if (z >= results[0].Z) v = results[0].Value;
                else if (z < results[results.Count - 1].Z) v = results[results.Count - 1].Value;
                else
                {
                    for (int i = 0; i < results.Count - 1; i++)
                    {
                        double v1 = results[i].Value;
                        double v2 = results[i + 1].Value;
                        double z1 = results[i].Z;
                        double z2 = results[i + 1].Z;
                        // The bracket is z1 > z >= z2. The loop does not stop at a match, so if
                        // elevations repeat, the last bracketing pair decides the value.
                        if (z < z1 && z >= z2)
                        {
                            var zDif = z1 - z2;
                            // Entries closer than 0.0001 in Z, such as a jump in the diagram, take
                            // the upper value rather than dividing by a near-zero gap.
                            if (zDif < 0.0001)
                            {
                                //point is min or max
                                v = v1;
                            }
                            else
                            {
                                var vDif = v1 - v2;
                                // For example, z1 0 with v1 10, z2 -2 with v2 20 and z -0.5 give
                                // 20 + 1.5 × (-10 / 2) = 12.5.
                                v = v2 + (z - z2) * (vDif / zDif);
                            }
                        }
                    }
                }

                return new ZValuePair(z, v);
            }
            return null;
        }


        /// <summary>
        /// Builds the crosshair shapes once and puts them in TargetCanvas. Lines start as
        /// zero-length stubs, and each arrow is a small triangle with its tip at the origin,
        /// pointing right for X and down for Y, so that SetLeft and SetTop in MoveReferenceAxis
        /// place the tip exactly.
        /// </summary>
        private void CreateTarget()
        {
            TargetCanvas = new Canvas();

            Ellipse circleR = new Ellipse();
            circleR.Width = 8;
            circleR.Height = 8;
            circleR.Stroke = Brushes.DarkGray;
            circleR.StrokeThickness = 1;
            CircleR = circleR;

            Ellipse circleL = new Ellipse();
            circleL.Width = 8;
            circleL.Height = 8;
            circleL.Stroke = Brushes.DarkGray;
            circleL.StrokeThickness = 1;
            CircleL = circleL;

            Polygon arrowX = new Polygon();
            arrowX.Stroke = Brushes.DarkGray;
            arrowX.Points = new PointCollection(new List<Point>() { new Point(-6, -3), new Point(0, 0), new Point(-6, 3) });
            arrowX.Fill = new SolidColorBrush(Colors.DarkGray);
            ArrowX = arrowX;
            Polygon arrowYR = new Polygon();
            arrowYR.Stroke = Brushes.DarkGray;
            arrowYR.Points = new PointCollection(new List<Point>() { new Point(-3, -6), new Point(0, 0), new Point(3, -6) });
            arrowYR.Fill = new SolidColorBrush(Colors.DarkGray);
            ArrowYR = arrowYR;
            Polygon arrowYL = new Polygon();
            arrowYL.Stroke = Brushes.DarkGray;
            arrowYL.Points = new PointCollection(new List<Point>() { new Point(-3, -6), new Point(0, 0), new Point(3, -6) });
            arrowYL.Fill = new SolidColorBrush(Colors.DarkGray);
            ArrowYL = arrowYL;

            Label labelX = new Label();
            FontManager.ApplyResultGridFont(labelX);
            labelX.Foreground = Brushes.Black;
            // Rotated so the elevation label reads along the vertical axis.
            labelX.RenderTransform = new RotateTransform(-90);
            LabelX = labelX;
            Label labelYR = new Label();
            FontManager.ApplyResultGridFont(labelYR);
            labelYR.Foreground = Brushes.Black;
            LabelYR = labelYR;
            Label labelYL = new Label();
            FontManager.ApplyResultGridFont(labelYL);
            labelYL.Foreground = Brushes.Black;
            LabelYL = labelYL;

            Line lineX = new Line();
            lineX.Stroke = Brushes.DarkGray;
            lineX.StrokeThickness = 1;
            // Dash pattern of 10 on and 2 off, measured in stroke widths.
            lineX.StrokeDashArray = new DoubleCollection(new List<double> { 10, 2 });
            lineX.X1 = 0;
            lineX.Y1 = 5;
            lineX.X2 = 0;
            lineX.Y2 = 5;
            ReferenceAxisXLine = lineX;
            Line lineYR = new Line();
            lineYR.Stroke = Brushes.DarkGray;
            lineYR.StrokeThickness = 1;
            lineYR.StrokeDashArray = new DoubleCollection(new List<double> { 10, 2 });
            lineYR.X1 = 5;
            lineYR.Y1 = 0;
            lineYR.X2 = 5;
            lineYR.Y2 = 0;
            ReferenceAxisYLineR = lineYR;
            Line lineYL = new Line();
            lineYL.Stroke = Brushes.DarkGray;
            lineYL.StrokeThickness = 1;
            lineYL.StrokeDashArray = new DoubleCollection(new List<double> { 10, 2 });
            lineYL.X1 = 5;
            lineYL.Y1 = 0;
            lineYL.X2 = 5;
            lineYL.Y2 = 0;
            ReferenceAxisYLineL = lineYL;

            // With hit testing off, the arrows, labels and dashed lines do not block MouseMove on
            // the sensitive canvas beneath them, which would otherwise stop updating while the
            // pointer was over them.
            ArrowX.IsHitTestVisible = false;
            ArrowYR.IsHitTestVisible = false;
            ArrowYL.IsHitTestVisible = false;
            LabelX.IsHitTestVisible = false;
            LabelYR.IsHitTestVisible = false;
            LabelYL.IsHitTestVisible = false;
            ReferenceAxisXLine.IsHitTestVisible = false;
            ReferenceAxisYLineR.IsHitTestVisible = false;
            ReferenceAxisYLineL.IsHitTestVisible = false;

            TargetCanvas.Children.Add(ReferenceAxisXLine);
            TargetCanvas.Children.Add(ReferenceAxisYLineR);
            TargetCanvas.Children.Add(CircleR);
            TargetCanvas.Children.Add(ArrowX);
            TargetCanvas.Children.Add(ArrowYR);
            TargetCanvas.Children.Add(LabelX);
            TargetCanvas.Children.Add(LabelYR);
            // Left shapes join TargetCanvas only when a left list exists; MoveReferenceAxis
            // updates them whenever the left pair is non-null.
            if (DrawingObject.LeftResultList != null)
            {
                TargetCanvas.Children.Add(ReferenceAxisYLineL);
                TargetCanvas.Children.Add(CircleL);
                TargetCanvas.Children.Add(ArrowYL);
                TargetCanvas.Children.Add(LabelYL);
            }
        }
        /// <summary>
        /// Shared by the mouse-move path and Recalculate, so both reposition the crosshair in the
        /// same way.
        /// </summary>
        private void RecalculateTarget()
        {
            MoveReferenceAxis();
        }
    }
}
