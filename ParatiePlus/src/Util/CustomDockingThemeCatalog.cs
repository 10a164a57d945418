using ActiproSoftware.Windows;
using ActiproSoftware.Windows.Themes;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace ParatiePlus.Util
{
	/// <summary>
	/// Class describing the custom DockingThemeCatalog for this Paratie Plus Gui
	/// </summary>
	public class CustomDockingThemeCatalog : ThemeCatalogBase
	{
		/// <summary>
		/// Built once on first read and shared by every catalog instance, since the field is
		/// static.
		/// </summary>
		private static IEnumerable<ThemedResourceDictionaryReference> dictionaryReferences;

		/// <summary>
		/// Gets an enumerable list of references to themed resource dictionaries.
		/// </summary>
		/// <returns>An enumerable list of references.</returns>
		public override IEnumerable<ThemedResourceDictionaryReference> DictionaryReferences
		{
			get
			{
				// If references have not been initialized
				if (dictionaryReferences == null)
				{
					// Initialize references if they haven't been initialized

					var locationUriBaseStr = ResourceHelper.GetLocationUriStringBase(Assembly.GetExecutingAssembly()) + "UI/Skin/Themes/";
					// Only the Office2010Silver theme is registered, so any other theme name finds
					// no dictionary here.
					dictionaryReferences = new ThemedResourceDictionaryReference[]
					{
		
						new ThemedResourceDictionaryReference()
						{
							LocationUri = new Uri(locationUriBaseStr + "Office2010Silver.xaml", UriKind.RelativeOrAbsolute),
							Themes = new[] { "Office2010Silver" }
						},
					};
				}

				// Return references
				return dictionaryReferences;
			}
		}
	}
}
