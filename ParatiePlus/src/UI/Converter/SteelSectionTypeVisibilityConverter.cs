/*
 * Hides an element when the bound steel section type matches the parameter and shows it otherwise.
 * The parameter names a section type by its exact member text. Hidden keeps the element's layout
 * space. A null value or null parameter gives Visible.
 */
using ParatiePlusModel.Model;
using System;
using System.Windows;
using System.Windows.Data;

namespace ParatiePlus.UI.Converter
{
    class SteelSectionTypeVisibilityConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return Visibility.Visible;

            var param = parameter as string;
            if (null == param)
                return Visibility.Visible;

            // The value is unboxed directly to the enum, and the parameter is compared as exact,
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
                        return Visibility.Hidden;
                    break;
                case SteelSectionTypeEnum.C:
                    if (param == "C")
                        return Visibility.Hidden;
                    break;
                case SteelSectionTypeEnum.CC:
                    if (param == "CC")
                        return Visibility.Hidden;
                    break;
                case SteelSectionTypeEnum.BAR:
                    if (param == "BAR" || param == "I")
                        return Visibility.Hidden;
                    break;
                
            }
            // Any mismatch, and any type not listed in the switch, reaches this Visible result.
            return Visibility.Visible;


        }

        /// <summary>
        /// This direction is unused by the converter's logic and returns null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
