/*
 * Drives a radio group over WallSectionTypeEnum, one button per type with "GENERIC",
 * "SOLID_OR_PILES" or "SHEETPILES" as parameter. Convert checks the button matching the bound
 * value, and ConvertBack maps the button's parameter back to the enum.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using log4net;
using ParatiePlusModel.Model;

namespace ParatiePlus.UI.Converter {
    public class WallSectionTypeBooleanConverter : IValueConverter {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(WallSectionTypeBooleanConverter));
        
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            var isConverted = false;
            if (null != value && null != parameter) {
                // A failed cast is logged and leaves the button unchecked.
                try {
                    var value_ = (WallSectionTypeEnum)value;
                    switch (parameter.ToString()) {
                        case "GENERIC":
                            isConverted = value_ == WallSectionTypeEnum.GENERIC;
                            break;
                        case "SOLID_OR_PILES":
                            isConverted = value_ == WallSectionTypeEnum.SOLID_OR_PILES;
                            break;
                        case "SHEETPILES":
                            isConverted = value_ == WallSectionTypeEnum.SHEETPILES;
                            break;
                    }
                }
                catch (Exception e) {
                    Logger.Error("error during combined wall section type conversion", e);
                }
            }

            Logger.Debug("CwallSectionTypeBooleanConverter from:" + value?.ToString() + " to:" +
                         isConverted.ToString());
            return isConverted;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            // The value must be a boxed bool, or this cast throws.
            var bool_ = (bool)value;
            var conv_ = WallSectionTypeEnum.GENERIC; // default value
            // A null or unrecognised parameter leaves GENERIC as the result.
            if (null != parameter) {
                switch (parameter.ToString()) {
                    case "GENERIC":
                        conv_ = WallSectionTypeEnum.GENERIC;
                        break;
                    case "SOLID_OR_PILES":
                        conv_ = WallSectionTypeEnum.SOLID_OR_PILES;
                        break;
                    case "SHEETPILES":
                        conv_ = WallSectionTypeEnum.SHEETPILES;
                        break;
                }
            }

            return conv_;
        }
    }
}
