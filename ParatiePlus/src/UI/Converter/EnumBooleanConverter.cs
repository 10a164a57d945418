using System;
using System.Globalization;
using System.Windows.Data;

namespace ParatiePlus.UI.Converter {
    /// <summary>
    /// Radio-button mapping for an enum property (soil behaviour, clay behaviour): checked when the value
    /// is the member named by the parameter; a checked button writes that member of the bound property's
    /// enum back, an unchecked one writes nothing.
    /// </summary>
    public class EnumBooleanConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            return value is Enum member && member.ToString() == parameter?.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return value is true ? Enum.Parse(targetType, parameter.ToString()) : Binding.DoNothing;
        }
    }
}
