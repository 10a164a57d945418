using ParatiePlus.Util;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Interaction logic for RenameWindow.xaml
    /// </summary>
    public partial class RenameWindow : Window
    {
        public RenameWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads and writes the text box directly; the caller sets it before showing the dialog and
        /// reads it back after a true DialogResult.
        /// </summary>
        public string WindowText
        {
            get { return Text.Text; }
            set { Text.Text = value; }
        }

        private void ok_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the modal window and returns the value from ShowDialog.
            this.DialogResult = true;
        }

        private void cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// when user type in alphabet A-Z and a-z it will enable and let user type
        /// any other key pressed wasn't allow to input anything
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Text_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Letters, digits and underscore are accepted when the key name appears in this
            // string; Space, OemMinus and OemPlus are accepted separately.
            string formats = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz_0123456789";

            KeyConverter kc = new KeyConverter();
            string key = kc.ConvertToString(e.Key);

            // Removing the prefix lets numpad digits such as "NumPad5" match the digit "5".
            key = key.Replace("NumPad", "");

            // IndexOf checks for a substring, so a multi-character key name is only accepted if it
            // appears whole inside formats. Other keys are marked handled, so they never reach the
            // text box.
            if (key != "Space" && key != "OemMinus" && key != "OemPlus" && formats.IndexOf(key) == -1)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// when user type in alphabet A-Z and a-z it will enable and let user type
        /// any other key pressed wasn't allow to input anything
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Text_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Same filter as KeyDown, applied when the key is released.
            string formats = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz_0123456789";

            KeyConverter kc = new KeyConverter();
            string key = kc.ConvertToString(e.Key);

            key = key.Replace("NumPad", "");
            if (key != "Space" && key != "OemMinus" && key != "OemPlus" && formats.IndexOf(key) == -1)
            {
                e.Handled = true;
            }
        }
    }
}
