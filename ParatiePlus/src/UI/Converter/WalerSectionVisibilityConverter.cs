/*
 * Shows a panel only when the bound waler section type matches the panel's parameter string, and
 * collapses it otherwise, including for a null value or a non-string parameter. One-way only:
 * ConvertBack returns null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.UI.Converter {
    internal class WalerSectionVisibilityConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if (value == null) {
                return Visibility.Collapsed;
            }

            var parameterString = parameter as string;
            if (parameterString == null) {
                return Visibility.Collapsed;
            }

            // Enum members not listed here fall through to Collapsed.
            switch ((WalerSectionTypeEnum)value) {
                case WalerSectionTypeEnum.RECTANGULAR:
                    if (parameterString == "RECTANGULAR") {
                        return Visibility.Visible;
                    }

                    break;
                case WalerSectionTypeEnum.CC:
                    if (parameterString == "CC") {
                        return Visibility.Visible;
                    }

                    break;
                // H and HH both answer to the "HH" parameter, so one panel serves the two types; a
                // parameter of "H" never shows anything.
                case WalerSectionTypeEnum.H:
                case WalerSectionTypeEnum.HH:
                    if (parameterString == "HH") {
                        return Visibility.Visible;
                    }

                    break;
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return null;
        }
    }
}
