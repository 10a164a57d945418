using System;
using System.Globalization;
using System.Windows.Data;

namespace ParatiePlus.UI.Converter
{
    /// <summary>
    /// Shows the second radio of a pair as checked while the flag of its partner is false; a value
    /// that is not a bool shows unchecked. Nothing is written back: the partner's binding writes.
    /// </summary>
    public class BooleanInverterConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
