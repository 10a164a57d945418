/*
 * Inverse checkbox for the water type: the box is checked only when the type is LINEAR, and
 * unchecked for null or any other type. ConvertBack needs a boxed bool: checked writes LINEAR and
 * unchecked writes TABULAR, so toggling never produces any other type.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using log4net;
using ParatiePlusModel.Model;

namespace ParatiePlus.UI.Converter {
    public class WaterUserDefinedPressureBooleanInverterConverter : IValueConverter {
        private static readonly ILog Logger =
            LogManager.GetLogger(typeof(WaterUserDefinedPressureBooleanInverterConverter));
        
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            var isConverted = false;
            if (null != value) {
                isConverted = (WaterTypeEnum)value == WaterTypeEnum.LINEAR;
            }

            Logger.Debug("WaterUserDefinedPressureBooleanInverterConverter from:" + value?.ToString() + " to:" +
                         isConverted.ToString());
            return isConverted;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            var isChecked = (bool)value;
            return isChecked ? WaterTypeEnum.LINEAR : WaterTypeEnum.TABULAR;
        }
    }
}
