/*
 * Builds and positions a vertical value axis for a multi-curve result diagram on a WPF canvas. The
 * constructor reads the X and value ranges from the drawing object, derives a tick step, and
 * creates the axis line, one tick line per step, min and max labels, a bold title and an optional
 * coloured legend. It then calls Recalculate, which places all of these in screen coordinates
 * through GeometryInfo and the drawing object's view offset, in the order axis, ticks, labels. The
 * static helpers work on the current-culture text of a number to pick its leading digit or to
 * round its magnitude up.
 */
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.Figure;

public class ResultMultipleAxisZ
{
    private GeometryInfo GeometryInfo;

    private Canvas Canvas;

    public Line AxisZ;

    public Line AxisZSegment;

    public List<Line> AxisZSegmentList;

    public TextBlock AxisZName { get; set; }

    public TextBlock AxisZExtraTitle { get; set; }

    public TextBlock AxisZTextMin;

    public TextBlock AxisZTextMax;

    private ResultBaseMultipleHorizontalDO DrawingObject;

    public double MinX;

    public double MaxX;

    private double MinZ;

    private double MaxZ;

    private string Name;

    private string Uom;

    private List<string> ExtraTitle;

    /// <summary>
    /// Spacing between ticks in value units, fixed in the constructor; ticks start at MinZ and step
    /// up by this amount.
    /// </summary>
    public double SegmentStepZ;

    /// <summary>
    /// Number of tick lines created; DrawAxisZSegment ignores any loop index at or beyond this
    /// count.
    /// </summary>
    public int numberOfSegment;

    /// <summary>
    /// When true, values are negated before being mapped to the view, so the axis and labels follow
    /// the mirrored results.
    /// </summary>
    private bool invertLeftResults;

    private bool IsEnvelope;

    /// <summary>
    /// Horizontal screen gap, in pixels, between the screen position of MinX and the axis line; the
    /// constructor sets it to 20.
    /// </summary>
    private double DistanceFromAxisS;

    public ResultMultipleAxisZ()
    {
    }

