using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlus.Util;
using System;
using System.Windows.Data;

namespace ParatiePlus.UI.Converter
{
    /// <summary>
    /// Represents an <see cref="IValueConverter"/> that converts to the specific visualization format which uses Scientific notation or decimal point depending on how small the value is.
    /// </summary>
    public class NumericVisualizationConverter : IValueConverter
    {
        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. Uses <see cref="NumericUtils.PrintFormat(double)" /> for Double values and for the value of a <see cref="PhysicalBase"/>.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            object visValue = null;
            if (value != null)
            {
                // An unset PhysicalBase or a value of another type is shown as 0, not left blank.
                double dblValue = 0;
                if (value is double)
                {
                    dblValue = (double)value;
                }
                else if (value is PhysicalBase)
                {
                    if (((PhysicalBase)value).Value.HasValue) dblValue = ((PhysicalBase)value).Value.Value;
                }
                // Formatting is left to NumericUtils.PrintFormat, so the culture argument has no
                // effect here.
                visValue = NumericUtils.PrintFormat(dblValue);
            }
            return visValue;

        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string stringValue = value as string;
            double doubleValue;
            // Unlike Convert, parsing uses the binding culture, so the two directions can differ
            // if it differs from the current culture.
            if (stringValue != null && double.TryParse(stringValue, System.Globalization.NumberStyles.Any, culture, out doubleValue))
                return doubleValue;
            // Returns null, not the original text, when parsing fails.
            return null;
        }
    }
}
