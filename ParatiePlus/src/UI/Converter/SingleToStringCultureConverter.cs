/*
 * Formats float values as text in the current culture and parses edited text back, ignoring the
 * culture WPF passes in.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace ParatiePlus.UI.Converter
{
    public class SingleToStringCultureConverter : IValueConverter
    {
        public object Convert(object? value, Type? targetType, object? parameter, CultureInfo? culture)
        {
            if (value is float f)
            {
                var format = parameter as string;
                if (format != null && !string.IsNullOrEmpty(format))
                    return f.ToString(format, CultureInfo.CurrentCulture);

                // Without a format parameter the "N" format applies, so 1234.5f shows as
                // "1,234.50" under an English culture.
                return f.ToString("N", CultureInfo.CurrentCulture);
            }
            else
            if (value == null)
                return null;
            else
                return value.ToString();
        }

        public object? ConvertBack(object value, Type targetType, object? parameter, CultureInfo culture)
        {
            if (value is string strValue)
            {
                // NumberStyles.Any accepts group separators, signs and currency symbols; text that
                // does not parse is returned unchanged.
                if (float.TryParse(strValue, NumberStyles.Any, CultureInfo.CurrentCulture, out float floatValue))
                    return floatValue;
            }

            return value;
        }
    }
}