    public ResultMultipleAxisZ(GeometryInfo geometryInfo, Canvas canvas, ResultBaseMultipleHorizontalDO drawingObject, string name, string uom, List<string> extraTitle, List<Brush> legendBrushes, bool isEnvelope, GraphicOptions graphicOptions, bool invertLeftResults = true)
    {
        GeometryInfo = geometryInfo;
        Canvas = canvas;
        DrawingObject = drawingObject;
        Name = name;
        Uom = uom;
        ExtraTitle = extraTitle;
        IsEnvelope = isEnvelope;
        this.invertLeftResults = invertLeftResults;
        DistanceFromAxisS = 20.0;
        MinX = DrawingObject.MinMaxX.Min;
        MaxX = DrawingObject.MinMaxX.Max;
        MinZ = DrawingObject.MinMaxValues.Min;
        MaxZ = DrawingObject.MinMaxValues.Max;
        // The tick step divides the larger magnitude by its leading digit: MaxZ 250 and MinZ -40
        // give CalculateStep(250) = 2 and a step of 125.
        if (Math.Abs(MaxZ) > Math.Abs(MinZ))
        {
            SegmentStepZ = Math.Abs(MaxZ) / CalculateStep(MaxZ);
        }
        else
        {
            SegmentStepZ = Math.Abs(MinZ) / CalculateStep(MinZ);
        }
        // A step below one is shrunk tenfold more: a magnitude of 0.5 has leading digit 5, which
        // gives 0.1 and then 0.01.
        if (SegmentStepZ < 1.0)
        {
            SegmentStepZ /= 10.0;
        }
        AxisZ = new Line();
        AxisZ.Stroke = Brushes.Black;
        AxisZ.StrokeThickness = 1.0;
        Canvas.Children.Add(AxisZ);
        AxisZSegmentList = new List<Line>();
        // One tick per whole step across the range, plus one for MinZ: for the range -40 to 250
        // with step 125, trunc(2.32) + 1 = 3 ticks, at -40, 85 and 210.
        numberOfSegment = (int)Math.Truncate(Math.Abs((MaxZ - MinZ) / SegmentStepZ)) + 1;
        for (int i = 0; i < numberOfSegment; i++)
        {
            AxisZSegment = new Line();
            AxisZSegment.Stroke = Brushes.Black;
            AxisZSegment.StrokeThickness = 1.0;
            AxisZSegmentList.Add(AxisZSegment);
            Canvas.Children.Add(AxisZSegment);
        }
        AxisZTextMin = new TextBlock();
        AxisZTextMax = new TextBlock();
        AxisZName = new TextBlock();
        AxisZExtraTitle = new TextBlock();
        AxisZTextMin.Text = NumericUtils.PrintFormat(MinZ);
        AxisZTextMax.Text = NumericUtils.PrintFormat(MaxZ);
        AxisZName.Text = Name;
        // A non-empty unit goes in brackets after the name; the envelope marker is appended after
        // it further down.
        if (Uom != string.Empty)
        {
            TextBlock axisZName = AxisZName;
            axisZName.Text = axisZName.Text + " (" + Uom + ")";
        }
        // The legend has one line per extra title, each with a dashed sample drawn in that series'
        // brush.
        if (ExtraTitle != null && ExtraTitle.Count > 0)
        {
            AxisZExtraTitle.Inlines.Add(new Run(""));
            Brush brush = System.Windows.Media.Brushes.Black;
            string text = string.Empty;
            int num = -1;
            // The longest title length is used to pad every entry to the same width, so the
            // left-aligned lines have equal length.
            for (int j = 0; j < ExtraTitle.Count; j++)
            {
                num = Math.Max(ExtraTitle[j].Length, num);
            }
            for (int k = 0; k < ExtraTitle.Count; k++)
            {
                string paddedTitle = ExtraTitle[k].PadRight(num);
                // A title without a matching brush reuses the previous brush, starting from black.
                if (legendBrushes != null && k < legendBrushes.Count)
                {
                    brush = legendBrushes[k];
                }
                AxisZExtraTitle.Inlines.Add(new Run(text + "_ _ _ _ _ _: " + paddedTitle)
                {
                    Foreground = brush
                });
                // Each entry after the first begins with a line break, so the entries stack
                // without a trailing newline.
                text = "\n";
            }
            AxisZExtraTitle.Inlines.Add(new Run(""));
        }
        if (IsEnvelope)
        {
            TextBlock axisZName = AxisZName;
            axisZName.Text = axisZName.Text + " (" + ResultsDiagramRes.Envelope + ")";
        }
        AxisZTextMin.TextAlignment = TextAlignment.Center;
        AxisZTextMax.TextAlignment = TextAlignment.Center;
        AxisZName.TextAlignment = TextAlignment.Center;
        AxisZExtraTitle.TextAlignment = TextAlignment.Left;
        AxisZTextMin.MinWidth = 35.0;
        AxisZTextMin.MinHeight = 35.0;
        AxisZTextMin.MaxWidth = 400.0;
        AxisZTextMax.MinWidth = 35.0;
        AxisZTextMax.MinHeight = 35.0;
        AxisZTextMax.MaxWidth = 400.0;
        AxisZName.Width = 200.0;
        AxisZName.MinHeight = 35.0;
        AxisZName.MaxWidth = 400.0;
        AxisZExtraTitle.MinWidth = 200.0;
        // Reserves 35 pixels of height per legend line, or none when there are no extra titles.
        AxisZExtraTitle.MinHeight = 35 * (extraTitle?.Count ?? 0);
        AxisZExtraTitle.MaxWidth = 400.0;
        AxisZName.FontWeight = System.Windows.FontWeights.Bold;
        FontManager.ApplyFontForResultsGrid(AxisZTextMin);
        FontManager.ApplyFontForResultsGrid(AxisZTextMax);
        FontManager.ApplyFontForResultsGrid(AxisZName);
        FontManager.ApplyFontForResultsGrid(AxisZExtraTitle);
        Canvas.Children.Add(AxisZTextMin);
        Canvas.Children.Add(AxisZTextMax);
        Canvas.Children.Add(AxisZName);
        // The legend is added to the canvas only when there are titles, although its text block is
        // always created and laid out.
        if (ExtraTitle != null && ExtraTitle.Count > 0)
        {
            Canvas.Children.Add(AxisZExtraTitle);
        }
        // Layout is updated before Recalculate so that ActualWidth is available for centring and
        // right-aligning the labels.
        AxisZTextMin.UpdateLayout();
        AxisZTextMax.UpdateLayout();
        AxisZName.UpdateLayout();
        AxisZExtraTitle.UpdateLayout();
        Recalculate();
    }

    private void DrawAxisZ()
    {
        int num = (invertLeftResults ? (-1) : 1);
        AxisZ.X1 = GeometryInfo.XPtoXS(MinX) - DistanceFromAxisS;
        AxisZ.X2 = AxisZ.X1;
        double deltaZ = DrawingObject.ViewInfo.DeltaZ;
        double minZOnView = 0.0;
        double maxZOnView = 0.0;
        if (MaxZ > MinZ)
        {
            minZOnView = DrawingObject.GetZPOnView(MinZ * num);
            maxZOnView = DrawingObject.GetZPOnView(MaxZ * num);
        }
        AxisZ.Y1 = GeometryInfo.ZPtoYS(deltaZ + minZOnView);
        AxisZ.Y2 = GeometryInfo.ZPtoYS(deltaZ + maxZOnView);
    }

