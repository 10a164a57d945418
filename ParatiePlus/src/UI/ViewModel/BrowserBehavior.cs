/*
 * Wraps an HTML fragment in a minimal UTF-8 page and shows it in a WPF WebBrowser through an
 * attached property named Html. Setting the property from XAML or a binding runs the change
 * callback, which builds the page and calls NavigateToString; GetHtml and SetHtml are the accessor
 * pair WPF needs for the attached property.
 */
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.ViewModel
{
    public class BrowserBehavior
    {
        public static readonly DependencyProperty HtmlProperty =
             DependencyProperty.RegisterAttached("Html", typeof(string), typeof(BrowserBehavior), new FrameworkPropertyMetadata(OnHtmlChanged));

        #nullable enable
        [AttachedPropertyBrowsableForType(typeof(WebBrowser))]
        public static string? GetHtml(WebBrowser d)
        {
            return (string?)d.GetValue(HtmlProperty);
        }
        public static void SetHtml(WebBrowser d, string? value)
        {
            d.SetValue(HtmlProperty, value);
        }

        /// <summary>
        /// Runs on each change of the attached value and ignores any target that is not a
        /// WebBrowser.
        /// </summary>
        static void OnHtmlChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var webBrowser = dependencyObject as WebBrowser;
            // A null, empty or whitespace-only value leaves the browser showing its previous page
            // instead of navigating to an empty body.
            if (webBrowser != null && e.NewValue != null && !string.IsNullOrWhiteSpace(e.NewValue.ToString()))
            {
                string html = "<!DOCTYPE html><html xmlns='http://www.w3.org/1999/xhtml'><head><meta http-equiv='Content-Type' content='text/html;charset=UTF-8' /><title></title></head><body>";
                html += e.NewValue?.ToString();
                html += "</body></html>";
                webBrowser.NavigateToString(html);
            }
        }
    }
}
