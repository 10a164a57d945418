using System;
using System.Globalization;
using System.Windows.Data;
using ParatiePlusModel.Model;

namespace ParatiePlus.UI.Converter {
    /// <summary>
    /// Radio-button mapping for the soil behaviour: checked when the value is the member named by the
    /// parameter; a checked button writes that member back, an unchecked one writes nothing.
    /// </summary>
    public class SoilBehaviourBooleanConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            return value is SoilBehaviourEnum behaviour && behaviour.ToString() == parameter?.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return value is true ? Enum.Parse(typeof(SoilBehaviourEnum), parameter.ToString()) : Binding.DoNothing;
        }
    }
}
