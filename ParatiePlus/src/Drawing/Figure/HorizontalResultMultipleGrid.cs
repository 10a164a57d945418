/*
 * Builds and positions a WPF overlay on a Canvas for a horizontal diagram of several result
 * curves. The overlay has an X axis with ticks and labels, a light grey grid, min/max markers with
 * tooltips for the top (left) and bottom (right) result lists and, in edit mode, a target that
 * follows the mouse. The constructor creates every shape once, sizes the lists from the X range
 * and the Z step, adds them to the canvas and then calls Recalculate. Recalculate and the Draw
 * methods only move shapes that already exist, so they can run again after the geometry changes.
 * Mouse moves on a transparent layer are turned into a model X, the nearest interpolated value is
 * found on each side, and the dashed reference lines, arrows and labels are moved there.
 */
using OxyPlot;
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatiePlus.TransferObject;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;


namespace ParatiePlus.Drawing.Figure
{
	/// <summary>
	/// Positions are worked out through GeometryInfo: results of XPtoXS and ZPtoYS go straight into
	/// Line coordinates and Canvas.SetLeft/SetTop, and XStoXP is applied to a mouse position taken
	/// on the canvas.
	/// </summary>
	public class HorizontalResultMultipleGrid
	{
		#region Variable members of the class
		private GeometryInfo GeometryInfo;
        private Canvas Canvas;
        /// <summary>
        /// MinX and MaxX are copied from it once in the constructor, so later changes there do not
        /// reach this grid's X range; only SegmentStepZ is read again on each redraw.
        /// </summary>
        public ResultMultipleAxisZ ResultAxisZ { get; set; }
        /// <summary>
        /// Supplies the value range (MinMaxValues), the two result lists and GetZPOnView, which
        /// every Draw method uses to turn a value into a vertical position.
        /// </summary>
        private ResultBaseMultipleHorizontalDO DrawingObject;
        private string Name = "";
        private string Uom = "";

        private List<Brush> LegendBrushes;
        private ParatieHorizontalResultViewInfo ViewInfo;
        /// <summary>
        /// The target parts from CircleR to LabelYL are created only by CreateTarget, so they exist
        /// only when the interactive layer was built; MoveReferenceAxis touches them only after a
        /// mouse move has set a nearest pair.
        /// </summary>
        private Ellipse CircleR;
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
        /// Holds the target parts and is added after ShowResultValues, so it is drawn above the
        /// mouse layer.
        /// </summary>
        private Canvas TargetCanvas; 

        /// <summary>
        /// Its Background has alpha 0 rather than no brush, so WPF hit-tests it and it receives
        /// MouseMove over its whole area.
        /// </summary>
        private Canvas ShowResultValues;
        /// <summary>
        /// Both nearest pairs stay null until the first MouseMove; while null, MoveReferenceAxis
        /// skips that side.
        /// </summary>
        private CoordinateValuePair nearestTopXValuePair;
        private CoordinateValuePair nearestBottomXValuePair;
        /// <summary>
        /// R tooltips and markers belong to ResultListBottom, L ones to ResultListTop.
        /// </summary>
        private ResultMinMaxToolTip MaxToolTipR;
        private ResultMinMaxToolTip MinToolTipR;
        private ResultMinMaxToolTip MaxToolTipL;
        private ResultMinMaxToolTip MinToolTipL;
        private Ellipse MaxOnFigR;
        private Ellipse MinOnFigR;
        private Ellipse MaxOnFigL;
        private Ellipse MinOnFigL;
        /// <summary>
        /// Offset in canvas units between the line where the Max value is mapped and the X axis;
        /// the axis, its ticks and the reference lines are shifted up by it.
        /// </summary>
        private double DistanceFromAxisS = 16;
        private Line AxisX;
        /// <summary>
        /// Tick marks, filled by index in the order DrawAxisXSegmentList walks the X values.
        /// </summary>
        private List<Line> AxisXSegmentList;
        /// <summary>
        /// Vertical grid slots are created first and horizontal slots after them; DrawGridList
        /// fills them by a single running index.
        /// </summary>
        private List<Line> GridList;
        private TextBlock AxisXTextMin;
        private TextBlock AxisXTextMax;
        private TextBlock AxisXText0;
        /// <summary>
        /// MinZ and MaxZ are the floored and ceiled value range, used only to decide whether the
        /// "0" label goes on the canvas.
        /// </summary>
        private double MinX, MaxX, MinZ, MaxZ;
        /// <summary>
        /// Distance between X ticks and vertical grid lines in X units.
        /// </summary>
        private double SegmentStepX;
        private double _conversionFactor;

        private GraphicOptions _currentGraphicOptions;
        private bool _isEdit;
        #endregion

