/*
 * Provides F1 context help for WPF elements and a general way to open the help. Setting the
 * attached Keyword property on an element hooks its PreviewKeyDown handler once, guarded by a
 * private IsAttached flag. Pressing F1 then reads the keyword and calls OpenHelp. OpenHelp
 * resolves a language, builds a page path under the documentation root and falls back to the other
 * language's index page. It shows a non-modal help window through the application dispatcher, or
 * hands the path to the shell when there is no dispatcher or the window fails.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Input;
using ParatiePlus.UI.View;

namespace ParatiePlus.Util
{
    public static class Help
    {
        /// <summary>
        /// Attached string holding the help page file name for an element; its change callback
        /// wires up the F1 handler.
        /// </summary>
        public static readonly DependencyProperty KeywordProperty =
            DependencyProperty.RegisterAttached(
                "Keyword",
                typeof(string),
                typeof(Help),
                new PropertyMetadata(null, OnKeywordChanged));

        public static void SetKeyword(DependencyObject element, string value)
        {
            element.SetValue(KeywordProperty, value);
        }

        public static string GetKeyword(DependencyObject element)
        {
            return (string)element.GetValue(KeywordProperty);
        }

        /// <summary>
        /// Per-element flag that stops the F1 handler from being subscribed a second time when
        /// Keyword is set again.
        /// </summary>
        private static readonly DependencyProperty IsAttachedProperty =
            DependencyProperty.RegisterAttached("IsAttached", typeof(bool), typeof(Help), new PropertyMetadata(false));

        private static void OnKeywordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only UIElements get the handler, so Keyword on another DependencyObject is stored
            // but never reacts to F1; setting Keyword back to null leaves the handler subscribed.
            if (d is UIElement element && !(bool)element.GetValue(IsAttachedProperty))
            {
                element.PreviewKeyDown += Ui_PreviewKeyDown;
                element.SetValue(IsAttachedProperty, true);
            }
        }

        private static void Ui_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // PreviewKeyDown tunnels from the root, so an outer element with its own Keyword sees
            // F1 first and marks it handled, and inner elements' handlers are then skipped.
            if (e.Key == Key.F1)
            {
                if (sender is DependencyObject element)
                {
                    string keyword = GetKeyword(element);
                    OpenHelp(keyword: keyword);
                    e.Handled = true;
                }
            }
        }

        private const string DocumentationFolder = "Data\\Documentation";
        private const string IndexFileName = "main.htm";

        public static void OpenHelp(string? languageCode = null, string? keyword = null)
        {
            // 1) Determina la lingua da usare (override -> setting -> CurrentUICulture)
            string lang = ResolveLanguage(languageCode);

            // 2) Percorso base doc
            string docRoot = ServiceLocator.ApplicationService.DocumentationPath;

            // 3) Candidati: <docRoot>/<lang>/<keyword o main.htm>, poi fallback <docRoot>/<altra lingua>/main.htm
            string htmlIndexPath = Path.Combine(docRoot, lang, keyword ?? IndexFileName);
            // The fallback always opens the other language's index page, not the keyword page;
            // e.g. lang "en" with a missing keyword page leads to docRoot/it/main.htm.
            if (!File.Exists(htmlIndexPath))
            {
                string fallback = lang.Equals("it", StringComparison.OrdinalIgnoreCase) ? "en" : "it";
                var fallbackPath = Path.Combine(docRoot, fallback, IndexFileName);
                if (File.Exists(fallbackPath))
                {
                    htmlIndexPath = fallbackPath;
                }
                else
                {
                    // The message lists both index paths, whichever language was tried.
                    MessageBox.Show("File di help non trovato nelle cartelle:\n" +
                                    Path.Combine(docRoot, "it", IndexFileName) + "\n" +
                                    Path.Combine(docRoot, "en", IndexFileName),
                                    "Help", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
            }

            // Dispatcher.Invoke runs the window creation synchronously on the UI thread, so
            // OpenHelp can be called from another thread.
            if(Application.Current != null && Application.Current.Dispatcher != null)
            {
                try
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // 4) Mostra finestra non modale
                        new HelpWindow(htmlIndexPath, keyword)
                        {
                            Owner = Application.Current.MainWindow
                        }.Show();
                    });
                }
                catch (Exception)
                {
                    // If building or showing the window throws, the file goes to the shell
                    // instead, with the keyword as a query string.
                    TryOpenExternal(htmlIndexPath, keyword);
                }
            }
            else
            {
                TryOpenExternal(htmlIndexPath, keyword);
            }

        }

        /// <summary>
        /// Tries the explicit code, then the settings' default language key, then the current UI
        /// culture, and normalizes each one; any failure reading the settings is swallowed and
        /// falls through to the culture.
        /// </summary>
        private static string ResolveLanguage(string? languageCode)
        {
            if (!string.IsNullOrWhiteSpace(languageCode))
            {
                return NormalizeLang(languageCode);
            }

            try
            {
                var defaultLangKey = ServiceLocator.ApplicationService.Setting?.DefaultLanguage.Key;
                if (!string.IsNullOrWhiteSpace(defaultLangKey))
                {
                    return NormalizeLang(defaultLangKey);
                }
            }
            catch { /* ignore */ }

            try
            {
                return NormalizeLang(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            }
            catch
            {
                return "en";
            }
        }

        /// <summary>
        /// Reduces any code to "it" or "en" by prefix; e.g. " IT-ch " gives "it", while "de" or a
        /// blank string gives "en".
        /// </summary>
        private static string NormalizeLang(string code)
        {
            if (string.IsNullOrWhiteSpace(code)) return "en";
            code = code.Trim().ToLowerInvariant();
            if (code.StartsWith("it")) return "it";
            if (code.StartsWith("en")) return "en";
            // default safe
            return "en";
        }

        private static void TryOpenExternal(string path, string? keyword = null)
        {
            try
            {
                // With a keyword the shell gets path plus an escaped query, e.g. keyword "tie
                // back.htm" gives "?page=tie%20back.htm"; UseShellExecute opens it with the
                // default associated program.
                string url = path;
                if (!string.IsNullOrEmpty(keyword))
                {
                    var kw = Uri.EscapeDataString(keyword);
                    url = path + "?page=" + kw;
                }
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                MessageBox.Show("Impossibile aprire l'help: " + ex.Message, "Help", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
