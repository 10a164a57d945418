/*
 * Formats to five significant digits (123456 gives "1.2346E+05"), forcing '.' as the decimal
 * separator.
 */
using System.Globalization;

namespace ParatieAnalysis.Utils;

public static class DoubleNumberRenderer
{
    public static string RenderDoubleNumber(double number)
    {
        return number.ToString("G5").Replace(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".");
    }
}
