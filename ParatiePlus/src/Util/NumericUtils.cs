/*
 * Formats numbers as general-format strings in the current culture, with the significant digits
 * taken from the view settings or from the caller.
 */
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Globalization;

namespace ParatiePlus.Util
{
    public static class NumericUtils
    {
        public static string PrintFormat(double value)
        {
            int significantDigits = ServiceLocator.ApplicationService.Setting.ViewSetting.SignificantDigits;
            // Zero or a negative count falls back to 5; e.g. 3 digits gives "G3", so 12345.678
            // prints as "1.23E+04" and 0.0012345 as "0.00123".
            string gRule = "G" + (significantDigits > 0 ? significantDigits : 5); // 5 significant digits by default
            return value.ToString(gRule, CultureInfo.CurrentCulture);
        }

        public static string PrintFormat(double value, int significantDigits)
        {
            string gRule = "G" + (significantDigits > 0 ? significantDigits : 5);
            return value.ToString(gRule, CultureInfo.CurrentCulture);
        }

        public static string PrintFormat(PhysicalBase physicalValue)
        {
            // A null object or a null value gives an empty string.
            if (physicalValue != null && physicalValue.Value != null)
            {
                return PrintFormat(physicalValue.Value.Value);
            }
            return string.Empty;
        }
    }
}
