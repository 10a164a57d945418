using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Windows;
using System.Windows.Data;

namespace ParatiePlus.UI.Converter
{
    /// <summary>
    /// The parameter names a property of the bound object whose value decides visibility.
    /// </summary>
    public class NotNullWithParameterVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the NotNull is not Null, it returns <see cref="Visibility.Visible"/>.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null && parameter != null)
            {
                string test = parameter.ToString();
                // GetProperty returns null for an unknown name, and the call on it throws, so the
                // parameter must name a public property.
                object inputProp = value.GetType().GetProperty(test).GetValue(value, null);
                if (inputProp != null)
                {
                    // A physical quantity is visible only when it holds a value, whatever that
                    // value is.
                    if (inputProp is PhysicalBase)
                    {
                        if (((PhysicalBase)inputProp).Value.HasValue)
                        {
                            return Visibility.Visible;
                        }
                        return Visibility.Collapsed;
                    }
                    else if (inputProp is SoilBehaviourEnum)
                    {
                        // For these enums NONE means unset and collapses the field; any other
                        // member falls through to visible.
                        if ((SoilBehaviourEnum)inputProp == SoilBehaviourEnum.UNDEFINED) return Visibility.Collapsed;
                    }
                    else if (inputProp is SoilClayBehaviourEnum)
                    {
                        if ((SoilClayBehaviourEnum)inputProp == SoilClayBehaviourEnum.UNDEFINED) return Visibility.Collapsed;
                    }
                    else if (inputProp is ConcreteSectionTypeEnum)
                    {
                        if ((ConcreteSectionTypeEnum)inputProp == ConcreteSectionTypeEnum.None) return Visibility.Collapsed;
                    }
                    else if (inputProp is SteelSectionTypeEnum)
                    {
                        if ((SteelSectionTypeEnum)inputProp == SteelSectionTypeEnum.None) return Visibility.Collapsed;
                    }

                    // Any other non-null property value counts as set.
                    return Visibility.Visible;
                }
            }
            // A null value, parameter or property value collapses the field.
            return Visibility.Collapsed;
        }

        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
