/*
 * Extension helpers on double: per-mille text for result printouts, and degree/radian conversion
 * by the factor PI / 180.
 */
namespace CustomExtensions
{
    public static class DoubleExtensions
    {
        public static string PerMille(this double value)
        {
            // Example: 0.0035 becomes 3.5 and prints as 3.50 followed by the invariant per-mille
            // symbol.
            value *= 1000;
            return value.ToString("F2") + " " + System.Globalization.NumberFormatInfo.InvariantInfo.PerMilleSymbol;
        }

        public static double ToRadians(this double degrees)
        {
            return degrees * System.Math.PI / 180d;
        }

        public static double ToDegrees(this double radians)
        {
            return radians * 180d / System.Math.PI;
        }
    }
}
