/*
 * Turns a ThrustCoeffViewModel.AvailableThrustRatios value into a fixed English label, such as "Kp
 * - Soubra (2000)". Null gives an empty string, and conversion only goes one way.
 */
using ParatiePlus.UI.ViewModel;
using System;
using System.Globalization;
using System.Windows.Data;

namespace ParatiePlus.UI.Converter
{
	internal class AvailableThrustRatiosConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null)
			{
				return string.Empty;
			}

			string s = string.Empty;
			try
			{
				// A value that is not this enum makes the unboxing cast throw, and the catch turns
				// that into an empty string. An enum member with no case also stays empty.
				switch ((ThrustCoeffViewModel.AvailableThrustRatios)value)
				{
					case ThrustCoeffViewModel.AvailableThrustRatios.ALL_KP:
						s = "All Kp values";
						break;
					case ThrustCoeffViewModel.AvailableThrustRatios.KA_M_O:
						s = "Ka - Mononobe-Okabe";
						break;
					case ThrustCoeffViewModel.AvailableThrustRatios.KP_M_O:
						s = "Kp - Mononobe-Okabe";
						break;
					case ThrustCoeffViewModel.AvailableThrustRatios.KP_LANCELLOTTA:
						s = "Kp - Lancellotta (2006)";
						break;
					case ThrustCoeffViewModel.AvailableThrustRatios.KP_CAQUOT:
						s = "Kp - Caquot, Kerisel, Absi";
						break;
					case ThrustCoeffViewModel.AvailableThrustRatios.KP_SOUBRA:
						s = "Kp - Soubra (2000)";
						break;
				}
			}
			catch
			{
				s = string.Empty;
			}
			return s;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return null;
		}
	}
}
