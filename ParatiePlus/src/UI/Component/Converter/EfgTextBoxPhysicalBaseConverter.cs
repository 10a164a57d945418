/*
 * WPF value converter that returns the value unchanged in both directions, binding it without any
 * transformation.
 */
#region Using

using System;
using System.Globalization;
using System.Windows.Data;
using ParatiePlusModel.Model.PhysicalQuantities;

#endregion

namespace ParatiePlus.UI.Component.Converter
{
    class EfgTextBoxPhysicalBaseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
