/*
 * Checks the water-type radio button named by its parameter, with one extra rule: the "linear"
 * button is checked only when the type is LINEAR and the USB key licence service's CheckModule(10)
 * passes. ConvertBack turns the checked button back into its type.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using log4net;
using ParatiePlus.Util;
using ParatiePlusModel.Model;

namespace ParatiePlus.UI.Converter {
    public class WaterTypeEnumAndSeepageConverter : IValueConverter {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(WaterTypeEnumConverter));
                
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // A null value or parameter, or an unrecognised name, leaves the button unchecked.
            var isConverted = false;
            if (null != value && null != parameter) {
                var value_ = (WaterTypeEnum)value;
                switch (parameter.ToString()) {
                    case "linear":
                        // Because && short-circuits, the licence check runs only once the type is
                        // already LINEAR.
                        isConverted = value_ == WaterTypeEnum.LINEAR
                                      && ServiceLocator
                                          .UsbKeyLicenseService.CheckModule(10);
                        break;
                    case "tabular":
                        isConverted = value_ == WaterTypeEnum.TABULAR;
                        break;
                    case "custom":
                        isConverted = value_ == WaterTypeEnum.CUSTOM;
                        break;
                }
            }

            Logger.Debug("WaterTypeEnumConverter from:" + value?.ToString() + " to:" +
                         isConverted.ToString());
            return isConverted;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            // Only the checked button writes the type named by its parameter; the button WPF clears
            // writes nothing. The write-back skips the licence check, and an unknown name gives null.
            if (!(value is bool isChecked && isChecked)) return Binding.DoNothing;
            // A null parameter reaches ToString here and throws, while Convert returns false for
            // it.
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
