using ParatiePlus.Util;
using ParatiePlusLocalization;
using System;
using System.Globalization;
using System.Windows.Data;

namespace ParatiePlus.UI.Converter {
	/// <summary>
	/// The undo and redo history's text for an action: ActionRes holds a description under the action's
	/// Name; an action without one shows its Name.
	/// </summary>
	public class ActionNameConverter : IValueConverter
    {
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			string name = value as string;
			return name == null ? null : ActionRes.ResourceManager.GetString(name, LanguageHandler.GetCurrentCulture()) ?? name;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			throw new NotSupportedException();
		}
	}
}