    /// <summary>
    /// Walks from MinZ to MaxZ by SegmentStepZ. Because the value is accumulated in floating point,
    /// the count of steps can differ from numberOfSegment, which is why DrawAxisZSegment skips
    /// indices beyond the list.
    /// </summary>
    private void DrawAxisZSegmentList()
    {
        int i = 0;
        for (double num = MinZ; num <= MaxZ; num += SegmentStepZ)
        {
            DrawAxisZSegment(num, i);
            i++;
        }
    }

    private void DrawAxisZSegment(double z, int i)
    {
        int num = (invertLeftResults ? (-1) : 1);
        if (i >= AxisZSegmentList.Count)
        {
            return;
        }
        double tickLength;
        // Zero and both range ends get 10-pixel ticks and all other values get 4-pixel ticks; the
        // comparisons are exact, so a value that is only near zero gets a short tick.
        if (z == 0.0 || z == MinZ || z == MaxZ)
        {
            tickLength = 10.0;
        }
        else
        {
            tickLength = 4.0;
        }
        AxisZSegmentList[i].X1 = GeometryInfo.XPtoXS(MinX) - DistanceFromAxisS;
        AxisZSegmentList[i].X2 = GeometryInfo.XPtoXS(MinX) - DistanceFromAxisS + tickLength;
        AxisZSegmentList[i].Y1 = GeometryInfo.ZPtoYS(DrawingObject.ViewInfo.DeltaZ + DrawingObject.GetZPOnView(z * num));
        AxisZSegmentList[i].Y2 = AxisZSegmentList[i].Y1;
        // The zero tick is drawn three pixels thick to mark the baseline.
        if (z == 0.0)
        {
            AxisZSegmentList[i].StrokeThickness = 3.0;
        }
        i++;
    }

    /// <summary>
    /// Puts the min and max labels just left of the axis at the heights of their values, and
    /// centres the title and legend over the middle of the X range, above the height of titleZ.
    /// </summary>
    private void DrawAxisZText()
    {
        int num = (invertLeftResults ? (-1) : 1);
        // The title is anchored at -MinZ when inverting and at MaxZ otherwise, and at zero when
        // the range is reversed.
        double titleZ = (invertLeftResults ? (-MinZ) : MaxZ);
        if (MaxZ < MinZ)
        {
            titleZ = 0.0;
        }
        // A label that has not been rendered yet has an ActualWidth of zero; measuring it with
        // unlimited space and arranging it at its desired size gives it a width, so the offsets
        // below come out right.
        if (AxisZTextMin.ActualWidth == 0.0)
        {
            AxisZTextMin.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            Rect finalRect = new Rect(AxisZTextMin.DesiredSize);
            AxisZTextMin.Arrange(finalRect);
        }
        if (AxisZTextMax.ActualWidth == 0.0)
        {
            AxisZTextMax.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            Rect finalRect = new Rect(AxisZTextMax.DesiredSize);
            AxisZTextMax.Arrange(finalRect);
        }
        if (AxisZName.ActualWidth == 0.0)
        {
            AxisZName.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            Rect finalRect = new Rect(AxisZName.DesiredSize);
            AxisZName.Arrange(finalRect);
        }
        // The right edges of both value labels sit 8 pixels left of the axis.
        Canvas.SetLeft(AxisZTextMin, GeometryInfo.XPtoXS(MinX) - DistanceFromAxisS - 8.0 - AxisZTextMin.ActualWidth);
        Canvas.SetLeft(AxisZTextMax, GeometryInfo.XPtoXS(MinX) - DistanceFromAxisS - 8.0 - AxisZTextMax.ActualWidth);
        Canvas.SetLeft(AxisZName, GeometryInfo.XPtoXS(MinX + (MaxX - MinX) / 2.0) - AxisZName.ActualWidth / 2.0);
        if (ExtraTitle != null && ExtraTitle.Count > 0)
        {
            Canvas.SetLeft(AxisZExtraTitle, GeometryInfo.XPtoXS(MinX + (MaxX - MinX) / 2.0) - AxisZExtraTitle.ActualWidth / 2.0);
        }
        double deltaZ = DrawingObject.ViewInfo.DeltaZ;
        double minZOnView = 0.0;
        double maxZOnView = 0.0;
        if (MaxZ > MinZ)
        {
            minZOnView = DrawingObject.GetZPOnView(MinZ * num);
            maxZOnView = DrawingObject.GetZPOnView(MaxZ * num);
        }
        Canvas.SetTop(AxisZTextMin, GeometryInfo.ZPtoYS(deltaZ + minZOnView));
        Canvas.SetTop(AxisZTextMax, GeometryInfo.ZPtoYS(deltaZ + maxZOnView));
        // The title sits 32 pixels above its anchor, and the legend a further 16 pixels higher per
        // line; with 3 titles the legend is 80 pixels above the anchor.
        Canvas.SetTop(AxisZName, GeometryInfo.ZPtoYS(DrawingObject.ViewInfo.DeltaZ + DrawingObject.GetZPOnView(titleZ)) - 32.0);
        if (ExtraTitle != null && ExtraTitle.Count > 0)
        {
            Canvas.SetTop(AxisZExtraTitle, GeometryInfo.ZPtoYS(DrawingObject.ViewInfo.DeltaZ + DrawingObject.GetZPOnView(titleZ)) - (32 + 16 * ExtraTitle.Count));
        }
    }

