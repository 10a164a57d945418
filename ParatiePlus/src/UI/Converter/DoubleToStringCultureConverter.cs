using System;
using System.Globalization;
using System.Windows.Data;

namespace ParatiePlus.UI.Converter
{
    /// <summary>
    /// Represents an <see cref="IValueConverter"/> that converts Double to String and vice versa by using the <see cref="CultureInfo.CurrentCulture" />.
    /// </summary>
    public class DoubleToStringCultureConverter : IValueConverter
    {
        /// <summary>
        /// Converts a Double to a String using the <see cref="CultureInfo.CurrentCulture" />.
        /// </summary>
        /// <param name="value">The Double to convert.</param>
        /// <param name="targetType">The target type, which must be <see cref="string"/> or <see cref="object"/>.</param>
        /// <param name="parameter">The format string or null to use "N".</param>
        /// <param name="culture">The culture.</param>
        /// <returns>A String representation of the Double.</returns>
        /// <remarks>This is useful with controls like a <see cref="System.Windows.Controls.TextBox"/> to support the current culture.</remarks>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boxed double is formatted by culture; other types fall back to ToString,
            // which ignores the culture.
            if (value is double)
            {
                double doubleValue = (double)value;
                string format = parameter as string;
                // With no parameter, "N" gives grouped digits and two decimals, e.g. 1234.5
                // becomes "1,234.50" under en-US.
                if (format != null && !string.IsNullOrEmpty(format))
                    return doubleValue.ToString(format, CultureInfo.CurrentCulture);
                return doubleValue.ToString("N", CultureInfo.CurrentCulture);
            }
            else
            {
                if (value == null)
                    return null;
                return value.ToString();
            }
        }

        /// <summary>
        /// Converts a String to a Double using the <see cref="CultureInfo.CurrentCulture"/>.
        /// </summary>
        /// <param name="value">The String to parse to a Double.</param>
        /// <param name="targetType">The target type, which must be <see cref="double"/> or <see cref="object"/>.</param>
        /// <param name="parameter">Unused.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>If parsing succeeds, a Double representation of the String.  Otherwise, the original value.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The culture argument is ignored in favour of CultureInfo.CurrentCulture, so parsing
            // matches how Convert formatted the value.
            string stringValue = value as string;
            double doubleValue;
            // NumberStyles.Any accepts group separators and currency symbols, so text shown with
            // "N" formatting parses back.
            if (stringValue != null && double.TryParse(stringValue, NumberStyles.Any, CultureInfo.CurrentCulture, out doubleValue))
                return doubleValue;
            // On failed parse the raw string is returned, which the binding then reports as a
            // conversion error instead of writing a value.
            return value;
        }
    }
}
