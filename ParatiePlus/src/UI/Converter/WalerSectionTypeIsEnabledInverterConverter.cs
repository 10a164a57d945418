/*
 * Turns a waler section type into an IsEnabled flag that is true for every type except the one
 * named by the converter parameter, compared by enum name. A null value or parameter gives false,
 * and ConvertBack returns null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.UI.Converter {
    internal class WalerSectionTypeIsEnabledInverterConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if (value == null || parameter == null) {
                return false;
            }

            var parameterString = parameter.ToString();
            var walerSectionType = (WalerSectionTypeEnum)value;

            if (walerSectionType.ToString() != parameterString) {
                return true;
            }

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return null;
        }
    }
}
