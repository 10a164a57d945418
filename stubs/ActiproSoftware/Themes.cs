// Stand-in for ActiproSoftware's WPF theme manager: theme catalogs of resource dictionaries, merged into the
// application's resources for the current theme; only the members ParatiePlus uses.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace ActiproSoftware.Windows
{
    /// <summary>Builds resource location URIs.</summary>
    public static class ResourceHelper
    {
        /// <summary>The pack URI of the assembly's resources, to which a relative resource path is appended.</summary>
        public static string GetLocationUriStringBase(Assembly assembly)
        {
            return "pack://application:,,,/" + assembly.GetName().Name + ";component/";
        }
    }
}

namespace ActiproSoftware.Windows.Themes
{
    /// <summary>A resource dictionary and the themes it belongs to.</summary>
    public class ThemedResourceDictionaryReference
    {
        public Uri LocationUri { get; set; }

        public string[] Themes { get; set; }
    }

    /// <summary>A catalog of themed resource dictionaries.</summary>
    public abstract class ThemeCatalogBase
    {
        public abstract IEnumerable<ThemedResourceDictionaryReference> DictionaryReferences { get; }
    }

    /// <summary>The catalog of WPF's own Aero theme, under the theme name "Aero".</summary>
    public class ThemesAeroThemeCatalog : ThemeCatalogBase
    {
        public override IEnumerable<ThemedResourceDictionaryReference> DictionaryReferences => new[]
        {
            new ThemedResourceDictionaryReference
            {
                LocationUri = new Uri("/PresentationFramework.Aero;component/themes/aero.normalcolor.xaml", UriKind.Relative),
                Themes = new[] { "Aero" },
            },
        };

        public static void Register()
        {
            ThemeManager.RegisterThemeCatalog("Aero", new ThemesAeroThemeCatalog());
        }
    }

    /// <summary>
    /// Keeps the registered catalogs and merges the dictionaries of the current theme into the application's
    /// resources; between BeginUpdate and EndUpdate the change is applied once, at EndUpdate.
    /// </summary>
    public static class ThemeManager
    {
        private static readonly Dictionary<string, ThemeCatalogBase> catalogs = new Dictionary<string, ThemeCatalogBase>();
        private static readonly List<ResourceDictionary> applied = new List<ResourceDictionary>();
        private static int updateLevel;
        private static string currentTheme;

        public static bool AreNativeThemesEnabled { get; set; }

        public static string CurrentTheme
        {
            get => currentTheme;
            set
            {
                currentTheme = value;
                Apply();
            }
        }

        public static void RegisterThemeCatalog(string name, ThemeCatalogBase catalog)
        {
            catalogs[name] = catalog;
            Apply();
        }

        public static void BeginUpdate()
        {
            updateLevel++;
        }

        public static void EndUpdate()
        {
            updateLevel--;
            Apply();
        }

        private static void Apply()
        {
            if (updateLevel > 0 || Application.Current == null)
            {
                return;
            }
            var merged = Application.Current.Resources.MergedDictionaries;
            applied.ForEach(d => merged.Remove(d));
            applied.Clear();
            foreach (var reference in catalogs.Values.SelectMany(c => c.DictionaryReferences).Where(r => r.Themes.Contains(currentTheme)))
            {
                var dictionary = new ResourceDictionary { Source = reference.LocationUri };
                merged.Add(dictionary);
                applied.Add(dictionary);
            }
        }
    }
}