        #region Constructor
        /// <summary>
        /// Needs ResultAxisZ to be built before MinX and MaxX are read, because both come from it.
        /// The options tested here with | (on plain bools it gives the same result as ||) must
        /// match the ones Recalculate tests, so that no Draw method runs on a list or shape that
        /// was never created.
        /// </summary>
        public HorizontalResultMultipleGrid(GeometryInfo geometryInfo, ParatieHorizontalResultViewInfo viewInfo, Canvas canvas, ResultBaseMultipleHorizontalDO drawingObject, string name, string uom, List<string> extraTitle, List<Brush> legendBrushes, bool isEnvelope, GraphicOptions graphicOptions, bool invertResults, bool isEdit)
        {
            this.GeometryInfo = geometryInfo;
            this.ViewInfo = viewInfo;
            this.Canvas = canvas;
            this.DrawingObject = drawingObject;
            this.Name = name;
            this.Uom = uom;
            this._currentGraphicOptions = graphicOptions;
            this._isEdit = isEdit;
            this.LegendBrushes = legendBrushes;
            _conversionFactor = ServiceLocator.ApplicationService.MeterUnitToCurrentUom.Value.Value;

            // Creating of the Z axes with result
            this.ResultAxisZ = new ResultMultipleAxisZ(geometryInfo, canvas, drawingObject, Name, Uom, extraTitle, legendBrushes, isEnvelope, graphicOptions, invertResults);
            
            // All four tooltips are always created, but they are added to the canvas only when
            // min/max is drawn or in edit mode.
            MaxToolTipR = new ResultMinMaxToolTip();
            MinToolTipR = new ResultMinMaxToolTip();
            MaxToolTipL = new ResultMinMaxToolTip();
            MinToolTipL = new ResultMinMaxToolTip();

            MinX = this.ResultAxisZ.MinX;
            MaxX = this.ResultAxisZ.MaxX;
            // Floor and Ceiling widen the range to whole numbers, e.g. values -0.4..3.2 give MinZ
            // -1 and MaxZ 4.
            MinZ = Math.Floor(this.DrawingObject.MinMaxValues.Min);
            MaxZ = Math.Ceiling(this.DrawingObject.MinMaxValues.Max);
            SegmentStepX = 1.0 * _conversionFactor;

            #region Set variable to Grid
            // AxisX, its ticks and the three text blocks exist only when this holds; otherwise
            // they stay null.
            if (graphicOptions.DrawGraphAxisZ | isEdit)
            {
	            this.AxisX = new Line();
	            this.AxisX.Stroke = Brushes.Black;
	            this.AxisX.StrokeThickness = 1;
	            this.Canvas.Children.Add(this.AxisX);
	            this.AxisXSegmentList = new List<Line>();
	            // Creates floor(range / step) + 2 ticks, one more than the count of whole steps in
	            // the range. Example: MinX 0, MaxX 10, step 1 runs count 0..11, 12 lines;
	            // DrawAxisXSegmentList then uses 11 of them (0..10), and the last keeps its
	            // default coordinates.
	            for (int count = 0; count <= Math.Abs(MaxX - MinX) / SegmentStepX + 1; count++)
	            {
	                Line l = new Line();
	                l.Stroke = Brushes.Black;
	                l.StrokeThickness = 1;
	                this.AxisXSegmentList.Add(l);
	                this.Canvas.Children.Add(l);
	            }
            }
            // GridList first gets one line per X step for the vertical grid, then the Z loop
            // below adds one per horizontal grid line.
            if (graphicOptions.DrawGraphGrid | isEdit)
            {
	            this.GridList = new List<Line>();
	            // Uses the same count formula as the ticks, so with MinX 0, MaxX 10 and step 1
	            // there are 12 vertical slots before the horizontal ones.
	            for (int count = 0; count <= Math.Abs(MaxX - MinX) / SegmentStepX + 1; count++)
	            {
	                Line l = new Line();
	                // Alpha 200 light grey; turning off hit testing keeps the grid from taking
	                // mouse events from elements below it.
	                l.Stroke = new SolidColorBrush(Color.FromArgb(200, 200, 200, 200));
	                l.StrokeThickness = 1;
	                l.IsHitTestVisible = false;
	                this.GridList.Add(l);
	                this.Canvas.Children.Add(l);
	            }
            }
            // Makes one horizontal grid line per Z step from Min up to and including Max, e.g.
            // Min 0, Max 10, step 2.5 gives 5 lines. The Draw methods use the same loop, so the
            // counts match.
            double minZ = this.DrawingObject.MinMaxValues.Min;
            // SegmentStepZ must be positive, or this loop never ends; it runs even when the grid
            // is off, but then adds nothing.
            while (minZ <= this.DrawingObject.MinMaxValues.Max)
            {
                if (graphicOptions.DrawGraphGrid | isEdit)
                {
	                Line l = new Line();
	                l.Stroke = new SolidColorBrush(Color.FromArgb(200, 200, 200, 200));
	                l.StrokeThickness = 1;
	                l.IsHitTestVisible = false;
	                this.GridList.Add(l);
	                this.Canvas.Children.Add(l);
                }
                minZ += this.ResultAxisZ.SegmentStepZ;
            }
            if (graphicOptions.DrawGraphAxisZ | isEdit)
            {
	            this.AxisXTextMin = new TextBlock();
	            this.AxisXTextMax = new TextBlock();
	            this.AxisXText0 = new TextBlock();
                // Right alignment with a MinWidth of 30 lets DrawAxisXText shift each label left
                // by its width, so the label ends at its tick.
                FontManager.ApplyFontForResultsGrid(this.AxisXTextMin);
                FontManager.ApplyFontForResultsGrid(this.AxisXTextMax);
                FontManager.ApplyFontForResultsGrid(this.AxisXText0);
	            this.AxisXTextMin.Text = NumericUtils.PrintFormat(this.MinX);
	            this.AxisXTextMax.Text = NumericUtils.PrintFormat(this.MaxX);
	            this.AxisXText0.Text = "0";
	            this.AxisXTextMin.TextAlignment = TextAlignment.Right;
	            this.AxisXTextMax.TextAlignment = TextAlignment.Right;
	            this.AxisXText0.TextAlignment = TextAlignment.Right;
	            this.AxisXTextMin.MinWidth = 30;
	            this.AxisXTextMax.MinWidth = 30;
	            this.AxisXText0.MinWidth = 30;
            }
            
            // Each marker is an 8 by 8 circle in half-transparent red. DrawMaxMinOnFig centres it
            // by subtracting 4 from the point it marks.
            this.MaxOnFigR = new Ellipse();
            this.MaxOnFigR.Width = 8;
            this.MaxOnFigR.Height = 8;
            this.MaxOnFigR.Stroke = Brushes.DarkGray;
            this.MaxOnFigR.StrokeThickness = 1;
            this.MaxOnFigR.Fill = new SolidColorBrush(Color.FromArgb(128, 255, 0, 0));

            // In edit mode without DrawGraphMinMax, hover handlers are attached to show the
            // tooltip on demand. Otherwise the marker is set Visible, which is also the default
            // for a new Ellipse.
            if (graphicOptions.DrawGraphMinMax | isEdit)
            {
                if (isEdit && !graphicOptions.DrawGraphMinMax)
                {
                    this.MaxOnFigR.MouseEnter += MouseEnterMaxR;
                    this.MaxOnFigR.MouseLeave += MouseLeaveMaxR;
                }
                else
                    this.MaxOnFigR.Visibility = Visibility.Visible;
            }

            this.MinOnFigR = new Ellipse();
            this.MinOnFigR.Width = 8;
            this.MinOnFigR.Height = 8;
            this.MinOnFigR.Stroke = Brushes.DarkGray;
            this.MinOnFigR.StrokeThickness = 1;
            this.MinOnFigR.Fill = new SolidColorBrush(Color.FromArgb(128, 255, 0, 0));

            if (graphicOptions.DrawGraphMinMax | isEdit)
            {
                if (isEdit && !graphicOptions.DrawGraphMinMax)
                {
                    this.MinOnFigR.MouseEnter += MouseEnterMinR;
                    this.MinOnFigR.MouseLeave += MouseLeaveMinR;
                }
                else
                    this.MinOnFigR.Visibility = Visibility.Visible;
            }
            
            this.MaxOnFigL = new Ellipse();
            this.MaxOnFigL.Width = 8;
            this.MaxOnFigL.Height = 8;
            this.MaxOnFigL.Stroke = Brushes.DarkGray;
            this.MaxOnFigL.StrokeThickness = 1;
            this.MaxOnFigL.Fill = new SolidColorBrush(Color.FromArgb(128, 255, 0, 0));

            if (graphicOptions.DrawGraphMinMax | isEdit)
            {
                if (isEdit && !graphicOptions.DrawGraphMinMax)
                {
                    this.MaxOnFigL.MouseEnter += MouseEnterMaxL;
                    this.MaxOnFigL.MouseLeave += MouseLeaveMaxL;
                }
                else
                    this.MaxOnFigL.Visibility = Visibility.Visible;
            }

            this.MinOnFigL = new Ellipse();
            this.MinOnFigL.Width = 8;
            this.MinOnFigL.Height = 8;
            this.MinOnFigL.Stroke = Brushes.DarkGray;
            this.MinOnFigL.StrokeThickness = 1;
            this.MinOnFigL.Fill = new SolidColorBrush(Color.FromArgb(128, 255, 0, 0));

            if (graphicOptions.DrawGraphMinMax | isEdit)
            {
                if (isEdit && !graphicOptions.DrawGraphMinMax)
                {
                    this.MinOnFigL.MouseEnter += MouseEnterMinL;
                    this.MinOnFigL.MouseLeave += MouseLeaveMinL;
                }
                else
                    this.MinOnFigL.Visibility = Visibility.Visible;
            }

            if (graphicOptions.DrawGraphAxisZ | isEdit)
            {
	            this.Canvas.Children.Add(this.AxisXTextMin);
	            this.Canvas.Children.Add(this.AxisXTextMax);
	            
	            // The "0" label is added only when MinZ..MaxZ contains zero. DrawAxisXText still
	            // positions it when it is not on the canvas.
	            if (MaxZ >= 0 && MinZ <= 0)
	            {
		            this.Canvas.Children.Add(this.AxisXText0);
	            }
            }

            // The interactive layer needs a non-printable graph, at most one curve in each list,
            // and edit mode. ShowResultValues is added before TargetCanvas so the target is drawn
            // above it.
            if (!graphicOptions.IsGraphAPrintableVersion && drawingObject.ResultListTop.Count <= 1 && drawingObject.ResultListBottom.Count <= 1 )
            {
                if (isEdit)
                {
                    ShowResultValues = new Canvas();
                    this.ShowResultValues.Background = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));
                    this.ShowResultValues.MouseMove += this.MouseMove;
                    this.ShowResultValues.MouseDown += this.MouseDown;
                    this.Canvas.Children.Add(this.ShowResultValues);
                    CreateTarget();
                    this.Canvas.Children.Add(TargetCanvas);
                }
            }
            
