/*
 * Shows an element only when the bound object is a Wall whose IsEnabled is true; any other object,
 * null included, collapses it, and ConvertBack returns null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.UI.Converter {
    public class WallVisibilityConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            var visibility = false;

            if (null != value && value is Wall) {
                visibility = ((Wall)value).IsEnabled;
            }

            return visibility ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return null;
        }
    }
}
