/*
 * Draws a horizontal value axis above a result diagram: a baseline, tick marks, min and max
 * labels, a title and an optional bracketed extra title, all on the given canvas. The constructor
 * rounds the drawing object's value range outward to round figures that include zero, derives the
 * tick spacing and tick count, builds every shape once, then calls Recalculate. Recalculate only
 * repositions those existing shapes from GeometryInfo and the drawing object's view mapping, so it
 * can run again whenever the view changes. The static helpers CalculateMinXMaxX and CalculateStep
 * work on a number's text in the current culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Drawing.Figure
{
    public class ResultAxisX
    {
        private GeometryInfo GeometryInfo;
        private Canvas Canvas;
        private ResultBaseDO DrawingObject;

        private string Name;
        private string Uom;
        private string ExtraTitle;

        /// <summary>
        /// Screen gap in pixels between the axis line and the screen Y of MaxZ; the constructor
        /// sets it to 20. Ticks and labels are all placed relative to this line.
        /// </summary>
        private Double DistanceFromAxisS;
        public Line AxisX;
        public Line AxisXSegment;
        public List<Line> AxisXSegmentList;

        public TextBlock AxisXName { get; set; }
        public TextBlock AxisXExtraTitle { get; set; }
        public TextBlock AxisXTextMin;
        public TextBlock AxisXTextMax;
        
        /// <summary>
        /// Rounded extremes of the axis. MinX is never positive and MaxX never negative, because
        /// both come from CalculateMinXMaxX applied to magnitudes.
        /// </summary>
        public Double MinX;
        public Double MaxX;
        private Double MinZ;
        private Double MaxZ;
        /// <summary>
        /// Distance between ticks in value units; numberOfSegment is how many tick Line objects the
        /// constructor creates.
        /// </summary>
        public Double SegmentStepX;
        public int numberOfSegment;
        private bool IsEnvelope;

        private bool invertLeftResults=true;

        public ResultAxisX()
        {
        }

        public ResultAxisX(GeometryInfo geometryInfo, Canvas canvas, ResultBaseDO drawingObject, string name, string uom,
            string extraTitle, bool isEnvelope, GraphicOptions graphicOptions, bool invertLeftResults=true)
        {
            GeometryInfo = geometryInfo;
            Canvas = canvas;
            DrawingObject = drawingObject;
            Name = name;
            Uom = uom;
            ExtraTitle = extraTitle;
            IsEnvelope = isEnvelope;
            this.invertLeftResults = invertLeftResults;
            DistanceFromAxisS = 20;
            
            // Without MinMaxValues, the axis collapses to the range 0..0.
            if (DrawingObject.MinMaxValues == null)
            {
                MinX = 0.0;
                MaxX = 0.0;
            }
            else
            {
                //The axis should be symmetric with respect to zero otherwise the shape could not be defined
                MinX = DrawingObject.MinMaxValues.Min == 0 ? 0.0 : -CalculateMinXMaxX(DrawingObject.MinMaxValues.Min);
                MaxX = DrawingObject.MinMaxValues.Max == 0 ? 0.0 : CalculateMinXMaxX(DrawingObject.MinMaxValues.Max);
            }

            MinZ = Math.Ceiling(DrawingObject.MinMaxZ.Min);
            MaxZ = Math.Ceiling(DrawingObject.MinMaxZ.Max);

            // Spacing is the larger extreme divided by its leading digit. With MaxX 400,
            // CalculateStep returns 4 and the spacing is 100.
            SegmentStepX = Math.Abs(MaxX) > Math.Abs(MinX)
                ? Math.Abs(MaxX) / CalculateStep(MaxX)
                : Math.Abs(MinX) / CalculateStep(MinX);
            AxisX = new Line();
            AxisX.Stroke = Brushes.Black;
            AxisX.StrokeThickness = 1;
            Canvas.Children.Add(AxisX);

            AxisXSegmentList = new List<Line>();
            // Tick count is the span divided by the step, plus one for the zero tick, plus one
            // more when an extreme is shorter than a step and needs its own tick. For -30..400
            // with step 100, |MinX| < 100, so truncate(430/100) + 2 = 6 ticks: 0, 100, 200, 300,
            // 400 and -30.
            numberOfSegment = Math.Abs(MaxX) < SegmentStepX || Math.Abs(MinX) < SegmentStepX
                ? (int) (Math.Truncate((Math.Abs(MinX) + Math.Abs(MaxX)) / SegmentStepX) + 2)
                : (int) (Math.Truncate((Math.Abs(MinX) + Math.Abs(MaxX)) / SegmentStepX) + 1);
            for (var i = 0; i < numberOfSegment; ++i)
            {
                AxisXSegment = new Line();
                AxisXSegment.Stroke = Brushes.Black;
                AxisXSegment.StrokeThickness = 1;
                AxisXSegmentList.Add(AxisXSegment);
                Canvas.Children.Add(AxisXSegment);
            }

            AxisXTextMin = new TextBlock();
            AxisXTextMax = new TextBlock();
            AxisXName = new TextBlock();
            AxisXExtraTitle = new TextBlock();
            // When both left and right result lists exist, the min label shows MinX with its sign
            // flipped, so -30 reads 30; otherwise it shows MinX unchanged.
            if(drawingObject.LeftResultList != null && drawingObject.RightResultList != null)
            {
                AxisXTextMin.Text = NumericUtils.PrintFormat(MinX * (-1));
            }
            else
            {
                AxisXTextMin.Text = NumericUtils.PrintFormat(MinX);
            }
            AxisXTextMax.Text = NumericUtils.PrintFormat(MaxX);
            AxisXName.Text = Name;
            // The title is Name, then " (Uom)" when a unit is given, then the localized envelope
            // suffix when IsEnvelope is set.
            if (Uom != string.Empty)
            {
                AxisXName.Text += " (" + Uom + ")";
            }

            if (ExtraTitle != string.Empty)
            {
                AxisXExtraTitle.Text = "[" + ExtraTitle + "]";
            }

            if (IsEnvelope)
            {
                AxisXName.Text += " (" + ResultsDiagramRes.Envelope + ")";
            }

            //Draw TextBlock not visibile for add in Canvas and calculate size
            //Text block Min of axis
            //Text block Max of axis
            //Text block Name of axis
            AxisXTextMin.TextAlignment = TextAlignment.Center;
            AxisXTextMax.TextAlignment = TextAlignment.Center;
            AxisXName.TextAlignment = TextAlignment.Center;
            AxisXExtraTitle.TextAlignment = TextAlignment.Center;
            AxisXTextMin.MinWidth = 35;
            AxisXTextMin.MinHeight = 35;
            AxisXTextMin.MaxWidth = 400;
            AxisXTextMax.MinWidth = 35;
            AxisXTextMax.MinHeight = 35;
            AxisXTextMax.MaxWidth = 400;
            AxisXName.Width = 200;
            AxisXName.MinHeight = 35;
            AxisXName.MaxWidth = 400;
            AxisXExtraTitle.MinWidth = 200;
            AxisXExtraTitle.MinHeight = 35;
            AxisXExtraTitle.MaxWidth = 400;
            AxisXName.FontWeight = FontWeights.Bold;
            FontManager.ApplyFontForResultsGrid(AxisXTextMin);
            FontManager.ApplyFontForResultsGrid(AxisXTextMax);
            FontManager.ApplyFontForResultsGrid(AxisXName);
            FontManager.ApplyFontForResultsGrid(AxisXExtraTitle);
            Canvas.Children.Add(AxisXTextMin);
            Canvas.Children.Add(AxisXTextMax);
            Canvas.Children.Add(AxisXName);
            if (ExtraTitle != string.Empty)
            {
                Canvas.Children.Add(AxisXExtraTitle);
            }
            // UpdateLayout gives the text blocks measured sizes before Recalculate centres them
            // using ActualWidth.
            AxisXTextMin.UpdateLayout();
            AxisXTextMax.UpdateLayout();
            AxisXName.UpdateLayout();
            AxisXExtraTitle.UpdateLayout();
            Recalculate();
        }

        private void DrawAxisX()
        {
            // A value reaches the screen in three steps: the drawing object maps it to a view X,
            // ViewInfo.DeltaX shifts it, and GeometryInfo converts it to screen X. The line sits
            // DistanceFromAxisS pixels above the screen Y of MaxZ.
            AxisX.X1 = GeometryInfo.XPtoXS(DrawingObject.ViewInfo.DeltaX + DrawingObject.GetXPOnView(MinX));
            AxisX.Y1 = GeometryInfo.ZPtoYS(MaxZ) - DistanceFromAxisS;
            AxisX.X2 = GeometryInfo.XPtoXS(DrawingObject.ViewInfo.DeltaX + DrawingObject.GetXPOnView(MaxX));
            AxisX.Y2 = AxisX.Y1;
        }

        /// <summary>
        /// Ticks go from zero rightward in steps up to MaxX, then leftward from -SegmentStepX down
        /// to MinX. An extreme smaller than one step gets an extra tick at its exact value.
        /// segmentCount assigns each tick to the next Line in AxisXSegmentList.
        /// </summary>
        private void DrawAxisXSegmentList()
        {
            var segmentCount = 0;
            var indexInternalSegment = 0.0;
            while (indexInternalSegment <= MaxX)
            {
                DrawAxisXSegment(indexInternalSegment, segmentCount);
                segmentCount++;
                indexInternalSegment += SegmentStepX;
            }

            if (Math.Abs(MaxX) < SegmentStepX)
            {
                DrawAxisXSegment(MaxX, segmentCount);
                segmentCount++;
            }

            var indexExternalSegment = -SegmentStepX;
            while (indexExternalSegment >= MinX)
            {
                DrawAxisXSegment(indexExternalSegment, segmentCount);
                segmentCount++;
                indexExternalSegment -= SegmentStepX;
            }

            if (Math.Abs(MinX) < SegmentStepX)
            {
                DrawAxisXSegment(MinX, segmentCount);
            }
        }

        private void DrawAxisXSegment(double x, int i)
        {
            // Ticks beyond the number of lines created in the constructor are ignored.
            if (i < AxisXSegmentList.Count)
            {
                double l;
                // Ticks at zero and at either extreme are 10 pixels long and the rest are 4; the
                // zero tick is also 3 pixels thick. Each tick extends from the axis line toward
                // larger screen Y.
                if (x == 0 || x == MinX || x == MaxX)
                {
                    l = 10.0;
                }
                else
                {
                    l = 4;
                }

                AxisXSegmentList[i].X1 = GeometryInfo.XPtoXS(DrawingObject.ViewInfo.DeltaX + DrawingObject.GetXPOnView(x));
                AxisXSegmentList[i].X2 =
                    AxisXSegmentList[i].X1;
                AxisXSegmentList[i].Y1 = GeometryInfo.ZPtoYS(MaxZ) - DistanceFromAxisS;
                AxisXSegmentList[i].Y2 = (GeometryInfo.ZPtoYS(MaxZ) - DistanceFromAxisS) + l;
                if (x == 0)
                {
                    AxisXSegmentList[i].StrokeThickness = 3;
                }

                i += 1;
            }
        }

        private void DrawAxisXText()
        {
            // A text block that has not been laid out has ActualWidth 0. Measuring it with
            // unbounded size and arranging it at its desired size gives it a real width, so the
            // centring below works.
            if (AxisXTextMin.ActualWidth == 0)
            {
                AxisXTextMin.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                var sizeMin = new Rect(AxisXTextMin.DesiredSize);
                AxisXTextMin.Arrange(sizeMin);
            }

            if (AxisXTextMax.ActualWidth == 0)
            {
                AxisXTextMax.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                var sizeMax = new Rect(AxisXTextMax.DesiredSize);
                AxisXTextMax.Arrange(sizeMax);
            }

            if (AxisXName.ActualWidth == 0)
            {
                AxisXName.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                var size = new Rect(AxisXName.DesiredSize);
                AxisXName.Arrange(size);
            }

            //x
            Canvas.SetLeft(AxisXTextMin,
                           GeometryInfo.XPtoXS(DrawingObject.ViewInfo.DeltaX + DrawingObject.GetXPOnView(MinX)) -
                           (AxisXTextMin.ActualWidth / 2));
            // Each label is centred on its value by subtracting half its width: the max label sits
            // at MaxX, and the title at value zero.
            Canvas.SetLeft(AxisXTextMax,
                           GeometryInfo.XPtoXS(DrawingObject.ViewInfo.DeltaX + DrawingObject.GetXPOnView(MaxX)) -
                           (AxisXTextMax.ActualWidth / 2));

            Canvas.SetLeft(AxisXName,
                           GeometryInfo.XPtoXS(DrawingObject.ViewInfo.DeltaX + DrawingObject.GetXPOnView(0)) -
                           (AxisXName.ActualWidth / 2));
            if (ExtraTitle != string.Empty)
            {
                Canvas.SetLeft(AxisXExtraTitle,
                               GeometryInfo.XPtoXS(DrawingObject.ViewInfo.DeltaX + DrawingObject.GetXPOnView(0)) -
                               (AxisXName.ActualWidth / 2));
            }


            //y

            var offsetY = 0;
            // With an extra title, the name moves 10 pixels higher so the bracketed line fits
            // between the name and the axis.
            if (ExtraTitle != string.Empty)
            {
                offsetY = 10;
            }

            // Vertical offsets above the axis line: min and max labels at 16 pixels, extra title
            // at 32, and title at 35 (45 when an extra title is shown).
            Canvas.SetTop(AxisXTextMin, GeometryInfo.ZPtoYS(MaxZ) - DistanceFromAxisS - 16);
            Canvas.SetTop(AxisXTextMax, GeometryInfo.ZPtoYS(MaxZ) - DistanceFromAxisS - 16);
            Canvas.SetTop(AxisXName, GeometryInfo.ZPtoYS(MaxZ) - DistanceFromAxisS - 35 - offsetY);
            if (ExtraTitle != string.Empty)
            {
                Canvas.SetTop(AxisXExtraTitle, GeometryInfo.ZPtoYS(MaxZ) - DistanceFromAxisS - 32);
            }
        }

        /// <summary>
        /// Redraws the line, ticks and labels in that order from the current view data; the shapes
        /// are reused, never recreated.
        /// </summary>
        public void Recalculate()
        {
            DrawAxisX();
            DrawAxisXSegmentList();
            DrawAxisXText();
        }

        public void Destroy()
        {
        }


        /// <summary>
        /// Rounds a magnitude up to (leading digit + 1) times its power of ten, working on its
        /// ToString text in the current culture. Examples: 347 gives 400, 23.7 gives 30, 0.0347
        /// gives 0.04, and 0 gives 0.
        /// </summary>
        public static double CalculateMinXMaxX(double value)
        {
            var separator = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            var valueForCalculation = value < 0 ? value * (-1) : value;
            var valueDescr = valueForCalculation.ToString();
            var indexExp = valueDescr.IndexOfAny(new[] {'E', 'e'});
            // In scientific form, the digits after the separator are cut out and the leading digit
            // is raised by one, so "1.5E-05" becomes "2E-05", that is 2e-5.
            if (indexExp != -1)
            {
                var indexSep = valueDescr.IndexOf(separator);
                if (indexSep != -1)
                {
                    var sDec = valueDescr.Substring(indexSep, indexExp - indexSep);
                    valueDescr = valueDescr.Replace(sDec, string.Empty);
                }

                var val = valueDescr.Substring(0, 1);
                valueDescr = valueDescr.Substring(1);
                var vInt = int.Parse(val) + 1;
                valueDescr = vInt + valueDescr;
                return double.Parse(valueDescr);
            }

            var i = valueDescr.IndexOf(separator);
            double retValue;

            // With a separator, i starts as the number of digits before it and drops by one for
            // each leading zero. The first nonzero digit d, at power 10^(i-1), then yields
            // (d+1)·10^(i-1). For "0.0347": i starts at 1, the two zeros take it to -1, and '3' at
            // 10^-2 gives 0.04.
            if (i != -1)
            {
                retValue = 0.0;
                // Find the right value witouth considering the zero value
                foreach (var c in valueDescr)
                {
                    if (c.ToString() != separator)
                    {
                        retValue = Math.Pow(10.0, i - 1);
                        var value1 = short.Parse(c.ToString());
                        if (value1 != 0)
                        {
                            retValue = (retValue * value1) + retValue;
                            break;
                        }

                        i -= 1;
                    }
                }
            }
            else
            {
                // For integer text, the first digit d and the length n give (d+1)·10^(n-1); a
                // leading 0 returns 0.
                retValue = 0.0;
                // Parse
                char[] arr = valueDescr.ToCharArray(0, 1);
                if (arr.Length >= 1)
                {
                    if (short.Parse(arr[0].ToString()) != 0)
                    {
                        retValue = (Math.Pow(10.0, valueDescr.Length - 1) *
                                    short.Parse(arr[0].ToString())) + Math.Pow(10.0, valueDescr.Length - 1);
                    }
                }
            }

            return retValue;
        }

        /// <summary>
        /// Returns the first nonzero digit of the magnitude's text, skipping the decimal separator;
        /// the constructor divides the rounded extreme by it to get the tick spacing. For example,
        /// 400 and 0.04 both give 4, while 0 gives 0.
        /// </summary>
        public static int CalculateStep(double value)
        {
            var valueForCalculation = (value < 0 ? value * (-1) : value);
            var valueDescr = valueForCalculation.ToString();
            var i = valueDescr.IndexOf(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
            int number = 0;
            foreach (var c in valueDescr)
            {
                if (c.ToString() != CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)
                {
                    // Parse
                    number = short.Parse(c.ToString());
                    if (number != 0)
                        break;
                }
            }

            return number;
        }
    }
}
