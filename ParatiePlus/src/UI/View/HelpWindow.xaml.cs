using Microsoft.Web.WebView2.Core;
using ParatiePlus.UI.ViewModel;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Input;

namespace ParatiePlus.UI.View;

public partial class HelpWindow : Window
{
    private readonly string _htmlIndexPath;
    private readonly string _keyword;
    private readonly string _initialUrl;

    public HelpWindow(string htmlIndexPath, string keyword = null)
    {
        InitializeComponent();

        _htmlIndexPath = htmlIndexPath ?? throw new ArgumentNullException(nameof(htmlIndexPath));
        _keyword = keyword;

        // Build the initial URL to load (uses the same virtual host name used afterwards)
        _initialUrl = BuildUrl(Path.GetFileName(_htmlIndexPath), _keyword);

        // Initialize after the window loads so UI is present
        Loaded += async (s, e) => await InitializeAsync();

        // Clean up if window closed
        Closed += (s, e) =>
        {
            (WebView as IDisposable)?.Dispose();
        };
    }

    // Builds a URL pointing to the virtual host root; includes ?page=keyword when provided.
    private string BuildUrl(string fileName, string keyword)
    {
        var baseUrl = "https://apphelp.local/main.htm";

        if (!string.IsNullOrEmpty(keyword))
        {
            baseUrl += "?page=" + Uri.EscapeDataString(keyword);
        }

        return baseUrl;
    }

    private async System.Threading.Tasks.Task InitializeAsync()
    {
        try
        {
            // The index file's folder is served under apphelp.local. A path with no directory part
            // falls back to the current directory.
            string folder = Path.GetDirectoryName(_htmlIndexPath) ?? Environment.CurrentDirectory;
            
            // Initialize the WebView (no CoreWebView2 events here)
            await WebView.EnsureCoreWebView2Async(null);
            
            WebView.CoreWebView2.SetVirtualHostNameToFolderMapping(
                "apphelp.local",
                folder,
                CoreWebView2HostResourceAccessKind.Allow);
            
            // Navigation must follow the host mapping, or the apphelp.local URL cannot resolve.
            WebView.Source = new Uri(_initialUrl);
        }
        catch (Exception ex)
        {
            try
            {
                // If WebView2 fails, the file is opened through the shell with the keyword as a
                // fragment. Any error there is swallowed, and the window closes either way.
                string target = _htmlIndexPath;
                if (!string.IsNullOrEmpty(_keyword))
                    target = _htmlIndexPath + "#" + Uri.EscapeDataString(_keyword);

                Process.Start(new ProcessStartInfo { FileName = target, UseShellExecute = true });
            }
            catch { }

            Close();
        }
    }

    private void Window_KeyDown(object sender, KeyEventArgs e)
    {
    }
}