	        // The left markers are added only when ResultListTop exists, the right markers only
	        // when ResultListBottom exists.
	        if (this.DrawingObject.ResultListTop != null)
	        {
		        this.Canvas.Children.Add(MaxOnFigL);
		        this.Canvas.Children.Add(MinOnFigL);
		        if (graphicOptions.DrawGraphMinMax | isEdit) {
			        this.Canvas.Children.Add(MaxToolTipL);
			        this.Canvas.Children.Add(MinToolTipL);
		        }
	        }
	        if (this.DrawingObject.ResultListBottom != null)
	        {
		        this.Canvas.Children.Add(MaxOnFigR);
		        this.Canvas.Children.Add(MinOnFigR);
		        if (graphicOptions.DrawGraphMinMax | isEdit) {
			        this.Canvas.Children.Add(MaxToolTipR);
			        this.Canvas.Children.Add(MinToolTipR);
		        }
	        }
            #endregion
            // Places every shape created above; without this call they all stay at their default
            // coordinates.
            Recalculate();
        }
        #endregion
        
        #region Public Methods
        /// <summary>
        /// Runs the Z axis first so it is laid out before the grid reads SegmentStepZ from it. Each
        /// group is redrawn under the same condition that created it in the constructor. The
        /// markers are always positioned, and the target is updated only in edit mode on a
        /// non-printable graph.
        /// </summary>
        public void Recalculate()
        {
            this.ResultAxisZ.Recalculate();
            if(_currentGraphicOptions.DrawGraphAxisZ || _isEdit)
            {
	            this.DrawAxisX();
	            this.DrawAxisXSegmentList();
            }
            if(_currentGraphicOptions.DrawGraphGrid || _isEdit)
	            this.DrawGridList();
            if(_currentGraphicOptions.DrawGraphAxisZ || _isEdit)
	            this.DrawAxisXText();
            
            this.DrawMaxMinOnFig();
            if (!_currentGraphicOptions.IsGraphAPrintableVersion)
            {
                if (_isEdit)
                {
                    this.DrawSensitiveArea();
                    // When CreateTarget did not run, the nearest pairs are still null, so this
                    // call changes nothing.
                    this.RecalculateTarget();
                }
            }
        }

        /// <summary>
        /// Only the Z axis is torn down; the lines, labels and markers of this grid stay on the
        /// canvas.
        /// </summary>
        public void Destroy()
        {
            this.ResultAxisZ.Destroy();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Draws the axis from MinX to MaxX, DistanceFromAxisS (16) canvas units above the line
        /// where the Max value of the drawing object is mapped; lower canvas Y is higher on screen.
        /// </summary>
        private void DrawAxisX()
        {
            double z = this.DrawingObject.MinMaxValues.Max;

            this.AxisX.X1 = GeometryInfo.XPtoXS(MinX);
            this.AxisX.Y1 = GeometryInfo.ZPtoYS(this.DrawingObject.ViewInfo.DeltaZ + this.DrawingObject.GetZPOnView(z)) - DistanceFromAxisS;
            this.AxisX.X2 = GeometryInfo.XPtoXS(MaxX);
            this.AxisX.Y2 = this.AxisX.Y1;
        }

        /// <summary>
        /// Ticks start at 0 when 0 lies in the X range, otherwise at the floor of the midpoint, so
        /// they sit on whole steps from that origin. The method goes up to MaxX inclusive, then
        /// down from one step below the start to MinX. Example: MinX -2.5, MaxX 3, step 1 gives 0,
        /// 1, 2, 3, then -1, -2, which is six ticks at indices 0..5.
        /// </summary>
        private void DrawAxisXSegmentList()
        {
            double x = 0;
            if(MaxX < x || MinX > x)
            {
	            x = Math.Floor(MinX + (MaxX-MinX)/2);
            }
            double startX = x;
            int index = 0;
            while (x <= MaxX)
            {
                DrawAxisXSegment(x, index);
                index++;
	            x += SegmentStepX;
            }
            x = startX - SegmentStepX;
            while (x >= MinX)
            {
                DrawAxisXSegment(x, index);
                index++;
                x -= SegmentStepX;

            }
        }

        /// <summary>
        /// Ticks at 0, MinX or MaxX are 10 long and others 4, hanging down from the axis line. The
        /// double comparison is exact, so MinX and MaxX get a long tick only when the stepping
        /// lands on them exactly. Indices past the end of the list are ignored.
        /// </summary>
        private void DrawAxisXSegment(double x, int i)
        {
            double z = this.DrawingObject.MinMaxValues.Max;
            if (i < this.AxisXSegmentList.Count)
            {
                double height;
                if (x == 0 || x == MinX || x == MaxX)
                {
                    height = 10;
                }
                else
                {
                    height = 4;
                }
                this.AxisXSegmentList[i].X1 = GeometryInfo.XPtoXS(x);
                this.AxisXSegmentList[i].X2 = this.AxisXSegmentList[i].X1;
                this.AxisXSegmentList[i].Y1 = GeometryInfo.ZPtoYS(this.DrawingObject.ViewInfo.DeltaZ + this.DrawingObject.GetZPOnView(z)) - DistanceFromAxisS;
                this.AxisXSegmentList[i].Y2 = this.AxisXSegmentList[i].Y1 + height;
                i++;
            }
        }

        /// <summary>
        /// Sizes the transparent mouse layer to cover MinX..MaxX horizontally and the span between
        /// the Min and Max mappings vertically; Math.Abs keeps the height positive whichever way
        /// the mapping runs. Its top is placed at the Max mapping. Nothing happens when the layer
        /// was not built.
        /// </summary>
        private void DrawSensitiveArea()
        {
            double topY = this.DrawingObject.GetZPOnView(this.DrawingObject.MinMaxValues.Min);
            double bottomY = this.DrawingObject.GetZPOnView(this.DrawingObject.MinMaxValues.Max);
            double referenceY = bottomY;

            if (this.ShowResultValues != null)
            {
                this.ShowResultValues.Width = GeometryInfo.XPtoXS(MaxX) - GeometryInfo.XPtoXS(MinX);
	            this.ShowResultValues.Height = Math.Abs(GeometryInfo.ZPtoYS(bottomY) - GeometryInfo.ZPtoYS(topY));
	            Canvas.SetLeft(ShowResultValues, GeometryInfo.XPtoXS(MinX));
	            Canvas.SetTop(ShowResultValues, GeometryInfo.ZPtoYS(referenceY + ViewInfo.DeltaZ));
            }
        }

        /// <summary>
        /// Vertical lines use the same origin as the ticks, but the upward loop stops before MaxX
        /// and the downward loop starts again at startX, so the origin is drawn twice. Example:
        /// MinX 0, MaxX 10, step 1 draws 0..9 and then 0, which fills indices 0..10. The horizontal
        /// lines then take the next indices, counted from the lines actually drawn rather than from
        /// the slots created.
        /// </summary>
        private void DrawGridList()
        {
            int index = 0;
            double x = 0;
            if(MaxX < x || MinX > x)
            {
	            x = Math.Floor(MinX + (MaxX-MinX)/2);
            }
            double startX = x;
            while (x < MaxX)
            {
                DrawGridVerticalLine(x, index);
                index++;
	            x += SegmentStepX;
            }
            x = startX;
            while (x >= MinX)
            {
                DrawGridVerticalLine(x, index);
                index++;
                x -= SegmentStepX;
            }

            double z = this.DrawingObject.MinMaxValues.Min;

            while (z <= this.DrawingObject.MinMaxValues.Max)
            {
                DrawGridHorizontalLine(z, index);
                index++;
                z += this.ResultAxisZ.SegmentStepZ;
            }
        }

        /// <summary>
        /// Each vertical line spans from the Min mapping to the Max mapping at X; an index beyond
        /// GridList is skipped.
        /// </summary>
        private void DrawGridVerticalLine(double x, int i)
        {
            if (i < this.GridList.Count) {
	            this.GridList[i].X1 = GeometryInfo.XPtoXS(x);
	            this.GridList[i].X2 = this.GridList[i].X1;
	            this.GridList[i].Y1 = GeometryInfo.ZPtoYS(this.DrawingObject.ViewInfo.DeltaZ + this.DrawingObject.GetZPOnView(this.DrawingObject.MinMaxValues.Min));
	            this.GridList[i].Y2 = GeometryInfo.ZPtoYS(this.DrawingObject.ViewInfo.DeltaZ + this.DrawingObject.GetZPOnView(this.DrawingObject.MinMaxValues.Max));
	            i++;
            }
        }

        /// <summary>
        /// Each horizontal line runs from MinX to MaxX at the height where value z is mapped.
        /// </summary>
        private void DrawGridHorizontalLine(double z, int i)
        {
            if (i < this.GridList.Count)
            {
                this.GridList[i].X1 = GeometryInfo.XPtoXS(MinX);
                this.GridList[i].X2 = GeometryInfo.XPtoXS(MaxX);
                this.GridList[i].Y1 = GeometryInfo.ZPtoYS(this.DrawingObject.ViewInfo.DeltaZ + this.DrawingObject.GetZPOnView(z));
                this.GridList[i].Y2 = this.GridList[i].Y1;
                i++;
            }
        }

        /// <summary>
        /// ActualWidth is 0 until WPF has laid out a text block, so each one is measured and
        /// arranged by hand once to get a usable width. Each label's right edge is then put at its
        /// X. Its top is 30 units above the Max mapping, which is 14 units above the axis drawn 16
        /// above it.
        /// </summary>
        private void DrawAxisXText()
        {
	        if(AxisXTextMin.ActualWidth == 0)
	        {
		        AxisXTextMin.Measure(new System.Windows.Size(Double.PositiveInfinity, Double.PositiveInfinity));
		        AxisXTextMin.Arrange(new Rect(AxisXTextMin.DesiredSize));
	        }
	        if(AxisXTextMax.ActualWidth == 0)
	        {
		        AxisXTextMax.Measure(new System.Windows.Size(Double.PositiveInfinity, Double.PositiveInfinity));
		        AxisXTextMax.Arrange(new Rect(AxisXTextMax.DesiredSize));
	        }
	        if(AxisXText0.ActualWidth == 0)
	        {
		        AxisXText0.Measure(new System.Windows.Size(Double.PositiveInfinity, Double.PositiveInfinity));
		        AxisXText0.Arrange(new Rect(AxisXText0.DesiredSize));
	        }
	        
            Canvas.SetLeft(this.AxisXTextMin, GeometryInfo.XPtoXS(MinX) - (this.AxisXTextMin.ActualWidth));
            Canvas.SetLeft(this.AxisXTextMax, GeometryInfo.XPtoXS(MaxX) - (this.AxisXTextMax.ActualWidth));
            Canvas.SetLeft(this.AxisXText0, GeometryInfo.XPtoXS(0) - (this.AxisXText0.ActualWidth));
            double z = this.DrawingObject.MinMaxValues.Max;
            Canvas.SetTop(this.AxisXTextMin, GeometryInfo.ZPtoYS(this.DrawingObject.ViewInfo.DeltaZ + this.DrawingObject.GetZPOnView(z)) - 30);
            Canvas.SetTop(this.AxisXTextMax, GeometryInfo.ZPtoYS(this.DrawingObject.ViewInfo.DeltaZ + this.DrawingObject.GetZPOnView(z)) - 30);
            Canvas.SetTop(this.AxisXText0, GeometryInfo.ZPtoYS(this.DrawingObject.ViewInfo.DeltaZ + this.DrawingObject.GetZPOnView(z)) - 30);
        }

        /// <summary>
        /// Hides every marker and tooltip in edit mode without DrawGraphMinMax, or when either side
        /// has more than one curve; nothing in this method makes them visible again. On each
        /// non-empty side it takes the min and max of that side's values and finds their X with
        /// GetXByValue. The vertical position comes from the value itself through GetZPOnView plus
        /// DeltaZ.
        /// </summary>
        private void DrawMaxMinOnFig()
        {
            if (((_isEdit && !this._currentGraphicOptions.DrawGraphMinMax)) || this.DrawingObject.ResultListTop.Count > 1 || this.DrawingObject.ResultListBottom.Count > 1)
            {
            	MaxToolTipR.Visibility = MinToolTipR.Visibility = MaxToolTipL.Visibility = MinToolTipL.Visibility = MinOnFigL.Visibility = MinOnFigR.Visibility = MaxOnFigL.Visibility = MaxOnFigR.Visibility = Visibility.Hidden;
            }
            
            if (this.DrawingObject.ResultListTop != null && this.DrawingObject.ResultListTop.Count > 0)
            {
                double min = this.DrawingObject.MinMaxValuesOnList(this.DrawingObject.ResultListTop).Min;
                double max = this.DrawingObject.MinMaxValuesOnList(this.DrawingObject.ResultListTop).Max;

                if (this._currentGraphicOptions.DrawGraphMinMax || this._isEdit)
                {
                    MaxToolTipL.Type = ResultsDiagramRes.LabelMax;
                    MinToolTipL.Type = ResultsDiagramRes.LabelMin;
                    
                    // The tooltip's Z property receives the X where the value was found, and Value
                    // receives the value.
                    MinToolTipL.Z = this.GetXByValue(this.DrawingObject.ResultListTop, min);
                    MinToolTipL.Value = min;
                    MaxToolTipL.Z = this.GetXByValue(this.DrawingObject.ResultListTop, max);
                    MaxToolTipL.Value = max;
                }

                double x = GeometryInfo.XPtoXS(GetXByValue(this.DrawingObject.ResultListTop, min));
                double y = GeometryInfo.ZPtoYS(this.DrawingObject.GetZPOnView(min) + ViewInfo.DeltaZ);

                Canvas.SetLeft(this.MinOnFigL, x - (this.MinOnFigL.Width / 2));
                Canvas.SetTop(this.MinOnFigL, y - (this.MinOnFigL.Height / 2));

                if (this._currentGraphicOptions.DrawGraphMinMax || this._isEdit)
                {
                    // Tooltips sit 10 right of and 10 below the marker's top-left corner. The left
                    // max tooltip is lifted a further 50 (net -40).
                    Canvas.SetLeft(this.MinToolTipL, Canvas.GetLeft(this.MinOnFigL) + 10);
                    Canvas.SetTop(this.MinToolTipL, Canvas.GetTop(this.MinOnFigL) + 10);
                }

                x = GeometryInfo.XPtoXS(GetXByValue(this.DrawingObject.ResultListTop, max));
                y = GeometryInfo.ZPtoYS(this.DrawingObject.GetZPOnView(max) + ViewInfo.DeltaZ);

                Canvas.SetLeft(this.MaxOnFigL, x - (this.MaxOnFigL.Width / 2));
                Canvas.SetTop(this.MaxOnFigL, y - (this.MaxOnFigL.Height / 2));

                if (this._currentGraphicOptions.DrawGraphMinMax || this._isEdit)
                {
                    Canvas.SetLeft(this.MaxToolTipL, Canvas.GetLeft(this.MaxOnFigL) + 10);
                    // The right max tooltip, unlike the left one, is not lifted.
                    Canvas.SetTop(this.MaxToolTipL, Canvas.GetTop(this.MaxOnFigL) + 10 - 50);
                }
            }
            
            if (this.DrawingObject.ResultListBottom != null && this.DrawingObject.ResultListBottom.Count > 0)
            {
                double min = this.DrawingObject.MinMaxValuesOnList(this.DrawingObject.ResultListBottom).Min;
                double max = this.DrawingObject.MinMaxValuesOnList(this.DrawingObject.ResultListBottom).Max;

                if (this._currentGraphicOptions.DrawGraphMinMax || this._isEdit)
                {
                    MaxToolTipR.Type = ResultsDiagramRes.LabelMax;
                    MinToolTipR.Type = ResultsDiagramRes.LabelMin;
                  
                    MinToolTipR.Value = min;
                    MinToolTipR.Z = this.GetXByValue(this.DrawingObject.ResultListBottom, min);
                    MaxToolTipR.Value = max;
                    MaxToolTipR.Z = this.GetXByValue(this.DrawingObject.ResultListBottom, max);
                }

                double x = GeometryInfo.XPtoXS(GetXByValue(this.DrawingObject.ResultListBottom, min));
                double y = GeometryInfo.ZPtoYS(this.DrawingObject.GetZPOnView(min) + ViewInfo.DeltaZ);

                Canvas.SetLeft(this.MinOnFigR, x - (this.MinOnFigR.Width / 2));
                Canvas.SetTop(this.MinOnFigR, y - (this.MinOnFigR.Height / 2));

                if (this._currentGraphicOptions.DrawGraphMinMax || this._isEdit)
                {
                    Canvas.SetLeft(this.MinToolTipR, Canvas.GetLeft(this.MinOnFigR) + 10);
                    Canvas.SetTop(this.MinToolTipR, Canvas.GetTop(this.MinOnFigR) + 10);
                }

                x = GeometryInfo.XPtoXS(GetXByValue(this.DrawingObject.ResultListBottom, max));
                y = GeometryInfo.ZPtoYS(this.DrawingObject.GetZPOnView(max) + ViewInfo.DeltaZ);

                Canvas.SetLeft(this.MaxOnFigR, x - (this.MaxOnFigR.Width / 2));
                Canvas.SetTop(this.MaxOnFigR, y - (this.MaxOnFigR.Height / 2));

                if (this._currentGraphicOptions.DrawGraphMinMax || this._isEdit)
                {
                    Canvas.SetLeft(this.MaxToolTipR, Canvas.GetLeft(this.MaxOnFigR) + 10);
                    Canvas.SetTop(this.MaxToolTipR, Canvas.GetTop(this.MaxOnFigR) + 10);
                }
            }
        }

        /// <summary>
        /// For each curve in turn, skips the run of leading zero values, keeping the zero just
        /// before the first non-zero point. It returns the X of the first later point whose value
        /// equals the given one exactly. Example: values 0, 0, 5, 3, 0, 0: the first non-zero is at
        /// index 2, so the search starts at 1; looking for 3 returns the X of index 3, and looking
        /// for 0 returns the X of index 1. Curves without a match are passed over, and 0 is
        /// returned when no curve matches.
        /// </summary>
        private double GetXByValue(List<List<CoordinateValuePair>> listResults, double value)
        {
            if (listResults.Count > 0)
            {
                bool isFind = false;
                foreach (List<CoordinateValuePair> list in listResults)
                {
                    if (list != null && list.Count > 0)
                    {
                        double x = list[list.Count - 1].X;
                      
                        int startCount = list.Count - 1;
                        // Stops before the last two points. If none of the scanned values is
                        // non-zero, startCount stays Count - 1 and the search below checks only the last point.
                        for (int i = 0; i < list.Count - 2; i++)
                        {
                            // Only indices up to Count - 3 are scanned for a non-zero value.
                            if (list[i].Value != 0)
                            {
                                startCount = i - 1;
                                break;
                            }
                        }

                        if (startCount >= 0)
                        {
                            // Searches up to and including the last point.
                            for (int i = startCount; i < list.Count; i++)
                            {
                                if ((list[i].Value == value))
                                {
                                    x = list[i].X;
                                    isFind = true;
                                    break;
                                }
                            }
                        }
                        else if (startCount == -1)
                        {
	                        // A non-zero first point gives startCount -1, so the search restarts
	                        // from index 0.
	                        for (int i = startCount = startCount+1; i < list.Count; i++)
	                        {
		                        if ((list[i].Value == value))
		                        {
			                        x = list[i].X;
			                        isFind = true;
			                        break;
		                        }
	                        }
                        }

                        if (isFind)
                            return x;
                    }
                }
            }
            return 0;
        }
        #endregion

        #region Event Handling
        /// <summary>
        /// The Leave handlers hide, and the Enter handlers for MinR, MaxL and MinL show, the
        /// tooltip of the same side and kind; they are attached only in edit mode when min/max is
        /// not drawn.
        /// </summary>
        protected void MouseEnterMaxR(object sender, System.Windows.Input.MouseEventArgs e)
        {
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

        /// <summary>
        /// The pointer is read relative to this.Canvas, the same space the shapes are laid out in,
        /// so XStoXP gives a model X. That X is matched on both sides, and the target is then
        /// moved.
        /// </summary>
        protected void MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Point position = Mouse.GetPosition(this.Canvas);
            double xp = GeometryInfo.XStoXP(position.X);
            nearestTopXValuePair = GetNearestXPairFromTopResults(xp);
            nearestBottomXValuePair = GetNearestXPairFromBottomResults(xp);

            RecalculateTarget();
        }

        protected void MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }
        #endregion

        #region Methods From Original File (form Mouse Management)
        /// <summary>
        /// For each side with a nearest pair, it builds p0 at the smallest X of the drawing object
        /// and the height of the Max value scaled by ValueToZFactor, and p1 at the pair's X and
        /// value. Both are converted to canvas points, then a dashed horizontal line is drawn from
        /// just left of p0 to p1 and a dashed vertical line from above p0 down to p1, with arrows,
        /// a circle and labels. ReferenceAxisXLine, ArrowX and LabelX are shared: the bottom block
        /// runs second, so when both pairs exist it decides where they end up.
        /// </summary>
        public void MoveReferenceAxis()
        {
            if (nearestTopXValuePair != null)
            {
                double z = this.DrawingObject.MinMaxValues.Max;
	            PointXZ p0 = new PointXZ(new double?(this.DrawingObject.MinMaxX.Min),new double?(ViewInfo.DeltaZ + this.DrawingObject.GetZPOnView(0) + ViewInfo.ValueToZFactor * z));
	            PointXZ p1 = new PointXZ(new double?(nearestTopXValuePair.X), new double?(ViewInfo.DeltaZ + this.DrawingObject.GetZPOnView(0) + ViewInfo.ValueToZFactor * nearestTopXValuePair.Value));
                Point point0 = GeometryInfo.PointXZPtoPointS(p0);
                Point point1 = GeometryInfo.PointXZPtoPointS(p1);
                this.ReferenceAxisYLineL.X1 = point0.X - DistanceFromAxisS;
                this.ReferenceAxisYLineL.X2 = point1.X;
                this.ReferenceAxisYLineL.Y1 = point1.Y;
                this.ReferenceAxisYLineL.Y2 = point1.Y;

                this.ReferenceAxisXLine.Y1 = point0.Y - DistanceFromAxisS;
                this.ReferenceAxisXLine.Y2 = point1.Y;
                this.ReferenceAxisXLine.X1 = point1.X;
                this.ReferenceAxisXLine.X2 = point1.X;

                // LabelYL shows the value and LabelX the X of the pair; both go through
                // PrintFormat.
                this.LabelYL.Content = NumericUtils.PrintFormat( nearestTopXValuePair.Value);
                this.LabelX.Content = NumericUtils.PrintFormat(nearestTopXValuePair.X);

                Canvas.SetTop(this.CircleL, point1.Y - this.CircleR.Height / 2d);
                Canvas.SetLeft(this.CircleL, point1.X - this.CircleR.Width / 2d);

                Canvas.SetTop(this.ArrowX, point1.Y);
                Canvas.SetLeft(this.ArrowX, point0.X - DistanceFromAxisS);
                Canvas.SetLeft(this.ArrowYL, point1.X);
                Canvas.SetTop(this.ArrowYL, point0.Y - DistanceFromAxisS);

                Canvas.SetTop(this.LabelYL, point1.Y + this.LabelX.ActualWidth / 2d);
                // Labels are placed 2.5 × 16 = 40 units left of, or above, p0.
                Canvas.SetLeft(this.LabelYL, point0.X - 2.5 * DistanceFromAxisS);
                Canvas.SetLeft(this.LabelX, point1.X - this.LabelYR.ActualWidth / 2d);
                Canvas.SetTop(this.LabelX, point0.Y - 2.5 * DistanceFromAxisS);
            }

            if (nearestBottomXValuePair != null)
            {
                double z = this.DrawingObject.MinMaxValues.Max;
                PointXZ p0 = new PointXZ(new double?(this.DrawingObject.MinMaxX.Min), new double?(ViewInfo.DeltaZ + this.DrawingObject.GetZPOnView(0) + ViewInfo.ValueToZFactor * z));
                PointXZ p1 = new PointXZ(new double?(nearestBottomXValuePair.X), new double?(ViewInfo.DeltaZ + this.DrawingObject.GetZPOnView(0) + ViewInfo.ValueToZFactor * nearestBottomXValuePair.Value));
                Point point0 = GeometryInfo.PointXZPtoPointS(p0);
                Point point1 = GeometryInfo.PointXZPtoPointS(p1);
                // In this block ReferenceAxisXLine is the horizontal line and ReferenceAxisYLineR
                // the vertical one, the reverse of the roles in the top block.
                this.ReferenceAxisXLine.X1 = point0.X - DistanceFromAxisS;
                this.ReferenceAxisXLine.X2 = point1.X;
                this.ReferenceAxisXLine.Y1 = point1.Y;
                this.ReferenceAxisXLine.Y2 = point1.Y;

                this.ReferenceAxisYLineR.Y1 = point0.Y - DistanceFromAxisS;
                this.ReferenceAxisYLineR.Y2 = point1.Y;
                this.ReferenceAxisYLineR.X1 = point1.X;
                this.ReferenceAxisYLineR.X2 = point1.X;

                this.LabelYR.Content = NumericUtils.PrintFormat(nearestBottomXValuePair.Value);
                this.LabelX.Content = NumericUtils.PrintFormat(nearestBottomXValuePair.X);

                Canvas.SetTop(this.CircleR, point1.Y - this.CircleR.Height / 2d);
                Canvas.SetLeft(this.CircleR, point1.X - this.CircleR.Width / 2d);

                Canvas.SetTop(this.ArrowX, point1.Y);
                Canvas.SetLeft(this.ArrowX, point0.X - DistanceFromAxisS);

                Canvas.SetLeft(this.ArrowYR, point1.X);
                Canvas.SetTop(this.ArrowYR, point0.Y - DistanceFromAxisS);


                Canvas.SetTop(this.LabelYR, point1.Y + this.LabelYR.ActualWidth / 2d);
                Canvas.SetLeft(this.LabelYR, point0.X - 2.5 * DistanceFromAxisS);
                Canvas.SetLeft(this.LabelX, point1.X - this.LabelX.ActualWidth / 2d);
                Canvas.SetTop(this.LabelX, point0.Y - 2.5 * DistanceFromAxisS);
            }
        }

        private CoordinateValuePair GetNearestXPairFromTopResults(double quota)
        {
            // The argument is the model X from the mouse, not a depth.
            return GetValueOnResultsByMouse(this.DrawingObject.ResultListTop, quota);
        }

        private CoordinateValuePair GetNearestXPairFromBottomResults(double quota)
        {
            return GetValueOnResultsByMouse(this.DrawingObject.ResultListBottom, quota);
        }

        /// <summary>
        /// Returns null when there are no lists. Each curve with at least two points gives one
        /// pair. X is clamped to the first or last point, or else the value is interpolated
        /// linearly between the points that bracket it. Example: points (0,10) and (2,20) at X 1:
        /// valueDifference = -2, xDifference = -10, value = 20 + (1 - 2)·(-10)/(-2) = 15. From
        /// these pairs it returns the one whose X is nearest the original xModel; on a tie the
        /// first is kept.
        /// </summary>
        public CoordinateValuePair GetValueOnResultsByMouse(List<List<CoordinateValuePair>> resultsList, double xModel)
        {

            double xModelFinal = xModel;
            double value = 0;
            if (resultsList == null || resultsList.Count == 0)
            {
                return null;
            }

            List<CoordinateValuePair> list = new List<CoordinateValuePair>();
            foreach (List<CoordinateValuePair> singleList in resultsList)
            {
                if (singleList != null && singleList.Count > 1)
                {
                    // xModelFinal is not reset for each curve, so once a curve clamps it, later
                    // curves are tested against the clamped X.
                    if (xModelFinal <= singleList[0].X)
                    {
                        value = singleList[0].Value;
                        xModelFinal = singleList[0].X;
                    }
                    else if (xModelFinal > singleList[singleList.Count - 1].X)
                    {
                        value = singleList[singleList.Count - 1].Value;
                        xModelFinal = singleList[singleList.Count - 1].X;
                    }
                    else
                    {
                        for (int i = 0; i < singleList.Count - 1; i++)
                        {
                            double valueBefore = singleList[i].Value;
                            double valueAfter = singleList[i + 1].Value;
                            double xBefore = singleList[i].X;
                            double xAfter = singleList[i + 1].X;
                            // An X exactly equal to the last point matches no segment, so value
                            // keeps what it held before: 0, or the previous curve's result.
                            if (xModelFinal >= xBefore && xModelFinal < xAfter)
                            {
                                double valueDifference = (xBefore - xAfter);
                                // Points closer than 0.0001 in X would divide by nearly zero, so
                                // the left value is taken instead.
                                if (Math.Abs(valueDifference) < 0.0001)
                                {
                                    value = valueBefore;
                                }
                                else
                                {
                                    double xDifference = (valueBefore - valueAfter);
                                    value = valueAfter + ((xModelFinal - xAfter) * xDifference / (valueDifference));
                                }
                            }
                        }
                    }

                    list.Add(new CoordinateValuePair(xModelFinal, value));
                }
            }

            CoordinateValuePair nearestCoordinateValuePair = null;
            if (list.Count > 0)
            {
                double distance = double.MaxValue;
                foreach (CoordinateValuePair pair in list)
                {
                    if (Math.Abs(pair.X - xModel) < distance)
                    {
                        distance = Math.Abs(pair.X - xModel);
                        nearestCoordinateValuePair = pair;
                    }
                }
            }
            return nearestCoordinateValuePair;
        }

        /// <summary>
        /// Builds the target parts with their coordinates at zero length until MoveReferenceAxis
        /// sets them. Each arrow is a small filled triangle with its tip at (0,0): ArrowX points
        /// right and the Y arrows point down, so setting Left/Top puts the tip on the target point.
        /// The Y labels are rotated -90 to read vertically. Hit testing is turned off on the lines,
        /// arrows and labels, so the pointer keeps reaching ShowResultValues beneath them.
        /// </summary>
        private void CreateTarget()
        {
            TargetCanvas = new Canvas();
            this.CircleR = new Ellipse()
            {
                Width = 8,
                Height = 8,
                Stroke = Brushes.DarkGray,
                StrokeThickness = 1
            };
            this.CircleL = new Ellipse()
            {
                Width = 8,
                Height = 8,
                Stroke = Brushes.DarkGray,
                StrokeThickness = 1
            };
            this.ArrowX = new Polygon
            {
                Stroke = Brushes.DarkGray,
                Points = new PointCollection(new List<Point>
                    {
                        new Point(-6, -3),
                        new Point(0, 0),
                        new Point(-6, 3),
                    }),
                Fill = new SolidColorBrush(Colors.DarkGray)
            };
            this.ArrowYR = new Polygon
            {
                Stroke = Brushes.DarkGray,
                Points = new PointCollection(new List<Point>
                    {
                        new Point(-3, -6),
                        new Point(0, 0),
                        new Point(3, -6),
                    }),
                Fill = new SolidColorBrush(Colors.DarkGray)
            };
            this.ArrowYL = new Polygon
            {
                Stroke = Brushes.DarkGray,
                Points = new PointCollection(new List<Point>
                    {
                        new Point(-3, -6),
                        new Point(0, 0),
                        new Point(3, -6),
                    }),
                Fill = new SolidColorBrush(Colors.DarkGray)
            };
            this.LabelX = new Label();
            FontManager.ApplyResultGridFont(this.LabelX);
            this.LabelX.Foreground = Brushes.Black;
            this.LabelYR = new Label();
            FontManager.ApplyResultGridFont(this.LabelYR);
            this.LabelYR.Foreground = Brushes.Black;
            this.LabelYR.RenderTransform = new RotateTransform(-90);
            this.LabelYL = new Label();
            FontManager.ApplyResultGridFont(this.LabelYL);
            this.LabelYL.Foreground = Brushes.Black;
            this.LabelYL.RenderTransform = new RotateTransform(-90);
            this.ReferenceAxisXLine = new Line()
            {
                Stroke = Brushes.DarkGray,
                StrokeThickness = 1,
                StrokeDashArray = new DoubleCollection(new List<double>
                    {
                        10,
                        2,
                    }),
                X1 = 0,
                Y1 = 5,
                X2 = 0,
                Y2 = 5
            };
            this.ReferenceAxisYLineR = new Line()
            {
                Stroke = Brushes.DarkGray,
                StrokeThickness = 1,
                StrokeDashArray = new DoubleCollection(new List<double>
                    {
                        10,
                        2,
                    }),
                X1 = 5,
                Y1 = 0,
                X2 = 5,
                Y2 = 0
            };
            this.ReferenceAxisYLineL = new Line()
            {
                Stroke = Brushes.DarkGray,
                StrokeThickness = 1,
                StrokeDashArray = new DoubleCollection(new List<double>
                    {
                        10,
                        2,
                    }),
                X1 = 5,
                Y1 = 0,
                X2 = 5,
                Y2 = 0
            };
            this.ArrowX.IsHitTestVisible = false;
            this.ArrowYR.IsHitTestVisible = false;
            this.ArrowYL.IsHitTestVisible = false;
            this.LabelX.IsHitTestVisible = false;
            this.LabelYR.IsHitTestVisible = false;
            this.LabelYL.IsHitTestVisible = false;
            this.ReferenceAxisXLine.IsHitTestVisible = false;
            this.ReferenceAxisYLineR.IsHitTestVisible = false;
            this.ReferenceAxisYLineL.IsHitTestVisible = false;
            TargetCanvas.Children.Add(this.ReferenceAxisXLine);
            TargetCanvas.Children.Add(this.ReferenceAxisYLineR);
            TargetCanvas.Children.Add(this.ArrowX);
            TargetCanvas.Children.Add(this.ArrowYR);
            TargetCanvas.Children.Add(this.LabelX);
            TargetCanvas.Children.Add(this.LabelYR);
            // The left reference line, circle, arrow and label are added to the target canvas only
            // when ResultListBottom exists.
            if (this.DrawingObject.ResultListBottom != null)
            {
                TargetCanvas.Children.Add(this.ReferenceAxisYLineL);
                TargetCanvas.Children.Add(this.CircleL);
                TargetCanvas.Children.Add(this.ArrowYL);
                TargetCanvas.Children.Add(this.LabelYL);
            }
        }

        /// <summary>
        /// Called both from Recalculate and from MouseMove, so the target follows the layout as
        /// well as the pointer.
        /// </summary>
        private void RecalculateTarget()
        {
            MoveReferenceAxis();
        }
        #endregion
    }
}
