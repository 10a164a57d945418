/*
 * Shows the pressure a slope surcharge exerts and turns edited text back into a pressure value.
 * Convert computes the pressure from the horizontal extent between StartX and EndX, the quota and
 * the first soil layer, formats it, and records PhysicalPressure in rememberType. ConvertBack
 * builds its result from that type, so it returns null until Convert has run with a contribution
 * item.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using ParatiePlus.Util;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;

namespace ParatiePlus.UI.Converter
{
    class SlopeSurchargeQuotePressureValueConverter : IValueConverter
    {
        private Type rememberType;
        public object Convert(object? value, Type? targetType, object? parameter, CultureInfo? culture)
        {
            object? returnedValue = null;
            if (value != null && value is SlopeSurchargeContributionItem)
            {
                rememberType = typeof(PhysicalPressure);
                // All of these inputs are needed; if any is missing or the soil layer list is
                // empty, Convert returns null and nothing is shown.
                if ((value is SlopeSurchargeContributionItem)
                    && (((SlopeSurchargeContributionItem)value).EndX != null)
                    && (((SlopeSurchargeContributionItem)value).Quota != null)
                    && (((SlopeSurchargeContributionItem)value).StartX != null)
                    && ((SlopeSurchargeContributionItem)value).SoilLayerList != null
                    && ((SlopeSurchargeContributionItem)value).SoilLayerList.Count >= 1)
                {
                    returnedValue = NumericUtils.PrintFormat(SoilAnalyzer.GetPressureFromSoil(
                        new PhysicalLength(((SlopeSurchargeContributionItem)value).EndX.Value.Value! - ((SlopeSurchargeContributionItem)value).StartX.Value.Value!),
                        ((SlopeSurchargeContributionItem)value).Quota!,
                        ((SlopeSurchargeContributionItem)value).SoilLayerList[0]));
                }
            }
            return returnedValue;
        }

        public object? ConvertBack(object value, Type targetType, object? parameter, CultureInfo culture)
        {
            object? returnedValue = null;

            if (value != null && !string.IsNullOrEmpty(value.ToString()) && rememberType != null)
            {
                // Spaces are removed and "." becomes the current decimal separator, so "1 234.5"
                // becomes "1234,5" under a comma-decimal culture and parses to 1234.5.
                var valueString = value.ToString().Replace(" ", "").Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                if (double.TryParse(valueString, out var returnValueDouble))
                {
                    returnedValue = Activator.CreateInstance(rememberType, returnValueDouble);
                }
                else
                {
                    // Text that still fails to parse is returned as the edited string, not as a
                    // pressure, while empty input falls through to a default-constructed instance
                    // below.
                    return valueString;
                }
            }
            else if (rememberType != null)
            {
                returnedValue = Activator.CreateInstance(rememberType);
            }
            return returnedValue;
        }
    }
}
