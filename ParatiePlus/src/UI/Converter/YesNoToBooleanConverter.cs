/*
 * Shows a boolean as the localized yes or no text from TieBackPropertyRes and reads it back.
 * Convert needs a boxed bool or the cast throws. ConvertBack returns true only for a string equal
 * to the localized yes, so any other text gives false.
 */
using ParatiePlusLocalization;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using log4net;

namespace ParatiePlus.UI.Converter {
	public class YesNoToBooleanConverter : IValueConverter
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(YesNoToBooleanConverter));
       

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			if (!(bool)value) {
                return TieBackPropertyRes.No;
			}

            return TieBackPropertyRes.Si;
        }

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {

			if (((string)value == TieBackPropertyRes.Si)) {
				return true;
			}

            return false;
		}
	}
}
