/*
 * Status window that shows a running message. Once loaded, it removes its title-bar system menu by
 * rewriting the window style through Win32 GetWindowLong and SetWindowLong.
 */
using ParatiePlus.Event;
using CommunityToolkit.Mvvm.Messaging;
using ParatiePlus.UI.ViewModel;
using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace ParatiePlus.UI.View
{
    public partial class SlopeStabilityRunningView : Window
    {
        [DllImport("user32.dll", SetLastError = true)]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        private const int GWL_STYLE = -16;
        private const int WS_SYSMENU = 0x00080000;

        public SlopeStabilityRunningView(string text)
        {
            InitializeComponent();

            Running.Text = text;
            (DataContext as SlopeStabilityRunningViewModel).View = this;
        }

        /// <summary>
        /// Runs on Loaded because the native window handle only exists after the window has been
        /// created.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var hwnd = new System.Windows.Interop.WindowInteropHelper(this).Handle;
            var windowStyle = GetWindowLong(hwnd, GWL_STYLE);

            // Masking out WS_SYSMENU removes the system menu and the title-bar close button while
            // keeping every other style bit.
            SetWindowLong(hwnd, GWL_STYLE, windowStyle & ~WS_SYSMENU);
        }
    }
}
