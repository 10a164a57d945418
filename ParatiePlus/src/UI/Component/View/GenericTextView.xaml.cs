/*
 * Shows a message in a modal dialog. GenericTextWindowBox.ShowDialog picks the plain
 * GenericTextView, whose text can be copied to the clipboard, or GenericRtfView when fixed spacing
 * is requested. Only the second path passes on the header and warning lists.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.Component.View
{
    /// <summary>
    /// Logica di interazione per GenericTextView.xaml
    /// </summary>
    public partial class GenericTextView : Window
    {
        public GenericTextView()
        {
            InitializeComponent();
        }

        private void button2_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {

        }

        private void button1_Click_1(object sender, RoutedEventArgs e)
        {
            // Copies the whole log text; Clipboard.SetText throws when the text is null.
            Clipboard.SetText(GenericTextLog.Text);
        }
    }

    public class GenericTextWindowBox
    {
        public static void ShowDialog(string title, string msg, bool fixedspacingfont=false, List<string> hds=null, List<string> warn=null)
        {
            if (!fixedspacingfont)
            {
                // The initializer runs after the constructor's InitializeComponent, so
                // GenericTextLog already exists; hds and warn are dropped on this path.
                var wt = new GenericTextView() { Title = title, GenericTextLog = { Text = msg } };
                // ShowDialog blocks the caller until the window closes.
                wt.ShowDialog();
            }
            else
            {
                var wt=new GenericRtfView(title,msg,hds,warn);
                wt.ShowDialog();     
            }    
        }
    }

   
}