    /// <summary>
    /// Repositions the elements that already exist using the current GeometryInfo and view offsets.
    /// It creates no new ticks, so the tick count stays as the constructor built it.
    /// </summary>
    public void Recalculate()
    {
        DrawAxisZ();
        DrawAxisZSegmentList();
        DrawAxisZText();
    }

    public void Destroy()
    {
    }

    /// <summary>
    /// Rounds the magnitude of value up to the next step of its leading place: 37.5 gives 40, 250
    /// gives 300, 0.042 gives 0.05, and 0 gives 0. Negative input is made positive first.
    /// </summary>
    public static double CalculateMinXMaxX(double value)
    {
        string numberDecimalSeparator = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        double num = value;
        if (num < 0.0)
        {
            num *= -1.0;
        }
        string text = num.ToString();
        int exponentIndex = text.IndexOfAny(new char[2] { 'E', 'e' });
        double result;
        // For exponent form, the fractional mantissa digits are removed and the leading digit is
        // incremented, so 1.5E-05 becomes 2E-05 and 9E-05 becomes 10E-05.
        if (exponentIndex != -1)
        {
            int separatorIndex = text.IndexOf(numberDecimalSeparator);
            if (separatorIndex != -1)
            {
                string oldValue = text.Substring(separatorIndex, exponentIndex - separatorIndex);
                text = text.Replace(oldValue, string.Empty);
            }
            string s = text.Substring(0, 1);
            text = text.Substring(1);
            int nextDigit = int.Parse(s) + 1;
            text = nextDigit + text;
            return double.Parse(text);
        }
        // The separator index is the count of integer digits. It drops by one for each zero digit
        // passed, so the power of ten tracks the place of the first non-zero digit d, where
        // 10^(place) times (d + 1) is returned; for 0.042 this gives 10^-2 times 5.
        int digitPosition = text.IndexOf(numberDecimalSeparator);
        if (digitPosition != -1)
        {
            result = 0.0;
            foreach (char c in text)
            {
                if (c.ToString() != numberDecimalSeparator)
                {
                    result = Math.Pow(10.0, digitPosition - 1);
                    int digit = short.Parse(c.ToString());
                    if (digit != 0)
                    {
                        result = result * digit + result;
                        break;
                    }
                    digitPosition--;
                }
            }
        }
        else
        {
            result = 0.0;
            char[] charArray = text.ToCharArray(0, 1);
            // Whole numbers use only the first digit: 250 has three digits, so 10^2 * 2 + 10^2 =
            // 300.
            if (charArray.Length >= 1 && short.Parse(charArray[0].ToString()) != 0)
            {
                result = Math.Pow(10.0, text.Length - 1) * short.Parse(charArray[0].ToString()) + Math.Pow(10.0, text.Length - 1);
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the first non-zero digit of the absolute value as written in the current culture,
    /// for example 2 for 250 and 4 for 0.04, or 0 when there is no such digit.
    /// </summary>
    public static int CalculateStep(double value)
    {
        double num = value;
        if (num < 0.0)
        {
            num *= -1.0;
        }
        string text = num.ToString();
        text.IndexOf(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
        int result = 0;
        foreach (char c in text)
        {
            if (c.ToString() != CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)
            {
                result = short.Parse(c.ToString());
                if (result != 0)
                {
                    break;
                }
            }
        }
        return result;
    }
}
