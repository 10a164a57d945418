#region Using

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

#endregion

namespace ParatiePlus.UI.Component.Converter
{
    /// <summary>
    /// Converter which converts a thickness value between its text and numeric forms.
    /// </summary>
    class TextBoxMouseOverThicknessConverter : IValueConverter
    {
        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">******** Not Used ********</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// Value as text with a dot as decimal separator.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The display always uses '.' as the decimal separator, whatever the culture. A null
            // value throws here.
            return value.ToString().Replace(",",".");
        }

        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">******** Not Used ********</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// Converted value as Double.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object retValue = null;

            if (value != null && !string.IsNullOrEmpty(value.ToString()))
            {
                var convertvalue = value.ToString();
                // ',' is swapped to '.' before parsing with the invariant culture, so both are
                // accepted as decimal separator. For example, "1,5" becomes "1.5".
                convertvalue = convertvalue.Replace(" ", "").Replace(",", ".");
                double myValue;
                if (Double.TryParse(convertvalue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out myValue))
                    retValue = myValue;
            }

            return retValue;
        }
    }
}
