/*
 * Converts nothing in either direction: Convert and ConvertBack both return null for every input,
 * whatever the parameter or culture.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using log4net;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.UI.Converter {
    public class WallPositionConverter : IValueConverter {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(WallPositionConverter));

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
        
            return null;
        }
    }
}
