#region Using

using System;
using System.Globalization;
using System.Windows.Data;
using ParatiePlusModel.Model.PhysicalQuantities;

#endregion

namespace ParatiePlus.UI.Component.Converter
{
    /// <summary>
    /// Converter which shows the Physical Quantity Uom.
    /// </summary>
    class EfgTextBoxUomConverter : IValueConverter
    {
        /// <summary>
        /// Converts the Physical Base Value for using it in a binding
        /// </summary>
        /// <param name="value">Source</param>
        /// <param name="targetType">TargetType</param>
        /// <param name="parameter">Parameter</param>
        /// <param name="culture">Culture</param>
        /// <returns>Converted metric binding value</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null passes through unchanged, so the bound target receives null rather than an
            // empty string.
            if (value == null)
                return value;

            if (value is PhysicalBase)
            {
                if (value == null) return "";
                // The label follows the unit system currently in use, so the same quantity can
                // show different units after the system changes.
                return (value as PhysicalBase).UomLabelOfCurrentUomSystem;
            }

            // Non-physical values get no unit text.
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
