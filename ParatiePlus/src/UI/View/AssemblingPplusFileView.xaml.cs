/*
 * Shows a window whose title-bar system menu is removed once it loads, and makes its Running
 * element visible.
 */
using ParatiePlus.UI.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Logica di interazione per AssemblingPplusFileView.xaml
    /// </summary>
    public partial class AssemblingPplusFileView : Window
    {
        #region API-Set

        /// <summary>
        /// These Win32 calls read and rewrite the style bits of this window's native handle.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", SetLastError = true)]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        private const int GWL_STYLE = (-16); //set style
        private const int WS_SYSMENU = 0x80000; // System menu 

        #endregion

        public AssemblingPplusFileView()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The native handle is not available in the constructor, only once the window has been
            // shown, so the style change runs in the Loaded handler.
            var hwnd = new System.Windows.Interop.WindowInteropHelper(this).Handle;
            //this removes the control box

            SetWindowLong(hwnd, GWL_STYLE, GetWindowLong(hwnd, GWL_STYLE) & ~WS_SYSMENU);

            Running.Visibility = Visibility.Visible;
        }
    }
}
