#region Using

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ParatiePlusModel.Model.PhysicalQuantities;

#endregion

namespace ParatiePlus.UI.Component.Converter
{
    /// <summary>
    /// Converter which returns the visibility of the Physical Quantity Uom.
    /// </summary>
    class EfgTextBoxUomVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Converts the Physical Base Value for using it in a binding
        /// </summary>
        /// <param name="value">Source</param>
        /// <param name="targetType">TargetType</param>
        /// <param name="parameter">Parameter</param>
        /// <param name="culture">Culture</param>
        /// <returns>Visibility of the Uom</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null is returned as-is, not as a Visibility, so the target falls back to its own
            // default.
            if (value == null)
                return value;

            if (value is PhysicalBase)
            {
                // The unit label is shown only for physical quantities; any other non-null value
                // collapses it.
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
