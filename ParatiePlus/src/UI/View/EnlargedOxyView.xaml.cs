/*
 * Window that shows a plot and, on Ctrl+C, copies it through OxyUtils and then confirms with a
 * message box.
 */
using OxyPlot;
using OxyPlot.Wpf;
using ParatiePlus.Util;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Logica di interazione per EnlargedOxyWindow.xaml
    /// </summary>
    public partial class EnlargedOxyView : Window
    {
        public EnlargedOxyView()
        {
            InitializeComponent();                        
        }


        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // The modifiers are masked, so Ctrl+C still matches when Shift or Alt is held as well.
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                if (e.Key == Key.C)
                {
                    OxyUtils.OxyC_CopyToClipboard(PlotView.Model, PlotView);
                    MessageBox.Show("Copied into clipboard", "Clipboard", MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
        }
    }







}
