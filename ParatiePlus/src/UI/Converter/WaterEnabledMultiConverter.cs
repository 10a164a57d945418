/*
 * Combines several bound values into one enabled flag: every Wall among them must be enabled, and
 * every WaterTypeEnum must match the parameter "linear" or "tabular". Any null value, disabled
 * wall or mismatched water type returns false at once. Values of other types are ignored, so the
 * result is true only if at least one wall or matching type was seen. For example, an enabled wall
 * and LINEAR with "linear" give true, while an empty array gives false.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.UI.Converter {
    public class WaterEnabledMultiConverter : IMultiValueConverter {
        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture) {
            var enabled = false;
            foreach (var val in value) {
                if (null == val) {
                    return false;
                }

                var wall = val as Wall;
                if (null != wall) {
                    if (null != wall && wall.IsEnabled) {
                        enabled = true;
                    } else {
                        return false;
                    }
                }
                else if (val is WaterTypeEnum waterType) {
                    var p = parameter as string;
                    if (waterType == WaterTypeEnum.LINEAR && p == "linear") {
                        enabled = true;
                    } else if (waterType == WaterTypeEnum.TABULAR && p == "tabular") {
                        enabled = true;
                    } else {
                        return false;
                    }
                }
            }
            return enabled;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture) {
            throw new NotSupportedException();
        }
    }
}
