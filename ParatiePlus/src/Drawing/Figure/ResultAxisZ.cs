/*
 * Draws a vertical value axis for a horizontal result diagram on a WPF Canvas: an axis line,
 * evenly spaced tick marks, min/max value labels and a bold title with an optional bracketed
 * subtitle. The constructor reads the wall X range and the result min/max from the drawing object,
 * derives a tick step, creates every shape once and adds it to the canvas, then calls Recalculate.
 * Recalculate only repositions those shapes through GeometryInfo and the drawing object's view
 * mapping, so it can run again when the view changes. Two static helpers work on the decimal
 * digits of a value: one gives its first non-zero digit, the other rounds it up by its leading
 * digit.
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
using ParatiePlusLocalization;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Drawing.Figure;

public class ResultAxisZ
{
    private GeometryInfo GeometryInfo;
    private Canvas Canvas;

    private ResultBaseHorizontalDO DrawingObject;

    private string Name, Uom, ExtraTitle;

    /// <summary>
    /// Offset in screen units to the left of the left wall's screen X. The axis line, the tick
    /// marks and the value labels are all placed relative to it.
    /// </summary>
    private double DistanceFromAxisS;

    public Line AxisZ, AxisZSegment;

    public List<Line> AxisZSegmentList;

    public TextBlock AxisZTextMin, AxisZTextMax;

    /// <summary>
    /// MinX and MaxX are the wall X positions in model units. MinZ and MaxZ are the result range,
    /// and SegmentStepZ is the spacing between ticks in result units.
    /// </summary>
    public double MinX, MaxX, MinZ, MaxZ, SegmentStepZ;
    public int numberOfSegment;

    private bool IsEnvelope;

    public TextBlock AxisZName { get; set; }

    public TextBlock AxisZExtraTitle { get; set; }

    /// <summary>
    /// When true, each result value is multiplied by -1 before GetZPOnView, which flips the
    /// direction in which the axis grows on screen.
    /// </summary>
    private bool invertLeftResults = true;

    public ResultAxisZ()
    {
    }

    public ResultAxisZ(GeometryInfo geometryInfo, Canvas canvas, ResultBaseHorizontalDO drawingObject, string name,
        string uom, string extraTitle, bool isEnvelope, GraphicOptions graphicOptions, bool invertLeftResults = true)
    {
        GeometryInfo = geometryInfo;
        Canvas = canvas;

        DrawingObject = drawingObject;

        Name = name;
        Uom = uom;
        ExtraTitle = extraTitle;
        IsEnvelope = isEnvelope;
        this.invertLeftResults = invertLeftResults;
        DistanceFromAxisS = 12;

        MinX = DrawingObject.WallLeft.X.Value.Value;
        MaxX = DrawingObject.WallRight.X.Value.Value;

        MinZ = DrawingObject.MinMaxValues.Min;
        MaxZ = DrawingObject.MinMaxValues.Max;

        // The step is the larger absolute bound divided by its first non-zero digit. For MaxZ =
        // 250 and MinZ = -30 this gives 250 / 2 = 125.
        SegmentStepZ = Math.Abs(MaxZ) > Math.Abs(MinZ)
            ? Math.Abs(MaxZ) / CalculateStep(MaxZ)
            : Math.Abs(MinZ) / CalculateStep(MinZ);

        AxisZ = new Line();
        AxisZ.Stroke = Brushes.Black;
        AxisZ.StrokeThickness = 1;
        Canvas.Children.Add(AxisZ);

        AxisZSegmentList = new List<Line>();
        // For 250 and -30 with step 125 this is trunc(280 / 125) + 1 = 3 ticks, placed at -30, 95
        // and 220.
        var numberOfSegment = Math.Truncate(Math.Abs((MaxZ - MinZ) / SegmentStepZ)) + 1;

        // Calcolo numero segmenti assi
        this.numberOfSegment = (int)numberOfSegment;

        for (var i = 0; i < numberOfSegment; i++)
        {
            AxisZSegment = new Line();
            AxisZSegment.Stroke = Brushes.Black;
            AxisZSegment.StrokeThickness = 1;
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
        if (Uom != string.Empty)
        {
            AxisZName.Text += " (" + Uom + ")";
        }

        if (ExtraTitle != string.Empty)
        {
            AxisZExtraTitle.Text = "[" + ExtraTitle + "]";
        }

        if (IsEnvelope)
        {
            AxisZName.Text += " (" + ResultsDiagramRes.Envelope + ")";
        }

        AxisZTextMin.TextAlignment = TextAlignment.Right;
        AxisZTextMax.TextAlignment = TextAlignment.Right;
        AxisZName.TextAlignment = TextAlignment.Right;
        AxisZExtraTitle.TextAlignment = TextAlignment.Right;

        AxisZTextMin.MinWidth = 35;
        AxisZTextMin.MinHeight = 35;
        AxisZTextMin.MaxWidth = 400;

        AxisZTextMax.MinWidth = 35;
        AxisZTextMax.MinHeight = 35;
        AxisZTextMax.MaxWidth = 400;

        AxisZName.Width = 200;
        AxisZName.MinHeight = 35;
        AxisZName.MaxWidth = 400;

        AxisZExtraTitle.MinWidth = 200;
        AxisZExtraTitle.MinHeight = 35;
        AxisZExtraTitle.MaxWidth = 400;

        AxisZName.FontWeight = FontWeights.Bold;

        FontManager.ApplyFontForResultsGrid(AxisZTextMin);
        FontManager.ApplyFontForResultsGrid(AxisZTextMax);
        FontManager.ApplyFontForResultsGrid(AxisZName);
        FontManager.ApplyFontForResultsGrid(AxisZExtraTitle);

        Canvas.Children.Add(AxisZTextMin);
        Canvas.Children.Add(AxisZTextMax);
        Canvas.Children.Add(AxisZName);

        // The extra title is always created, but it joins the canvas only when it has text.
        if (ExtraTitle != string.Empty)
        {
            Canvas.Children.Add(AxisZExtraTitle);
        }

        // Laying out the labels here lets DrawAxisZText read their ActualWidth. When a width is
        // still zero, it measures the label itself.
        AxisZTextMin.UpdateLayout();
        AxisZTextMax.UpdateLayout();
        AxisZName.UpdateLayout();
        AxisZExtraTitle.UpdateLayout();

        Recalculate();
    }

    // Disegna asse
    private void DrawAxisZ()
    {
        // -1 mirrors every value when invertLeftResults is set, so the axis runs from the mirrored
        // MinZ to the mirrored MaxZ.
        int verticalOrientation = invertLeftResults ? -1 : 1;
        AxisZ.X1 = GeometryInfo.XPtoXS(MinX) - DistanceFromAxisS;
        AxisZ.Y1 = GeometryInfo.ZPtoYS(DrawingObject.ViewInfo.DeltaZ +
                                       DrawingObject.GetZPOnView(MinZ * verticalOrientation));

        AxisZ.X2 = AxisZ.X1;
        AxisZ.Y2 = GeometryInfo.ZPtoYS(DrawingObject.ViewInfo.DeltaZ +
                                       DrawingObject.GetZPOnView(MaxZ * verticalOrientation));
    }

    private void DrawAxisZSegmentList()
    {
        var i = 0;
        // The tick index follows the order in AxisZSegmentList. Summing the floating step can give
        // one iteration more than the precomputed count, and the index guard in DrawAxisZSegment
        // skips it.
        for (var z = MinZ; z <= MaxZ; z += SegmentStepZ)
        {
            DrawAxisZSegment(z, i++);
        }
    }

    // Disegna segmento asse
    private void DrawAxisZSegment(double z, int i)
    {
        int verticalOrientation = invertLeftResults ? -1 : 1;
        if (i < AxisZSegmentList.Count)
        {
            double segmentSize;

            // These are exact comparisons. MinZ always matches the first tick, but 0 and MaxZ get
            // the long mark and the thick zero line only when the summed steps land on them
            // exactly.
            if (z == 0 || z == MinZ || z == MaxZ)
            {
                segmentSize = 10;
            }
            else
            {
                segmentSize = 4;
            }

            AxisZSegmentList[i].X1 = GeometryInfo.XPtoXS(MinX) - DistanceFromAxisS;
            AxisZSegmentList[i].X2 = GeometryInfo.XPtoXS(MinX) - DistanceFromAxisS + segmentSize;
            AxisZSegmentList[i].Y1 = GeometryInfo.ZPtoYS(DrawingObject.ViewInfo.DeltaZ +
                                                         DrawingObject.GetZPOnView(z * verticalOrientation));
            AxisZSegmentList[i].Y2 = AxisZSegmentList[i].Y1;

            if (z == 0)
            {
                AxisZSegmentList[i].StrokeThickness = 3;
            }
        }
    }

    private void DrawAxisZText()
    {
        // Imposto la X di Min
        int verticalOrientation = invertLeftResults ? -1 : 1;
        // This is the result value whose screen position anchors the titles. With inversion, -MinZ
        // matches the mirrored MinZ end of the axis; otherwise MaxZ is used.
        double labelMin = invertLeftResults ? -MinZ : MaxZ;
        // A label that has not been laid out yet has ActualWidth 0. Measuring and arranging it at
        // its desired size gives it a real width, which the right alignment below needs.
        if (AxisZTextMin.ActualWidth == 0)
        {
            AxisZTextMin.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            Rect newSize = new Rect(AxisZTextMin.DesiredSize);
            AxisZTextMin.Arrange(newSize);
        }

        // Imposto la X di Max
        if (AxisZTextMax.ActualWidth == 0)
        {
            AxisZTextMax.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            Rect newSize = new Rect(AxisZTextMax.DesiredSize);
            AxisZTextMax.Arrange(newSize);
        }

        // Imposto la X del Titolo
        if (AxisZName.ActualWidth == 0)
        {
            AxisZName.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            Rect newSize = new Rect(AxisZName.DesiredSize);
            AxisZName.Arrange(newSize);
        }

        // Subtracting the label width right-aligns each value label so that it ends 8 units left
        // of the axis line.
        Canvas.SetLeft(AxisZTextMin, GeometryInfo.XPtoXS(MinX) - DistanceFromAxisS - 8 - AxisZTextMin.ActualWidth);
        Canvas.SetLeft(AxisZTextMax, GeometryInfo.XPtoXS(MinX) - DistanceFromAxisS - 8 - AxisZTextMax.ActualWidth);
        // The title is centred horizontally on the midpoint between the two walls.
        Canvas.SetLeft(AxisZName,
            GeometryInfo.XPtoXS(MinX + ((MaxX - MinX) / 2)) - AxisZName.ActualWidth / 2);

        if (ExtraTitle != string.Empty)
        {
            Canvas.SetLeft(AxisZExtraTitle,
                GeometryInfo.XPtoXS(MinX + ((MaxX - MinX) / 2)) - AxisZExtraTitle.ActualWidth / 2);
        }

        // Imposto la Z di Min
        Canvas.SetTop(AxisZTextMin,
            GeometryInfo.ZPtoYS(DrawingObject.ViewInfo.DeltaZ +
                                DrawingObject.GetZPOnView(MinZ * verticalOrientation)));

        // Imposto la Z di Max
        Canvas.SetTop(AxisZTextMax,
            GeometryInfo.ZPtoYS(DrawingObject.ViewInfo.DeltaZ +
                                DrawingObject.GetZPOnView(MaxZ * verticalOrientation)));

        // Imposto la Z del Titolo
        Canvas.SetTop(AxisZName,
            GeometryInfo.ZPtoYS(
                DrawingObject.ViewInfo.DeltaZ + DrawingObject.GetZPOnView(labelMin)) -
            36);

        // The subtitle sits 48 units above the anchor value, which places it above the main title
        // at 36 units.
        if (ExtraTitle != string.Empty)
        {
            Canvas.SetTop(AxisZExtraTitle,
                GeometryInfo.ZPtoYS(
                    DrawingObject.ViewInfo.DeltaZ + DrawingObject.GetZPOnView(labelMin)) -
                48);
        }
    }

    /// <summary>
    /// Sets the axis line first, then the ticks, then the labels. It only moves existing shapes and
    /// creates none.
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

    // Restituisce valore
    public static double CalculateMinXMaxX(double value)
    {
        // Rounds the absolute value up by raising its leading digit by one at its own power of
        // ten. It reads the digits from the current-culture string, and both the string and the
        // parse below use that culture.
        var decimalSeparator = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;

        // Negative input is made positive, so both -37.5 and 37.5 give 40.
        var v = value < 0 ? value * -1 : value;
        var s = v.ToString();

        // In exponent form such as "1.5E-05", the text from the separator up to the E is removed,
        // giving "1E-05". Adding 1 to the first digit then gives "2E-05", which parses to 0.00002.
        var ei = s.IndexOfAny(new[] { 'E', 'e' });
        if (ei != -1)
        {
            var exponentialPartLength = s.IndexOf(decimalSeparator);
            if (exponentialPartLength != -1)
            {
                var decimalPlaces = s.Substring(exponentialPartLength, ei - exponentialPartLength);
                s = s.Replace(decimalPlaces, string.Empty);
            }

            var firstDigit = s.Substring(0, 1);
            s = s.Substring(1);
            var fd = int.Parse(firstDigit) + 1;
            s = fd + s;
            return double.Parse(s);
        }

        // i starts at the separator index and falls by one for each leading zero, so the first
        // non-zero digit n yields 10^(i-1) * (n + 1). For "37.5", i = 2 gives 10 * 4 = 40. For
        // "0.035", i falls to -1 at the 3, giving 0.01 * 4 = 0.04.
        var i = s.IndexOf(decimalSeparator);
        double minMax;
        if (i != -1)
        {
            minMax = 0;
            foreach (var c in s)
            {
                if (c.ToString() != decimalSeparator)
                {
                    minMax = Math.Pow(10, i - 1);

                    var n = short.Parse(c.ToString());
                    if (n != 0)
                    {
                        minMax = minMax * n + minMax;
                        break;
                    }
                    else
                    {
                        i--;
                    }
                }
            }
        }
        else
        {
            // For a whole number the power comes from the digit count, so "250" gives 100 * 2 +
            // 100 = 300. A value of 0 returns 0.
            minMax = 0;
            var d = s.ToCharArray(0, 1);
            if (d.Length >= 1)
            {
                var d1 = short.Parse(d[0].ToString());
                if (d1 != 0)
                {
                    minMax = Math.Pow(10, s.Length - 1) * d1 +
                             Math.Pow(10, s.Length - 1);
                }
            }
        }

        return minMax;
    }

    // Restituisce la prima cifra diversa da zero
    public static int CalculateStep(double value)
    {
        // Returns the first non-zero digit of the absolute value, skipping the decimal separator.
        // For example, 250 gives 2, -0.035 gives 3 and 0 gives 0.
        var v = value < 0 ? value * -1 : value;
        var s = v.ToString();

        var differenceIndex = 0;
        foreach (var cc in s)
        {
            if (cc.ToString() != CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)
            {
                differenceIndex = short.Parse(cc.ToString());
                if (differenceIndex != 0)
                {
                    break;
                }
            }
        }

        return differenceIndex;
    }
}
