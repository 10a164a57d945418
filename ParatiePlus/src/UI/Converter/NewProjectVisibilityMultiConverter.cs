/*
 * Shows an element only when the first bound bool is true and the second is false; every other
 * combination collapses it.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace ParatiePlus.UI.Converter
{
    internal class NewProjectVisibilityMultiConverter : IMultiValueConverter
    {

        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Needs at least two values, both boxed bools; a shorter array or a value of another
            // type throws here.
            if ((bool)value[0] == true)
            {
                if ((bool)value[1] == false)
                {
                    return Visibility.Visible;
                }
                else
                {                   
                    return Visibility.Collapsed;
                }
            }
            else
            {
                return Visibility.Collapsed;
            }
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way; no values are written back to the sources.
            return null;
        }
    }
}
