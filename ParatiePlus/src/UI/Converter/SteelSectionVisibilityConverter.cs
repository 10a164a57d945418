/*
 * Chooses an element's visibility from a steel section type and a parameter naming a type. The
 * rules differ from SteelSectionTypeVisibilityConverter: a match on I, C or CC gives Visible, and
 * a match on None or O gives Hidden. BAR gives Hidden for parameter "BAR" or "I". Every other
 * pairing, including a null value or parameter, gives Collapsed, so the element takes no space.
 */
using ParatiePlusModel.Model;
using System;
using System.Windows;
using System.Windows.Data;

namespace ParatiePlus.UI.Converter
{
    class SteelSectionVisibilityConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return Visibility.Collapsed;

            var param = parameter as string;
            if (null == param)
                return Visibility.Collapsed;

            // The value is unboxed directly, and the parameter is compared as exact,
            // case-sensitive text.
            var sectionType = (SteelSectionTypeEnum)value;
            switch (sectionType)
            {
                case SteelSectionTypeEnum.None:
                    if (param == "None")
                        return Visibility.Hidden;
                    break;
                case SteelSectionTypeEnum.O:
                    if (param == "O")
                        return Visibility.Hidden;
                    break;
                case SteelSectionTypeEnum.I:
                    if (param == "I")
                        return Visibility.Visible;
                    break;
                case SteelSectionTypeEnum.C:
                    if (param == "C")
                        return Visibility.Visible;
                    break;
                case SteelSectionTypeEnum.CC:
                    if (param == "CC")
                        return Visibility.Visible;
                    break;
                case SteelSectionTypeEnum.BAR:
                    // BAR with "I" yields Hidden rather than Collapsed, so an I-section element
                    // keeps its space when the section is a bar.
                    if (param == "BAR" || param == "I")
                        return Visibility.Hidden;
                    break;
            }
            // Reached by every pairing that the switch did not resolve.
            return Visibility.Collapsed;


        }

        /// <summary>
        /// This direction returns null and converts nothing.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
