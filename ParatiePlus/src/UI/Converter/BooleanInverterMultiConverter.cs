using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ParatiePlus.UI.Converter
{
	/// <summary>
	/// Returns true only when every bound value is false, so any true input disables; an empty
	/// array returns true.
	/// </summary>
	public class BooleanInverterMultiConverter : IMultiValueConverter
	{
		public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
		{
			for (int i = 0; i < value.Length; i++)
			{
				bool b;
				object o = value[i];
				if (o is bool)
				{
					b = (bool)o;
					if (b)
					{
						return false;
					}
				}
				else
				{
					// Any non-bool input, including DependencyProperty.UnsetValue while a
					// binding is still unresolved, lets the binding use its fallback value.
					return DependencyProperty.UnsetValue;
				}
			}
			return true;
		}

		public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
