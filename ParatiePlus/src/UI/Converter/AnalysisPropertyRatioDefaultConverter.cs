/*
 * Shows a PhysicalBase quantity as text, or "default" when the value is null. ConvertBack parses
 * edited text into a new instance of the last quantity type that Convert saw, so Convert must have
 * run first. After a successful parse ConvertBack keeps the typed string, and the next Convert
 * shows that string once in place of the reformatted number.
 */
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Globalization;
using System.Windows.Data;

namespace ParatiePlus.UI.Converter
{
	public class AnalysisPropertyRatioDefaultConverter : IValueConverter
	{
		private Type rememberType;
		private string lastConvertBackString = null;
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			object retValue = null;
			if (value != null)
			{
				if (value is PhysicalBase)
				{
					rememberType = value.GetType();
					if ((value as PhysicalBase) != null)
					{
						if ((value as PhysicalBase).Value != null)
						{
							// The format shows up to 15 decimals and drops trailing zeros, so 2.50
							// appears as "2.5". The cached string is used once and then cleared.
							retValue = lastConvertBackString ?? (value as PhysicalBase).Value.Value.ToString("0.###############");
							lastConvertBackString = null;
						}
						else
						{
							retValue = "default";
						}
					}
					else
					{
						retValue = "default";
					}
				}
			}
			else
			{
				retValue = "default";
			}

			return retValue;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			object retValue = null;
			if (value != null && !string.IsNullOrEmpty(value.ToString()) && rememberType != null)
			{
				string valueStr = value.ToString();
				// Spaces are removed and a dot becomes the current culture's decimal separator, so
				// "1 000.5" parses as 1000.5 under a comma culture as well.
				valueStr = valueStr.Replace(" ", string.Empty).Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
				if (double.TryParse(valueStr, out double doubleParsed))
				{
					if (value is string)
					{
						lastConvertBackString = (string)value;
					}
					// The remembered type needs a constructor that takes one double.
					retValue = Activator.CreateInstance(rememberType, doubleParsed);
				}
				else
				{
					// Text that does not parse is handed back as a string instead of a quantity.
					return valueStr;
				}
			}
			else if (rememberType != null)
			{
				retValue = Activator.CreateInstance(rememberType, null);
			}
			return retValue;
		}
	}
}
