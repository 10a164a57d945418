using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;

namespace ParatiePlus.UI.Interop
{
    /// <summary>
    /// A message box that closes by itself after the given time in milliseconds (the Win32 dialog
    /// of MessageBox.Show is found by its caption and sent WM_CLOSE), so a batch is not held up.
    /// </summary>
    public static class MessageBoxEx
    {
        private const int WM_CLOSE = 0x0010;

        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, int timeout)
        {
            using (new Timer(_ => CloseMessageBox(caption), null, timeout, Timeout.Infinite))
            {
                return MessageBox.Show(messageBoxText, caption, button, icon);
            }
        }

        private static void CloseMessageBox(string caption)
        {
            // "#32770" is the window class of the Win32 dialog that MessageBox.Show opens.
            IntPtr window = FindWindow("#32770", caption);
            if (window != IntPtr.Zero)
            {
                SendMessage(window, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
            }
        }
    }
}
