using System;
using System.Globalization;
using System.Windows.Data;

namespace ParatiePlus.UI.Converter
{
    /// <summary>
    /// Enables a control only while the bound value is not null.
    /// </summary>
    public class NullIsEnabledConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
