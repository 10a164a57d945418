/*
 * Maps a water type to a checkbox state: the box is checked for any type whose underlying number
 * is not zero, and unchecked for null. ConvertBack needs a boxed bool and writes TABULAR when the
 * box is checked and LINEAR when it is not.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using log4net;
using ParatiePlusModel.Model;

namespace ParatiePlus.UI.Converter {
    public class WaterUserDefinedPressureBooleanConverter : IValueConverter {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(WaterUserDefinedPressureBooleanConverter));

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            var isConverted = false;
            if (null != value) {
                isConverted = (WaterTypeEnum)(value) != 0;
            }

            Logger.Debug("WaterUserDefinedPressureBooleanConverter from:" + value?.ToString() + " to:" +
                         isConverted.ToString());
            return isConverted;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            var isChecked = (bool)value;
            return isChecked ? WaterTypeEnum.TABULAR : WaterTypeEnum.LINEAR;
        }
    }
}
