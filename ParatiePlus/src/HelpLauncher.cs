/*
 * Opens an existing file with whatever program the operating system associates with it, and does
 * nothing if the file is missing.
 */
using System.Diagnostics;
using System.IO;

public static class HelpLauncher
{
    public static void OpenHelpExternal(string htmlIndexPath)
    {
        if (!File.Exists(htmlIndexPath))
            return;

        var psi = new ProcessStartInfo
        {
            FileName = htmlIndexPath,
            UseShellExecute = true
        };

        Process.Start(psi);
    }
}
