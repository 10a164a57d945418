/*
 * Binds radio buttons with parameters "linear", "tabular" and "custom" to a WaterTypeEnum
 * property. Convert checks the button whose name matches the current type, and ConvertBack writes
 * the checked button's type. A null value or parameter, or an unknown name, leaves the button
 * unchecked.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using log4net;
using ParatiePlusModel.Model;

namespace ParatiePlus.UI.Converter {
    public class WaterTypeEnumConverter : IValueConverter {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(WaterTypeEnumConverter));

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            var isConverted = false;
            if (null != value && null != parameter) {
                // A value that is not a WaterTypeEnum makes this cast throw; nothing catches it.
                var value_ = (WaterTypeEnum)value;
                switch (parameter.ToString()) {
                    case "linear":
                        isConverted = value_ == WaterTypeEnum.LINEAR;
                        break;
                    case "tabular":
                        isConverted = value_ == WaterTypeEnum.TABULAR;
                        break;
                    case "custom":
                        isConverted = value_ == WaterTypeEnum.CUSTOM;
                        break;
                }
            }

            // Every call logs its input and result at debug level.
            Logger.Debug("WaterTypeEnumConverter from:" + value?.ToString() + " to:" +
                         isConverted.ToString());
            return isConverted;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            // Only the checked button writes the type named by its parameter; the button WPF clears
            // writes nothing. An unknown name gives null.
            if (!(value is bool isChecked && isChecked)) return Binding.DoNothing;
            // A null parameter reaches ToString here and throws.
            switch (parameter.ToString()) {
                case "linear":
                    return WaterTypeEnum.LINEAR;
                case "tabular":
                    return WaterTypeEnum.TABULAR;
                case "custom":
                    return WaterTypeEnum.CUSTOM;
                default:
                    return null;
            }
            
        }
    }
}
